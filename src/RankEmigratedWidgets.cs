/*
 * Shows the emigration ranking by total stars in a recycled FUIScrollView. The widget starts
 * almost invisibly small and with manual finishing. EmigratedInit registers a completion call on
 * an AsyncCombiner that restores full scale and finishes the rank view, and each user head shown
 * in a new or reused row is given a handle from that same combiner. Rows are filled through
 * RankEmigratedInfo, whose click handler asks RankModel for another player's state under
 * Rank.emigrated. Init must run before rows are built so that the head template is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

 using Lorbebex;


public class RankEmigratedInfo : MonoBehaviour
{
    private FUILabel m_Name;
    private FUILabel m_Star;
    private FUILabel m_StarValue;
    private UISprite m_RankIcon;
    private GameObject mVipObj;
    private FUILabel mVipCount;
    private FUILabel m_RankNum;

    private RankData m_RankData;
    private int m_Index;

    void InstObject()
    {
        m_Name = Utils.FindObj<FUILabel>(transform, "Name");
        m_Star = Utils.FindObj<FUILabel>(transform, "Star");
        m_StarValue = Utils.FindObj<FUILabel>(transform, "Star/Value");
        mVipObj = transform.Find("vip").gameObject;
        mVipCount = transform.Find("vip/count").GetComponent<FUILabel>();
        m_RankIcon = Utils.FindObj<UISprite>(transform, "RankIcon");
        m_RankNum = Utils.FindObj<FUILabel>(transform, "RankNum");
    }
    public void OnClickIcon(GameObject arg0)
    {
        // The local user's own row ignores clicks. Other rows go through GetRankPlayerState, which
        // for this rank type requests the defensive lineup by user id.
        if (!m_RankData.userId.Equals(UserInfoModel.inst.Uid))
        {
            RankModel.inst.GetRankPlayerState(m_RankData, m_Index, Rank.emigrated, m_RankData.userId);
       }
    }
    public void Init(RankData rankData, int index)
    {
        InstObject();
        m_Index = index;
        m_RankData = rankData;
        this.m_Name.text = rankData.userName;
        this.m_Star.text = Lang.get("emigratedTotalStar");
        m_StarValue.text = rankData.emigratedStar.ToString();

        // Ranks 1 to 3 get a medal and a larger number font. The vip badge below is toggled both
        // ways, so reused rows reset it.
        RankModel.inst.SetRankPic(rankData.rank, gameObject);
        this.m_RankNum.text = rankData.rank.ToString();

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

public class RankEmigratedWidgets : BaseViewWidgets {
    private UIScrollView m_ContentScroll;
    private Transform m_Content;
    private GameObject m_Temple;

    List<RankData> mRankData = new List<RankData>();
    Transform Head;
    AsyncCombiner combiner = new AsyncCombiner();
    FUIScrollView mFUIScroll;//绑定UI
    protected override void Awake()
    {
        base.Awake();
        mFUIScroll = transform.Find("Content").GetComponent<FUIScrollView>();
        mFUIScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        mFUIScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        // With manual finishing and a near-zero scale, the list stays hidden until one of the
        // later paths restores Vector3.one and calls Finish.
        SetManuallyFinish();
        transform.localScale = new Vector3(0.000001f,0.000001f,0.000001f);
    }
    public override void Init()
    {
        base.Init();
        Head = RootView.ViewInfo.TransfDic["UserHead"];
    }
        void InstObejct()
        {
            m_Content = Utils.FindObj<Transform>(transform, "Content");
            m_ContentScroll = Utils.FindObj<UIScrollView>(transform, "Content");
            m_Temple = Utils.FindObj<Transform>(transform, "Temple").gameObject;
            m_Temple.SetActive(false);
        }

    public void EmigratedInit(List<RankData> emigratedData)
    {
        // This callback is added on every call, before the data is checked. The null and empty
        // branches below do the same scale restore and Finish directly.
        combiner.AddCompletionCall(() =>
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        });
        mRankData = emigratedData ;
        InstObejct();
        if (mRankData == null)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
            return;
        }
        else if (mRankData.Count == 0)
        {
            transform.localScale = Vector3.one;
            Facade.getModuleView<RankController, RankView>().Finish();
        }
        mFUIScroll.reLoad(mRankData.Count);
    }
    void InitItem(params object[] args)
    {
        int index = (int)args[0];
        // An index past the data restores scale and finishes the view, so the list is not left at
        // near-zero scale.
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
        RankEmigratedInfo Permit =  obj.GetComponent<RankEmigratedInfo>();
        Permit.Init(info, index);

        // The back button lambda is rebound to capture this row's component, and old head children
        // are cleared so the reused row holds one head.
        Transform head = obj.transform.Find("Head");
        obj.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = (GameObject obj1) =>{Permit.OnClickIcon(null);};
        Utils.clearChildImmediate(head);
        // The head's display receives a combiner handle, which ties it to the completion call
        // registered in EmigratedInit.
        CommonUserHead UserHeadd = GetWidgets<CommonUserHead>(Head, head, null);
        UserHeadd.ShowUserHead(new UserInfo(info.userIcon) { C_lv = info.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(info.userIcon.ToString()) }, Permit.OnClickIcon, combiner.CreateAsyncHandle());
    }

    GameObject InitOneItem(RankData data, int index)
    {
        // Copies the hidden template under the content, activates it and lets drags on it scroll
        // the list. The info component is added here, once per created row.
        GameObject go = GameObject.Instantiate(m_Temple);
        go.transform.parent = m_Content.transform;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        go.GetComponent<UIDragScrollView>().scrollView = m_ContentScroll;
        RankEmigratedInfo emigrate = go.AddComponent<RankEmigratedInfo>();
        emigrate.Init(data, index);
        go.transform.Find("back").GetComponent<FUIButton>().OnClickCallback = obj1 =>{emigrate.OnClickIcon(null);};
        CommonUserHead UserHeadd = GetWidgets<CommonUserHead>(Head, go.transform.Find("Head"),null); ;
        UserHeadd.ShowUserHead(new UserInfo(data.userIcon) { C_lv = data.userLv, C_IsClick = true, C_Scroll = true, C_icon = GameUtils.GetUserIcon(data.userIcon.ToString()) }, emigrate.OnClickIcon,combiner.CreateAsyncHandle());
        return go;
    }
}
