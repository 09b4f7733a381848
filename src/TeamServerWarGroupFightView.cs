/*
 * Shows the group-stage fight screen of the cross-server team war: the player's team on the left,
 * an opponent team on the right, the round, a start countdown, a daily reward box and buttons that
 * open sub-views. Awake finds every child widget by path. Start wires the click handlers and
 * routes a scene camera into a temporary render texture. SetData must then be called with an async
 * handle to fill the screen. Most state comes from TeamServerWarModel and its GroupFightData,
 * which this view also writes, and Update refreshes the countdown labels every frame from that
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamServerWarGroupFightView : BaseViewWidgets
{
    private Transform mContent;
    private FUITexture mBg;
    private Transform mUserTittleRoot;
    private FUITexture mTittle;
    private UISprite mPartition;
    private FUIButton mHelpBtn;
    private FUIButton mCloseBtn;
    private FUILabel mCountDown;
    private UISprite mRound;
    private FUIButton mAwardBtn;
    private FUIButton mShopBtn;
    private FUIButton mRecordBtn;
    private FUIButton mTeamBtn;
    private FUIButton mRankBtn;
    private FUIButton mRewardBoxBtn;
    private FUILabel mRewardBoxTime;
    private GameObject mAwardRedPoint;
    private GameObject mBoxRedPoint;
    /// <summary>
    /// Three fixed slots per side; Awake fills them from the children pos1 to pos3, and InitOneTeam
    /// indexes them by player position.
    /// </summary>
    FUILabel[] mLeftPlayerName = new FUILabel[3];
    Transform[] mLeftModelPos = new Transform[3];
    FUILabel[] mRightPlayerName = new FUILabel[3];
    Transform[] mRightModelPos = new Transform[3];
    private FUILabel mLeftServerName;
    private FUILabel mLeftTeamName;
    private FUILabel mRightServerName;
    private FUILabel mRightTeamName;
    private FUILabel mBeginTime;
    private Camera mCamera;
    private FUITexture mTexture;
    private RenderTexture mRender;
    private Transform mMyTeamRoot;
    public FUILabel UI_PlayModeName;
    public FUIButton UI_PlayModeBtn;
    private GameObject mRoundRoot;
    private GameObject mRoundEndRoot;
    private FUILabel mRoundEndTips;
    public FUILabel UI_MyScore;

    /// <summary>
    /// Read through the model singleton on every access, so the view always reads the model's
    /// current GroupFightData.
    /// </summary>
    TeamServerWarGroupFightData mData { get { return TeamServerWarModel.Inst.GroupFightData; } }
    private TeamServerWarModel mModel;
    /// <summary>
    /// Handle passed in by SetData; it is finished once the background has loaded and a frame has
    /// passed, which is also when the team models are built.
    /// </summary>
    private AsyncCombiner.AsyncHandle mHandle;
    private bool mIsRefresh = false;
    private FUIButton ChatButtonSprite;
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mBg = mContent.Find("bg").GetComponent<FUITexture>();
        mUserTittleRoot = mContent.Find("userTittleRoot");
        mPartition = mContent.Find("tittleBg/partition").GetComponent<UISprite>();
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUITexture>();
        mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mCountDown = mContent.Find("countDown").GetComponent<FUILabel>();
        mRound = mContent.Find("roundBg/round").GetComponent<UISprite>();
        UI_MyScore = this.find<FUILabel>("Content/MyScore");
        mAwardBtn = mContent.Find("btnRoot/grid/awardBtn").GetComponent<FUIButton>();
        mShopBtn = mContent.Find("btnRoot/grid/shopBtn").GetComponent<FUIButton>();
        mRecordBtn = mContent.Find("btnRoot/grid/recordBtn").GetComponent<FUIButton>();
        mTeamBtn = mContent.Find("btnRoot/grid/teamBtn").GetComponent<FUIButton>();
        mRankBtn = mContent.Find("btnRoot/grid/rankBtn").GetComponent<FUIButton>();
        mRewardBoxBtn = mContent.Find("rewardBox").GetComponent<FUIButton>();
        mRewardBoxTime = mContent.Find("rewardBox/time").GetComponent<FUILabel>();
        mAwardRedPoint = mAwardBtn.transform.Find("point").gameObject;
        mBoxRedPoint = mRewardBoxBtn.transform.Find("point").gameObject;
        for (int i = 0; i < 3; i++)
        {
            mLeftPlayerName[i] = mContent.Find("battle/left/uiPos/pos" + (i + 1) + "/name").GetComponent<FUILabel>();
            mLeftModelPos[i] = mContent.Find("battle/left/modelPos/pos" + (i + 1));
            mRightPlayerName[i] = mContent.Find("battle/right/uiPos/pos" + (i + 1) + "/name").GetComponent<FUILabel>();
            mRightModelPos[i] = mContent.Find("battle/right/modelPos/pos" + (i + 1));
        }
        mLeftServerName = mContent.Find("battle/left/server").GetComponent<FUILabel>();
        mLeftTeamName = mContent.Find("battle/left/name").GetComponent<FUILabel>();
        mRightServerName = mContent.Find("battle/right/server").GetComponent<FUILabel>();
        mRightTeamName = mContent.Find("battle/right/name").GetComponent<FUILabel>();
        mBeginTime = mContent.Find("battle/timeBg/time").GetComponent<FUILabel>();
        mCamera = mContent.Find("battle/Camera").GetComponent<Camera>();
        mTexture = mContent.Find("battle/render").GetComponent<FUITexture>();
        mMyTeamRoot = mContent.Find("teamPanel");
        UI_PlayModeName = this.find<FUILabel>("Content/playModelRoot/PlayMode/Name");
        UI_PlayModeBtn = this.find<FUIButton>("Content/playModelRoot/PlayMode/bg");
        ChatButtonSprite = this.find<FUIButton>("Content/ChatButtonSprite");
        mRoundRoot = mContent.Find("roundBg").gameObject;
        mRoundEndRoot = mContent.Find("roundEnd").gameObject;
        mRoundEndTips = mContent.Find("roundEnd/tips").GetComponent<FUILabel>();
        mModel = TeamServerWarModel.Inst;

    }

    protected override void Start()
    {
        base.Start();
        Transform tittleTrans = RootView.ViewInfo.DicGet("UserTittle");
        CommonUserTittle userTittle = GetWidgets<CommonUserTittle>(tittleTrans, mUserTittleRoot);
        userTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.TeamServerWar);
        // The battle camera renders into a screen-sized temporary texture that mTexture displays;
        // OnDestroy hands it back with ReleaseTemporary.
        mRender = RenderTexture.GetTemporary(Screen.width, Screen.height, 30);
        mRender.filterMode = FilterMode.Point;
        mCamera.enabled = true;
        mCamera.targetTexture = mRender;
        mTexture.mainTexture = mRender;
        UI_PlayModeName.text = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode).name;
        UI_PlayModeBtn.OnClickCallback = onClickPlayMode;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        mShopBtn.OnClickCallback = OnShopBtnClick;
        mRecordBtn.OnClickCallback = OnRecordBtnClick;
        mTeamBtn.OnClickCallback = OnTeamBtnClick;
        mRewardBoxBtn.OnClickCallback = OnBoxBtnClick;
        mRankBtn.OnClickCallback = OnRankBtnClick;
        ChatButtonSprite.OnClickCallback = onClickChat;
    }

    protected override void Update()
    {
        base.Update();
        // The box timer runs only once today's box is claimed; otherwise InitData clears the
        // label. 86400 is the seconds in a day, so if STime reports 82800 the label shows a
        // 3600-second countdown.
        if (mData.IsGetTodayAward)
        {
            mRewardBoxTime.setText(Utils.SecondFormatTohhmmss(86400 - STime.getNowDateTotalSeconds(), "h:m:s"));
        }
        // Counts down to BeginTime in Unix seconds; for example, 90 seconds ahead formats 90
        // seconds, and once the difference reaches zero the label switches to the begin text.
        // Because this runs every frame, it overrides the label that InitData sets, including the
        // 00:00:00 placeholder used when there is no opponent.
        if (mData.BeginTime - STime.getNowUnixTime() > 0)
            mBeginTime.setText(Utils.SecondFormatTohhmmss(mData.BeginTime - STime.getNowUnixTime(), "h:m:s"));
        else
            mBeginTime.setText(Lang.get("TeamServerWar_BEGINtIME"));
    }

    /// <summary>
    /// Entry point after Start; without a non-null handle the team models are never built, because
    /// InitTeams is only reached through the handle check.
    /// </summary>
    public void SetData(AsyncCombiner.AsyncHandle handle)
    {
        mHandle = handle;
        InitData();
    }

    private void InitData()
    {
        // SetRoundShow runs before the begin-time text is chosen because, with no opponent, it
        // writes a new BeginTime into the shared data.
        SetRedPoint();
        SetRoundShow();
        mBg.load("BgTexture/honourWarBg1", () =>
        {
            // The handle is finished and the teams are built one frame after the background loads,
            // so whatever waits on the handle sees completion only after the background is in
            // place.
            StartCoroutine(DelayNextFrameRun(()=> 
            {
                if (mHandle != null)
                {
                    mHandle.Finish();
                    InitTeams();
                }
            }));           
        }, true);
        mPartition.spriteName = "partition_" + mModel.GroupPartition;
        mTittle.load("TeamServerWar/groupFight" + mModel.MyLevel);
        if (mData.TeamRight == null)
            mBeginTime.setText("00:00:00");
        else if (mData.BeginTime - STime.getNowUnixTime() <= 0)
            mBeginTime.setText(Lang.get("TeamServerWar_BEGINtIME"));
        else
            mBeginTime.setText(Utils.SecondFormatTohhmmss(mData.BeginTime - STime.getNowUnixTime(), "h:m:s"));
        // The round sprite is named after the round number; for example, round 2 uses sprite "2",
        // and MakePixelPerfect resizes the widget to that sprite.
        mRound.spriteName = mData.CurRounds.ToString();
        mRound.MakePixelPerfect();
        if (!mData.IsGetTodayAward) mRewardBoxTime.setText("");
        SetBoxRewardShow();
        mLeftServerName.setText(UserInfoModel.inst.ServerName);
        // TeamLeft is the player's own team and is read without a null check, so GroupFightData
        // must carry it before SetData; only TeamRight is allowed to be null.
        mLeftTeamName.setText(mData.TeamLeft.TeamName);
        UI_MyScore.text = Lang.get("KikiPrank_myPoints", mModel.MyTodayPoint);
        if (mData.TeamRight != null)
        {
            mRightServerName.setText(mData.TeamRight.ServerName);
            mRightTeamName.setText(mData.TeamRight.TeamName);
        }
        else
        {
            mRightServerName.setText("");
            mRightTeamName.setText("");
        }        
    }

    private void InitTeams()
    {
        // TeamRight may be null here; InitOneTeam then marks all three right slots as empty.
        InitOneTeam(mData.TeamLeft, mLeftPlayerName, mLeftModelPos);
        InitOneTeam(mData.TeamRight, mRightPlayerName, mRightModelPos);
    }

    private void InitOneTeam(TeamServerWarTeamData data, FUILabel[] name, Transform[] modelPos)
    {
        // Old models are removed first, so a repeat call does not stack a second model on each
        // position.
        for (int i = 0; i < modelPos.Length; i++)
        {
            Utils.clearChild(modelPos[i]);
        }
        if (data == null)
        {
            for (int i = 0; i < name.Length; i++)
            {
                name[i].transform.parent.Find("noRole").gameObject.SetActive(true);
                name[i].setText("");
            }
        }
        else
        {
            for (int i = 0; i < name.Length; i++)
            {
                // Each slot's noRole marker is shown only past the team's size; for example, a
                // two-player team shows it on the third slot only. Names are cleared here and the
                // fill loop below writes the occupied ones.
                name[i].transform.parent.Find("noRole").gameObject.SetActive(i >= data.TeamPlayer.Count);
                name[i].setText("");
            }
            // Slots past TeamPlayer.Count are shown empty. A team with more than three
            // players would overrun the three-slot arrays.
            for (int i = 0; i < data.TeamPlayer.Count; i++)
            {
                name[i].setText(data.TeamPlayer[i].Name);
                // The last argument is true only for the slot holding the local user, matched by
                // Uid.
                GameUtils.SetSkinRoleModel(data.TeamPlayer[i].Icon, modelPos[i], UserInfoModel.inst.Uid.Equals(data.TeamPlayer[i].Uid));
            }
        }

    }

    private void OnHelpBtnClick(GameObject go)
    {
        CommonRuleWidget helpWidget = GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("HelpView"), mContent);
        helpWidget.SetData(Config.getConfig<TeamServerWarGroupFightCfg>());
    }

    private void OnCloseBtnClick(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.TeamServerWarClose);
        GlobalEvent.dispatch(eEventName.MainUIShow);
    }

    private void OnAwardBtnClick(GameObject go)
    {
        // The UI is locked before the widget loads asynchronously. The award view gets SetRedPoint
        // as its close callback, so the badges refresh after claiming there.
        BaseView.LockUI(this + " -> OnAwardBtnClick");
        GetWidgets<TeamServerWarGroupAwardView>("TeamServerWarView/GroupFight/TeamServerWarGroupAwardView", (view) =>
        {
            view.SetCloseCall(SetRedPoint);
        }, mContent, false);
    }

    private void OnShopBtnClick(GameObject go)
    {
        // The store data is fetched first, and the store is shown only from the success callback.
        GameNetBase.getNet<TeamServerWarNet>().GetStoreInfo(() =>
        {
            GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.TeamServerWar);
        });

    }

    private void OnRecordBtnClick(GameObject go)
    {
        // As with the rank button, the log is fetched before the view opens, and the UI is locked
        // only once the data has arrived.
        GameNetBase.getNet<TeamServerWarNet>().GetLog(3, () =>
        {
            BaseView.LockUI(this + " -> OnRecordBtnClick");
            GetWidgets<TeamServerWarGroupRecordView>("TeamServerWarView/GroupFight/TeamServerWarGroupRecordView", null, mContent, false);
        });
    }

    private void OnTeamBtnClick(GameObject go)
    {
        ((TeamServerWarView)RootView).ShowView<MyTeamView>("MyTeam");
    }

    private void OnRankBtnClick(GameObject go)
    {
        GameNetBase.getNet<TeamServerWarNet>().GetRank(1, () =>
        {
            BaseView.LockUI(this + " -> OnRankBtnClick");
            GetWidgets<TeamServerWarRankView>("TeamServerWarView/TeamServerWarRankView", null, mContent, false);
        });
    }

    private void onClickChat(GameObject go)
    {
        GameNetBase.getNet<TeamServerWarNet>().GetTeamChatMsg(() =>
        {
            GetWidgets<TeamChatView>(TeamChatView.PREFAB_PATH, (view) =>
            {

            }, transform, false);
        });
    }

    private void OnBoxBtnClick(GameObject go)
    {
        // Once IsGetTodayAward is set, pressing the box only shows a tip and sends no request.
        if (mData.IsGetTodayAward)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RegressionLoginGet_reback_checkin_already"));
        }
        else
        {
            // The prefab reference is resolved before the request, so the callback can place the
            // award popup under mContent.
            Transform awardView = RootView.ViewInfo.DicGet("CommonGetAwardView");
            GameNetBase.getNet<TeamServerWarNet>().GetBoxAward((List<AwardData> award) =>
            {
                CommonGetAwardView view = GetWidgets<CommonGetAwardView>(awardView, mContent);
                view.ShowAwards(award
                 );
                // The claimed flag is set in the shared data. SetBoxRewardShow then hides the box
                // if the state is GroupFight4, and Update starts the box countdown.
                mData.IsGetTodayAward = true;                
                SetRedPoint();
                SetBoxRewardShow();
            });
        }
    }

    private void onClickPlayMode(GameObject go)
    {
        GetWidgets<CommonRuleWidget>("GalaxyRTPVPView/RtPvpPlayRuleWidget", (help) => {
            TeamServerWarPlayModeCfg cfg = GameConfig.get<TeamServerWarPlayModeCfg>(TeamServerWarModel.Inst.PlayMode);
            help.SetData(cfg.name, cfg.desc, false);
        },transform,false );
    }

    public void SetRedPoint()
    {
        // Both badges depend only on the model's checks, so calling this after any claim brings
        // them in line.
        bool red = mModel.IsPointAwardRed();
        mAwardRedPoint.SetActive(red);
        red = mModel.IsBoxAwardRed();
        mBoxRedPoint.SetActive(red);
    }

    private void AsynFinish()
    {
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = true;
    }

    private void SetRoundShow()
    {
        // With no opponent, the round panel is swapped for an end notice. The next time is EndTime
        // plus the StateTime config value indexed by the current state. It is also stored as
        // BeginTime, so Update counts down to it.
        if (mData.TeamRight == null)
        {
            mRoundRoot.SetActive(false);
            mRoundEndRoot.SetActive(true);
            TeamServerWarCfg cfg = GameConfig.get<TeamServerWarCfg>("StateTime");
            DateTime dt = Utils.UnixTimeToDateTime(mModel.EndTime + cfg.valueIntArr[(int)mModel.State]);
            // Pads single-digit minutes; for example, 5 becomes "05" while 30 stays "30".
            string minute = dt.Minute >= 10 ? dt.Minute.ToString() : "0" + dt.Minute;
            mRoundEndTips.setText(Lang.get("TeamServerWar_GroupEndTips",dt.Year,dt.Month,dt.Day,dt.Hour,minute));
            mData.BeginTime = mModel.EndTime + cfg.valueIntArr[(int)mModel.State];
        }
        else
        {
            mRoundRoot.SetActive(true);
            mRoundEndRoot.SetActive(false);
        }
    }

    private void SetCountDownTimeShow()
    {        
        DateTime dt = Utils.UnixTimeToDateTime(mModel.EndTime);
        string hour, minute;
        if (mData.TeamRight == null)
        {
            TeamServerWarCfg cfg = GameConfig.get<TeamServerWarCfg>("StateTime");
            dt = Utils.UnixTimeToDateTime(mModel.EndTime + cfg.valueIntArr[(int)mModel.State]);
        }
        hour = dt.Hour < 10 ? "0" + dt.Hour : dt.Hour.ToString();
        minute = dt.Minute < 10 ? "0" + dt.Minute : dt.Minute.ToString();
        mCountDown.setText(Lang.get("TeamServerWar_FightCountdown1", dt.Year, dt.Month, dt.Day, hour, minute));
    }

    private void SetBoxRewardShow()
    {
        int state = (int)mModel.State;
        // The box shows only for state values 2 to 6 inclusive and never in Partition. In
        // GroupFight4 it shows only until today's box is claimed, so GroupFight4 after a claim
        // hides it.
        if (mModel.State != eTeamServerWarState.Partition && (mModel.State != eTeamServerWarState.GroupFight4 || !mData.IsGetTodayAward) && state <= 6 && state >= 2)
            mRewardBoxBtn.gameObject.SetActive(true);
        else
            mRewardBoxBtn.gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Returns the temporary texture taken in Start to Unity's pool.
        if (mRender != null)
            RenderTexture.ReleaseTemporary(mRender);
    }
}
