/*
 * Shows the arena ranking as a recycled scroll list. RankArenaWidgets feeds a list of RankData
 * into an FUIScrollView, which raises Init for rows it needs created and UpdateItem for rows it
 * hands back for reuse. Both paths fill the row through a RankArenaInfo component and attach a
 * user head built from the root view's UserHead transform. Clicking a row's back button or its
 * head calls RankArenaInfo.OnClickIcon, which asks RankModel for another player's arena details.
 * Init must run before rows are built, because it sets the head template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class RankArenaInfo : MonoBehaviour
{
    private FUILabel m_Name;
    private FUILabel m_Power;
    private FUILabel m_PowerValue;
    private GameObject mVipObj;
    private FUILabel mVipCount;
    private UISprite m_RankIcon;
    private FUILabel m_RankNum;

    private RankData m_RankData;
    private int m_Index;

    void InstObject()
    {
        m_Name = Utils.FindObj<FUILabel>(transform, "Name");
        m_Power = Utils.FindObj<FUILabel>(transform, "Power");
        m_PowerValue = Utils.FindObj<FUILabel>(transform, "Power/Value");
        mVipObj = transform.Find("vip").gameObject;
        mVipCount = transform.Find("vip/count").GetComponent<FUILabel>();
        m_RankIcon = Utils.FindObj<UISprite>(transform, "RankIcon");
        m_RankNum = Utils.FindObj<FUILabel>(transform, "RankNum");
    }

    public void OnClickIcon(GameObject arg0)
    {
        // Clicks on the local user's own row do nothing. Other players get their defensive lineup
        // requested, passing the model's shared role lists.
        if (!m_RankData.userId.Equals(UserInfoModel.inst.Uid))
        {
            RankModel.inst.GetArenaRankPlayerInfo(m_RankData, m_Index, RankModel.inst.ArenaRoleData, RankModel.inst.shRoleData, m_RankData.userId, Rank.arena);
        }
    }

    public void Init(RankData rankData, int index)
    {
        InstObject();
        m_Index = index;
        m_RankData = rankData;

        m_Name.text = rankData.userName;
        m_Power.text = Lang.get("defensiveTeamPower");
        m_PowerValue.text = rankData.arenaPower.ToString();

        // SetRankPic shows a medal sprite and a larger rank number for ranks 1 to 3, and hides the
        // sprite for other ranks.
        RankModel.inst.SetRankPic(rankData.rank, gameObject);
        m_RankNum.text = rankData.rank.ToString();
        // The vip badge is switched both ways, so a row given new data never keeps the previous
        // player's badge.
        if (rankData.vip > 0)
        {
            mVipObj.SetActive(true);
            mVipCount.text = rankData.vip.ToString();
        }
        else
        {
            mVipObj.SetActive(false);
        }
    }
}
public class RankArenaWidgets : BaseViewWidgets
{
    private Transform m_OtherContent;
    private UIScrollView m_OtherScrollView;
    private GameObject m_Temple;

    Transform Head;
    List<RankData> mRankData = new List<RankData>();

    AsyncCombiner combiner = new AsyncCombiner();
    FUIScrollView mFUIScroll;//绑定UI
    protected override void Awake()
    {
        base.Awake();     
        mFUIScroll = transform.Find("Other/Scroll").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }
    public override void Init()
    {
        base.Init();
        // Head is the template every row's user head is built from, and it stays null until this
        // runs.
        Head = RootView.ViewInfo.TransfDic["UserHead"];
    }

    void InstObject()
    {
        m_OtherContent = Utils.FindObj<Transform>(transform, "Other/Scroll");
        m_OtherScrollView = Utils.FindObj<UIScrollView>(transform, "Other/Scroll");
        m_Temple = Utils.FindObj<Transform>(transform, "Other/Temple").gameObject;
        m_Temple.SetActive(false);
    }

    public void ArenaInit(List<RankData> arenaData, RankData myArenaData)
    {
        // The view is finished up front, and again on the null and empty branches. An empty list
        // still reaches reLoad, with a count of zero.
        Facade.getModuleView<RankController, RankView>().Finish();
        mRankData = arenaData;
        InstObject();
        if (mRankData == null)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            return;
        }else if(mRankData.Count==0){
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        }
        mFUIScroll.reLoad(mRankData.Count);

    }

    void InitItem(params object[] args)
    {
        // args[0] is the row index. For UpdateItem, args[1] is also the recycled row object.
        int index = (int)args[0];  
        // An index past the data still restores full scale and finishes the view before logging,
        // as the null-data path does.
        if (index >= mRankData.Count)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            Log.error("item错误");
            return;
        }
        RankData info = mRankData[index];
        GameObject obj = InitOneItem(info, index);
        mFUIScroll.nodeList[index] = obj;      
    }

    void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankData.Count)
        {
            Log.error("item错误");
            return;
        }
        RankData info = mRankData[index];
        GameObject obj = (GameObject)args[1];               
        RankArenaInfo team = obj.GetComponent<RankArenaInfo>();
        team.Init(info, index);
        Transform head = obj.transform.Find("Head");
        // The click lambda is rebound on each reuse, so it captures this row's component, which
        // now holds the new RankData.
        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = (GameObject obj1) => { team.OnClickIcon(null); };
        // Old head children are removed before a new head is built, so a recycled row never shows
        // two heads.
        Utils.clearChildImmediate (head);
        CommonUserHead UserHead = GetWidgets<CommonUserHead>(Head, head);
            
        UserHead.ShowUserHead(new UserInfo(info.userIcon) { C_lv = info.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(info.userIcon.ToString()) }, team.OnClickIcon);

    }

    GameObject InitOneItem(RankData data, int index)
    {
        GameObject go = Instantiate(m_Temple);
        // Each copy of the inactive template is parented under the scroll content, activated, and
        // made to drag the same scroll view.
        go.transform.parent = m_OtherContent.transform;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        go.GetComponent<UIDragScrollView>().scrollView = m_OtherScrollView;
        
        RankArenaInfo arena = go.AddComponent<RankArenaInfo>();
        arena.Init(data, index);
       

        go.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = obj1 => { arena.OnClickIcon(null); };

        CommonUserHead UserHead = GetWidgets<CommonUserHead>(Head, go.transform.Find("Head"));
        UserHead.ShowUserHead(new UserInfo(data.userIcon) { C_lv = data.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(data.userIcon.ToString()) }, arena.OnClickIcon);
        return go;
    }
}
