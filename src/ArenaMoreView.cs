/*
 * Drives the multi-player arena screen. Awake looks up the tab buttons, the two widget roots and
 * the widget templates keyed in ViewInfo.TransfDic, and hides the panel until Start raises its
 * alpha. Each time the view is shown, InitData requests arena info from the server, and
 * InitCurData then updates the ArenaMoreModel start and over flags from the current time and opens
 * the Current tab. Tab clicks store the choice in type and route through ShowContent, which picks
 * a widget and restyles the tabs. Update polls the clock: between 4:55 and 5:05 server time it
 * closes every widget and shows a refresh tip, and after 5:05 it reloads everything through
 * InitData.
 */
using UnityEngine;
using System;
/// <summary>
/// 多人竞技
/// </summary>
public class ArenaMoreView : BaseView
{
    private Transform L_Transform;

    /// <summary>
    /// Holds the content widget for the active tab; each tab view clears it before adding its own
    /// widget.
    /// </summary>
    private Transform m_WidgetRoot;
    /// <summary>
    /// Holds the challenge info and choose-role widgets. No method here clears it, so these widgets
    /// sit alongside whatever m_WidgetRoot shows.
    /// </summary>
    private Transform m_ChallengeRoot;

    /// <summary>
    /// Parent object whose FUIButton children are the tab group that SetBtnState and OnRankRefresh
    /// restyle.
    /// </summary>
    private GameObject mTabs;//挑战菜单

    /// <summary>
    /// Template instantiated once under mUserTitleRoot by InitCurData.
    /// </summary>
    private GameObject m_usertitlePrefab;//高级用户条

    private GameObject mUserTitleRoot;

    #region Widgets
    private Transform m_ArenaJoinView;//参加战斗未开始人数界面

    private Transform m_ArenaAwardView;//奖励界面

    private Transform m_ArenaCurrentInfoView;//本轮挑战界面

    private Transform m_ArenaChooseRoleView;//选择阵型和人设

    private Transform m_ArenaRecoredView;//战报界面

    private Transform m_ArenaPointsView;//积分榜

    private Transform m_ArenaChallengeView;//挑战界面

    private Transform m_getItemView; //获得物品界面

    private Transform m_ChooseRoleWidget; //挑选角色
    #endregion

    #region Button

    private FUIButton mBtnCurrent;//当期挑战按钮

    private FUIButton mBtnOld;//过期挑战按钮

    private FUIButton mBtnRecord;//战报按钮

    private FUIButton mBtnRank;//排行榜按钮

    private FUIButton mBtnAward;//领取奖励按钮

    private FUIButton mBtnStore;//荣誉商店按钮

    private FUIButton mBtnBack;//关闭按钮

    private FUIButton mHelpBtn;//帮助按钮

    /// <summary>
    /// The highlighted tab chosen by SetBtnState. It stays null for B_Award and B_Store, because
    /// those buttons are not children of mTabs.
    /// </summary>
    private FUIButton mCuBtn;
    #endregion

    private FUITexture backGround; //背景

    private GameObject mAwardRedPoint;//奖励红点

    private GameObject mOnRankRefreshTipObj;//每日排行刷新页面的提示obj

    private FUILabel mRankRefreshTip;//排行刷新提示

