/*
 * Drives the guild-fight sign-up panel through the phases reported in the model's apply data:
 * apply, matching, prepare, makeWar and clearing. InitWidgets reads applyData and resultData from
 * GuildFightModel. WidgetsShowController then hides every section, removes running iTweens and
 * shows the section for the current state. Most states start a countdown with ItweenValueInit; its
 * value tween calls RestTimeShow on each update. At zero, RestTimeShow records the state in
 * mOldStateInt and calls the stored callback, usually UpdateApplyState, which asks for fresh fight
 * info and rebuilds the panel. The buttons check the state and the times before sending requests
 * or opening other views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildFightApplyWidgets : BaseViewWidgets
{
    private FUIButton mHelpBtn;
    private FUIButton mExitBtn;
    private FUIButton mDescBtn;
    private FUIButton mGotoBtn;
    private FUIButton mApplyBtn;
    private FUIButton mAwardBtn;
    private FUIButton mLineupBtn;
    private FUILabel mJobLab;
    private FUILabel mCdTimeLab;
    private FUILabel mCdTimeHint;
    private FUILabel mApplyBtnLab;
    private FUILabel mGuildNameLab;
    private FUILabel mGotoBtnLab;
    private FUILabel mMatCdTimeLab;
    private FUILabel mOverHint;

    private Transform mTrans;
    private GameObject mCdTimeRoot;
    private GameObject mNeedJobRoot;
    private GameObject mOverHintRoot;
    private GameObject mMatchingRoot;
    private GameObject mMatResultRoot;
    private GameObject mFagResultRoot;

    /// <summary>
    /// State recorded when a countdown reaches zero, or -1 when none has. In the apply state, a
    /// value equal to apply means the apply window has run out, and SendToNetEvent then refuses to
    /// apply.
    /// </summary>
    private int mOldStateInt;
    private GfApplyData mApplyData;
    private List<GfResultData> mResultData;

    /// <summary>
    /// Set through SetCloseCallBack and called after the base Close runs.
    /// </summary>
    private CallBack mCloseCallBack;

    /// <summary>
    /// Whether RestTimeShow writes the remaining time into mCdTimeLab. mNowCacheTime holds the
    /// whole seconds from the latest tween update.
    /// </summary>
    private bool mIsShowCdTime;
    private int mNowCacheTime;
    /// <summary>
    /// Callback of the most recent ItweenValueInit. Each call replaces it, so only the latest
    /// countdown's callback can fire.
    /// </summary>
    private CallBack mStateChangeCallBack;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        Transform parent = mTrans.Find("Content");
        mHelpBtn = Utils.FindObj<FUIButton>(parent, "helpBtn");
        mExitBtn = Utils.FindObj<FUIButton>(parent, "exitBtn");
        mDescBtn = Utils.FindObj<FUIButton>(parent, "descBtn");
        mGotoBtn = Utils.FindObj<FUIButton>(parent, "goBtn");
        mApplyBtn = Utils.FindObj<FUIButton>(parent, "applyBtn");
        mAwardBtn = Utils.FindObj<FUIButton>(parent, "awardBtn");
        mLineupBtn = Utils.FindObj<FUIButton>(parent, "lineupBtn");
        mCdTimeLab = Utils.FindObj<FUILabel>(parent, "title/time/Label");
        mCdTimeHint = Utils.FindObj<FUILabel>(parent, "title/time");
        mJobLab = Utils.FindObj<FUILabel>(parent, "needJob/Label");
        mApplyBtnLab = Utils.FindObj<FUILabel>(mApplyBtn.transform, "Label");
        mGuildNameLab = Utils.FindObj<FUILabel>(parent, "guildName/Label");

        mCdTimeRoot = mCdTimeHint.gameObject;
        // The job requirement section is the label's parent, so showing or hiding it covers the
        // whole row.
        mNeedJobRoot = mJobLab.transform.parent.gameObject;
        mOverHintRoot = parent.Find("title/over").gameObject;
        mMatchingRoot = parent.Find("matchingMsg").gameObject;
        mMatResultRoot = parent.Find("matchResultShow").gameObject;
        mFagResultRoot = parent.Find("fightResultShow").gameObject;

        mOverHint = mOverHintRoot.GetComponent<FUILabel>();
        mMatCdTimeLab = Utils.FindObj<FUILabel>(mMatchingRoot.transform, "matTime");
        mGotoBtnLab = mGotoBtn.transform.GetChild(0).GetComponent<FUILabel>();

        parent.Find("bg").GetComponent<FUITexture>().load("BgTexture/bg_guildfight_01");


        Transform t = parent.Find("matchingMsg");
        (t.Find("t").GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Hint5");
        (t.Find("t2").GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Hint6");

        t = parent.Find("matchResultShow");
        (t.Find("t3").GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Hint15");

        t = parent.Find("fightResultShow");
        (t.Find("t4").GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Hint16");

        t = parent.Find("guildName");
        (t.Find("hint").GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Hint17");

        (mLineupBtn.transform.GetChild(0).GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Btn3");
        (mAwardBtn.transform.GetChild(0).GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Btn5");
        (mDescBtn.transform.GetChild(0).GetComponent<FUILabel>()).text = Lang.get("GuildFight_Apply_Btn6");
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = CloseClickEvent;
        mHelpBtn.OnClickCallback = HelpClickEvent;
        mDescBtn.OnClickCallback = DescClickEvent;
        mGotoBtn.OnClickCallback = GotoMainEvent;
        mApplyBtn.OnClickCallback = SendToNetEvent;
        mAwardBtn.OnClickCallback = AwardClickEvent;
        mLineupBtn.OnClickCallback = SetLineupEvent;
        mGotoBtn.OnClickCallback = GotoMainEvent;

        // Starting at -1 keeps the first apply-state display from being treated as a countdown
        // that just ended.
        mOldStateInt = -1;
        InitWidgets();
    }

    public override void Close()
    {
        base.Close();
        if (mCloseCallBack != null) mCloseCallBack();
    }

    private void InitWidgets()
    {
        // These are references from the model. PrepareStateShow may replace mResultData with the
        // list from ManuallyAddTeam.
        mApplyData = GuildFightModel.inst.applyData;
        mResultData = GuildFightModel.inst.resultData;

        GuildNameShow();
        WidgetsShowController();      
    }

    private void UpdateApplyState()
    {
        // InitWidgets is handed to the GetGuildFightInfo event as its callback, so the panel is
        // rebuilt from the model when that callback runs.
        CallBack callback = () => { InitWidgets(); };
        GlobalEvent.dispatch(eEventName.GetGuildFightInfo, callback);
    }

    public void SetCloseCallBack(CallBack call)
    {
        mCloseCallBack = call;
    }

    private void GuildNameShow()
    {
        mGuildNameLab.text = SociatySystemModel.s_instance.m_sociatyName;  
    }

    private void WidgetsShowController()
    {
        // Every section starts hidden, so only the pieces the current state's method turns on
        // remain visible.
        mCdTimeRoot.SetActive(false);
        mNeedJobRoot.SetActive(false);
        mOverHintRoot.SetActive(false);
        mMatchingRoot.SetActive(false);
        mFagResultRoot.SetActive(false);
        mMatResultRoot.SetActive(false);

        mGotoBtn.gameObject.SetActive(false);
        mApplyBtn.gameObject.SetActive(false);
        mLineupBtn.gameObject.SetActive(false);
 
        mCdTimeLab.text = string.Empty;
        mCdTimeHint.text=string.Empty;
        // The hint's x is reset to -144 because the not-yet-open branch of ApplyStateShow moves it
        // to -159.
        Vector3 pos = mCdTimeHint.transform.localPosition;
        pos.x = -144;
        mCdTimeHint.transform.localPosition = pos;

        // Old iTween components are removed first, so an earlier countdown cannot keep calling
        // RestTimeShow and fire a stale callback.
        ClearAllTween();

        switch (mApplyData.state)
        {
            case GFStateType.apply :
                ApplyStateShow();
                break;
            case GFStateType.matching :
                MatchingStateShow();
                break;
            case GFStateType.prepare :
                // In prepare, results appear only from the configured weekday and time. Before
                // that, the panel stays in its matching look and counts down to showTime without
                // digits, then runs WidgetsShowController again.
                GFApplyConfig cfg = GameConfig.get<GFApplyConfig>("0");               
                DateTime showTime = MatchingResultShowDateTime(cfg);
                DateTime nowTime = STime.getNowDateTime();
                if (nowTime >= showTime){
                    PrepareStateShow();
                }else{
                    float time = (float)(showTime - nowTime).TotalSeconds;
                    FalseMatchingStateShow(time, cfg.resultTime);
                }
                break;
            case GFStateType.makeWar:
                MakeWarStateShow();
                break;
            case GFStateType.clearing :
                OverStateShow();
                break;
        }
    }

    /// <summary>
    /// 报名状态显示
    /// </summary>
    private void ApplyStateShow()
    {
        mApplyBtnLab.text = Lang.get("GuildFight_Apply_Btn1");
        mJobLab.text = Lang.get("GuildFight_Apply_Hint2", 
            SociatySystemModel.s_instance.GetJobStrBy(GuildFightModel.inst.needJob));

        bool canApply = false;
        canApply = STime.getNowDateTime() >= mApplyData.beginDataTime;
        // Once the begin time has passed, the panel either counts down to the end time with
        // visible digits, or shows the closed hint.
        if (canApply){
            // Same state as the countdown that just ended, or an end time already past, means the
            // apply window has closed but the server has not moved on. It then shows a closed hint
            // and polls again after 32 s without showing digits.
            if (mOldStateInt == (int)mApplyData.state || STime.getNowDateTime() >= mApplyData.endDateTime) {
                float checkTime = 32f;
                ItweenValueInit(checkTime, "RestTimeShow",new CallBack(UpdateApplyState),false);
                mOverHint.text = Lang.get("GuildFight_Apply_Hint21");
                mOverHintRoot.SetActive(true);
            }else{
                float time = (float)(mApplyData.endDateTime - STime.getNowDateTime()).TotalSeconds;
                ItweenValueInit(time, "RestTimeShow", new CallBack(UpdateApplyState));
                mCdTimeRoot.SetActive(true);
            }
            mCdTimeHint.text = Lang.get("GuildFight_Apply_Hint1");
        }else{
            // Year % 100 keeps the last two digits, and D2 pads each part to two digits; for
            // example, month 3 becomes 03.
            int year = mApplyData.beginDataTime.Year % 100;
            int month = mApplyData.beginDataTime.Month;
            int day = mApplyData.beginDataTime.Day;
            int hour = mApplyData.beginDataTime.Hour;
            int minute = mApplyData.beginDataTime.Minute;
            mCdTimeLab.text = string.Empty;
            mCdTimeHint.text = Lang.get("GuildFight_Apply_Hint27", 
                string.Format("{0:D2}",year),
                string.Format("{0:D2}", month),
                string.Format("{0:D2}", day),
                string.Format("{0:D2}", hour),
                string.Format("{0:D2}", minute));
            // The hint moves to -159 while it shows the opening time; the next
            // WidgetsShowController puts it back to -144.
            Vector3 pos = mCdTimeHint.transform.localPosition;
            pos.x = -159;
            mCdTimeHint.transform.localPosition = pos;

            float time = (float)(mApplyData.beginDataTime - STime.getNowDateTime()).TotalSeconds;
            // The extra second makes the current time at or past beginDataTime when the callback
            // runs, so the redraw takes the canApply branch. mOldStateInt is reset so that this
            // redraw is not read as a closed window. Digits stay hidden because the hint already
            // shows the date.
            ItweenValueInit(time + 1, "RestTimeShow",
                new CallBack(() => {
                    mOldStateInt = -1;
                    WidgetsShowController();
                }), false);
            mCdTimeRoot.SetActive(true);
        }

        mNeedJobRoot.SetActive(true);
        mApplyBtn.gameObject.SetActive(true);
    }

    private void MatchingStateShow()
    {
        mCdTimeHint.text = Lang.get("GuildFight_Apply_Hint3");
        mApplyBtnLab.text = Lang.get("GuildFight_Apply_Hint4");
        GFApplyConfig cfg = GameConfig.get<GFApplyConfig>("0");
        // resultTime holds a weekday number from 1 (Monday) to 7 (Sunday), then hour, minute and
        // second. For example, {3,20,0,0} shows the week-3 label followed by 20:00:00.
        int[] matchTime = cfg.resultTime;
        mMatCdTimeLab.text = string.Format("{0}{1:D2}:{2:D2}:{3:D2}",
            GetWeekStr(matchTime[0]), matchTime[1], matchTime[2], matchTime[3]);

        // Counts down to matchDateTime and then refetches the state.
        float time = (float)(mApplyData.matchDateTime - STime.getNowDateTime()).TotalSeconds;
        ItweenValueInit(time, "RestTimeShow", new CallBack(UpdateApplyState));
        mCdTimeRoot.SetActive(true);   
        mMatchingRoot.SetActive(true);
        mApplyBtn.gameObject.SetActive(true);            
    }

    private void FalseMatchingStateShow(float time, int[] cfgTime)
    {
        mApplyBtnLab.text = Lang.get("GuildFight_Apply_Hint4");
        mOverHint.text = Lang.get("GuildFight_Apply_Hint24");
        mMatCdTimeLab.text = string.Format("{0}{1:D2}:{2:D2}:{3:D2}",
            GetWeekStr(cfgTime[0]), cfgTime[1], cfgTime[2], cfgTime[3]);

        // Runs without digits. When it ends, the current time is past showTime, so the redraw
        // reaches PrepareStateShow.
        ItweenValueInit(time, "RestTimeShow", new CallBack(WidgetsShowController),false);
        mOverHintRoot.SetActive(true);
        mMatchingRoot.SetActive(true);
        mApplyBtn.gameObject.SetActive(true);
    }

    private string GetWeekStr(int week)
    {
        return Lang.get(string.Format("GuildFight_Week_{0}",week));
    }

    private void PrepareStateShow()
    {
        mCdTimeHint.text = Lang.get("GuildFight_Apply_Hint7");
        mGotoBtnLab.text = Lang.get("GuildFight_Apply_Btn2");
        Transform teamRoot;
        FUILabel lab;
        Transform trans = mMatResultRoot.transform.GetChild(2);
        // When there are fewer results than MaxTeamCount, the model's filled list replaces
        // mResultData. The loop uses child i of the result row, so the prefab needs at least count
        // children.
        int count = mResultData.Count;
        if (count < GuildFightModel.inst.MaxTeamCount){
            mResultData = GuildFightModel.inst.ManuallyAddTeam();
            count = mResultData.Count;
        }
        for (int i = 0; i < count; i++){
            teamRoot = trans.GetChild(i);
            lab = teamRoot.GetComponent<FUILabel>();
            lab.text = GetLineupTypeName(mResultData[i].lineupType);
            lab.color = GetLineupColor(mResultData[i].lineupType);
            // A badge is loaded only for icon ids above zero; otherwise the badge slot is hidden.
            if (mResultData[i].guildIcon > 0){
                teamRoot.GetChild(0).GetComponent<FUITexture>().load(
                    string.Format("SociatySystem/BadgeIcon/{0}", mResultData[i].guildIcon));
                teamRoot.GetChild(0).gameObject.SetActive(true);
            }else{
                teamRoot.GetChild(0).gameObject.SetActive(false);
            }
            lab = teamRoot.GetChild(1).GetComponent<FUILabel>();
            lab.text = mResultData[i].guildName;
            lab.color = GetLineupColor(mResultData[i].lineupType);
        } 

        // After the match start, the count runs to warEndTime plus one second, with the countdown
        // root left hidden and the started hint shown instead.
        if (STime.getNowDateTime() >= mApplyData.matchStartDateTime){
            mOverHint.text = Lang.get("GuildFight_Apply_Hint23");
            mOverHintRoot.SetActive(true); 
            float time = (float)(mApplyData.warEndTime - STime.getNowDateTime()).TotalSeconds;
            time++;
            ItweenValueInit(time, "RestTimeShow", new CallBack(UpdateApplyState));
        }else{
            // Before the match start, the visible countdown runs to matchStartDateTime.
            float time = (float)(mApplyData.matchStartDateTime - STime.getNowDateTime()).TotalSeconds;
            ItweenValueInit(time, "RestTimeShow", new CallBack(UpdateApplyState));
            mCdTimeRoot.SetActive(true);
        }
            
        mMatResultRoot.SetActive(true);
        mGotoBtn.gameObject.SetActive(true);
        mLineupBtn.gameObject.SetActive(true);
    }

    private string GetLineupTypeName(GFLineupType t)
    {
        // Lineup types not listed here give empty text and, in GetLineupColor, white.
        switch (t)
        {
            case GFLineupType.hadesWarrior : return Lang.get("GuildFight_Apply_Hint8");
            case GFLineupType.oceanWarrior : return Lang.get("GuildFight_Apply_Hint9");
            case GFLineupType.saintWarrior : return Lang.get("GuildFight_Apply_Hint10");
        }
        return string.Empty;
    }

    private Color GetLineupColor(GFLineupType t)
    {
        switch (t)
        {
            case GFLineupType.hadesWarrior : return Utils.StrToColor("255,43,43,255");
            case GFLineupType.oceanWarrior : return Utils.StrToColor("51,185,41,255");
            case GFLineupType.saintWarrior : return Utils.StrToColor("38,179,214,255");
        }
        return Color.white;
    }

    private void MakeWarStateShow()
    {
        Log.l("=======>> close apply ui");
        // Once the war phase is reached, this panel closes immediately, and its close callback
        // runs.
        Close();
    }
    
    private void OverStateShow()
    {
        // Counts down to clearingDateTime without digits and then refetches. Each result fills
        // child i of the result row.
        float time = (float)(mApplyData.clearingDateTime - STime.getNowDateTime()).TotalSeconds;
        ItweenValueInit(time, "RestTimeShow", new CallBack(UpdateApplyState), false);

        int count = mResultData.Count;
        Transform guildTrans;
        Transform teamRoot = mFagResultRoot.transform.GetChild(2);
        for (int i = 0; i < count;i++ )
        {
            guildTrans = teamRoot.GetChild(i);
            guildTrans.GetChild(0).GetComponent<FUITexture>().load(
                string.Format("SociatySystem/BadgeIcon/{0}", mResultData[i].guildIcon));
            (guildTrans.GetChild(1).GetComponent<FUILabel>()).text = mResultData[i].guildName;
            (guildTrans.GetChild(2).GetComponent<FUILabel>()).text = 
                Lang.get("GuildFight_Apply_Hint12", mResultData[i].integral.ToString());

        }

        mOverHint.text = Lang.get("GuildFight_Apply_Hint11");
        mOverHintRoot.SetActive(true);
        mFagResultRoot.SetActive(true);
    }

    private void GotoGuildFightMainHint()
    {
        MessageBoxInfo info = new MessageBoxInfo();
        info.zPos = -500;
        info.maxDepth = true;
        info.tag = "MessageBox";
        info.content = Lang.get("GuildFight_Apply_Hint19");
        info.btns = Lang.get("tips_canel_ok_btn");     
        // Only callback type 1 goes on to GotoGuildFightMain; every other button value does
        // nothing.
        info.callback = (int types, object[] args1) =>
        {
            if (types == 1) {
                GotoGuildFightMain();
            }
        };

        GlobalEvent.dispatch(eEventName.MessageBoxShow, info);
    }

    private DateTime MatchingResultShowDateTime(GFApplyConfig cfg)
    {
        DateTime time = STime.getNowDateTime();
        // Sunday (0) is mapped to 7, so the week runs Monday=1 to Sunday=7. With resultTime[0]=5
        // on a Wednesday (3), AddDays(2) gives Friday at the configured time. On a Sunday,
        // AddDays(-2) gives a past Friday, so the caller treats the show time as reached.
        int dayOfWeek = (int)time.DayOfWeek;
        if (dayOfWeek == 0)dayOfWeek = 7;
        time = time.AddDays(cfg.resultTime[0] - dayOfWeek);
        time = new DateTime(time.Year, time.Month, time.Day, 
            cfg.resultTime[1], cfg.resultTime[2], cfg.resultTime[3]);
        return time;
    }

    private void ClearAllTween()
    {
        // Gets every iTween on this object, including value tweens added by ItweenValueInit.
        iTween[] twList = mTrans.GetComponents<iTween>();
        if (twList != null && twList.Length > 0){
            for (int i = 0; i< twList.Length; i++){
                Destroy(twList[i]);
            }
        }
    }

    /// <summary>
    /// 时间倒计显示
    /// </summary>
    private void ItweenValueInit(float time, string funcName, CallBack call, bool show=true)
    {
        mStateChangeCallBack = call;
        mIsShowCdTime = show;
        // With time above zero, the tween goes from time to 0 over time seconds and calls funcName
        // on this object at each update. Otherwise zero digits are written, and the callback is
        // not called from here.
        if (time > 0f){
            iTween.ValueTo(gameObject, iTween.Hash("from", time, "to", 0,
                      "onupdate", funcName, "onupdateTarget", gameObject, "time", time));
        }else{
            mCdTimeLab.text = string.Format("{0:D2}{1}:{2:D2}:{3:D2}:{4:D2}",0, Lang.get("GuildFight_Apply_Time"),
                    0, 0, 0);
        }            
    }

    private void RestTimeShow(float time)
    {
        // Negative tween values are ignored.
        if (time < 0f) return;
        mNowCacheTime = (int)time;
        if (mIsShowCdTime){
            // Splits seconds into days, hours, minutes and seconds. For example, 93784 gives 1
            // day, 2 h, 3 m and 4 s, shown as "01<label>:02:03:04".
            mCdTimeLab.text = string.Format("{0:D2}{1}:{2:D2}:{3:D2}:{4:D2}", mNowCacheTime / 3600 / 24,
                Lang.get("GuildFight_Apply_Time"),
                mNowCacheTime / 3600 % 24,
                mNowCacheTime / 60 % 60,
                mNowCacheTime % 60);           
        }
        // When the tween reaches 0, the state is recorded before the callback, so a redraw into
        // the same state can see that its countdown ended.
        if (time == 0f){
            mOldStateInt = (int)mApplyData.state;
            if (mStateChangeCallBack != null) mStateChangeCallBack();  
        }
    }

    private void CloseClickEvent(GameObject go)
    {
        Close();
    }

    private void HelpClickEvent(GameObject go)
    {
        Log.l("帮组事件");       
        // Opens the shared rule widget under this panel and fills it with a title and the apply
        // rule config.
        CommonRuleWidget cr = RootView.GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), mTrans);
        cr.SetData(Lang.get("GuildFight_ruleTittle2"), GameConfig.getConfig<GFApplyRuleConfig>());
    }
      
    private void AwardClickEvent(GameObject go)
    {
        Log.l("奖励事件");          
        RootView.GetWidgets<GuildFightAwardView>("GuildFightView/GuildFightAwardView", null, mTrans);
    }

    private void DescClickEvent(GameObject go)
    {
        Log.l("报名详情事件");
        // The sign-up list request runs first, and the details view is opened only in its
        // completion callback.
        GameNetBase.getNet<GuildFightNet>().GetApplyArmys(()=>{            
            RootView.GetWidgets<GFApplyDetailsWidgets>("GuildFightView/GFApplyDetailsWidgets", null, mTrans);
        });
    }

    private void SendToNetEvent(GameObject go)
    {
        // Applying is allowed only in the apply state while no apply countdown has ended. After
        // that, the checks run in order: not begun, already ended, then job.
        if (mApplyData.state != GFStateType.apply || mOldStateInt == (int)GFStateType.apply) return;

        if (mApplyData.beginDataTime > STime.getNowDateTime()){
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint18"), Vector3.zero);
        }else if (STime.getNowDateTime() > mApplyData.endDateTime){
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_Apply_Hint20"), Vector3.zero);
        }else if (GuildFightModel.inst.needJob < mApplyData.nowPlayerJob){
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
                Lang.get("GuildFight_Apply_Hint2", SociatySystemModel.s_instance.GetJobStrBy(GuildFightModel.inst.needJob)), Vector3.zero);
        }else{
            // On success, UpdateApplyState is passed as the request callback, so the panel is
            // rebuilt from refreshed info.
            GameNetBase.getNet<GuildFightNet>().GuildFightApply(UpdateApplyState);
            Log.l("报名事件");
        }
    }

    private void OpenChooseView(CallBack call)
    {
        // The main UI role is hidden while the chooser is open. The chooser's close callback shows
        // the role again before running call.
        SetMainViewUIRoleShow(false);
        AsyncCombiner combiner = new AsyncCombiner();
        RootView.GetWidgets<GalaxyChooseRole>("GalaxyBattleView/GalaxyChooseRole", (view) =>
        {
            view.SetCloseCall(new CallBack(() => {
                SetMainViewUIRoleShow(true);
                if (call != null) call();
            }));
            // The chooser allows at most two guard heroes and starts with the model's current
            // guard heroes.
            view.SetMaxGuardHero(2);
            view.SetGuardHero(GuildFightModel.inst.GuardHeros);
            view.Load(combiner, Def.eChooseType.GuildFight, Def.eChooseTeam.TeamOne);
        }, mTrans.parent);


        combiner.RefreshAsyncHandles();
    }

    private void SetMainViewUIRoleShow(bool isshow)
    {
        MainUIView view = Facade.getModuleView<MainUIController, MainUIView>();
        if (view != null)
        {
            view.SetRoleShow(isshow);
        }
    }

    private void GotoGuildFightMain()
    {
        GameNetBase.getNet<GuildFightNet>().GotoMain(()=>{
            SyncUiEvent e = new SyncUiEvent();
            // The completion call closes this panel and then its parent once e's combiner
            // completes. TryFinish is called only after GuildFightViewShow has been dispatched.
            e.Combiner.AddCompletionCall(() => {
                Close();
                ParentView.Close();
            });
            GlobalEvent.dispatch(eEventName.GuildFightViewShow, e);               
            e.TryFinish();
        });
    }

    private void SetLineupEvent(GameObject go)
    {
        // The lineup can be changed only in the prepare state.
        if (mApplyData.state != GFStateType.prepare) return;
        OpenChooseView(null);
    }

    private void GotoMainEvent(GameObject go)
    {
        if (mApplyData.state != GFStateType.prepare) return;

        // Before the match start only a tip is shown. After it, if no team has a role the chooser
        // opens and then goes on to the main view; if the teams are complete it goes straight
        // there; otherwise it asks for confirmation first.
        if (STime.getNowDateTime() >= mApplyData.matchStartDateTime){
            if (GuildFightModel.inst.CheckTeamHaveRole(-1)){
                if (GuildFightModel.inst.EveryTeamRoleComplete()){
                    GotoGuildFightMain();
                }else{
                    GotoGuildFightMainHint();
                }        
            }else{
                OpenChooseView(GotoGuildFightMain);
            }
        }else{
            GlobalEvent.dispatch(eEventName.SmallTipsShow,
                Lang.get("GuildFight_Apply_Hint14"), Vector3.zero);
        }
    }

}
