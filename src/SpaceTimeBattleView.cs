/*
 * Main screen for the event: it shows the header, the row of feature buttons and one embedded
 * child panel, all chosen from SpaceTimeBattleModel.Inst's current stage and match state. Awake
 * caches the model and sets up the quiz button's countdown and red dot. Each OnShow wires the
 * buttons, registers ChangMatchType for stage-change events, sets the buttons and title text, then
 * loads the child panel. ChangMatchType and AutoChildView test the same groups of stage and state
 * in the same order, so a change to one grouping has to be made in both. Button clicks open
 * further panels on top of this view.
 */
using System;
using System.Linq;
using UnityEngine;

public class SpaceTimeBattleView : BaseView
{
    /// <summary>
    /// Parent under which the single child panel is placed.
    /// </summary>
    [ViewComponentBind(ParentPath = "Content/")]
    public Transform UI_Widgets;
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public FUIButton UI_Close;//关闭
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public FUIButton UI_Help;//帮助
    [ViewComponentBind(ParentPath = "Content/Top/Title/")]
    public FUILabel UI_LabelTitle;//说明文本
    [ViewComponentBind(ParentPath = "Content/Top/")]
    public GameObject UI_Title;//主标题
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_Rankbtn;//排行
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_TeamBtn;//阵容   
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_AwardBtn;//奖励
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_HappyBattleBtn;//小玉竞猜
    [ViewComponentBind(ParentPath = "Content/BtnContainer/")]
    public FUIButton UI_Battlefield;//战场
    [ViewComponentBind(ParentPath = "Content/HappyBattleBtn")]
    public FUILabel UI_timedisplay;//小玉竞猜的倒计时
    [ViewComponentBind(ParentPath = "Content/")]
    public UIGrid UI_BtnContainer;//布局
    /// <summary>
    /// Child panel currently shown. ChildView destroys it before putting another in its place.
    /// </summary>
    public BaseViewWidgets CurChildView;
    public SpaceTimeBattleModel Model;
    protected override void Awake()
    {
        base.Awake();
        Model = SpaceTimeBattleModel.Inst;
        // Runs here so the countdown and red dot match the stage at creation. The quiz panel is
        // also handed this method as its callback.
        GameType();
    }

