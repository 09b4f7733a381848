/*
 * Builds the defeat screen shown after a battle. Awake caches the fail panel's child widgets and
 * hides several of them, Init wires the defeat effect, and Start clears number tips and hides the
 * help elements when the small-assistant function is closed. ShowView is the entry point: it
 * stores the GameOverData and the current LevelConfig in fields that later methods read, then
 * LoadContent picks one result panel by scene type, fills it and credits its awards to the bag and
 * user models. BtnController then keeps only the buttons the level allows, and most clicks forward
 * to an open GameOverView. For artifact, fighter exam and em levels, a hint builder reads the live
 * battle scene to say which condition was missed.
 */
using System;
using UnityEngine;
using BattleSystem;

#region "框架中会用到的类"
public partial class GameFailView : BaseViewWidgets
{
    /// <summary>
    /// Root of the fail panel. Awake sets it, and Init and the panel lookups in Awake read it, so
    /// Awake must run before Init.
    /// </summary>
    private Transform F_fail;
    private FUILabel F_subhead;
    private FUILabel F_failReason;
    private UITable F_btns;
    private FUILabel F_info;
    private FUIButton F_HelpBtn;
    /// <summary>
    /// Points at the same "fail/bg" object as mHelpTex. The texture is resized by LoadContent, and
    /// the button opens help through OnHelp once ShowView has wired it.
    /// </summary>
    private FUIButton m_bgBtn;
    private FUITexture mHelpTex;

    /// <summary>
    /// Arena panel. Awake hides it and LoadContent shows it only for PVP levels.
    /// </summary>
    private Transform mArena;
    private Transform mArtifact;
    private FUILabel mArtifactWinCon;

    /// <summary>
    /// Result of the finished battle. ShowView sets it, and every panel filler and award method
    /// reads its win counts, integral and award lists from it.
    /// </summary>
    private GameOverData OverData;
    /// <summary>
    /// Config of the level just lost. ShowView copies it from BattleSceneManager, and LoadContent,
    /// BtnController, GuideDoSomething and the em hint use its id, type and pass data.
    /// </summary>
    private LevelConfig LevelDB;

    private GameObject mArenaMorePoint;
    /// <summary>
    /// Template that GetWidgets clones for every CommonItem award, whichever panel the award lands
    /// in. Init takes it from the root view's transform dictionary under the key "Item".
    /// </summary>
    private Transform W_itemPrefab;
    private GameObject mArenaMoreAward;
    private GameObject mMissYarn;

    //芳华异闻录
    private Transform mGalaxyPanel;
    private FUILabel mGalaxyScore;
    private UITable mGalaxyAwardProp;

    private Transform W_GalaxyRTPVP;
    private FUITexture mRTPVPGradeIcon;
    private FUILabel mRTPVPGradeName;
    private FUILabel mRTPVPIntegral;
    private UITable mRTPVPAwardProp;
    private FUILabel mGalaxyRTPVPScore;

    //声闻谱
    private Transform mHWSiftingPanel;
    private FUILabel mHWSiftingScore;
    private FUILabel mHWSiftingWinScore;
    private UITable mHWSiftingProp;

    //领地战
    private Transform Gf_root;
    private FUILabel Gf_hurt;
    private UIGrid Gf_resGrid;
    private UIGrid Gf_itemGrid;
    /// <summary>
    /// Hidden template row for resource awards on the Gf_root panel. Each resource award clones it
    /// into Gf_resGrid and then activates the clone.
    /// </summary>
    private GameObject Gf_resItem;


    //帮派战
    private GameObject mTeamServerWarPanel;
    private FUILabel mTeamServerWarScore;

    //羁绊之路
    private GameObject FetterRoadPanel;
    private FUILabel FetterRoadLab;
    private GameObject FetterRoadLabItem;


    //constructor
    public GameFailView() { }

    /// <summary>
    /// Takes the item template and makes sure the defeat effect's first child becomes visible. If
    /// the effect has no child yet, it is still loading, so OnEffectLoadEnd is registered for its
    /// LoadEnd event. Otherwise the child already exists and the handler is called at once.
    /// </summary>
    public override void Init()
    {
        base.Init();
        W_itemPrefab = RootView.ViewInfo.TransfDic["Item"];

        // F_fail must already be set here, which is why Awake has to run before Init.
        InspectorPlayUIEffect playEffectFailHelp = F_fail.Find("title/failEffect/GameOver_Defeat").GetComponent<InspectorPlayUIEffect>();
        if (playEffectFailHelp.transform.childCount == 0)
            playEffectFailHelp.AddEvent(InspectorPlayUIEffect.eEventName.LoadEnd, OnEffectLoadEnd, false, false);
        else
            OnEffectLoadEnd(playEffectFailHelp);
    }

