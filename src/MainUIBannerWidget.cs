/*
 * Rotates one banner on the main screen among the competitive events that are unlocked and
 * currently worth showing. initData builds funList in a fixed order, keeping only entries whose
 * feature FunOpenManager reports open. GetCanShowIndex then walks that list cyclically from
 * showIndex and picks the next entry GetShow approves. A repeating six-second timer advances the
 * rotation, while the two global events only redraw the current entry. Any target-award state
 * hides the banner entirely, and a click routes the shown entry's funType to
 * MainUIView.GotoFunToType.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainUIBannerWidget : BaseViewWidgets
{
    /// <summary>
    /// Button on the banner; its FUITexture component receives the image path of the entry being
    /// shown.
    /// </summary>
    FUIButton FunButtonTexture;

    GameObject CenterWidget;

    /// <summary>
    /// Candidate banners in the insertion order of initData; filled only with entries whose feature
    /// is unlocked at build time.
    /// </summary>
    List<MainUIBannerData> funList = new List<MainUIBannerData>();

    /// <summary>
    /// Index into funList of the banner being shown, or -1 when GetCanShowIndex found nothing
    /// showable; click and redraw both range-check it, so -1 hides the banner.
    /// </summary>
    int showIndex;

    protected override void Awake()
    {
        base.Awake();
        // initUI must run before the listeners are registered, since updateCenterUI dereferences
        // CenterWidget and FunButtonTexture.
        initUI();

        GlobalEvent.add(eEventName.MainUIBannerUpdate, updateCenterUI);
        GlobalEvent.add(eEventName.TargetAwardRefresh, updateCenterUI);
    }

    protected override void Start()
    {
        base.Start();
        // Repeats every six seconds until OnDestroy removes it by the same delegate, so each tick
        // advances the banner by one showable step.
        SetTimeout.add(6f, CallBannerTime, autoRemove: false, repeat: true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.MainUIBannerUpdate, updateCenterUI);
        GlobalEvent.remove(eEventName.TargetAwardRefresh, updateCenterUI);
        SetTimeout.remove(CallBannerTime);
    }

    private void initUI()
    {
        CenterWidget = find(transform, "widget/CenterWidget");
        FunButtonTexture = find(CenterWidget.transform, "FunButtonTexture").GetComponent<FUIButton>();
        FunButtonTexture.OnClickCallback = FunButtonClicked;
    }

    /// <summary>
    /// Starts rotation from scratch: showIndex is set to 0 first, so the search in updateUI begins
    /// at entry 1 and checks entry 0 last; with three entries the order is 1, 2, 0.
    /// </summary>
    public void initWidget()
    {
        initData();
        showIndex = 0;
        updateUI();
    }

    private void initData()
    {
        // Cleared first so repeated calls rebuild the list instead of appending duplicates.
        funList.Clear();
        string str = "MainUI/";
        MainUIBannerData mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "银河联赛";
        mainUIBannerData.funType = MainUIBannerType.GalaxyPVPNet;
        mainUIBannerData.bannerPath = str + "banner_GalaxyRTPVP";
        mainUIBannerData.funCall = CallGalaxyRTPVP;
        // Unlock filtering happens once here; per-tick visibility is decided separately by
        // GetShow, so a banner must pass both checks.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyRTPVP))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "巅峰军团战";
        mainUIBannerData.funType = MainUIBannerType.GuildDefinitely;
        mainUIBannerData.bannerPath = str + "banner_GuildDefinitely";
        mainUIBannerData.funCall = CallGuildDefinitely;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildDefinitely))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "军团战";
        mainUIBannerData.funType = MainUIBannerType.GuildFight;
        mainUIBannerData.bannerPath = str + "banner_GuildFight";
        mainUIBannerData.funCall = CallGuildFight;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuildFight))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "荣耀之战";
        mainUIBannerData.funType = MainUIBannerType.ServerWar;
        mainUIBannerData.bannerPath = str + "banner_HonourWar";
        mainUIBannerData.funCall = CallHonourWar;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "王者对决";
        mainUIBannerData.funType = MainUIBannerType.HonourWar;
        mainUIBannerData.bannerPath = str + "banner_ServerWar";
        mainUIBannerData.funCall = CallServerWar;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HonourWar))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "组队争霸战";
        mainUIBannerData.funType = MainUIBannerType.TeamServerWar;
        mainUIBannerData.bannerPath = str + "banner_TeamServerWar";
        mainUIBannerData.funCall = CallTeamServerWar;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.TeamServerWar))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "终极之战";
        mainUIBannerData.funType = MainUIBannerType.ThreeWorld;
        mainUIBannerData.bannerPath = str + "banner_ThreeWorld";
        mainUIBannerData.funCall = CallThreeWorld;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ThreeWorld))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "巅峰对决";
        mainUIBannerData.funType = MainUIBannerType.SummitPVPNet;
        mainUIBannerData.bannerPath = str + "banner_SummitPVPNet";
        // The last three entries get logging-only callbacks; clicks never use funCall anyway,
        // since FunButtonClicked dispatches on funType.
        mainUIBannerData.funCall = delegate
        {
            Log.l("SummitPVPNet");
        };
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SummitPVPNet))
            funList.Add(mainUIBannerData);

        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "时空战场";
        mainUIBannerData.funType = MainUIBannerType.SpaceTimeBattle;
        mainUIBannerData.bannerPath = str + "banner_SpaceTimeBattle";
        mainUIBannerData.funCall = delegate
        {
            Log.l("SpaceTimeBattle");
        };
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SpaceTimeBattle))
            funList.Add(mainUIBannerData);
        //水晶战场
        mainUIBannerData = new MainUIBannerData();
        mainUIBannerData.bannerName = "水晶战场";
        mainUIBannerData.funType = MainUIBannerType.CrystalBattle;
        mainUIBannerData.bannerPath = str + "banner_CrystalBattle";
        mainUIBannerData.funCall = delegate
        {
            Log.l("CrystalBattle");
        };
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.CrystalBattle))
            funList.Add(mainUIBannerData);
    }

    private void updateUI()
    {
        // Moves to the next showable entry after the current one rather than staying on showIndex.
        showIndex = GetCanShowIndex();
        updateCenterUI();
    }

    /// <summary>
    /// The params signature lets this method be registered directly as a GlobalEvent handler. It
    /// recomputes the index only when none is selected, so a banner that has stopped qualifying
    /// stays on screen until the next timer tick; updateBannerUI does not re-run GetShow.
    /// </summary>
    public void updateCenterUI(params object[] args)
    {
        if (showIndex < 0)
        {
            showIndex = GetCanShowIndex();
        }
        updateBannerUI();
    }

    private void updateBannerUI()
    {
        // Rebuilds the list lazily when it is empty, for example before initWidget has run.
        // showIndex is not recomputed here, so a -1 index still leaves the banner hidden on this
        // pass.
        if (funList.Count <= 0)
        {
            initData();
        }

        TaskInfoFromServer m_AwardPreViewInfo = TaskSystemModel.s_instance.m_AwardPreViewInfo;
        // An active target award takes priority and hides the banner, even when the widget itself
        // is inactive.
        if (TargetAwardViewModel.inst.CheckTargetAwardType() != TargetAwardType.None)
        {
            CenterWidget.SetActive(value: false);
        }
        else
        {
            // While the widget is inactive in the hierarchy, nothing is toggled or loaded; the
            // next call after it is reactivated does the work.
            if (!base.gameObject.activeInHierarchy)
            {
                return;
            }
            // Guards against -1 and against an index left over from a longer list after initData
            // shrank it.
            if (showIndex >= 0 && showIndex < funList.Count)
            {
                CenterWidget.SetActive(value: true);
                MainUIBannerData bannerData = funList[showIndex];
                FunButtonTexture.gameObject.GetComponent<FUITexture>().load(bannerData.bannerPath);
            }
            else
            {
                CenterWidget.SetActive(value: false);
            }
        }
    }
    private void CallBannerTime()
    {
        showIndex = GetCanShowIndex();
        updateBannerUI();
    }

    /// <summary>
    /// Tries each entry at most once, starting one past showIndex and wrapping with the modulo, so
    /// the current entry is retried last. Example with four entries and showIndex 2: it checks 3,
    /// 0, 1, 2. Starting from -1 it checks 0 first. An empty list skips the loop and returns -1.
    /// </summary>
    private int GetCanShowIndex()
    {
        int index = showIndex;
        int i = 0;
        for (int count = funList.Count; i < count; i++)
        {
            index++;
            index %= funList.Count;
            if (GetShow(funList[index].funType))
            {
                return index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Decides per event type whether its banner should be shown right now. Every branch that does
    /// not return explicitly falls through to the final false.
    /// </summary>
    private bool GetShow(MainUIBannerType type)
    {
        if (type == MainUIBannerType.GuildFight)
        {
            FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.Sociaty);
            // A missing or unflagged guild feature hides the guild fight banner, as does having no
            // guild or a guild state of 1.
            if (funOpenData == null || !funOpenData.Flag)
            {
                return false;
            }
            if (SociatySystemModel.s_instance.isSociatyIDNull)
            {
                return false;
            }
            if (SociatySystemModel.s_instance.m_sociatyState.Equals(1))
            {
                return false;
            }
            GuildFightModel inst = GuildFightModel.inst;
            if (inst.isOpenGuildFight && inst.applyData != null)
            {
                int raceState = (int)inst.applyData.state;
                // While the race is Open but enrollment has not begun, the banner stays hidden
                // even though that state also lies in the 0..3 window below.
                if (inst.applyData.state == RaceStateEnum.Open && STime.getNowUnixTime() < inst.applyData.ErollBeginTime)
                {
                    return false;
                }
                if (raceState >= 0 && raceState <= 3)
                {
                    // Within states 0..3 the banner shows, except when the battleground type is 1
                    // and it reports isStateOk.
                    if (inst.battleGround.type.Equals(1))
                    {
                        if (inst.battleGround.isStateOk)
                        {
                            return false;
                        }
                        return true;
                    }
                    return true;
                }
                return false;
            }

            return false;
        }

        if (type == MainUIBannerType.GuildDefinitely)
        {
            // Hidden when the player can go to the audience or the guild state is 1. When
            // limitState is ok and the state lies in 3..6 it shows; any other ok state falls
            // through to the final false.
            if (GuildDefinitelyModel.inst.CanGotoAudience())
            {
                return false;
            }
            if (SociatySystemModel.s_instance.m_sociatyState.Equals(1))
            {
                return false;
            }
            if (GuildDefinitelyModel.inst.StateData.limitState == GDLimitState.ok)
            {
                int gdState = (int)GuildDefinitelyModel.inst.StateData.state;
                if (gdState >= 3 && gdState <= 6)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }


        if (type == MainUIBannerType.HonourWar)
        {
            FunOpenData honourWarOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.HonourWar);
            // Unlike the guild fight check, missing open data does not hide this banner; only
            // present data with Flag false does.
            if (honourWarOpenData != null && !honourWarOpenData.Flag)
            {
                return false;
            }
            // During the Enroll stage the banner hides for enrolled players, and for unenrolled
            // ones before beginTime; stages 1..9 otherwise show.
            if (HonourWarModel.inst.IsEnroll && HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
            {
                return false;
            }
            if (!HonourWarModel.inst.IsEnroll && HonourWarModel.inst.beginTime > STime.getNowUnixTime() && HonourWarModel.inst.currentStage == HonourWarStage.Enroll)
            {
                return false;
            }
            int honourStage = (int)HonourWarModel.inst.currentStage;
            if (honourStage >= 1 && honourStage <= 9)
            {
                return true;
            }
            return false;
        }

        if (type == MainUIBannerType.TeamServerWar)
        {
            FunOpenData teamServerWarOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.TeamServerWar);
            if (teamServerWarOpenData == null || !teamServerWarOpenData.Flag)
            {
                return false;
            }
            int warState = (int)TeamServerWarModel.Inst.State;
            // An enrolled player in state 1 sees the banner even before BeginTime, because this
            // return comes before the time check below.
            if (warState == 1 && TeamServerWarModel.Inst.IsEnroll)
            {
                return true;
            }
            if (TeamServerWarModel.Inst.BeginTime > STime.getNowUnixTime() && TeamServerWarModel.Inst.State == eTeamServerWarState.Enroll)
            {
                return false;
            }
            // States 1..11 show until the current time passes EndTime; at exactly EndTime the
            // banner still shows.
            if (warState >= 1 && warState <= 11 && !(STime.getNowUnixTime() > TeamServerWarModel.Inst.EndTime))
            {
                return true;
            }
            return false;
        }

        if (type == MainUIBannerType.ThreeWorld)
        {
            if (ThreeWorldModel.inst.Open(false))
            {
                int fightState = ThreeWorldModel.inst.NowTimeFightState();
                // Shown only while Open(false) holds and the current fight state is 0.
                if (fightState == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        if (type == MainUIBannerType.ServerWar)
        {
            if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar))
            {
                // Enrollment with a confirmed match hides the banner; any other state except none
                // shows it, including makeWar without a match.
                if (ServerWarModel.inst.currentState == ServerWarModel.StateType.enterFor && ServerWarModel.inst.isMatchOk)
                {
                    return false;
                }
                if (ServerWarModel.inst.currentState == ServerWarModel.StateType.makeWar && ServerWarModel.inst.isMatchOk && ServerWarModel.inst.isGotoMainBattle)
                {
                    return true;
                }
                if (!(ServerWarModel.inst.currentState == ServerWarModel.StateType.none))
                {
                    return true;
                }
            }
            return false;
        }

        if (type == MainUIBannerType.GalaxyPVPNet)
        {
            // All four conditions must hold: the mode is open, its time is not over, the player is
            // in fight time, and CheckFightTime(true) passes.
            if (GalaxyRTPVPModel.Inst.GalaxyRTPVPOpen && !GalaxyRTPVPModel.Inst.CheckRTPVPTimeOver())
            {
                if (GalaxyRTPVPModel.Inst.IsInFightTime())
                {
                    if (GalaxyRTPVPModel.Inst.CheckFightTime(true))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        if (type == MainUIBannerType.SummitPVPNet)
        {
            if (SummitPVPNetModel.Inst.IsVisible() && SummitPVPNetModel.Inst.IsCanMatched())
            {
                return true;
            }
            return false;
        }

        if (type == MainUIBannerType.SpaceTimeBattle)
        {
            FunOpenData spaceTimeOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.SpaceTimeBattle);
            // As with honour war, absent open data does not hide it. When the battle is not
            // visible, control falls through the following type checks to the final false.
            if (spaceTimeOpenData != null && !spaceTimeOpenData.Flag)
            {
                return false;
            }
            if (SpaceTimeBattleModel.Inst.IsVisible())
            {
                if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.SignUp && SpaceTimeBattleModel.Inst.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.Forecast)
                {
                    // Hidden during sign-up while the match state is still Forecast, after the
                    // match is over, and in the PreliminaryOver and FinalsOverShow phases.
                    return false;
                }
                if (SpaceTimeBattleModel.Inst.CurrentMatchState == SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver)
                {
                    return false;
                }
                if (SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.PreliminaryOver || SpaceTimeBattleModel.Inst.CurrentType == eSpaceTimeBattleType.FinalsOverShow)
                {
                    return false;
                }
                return true;
            }
        }

        //水晶战场
        if (type == MainUIBannerType.CrystalBattle)
        {
            FunOpenData crystalOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.CrystalBattle);
            if (crystalOpenData != null && !crystalOpenData.Flag)
            {
                return false;
            }
            if (CrystalBattleModel.Inst.IsVisible())
            {
                // Hidden only when there is no guild name and the guild state is not 1; after
                // that, only the SignUp and InWar states show the banner.
                if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName)
                && SociatySystemModel.s_instance.m_sociatyState != 1)
                {
                    return false;
                }

                if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.SignUp)
                {
                    return true;
                }
                if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.InWar)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    private void FunButtonClicked(GameObject obj)
    {
        // Ignores clicks while nothing is selected or the index is out of range for the current
        // list.
        if (showIndex < 0 || showIndex >= funList.Count)
        {
            return;
        }
        GotoFunToType(funList[showIndex].funType);
    }

    private void CallGalaxyRTPVP()
    {
        Debug.Log("银河联赛");
    }

    private void CallGuildDefinitely()
    {
        Debug.Log("巅峰军团战");
    }

    private void CallGuildFight()
    {
        Debug.Log("军团战");
    }

    private void CallHonourWar()
    {
        Debug.Log("荣耀之战");
    }

    private void CallServerWar()
    {
        Debug.Log("王者对决");
    }

    private void CallTeamServerWar()
    {
        Debug.Log("组队争霸战");
    }

    private void CallThreeWorld()
    {
        Debug.Log("终极之战");
    }

    /// <summary>
    /// Does nothing when the main UI view cannot be obtained from Facade; otherwise navigation for
    /// the type is left entirely to that view.
    /// </summary>
    private void GotoFunToType(MainUIBannerType type)
    {
        MainUIView moduleView = Facade.getModuleView<MainUIController, MainUIView>();
        if (moduleView != null)
        {
            moduleView.GotoFunToType(type);
        }
    }
}
