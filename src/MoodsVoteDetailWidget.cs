/*
 * Shows one vote theme in detail: a scrolling list of heroes with their ticket counts and 3D
 * models, the player's stock of vote items, and a countdown to the theme's end. Awake caches nodes
 * and connects a screen-sized temporary RenderTexture between the model camera and a UI texture,
 * and OnDestroy releases it. InitView must then be given the theme. It builds parallel hero-id and
 * ticket lists from HerosDic, starts a self-repeating ticket refresh, shows the item count, starts
 * the countdown and sets the parent view's title. A vote opens SmanDevoteWidget, and when the
 * server confirms, the spent items are deducted locally and the counts are refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MoodsVoteDetailWidget : BaseViewWidgets
{
    public const string PATH = "AnniversaryMoodsKing/MoodsVoteDetailWidget";
    public AnniversaryMoodsKingModel model;
    MoodsThemeInfo curInfo;
    private FUIButton mCloseBtn;
    public FUIButton mAwardBtn;
    public FUIButton mRankBtn;

    //ticketroot
    public FUILabel itemCount;
    public FUITexture ItemIconTexture;

    //rank
    public FUIButton mLeftBtn;
    public FUIButton mRightBtn;

    public Transform mRolesRoot;
    public FUIScrollView mRolesScroll;
    public Transform mRoleInfoItemTran;
    public Transform mRoleModel;
    private Camera mCamera;
    private FUITexture mTexture;
    private MissYarnRestTime mOver;
    public FUILabel LeftTime;

    /// <summary>
    /// roleSidList and roleTicketList are parallel lists in HerosDic's enumeration order, and
    /// position i in them is scroll row i.
    /// </summary>
    Dictionary<string, int> HerosDic;
    List<string> roleSidList;
    List<int> roleTicketList;
    /// <summary>
    /// The vote item id, copied from the model by InitData and spent by OnClickVoteBtn.
    /// </summary>
    string itemId;

    protected override void Awake()
    {
        base.Awake();
        model = AnniversaryMoodsKingModel.inst;
        mCloseBtn = find<FUIButton>("closeBtn");
        mRolesRoot = transform.Find("RolesRoot");
        mRolesScroll = find<FUIScrollView>("RolesRoot/Scroll");
        mRoleInfoItemTran = transform.Find("Prefab/RoleInfoItem");
        mAwardBtn = find<FUIButton>("Btns/Award");
        mRankBtn = find<FUIButton>("Btns/Rank");

        itemCount = find<FUILabel>("Voter/VoteIcon/Num");
        ItemIconTexture = find<FUITexture>("Voter/VoteIcon");

        mLeftBtn = find<FUIButton>("Left");
        mRightBtn = find<FUIButton>("Right");

        mRoleModel = transform.Find("RoleModel");
        mCamera = find<Camera>(mRoleModel, "Camera");
        mTexture = find<FUITexture>(mRoleModel, "Texture");
        // The model camera renders into this texture and mTexture displays it. It is released in
        // OnDestroy through mCamera.targetTexture, so the camera's target must not be swapped
        // while the widget lives.
        RenderTexture tex = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        tex.filterMode = FilterMode.Point;
        mCamera.targetTexture = tex;
        mTexture.mainTexture = tex;
    }
    
    protected override void Start()
    {
        base.Start();
        // Closing returns to the theme list.
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
            ((AnniversaryMoodsKingView)RootView).ShowVoteThemeWidget();
        };
        mRolesScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mRolesScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RenderTexture.ReleaseTemporary(mCamera.targetTexture);
        mRolesScroll.RemoveEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mRolesScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        ((AnniversaryMoodsKingView)ParentView).AdjustTitle(null);
    }

    /// <summary>
    /// Order matters: InitRolesShow fills the lists that the refresh loop and the vote handler
    /// read, and curInfo must be set before any of them run.
    /// </summary>
    public void InitView(MoodsThemeInfo info)
    {
        curInfo = info;
        InitRolesShow();
        TimerRefreshRoleTickets();
        InitTicket();
        SetSurplusTime();
        
        ((AnniversaryMoodsKingView)ParentView).AdjustTitle(curInfo.id);
        mAwardBtn.OnClickCallback = OnClickAward;
        mRankBtn.OnClickCallback = OnClickRank;
    }

    /// <summary>
    /// 定时刷新角色票数
    /// </summary>
    public void TimerRefreshRoleTickets()
    {
        // Re-arms itself every time it fires, so tickets are re-queried every 20 delay units for
        // as long as DelayRun keeps running callbacks.
        DelayRun(20, () =>
        {
            RefreshRoleTickets();
            TimerRefreshRoleTickets();
        });
    }

    public void RefreshRoleTickets()
    {
        // When the reply arrives, the lists are rebuilt from the model's copy of this theme, and
        // each existing scroll child i gets roleTicketList[i]. This relies on child order matching
        // list order, and a count mismatch is only logged.
        GameNetBase.getNet<AnniversaryMoodsKingNet>().GetCurThemeAllHeroTicket(curInfo.id, () =>
        {
            InitData(AnniversaryMoodsKingModel.inst.themeInfos[curInfo.id]);
            if(roleSidList.Count != mRolesScroll.transform.childCount)
                Log.error("查票返回的角色不一样多？");

            for (int i = 0; i < mRolesScroll.transform.childCount; i++)
            {
                Transform child = mRolesScroll.transform.GetChild(i);
                RefreshTicket(child, roleTicketList[i]);
            }
        });
        // Runs right away without waiting for the server reply, so the item count updates each
        // cycle.
        RefreshTickets();
    }

    public void InitTicket()
    {
        string iconPath = GameConfig.get<ItemConfig>(AnniversaryMoodsKingModel.inst.voteItemId).icon;
        ItemIconTexture.load(iconPath);
        RefreshTickets();
    }

    /// <summary>
    /// 刷新票数
    /// </summary>
    public void RefreshTickets()
    {
        // An item that is absent from the bag shows as "x0".
        int count = 0;
        ItemData itemData = BagModel.inst.GetItemBySid(AnniversaryMoodsKingModel.inst.voteItemId);
        if (itemData != null)
            count = itemData.count;
        itemCount.text = "x" + count;
    }

    private void SetSurplusTime()
    {
        if (LeftTime == null)
        {
            LeftTime = find<FUILabel>("TimeLeft");
        }
        // Seconds until the theme ends. A value of zero or less closes the widget at once and
        // skips the countdown.
        double relTime = (curInfo.endTime - STime.getNowDateTime(0)).TotalSeconds;
        if (relTime <= 0)
        {
            CloseShow();
            return;
        }
        // The countdown component is added only once and reused on later calls.
        if (mOver == null)
        {
            mOver = LeftTime.gameObject.AddComponent<MissYarnRestTime>();
        }
        mOver.CheckRest(relTime, SurplusTimeCallBack, CloseShow);
    }

    private void CloseShow()
    {
        Close();
        ((AnniversaryMoodsKingView)ParentView).ShowVoteThemeWidget();
    }

    private void SurplusTimeCallBack(long time)
    {
        // time is in seconds and is split into days, hours, minutes and seconds. For example,
        // 93784 gives 01, 02, 03, 04.
        LeftTime.text = Lang.get("anniversary_vote_ResidueTime", GetFormat(((time / 3600) / 24)), GetFormat((time / 3600) % 24), GetFormat((time / 60) % 60), GetFormat(time % 60));
    }

    private string GetFormat(long v)
    {
        // D2 pads to at least two digits, so 7 becomes "07" and 123 stays "123".
        return string.Format("{0:D2}", v);
    }

    void OnClickAward(GameObject go)
    {
        ((AnniversaryMoodsKingView)ParentView).ShowAwardWidget();
    }

    void OnClickRank(GameObject go)
    {
        ((AnniversaryMoodsKingView)ParentView).ShowRankWidget();
    }

    /// <summary>
    /// 角色信息list
    /// </summary>
    public void InitRolesShow()
    {
        // The row count comes from HerosDic, which matches the list sizes InitData builds from it.
        InitData(curInfo);
        mRolesScroll.reLoad(curInfo.HerosDic.Count);
    }

    /// <summary>
    /// Rebuilds both lists from scratch so their order follows the dictionary passed in, which
    /// after a refresh is the model's current entry for this theme.
    /// </summary>
    void InitData(MoodsThemeInfo tempInfo) {
        HerosDic = tempInfo.HerosDic;
        roleSidList = new List<string>();
        roleTicketList = new List<int>();
        foreach (var item in HerosDic)
        {
            roleSidList.Add(item.Key);
            roleTicketList.Add(item.Value);
        }
        itemId = AnniversaryMoodsKingModel.inst.voteItemId;
    }

    void OnInitItem(object receiveArgs)
    {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];
        // New rows are registered in nodeList at their index.
        mRolesScroll.nodeList[index] = LoadItem(index, null);
    }

    void OnUpdateItem(object receiveArgs)
    {
        object[] args = receiveArgs as object[];
        int index = (int)args[0];
        LoadItem(index, (GameObject)args[1]);
    }

    /// <summary>
    /// Creates the row from the RoleInfoItem template when obj is null, and otherwise refills it.
    /// The role's model is cleared right away and reloaded by a coroutine, and isMy is true when
    /// the player owns the role.
    /// </summary>
    public GameObject LoadItem(int index, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mRolesScroll.gameObject, mRoleInfoItemTran.gameObject);

        string sid = roleSidList[index];
        int ticket = roleTicketList[index];
        RoleConfig roleCfg = GameConfig.get<RoleConfig>(sid);
        RefreshTicket(obj.transform, ticket);

        FUILabel name = obj.transform.Find("Name").GetComponent<FUILabel>();
        name.text = roleCfg.name;

        FUILabel noTicket = obj.transform.Find("Not").GetComponent<FUILabel>();
        noTicket.text = Lang.get("anniversary_vote_not_vote");

        FUIButton vote = obj.transform.Find("VoteBtn").GetComponent<FUIButton>();
        vote.OnClickCallback = OnClickVoteBtn;

        Transform roleModel = obj.transform.Find("DynamicPos");
        Utils.clearChild(roleModel);
        RoleData role = BagModel.inst.GetRoleDataBySid(sid);
        
        bool isMy = role != null;
        StartCoroutine(LoadRoleModel(roleModel, isMy, sid));
        return obj;
    }

    void RefreshTicket(Transform item, int ticket)
    {
        FUILabel score = item.Find("Add/ItemCount").GetComponent<FUILabel>();
        score.text = ticket.ToString();
    }

    void OnClickVoteBtn(GameObject arg0)
    {
        // The hero comes from the parent's name parsed as an integer minus one, so rows must be
        // named by 1-based position: "2" selects roleSidList[1].
        int cur = arg0.transform.parent.name.ToInt(); 
        string title = roleSidList[cur - 1];
        Transform dev = BaseView.getView<AnniversaryMoodsKingView>().ViewInfo.TransfDic["Dev"];
        SmanDevoteWidget widget = GetWidgets<SmanDevoteWidget>(dev, transform);
        // num is the vote amount chosen in SmanDevoteWidget. Only the presence of the item and a
        // count above zero are checked here, before the request is sent.
        widget.InitView(itemId, (num) =>
        {
            ItemData itemData = BagModel.inst.GetItemBySid(itemId);
            if (itemData == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_item_not_enough"));
                return;
            }

            if (itemData.count > 0)
            {
                GameNetBase.getNet<AnniversaryMoodsKingNet>().VoteTicket(curInfo.id, title, num,
                 () =>
                 {
                     // After the server accepts, the local bag is reduced by num through
                     // ConsumeAward, and a refresh re-reads the tickets and item count.
                     AwardData itemAwardData = new AwardData(new ItemData(itemId));
                     itemAwardData.mCount = num;
                     ItemUtils.ConsumeAward(itemAwardData);

                     RefreshRoleTickets();
                     GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_suc"));
                 });
            }
            else
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_vote_item_not_enough"));
        });
    }

    /// <summary>
    /// Waits a frame, then clears the node again so that anything added since LoadItem cleared it
    /// is removed before the new model goes in. The position is zeroed in the load callback and
    /// also immediately when the assets are already loaded.
    /// </summary>
    IEnumerator LoadRoleModel(Transform modelRole, bool isMy, string skinSid)
    {
        yield return 1;
        Utils.clearChild(modelRole);
        
        ShowRoleEx roleEx = GameUtils.SetSkinRoleModel(skinSid, modelRole, isMy, delegate(ShowRoleEx rex) {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
        });
        if (roleEx.LoadedAssets)
        {
            roleEx.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        GameObject roleIns = roleEx.gameObject;

        Utils.setParent(roleIns.transform, modelRole.transform);
        roleIns.transform.localPosition = Vector3.zero;
        roleIns.name = skinSid;
        yield return 1;
    }
}