    //initialize
    protected override void Awake()
    {
        // Caches the widgets the other methods use, all found by path under the fail panel. The
        // Galaxy, HWSifting and arena panels, the arena-more point and the help button start
        // hidden, so only the panel LoadContent opens for the level type appears.
        base.Awake();
        F_fail = transform.Find("fail");
        F_subhead = Utils.FindObj<FUILabel>(transform, "fail/subhead");
        F_failReason = Utils.FindObj<FUILabel>(transform, "fail/failReason");
        F_btns = Utils.FindObj<UITable>(transform, "fail/btns");
        F_info = Utils.FindObj<FUILabel>(transform, "fail/info");
        F_HelpBtn = Utils.FindObj<FUIButton>(transform, "fail/HelpBtn");
        // mHelpTex and m_bgBtn are two components on the same "fail/bg" object.
        mHelpTex = Utils.FindObj<FUITexture>(transform, "fail/bg");
        m_bgBtn = transform.Find("fail/bg").GetComponent<FUIButton>();
        mArenaMorePoint = transform.Find("fail/ArenaMorePoint").gameObject;
        mArenaMoreAward = transform.Find("fail/arenaMore").gameObject;

        mArena = Utils.FindObj<Transform>(transform, "fail/Arena");
        mArtifact = Utils.FindObj<Transform>(transform, "fail/Artifact");
        // Artifact, fighter exam and em levels write their missed-condition hint into this label.
        mArtifactWinCon = Utils.FindObj<FUILabel>(mArtifact, "WinCondition");

        mGalaxyPanel = F_fail.Find("GalaxyPanel");
        mGalaxyScore = find<FUILabel>(mGalaxyPanel, "Score");
        mGalaxyAwardProp = find<UITable>(mGalaxyPanel, "Awards/Table");
        mGalaxyPanel.gameObject.SetActive(false);

        // Awake does not hide this panel here. Both GalaxyRTPVP and the summit PVP levels show it
        // and reuse its labels.
        W_GalaxyRTPVP = F_fail.Find("GalaxyRTPVP");
        mRTPVPGradeIcon = find<FUITexture>(W_GalaxyRTPVP, "Grade");
        mRTPVPGradeName = find<FUILabel>(W_GalaxyRTPVP, "Grade/Name");
        mRTPVPAwardProp = find<UITable>(W_GalaxyRTPVP, "Awards/Table");
        mRTPVPIntegral = find<FUILabel>(W_GalaxyRTPVP, "Integral");
        mGalaxyRTPVPScore = find<FUILabel>(W_GalaxyRTPVP, "Score");

        mHWSiftingPanel = F_fail.Find("HWSiftingPanel");
        mHWSiftingWinScore = find<FUILabel>(mHWSiftingPanel, "panel/winScore");
        mHWSiftingScore = find<FUILabel>(mHWSiftingPanel, "Score");
        mHWSiftingProp = find<UITable>(mHWSiftingPanel, "Awards/Table");
        mHWSiftingPanel.gameObject.SetActive(false);

        //领地战
        Gf_root = transform.Find("fail/GuildFight");
        Gf_hurt = Gf_root.Find("hurt").GetComponent<FUILabel>();
        Gf_resGrid = Gf_root.Find("resGrid").GetComponent<UIGrid>();
        Gf_itemGrid = Gf_root.Find("itemGrid").GetComponent<UIGrid>();
        Gf_resItem = Gf_root.Find("resItem").gameObject;

        //帮派战
        mTeamServerWarPanel = F_fail.Find("TeamServerWarPanel").gameObject;
        mTeamServerWarScore = mTeamServerWarPanel.transform.Find("Score").GetComponent<FUILabel>();

        //羁绊之路
        FetterRoadPanel = F_fail.Find("FetterRoadPanel").gameObject;
        FetterRoadLab = FetterRoadPanel.transform.Find("Label").GetComponent<FUILabel>();
        FetterRoadLabItem = FetterRoadPanel.transform.Find("LabItem").gameObject;

        mMissYarn = F_fail.Find("MissYarn").gameObject;
        mArena.gameObject.SetActive(false);

        mArenaMorePoint.SetActive(false);
        F_HelpBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// Keeps the same position and width as SetHelpTexLarge and changes only the height, 156 here
    /// against 203 there.
    /// </summary>
    void SetHelpTexSmall()
    {

        mHelpTex.transform.localPosition = new Vector3(0f, -124f);
        mHelpTex.width = 240;
        mHelpTex.height = 156;
    }
    void SetHelpTexLarge()
    {

        mHelpTex.transform.localPosition = new Vector3(0f, -124f);
        mHelpTex.width = 240;
        mHelpTex.height = 203;
    }
    /// <summary>
    /// Runs engine-side setup that does not depend on the battle result. It empties any pending
    /// number tips, fills the help text and sends BattleUIClose.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Clearing only happens when a NumberTipsView module view exists. A null result is simply
        // skipped.
        NumberTipsView view = Facade.getModuleView<NumberTipsController, NumberTipsView>();
        if (null != view)
        {
            view.OnClearItem();
        }
        F_info.setText(Lang.get("helpInfo"));
        GlobalEvent.dispatch(eEventName.BattleUIClose);

        // When the small-assistant function is closed, the help button, the clickable background
        // and the info text are all hidden. Because of that, GuideDoSomething later finds m_bgBtn
        // inactive and sends no guide event.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SmallAssistant))//小助手功能开启
        {
            F_HelpBtn.gameObject.SetActive(false);
            m_bgBtn.gameObject.SetActive(false);
            F_info.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Receives the InspectorPlayUIEffect as its first argument, both from the LoadEnd event and
    /// from the direct call in Init, and activates that effect's first child.
    /// </summary>
    void OnEffectLoadEnd(params object[] args)
    {
        ((args[0] as InspectorPlayUIEffect).transform.GetChild(0).gameObject).SetActive(true);
    }

    /// <summary>
    /// Fills the screen for one defeat. A null result is logged and the method returns before any
    /// field, callback or panel is touched. Otherwise it sets the shared fields, wires the
    /// background help click and the fail reason, then builds the panel and buttons before
    /// notifying the guide.
    /// </summary>
    public void ShowView(GameOverData gameOver)
    {
        if (gameOver == null)
        {
            Log.error("结算失败");
            return;
        }

        OverData = gameOver;
        // LoadContent, BtnController and GuideDoSomething all read LevelDB, so it has to be set
        // before the calls below.
        LevelDB = BattleSceneManager.inst.LevelDB;

        m_bgBtn.OnClickCallback = OnHelp;
        // The fail reason text comes from JiBanCopyContorller for every level type, not only for
        // the types with a result panel.
        F_failReason.setText(Facade.getModule<JiBanCopyContorller>().GetBattleFailReason());

        LoadContent();
        // Runs last, after LoadContent and BtnController have set which objects are active.
        GuideDoSomething();
    }

    /// <summary>
    /// Sends LevelFaillForGuide with the level id only when the background help button is visible.
    /// It must be active itself and also active in the hierarchy, so a hidden parent stops the
    /// event as well.
    /// </summary>
    void GuideDoSomething()
    {
        if (m_bgBtn.gameObject.activeSelf && m_bgBtn.gameObject.activeInHierarchy)
        {
            //通知一下引导类，这里开启关闭引导按钮
            GlobalEvent.dispatch(eEventName.LevelFaillForGuide, LevelDB.id);
        }
    }

    /// <summary>
    /// Shows the panel of the level type with its result and awards (crediting them once), or the
    /// condition hint for artifact, fighter exam and em levels, then lays out the buttons.
    /// </summary>
    void LoadContent()
    {
        // Each branch opens its own panel. Several branches reuse a shared panel: the summit types
        // use the GalaxyRTPVP panel, ServerWar uses the guild fight root, and SpaceTimeBattle2
        // uses the team server war panel.
        Def.eSceneType type = LevelDB.type;
        // Stays true for every listed type. Only a type with no branch clears it, and that gives
        // the taller help picture.
        bool hasPanel = true;
        if (type == Def.eSceneType.PVP)
            mArena.gameObject.SetActive(true);
        else if (type == Def.eSceneType.ArenaMore)
        {
            mArenaMorePoint.SetActive(true);
            ShowAward();
        }
        else if (type == Def.eSceneType.Galaxy)
        {
            mGalaxyPanel.gameObject.SetActive(true);
            // The score is the win count against the rest of three games. For example, WinNum 1
            // shows "1:2".
            mGalaxyScore.setText(Lang.get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
            ShowGalaxyPropAward();
        }
        else if (type == Def.eSceneType.GalaxyRTPVP)
        {
            W_GalaxyRTPVP.gameObject.SetActive(true);
            // The grade comes from the integral after the match, not the one the player had before
            // it.
            GalaxyRTPVPGradeConfig grade = GalaxyRTPVPModel.Inst.GetGradeByIntegral(OverData.Integral);
            mRTPVPGradeIcon.load(grade.icon);
            mRTPVPGradeName.setText(grade.name);
            // The loss shows as a signed change, for example 1150 after 1200 gives "-50".
            mRTPVPIntegral.setText(Lang.get("galaxyRTPVP_game_win", (OverData.Integral - GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral).ToString()));
            // Unlike the other panels, this score comes from the model's current player and
            // opponent win counts, not from OverData.
            mGalaxyRTPVPScore.setText(Lang.get("galaxyOverWinNum", (GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum + ":" + GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum)));
            ShowGalaxyRTPVPPropAward();
        }
        else if (type == Def.eSceneType.SummitPVPNetMult || type == Def.eSceneType.SummitPVPNetSolo)
        {
            // Summit PVP hides the grade icon and blanks the integral. It shows wins against
            // defeats from OverData and lists the awards through SetPorpAwards.
            W_GalaxyRTPVP.gameObject.SetActive(true);
            mRTPVPGradeIcon.gameObject.SetActive(false);
            mRTPVPIntegral.text = "";
            mGalaxyRTPVPScore.setText(Lang.get("galaxyOverWinNum", (OverData.WinNum + ":" + OverData.DefeatNum)));
            SetPorpAwards(mRTPVPAwardProp);
        }
        else if (type == Def.eSceneType.HonourWar_Sifting)
        {
            mHWSiftingPanel.gameObject.SetActive(true);
            // The label text is built by appending the raw integral to the localized prefix.
            mHWSiftingScore.setText(Lang.get("HonourWar_getScore") + OverData.Integral);
            mHWSiftingWinScore.setText(Lang.get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
            ShowHonourWarAward();
        }
        else if (type == Def.eSceneType.GuildFight || type == Def.eSceneType.GuildDefinitely
            || type == Def.eSceneType.Relic || type == Def.eSceneType.RelicExplore)
        {
            Gf_root.gameObject.SetActive(true);
            ShowGuildFightAward();
            // Only GuildFight and GuildDefinitely show damage, each from its own model. Relic and
            // RelicExplore get an empty label.
            if (type == Def.eSceneType.GuildFight) Gf_hurt.setText(Lang.get("GuildFight_rankHurt") + GuildFightModel.inst.FightHurt);
            else if (type == Def.eSceneType.GuildDefinitely) Gf_hurt.setText(Lang.get("GuildFight_rankHurt") + GuildDefinitelyModel.inst.FightHurt);
            else Gf_hurt.text = "";
        }
        else if (type == Def.eSceneType.ServerWar)
        {
            // Shares the guild fight root and its grids, but fills them through ShowServerWarAward
            // and takes the damage from ServerWarModel.
            Gf_root.gameObject.SetActive(true);
            ShowServerWarAward();
            Gf_hurt.setText(Lang.get("GuildFight_rankHurt") + ServerWarModel.inst.tempHurt);
        }
        else if (type == Def.eSceneType.TeamServerWarGroup || type == Def.eSceneType.TeamServerWarFinal || type == Def.eSceneType.SpaceTimeBattle2)
        {
            mTeamServerWarPanel.SetActive(true);
            mTeamServerWarScore.setText(Lang.get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
            // Besides showing the score, SpaceTimeBattle2 writes the win count back into
            // SpaceTimeBattleModel. The display still assumes three games.
            if (type == Def.eSceneType.SpaceTimeBattle2) SpaceTimeBattleModel.Inst.WinNum = OverData.WinNum;
        }
        else if (type == Def.eSceneType.FetterRoad)
        {
            FetterRoadPanel.SetActive(true);
            // OverData.mPassTime is passed as the format argument of the FetterRoad_Tips48 text.
            FetterRoadLab.setText(Lang.get("FetterRoad_Tips48", OverData.mPassTime));
        }
        else if (type == Def.eSceneType.MissYarn)
            mMissYarn.SetActive(true);
        else if (type == Def.eSceneType.ARTIFACT_FIGHT || type == Def.eSceneType.FighterEx || type == Def.eSceneType.EmFuBen)
        {
            mArtifact.gameObject.SetActive(true);
            // Artifact levels build their hint from the LevelConditionConfig with the level's id.
            // The other two types build theirs from the fighter exam model or from LevelDB's em
            // pass data.
            if (type == Def.eSceneType.ARTIFACT_FIGHT) mArtifactWinCon.setText(GetArtifactFinalInfo(GameConfig.get<LevelConditionConfig>(LevelDB.id)));
            else if (type == Def.eSceneType.FighterEx) mArtifactWinCon.setText(GetFighterExFailHint());
            else mArtifactWinCon.setText(GetEmFuBenFailHint());
        }
        else hasPanel = false;
        // The help picture is shorter when a result panel shares the screen.
        if (hasPanel) SetHelpTexSmall();
        else SetHelpTexLarge();
        BtnController();
    }

    /// <summary>
    /// Same button rules as the win screen: retry only where the level allows it again (story and
    /// em levels while daily times are left), no replay for the levels that have none. Hidden
    /// buttons are destroyed so the table lays out only the rest.
    /// </summary>
    static readonly Def.eSceneType[] NoAgainTypes = {
        Def.eSceneType.QualificationUp, Def.eSceneType.PVP, Def.eSceneType.ARTIFACT_FIGHT, Def.eSceneType.ArenaMore,
        Def.eSceneType.GuardAthena, Def.eSceneType.GUIDE, Def.eSceneType.MAZE, Def.eSceneType.CLOTHTRIAL, Def.eSceneType.CLOTHFIGHT,
        Def.eSceneType.Galaxy, Def.eSceneType.GalaxyRTPVP, Def.eSceneType.SummitPVPNetSolo, Def.eSceneType.SummitPVPNetMult,
        Def.eSceneType.HonourWar_Sifting, Def.eSceneType.ThreeWorldPVP, Def.eSceneType.GodTrial, Def.eSceneType.TeamServerWarGroup,
        Def.eSceneType.TeamServerWarFinal, Def.eSceneType.ServerWar, Def.eSceneType.FighterEx, Def.eSceneType.ClimbTower,
        Def.eSceneType.SpaceTimeBattle2, Def.eSceneType.FetterRoad };

    /// <summary>
    /// Looks up the five buttons by name under F_btns. Retry is allowed unless the type is listed
    /// in NoAgainTypes, video is hidden for the types in noVideo, data is hidden only for GUIDE,
    /// and next is always shown.
    /// </summary>
    void BtnController()
    {
        Def.eSceneType type = LevelDB.type;
        FUIButton report = Utils.FindObj<FUIButton>(F_btns.transform, "report");
        FUIButton data = Utils.FindObj<FUIButton>(F_btns.transform, "data");
        FUIButton video = Utils.FindObj<FUIButton>(F_btns.transform, "video");
        FUIButton next = Utils.FindObj<FUIButton>(F_btns.transform, "next");
        FUIButton again = Utils.FindObj<FUIButton>(F_btns.transform, "again");
        // The report button's state is left to FunOpenManager for the BugReport function. Its
        // click is wired below in any case.
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.BugReport, report.gameObject);
        // Array.IndexOf returns -1 when the type is missing from the list, so canAgain is true
        // exactly for unlisted types.
        bool canAgain = Array.IndexOf(NoAgainTypes, type) < 0;
        // Outside fight tests, story and em levels replace that answer with the daily count. For
        // example, Times 3 with MaxTimes 3 gives false, so the again button is hidden.
        if ((type == Def.eSceneType.PVE || type == Def.eSceneType.EmFuBen) && !FightTestModel.IsTest)
        {
            LevelData levelData = LevelModel.inst.GetLevelDataByLevelId(LevelDB.id);
            canAgain = levelData.Times < levelData.MaxTimes;
        }
        // These types lose the video button. Any other type, even one in NoAgainTypes, keeps it.
        bool noVideo = type == Def.eSceneType.ARTIFACT_FIGHT || type == Def.eSceneType.GUIDE || type == Def.eSceneType.MAZE
            || type == Def.eSceneType.CLOTHTRIAL || type == Def.eSceneType.CLOTHFIGHT || type == Def.eSceneType.GalaxyRTPVP
            || type == Def.eSceneType.SummitPVPNetSolo || type == Def.eSceneType.SummitPVPNetMult || type == Def.eSceneType.ThreeWorldPVP;
        again.gameObject.SetActive(canAgain);
        video.gameObject.SetActive(!noVideo);
        data.gameObject.SetActive(type != Def.eSceneType.GUIDE);
        // Next stays for every type, so the table always has at least the next button and the
        // report button, as neither of them is ever destroyed here.
        next.gameObject.SetActive(true);

        report.OnClickCallback = OnReportClick;
        if (video.gameObject.activeSelf) video.OnClickCallback = OnVideo;
        else DestroyImmediate(video.gameObject);
        if (data.gameObject.activeSelf) data.OnClickCallback = OnFightData;
        else DestroyImmediate(data.gameObject);
        if (again.gameObject.activeSelf) again.OnClickCallback = OnAgain;
        else DestroyImmediate(again.gameObject);
        next.OnClickCallback = OnNext;
        // Asks the table to lay out again, this time without the destroyed buttons.
        F_btns.repositionNow = true;
    }

    /// <summary>
    /// Like OnAgain, OnNext, OnVideo and OnHelp, this forwards only when a GameOverView is open.
    /// With no such view the click does nothing.
    /// </summary>
    private void OnReportClick(GameObject go) { if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().ReportClick(); }
    private void OnAgain(GameObject go) { if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().AgainClick(); }
    private void OnNext(GameObject go)
    {
        // Sets the story manager's battle-over flag before forwarding, so the flag is set even
        // when no GameOverView is open.
        GameStoryManager.s_instance.m_BattleOver = 1;
        if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().NextClick();
    }
    /// <summary>
    /// Sends FightDataView through the global event hub instead of going to the GameOverView.
    /// </summary>
    private void OnFightData(GameObject go) { GlobalEvent.dispatch(eEventName.FightDataView); }
    private void OnVideo(GameObject go)
    {
        // Turns off the background help button before forwarding to the video action, so the help
        // click is no longer available.
        m_bgBtn.isEnabled = false;
        if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().VideoClick();
    }

    private void OnHelp(GameObject go)
    {
        if (BaseView.getView<GameOverView>())
        {
            BaseView.getView<GameOverView>().HelpClick();
        }
    }

    /// <summary>
    /// Arena-more awards. Each item in OverData.ItemDic is added to the bag and shown. Then
    /// diamonds, arena-more coins and money are each credited and shown only when their amount is
    /// above zero.
    /// </summary>
    void ShowAward()
    {
        mArenaMoreAward.SetActive(true);
        var awards = mArenaMoreAward.transform.Find("award/grid").GetComponent<UIGrid>();
        // An empty ItemDic adds no item widgets, but the resource checks below still run.
        foreach (var pair in OverData.ItemDic)
        {
            ItemData tmpItem = pair.Value;
            // 加到背包里
            BagModel.inst.AddItem(tmpItem.sid, tmpItem.count);
            // The callback marks the grid for reposition once the widget has loaded, in case the
            // widget finishes after the immediate reposition at the end.
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Scroll = true, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                (GameObject go) => { awards.repositionNow = true; });
        }

        if (OverData.m_rmb > 0)
        {
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, OverData.m_rmb);
            CommonItem rmb = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            rmb.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, OverData.m_rmb, true, 1) { C_IsClick = true },
                (GameObject go) => { awards.repositionNow = true; });
        }
        if (OverData.m_arena_some_money > 0)
        {
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, OverData.m_arena_some_money);
            CommonItem rmb = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            rmb.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.CoinArenaMore, OverData.m_arena_some_money, true, 1) { C_IsClick = true },
                (GameObject go) => { awards.repositionNow = true; });
        }
        // Role.money is a string. It is parsed once for this check and again for crediting, and
        // anything StrToInt turns into 0 or less is skipped.
        if (Utils.StrToInt(OverData.Role.money) > 0)
        {
            int mmammy = Utils.StrToInt(OverData.Role.money);
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, mmammy);
            CommonItem money = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            money.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, mmammy, true, 1) { C_IsClick = true },
                (GameObject go) => { awards.repositionNow = true; });
        }

        awards.Reposition();        // 立刻刷新
    }

    /// <summary>
    /// Galaxy awards, in the same order as ShowAward: items, diamonds, money and then galaxy coins.
    /// Here each widget is created before its amount is credited, and every widget is drawn at 0.8
    /// scale.
    /// </summary>
    void ShowGalaxyPropAward()
    {
        foreach (var pair in OverData.ItemDic)
        {
            ItemData tmpItem = pair.Value;
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mGalaxyAwardProp.transform);
            item.InitCommonItem(CommonItemType.ITEM,
                new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Size = 0.8f, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                (GameObject go) => mGalaxyAwardProp.repositionNow = true);
            // The item is credited after its widget is set up. Each dictionary entry is credited
            // once for each call of this method.
            BagModel.inst.AddItem(tmpItem.sid, tmpItem.count);
        }
        if (OverData.m_rmb > 0)
        {
            CommonItem rmb = GetWidgets<CommonItem>(W_itemPrefab, mGalaxyAwardProp.transform);
            rmb.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, OverData.m_rmb, true, 1) { C_IsClick = true, C_Size = 0.8f },
                (GameObject go) => mGalaxyAwardProp.repositionNow = true);
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, OverData.m_rmb);
        }
        if (Utils.StrToInt(OverData.Role.money) > 0)
        {
            CommonItem money = GetWidgets<CommonItem>(W_itemPrefab, mGalaxyAwardProp.transform);
            money.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, Utils.StrToInt(OverData.Role.money), true, 1) { C_IsClick = true, C_Size = 0.8f },
               (GameObject go) => mGalaxyAwardProp.repositionNow = true);
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, Utils.StrToInt(OverData.Role.money));
        }
        // Galaxy coins are credited only when the amount is positive.
        if (OverData.m_galaxy_money > 0)
        {
            CommonItem dog = GetWidgets<CommonItem>(W_itemPrefab, mGalaxyAwardProp.transform);
            dog.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.GalaxyCoin, OverData.m_galaxy_money, true, 1) { C_IsClick = true, C_Size = 0.8f },
              (GameObject go) => mGalaxyAwardProp.repositionNow = true);
            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.GalaxyCoin, OverData.m_galaxy_money);
        }
        // Sets repositionNow so the table lays out on its next update, instead of calling
        // Reposition right away as ShowAward does.
        mGalaxyAwardProp.repositionNow = true;
    }

    /// <summary>
    /// Works through OverData.Awards, not ItemDic. Item awards get an item widget, role awards are
    /// skipped, and every other goods type is drawn by ItemUtils.LoadAwardItem. Each shown award is
    /// credited through ItemUtils.AddAward.
    /// </summary>
    void ShowGalaxyRTPVPPropAward()
    {
        for (int i = 0; i < OverData.Awards.Count; i++)
        {
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item)
            {
                ItemData tmpItem = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mRTPVPAwardProp.transform);
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Size = 0.8f, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                    (GameObject go, CommonInfo info) => mRTPVPAwardProp.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.role)
            {
                // A role award is neither shown nor credited here.
                continue;
            }
            else
            {
                // Resource and other non-item awards go through the same widget template, and
                // ItemUtils picks how to draw them from the award itself.
                var widget = GetWidgets<CommonItem>(W_itemPrefab, mRTPVPAwardProp.transform);
                ItemUtils.LoadAwardItem(widget, OverData.Awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.8f }, (GameObject go, CommonInfo info) => mRTPVPAwardProp.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
        }
        mRTPVPAwardProp.repositionNow = true;
    }

    /// <summary>
    /// Same loop as ShowGalaxyRTPVPPropAward but with the target table passed in. The summit PVP
    /// levels call it with the RTPVP award table.
    /// </summary>
    void SetPorpAwards(UITable table)
    {
        for (int i = 0; i < OverData.Awards.Count; i++)
        {
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item)
            {
                ItemData tmpItem = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, table.transform);
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Size = 0.8f, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                    (GameObject go, CommonInfo info) => table.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.role)
            {
                continue;
            }
            else
            {
                var widget = GetWidgets<CommonItem>(W_itemPrefab, table.transform);
                ItemUtils.LoadAwardItem(widget, OverData.Awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.8f }, (GameObject go, CommonInfo info) => table.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
        }
        table.repositionNow = true;
    }

    /// <summary>
    /// Guild fight and relic awards. Items go to the item grid through ItemUtils.AddAward.
    /// Diamonds, guild coins, money and relic resources are credited with AddMoneyByType and shown
    /// as "+count" rows cloned from Gf_resItem.
    /// </summary>
    void ShowGuildFightAward()
    {

        for (int i = 0; i < OverData.Awards.Count; i++)
        {
            var count = OverData.Awards[i].mCount;
            var type = OverData.Awards[i].mGoodsType;

            // Goods types with no case here, role among them, are neither shown nor credited.
            switch (type)
            {
                //物品
                case Def.GoodsResType.item:
                    ItemData tmpItem = OverData.Awards[i].mItemData;
                    CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, Gf_itemGrid.transform);
                    item.InitCommonItem(CommonItemType.ITEM,
                        new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Scroll = true, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                        (GameObject go, CommonInfo info) => { Gf_itemGrid.Reposition(); });
                    ItemUtils.AddAward(OverData.Awards[i]);
                    break;
                //钻石跟军团福利和神器
                case Def.GoodsResType.rmb:
                // The resource types share one body that uses the award's own type, both to credit
                // the amount and to pick the icon.
                case Def.GoodsResType.coinSociaty:
                case Def.GoodsResType.money:
                case Def.GoodsResType.Relic:
                    UserInfoModel.inst.AddMoneyByType(type, count);
                    // Each resource gets its own clone under Gf_resGrid. The template stays
                    // hidden, and only the clone is activated.
                    GameObject resGo = NGUITools.AddChild(Gf_resGrid.gameObject, Gf_resItem);
                    resGo.SetActive(true);

                    resGo.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(type, ""));
                    // Shows the raw award count with a plus sign. For example, a count of 200
                    // reads "+200".
                    resGo.transform.Find("count").GetComponent<FUILabel>().setText("+" + count);
                    break;
            }
        }
    }

    /// <summary>
    /// Server war awards use the same two grids as the guild fight. Items go through
    /// ItemUtils.AddAward. Diamonds, guild coins and money are each credited and shown as "+count"
    /// rows. Role awards and any other type, relic included, are ignored.
    /// </summary>
    void ShowServerWarAward()
    {

        for (int i = 0; i < OverData.Awards.Count; i++)
        {
            var count = OverData.Awards[i].mCount;
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item)
            {
                ItemData tmpItem = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, Gf_itemGrid.transform);
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Scroll = true, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                    (GameObject go, CommonInfo info) => { Gf_itemGrid.Reposition(); });
                ItemUtils.AddAward(OverData.Awards[i]);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.role)
            {
                // Role awards are skipped before any resource check.
                continue;
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.rmb)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, count);
                GameObject go = NGUITools.AddChild(Gf_resGrid.gameObject, Gf_resItem);
                go.SetActive(true);
                go.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.rmb, ""));
                go.transform.Find("count").GetComponent<FUILabel>().setText("+" + count);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.coinSociaty)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinSociaty, count);
                GameObject go = NGUITools.AddChild(Gf_resGrid.gameObject, Gf_resItem);
                go.SetActive(true);
                go.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.coinSociaty, ""));
                go.transform.Find("count").GetComponent<FUILabel>().setText("+" + count);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.money)
            {
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, count);
                GameObject go = NGUITools.AddChild(Gf_resGrid.gameObject, Gf_resItem);
                go.SetActive(true);
                go.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.money, ""));
                go.transform.Find("count").GetComponent<FUILabel>().setText("+" + count);
            }
        }
    }
    /// <summary>
    /// Same loop as ShowGalaxyRTPVPPropAward but fills the HWSifting award table.
    /// </summary>
    void ShowHonourWarAward()
    {
        for (int i = 0; i < OverData.Awards.Count; i++)
        {
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item)
            {
                ItemData tmpItem = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mHWSiftingProp.transform);
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(tmpItem.baseData, tmpItem.count, "") { C_IsClick = true, C_Size = 0.8f, I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(tmpItem.sid) },
                    (GameObject go, CommonInfo info) => mHWSiftingProp.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
            else if (OverData.Awards[i].mGoodsType == Def.GoodsResType.role)
            {
                continue;
            }
            else
            {
                var widget = GetWidgets<CommonItem>(W_itemPrefab, mHWSiftingProp.transform);
                ItemUtils.LoadAwardItem(widget, OverData.Awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.8f }, (GameObject go, CommonInfo info) => mHWSiftingProp.repositionNow = true);
                ItemUtils.AddAward(OverData.Awards[i]);
            }
        }
        mHWSiftingProp.repositionNow = true;
    }

    /// <summary>
    /// Builds the artifact fail hint from showInFailType. Element 0 is the win type, element 1 is
    /// the condition data, and the optional element 2 is a target role sid. A null or empty array
    /// returns an empty string, and any win type without a case also returns an empty string.
    /// </summary>
    string GetArtifactFinalInfo(LevelConditionConfig levelConditionConfig)
    {
        if (levelConditionConfig.showInFailType == null || levelConditionConfig.showInFailType.Length == 0)
        {
            return "";
        }
        // StringKit.toInt turns the first element into the number that is cast to
        // Def.ArtifactWinType.
        Def.ArtifactWinType type = (Def.ArtifactWinType)StringKit.toInt(levelConditionConfig.showInFailType[0]);
        LevelConfig lconfig = GameConfig.get<LevelConfig>(levelConditionConfig.levelId);

        BattleSystem.BattleSceneConfig batSceneConfig = BattleSceneManager.inst.Scene != null ? BattleSceneManager.inst.Scene.DB : null;
        // Only TargetRoleHpRate reads this. A two-element array leaves it empty.
        string targetId = levelConditionConfig.showInFailType.Length > 2 ? levelConditionConfig.showInFailType[2] : "";
        // Read for every win type, so a non-empty array needs at least two elements.
        string winConData = levelConditionConfig.showInFailType[1];
        string FinalInfo = "";
        switch (type)
        {
            // Shows the battle time truncated to whole seconds, so 37.8 shows as "37". When the
            // scene or its script is missing it shows 0.
            case Def.ArtifactWinType.AliveSecond:
                {
                    double ft = 0;
                    if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
                        ft = BattleSceneManager.inst.Scene.Time;
                    FinalInfo = Lang.get("Artifact_AliveTime", ((int)ft).ToString());
                    break;
                }

            // The count, skill and use types show the configured condition value, not what the
            // player achieved.
            case Def.ArtifactWinType.BatterCount:
                FinalInfo = Lang.get("Artifact_AttackCount", winConData);
                break;

            case Def.ArtifactWinType.DeadNumber:
                {
                    // Dead count is the number of team slots minus the living non-summoned roles.
                    // For example, 5 slots with 3 living roles gives 2. It stays 0 when there is
                    // no scene.
                    int deadNumber = 0;
                    if (BattleSceneManager.inst.Scene != null)
                    {
                        int deat = 0;
                        foreach (BattleSystem.BattleRole role in BattleSceneManager.inst.Scene.RolesDic[(int)BattleSystem.BattleDef.eTeam.MyTeam].Values)
                        {
                            if (!(role is BattleSystem.BattleSummonedRole) && !role.IsDeath)
                                deat++;
                        }

                        // Slot count comes from MyRoles, but the living count comes from RolesDic.
                        // The two are different collections.
                        deadNumber = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length - deat;
                    }
                    FinalInfo = Lang.get("Artifact_DeadNumber", deadNumber.ToString());
                }
                break;

            case Def.ArtifactWinType.NotUsedKillSkill:
                FinalInfo = Lang.get("Artifact_NotUsedKillSkill", winConData);
                break;

            case Def.ArtifactWinType.NotUsedSuperSkill:
                FinalInfo = Lang.get("Artifact_NotUsedSuperSkill", winConData);
                break;

            case Def.ArtifactWinType.PassTime:
                {
                    double st = 0;
                    if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
                        st = BattleSceneManager.inst.Scene.Time;
                    FinalInfo = Lang.get("Artifact_PassTime", ((int)st).ToString());
                    break;
                }
            case Def.ArtifactWinType.RoleHpRate:
                {
                    // Sums HP and max HP over every team slot to get one percentage for the whole
                    // team. It stays 0 when there is no scene.
                    float hpRoleRate = 0;
                    if (BattleSceneManager.inst.Scene != null)
                    {
                        long hpMaxNum = 0;
                        long hpNum = 0;
                        for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                        {
                            hpMaxNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.MaxHP];
                            hpNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP];

                        }
                        // Long integer division truncates before the value becomes a float. For
                        // example, 455 HP of 1000 gives 45500 / 1000 = 45.
                        hpRoleRate = (hpNum * 100) / hpMaxNum;
                    }
                    FinalInfo = Lang.get("Artifact_AliveRoleHpRate", hpRoleRate.ToString("0") + "%");
                    break;
                }
            case Def.ArtifactWinType.RoleNotDeath:
                {
                    // Looks up the config role named by the condition data and shows its name.
                    RoleConfig role = GameConfig.get<RoleConfig>(winConData);
                    FinalInfo = Lang.get("Artifact_NPCDead", role.name);
                    break;
                }

            case Def.ArtifactWinType.SurviveRole:
                // Counts team slots whose role still has HP above zero. Unlike the dead count,
                // this reads HP directly and ignores the death flag.
                int rolenumber = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                    {
                        if (BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] > 0)
                        {
                            rolenumber++;
                        }
                    }
                }
                FinalInfo = Lang.get("Artifact_AliveRoleNum", rolenumber.ToString());
                break;
            case Def.ArtifactWinType.TargetRoleHpRate:
                // The target role's name comes from config by the sid in element 2.
                RoleConfig targetRole = GameConfig.get<RoleConfig>(targetId);
                float roleRate = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                    {
                        // Matches on the role data's sid. The loop does not stop, so if several
                        // slots match, the last one sets the rate.
                        if (BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data.Sid == targetId)
                        {
                            long hpMaxNum = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.MaxHP];
                            long hpNum = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP];
                            // Float division gives a fraction, so 300 HP of 600 gives 0.5.
                            roleRate = (float)hpNum / hpMaxNum;
                        }
                    }
                }
                // The fraction is scaled and concatenated without rounding, so 0.5 shows "50%". A
                // role that is never found shows "0%".
                FinalInfo = Lang.get("Attifact_RoleHpRate", targetRole.name, roleRate * 100 + "%");
                break;

            case Def.ArtifactWinType.UseKillSkillCount:
                FinalInfo = Lang.get("Artifact_UseKillSkillCount", winConData);
                break;

            case Def.ArtifactWinType.UseSuperSkillCount:
                FinalInfo = Lang.get("Artifact_UseSuperSkillCount", winConData);
                break;
        }
        return FinalInfo;
    }

    /// <summary>
    /// Builds the fighter exam hint from the current exam level's condition type and conData. It
    /// returns an empty string when the level has no config, and also for any condition type
    /// without a case.
    /// </summary>
    string GetFighterExFailHint()
    {
        string reasonStr = string.Empty;
        // GetCurrentLevel is dereferenced straight away, so it must return a level here.
        FeLevelData levelData = FighterExamModel.inst.GetCurrentLevel();
        FighterExamLevelConfig levelConfig = levelData.baseData;
        if (levelConfig == null)
            return reasonStr;

        // conType is cast to FighterExType, so its number has to match one of the enum values for
        // a hint to appear.
        switch ((FighterExType)levelConfig.conType)
        {
            case FighterExType.type1:
                // Same team-wide HP percentage as the artifact RoleHpRate case, with truncated
                // long division.
                float hpRoleRate = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    long hpMaxNum = 0;
                    long hpNum = 0;
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                    {
                        hpMaxNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.MaxHP];
                        hpNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP];

                    }
                    hpRoleRate = (hpNum * 100) / hpMaxNum;
                }
                reasonStr = reasonStr = Lang.get("Artifact_AliveRoleHpRate", hpRoleRate.ToString("0") + "%");
                break;

            // Types 2, 8 and 9 show the generic fail hint when the whole team is down. Otherwise
            // they show the configured count.
            case FighterExType.type2:
                if (IsAllRoleDead())
                    reasonStr = Lang.get("fighterExam_fail_hint");
                else
                    reasonStr = Lang.get("Artifact_AttackCount", levelConfig.conData.ToString());
                break;

            case FighterExType.type3:
                double ft = 0;
                if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
                    ft = BattleSceneManager.inst.Scene.Time;
                reasonStr = Lang.get("Artifact_PassTime", ((int)ft).ToString());
                break;

            // Types 4 and 5 always show the generic hint, whatever the team state.
            case FighterExType.type4:
                reasonStr = Lang.get("fighterExam_fail_hint");
                break;

            case FighterExType.type5:
                reasonStr = Lang.get("fighterExam_fail_hint");
                break;

            case FighterExType.type6:
                // conData is turned into a string and used as the sid of the role whose name is
                // shown.
                RoleConfig killRole = GameConfig.get<RoleConfig>(levelConfig.conData.ToString());
                reasonStr = Lang.get("Artifact_NPCDead", killRole.name);
                break;

            case FighterExType.type7:
                // Same dead count as the artifact DeadNumber case: team slots minus living
                // non-summoned roles.
                int deadNumber = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    int deat = 0;
                    foreach (BattleSystem.BattleRole role in BattleSceneManager.inst.Scene.RolesDic[(int)BattleSystem.BattleDef.eTeam.MyTeam].Values)
                    {
                        if (!(role is BattleSystem.BattleSummonedRole) && !role.IsDeath)
                            deat++;
                    }

                    deadNumber = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length - deat;
                }
                reasonStr = Lang.get("Artifact_DeadNumber", deadNumber.ToString());
                break;

            case FighterExType.type8:
                if (IsAllRoleDead())
                    reasonStr = Lang.get("fighterExam_fail_hint");
                else
                    reasonStr = Lang.get("Artifact_UseKillSkillCount", levelConfig.conData.ToString());
                break;

            case FighterExType.type9:
                if (IsAllRoleDead())
                    reasonStr = Lang.get("fighterExam_fail_hint");
                else
                    reasonStr = Lang.get("Artifact_UseSuperSkillCount", levelConfig.conData.ToString());
                break;
        }
        return reasonStr;
    }

    /// <summary>
    /// Builds the em hint from the first entry of LevelDB.emPassType. The first entry of
    /// emLimitData is the condition value or role sid. Many types show emFuBen_tips_32 when the
    /// whole team is down, and a type without a case returns an empty string.
    /// </summary>
    string GetEmFuBenFailHint()
    {
        string reasonStr = string.Empty;
        // Both arrays are indexed at 0 without a length check, so an em level must have at least
        // one pass type and, for the types that read it, at least one limit value.
        switch (LevelDB.emPassType[0])
        {
            case LevelPassType.Type1:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("emFuBen_tips_33", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type2:
                // Same team-wide HP percentage as the other hint builders.
                float hpRoleRate = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    long hpMaxNum = 0;
                    long hpNum = 0;
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                    {
                        hpMaxNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.MaxHP];
                        hpNum += BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP];

                    }
                    hpRoleRate = (hpNum * 100) / hpMaxNum;
                }
                reasonStr = reasonStr = Lang.get("Artifact_AliveRoleHpRate", hpRoleRate.ToString("0") + "%");
                break;

            // Types 3, 4, 13, 14, 17, 19 to 23 and 25 always give the generic emFuBen_tips_32
            // hint.
            case LevelPassType.Type3:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            case LevelPassType.Type4:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            case LevelPassType.Type5:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("Artifact_AttackCount", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type6:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    double ft = 0;
                    if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
                        ft = BattleSceneManager.inst.Scene.Time;
                    reasonStr = Lang.get("Artifact_PassTime", ((int)ft).ToString());
                }
                break;

            case LevelPassType.Type7:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("Artifact_NotUsedKillSkill", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type8:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("Artifact_NotUsedSuperSkill", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type9:
                // The limit value is used as a role sid, and that role's config name fills the NPC
                // hint.
                RoleConfig killRole = GameConfig.get<RoleConfig>(LevelDB.emLimitData[0].ToString());
                reasonStr = Lang.get("Artifact_NPCDead", killRole.name);
                break;

            case LevelPassType.Type10:
                int deadNumber = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    int deat = 0;
                    foreach (BattleSystem.BattleRole role in BattleSceneManager.inst.Scene.RolesDic[(int)BattleSystem.BattleDef.eTeam.MyTeam].Values)
                    {
                        if (!(role is BattleSystem.BattleSummonedRole) && !role.IsDeath)
                            deat++;
                    }

                    deadNumber = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length - deat;
                }
                reasonStr = Lang.get("Artifact_DeadNumber", deadNumber.ToString());
                break;

            case LevelPassType.Type11:
                // The limit value is read as the sid of the role whose HP percentage is shown.
                string roleSid = LevelDB.emLimitData[0].ToString();
                RoleConfig targetRole = GameConfig.get<RoleConfig>(roleSid);

                float roleRate = 0;
                if (BattleSceneManager.inst.Scene != null)
                {
                    long hpMaxNum = 0;
                    long hpNum = 0;
                    for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length; i++)
                    {
                        // Matches on the slot's own Sid, not the role data's sid used by the
                        // artifact TargetRoleHpRate case, and stops at the first match.
                        if (BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Sid == roleSid)
                        {
                            hpMaxNum = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.MaxHP];
                            hpNum = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0][i].Role.Data[BattleSystem.BattleRoleDef.eRoleProp.HP];
                            break;
                        }
                    }
                    // When the role is not found, or its max HP is 0, the rate stays 0. Otherwise
                    // long division truncates it, so 455 of 1000 gives 45.
                    if (hpMaxNum != 0)
                        roleRate = (hpNum * 100) / hpMaxNum;
                }

                reasonStr = Lang.get("emFuBen_tips_34", targetRole.name, roleRate.ToString("0"));
                break;

            case LevelPassType.Type12:
                // Shows the elapsed battle time in whole seconds, or 0 without a scene or script.
                double ft2 = 0;
                if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
                    ft2 = BattleSceneManager.inst.Scene.Time;
                reasonStr = Lang.get("Artifact_AliveTime", ((int)ft2).ToString());
                break;

            case LevelPassType.Type13:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            case LevelPassType.Type14:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            case LevelPassType.Type15:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("Artifact_UseSuperSkillCount", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type16:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("Artifact_UseKillSkillCount", LevelDB.emLimitData[0].ToString());
                }
                break;

            case LevelPassType.Type17:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            case LevelPassType.Type18:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("emFuBen_tips_35", LevelDB.emLimitData[0].ToString());
                }
                break;

            // These five types share the generic hint through fall-through.
            case LevelPassType.Type19:
            case LevelPassType.Type20:
            case LevelPassType.Type21:
            case LevelPassType.Type22:
            case LevelPassType.Type23:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;

            // When some role survives, it shows emFuBen_tips_36, which takes no arguments.
            case LevelPassType.Type24:
                if (IsAllRoleDead())
                {
                    reasonStr = Lang.get("emFuBen_tips_32");
                }
                else
                {
                    reasonStr = Lang.get("emFuBen_tips_36");
                }
                break;

            case LevelPassType.Type25:
                reasonStr = Lang.get("emFuBen_tips_32");
                break;
        }
        return reasonStr;
    }

    /// <summary>
    /// Reports whether every team slot is dead, meaning no non-summoned role in the team's RolesDic
    /// is alive. Summoned roles never count as living, so a surviving summon does not change the
    /// result.
    /// </summary>
    bool IsAllRoleDead()
    {
        int deadNumber = 0;
        int myTeamCount = 0;
        if (BattleSceneManager.inst.Scene != null)
        {
            int deat = 0;
            // Taken from the first MyRoles entry for the team. The hint builders use this same
            // collection for their slot counts.
            myTeamCount = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length;
            foreach (BattleSystem.BattleRole role in BattleSceneManager.inst.Scene.RolesDic[(int)BattleSystem.BattleDef.eTeam.MyTeam].Values)
            {
                if (!(role is BattleSystem.BattleSummonedRole) && !role.IsDeath)
                    deat++;
            }

            // Example: 4 slots with 0 living roles gives 4 dead, which equals the team count, so
            // the result is true. With 1 living role, 3 is not 4, so it is false.
            deadNumber = BattleSceneManager.inst.Scene.MyRoles[(int)BattleSystem.BattleDef.eTeam.MyTeam][0].Length - deat;
        }
        // When there is no scene, both counts stay 0, so the method returns true and the callers
        // show their whole-team-down hint.
        return myTeamCount.Equals(deadNumber);
    }
}
#endregion