    /// <summary>
    /// Last requested content type. SetBtnState reads it to choose the highlight, so ShowContent
    /// assigns it before dispatching.
    /// </summary>
    private BtnType type = BtnType.B_Current;
    /// <summary>
    /// ShowContent clears it. In this class it is set back to true only on the paths that show a
    /// tip instead of a widget.
    /// </summary>
    public bool isLoadCompleted = true;
    /// <summary>
    /// Blocks all of Update's clock checks until InitCurData has run at least once.
    /// </summary>
    private bool IsGetDataOver = false;
    /// <summary>
    /// While false, Update checks the 4:55–5:05 window every frame. True means the daily refresh
    /// has already been entered or deliberately skipped.
    /// </summary>
    private bool IsRefreshRank = false;
    /// <summary>
    /// False only while in refresh mode. Update then waits for IsOnServerRefreshOver to see 5:05.
    /// </summary>
    private bool IsRefreshRankOver = true;
    protected override void Awake()
    {
        base.Awake();
        L_Transform = this.transform;
        // Widget templates come from ViewInfo.TransfDic by key, while buttons and roots are found
        // by path under this view's own hierarchy.
        m_WidgetRoot = Utils.FindObj<Transform>(L_Transform, "Content/widgetRoot");
        m_ChallengeRoot = Utils.FindObj<Transform>(L_Transform, "Content/challengeRoot");
        mTabs = L_Transform.Find("Content/Back/Bottoms/Tabs").gameObject;
        mUserTitleRoot = L_Transform.Find("Content/usertitle").gameObject;
        backGround = Utils.FindObj<FUITexture>(L_Transform, "Content/backGround");
        backGround.load("BgTexture/tex_1");

        #region Widgets
        m_ArenaJoinView = ViewInfo.TransfDic["ArenaJoin"];
        m_ArenaAwardView = ViewInfo.TransfDic["ArenaAward"];
        m_ArenaCurrentInfoView = ViewInfo.TransfDic["ArenaCurrentInfo"];
        m_ArenaChooseRoleView = ViewInfo.TransfDic["ArenaChooseRole"];
        m_ArenaRecoredView = ViewInfo.TransfDic["ArenaRecord"];
        m_ArenaPointsView = ViewInfo.TransfDic["ArenaPoints"];
        m_ArenaChallengeView = ViewInfo.TransfDic["ArenaChallenge"];
        m_getItemView = ViewInfo.TransfDic["GetItemView"];
        m_usertitlePrefab = ViewInfo.TransfDic["userTitle"].gameObject;
        m_ChooseRoleWidget = ViewInfo.TransfDic["ChooseRole"];
        #endregion

        #region Buttons
        mBtnCurrent = Utils.FindObj<FUIButton>(mTabs.transform, "BtnCurrentInfo");

        mBtnOld = Utils.FindObj<FUIButton>(mTabs.transform, "BtnOldInfo");

        mBtnRecord = Utils.FindObj<FUIButton>(mTabs.transform, "BtnRecord");

        mBtnRank = Utils.FindObj<FUIButton>(mTabs.transform, "BtnRank");

        mBtnAward = Utils.FindObj<FUIButton>(L_Transform, "Content/Back/Bottoms/BtnAward");

        mBtnStore = Utils.FindObj<FUIButton>(L_Transform, "Content/Back/Bottoms/BtnStore");

        mBtnBack = Utils.FindObj<FUIButton>(L_Transform, "Content/Back/BackBtn");

        mHelpBtn = Utils.FindObj<FUIButton>(L_Transform, "Content/Back/helpBtn");
        #endregion

        mOnRankRefreshTipObj = L_Transform.Find("Content/Back/onRankRefresh").gameObject;
        mRankRefreshTip = L_Transform.Find("Content/Back/onRankRefresh/tips").GetComponent<FUILabel>();

        mAwardRedPoint = L_Transform.Find("Content/Back/Bottoms/BtnAward/point").gameObject;
        // Finish is later called from the combiner built in InitData, once the arena data request
        // has been answered.
        SetManuallyFinish();
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel) panel.AlphaVisible = false;//设置为false，调出界面，所有的东西加载完成
        // Uses the same handler as the back button, so any close goes through the main-UI handoff
        // in OnCloseClick.
        CloseCallBack = new CallBack<GameObject>(OnCloseClick);

    }
    /// <summary>
    /// Public wrapper over base.Finish. The completion call registered in InitData invokes it.
    /// </summary>
    public void Finish()
    {
        base.Finish();
    }

    protected override void Start()
    {
        // When an AsyncCombiner exists, the panel stays invisible until it completes; otherwise it
        // is shown at once. Unlike Awake, this path assumes the UIPanel is present.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = this.gameObject.GetComponent<UIPanel>();
                panel.alpha = 1;
            });
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            panel.alpha = 1;
        }

        base.Start();
        // Every tab records its type first and then redraws through ShowContent, so later calls to
        // SetBtnState highlight the right button.
        mBtnCurrent.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Current; ShowContent(type);
        };
        mBtnOld.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Old; ShowContent(type);
        };
        mBtnRecord.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Record; ShowContent(type);
        };
        mBtnRank.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Rank; ShowContent(type);
        };
        mBtnAward.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Award; ShowContent(type);
        };
        mBtnStore.OnClickCallback = (GameObject obj) =>
        {
            type = BtnType.B_Store; ShowContent(type);
        };
        mBtnBack.OnClickCallback = OnCloseClick;
        // The help widget is parented to this view's transform, not to m_WidgetRoot, so switching
        // tabs does not clear it.
        mHelpBtn.OnClickCallback = (arg0) => this.GetWidgets<ArenaHelpView>(ViewInfo.TransfDic["ArenaHelp"], this.transform);


    }


    /// <summary>
    /// Example: data is loaded and the clock reaches 4:57. IsRefreshRank is false, so OnRankRefresh
    /// runs, setting IsRefreshRank true and IsRefreshRankOver false. Later frames skip the window
    /// check and call IsOnServerRefreshOver until 5:05, when the flags reset and InitData reloads.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!IsGetDataOver) return;
        if (!IsRefreshRank)
        {
            IsOnServerRefresh();
        }
        if (!IsRefreshRankOver)
            IsOnServerRefreshOver();

        // Past the end time the arena is marked over and stopped, and the Current tab is redrawn,
        // which then shows the join view. ArenaStart becomes false, so this happens once. Between
        // the calculate time and the end time only IsOver is set, with no redraw.
        if (ArenaMoreModel.Inst.ArenaStart)
        {
            if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaMoreModel.Inst.IsOver = true;
                ArenaMoreModel.Inst.ArenaStart = false;
                ShowContent(BtnType.B_Current);
            }
            else if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetCalculateTime() && STime.getNowUnixTime() < ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaMoreModel.Inst.IsOver = true;

            }
        }

    }

    /// <summary>
    /// Reloads the arena data on every show, not only the first.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        InitData();
    }

    /// <summary>
    /// The handle is created only inside the network reply and passed to InitCurData, which
    /// finishes it after showing the tab. On the path where InitCurData returns early, the handle
    /// is never finished.
    /// </summary>
    private void InitData()
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() => Finish());
        GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(() =>
        {
            InitCurData(combiner.CreateAsyncHandle()); //获取当期数据成功
        });
        combiner.RefreshAsyncHandles();
    }

    private void InitCurData(AsyncCombiner.AsyncHandle handle)
    {
        // Applies the same time rules as Update but without redrawing, because ShowContent runs
        // further down.
        if (ArenaMoreModel.Inst.ArenaStart)
        {
            if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaMoreModel.Inst.IsOver = true;
                ArenaMoreModel.Inst.ArenaStart = false;
            }
            else if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetCalculateTime() && STime.getNowUnixTime() < ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaMoreModel.Inst.IsOver = true;
            }
        }

        // When the model's index parses to 1, the Old tab is drawn black in every button state.
        // Its collider is left unchanged here, so it still accepts clicks.
        if (Utils.StrToInt(ArenaMoreModel.Inst.index) == 1)
        {
            mBtnOld.GetComponent<UISprite>().color = Color.black;
            mBtnOld.defaultColor = Color.black;
            mBtnOld.hover = Color.black;
            mBtnOld.pressed = Color.black;
        }

        // Adds the title bar only when the root is empty, so the reload at 5:05 does not add a
        // second one.
        if (mUserTitleRoot.transform.childCount == 0)
        {
            GameObject obj = NGUITools.AddChild(mUserTitleRoot, m_usertitlePrefab);
            CommonUserTittle ctitle = obj.AddComponent<CommonUserTittle>();
            ctitle.OnSetLabelType(Def.GoodsResType.money, Def.GoodsResType.rmb, Def.GoodsResType.CoinArenaMore);
            ctitle.OnSetItemPosition(new Vector3(-35.2f, 0, 0), new Vector3(-309.6f, 0, 0), new Vector3(240, 0, 0));
        }
        // Set before the refresh check, so Update starts polling even if this method returns early
        // below.
        IsGetDataOver = true;
        DateTime now = STime.getNowDateTime(SERVERTYPE.MAINSERVER);
        long nowTime = STime.getNowUnixTime();

        // If the arena is over, IsRefreshRank is set so Update never enters refresh mode. Inside
        // the window, a startTime later than nowTime minus 10000 also skips refresh mode.
        // Otherwise, if the clock is in the window (for example 5:02), IsOnServerRefresh enters
        // refresh mode and the method returns before showing a tab, setting the red point or
        // finishing the handle.
        if (ArenaMoreModel.Inst.IsOver)
        {
            IsRefreshRank = true;
        }
        else if (((now.Hour == 4 && now.Minute >= 55) || (now.Hour == 5 && now.Minute < 5)) && nowTime - 10000 < Utils.StrToLong(ArenaMoreModel.Inst.startTime))
        {
            IsRefreshRank = true;
        }
        else
            if (IsOnServerRefresh()) return;

        type = BtnType.B_Current;
        ShowContent(type);

        SetAwardBtnRedPoint();

        handle.Finish();
    }

    /// <summary>
    /// Covers every BtnType value. Each branch decides on its own whether to clear m_WidgetRoot and
    /// call SetBtnState.
    /// </summary>
    private void ShowContent(BtnType typee)
    {
        isLoadCompleted = false;
        type = typee;
        switch (type)
        {
            case BtnType.B_Current:
                ShowCurrentInfo();
                break;
            case BtnType.B_Old:
                ShowOldInfo();
                break;
            case BtnType.B_Record:
                ShowRecordInfo();
                break;
            case BtnType.B_Rank:
                ShowRankInfo();
                break;
            case BtnType.B_Award:
                ShowAwardInfo();
                break;
            case BtnType.B_Store:
                ShowStore();
                break;

        }

    }

    /// <summary>
    /// Resets every tab to blue at x -3, enables its collider and shows the normal label. It then
    /// moves the current tab to x -30.17, colours it red, and disables its collider so the selected
    /// tab cannot be clicked again. While the award view is requested, the award button's collider
    /// is disabled instead.
    /// </summary>
    private void SetBtnState()
    {
        FUIButton[] btns = mTabs.GetComponentsInChildren<FUIButton>();
        foreach (FUIButton btn in btns)
        {
            UISprite c = btn.GetComponent<UISprite>();
            Vector3 ve = c.transform.localPosition;
            c.transform.localPosition = new Vector3(-3f, ve.y, ve.z);
            btn.SetState(UIButtonColor.State.Normal, true);
            c.spriteName = "tab_blue";
            btn.normalSprite = "tab_blue";
            c.GetComponent<BoxCollider>().enabled = true;
            btn.transform.Find("LabelNormal").gameObject.SetActive(true);
            btn.transform.Find("LabelSelect").gameObject.SetActive(false);
        }
        mBtnAward.GetComponent<BoxCollider>().enabled = true;
        mCuBtn = null;
        switch (type)
        {
            case BtnType.B_Current:
                mCuBtn = mBtnCurrent;
                break;
            case BtnType.B_Old:
                mCuBtn = mBtnOld;
                break;
            case BtnType.B_Record:
                mCuBtn = mBtnRecord;
                break;
            case BtnType.B_Rank:
                mCuBtn = mBtnRank;
                break;
            case BtnType.B_Award:
                mBtnAward.GetComponent<BoxCollider>().enabled = false;
                break;
            case BtnType.B_Store:
                break;
        }
        if (null != mCuBtn)
        {
            Vector3 v = mCuBtn.transform.localPosition;
            mCuBtn.transform.localPosition = new Vector3(-30.17f, v.y, v.z);
            mCuBtn.GetComponent<BoxCollider>().enabled = false;
            mCuBtn.GetComponent<FUIButton>().SetState(UIButtonColor.State.Normal, true);

            mCuBtn.GetComponent<UISprite>().spriteName = "tab_red";
            mCuBtn.normalSprite = "tab_red";
            mCuBtn.transform.Find("LabelNormal").gameObject.SetActive(false);
            mCuBtn.transform.Find("LabelSelect").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// The red point follows ArenaMoreModel.CheckAwardsCanGet each time this is called.
    /// </summary>
    public void SetAwardBtnRedPoint()
    {
        bool f = ArenaMoreModel.Inst.CheckAwardsCanGet();
        mAwardRedPoint.SetActive(f);
    }



    /// <summary>
    /// While running: past the end time shows the join view; IsOver (the calculate window) shows
    /// the weekly points rank; otherwise targets are fetched and the current-info widget is built
    /// inside the reply. While not running: strictly between the calculate and end times shows the
    /// weekly rank; every other time shows the join view, because the last two branches are
    /// identical. The rank widget is created before its request, and the current-info widget only
    /// after its request.
    /// </summary>
    public void ShowCurrentInfo()
    {

        Utils.clearChildImmediate(m_WidgetRoot);

        SetBtnState();

        if (ArenaMoreModel.Inst.ArenaStart)
        {
            if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaJoinView joinView = this.GetWidgets<ArenaJoinView>(m_ArenaJoinView, m_WidgetRoot);
                joinView.InitInfo();
            }
            else if (ArenaMoreModel.Inst.IsOver)
            {
                ArrenaRankkView arenaRank = this.GetWidgets<ArrenaRankkView>(m_ArenaPointsView, m_WidgetRoot);
                GameNetBase.getNet<RankNet>().GetRankData(Rank.weekPoints, () =>
                {
                    arenaRank.InitItem();
                });
            }
            else
            {
                // Clears isRefreshTarget only after the targets reply has arrived and the widget
                // is built.
                GameNetBase.getNet<ArenaMoreNet>().GetTargetsInfo(() =>
                {
                    ArenaCurrentInfoView curInfoView = this.GetWidgets<ArenaCurrentInfoView>(m_ArenaCurrentInfoView, m_WidgetRoot);
                    curInfoView.InitInfo();
                    ArenaMoreModel.Inst.isRefreshTarget = false;
                });
            }
        }
        else
        {
            if (STime.getNowUnixTime() > ArenaMoreModel.Inst.GetCalculateTime() && STime.getNowUnixTime() < ArenaMoreModel.Inst.GetEndTimes())
            {
                ArrenaRankkView arenaRank = this.GetWidgets<ArrenaRankkView>(m_ArenaPointsView, m_WidgetRoot);
                GameNetBase.getNet<RankNet>().GetRankData(Rank.weekPoints, () =>
                {
                    arenaRank.InitItem();
                });
            }
            else if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
            {
                ArenaJoinView joinView = this.GetWidgets<ArenaJoinView>(m_ArenaJoinView, m_WidgetRoot);
                joinView.InitInfo();
            }
            else
            {
                ArenaJoinView joinView = this.GetWidgets<ArenaJoinView>(m_ArenaJoinView, m_WidgetRoot);
                joinView.InitInfo();
            }

        }
    }

    /// <summary>
    /// Toggles only the Record, Rank and Award buttons; the Current, Old and Store buttons are
    /// unaffected.
    /// </summary>
    public void SetBtnShow(bool isshow)
    {
        mBtnRecord.gameObject.SetActive(isshow);
        mBtnRank.gameObject.SetActive(isshow);
        mBtnAward.gameObject.SetActive(isshow);
    }
    /// <summary>
    /// Adds the current-info widget without clearing m_WidgetRoot first.
    /// </summary>
    public void ShowCurrentInfoView()
    {
        ArenaCurrentInfoView curInfoView = this.GetWidgets<ArenaCurrentInfoView>(m_ArenaCurrentInfoView, m_WidgetRoot);
        curInfoView.InitInfo();
    }

    /// <summary>
    /// Replaces the tab content with the team editor but leaves the tab highlight as it was.
    /// </summary>
    public void ShowEditTeam(ArenaMoreModel.TeamType teamType)
    {
        Utils.clearChildImmediate(m_WidgetRoot);
        ArenaMoreEditTeam editView = this.GetWidgets<ArenaMoreEditTeam>(m_ArenaChooseRoleView, m_WidgetRoot);
        editView.InitItem(teamType);
    }

    /// <summary>
    /// Placed on m_ChallengeRoot, so tab switches that clear m_WidgetRoot leave it in place.
    /// </summary>
    public ChooseRoleWigets ShowChooseRoleWidget()
    {
        ChooseRoleWigets t = GetWidgets<ChooseRoleWigets>(m_ChooseRoleWidget, m_ChallengeRoot);
        return t;
    }

    public void ShowChallengeInfoView(ArenaMoreOpponentInfo info, bool records = false)
    {
        ArenaChallengeInfoView challengeView = this.GetWidgets<ArenaChallengeInfoView>(m_ArenaChallengeView, m_ChallengeRoot);
        challengeView.InitOppoentView(info, records);
    }
    /// <summary>
    /// If the history list is null or empty, only a tip is shown, and the previous tab's content
    /// and highlight stay. Otherwise the tabs are restyled and the shared points template is filled
    /// by the old-rank component.
    /// </summary>
    private void ShowOldInfo()
    {
        GameNetBase.getNet<ArenaMoreNet>().GetHistoryRank(() =>
        {
            if (ArenaMoreModel.Inst.OldRankDataList == null || (ArenaMoreModel.Inst.OldRankDataList != null && ArenaMoreModel.Inst.OldRankDataList.Count <= 0))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_NotHaveOldRank"));
                isLoadCompleted = true;
            }
            else
            {
                SetBtnState();
                Utils.clearChildImmediate(m_WidgetRoot);
                ArrenaOldRankView oldRankView = this.GetWidgets<ArrenaOldRankView>(m_ArenaPointsView, m_WidgetRoot);
                oldRankView.InitItem();
            }
        });
    }

    /// <summary>
    /// After the end time, the record data is treated as cleared: a tip is shown and no request is
    /// sent.
    /// </summary>
    private void ShowRecordInfo()
    {
        if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_DataIsClean"));
            isLoadCompleted = true;
        }
        else
            GameNetBase.getNet<ArenaMoreNet>().GetRecord(() =>
            {
                // The tabs change only when records exist, so an empty reply leaves the earlier
                // tab selected.
                if (ArenaMoreModel.Inst.RecordList == null || (ArenaMoreModel.Inst.RecordList != null && ArenaMoreModel.Inst.RecordList.Count <= 0))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_NotHaveRecord"));
                    isLoadCompleted = true;
                }
                else
                {
                    SetBtnState();
                    Utils.clearChildImmediate(m_WidgetRoot);
                    ArenaRecordView recordView = this.GetWidgets<ArenaRecordView>(m_ArenaRecoredView, m_WidgetRoot);
                    recordView.InitItem();
                }
            });
    }

    /// <summary>
    /// Builds an entry from the index alone; for index 3 it gives uid "hjlklk_3", iconId "1003",
    /// level 73, and "3" for rank, wins, losses and points.
    /// </summary>
    private ArenaMoreRankInfo GetItemInfo(int index)
    {
        ArenaMoreRankInfo info = new ArenaMoreRankInfo();
        info.uid = "hjlklk_" + index;
        info.name = "biao";
        info.iconId = "100" + index;
        info.level = 70 + index;
        info.rank = index.ToString();
        info.fightWinInfo = index.ToString();
        info.fightFailInfo = index.ToString();
        info.points = index.ToString();
        return info;
    }

    private void ShowRankInfo()
    {
        DateTime now = STime.getNowDateTime(SERVERTYPE.MAINSERVER);
        // Seconds since midnight on the server clock, for example 5:00:30 gives 18030. If
        // refreshTime were 18000, the tip would show for nowS from 18002 to 18060, and no request
        // would be sent.
        int nowS = now.TimeOfDay.Hours * 3600 + now.TimeOfDay.Minutes * 60 + now.TimeOfDay.Seconds;
        if (nowS <= ArenaMoreModel.Inst.refreshTime + 60 && nowS > ArenaMoreModel.Inst.refreshTime + 1)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_NoRankData"));
            isLoadCompleted = true;
            return;
        }

        // Daily points use the same points template as the weekly and old ranks, each with a
        // different component.
        GameNetBase.getNet<RankNet>().GetRankData(Rank.dailyPoints, () =>
        {
            if (ArenaMoreModel.Inst.DailyRankDataList == null || (ArenaMoreModel.Inst.DailyRankDataList != null && ArenaMoreModel.Inst.DailyRankDataList.Count <= 0))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_NoRankData"));
                isLoadCompleted = true;
            }
            else
            {
                Utils.clearChildImmediate(m_WidgetRoot);
                SetBtnState();
                ArenaDailyRankView rankView = this.GetWidgets<ArenaDailyRankView>(m_ArenaPointsView, m_WidgetRoot);
                rankView.InitItem();
            }
        });
    }
    /// <summary>
    /// The award widget is created and filled on every call, even after the end time when the tip
    /// is also shown. This method neither clears m_WidgetRoot nor calls SetBtnState, so the award
    /// view is added on top of the current content.
    /// </summary>
    private void ShowAwardInfo()
    {
        if (STime.getNowUnixTime() >= ArenaMoreModel.Inst.GetEndTimes())
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Arena_DataIsClean"));
            isLoadCompleted = true;
        }
        ArenaAwardView awardView = this.GetWidgets<ArenaAwardView>(m_ArenaAwardView, m_WidgetRoot);
        awardView.InitItemInfos();
    }

    private void ShowStore()
    {
        // Store is not a tab, so this call leaves no tab highlighted.
        SetBtnState();
        SyncUiEvent uiEvent = new SyncUiEvent(StoreType.StoreArenaMore);
        // Once the store event's combiner completes, an ArenaMoreViewClose event is dispatched.
        // TryFinish is called after the dispatch so that handlers can add their own handles first.
        uiEvent.Combiner.AddCompletionCall(() =>
        {
            GlobalEvent.dispatch(eEventName.ArenaMoreViewClose);
        });
        GlobalEvent.dispatch(eEventName.StoreNormalShow, uiEvent);
        uiEvent.TryFinish();
    }

    /// <summary>
    /// Enters refresh mode by closing every widget in WidgetsList and resetting the tabs the same
    /// way as the first half of SetBtnState, without highlighting any tab. A tip is then shown in
    /// place of the content.
    /// </summary>
    private void OnRankRefresh()
    {
        IsRefreshRankOver = false;
        IsRefreshRank = true;

        int widgetListCount = WidgetsList.Count;
        BaseViewWidgets temp = null;
        for (int i = 0; i < widgetListCount; i++)
        {
            temp = WidgetsList[i];
            if (temp != null)
                temp.Close();
        }

        FUIButton[] btns = mTabs.GetComponentsInChildren<FUIButton>();
        foreach (FUIButton btn in btns)
        {
            UISprite c = btn.GetComponent<UISprite>();
            Vector3 ve = c.transform.localPosition;
            c.transform.localPosition = new Vector3(-3f, ve.y, ve.z);
            btn.SetState(UIButtonColor.State.Normal, true);
            c.spriteName = "tab_blue";
            btn.normalSprite = "tab_blue";
            c.GetComponent<BoxCollider>().enabled = true;
            btn.transform.Find("LabelNormal").gameObject.SetActive(true);
            btn.transform.Find("LabelSelect").gameObject.SetActive(false);
        }
        SetAwardBtnRedPoint();
        mOnRankRefreshTipObj.SetActive(true);
        mRankRefreshTip.text = Lang.get("Arena_onRankRefreshTips");
    }

    /// <summary>
    /// 每天5点的时候刷新数据
    /// </summary>
    private bool IsOnServerRefresh()
    {
        // The window runs from 4:55:00 to 5:04:59 server time. A true result means OnRankRefresh
        // has already run.
        DateTime now = STime.getNowDateTime(SERVERTYPE.MAINSERVER);
        if ((now.Hour == 4 && now.Minute >= 55) || (now.Hour == 5 && now.Minute < 5))
        {
            OnRankRefresh();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Leaves refresh mode when the server clock reads hour 5 with minutes at 5 or later. It closes
    /// the widgets again, resets both flags, hides the tip and calls InitData.
    /// </summary>
    private void IsOnServerRefreshOver()
    {
        DateTime now = STime.getNowDateTime(SERVERTYPE.MAINSERVER);
        if (now.Hour == 5 && now.Minute >= 5)
        {
            int widgetListCount = WidgetsList.Count;
            BaseViewWidgets temp = null;
            for (int i = 0; i < widgetListCount; i++)
            {
                temp = WidgetsList[i];
                if (temp != null)
                    temp.Close();
            }
            IsRefreshRankOver = true;
            IsRefreshRank = false;
            mOnRankRefreshTipObj.SetActive(false);
            InitData();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// Closing is handed to the main UI: this view closes only after the MainUIShow event's
    /// combiner completes.
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        SyncUiEvent uiEvent = new SyncUiEvent();
        uiEvent.Combiner.AddCompletionCall(() =>
        {
            this.Close();
        });
        GlobalEvent.dispatch(eEventName.MainUIShow, uiEvent);
        uiEvent.TryFinish();
    }

    /// <summary>
    /// Award and Store are not children of mTabs, so SetBtnState highlights no tab for them.
    /// </summary>
    public enum BtnType
    {
        B_Current, B_Old, B_Record, B_Rank, B_Award, B_Store,
    }
}