    protected override void OnShow()
    {
        base.OnShow();
        AddListener();
        // Called with null because the handler reads everything from Model and ignores its
        // arguments.
        ChangMatchType(null);
        // The panel is chosen on each show. Stage-change events refresh the buttons through
        // ChangMatchType but do not swap the panel.
        AutoChildView();
    }
    void AddListener()
    {
        UI_Close.OnClickCallback = OnClickClose;
        UI_Help.OnClickCallback = OnClickHelp;
        UI_Rankbtn.OnClickCallback = ShowRankView;
        UI_TeamBtn.OnClickCallback = ChangeRoles;
        UI_AwardBtn.OnClickCallback = ShowAwardView;
        UI_HappyBattleBtn.OnClickCallback = ShowHappyBattleView;
        UI_Battlefield.OnClickCallback = ShowBattlefield;
        // Paired with the remove in OnDestroy.
        GlobalEvent.add(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
    }
    public void AutoChildView()
    {
        // Sign-up group: sign-up in any state but Prepare, or preliminary when the player missed
        // sign-up. ChangMatchType opens with the same test.
        if ((Model.CurrentType == eSpaceTimeBattleType.SignUp && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Prepare) || (Model.CurrentType == eSpaceTimeBattleType.Preliminary && (Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp)))
        {
            ChildView<SpaceTimeBattle.SignUpView>();
        }
        else if ((Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Prepare) || (Model.CurrentType == eSpaceTimeBattleType.Knockout && Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver) || Model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
        {
            // Result-display group: preliminary over outside Prepare, knockout in MatchOver, or
            // finals over show in any state.
            ChildView<SpaceTimeBattle.SpaceTBMatchOverView>();
        }
        else if ((Model.CurrentType == eSpaceTimeBattleType.Knockout && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp) || (Model.CurrentType == eSpaceTimeBattleType.Finals && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp) || (Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver && Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare))
        {
            // Fighting group: knockout outside EliminationShow, RiseShow and MissSignUp; finals
            // outside EliminationShow and MissSignUp; or preliminary over still in Prepare. Every
            // other case falls to the competition panel below.
            ChildView<SpaceTimeBattle.SpaceTBCNewView>();
        }
        else
            ChildView<SpaceTimeBattle.SpaceTBCompetitionView>();
    }
    /// <summary>
    /// Looks up a cached transform for the panel type by its class name. With no cached transform,
    /// it loads "SpaceTimeBattle/" plus that name through the callback form of GetWidgets, and the
    /// old child stays until that callback runs. Otherwise it builds the panel directly. In both
    /// paths the old child is destroyed just before the new one is stored, and the optional
    /// callback receives the new panel.
    /// </summary>
    public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets
    {
        var typeName = typeof(T).Name;
        var cuTransform = ViewInfo.DicGet(typeName);
        if (cuTransform == null)
        {
            GetWidgets<T>("SpaceTimeBattle/" + typeName, (v) =>
            {
                if (CurChildView != null)
                {
                    Destroy(CurChildView.gameObject);
                }
                CurChildView = v;
                if (call != null) call(v);
            }, UI_Widgets);
        }
        else
        {
            if (CurChildView != null)
                Destroy(CurChildView.gameObject);
            CurChildView = GetWidgets<T>(cuTransform, UI_Widgets);
            if (call != null) call((T)CurChildView);
        }
    }
    /// <summary>
    /// Sets which buttons show and the title text for the current stage and state. The event's args
    /// are not used. After the four groups, a last rule hides the team button in EliminationShow
    /// and MissSignUp, and the button grid is re-laid.
    /// </summary>
    public void ChangMatchType(object[] args)
    {
        // Both times are converted up front because most branches format one of them into the
        // title.
        var StartingTime = STime.ConvertLongDateTime(Model.StartingTime);//比赛开始时间
        var EndTime = STime.ConvertLongDateTime(Model.EndTime);//比赛结束时间
        // Help shows by default, and only the sign-up group hides it.
        UI_Help.gameObject.SetActive(true);


        //报名期
        if ((Model.CurrentType == eSpaceTimeBattleType.SignUp && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Prepare) || (Model.CurrentType == eSpaceTimeBattleType.Preliminary && (Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp)))
        {
            // The sign-up panel takes the screen: the main title, help and all feature buttons are
            // hidden, and the title text keeps its earlier value.
            UI_Title.SetActive(false);
            UI_TeamBtn.gameObject.SetActive(false);
            UI_Rankbtn.gameObject.SetActive(false);
            UI_AwardBtn.gameObject.SetActive(false);
            UI_HappyBattleBtn.gameObject.SetActive(false);
            UI_Battlefield.gameObject.SetActive(false);
            UI_Help.gameObject.SetActive(false);
        }
        //赛程结束展示
        else if ((Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.Prepare) || (Model.CurrentType == eSpaceTimeBattleType.Knockout && Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver) || Model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
        {
            // Every button is switched on first, then each stage hides what it lacks.
            UI_Title.SetActive(true);
            UI_TeamBtn.gameObject.SetActive(true);
            UI_Rankbtn.gameObject.SetActive(true);
            UI_AwardBtn.gameObject.SetActive(true);
            UI_Battlefield.gameObject.SetActive(true);
            UI_HappyBattleBtn.gameObject.SetActive(true);
            if (Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
            {
                UI_HappyBattleBtn.gameObject.SetActive(false);
                UI_TeamBtn.gameObject.SetActive(false);
                UI_Battlefield.gameObject.SetActive(false);
                // Shows month, day and zero-padded hour and minute of the end time; for example,
                // 9:05 is formatted as "09" and "05".
                UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Time5", EndTime.Month, EndTime.Day, string.Format("{0:D2}", EndTime.Hour), string.Format("{0:D2}", EndTime.Minute));
            }
            else if (Model.CurrentType == eSpaceTimeBattleType.Knockout)
            {
                // The team button stays only when IsPromotion returns true.
                if (!Model.IsPromotion())
                    UI_TeamBtn.gameObject.SetActive(false);
                UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Time6", EndTime.Month, EndTime.Day, string.Format("{0:D2}", EndTime.Hour), string.Format("{0:D2}", EndTime.Minute));
            }
            else if (Model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
            {
                UI_TeamBtn.gameObject.SetActive(false);
                UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Competition4");

                // For finals over show, the quiz button stays only in MatchOver.
                if (Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver)
                {
                    UI_HappyBattleBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Competition4");
            }

        }
        //荒古争霸的战斗期
        else if ((Model.CurrentType == eSpaceTimeBattleType.Knockout && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp) || (Model.CurrentType == eSpaceTimeBattleType.Finals && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow && Model.CurrentMatchState != SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp) || (Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver && Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare))
        {
            UI_Title.SetActive(true);
            UI_TeamBtn.gameObject.SetActive(true);
            UI_Rankbtn.gameObject.SetActive(true);
            UI_AwardBtn.gameObject.SetActive(true);
            UI_HappyBattleBtn.gameObject.SetActive(true);
            UI_Battlefield.gameObject.SetActive(true);
            if (Model.CurrentType == eSpaceTimeBattleType.Knockout)
            {
                // The knockout end is not stored in Model. It is StartingTime plus the span of
                // process config "2" (endtime minus begintime); for example, a span of 86400 added
                // to a start of 1000 gives 87400 before conversion.
                var info = Config.get<SpaceTBProcessCfg>("2");
                long hour = info.endtime - info.begintime;
                var endtime = STime.ConvertLongDateTime(Model.StartingTime + hour);
                // An end that falls exactly on 00:00 is converted again 60 earlier, so the title's
                // end date is taken from just before midnight.
                if (endtime.Hour == 0 && endtime.Minute == 0)
                {
                    endtime = STime.ConvertLongDateTime(Model.StartingTime + hour - 60);
                }
                UI_LabelTitle.text = Lang.get("GuildDefinitely_knockout") + Lang.get("SpaceTimeBattle_Competition14", StartingTime.Month, StartingTime.Day, endtime.Month, endtime.Day);

            }
            else if (Model.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
            {
                // Preliminary over in Prepare hides the quiz button. The coming knockout is dated
                // from the preliminary's EndTime plus the same config span.
                if (Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Prepare)
                    UI_HappyBattleBtn.gameObject.SetActive(false);
                var info = Config.get<SpaceTBProcessCfg>("2");
                long hour = info.endtime - info.begintime;
                var endtime = STime.ConvertLongDateTime(Model.EndTime + hour);
                if (endtime.Hour == 0 && endtime.Minute == 0)
                {
                    endtime = STime.ConvertLongDateTime(Model.EndTime + hour - 60);
                }
                // The start date here is the preliminary's end, not StartingTime.
                UI_LabelTitle.text = Lang.get("GuildDefinitely_knockout") + Lang.get("SpaceTimeBattle_Competition14", EndTime.Month, EndTime.Day, endtime.Month, endtime.Day);

            }
            else
            {
                //冬霸赛时间修正

                if (EndTime.Hour == 0 && EndTime.Minute == 0)
                    EndTime = STime.ConvertLongDateTime(Model.EndTime - 60);

                // Finals use the model's own EndTime, with the same midnight correction applied
                // just above.
                UI_LabelTitle.text = Lang.get("GuildDefinitely_final") + Lang.get("SpaceTimeBattle_Competition14", StartingTime.Month, StartingTime.Day, EndTime.Month, EndTime.Day);
            }
        }
        else
        {
            // Fallback for the remaining stage and state mixes. The switch decides the battlefield
            // button and the title.
            UI_Title.SetActive(true);
            UI_TeamBtn.gameObject.SetActive(true);
            UI_Rankbtn.gameObject.SetActive(true);
            UI_AwardBtn.gameObject.SetActive(true);
            UI_HappyBattleBtn.gameObject.SetActive(true);
            switch (Model.CurrentType)
            {
                case eSpaceTimeBattleType.SignUp:
                    // Sign-up only reaches this point in Prepare, and it hides both the
                    // battlefield and quiz buttons.
                    UI_Battlefield.gameObject.SetActive(false);
                    UI_HappyBattleBtn.gameObject.SetActive(false);
                    UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Time1", EndTime.Month, EndTime.Day, string.Format("{0:D2}", EndTime.Hour), string.Format("{0:D2}", EndTime.Minute));
                    break;
                // Preliminary keeps the quiz button but has no battlefield.
                case eSpaceTimeBattleType.Preliminary:
                    UI_Battlefield.gameObject.SetActive(false);
                    UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Time2", EndTime.Month, EndTime.Day, string.Format("{0:D2}", EndTime.Hour), string.Format("{0:D2}", EndTime.Minute));
                    break;
                case eSpaceTimeBattleType.Knockout:
                    UI_Battlefield.gameObject.SetActive(true);
                    // Same knockout end derivation as in the fighting group.
                    var info = Config.get<SpaceTBProcessCfg>("2");
                    long hour = info.endtime - info.begintime;
                    var endtime = STime.ConvertLongDateTime(Model.StartingTime + hour);
                    if (endtime.Hour == 0 && endtime.Minute == 0)
                    {
                        endtime = STime.ConvertLongDateTime(Model.StartingTime + hour - 60);
                    }

                    UI_LabelTitle.text = Lang.get("GuildDefinitely_knockout") +

                        Lang.get("SpaceTimeBattle_Competition14", StartingTime.Month, StartingTime.Day, endtime.Month, endtime.Day);
                    break;
                case eSpaceTimeBattleType.Finals:
                    //冬霸赛时间修正
                    if (EndTime.Hour == 0 && EndTime.Minute == 0)
                        EndTime = STime.ConvertLongDateTime(Model.EndTime - 60);

                    UI_Battlefield.gameObject.SetActive(true);
                    UI_LabelTitle.text = Lang.get("GuildDefinitely_final") + Lang.get("SpaceTimeBattle_Competition14", StartingTime.Month, StartingTime.Day, EndTime.Month, EndTime.Day);
                    break;
                default:
                    // Any other stage shows the battlefield and formats EndTime with the sign-up
                    // text key.
                    UI_Battlefield.gameObject.SetActive(true);
                    UI_LabelTitle.text = Lang.get("SpaceTimeBattle_Time1", EndTime.Month, EndTime.Day, string.Format("{0:D2}", EndTime.Hour), string.Format("{0:D2}", EndTime.Minute));
                    break;
            }

        }
        // Applied after every branch, so these two states hide the team button whatever the branch
        // set.
        if (Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow || Model.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp)
        {
            UI_TeamBtn.gameObject.SetActive(false);
        }
        // Re-lays the button grid after the visibility changes.
        UI_BtnContainer.Reposition();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Matches the add in AddListener, so stage-change events stop reaching this view.
        GlobalEvent.remove(eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
    }



    void ShowRankView(GameObject arg0)
    {
        // Opens the ranking panel on top of this view, keyed by its name in ViewInfo.TransfDic.
        // The returned panel is not used further.
        var childView = GetWidgets<SpaceTimeBattleWeetOutGameRankingView>(ViewInfo.TransfDic["SpaceTimeBattleWeetOutGameRankingView"], transform);
    }
    void ChangeRoles(GameObject arg0)
    {
        var childView = GetWidgets<SpaceTimeBattle.SpaceTBSelelctRoleView>(ViewInfo.DicGet("SpaceTBSelelctRoleView"), transform);
    }
    void ShowAwardView(GameObject arg0)
    {
        var childView = GetWidgets<SpaceTimeBattle.SpaceTBRankRaward>(ViewInfo.DicGet("SpaceTBRankRaward"), transform);
    }
    void ShowHappyBattleView(GameObject arg0)
    {
        // Preliminary opens the HappyGuy panel, whose callback refreshes the red dot. Other stages
        // open the quiz panel only when TimeDisplay is not -1, and otherwise show a tip.
        if (Model.CurrentType == eSpaceTimeBattleType.Preliminary)
        {

            SpaceTimeBattleHappyGuyView childView = GetWidgets<SpaceTimeBattleHappyGuyView>(ViewInfo.TransfDic["SpaceTimeBattleHappyGuyView"], transform);
            childView.SeatBut(() => RefreshHappyRed());
        }

        else if (Model.TimeDisplay() != -1)
        {
            SpaceTimeBattleHapplyQuizView childView = GetWidgets<SpaceTimeBattleHapplyQuizView>(ViewInfo.TransfDic["SpaceTimeBattleHapplyQuizView"], transform);
            // The quiz panel receives GameType as its callback, so the countdown and red dot can
            // be refreshed from it.
            childView.Inst(() => GameType());
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_cross_time_fight_not_state"));
        }
    }
    public void OnClickClose(GameObject go)
    {
        // With no earlier view in History, the main UI show and this event's close are both
        // dispatched with one shared SyncUiEvent, which is finished after both dispatches.
        // Otherwise control goes back through CloseAndDispatchFullView.
        if (History.Count <= 0)
        {
            var call = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.MainUIShow, call);
            GlobalEvent.dispatch(eEventName.SpaceTimeBattleClose, call);
            call.TryFinish();
        }
        else
            CloseAndDispatchFullView();
    }
    public void OnClickHelp(GameObject go)
    {
        var commonRuleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("CommonRuleWidget"), transform);
        // The help text is the whole SpaceTBFailRuleCfg config, passed to the shared rule widget.
        commonRuleWidget.SetData(Config.getConfig<SpaceTBFailRuleCfg>());
    }
    void ShowBattlefield(GameObject arg0)
    {
        GetWidgets<SpaceTimeBattle.SpaceTBFiled>(ViewInfo.TransfDic["SpaceTBField"], transform);
    }
    /// <summary>
    /// Parameterless form of the battlefield click handler, for calls from code.
    /// </summary>
    public void ShowBattlefield()
    {
        GetWidgets<SpaceTimeBattle.SpaceTBFiled>(ViewInfo.TransfDic["SpaceTBField"], transform);
    }

    public void GameType()
    {
        // The countdown and red dot are reset first, so each call starts from a hidden state.
        UI_timedisplay.gameObject.SetActive(false);
        UI_HappyBattleBtn.transform.Find("red").gameObject.SetActive(false);
        if (Model.CurrentType == eSpaceTimeBattleType.Preliminary)
        {
            RefreshHappyRed();
        }
        else if ((Model.CurrentType == eSpaceTimeBattleType.Knockout || Model.CurrentType == eSpaceTimeBattleType.Finals) || Model.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
        {
            // TimeDisplay -1 is the value in which the quiz panel refuses to open, and here it
            // starts the countdown at once, repeating every second, and shows it. A value of 1
            // lights the red dot, and any other value leaves both hidden.
            if (Model.TimeDisplay() == -1)
            {
                InvokeRepeating("UpdateTimeDisplay", 0f, 1f);
                UI_timedisplay.gameObject.SetActive(true);
            }
            else if (Model.TimeDisplay() == 1)
            {
                UI_HappyBattleBtn.transform.Find("red").gameObject.SetActive(true);
            }
        }
    }

    public void RefreshHappyRed()
    {
        int time;
        // A failed parse leaves time at 0, so a missing or non-numeric value hides the dot. For
        // example, "2" shows the dot and "0" hides it.
        int.TryParse(Model.time, out time);
        UI_HappyBattleBtn.transform.Find("red").gameObject.SetActive(time > 0);
    }
    void UpdateTimeDisplay()
    {
        // Remaining time until BettingStartTime, formatted as h:m:s. When it reaches 0, the label
        // is hidden.
        int currentTime = STime.getRemainingTime(Model.BettingStartTime, 0);
        string timeDisplay = Utils.SecondFormat(currentTime, "h:m:s");
        UI_timedisplay.text = timeDisplay;
        if (currentTime == 0)
        {
            UI_timedisplay.gameObject.SetActive(false);
        }
    }


}
