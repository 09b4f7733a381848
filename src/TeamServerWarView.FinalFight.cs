/*
 * Shows the final bracket of the team cross-server war and lets players back a team or replay a
 * finished match. Awake caches child widgets, Start wires the click handlers, and SetData stores
 * an async handle and calls InitData, which fills the header texts and counters and draws the
 * first page. Each page is one entry of the shared model's FinalGroupData, a list of matchups.
 * InitCurIndexPage, InitOnePage, InitOneGroup and InitOneTeam fill the page, reusing existing grid
 * children or cloning templates. Before the model's BeginTime each matchup shows a support button;
 * after it, a record button. The chat button's position is kept in a static field shared by every
 * instance, and Update clamps it each frame.
 */
using BattleSystem;
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamServerWarFinalFightView : BaseViewWidgets
{
    #region UI控件
    private Transform mContent;
    private FUITexture mBg;
    private Transform mUserTittleRoot;
    private FUILabel mBeginTime;
    private FUITexture mTittle;
    //btn
    private FUIButton mHelpBtn, mCloseBtn;
    private FUITexture mRound;
    private FUILabel mLeftSupportTimes;
    private GameObject mLeftSupportRoot;

    //btn 奖励/商店/记录/队伍/竞猜
    private FUIButton mAwardBtn, mShopBtn, mRecordBtn, mTeamBtn, mGuessBtn;
    private FUIButton mRewardBoxBtn;
    private FUILabel mRewardBoxTime;
    private UIGrid mBtnGrid;
    private GameObject mGuessRed;

    /// <summary>
    /// 左右按钮
    /// </summary>
    private FUIButton mLeftBtn, mRightBtn;

    /// <summary>
    /// Grid holding one row per matchup of the current page; the rows are clones of mItem that are
    /// reused between pages.
    /// </summary>
    private UIGrid mGrid;
    private GameObject mItem;
    /// <summary>
    /// Template cloned once under each row's left and right nodes to display a single team.
    /// </summary>
    private GameObject mTeamItem;
    private GameObject mLine;

    public FUILabel UI_PlayModeName;
    public FUIButton UI_PlayModeBtn;

    private Transform mMyTeamRoot;

    private FUIButton ChatButtonSprite;
    #endregion

    /// <summary>
    /// Index into mModel.FinalGroupData for the page on screen; the left and right buttons wrap it
    /// around the ends.
    /// </summary>
    private int mIndexPage = 0;
    /// <summary>
    /// Completed one frame after the background texture finishes loading, so whoever opened the
    /// view knows when it is ready.
    /// </summary>
    private AsyncCombiner.AsyncHandle mHandle;
    private TeamServerWarModel mModel;

    #region 声明周期 Awake、Start、Update
    /// <summary>
    /// All paths are relative to Content. A missing child makes Find return null, and the
    /// GetComponent call on it then throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mBg = mContent.Find("bg").GetComponent<FUITexture>();
        mUserTittleRoot = mContent.Find("userTittleRoot");
        mBeginTime = mContent.Find("countDown").GetComponent<FUILabel>();
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUITexture>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mRound = mContent.Find("roundBg/round").GetComponent<FUITexture>();
        mLeftSupportTimes = mContent.Find("supportTimes/lab").GetComponent<FUILabel>();
        mLeftSupportRoot = mContent.Find("supportTimes").gameObject;

        mAwardBtn = mContent.Find("btnRoot/grid/awardBtn").GetComponent<FUIButton>();
        mShopBtn = mContent.Find("btnRoot/grid/shopBtn").GetComponent<FUIButton>();
        mRecordBtn = mContent.Find("btnRoot/grid/recordBtn").GetComponent<FUIButton>();
        mTeamBtn = mContent.Find("btnRoot/grid/teamBtn").GetComponent<FUIButton>();
        mGuessBtn = mContent.Find("btnRoot/grid/guessBtn").GetComponent<FUIButton>();

        mRewardBoxBtn = mContent.Find("rewardBox").GetComponent<FUIButton>();
        mRewardBoxTime = mContent.Find("rewardBox/time").GetComponent<FUILabel>();
        mBtnGrid = mContent.Find("btnRoot/grid").GetComponent<UIGrid>();
        mGuessRed = mContent.Find("btnRoot/grid/guessBtn/red").gameObject;

        mLeftBtn = mContent.Find("leftBtn").GetComponent<FUIButton>();
        mRightBtn = mContent.Find("rightBtn").GetComponent<FUIButton>();

        mGrid = mContent.Find("grid").GetComponent<UIGrid>();
        mItem = mContent.Find("item").gameObject;
        mTeamItem = mContent.Find("teamItem").gameObject;
        mLine = mContent.Find("line").gameObject;

        UI_PlayModeName = this.find<FUILabel>("Content/playModelRoot/PlayMode/Name");
        UI_PlayModeBtn = this.find<FUIButton>("Content/playModelRoot/PlayMode/bg");
        mMyTeamRoot = mContent.Find("teamPanel");

        ChatButtonSprite = this.find<FUIButton>("Content/ChatButtonSprite");

        mModel = TeamServerWarModel.Inst;
        // Restores the chat button to where an earlier instance left it, because the static field
        // outlives the view.
        if (staticChatVector3.HasValue)
        {
            this.setChatPosition(staticChatVector3.Value);
        }
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        mShopBtn.OnClickCallback = OnShopBtnClick;
        mRecordBtn.OnClickCallback = OnRecordBtnClick;
        mTeamBtn.OnClickCallback = OnTeamBtnClick;
        // The reward box reuses the record handler, so it opens the same battle log view.
        mRewardBoxBtn.OnClickCallback = OnRecordBtnClick;
        mGuessBtn.OnClickCallback = OnGuessBtnClick;

        mLeftBtn.OnClickCallback = OnLeftBtnClick;
        mRightBtn.OnClickCallback = OnRightBtnClick;

        // The play mode name comes from config, keyed by the model's current PlayMode.
        UI_PlayModeName.text = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).name;
        UI_PlayModeBtn.OnClickCallback = onClickPlayMode;

        ChatButtonSprite.OnClickCallback = onClickChat;

        mRound.Set_LoadedAutoPixel = true;

        // The shared title bar is created under mUserTittleRoot and set to show three resource
        // types.
        var commonTittle = GetWidgets<CommonUserTittle>(RootView.ViewInfo.DicGet("UserTittle"), mUserTittleRoot);
        commonTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.TeamServerWar);

        //拖拽
        UIEventListener.Get(ChatButtonSprite.gameObject).onDrag = (go, v) =>
        {
            // Converts the drag delta from screen pixels into a 1280-unit-wide layout. For
            // example, on a 1920-pixel screen a 30-pixel drag moves the button 30 × 1280 / 1920 =
            // 20 units.
            v *= (1280f / Screen.width);
            this.setChatPosition(new Vector3(ChatButtonSprite.transform.localPosition.x + v.x, ChatButtonSprite.transform.localPosition.y + v.y, 0));
        };
    }

    /// <summary>
    /// Keeps the chat button inside x −640..640 and y −360..360 every frame. Each clamp goes
    /// through setChatPosition, so the saved position is clamped as well; for example, a drag to x
    /// = 700 is pulled back to 640.
    /// </summary>
    protected override void Update()
    {
        if (ChatButtonSprite.transform.localPosition.x <= -640)
        {
            this.setChatPosition(new Vector3(-640, ChatButtonSprite.transform.localPosition.y, 0));
        }
        if (ChatButtonSprite.transform.localPosition.x >= 640)
        {
            this.setChatPosition(new Vector3(640, ChatButtonSprite.transform.localPosition.y, 0));
        }

        if (ChatButtonSprite.transform.localPosition.y <= -360)
        {
            this.setChatPosition(new Vector3(ChatButtonSprite.transform.localPosition.x, -360, 0));
        }
        if (ChatButtonSprite.transform.localPosition.y >= 360)
        {
            this.setChatPosition(new Vector3(ChatButtonSprite.transform.localPosition.x, 360, 0));
        }
    }
    #endregion

    #region 功能函数

    /// <summary>
    /// Writes both the transform and the static field, so the next instance opens with the button
    /// in the same place.
    /// </summary>
    private void setChatPosition(Vector3 vec3)
    {
        ChatButtonSprite.transform.localPosition = vec3;
        staticChatVector3 = vec3;
    }
    /// <summary>
    /// Shared by all instances and null until the button is first positioned; Awake only applies it
    /// when it has a value.
    /// </summary>
    public static Nullable<Vector3> staticChatVector3 = null;

    /// <summary>
    /// Entry point after the view is created. InitData uses the widgets cached in Awake.
    /// </summary>
    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        mHandle = handle;
        InitData();
    }
    /// <summary>
    /// 设置冠军赛的竞猜红点，每次打开都会重新计算
    /// </summary>
    public void SetGuessRed()
    {
        // Recomputed from the model on every call, so the dot follows the latest guess data.
        bool red = mModel.IsGuessRed();
        mGuessRed.SetActive(red);
    }

    /// <summary>
    /// Called after a support action. It updates the remaining-support counter and redraws the
    /// current page, so each button's style reflects the new FinalLeftSupportTimes and
    /// HadSupportTeam.
    /// </summary>
    public void SupportRefreshData()
    {
        mLeftSupportTimes.setText(Lang.get("HonourWar_supportCount") + mModel.FinalLeftSupportTimes);
        InitCurIndexPage(mIndexPage);
    }
    #endregion

    #region 私有方法
    private void InitData()
    {
        // mHandle.Finish runs one frame after the background texture's load callback; a null
        // handle is skipped.
        mBg.load("BgTexture/tex_1", () =>
        {
            StartCoroutine(DelayNextFrameRun(() =>
            {
                if (mHandle != null)
                {
                    mHandle.Finish();
                }
            }));
        }, true);

        // The state as an int is used both as an index into the StateTime config array and, plus
        // one, as the next enum value.
        int state = (int)mModel.State;

        SetGuessRed();
        SetSupportTimeShow();

        // Once the event has begun, the label shows EndTime plus the config offset for this state,
        // followed by the next state's name. Before that, it shows BeginTime and the current
        // state's name. For example, with state 2 it adds valueIntArr[2] to EndTime and names
        // state 3.
        if (mModel.BeginTime <= STime.getNowUnixTime())
        {
            var timeCfg = GameConfig.get<TeamServerWarCfg>("StateTime");
            DateTime now = Utils.UnixTimeToDateTime(mModel.EndTime + timeCfg.valueIntArr[state]);
            // Zero-pads hour and minute, so 9 becomes "09" and the text reads like 09:05.
            string hourStr = now.Hour < 10 ? "0" + now.Hour : now.Hour.ToString();
            string minute = now.Minute < 10 ? "0" + now.Minute : now.Minute.ToString();
            mBeginTime.setText(Lang.get("date", now.Year, now.Month, now.Day) + hourStr + ":" + minute + Lang.get("TeamServerWar_InProgress") + Lang.get("TeamServerWar_" + ((eTeamServerWarState)(state + 1)).ToString()));

        }
        else
        {
            DateTime now = Utils.UnixTimeToDateTime(mModel.BeginTime);
            string hourStr = now.Hour < 10 ? "0" + now.Hour : now.Hour.ToString();
            string minute = now.Minute < 10 ? "0" + now.Minute : now.Minute.ToString();
            mBeginTime.setText(Lang.get("date", now.Year, now.Month, now.Day) + hourStr + ":" + minute + Lang.get("TeamServerWar_InProgress") + Lang.get("TeamServerWar_" + mModel.State.ToString()));

        }

        mLeftSupportTimes.setText(Lang.get("HonourWar_supportCount") + mModel.FinalLeftSupportTimes);

        if (null == mModel.FinalMyTeam)
            mTeamBtn.gameObject.SetActive(false);
        else
            mTeamBtn.gameObject.SetActive(true);

        // Repositions after the team button may have been hidden, so the remaining buttons close
        // the gap.
        mBtnGrid.Reposition();


        // The round image is chosen by the state enum's name and sized to its pixels once loaded.
        mRound.load("TeamServerWar/" + mModel.State.ToString(), () =>
        {
            mRound.MakePixelPerfect();
        }, true);

        // Each InitData starts again from the first page.
        mIndexPage = 0;

        // The arrows appear only when there is more than one page; a null FinalGroupData hides
        // them.
        bool btnShow = mModel.FinalGroupData != null && mModel.FinalGroupData.Length > 1;
        mLeftBtn.gameObject.SetActive(btnShow);
        mRightBtn.gameObject.SetActive(btnShow);

        InitCurIndexPage(mIndexPage);

        // Chat is available only to players who have a final team.
        if (mModel.FinalMyTeam == null)
        {
            this.ChatButtonSprite.gameObject.SetActive(false);
        }
        else
        {
            this.ChatButtonSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A null FinalGroupData or an out-of-range page returns early and leaves the grid as it was.
    /// </summary>
    private void InitCurIndexPage(int curPage)
    {
        if (mModel.FinalGroupData == null || !(mModel.FinalGroupData.Length > curPage))
            return;
        InitOnePage(mModel.FinalGroupData[curPage]);
    }

    /// <summary>
    /// Reuses grid children by index, clones mItem for any extra rows, and hides leftovers. For
    /// example, with 3 existing rows and 2 matchups, rows 0 and 1 are filled and row 2 is hidden;
    /// with 4 matchups, one new row is cloned. The connecting line shows only when there are at
    /// least two matchups.
    /// </summary>
    private void InitOnePage(System.Collections.Generic.List<TeamServerWarGroupRecordData> data)
    {
        if (data.Count > 1)
            mLine.SetActive(true);
        else
            mLine.SetActive(false);

        int index = 0;
        int childCount = mGrid.transform.childCount;
        for (int i = 0; i < data.Count; i++)
        {
            Transform tran;
            if (i < childCount)
                tran = mGrid.transform.GetChild(i);
            else
                tran = NGUITools.AddChild(mGrid.gameObject, mItem).transform;
            tran.gameObject.SetActive(true);
            InitOneGroup(data[i], tran);
            index++;
        }
        for (int i = index; i < childCount; i++)
            mGrid.GetChild(i).gameObject.SetActive(false);
        mGrid.Reposition();
    }

    /// <summary>
    /// A null data entry is an empty slot. Both buttons are hidden first, then exactly one is shown
    /// again, depending on the time relative to BeginTime and on which teams exist.
    /// </summary>
    private void InitOneGroup(TeamServerWarGroupRecordData data, Transform tran)
    {
        long now = STime.getNowUnixTime();

        FUIButton supportBtn = tran.Find("supportBtn").GetComponent<FUIButton>();
        FUIButton recordBtn = tran.Find("recordBtn").GetComponent<FUIButton>();
        UISprite leftLine = tran.Find("left/lineLeft").GetComponent<UISprite>();
        UISprite rightLine = tran.Find("right/lineRight").GetComponent<UISprite>();
        supportBtn.gameObject.SetActive(false);
        recordBtn.gameObject.SetActive(false);

        if (data == null)
        {
            leftLine.color = Color.grey;
            rightLine.color = Color.grey;

            // An empty slot gets the style-2 support sprite before the start, or a disabled record
            // button afterwards, with both side lines grey.
            if (now < mModel.BeginTime)
            {
                supportBtn.gameObject.SetActive(true);
                supportBtn.SetBttonDisableState(UIButtonColor.State.Normal, true); ;
                SetSupprtState(supportBtn, 2);
            }
            else
            {
                recordBtn.gameObject.SetActive(true);
                recordBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
            }
        }
        else
        {
            if (now < mModel.BeginTime)//冠军赛开始前是支持按钮
            {
                leftLine.color = Color.white;
                rightLine.color = Color.white;
                // The branch order matters. The null check comes first so the TeamUid lookups
                // below never touch a missing team. Style 1 needs all of these: support times
                // left, more than 180 seconds before BeginTime, and neither team already
                // supported. Style 3 marks a matchup where one team was backed. Anything else
                // falls back to style 2; for example, 120 seconds before start with nothing backed
                // gives style 2.
                if (data.TeamLeft == null || data.TeamRight == null)
                {
                    supportBtn.gameObject.SetActive(true);
                    supportBtn.SetBttonDisableState(UIButtonColor.State.Normal, true);
                    SetSupprtState(supportBtn, 2);
                }
                else if (mModel.FinalLeftSupportTimes > 0 && (mModel.BeginTime - now) > 180 && !mModel.HadSupportTeam.ContainsKey(data.TeamLeft.TeamUid) && !mModel.HadSupportTeam.ContainsKey(data.TeamRight.TeamUid))
                {
                    supportBtn.gameObject.SetActive(true);
                    supportBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                    SetSupprtState(supportBtn, 1);
                }
                else if (mModel.HadSupportTeam.ContainsKey(data.TeamLeft.TeamUid) || mModel.HadSupportTeam.ContainsKey(data.TeamRight.TeamUid))
                {
                    supportBtn.gameObject.SetActive(true);
                    supportBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                    SetSupprtState(supportBtn, 3);//已支持
                }
                else
                {
                    supportBtn.gameObject.SetActive(true);
                    supportBtn.SetBttonDisableState(UIButtonColor.State.Normal, true);
                    SetSupprtState(supportBtn, 2);
                }
            }
            else
            { //冠军赛结束后是录像按钮
                // After the start, a missing team disables the record button and greys that side's
                // line. With both teams present, only a side whose IsWin equals 1 keeps a white
                // line.
                if (data.TeamLeft == null || data.TeamRight == null)
                {
                    recordBtn.gameObject.SetActive(true);
                    recordBtn.SetBttonDisableState(UIButtonColor.State.Disabled, true);
                    leftLine.color = data.TeamLeft == null ? Color.grey : Color.white;
                    rightLine.color = data.TeamRight == null ? Color.grey : Color.white;
                }
                else
                {
                    recordBtn.gameObject.SetActive(true);
                    recordBtn.SetBttonDisableState(UIButtonColor.State.Normal, false);
                    leftLine.color = data.TeamLeft.IsWin != 1 ? Color.grey : Color.white;
                    rightLine.color = data.TeamRight.IsWin != 1 ? Color.grey : Color.white;
                }
            }
        }

        // Rows are reused, so the callbacks are reassigned on every refresh to capture this row's
        // current data instead of an earlier page's.
        supportBtn.OnClickCallback = (GameObject sup) => { OnSupportBtnClick(data); };
        recordBtn.OnClickCallback = (GameObject rec) => { OnFightRecordClick(data); };

        Transform left = tran.Find("left");
        Transform right = tran.Find("right");
        // The team widget is found by the name "item". Renaming the clone lets later refreshes
        // find it instead of cloning another.
        Transform leftItem = left.Find("item");
        Transform rightItem = right.Find("item");
        if (leftItem == null) leftItem = NGUITools.AddChild(left.gameObject, mTeamItem).transform;
        if (rightItem == null) rightItem = NGUITools.AddChild(right.gameObject, mTeamItem).transform;
        leftItem.name = "item";
        rightItem.name = "item";
        leftItem.gameObject.SetActive(true);
        rightItem.gameObject.SetActive(true);
        InitOneTeam(data == null ? null : data.TeamLeft, leftItem);
        InitOneTeam(data == null ? null : data.TeamRight, rightItem);
    }

    /// <summary>
    /// A null team shows the bye text in the first three head slots, with the "none" marker on. A
    /// real team fills one slot per player, clones head items as needed, and hides the rest.
    /// </summary>
    private void InitOneTeam(TeamServerWarTeamData data, Transform tran)
    {
        GameObject item = tran.Find("headItem").gameObject;
        UIGrid grid = tran.Find("grid").GetComponent<UIGrid>();
        int childCount = grid.transform.childCount;
        if (data == null)
        {
            tran.Find("teamName").GetComponent<FUILabel>().setText(Lang.get("HonourWar_bye"));
            tran.Find("server").GetComponent<FUILabel>().setText("");
            for (int i = 0; i < 3; i++)
            {
                Transform tempTran;
                if (i < childCount)
                    tempTran = grid.transform.GetChild(i);
                else
                    tempTran = NGUITools.AddChild(grid.gameObject, item).transform;
                tempTran.gameObject.SetActive(true);
                tempTran.Find("name").GetComponent<FUILabel>().setText(Lang.get("HonourWar_bye"));
                tempTran.Find("none").gameObject.SetActive(true);
            }

        }
        else
        {
            tran.Find("teamName").GetComponent<FUILabel>().setText(data.TeamName);
            tran.Find("server").GetComponent<FUILabel>().setText(data.ServerName);

            int temp = 0;
            for (int i = 0; i < data.TeamPlayer.Count; i++)
            {
                Transform tempTran;
                if (i < childCount)
                    tempTran = grid.transform.GetChild(i);
                else
                    tempTran = NGUITools.AddChild(grid.gameObject, item).transform;
                tempTran.gameObject.SetActive(true);
                tempTran.Find("name").GetComponent<FUILabel>().setText(data.TeamPlayer[i].Name);
                tempTran.Find("icon").GetComponent<FUITexture>().load(GameUtils.GetUserIcon(data.TeamPlayer[i].Icon));
                tempTran.Find("none").gameObject.SetActive(false);
                temp = i + 1;
            }

            for (int i = temp; i < childCount; i++)
                grid.transform.GetChild(i).gameObject.SetActive(false);
            grid.Reposition();
        }
    }

    /// <summary>
    /// Does nothing for incomplete matchups. If either team was already backed, it fetches bet info
    /// and opens the support record view. Otherwise it requests the rate for the two team ids and
    /// opens the guess view with this matchup. The UI is locked before each view opens.
    /// </summary>
    private void OnSupportBtnClick(TeamServerWarGroupRecordData data)
    {
        if (data == null || data.TeamLeft == null || data.TeamRight == null)
            return;

        if (mModel.HadSupportTeam.ContainsKey(data.TeamLeft.TeamUid) || mModel.HadSupportTeam.ContainsKey(data.TeamRight.TeamUid))
        {
            GameNetBase.getNet<TeamServerWarNet>().GetBetInfo(() =>
            {
                LockUI(this + " -> OnSupportBtnClick");
                GetWidgets<TeamServerWarSupportRecordView>("TeamServerWarView/FinalFight/TeamServerWarSupportRecordView", null, mContent, false);
            });
        }
        else
            GameNetBase.getNet<TeamServerWarNet>().GetRate(data.TeamLeft.TeamUid, data.TeamRight.TeamUid, () =>
            {
                LockUI(this + " -> OnSupportBtnClick", true, "", 0.2f);
                GetWidgets<TeamServerWarGuessView>("TeamServerWarView/FinalFight/TeamServerWarGuessView", (view) =>
                {
                    view.SetData(data);
                }, mContent, false);
            });

    }

    /// <summary>
    /// Replays only when the local battle version equals the recorded one; otherwise it shows a
    /// tip. The loading model is filled before the request: roles come from GetRecordRole, and the
    /// result comes from the left team's IsWin. The completion call that closes the war view is
    /// added before the event is dispatched and TryFinish is called.
    /// </summary>
    private void OnFightRecordClick(TeamServerWarGroupRecordData data)
    {
        if (data == null || data.TeamLeft == null || data.TeamRight == null)
            return;

        if (!BattleSystemConfig.GetBattleVersion().Equals(data.BattleVersion))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_battleLogVersionErr"));
        }
        else
        {
            TeamFightLoadingModel.inst.CurrentBattleInfo = mModel.GetRecordRole(data);
            TeamFightLoadingModel.inst.CurrentBattleInfo.FightType = Def.eLoadTeamFightType.TeamServerWarGroupFight;
            TeamFightLoadingModel.inst.CurrentBattleInfo.OverData = new GameOverData { Result = data.TeamLeft.IsWin };
            GameNetBase.getNet<TeamServerWarNet>().PlayRecord(data.RecordUid, (int)mModel.State, (msg) =>
            {
                var battleData = new SyncUiEvent(new BattleLogInfo { logId = data.RecordUid, type = Def.eSceneType.TeamServerWarFinal, logMsg = msg, otherDatas = new object[] { data } });
                battleData.Combiner.AddCompletionCall(() =>
                {
                    GlobalEvent.dispatch(eEventName.TeamServerWarClose);
                });
                GlobalEvent.dispatch(eEventName.BattleBackShow, battleData);
                battleData.TryFinish();
            });
        }
    }

    /// <summary>
    /// Wraps from the first page to the last; for example, with 3 pages, index 0 becomes 2. The
    /// arrows are only visible when FinalGroupData has more than one entry.
    /// </summary>
    private void OnLeftBtnClick(GameObject go)
    {
        mIndexPage--;
        if (mIndexPage < 0)
            mIndexPage = mModel.FinalGroupData.Length - 1;
        InitCurIndexPage(mIndexPage);
    }

    /// <summary>
    /// Wraps from the last page to the first; for example, with 3 pages, index 2 becomes 0.
    /// </summary>
    private void OnRightBtnClick(GameObject go)
    {
        mIndexPage++;
        if (mIndexPage >= mModel.FinalGroupData.Length)
            mIndexPage = 0;
        InitCurIndexPage(mIndexPage);
    }

    private void OnHelpBtnClick(GameObject go)
    {
        // The help widget path comes from the root view's info under "HelpView" and is filled from
        // the group-fight config.
        var helpView = GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("HelpView"), mContent);
        helpView.SetData(Config.getConfig<TeamServerWarGroupFightCfg>());
    }

    private void OnCloseBtnClick(GameObject go)
    {
        // Closes the war view first, then asks for the main UI to show.
        GlobalEvent.dispatch(eEventName.TeamServerWarClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    /// <summary>
    /// 查看兑换面板
    /// </summary>
    /// <param name="go"></param>
    private void OnAwardBtnClick(GameObject go)
    {
        LockUI(this + " -> OnAwardBtnClick");
        GetWidgets<TeamServerWarFinalAwardView>("TeamServerWarView/FinalFight/TeamServerWarFinalAwardView", null, mContent, false);
    }

    /// <summary>
    /// 商店
    /// </summary>
    /// <param name="go"></param>
    private void OnShopBtnClick(GameObject go)
    {
        // The countdown store opens only after the store info reply arrives.
        GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
        });
    }

    /// <summary>
    /// 查看战报
    /// </summary>
    /// <param name="go"></param>
    private void OnRecordBtnClick(GameObject go)
    {
        // Fetches the battle log first, then locks the UI and opens the final record view.
        GameNetBase.getNet<TeamServerWarNet>().GetLog(7, () =>
        {
            LockUI(this + " -> OnRecordBtnClick");
            GetWidgets<TeamServerWarFinalRecordView>("TeamServerWarView/FinalFight/TeamServerWarFinalRecordView", null, mContent, false);
        });
    }

    private void OnTeamBtnClick(GameObject go)
    {
        (RootView as TeamServerWarView).ShowView<MyTeamView>("MyTeam");
    }

    private void OnGuessBtnClick(GameObject go)
    {
        // Follows the same path as the already-supported branch of OnSupportBtnClick.
        GameNetBase.getNet<TeamServerWarNet>().GetBetInfo(() =>
        {
            LockUI(this + " -> OnGuessBtnClick");
            GetWidgets<TeamServerWarSupportRecordView>("TeamServerWarView/FinalFight/TeamServerWarSupportRecordView", null, mContent, false);
        });

    }

    private void OnBoxBtnClick(GameObject go)
    {

    }

    private void onClickPlayMode(GameObject go)
    {
        // Reuses the rule widget prefab from another view and fills it with the play mode's name
        // and description from config.
        GetWidgets<CommonRuleWidget>("GalaxyRTPVPView/RtPvpPlayRuleWidget", help =>
        {
            var cfg = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode);
            help.SetData(cfg.name, cfg.desc, false);
        }, transform, false);
    }

    private void onClickChat(GameObject go)
    {
        // The chat view opens only after the team chat messages have been fetched.
        GameNetBase.getNet<TeamServerWarNet>().GetTeamChatMsg(() =>
          {
              this.GetWidgets<TeamChatView>(TeamChatView.PREFAB_PATH, view =>
               {

               }, transform, false);
          });
    }

    /// <summary>
    /// Sets the sprite name "support" + type on both the sprite and the button's normal sprite, so
    /// the button keeps it in its normal state; for example, type 3 gives "support3".
    /// </summary>
    private void SetSupprtState(FUIButton btn, int type)
    {
        btn.GetComponent<UISprite>().spriteName = "support" + type;
        btn.normalSprite = "support" + type;
    }

    /// <summary>
    /// The remaining-support counter is hidden between BeginTime and EndTime, and shown before the
    /// start and after the end.
    /// </summary>
    private void SetSupportTimeShow()
    {
        long now = STime.getNowUnixTime();
        if (mModel.BeginTime <= now && now < mModel.EndTime)
            mLeftSupportRoot.SetActive(false);
        else
            mLeftSupportRoot.SetActive(true);
    }
    #endregion
}
