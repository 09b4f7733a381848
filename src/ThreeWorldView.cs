/*
 * Shows and drives the main screen of the three-world PVP mode. Awake caches UI references by
 * child path, wires the buttons, subscribes four global events and registers Finish as the
 * completion call of an AsyncCombiner. Start then fills the screen and refreshes the combiner
 * last. Child popups are fetched with GetWidgets on demand and cached in fields, so later opens
 * only re-initialise them. The day-change and five-o'clock events re-fetch info from
 * ThreeWorldNet, which dispatches TwUpdateMainViewMessage; onUpdateViewMessage then re-runs the
 * refresh steps. The match button is gated by SetBtnShow on the model's current fight state, and
 * mClickOk blocks repeat match requests.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
public class ThreeWorldView : BaseView
{
    /// <summary>
    /// Root "Content" transform under which almost every other child of this view is looked up.
    /// </summary>
    private Transform mContent;
    private Transform mResRoot;
    /// <summary>
    /// Highlight sprite behind the PVP and attack time labels: OtherMessageInfo sizes its width and
    /// SetTweenSelect makes it blink.
    /// </summary>
    private UISprite mSelect;

    private UIPanel mViewPanel;
    //我的信息
    private Transform mOwner;
    private Transform mOwnerModel;
	private	FUILabel mOwnerName;
	private	FUILabel mOwnerLv;
    private FUILabel mOwnerServer;
    private FUITexture gBgTex;

    //玩法时间
	private	FUILabel mPlayName;
	private	FUILabel mPVPTime;
    private FUILabel mAttackTime;
    private FUILabel mAttackNum;
    private FUIButton mAwardBtn;

    /// <summary>
    /// Prefab taken from ViewInfo.TransfDic["Res"]. InitPlayerRes instantiates it under mResRoot as
    /// the resource bar.
    /// </summary>
    private Transform mResPre;

    private GameObject mLotteryRedPoint;

    /// <summary>
    /// mRoleCamera renders the player's role model into mRenderTexture, which mRoleTex shows. The
    /// texture is created in InitRenderTexture and released in OnDestroy.
    /// </summary>
    private Camera mRoleCamera;
    private FUITexture mRoleTex;
    private RenderTexture mRenderTexture;

    private AsyncCombiner mCombiner;
    private ThreeWorldModel mModel;
    /// <summary>
    /// True while the select blink runs; it stops SetTweenSelect from restarting the blink until
    /// CloseTweenSelect clears it.
    /// </summary>
    private bool mIsSelectTween = false;

    private FUIButton mMatchBtn;
    private FUILabel Matchlabel;
    /// <summary>
    /// Cached popups: each stays null until the first GetWidgets callback for it assigns it.
    /// </summary>
    private TwInfoWidget mTwInfoWidget;
    private TwErrorBattleView mTwErrorBattleView;
    private TwLastWeekAwardWidget mTwLastWeekAwardWidget;
    private TwSelectTeamWidget mTwSelectTeamWidget;
    private TwMatchingWidget mTwMatchingWidget;
    protected override void Awake()
    {
        base.Awake();
        mModel = ThreeWorldModel.inst;
        InitComponent();
        // Each of these four subscriptions has a matching GlobalEvent.remove in OnDestroy; add any
        // new one to both places.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwGotoSelectRoleWidget, OpenSelectTeamWidget);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToTwelveClock, TimeToTwelveClock);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, onTimeFiveUpdate);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TwUpdateMainViewMessage, onUpdateViewMessage);
        mCombiner = new AsyncCombiner();
        // The completion call is registered here, before Start runs RefreshAsyncHandles.
        mCombiner.AddCompletionCall(Finish);
    }
    protected override void Start()
    {
        base.Start();
        InitView();
        mAwardBtn.OnClickCallback = OnAwardBtnClick;
        // Runs last in Start, after InitView and the award button wiring.
        mCombiner.RefreshAsyncHandles();
    }
    private void OnAwardBtnClick(GameObject obj)
    {
        GetWidgets<ThreeWroldTipsAwardView>("ThreeWorld/ThreeWroldTipsAwardView");
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The texture only exists once InitRenderTexture has run in Start, hence the null check.
        // Release frees the texture's GPU memory and Destroy removes the object.
        if (mRenderTexture != null)
        {
            mRenderTexture.Release();
            Destroy(mRenderTexture);
        }
        GlobalEvent.remove(eEventName.TimeToTwelveClock, TimeToTwelveClock);
        GlobalEvent.remove(eEventName.TimeToFiveClock, onTimeFiveUpdate);
        GlobalEvent.remove(eEventName.TwGotoSelectRoleWidget, OpenSelectTeamWidget);
        GlobalEvent.remove(eEventName.TwUpdateMainViewMessage, onUpdateViewMessage);
    }

    /// <summary>
    /// Adapts the event-callback signature to the parameterless overload; the event arguments are
    /// ignored.
    /// </summary>
    private void OpenSelectTeamWidget(params object[] args)
    {
        OpenSelectTeamWidget();
    }
    //五点的时候领取上期奖励，隐藏兑换，刷新排名榜
    private void onTimeFiveUpdate(params object[] args)
    {
        // The box popup is closed if it was opened, and then the same re-fetch as at day change
        // runs.
        if (_twBoxAwardWidget != null)
            _twBoxAwardWidget.Close();
        TimeToTwelveClock();
    }

	//换日的时候
	public void TimeToTwelveClock(params object[] args){
		// After the info request returns, the dispatch reaches this view's onUpdateViewMessage,
		// which redraws all data-driven parts.
		GameNetBase.getNet<ThreeWorldNet>().GetInfo(delegate {
			GlobalEvent.dispatch(eEventName.TwUpdateMainViewMessage);
		});
	}
    private void InitComponent()
    {
        // All lookups are by child path, so renaming a child in the prefab makes the matching
        // field null.
        mContent = transform.Find("Content");
        mResRoot = mContent.Find("ResRoot");
        mSelect = mContent.Find("Select").GetComponent<UISprite>();

        mViewPanel = gameObject.GetComponent<UIPanel>();
        mOwner = mContent.Find("Owner");
        mOwnerModel = mOwner.Find("Model");
        mOwnerName = find<FUILabel>(mOwner,"Info/Name");
        mOwnerLv = find<FUILabel>(mOwner,"Info/LvInfo/Lv");
        mOwnerServer = find<FUILabel>(mOwner,"Info/Server");

        mRoleCamera = find<Camera>(mContent, "RoleCamera");
        mRoleTex = find<FUITexture>(mContent, "RoleTex");

        gBgTex = find<FUITexture>(mContent, "bg");

        mPlayName = find<FUILabel>(mContent, "Play/Name");
        mPVPTime = find<FUILabel>(mContent, "PVPTime");
        mAttackTime = find<FUILabel>(mContent, "AttackTime");
        mAttackNum = find<FUILabel>(mContent, "Num");

        mLotteryRedPoint = mContent.Find("TurntableBtn/point").gameObject;
        // The award button is found here but gets its click handler in Start.
        mAwardBtn = transform.Find("Content/Table/AwardBtn").GetComponent<FUIButton>();
        mResPre = ViewInfo.TransfDic["Res"];
        find<FUIButton>(mContent, "HelpBtn").OnClickCallback = HelpOnClickEvent;
        find<FUIButton>(mContent, "CloseBtn").OnClickCallback = CloseOnCLickEvent;

        mMatchBtn = find<FUIButton>(mContent, "MatchBtn");
        mMatchBtn.OnClickCallback = MatchOnCLickEvent;
        Matchlabel = find<FUILabel>(mContent, "MatchBtn/Label");
        find<FUIButton>(mContent, "Play/bg").OnClickCallback = PlayInfoOnClickEvent;


        find<FUIButton>(mContent, "Table/TeamBtn").OnClickCallback = TeamOnCLickEvent;
        find<FUIButton>(mContent, "Table/RankBtn").OnClickCallback = RankOnClickEvent;
        find<FUIButton>(mContent, "Table/StoreBtn").OnClickCallback = StoreOnCLickEvent;
        find<FUIButton>(mContent, "TurntableBtn").OnClickCallback = TurntableOnCLickEvent;

        var voiceBtn = find<FUIButton>(mContent, "Table/VoiceBtn");
        voiceBtn.OnClickCallback = VoiceOnCLickEvent;
        // Visibility comes from mModel.gmVoice and is set before the table Reposition below, so
        // the layout reflects it.
        voiceBtn.gameObject.SetActive(mModel.gmVoice);

        find<UITable>(mContent, "Table").Reposition();
        // Called without tips, so it only sets the match button's look for the current fight
        // state, with no blink or message.
        SetBtnShow();
    }
    /// <summary>
    /// Order matters: the resource bar, info widget and render texture come before the role model,
    /// and the rank-change and last-week/error popups are opened last.
    /// </summary>
    private void InitView()
    {

        //init my item
        InitPlayerRes();
        OpenMyMessageInfo();
        //init renderTexture
        InitRenderTexture();
        //init Player model/Text info
        PlayerMessage();
        //init time and player attack message
        CheckNowMathState();
        OtherMessageInfo();
        //宝箱红点
        SetBoxRedPoint();
        //提示排名变化
        CheckMyRankChnaged();
        //最后弹出信息
        CheckHaveLastWeekAward();

    }
    void InitRenderTexture()
    {
        // Sized to the display widget's pixel size. The camera aspect uses the screen ratio
        // instead, e.g. 1920x1080 gives 1.777.
        mRenderTexture = new RenderTexture(mRoleTex.width, mRoleTex.height, 1);
        mRoleCamera.targetTexture = mRenderTexture;
        mRoleTex.mainTexture = mRenderTexture;
        mRoleCamera.aspect = Screen.width / (float)Screen.height;
    }
    void OtherMessageInfo()
    {
        mPVPTime.text = GetTheSeasonTimeHint();
        mAttackTime.text = GetAttackTimeStr();
        mPlayName.setText(GameConfig.get<ThreeWorldPlayConfig>(mModel.playMsg.id).name);
        // The highlight spans the wider of the two time labels plus 30, e.g. widths 300 and 260
        // give 330.
        int wid = mPVPTime.width;
        if (mAttackTime.width > wid)
            wid = mAttackTime.width;
        wid = wid + 30;
        mSelect.width = wid;
    }

    //检测今日战斗状态
    void CheckNowMathState()
    {
        // Unity's destroyed-object check: this method re-invokes itself through SetTimeout and can
        // fire after the view is gone.
        if (!this)
            return;
        int state = mModel.NowTimeFightState();
        // While matching is active it shows the remaining attack count and re-checks at the next
        // rest time. Otherwise it shows the rest hint and re-checks at the next match time, so the
        // text flips at each boundary.
        if (state == MatchType.Active)
        {
            mAttackNum.text = GetSurplusAttackCount();
            float ntime = mModel.GetNextRestTime();
            SetTimeout.add(ntime, CheckNowMathState);

        }
        else
        {
            mAttackNum.text = Lang.get("threeWold_restHint");
            float ntime = mModel.GetNextMatchTime();
            SetTimeout.add(ntime, CheckNowMathState);
        }
    }

    void SetTweenSelect()
    {
        if (mIsSelectTween)
            return;
        mIsSelectTween = true;
        iTween matchTween = mSelect.GetComponent<iTween>();
        // An iTween still on the sprite is removed first so two colour tweens don't fight.
        if (matchTween != null) Destroy(matchTween);
       
        Color color = mSelect.color;
        color.a = 0;
        // The alpha ping-pongs to 0 every 0.5s. After 1.5s (time * 3) CloseTweenSelect hides the
        // sprite, so it fades out, in and out once more.
        float time = 0.5f;
        var hashtable = new Hashtable();
        hashtable.Add("color", color);
        hashtable.Add("looptype", iTween.LoopType.pingPong);
        hashtable.Add("time", time);
        iTween.ColorTo(mSelect.gameObject, hashtable);

        SetTimeout.add(time * 3, CloseTweenSelect);
        mSelect.gameObject.SetActive(true);
    }
    void CloseTweenSelect()
    {
        // The timeout can fire after the view was destroyed, so the fields are touched only while
        // it is alive.
        if (this)
        {
            mIsSelectTween = false;
            mSelect.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Builds the localized attack-time text from the model's time config: the weekday names, and
    /// each window as start-end clock times.
    /// </summary>
    string GetAttackTimeStr()
    {
        StringBuilder week = new StringBuilder();
        StringBuilder time = new StringBuilder();

        ThreeWorldTimeConfig config = mModel.GetTime();
        DateTime dateTime;
        DateTime todayTime = STime.getNowDateTime(0);
        //获得本日零点时间的DateTime
        todayTime = new DateTime(todayTime.Year, todayTime.Month, todayTime.Day, 0, 0, 0);

        if (config != null)
        {
            // Weekday names are joined with "、" and no separator follows the last one, e.g. days
            // 1,3 give "name1、name3".
            for (int i = 0; i < config.week.Length; i++)
            {
                week.Append(Lang.get(string.Format("threeWold_Week_{0}", config.week[i])));
                if (i != config.week.Length - 1)
                    week.Append("、");
            }
            for (int i = 0; i < config.time.Length; i++)
            {
                // config.time[i][0] and [1] are second offsets from midnight, e.g. 43200 gives
                // 12:00:00. Each window becomes "HH:mm:ss-HH:mm:ss " with a trailing space.
                // Without a config, both parts stay empty.
                dateTime = todayTime.AddSeconds(config.time[i][0]);
                time.Append(GetStrFormat(dateTime.Hour));
                time.Append(":");
                time.Append(GetStrFormat(dateTime.Minute));
                time.Append(":");
                time.Append(GetStrFormat(dateTime.Second));
                time.Append("-");

                dateTime = todayTime.AddSeconds(config.time[i][1]);
                time.Append(GetStrFormat(dateTime.Hour));
                time.Append(":");
                time.Append(GetStrFormat(dateTime.Minute));
                time.Append(":");
                time.Append(GetStrFormat(dateTime.Second));
                time.Append(" ");
            }
        }
        return Lang.get("threeWorld_AttackTime", week.ToString(),time.ToString());
    }
    //可攻击次数
    string GetSurplusAttackCount()
    {
        // Remaining attacks are maxPlayCount minus playCount, e.g. 5 - 2 gives "3" in the
        // localized text.
        return Lang.get("act_FB_remainCount_two", (mModel.maxPlayCount - mModel.playCount).ToString());
    }
    //活动时间
    string GetTheSeasonTimeHint()
    {
        // The start and end times are each written as month, localized unit, day, localized unit
        // and zero-padded H:M:S, then joined with " - ".
        StringBuilder start = new StringBuilder();
        DateTime time = mModel.startTime;
        start.Append(time.Month);
        start.Append(Lang.get("ScriptLang_77_1"));
        start.Append(time.Day);
        start.Append(Lang.get("act_FB_week_0_1"));
        start.Append(Lang.get("Question_timeStyleHMS", GetStrFormat(time.Hour), GetStrFormat(time.Minute), GetStrFormat(time.Second)));

        start.Append(" - ");
        time = mModel.endTime;
        start.Append(time.Month);
        start.Append(Lang.get("ScriptLang_77_1"));
        start.Append(time.Day);
        start.Append(Lang.get("act_FB_week_0_1"));
        start.Append(Lang.get("Question_timeStyleHMS", GetStrFormat(time.Hour), GetStrFormat(time.Minute), GetStrFormat(time.Second)));

        return Lang.get("galaxyRTPVP_PVP_time", start.ToString());

    }
    string GetStrFormat(int val)
    {
        // Pads to at least two digits: 5 gives "05", while 123 stays "123".
        return string.Format("{0:D2}", val);
    }

    public void CheckMyRankChnaged() {
        // Zero means no change and no popup. A positive value opens the rank-change widget with
        // true, a negative one with false.
        int change = mModel.CheckRankIsChange();
        if (change != 0)
        {
            GetWidgets <TwRankChangeWidget>("ThreeWorld/TwRankChangeWidget", (TwRankChangeWidget view) => {
                view.OnGradeChange(change > 0);
            });
        }
    }
    void CheckHaveLastWeekAward()
    {
        // The two checks are independent, so the last-week award and the missed-battle popup can
        // both open.
        if (mModel.LastWeekAward != null)
        {
            OpenLastWeekRankWidget();
        }
        if (mModel.ErrorBattle != null)
        {//补充战斗
            OpenErrorFightWidget();
        }
    }
    public void SetBoxRedPoint()
    {
        // showPoint is fixed to false, so the turntable red point is always hidden.
        var showPoint = false;
        mLotteryRedPoint.SetActive(showPoint);
    }
    #region 动态加载显示
    //加载显示个人信息
    void PlayerMessage()
    {
        mOwnerName.setText(UserInfoModel.inst.Nickname);
        mOwnerServer.setText(UserInfoModel.inst.ServerName);
        mOwnerLv.setText(UserInfoModel.inst.Lv.ToString());
        LoadRoleModel();
    }
    void LoadRoleModel()
    {
        // The role config id comes from the user's style. The object is placed at zero under
        // mOwnerModel and named after config.Sid.
        string id = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
        RoleConfig config = GameConfig.get<RoleConfig>(id);
        ShowRoleEx rex = ShowRoleEx.Create(config, mOwnerModel, rex2 =>
        {
            // The load callback centres the loaded assets and only then shows mRoleTex. The check
            // below covers assets that are already present when Create returns.
            rex2.LoadedAssets.transform.localPosition = Vector3.zero;
            mRoleTex.gameObject.SetActive(true);
        });
        if (rex.LoadedAssets)
        {
            rex.LoadedAssets.transform.localPosition = Vector3.zero;
        }
        GameObject roleObj = rex.gameObject;
        Utils.setParent(roleObj.transform, mOwnerModel.transform);
        roleObj.transform.localPosition = Vector3.zero;
        roleObj.name = config.Sid;
    }
    //加载显示Action Title
    void InitPlayerRes()
    {
        CommonUserTittle resGo = GetWidgets<CommonUserTittle>(mResPre, mResRoot);
        // The resource bar is set to show three resource types: rmb, money and the three-world
        // currency.
        resGo.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.ThreeWorld);
    }
    //加载显示个人信息详情
    void OpenMyMessageInfo()
    {
        
        // First call: UpdateInfo runs in the load callback once the widget is cached. Later calls
        // refresh the cached widget directly.
        if (mTwInfoWidget == null)
        {
            GetWidgets<TwInfoWidget>("ThreeWorld/TwInfoWidget", (TwInfoWidget cs) =>
            {
                mTwInfoWidget = cs;
                mTwInfoWidget.UpdateInfo();
            });
        }
        else
        {
            mTwInfoWidget.UpdateInfo();
        }
    }
    //弹出错过战斗按钮
    void OpenErrorFightWidget()
    {
        if (mTwErrorBattleView == null)
        {
            GetWidgets<TwErrorBattleView>("ThreeWorld/TwErrorBattleView", (TwErrorBattleView nul) =>
            {
                mTwErrorBattleView = nul;
                mTwErrorBattleView.ShowView();
            });
        }
        else
        {
            mTwErrorBattleView.ShowView();
        }
    }
    //启动上周领奖窗口
    void OpenLastWeekRankWidget()
    {
        if (mTwLastWeekAwardWidget == null)
        {
            GetWidgets<TwLastWeekAwardWidget>("ThreeWorld/TwLastWeekAwardWidget", (TwLastWeekAwardWidget cs) =>
            {
                mTwLastWeekAwardWidget = cs;
                mTwLastWeekAwardWidget.InitView();
            });
        }
        else
        {
            mTwLastWeekAwardWidget.InitView();
        }
    }
    //启动选择编制窗口
    public void OpenSelectTeamWidget()
    {


        if (mTwSelectTeamWidget == null)
        {
            GetWidgets<TwSelectTeamWidget>("ThreeWorld/TwSelectTeamWidget", (TwSelectTeamWidget nul) =>
            {
                mTwSelectTeamWidget = nul;
                mTwSelectTeamWidget.InitView();
            });
        }
        else
        {
            mTwSelectTeamWidget.InitView();
        }
        // Opening team selection also closes the matching popup if one is cached.
        if (mTwMatchingWidget != null)
            mTwMatchingWidget.Close();
    }
    //启动匹配窗口
    public void OpenTwMatchingWidget(CallBack call)
    {   
        if (mTwMatchingWidget == null)
        {
            GetWidgets<TwMatchingWidget>("ThreeWorld/TwMatchingWidget", (TwMatchingWidget match) =>
            {
                mTwMatchingWidget = match;
                mTwMatchingWidget.InitView();
                // The callback is invoked only when the widget is first created; on reuse only
                // InitView runs and call is ignored.
                if (call != null) call();
            });
        }
        else
        {
            mTwMatchingWidget.InitView();
        }
    }
    //启动对手信息窗口
    public void OpenRankInfoWidget()
    {
        GetWidgets<TwRankInfoWidget>("ThreeWorld/TwRankInfoWidget");
    }
    #endregion

    #region btn EventCallback
    private void RankOnClickEvent(GameObject go)
    {
        // Rank data is requested first and the rank view opens only when the request completes.
        GameNetBase.getNet<ThreeWorldNet>().GetRank(() =>
        {
            GetWidgets<TwRankView>("ThreeWorld/TwRankView");
        });
    }
    void HelpOnClickEvent(GameObject go)
    {
        GetWidgets<TwHelpWidget>("ThreeWorld/TwHelpWidget");
    }
    void TeamOnCLickEvent(GameObject go)
    {
        GetWidgets<TwTryPalyWidget>("ThreeWorld/TwTryPalyWidget");
    }

    void VoiceOnCLickEvent(GameObject go) {
        GetWidgets<TwVoiceShowWidget>("ThreeWorld/TwVoiceShowWidget");
    }

    void StoreOnCLickEvent(GameObject go)
    {
        // Store info is fetched first. The dispatch then asks the countdown store to show the
        // ThreeWorld store.
        GameNetBase.getNet<ThreeWorldNet>().GetStoreInfo(
            delegate
            {
                GlobalEvent.dispatch(eEventName.CountdownStoreShow, CdStoreType.ThreeWorld);
            });
    }
    void CloseOnCLickEvent(GameObject go)
    {
        // The close is passed a SyncUiEvent, and TryFinish is called on it after the close has
        // been dispatched.
        SyncUiEvent sue = new SyncUiEvent();
        CloseAndDispatchFullView(sue);
        sue.TryFinish();
    }
    /// <summary>
    /// Set while a match request is in flight. It is cleared by the missed-battle path, by the
    /// CreatePvPSence callback or 3s later by DelayRun.
    /// </summary>
    bool mClickOk = false;
    /// <summary>
    /// Resets the button to its enabled look, then checks states in order Cancel, Start, Effective.
    /// Each returns false and, with isTips, shows its tip and blinks the time highlight. Any other
    /// state switches the button state, turns the gradient on and returns true.
    /// </summary>
    bool SetBtnShow(bool isTips = false)
    {
        FunOpenManager.GetInstance().SetButtonState(mMatchBtn, true);
        Matchlabel.applyGradient = false;
        Matchlabel.color = DefColor.WHITE;
        int ntype = mModel.NowTimeFightState();
        if ((ntype.Equals(MatchType.Effective) || mModel.NowTimeFightState().Equals(MatchType.Start) 
                || ntype.Equals(MatchType.Cancel))&& isTips)
            SetTweenSelect();
        if (ntype.Equals(MatchType.Cancel))
        {
            if (isTips)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_notMath2"), Vector3.zero);
            return false;
        }
        if (mModel.NowTimeFightState().Equals(MatchType.Start))
        {
            if (isTips)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_notMath1"), Vector3.zero);
            return false;
        }
        else if(ntype.Equals(MatchType.Effective)){
            if (isTips)
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWorld_timeError"), Vector3.zero);
            return false;
        }else
        {
            FunOpenManager.GetInstance().SetButtonState(mMatchBtn,false);
            Matchlabel.applyGradient = true;
            return true;
        }
    }
    void MatchOnCLickEvent(GameObject go)
    {
        if (!SetBtnShow(true))
            return;
        // With no attacks left (e.g. max 5, played 5 gives 0) only the limit tip shows.
        if (mModel.maxPlayCount - mModel.playCount > 0)
        {
            if (mClickOk)
                return;
            mClickOk = true;
            // Clears try-play mode and any previous opponent before fresh info is fetched for a
            // real match.
            mModel.isTryPlay = false;
            mModel.enemyUser = null;
            GameNetBase.getNet<ThreeWorldNet>().GetInfo(() =>
            {
                Log.l("000=================>> 匹配的时候,三界对决拉信息ok");
                // After the refresh, a pending missed battle stops the match: the screen re-runs
                // the same refresh as onUpdateViewMessage, and CheckHaveLastWeekAward opens the
                // missed-battle popup.
                if (mModel.ErrorBattle != null)
                {//会发生错误需要补充战斗
                    mClickOk = false;
                    OpenMyMessageInfo();
                    OtherMessageInfo();
                    SetBoxRedPoint();
                    CheckNowMathState();
                    CheckMyRankChnaged();
                    CheckHaveLastWeekAward();
                }
                else
                {
                    // Otherwise the PvP scene is created and the matching popup opens in its
                    // callback. The 3s delay re-enables clicking even if that callback never
                    // arrives.
                    GameNetBase.getNet<ThreeWorldNet>().CreatePvPSence(() =>
                    {
                        mClickOk = false;
                        OpenTwMatchingWidget(null);
                    });
                    DelayRun(3.0f, () =>
                    {
                        if (this)
                            mClickOk = false;
                    });
                }
            }, false);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_times_limit"), Vector3.zero);
        }
    }
    //打开玩法介绍
    void PlayInfoOnClickEvent(GameObject go)
    {
        // The rule popup is filled with the current play config's name and description.
        GetWidgets<CommonRuleWidget>("ThreeWorld/TwPlayRuleWidget",(CommonRuleWidget help)=>
        {
            var cfg = GameConfig.get<ThreeWorldPlayConfig>(mModel.playMsg.id);
            help.SetData(cfg.name,cfg.desc,false);
        });
    }
    //转盘的点击事件
    void TurntableOnCLickEvent(GameObject go)
    {
		// The box popup is requested only while no instance is cached. The field is set in the
		// load callback.
		if(_twBoxAwardWidget == null)
	        GetWidgets<TwBoxAwardWidget>("ThreeWorld/TwBoxAwardWidget", (TwBoxAwardWidget nul) => {
	            _twBoxAwardWidget = nul;
	        });

    }
	
	TwBoxAwardWidget _twBoxAwardWidget = null;
    #endregion
    /// <summary>
    /// Same data refresh as InitView, without the resource bar, render texture and role model,
    /// which only load once.
    /// </summary>
    void onUpdateViewMessage(params object[] args) {
        OpenMyMessageInfo();
        OtherMessageInfo();
        SetBoxRedPoint();
        CheckNowMathState();
        CheckMyRankChnaged();
        CheckHaveLastWeekAward();
    }
}
