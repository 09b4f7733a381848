/*
 * Builds the victory side of the battle-settlement screen and credits the fight's rewards to the
 * client-side models. Init caches the prefab's child transforms and widgets and hides several
 * optional panels, and Start clears damage numbers and fades out the battle HUD. The public
 * ShowView(GameOverData) stores the result and the current LevelConfig. The private ShowView then
 * branches on the scene type to choose the visible panels, credit rewards through AddAwardProp or
 * a type-specific path, fill award cells, hero models and star rows, and set up the buttons
 * through BtnController, whose handlers forward to GameOverView. OverData, LevelDB and mAddExp are
 * shared by these helpers, so AddAwardProp has to run before ShowAwardData reads the exp gain. The
 * temporary render texture taken in ShowRole is released in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every result panel lives under the "win" child. Init switches several optional panels off. The
/// guild-fight, MissYarn, qualification, team-war and FetterRoad roots are only ever switched on in
/// this class, so their starting state comes from the prefab.
/// </summary>
public class GameWinView : BaseViewWidgets
{
    Transform W_title;
    FUILabel W_subhead;
    Transform W_stars;
    Transform W_heroPanel;
    FUILabel W_heroMaxExp;
    Transform W_infoPanel;
    Transform W_SumHurt;
    Transform W_win;
    Transform W_itemPrefab;
    Transform W_infos;
    Transform W_btnsPanel;
    Transform W_starCon;
    Transform W_arenaPoint;
    Transform W_arenaMoreInfo;
    Transform W_awards;
    Transform W_ClothTril;
    /// <summary>
    /// Result passed to ShowView. Every display and crediting helper reads it, and ShowAwardData
    /// and ShowRole also write back into it: normalised money and exp strings, and a re-sorted hero
    /// list.
    /// </summary>
    GameOverData OverData;
    /// <summary>
    /// Config of the level just fought, taken from BattleSceneManager in ShowView. Its type field
    /// is the switch for the branches in ShowView, BtnController, ModulesDo and the award helpers.
    /// </summary>
    LevelConfig LevelDB;
    Transform mArenaMorePoint;
    Transform mArenaMoreAward;

    // 星际争霸所有
    Transform mGalaxyPanel;
    Transform mGalaxyRank;
    Transform mGalaxyRankNoUp;
    FUILabel mGalaxyScore;
    UITable mGalaxyAwardProp;
    FUILabel mGalaxyOldRank;
    FUILabel mGalaxyNowRank;
    UITable mGalaxyTimeAward;

    // 诸神之战
    Transform W_GalaxyRTPVP;
    FUITexture mRTPVPGradeIcon;
    FUILabel mRTPVPGradeName;
    FUILabel mRTPVPIntegral;
    UITable mRTPVPAwardProp;
    FUILabel mRTPVPScore;

    // 刷荣耀战
    Transform mHWSiftingPanel;
    FUILabel mHWSiftingScore;
    UITable mHWSiftingAwardProp;
    FUILabel mHWSiftingWinScore;

    //公会战
    Transform Gf_root;
    FUILabel Gf_hurt;
    UIGrid Gf_resGrid;
    UIGrid Gf_itemGrid;
    GameObject Gf_resItem;

    /// <summary>
    /// Panels for the MissYarn and QualificationUp results. Their grids receive CommonItem copies
    /// of W_itemPrefab, and the qualification effect root parents the synthesis effect when a tier
    /// completes.
    /// </summary>
    GameObject mMissYarn;
    UIGrid mMissYarnGrid;
    GameObject mQualification;
    UIGrid mQualificationGrid;
    Transform mQualificationEffectRoot;

    // 跨服组队战
    GameObject mTeamServerWarPanel;
    FUILabel mTeamServerWarScore;

    // 万神远征
    Transform FR_Root;
    FUILabel FR_WinLab;
    FUILabel FR_MyTime;
    FUILabel FR_FastTime;
    public Transform FR_Stars;
    Transform FR_Awards;

    /// <summary>
    /// X offsets added to both hero info slots and model slots, indexed by role count minus one.
    /// One role shifts by 376 and five roles by 0, each extra role taking 94 off. The index must
    /// fall in 0 to 4, so ShowRole needs one to five roles.
    /// </summary>
    private float[] mPosOffset = new float[] { 376, 282, 188, 94, 0 };
    public override void Init()
    {
        base.Init();
        // Template for every CommonItem cell that GetWidgets spawns in this class. It comes from
        // the root view's transform dictionary rather than from under this widget.
        W_itemPrefab = RootView.ViewInfo.TransfDic["Item"];
        W_win = transform.Find("win");
        W_title = W_win.Find("title");
        W_stars = W_win.Find("stars");
        W_heroPanel = W_win.Find("HeroPanel");
        W_infoPanel = W_win.Find("InfoPanel");
        W_SumHurt = W_win.Find("SumHurt");
        W_arenaPoint = W_win.Find("ArenaPoint");
        W_btnsPanel = W_win.Find("BtnPanel");
        // The arenaMore group has three parts, box info, points and the award grid, and all three
        // are used only for ArenaMore scenes.
        W_arenaMoreInfo = W_win.Find("arenaMore/arenaMoreInfo");
        mArenaMorePoint = W_win.Find("arenaMore/ArenaMorePoint");
        mArenaMoreAward = W_win.Find("arenaMore/award");

        // 星际争霸
        mGalaxyPanel = W_win.Find("GalaxyPanel");
        mGalaxyRank = mGalaxyPanel.Find("Rank");
        mGalaxyRankNoUp = mGalaxyPanel.Find("RankNoUp");
        mGalaxyScore = find<FUILabel>(mGalaxyPanel, "Score");
        mGalaxyAwardProp = find<UITable>(mGalaxyPanel, "Awards/Table");
        mGalaxyOldRank = find<FUILabel>(mGalaxyPanel, "Rank/Old");
        mGalaxyNowRank = find<FUILabel>(mGalaxyPanel, "Rank/Now");
        mGalaxyTimeAward = find<UITable>(mGalaxyPanel, "TimeAward/Table");
        // Galaxy panels start hidden. ShowView shows the panel, and ShowGalaxyRankUp turns on
        // exactly one of the two rank variants.
        mGalaxyPanel.gameObject.SetActive(false);
        mGalaxyRank.gameObject.SetActive(false);
        mGalaxyRankNoUp.gameObject.SetActive(false);

        //诸神之战 星际争霸 视图结算
        W_GalaxyRTPVP = W_win.Find("GalaxyRTPVP");
        mRTPVPGradeIcon = find<FUITexture>(W_GalaxyRTPVP, "Grade");
        mRTPVPGradeName = find<FUILabel>(W_GalaxyRTPVP, "Grade/Name");
        mRTPVPAwardProp = find<UITable>(W_GalaxyRTPVP, "Awards/Table");
        mRTPVPIntegral = find<FUILabel>(W_GalaxyRTPVP, "Integral");
        mRTPVPScore = find<FUILabel>(W_GalaxyRTPVP, "Score");

        // 刷荣耀
        mHWSiftingPanel = W_win.Find("HWSiftingPanel");
        mHWSiftingScore = find<FUILabel>(mHWSiftingPanel, "Score");
        mHWSiftingAwardProp = find<UITable>(mHWSiftingPanel, "Awards/Table");
        mHWSiftingWinScore = find<FUILabel>(mHWSiftingPanel, "panel/winScore");
        mHWSiftingPanel.gameObject.SetActive(false);

        // Children of the info panel: the currency table, the star-condition row, the award table
        // and the cloth-trial hint. Only the award table starts visible; EnableInfos,
        // ShowAwardData and ShowStarCondition turn the others on per scene type.
        W_infos = W_infoPanel.Find("infos");
        W_starCon = W_infoPanel.Find("starCondition");
        W_awards = W_infoPanel.Find("awards");
        W_ClothTril = W_infoPanel.Find("ClothTril");
        // Shared max-level label over the hero texture. ShowRole turns it on as soon as any shown
        // hero is at the experience cap.
        W_heroMaxExp = find<FUILabel>(W_heroPanel, "roles/Texture/expMax");
        W_heroMaxExp.gameObject.SetActive(false);
        W_awards.gameObject.SetActive(true);
        W_infos.gameObject.SetActive(false);
        W_starCon.gameObject.SetActive(false);
        W_arenaPoint.gameObject.SetActive(false);
        W_btnsPanel.gameObject.SetActive(false);
        W_GalaxyRTPVP.gameObject.SetActive(false);

        // 公会战
        Gf_root = transform.Find("win/GuildFight");
        Gf_hurt = Gf_root.Find("hurt").GetComponent<FUILabel>();
        Gf_resGrid = Gf_root.Find("resGrid").GetComponent<UIGrid>();
        Gf_itemGrid = Gf_root.Find("itemGrid").GetComponent<UIGrid>();
        Gf_resItem = Gf_root.Find("resItem").gameObject;

        mMissYarn = W_win.Find("MissYarn").gameObject;
        mMissYarnGrid = find<UIGrid>(mMissYarn.transform, "itemGrid");

        // The qualification panel's grid lists the awards, and its effect root receives the
        // synthesis effect when the role's current tier is finished.
        mQualification = W_win.Find("QualificationUp").gameObject;
        mQualificationGrid = find<UIGrid>(mQualification.transform, "itemGrid");
        mQualificationEffectRoot = mQualification.transform.Find("effectRoot");

        //跨服组队战
        mTeamServerWarPanel = W_win.Find("TeamServerWarPanel").gameObject;
        mTeamServerWarScore = mTeamServerWarPanel.transform.Find("Score").GetComponent<FUILabel>();

        //万神远征
        FR_Root = transform.Find("win/FetterRoadPanel");
        FR_WinLab = FR_Root.Find("WinLab").GetComponent<FUILabel>();
        FR_MyTime = FR_Root.Find("MyTime").GetComponent<FUILabel>();
        FR_FastTime = FR_Root.Find("FastTime").GetComponent<FUILabel>();
        FR_Stars = FR_Root.Find("Stars");
        FR_Awards = FR_Root.Find("Awards/Grid");
    }

    /// <summary>
    /// Account exp gained in this fight. AddAwardProp or AddThreeWorldAwardProp sets it and
    /// ShowAwardData displays it; it stays 0 when neither credits any exp.
    /// </summary>
    long mAddExp = 0;
    /// <summary>
    /// Next star number to animate. LoadStars resets it to 1 and each ShowStarsAnim step advances
    /// it.
    /// </summary>
    private int mStarIndex;
    /// <summary>
    /// Level-up effect anchors, the "dz" child of each hero slot, collected by ShowRole for heroes
    /// whose computed level differs from their current one.
    /// </summary>
    List<UnityEngine.Transform> m_effectTransformParent = new List<UnityEngine.Transform>();
    /// <summary>
    /// Exp bars built by ShowRole only when it adds exp. HeroLvUpListener hooks each bar and
    /// returns at once while this is still null.
    /// </summary>
    private List<FUIProgress> progresseList;
    /// <summary>
    /// The battle HUD and the GalaxyRTPVP battle view are faded to alpha 0 rather than deactivated,
    /// and only the battle view's item table is switched off.
    /// </summary>
    protected override void Start() {
        base.Start();
        // The number-tips view may not exist; its damage numbers are cleared only when it does.
        NumberTipsView ntv = Facade.getModuleView<NumberTipsController, NumberTipsView>();
        if (null != ntv)
            ntv.OnClearItem();  // 清除掉伤害数字

        // 隐藏战斗中的东西
        BattleView _batView = BaseView.getView<BattleView>();
        if (_batView)
        {
            _batView.m_itemUITable.SetActive(false);
            _batView.GetComponent<UIPanel>().alpha = 0f;
        }

        GalaxyRTPVPBattleView _galaxyRtpvpView = BaseView.getView<GalaxyRTPVPBattleView>();
        if (_galaxyRtpvpView)
        {
            _galaxyRtpvpView.GetComponent<UIPanel>().alpha = 0f;
        }
    }

    /// <summary>
    /// Takes the texture back from the model camera, so it releases whatever ShowRole last assigned
    /// there, then lets the base class finish.
    /// </summary>
    protected override void OnDestroy()
    {
        // 状态界面被销毁时同时销毁target
        RenderTexture.ReleaseTemporary(W_heroPanel.Find("roles/modelCamera").GetComponent<Camera>().targetTexture);

        base.OnDestroy();
    }

    /// <summary>
    /// Entry point for a win. A null result is logged and ignored. Layout only proceeds when Result
    /// is 1 or the level is one of the four legion/boss types, which go through whatever the
    /// result; for any other case the data is stored and nothing is shown.
    /// </summary>
    public void ShowView(GameOverData gameOver) {
        if(gameOver == null)
        {
            Log.error("结算失败");
            return;
        }
        OverData = gameOver;
        LevelDB = BattleSceneManager.inst.LevelDB;
        Log.l("ShowView星级:", OverData.mLevelStar);
        if(OverData.Result == 1 
            || LevelDB.type == Def.eSceneType.ARMYBOSS
            || LevelDB.type == Def.eSceneType.HadesInvasion
            || LevelDB.type == Def.eSceneType.ArmyTrialLevel
            || LevelDB.type == Def.eSceneType.ArmySummonBoss){
            ShowView();
            SharePve();
            // Only PVE and EmFuBen levels go on to the store-promotion check and the level-up
            // chain after the screen is built; CheckSMStoreShow repeats the same type test.
            if (LevelDB.type == Def.eSceneType.PVE || LevelDB.type == Def.eSceneType.EmFuBen)
            {
                CheckSMStoreShow();
            }
        }
    }
    /// <summary>
    /// Asks the store model whether its promotion should open, passing true and a callback. In the
    /// callback, a rise from OldLv to Lv hides this whole view by alpha and raises the level-change
    /// event with both levels. Once that event's handler calls back, feature unlocks for this level
    /// id are checked and the settlement closes. With no level rise the callback does nothing
    /// further.
    /// </summary>
    void CheckSMStoreShow()
    {
        if (LevelDB.type == Def.eSceneType.PVE || LevelDB.type == Def.eSceneType.EmFuBen)
        {
            // 检查商店大促是否出现
            GameStoreModel.inst.CheckSMStoreIsTriggerToOpen(true, new CallBack(() =>
            {
                // 检查是否升级 
                if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
                {
                    RootView.GetComponent<UIPanel>().alpha = 0f;
                    GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv,
                        new CallBack(() =>
                        {
                            FunOpenManager.GetInstance().CheckFunByPveID(LevelDB.id);
                            GlobalEvent.dispatch(eEventName.GameOverClose);  // 关闭结算界面
                        }));
                }
            }));
        }
    }

    /// <summary>
    /// 加载胜利标题
    /// </summary>
    void LoadEffectTitle(params object[] args)
    {
        // Runs both as the LoadEnd listener and as a direct call with the effect as its only
        // argument, so args[0] must be the InspectorPlayUIEffect. The title texture sits inside
        // the instantiated victory effect, hence the long path.
        FUITexture _title = (args[0] as InspectorPlayUIEffect).transform.Find("Victory(Clone)/GameObject/wenzi").GetComponent<FUITexture>();
        if (null != _title)
        {
            // Default title. A bounty loot fight in a SHARASOJYU scene, and the four legion/boss
            // types, load their own titles instead.
            string url = "CommonTittle/win";
            if(SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight && LevelDB.type == Def.eSceneType.SHARASOJYU)
            {
                url = "CommonTittle/OfferARewardSuc";
            }else if(LevelDB.type == Def.eSceneType.ARMYBOSS
                || LevelDB.type == Def.eSceneType.HadesInvasion
                || LevelDB.type == Def.eSceneType.ArmyTrialLevel
                || LevelDB.type == Def.eSceneType.ArmySummonBoss)
            {
                url = "CommonTittle/battleEnd";
            }
            _title.load(url);
        }
    }

    /// <summary>
    /// Builds the screen for one scene type. Each branch picks the visible panels and then, in
    /// varying order, calls ModulesDo for side effects, AddAwardProp to credit rewards,
    /// BtnController for the buttons and display helpers for the content. Where AddAwardProp and a
    /// reader of its results both appear, AddAwardProp is called first.
    /// </summary>
    void ShowView() {
        Log.l("ShowView星级:", OverData.mLevelStar);
        // The level-pass guide event carries the level id and is raised for every scene type that
        // reaches this method, before any branch runs.
        GlobalEvent.dispatch(eEventName.LevelPassForGuide, LevelDB.id);
        W_title.gameObject.SetActive(true);
        // LoadStars only acts for PVE, GuardAthena and EmFuBen; for other types it only logs.
        LoadStars();
        // PVP shows the hero line-up without exp bars, plus the arena score unless this is a buddy
        // battle. The Jump button that would switch to the info panel is hidden, so the hero panel
        // stays on screen.
        if (LevelDB.type == Def.eSceneType.PVP) {
            W_heroPanel.gameObject.SetActive(true);
            W_infoPanel.gameObject.SetActive(false);
            //新人不自动加竞技场积分
            W_arenaPoint.gameObject.SetActive(!BuddySystemModel.s_instance.isBuddyBattle?true:false);
            W_btnsPanel.gameObject.SetActive(true);
            ModulesDo();
            BtnController();
            AddAwardProp();
            ShowRoles(false);
            ShowAwardData();
            ShowAwardProp();
            W_heroPanel.Find("Jump").gameObject.SetActive(false);
        }
        else if (LevelDB.type == Def.eSceneType.ArenaMore) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_arenaPoint.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            ModulesDo();
            BtnController();
            AddAwardProp();
            ShowRoles(false);
            ShowAwardData();
            ShowArenaMoreAward();
            W_heroPanel.Find("Jump").gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.Galaxy) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            mGalaxyPanel.gameObject.SetActive(true);
            ModulesDo();
            BtnController();
            AddAwardProp();
            ShowGalaxyRankUp();
            ShowPropAward(mGalaxyAwardProp);
        }else if (LevelDB.type == Def.eSceneType.GalaxyRTPVP) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            W_GalaxyRTPVP.gameObject.SetActive(true);
            BtnController();
            AddAwardProp();
            LaodRTPVPInfo();
            ShowPropAward(mRTPVPAwardProp);
        }else if (LevelDB.type == Def.eSceneType.SummitPVPNetMult || LevelDB.type == Def.eSceneType.SummitPVPNetSolo) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            W_GalaxyRTPVP.gameObject.SetActive(true);
            BtnController();
            AddAwardProp();
            mRTPVPGradeIcon.gameObject.SetActive(false);
            mRTPVPIntegral.text = "";
            // 玩家当前战胜
            mRTPVPScore.setText(Lang.@get("galaxyOverWinNum", (OverData.WinNum + ":" + OverData.DefeatNum)));
            ShowPropAward(mRTPVPAwardProp);
        }else if (LevelDB.type == Def.eSceneType.HonourWar_Sifting) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            mHWSiftingPanel.gameObject.SetActive(true);
            ModulesDo();
            HonourwarBoxShow(HonourWarModel.inst.BattleGetBoxCount);
            BtnController();
            AddAwardProp();
            mHWSiftingScore.setText(Lang.@get("HonourWar_getScore") + OverData.Integral);
            // 玩家当前战胜
            mHWSiftingWinScore.setText(Lang.@get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
            ShowPropAward(mHWSiftingAwardProp);
        }else if (LevelDB.type == Def.eSceneType.MAZE) {
            if (!MazeModel.s_instance.OnIsAnotherDay())
            {
                GameNetBase.getNet<MazeNet>().OnAfterMove(Utils.StrToInt(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_typeSid),Utils.Vector2ToStr(MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex),1,new CallBack(()=>{
                    MazeView.s_AfterFighting = true;
                    MazeView.s_win = true;

                    //更新后端移动数据
                    MazeModel.s_instance.m_CurrentMazeBaseInfo.RemainMoveCount--;
                    MazeModel.s_instance.OnReMoveEventInfo(MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo);
                    MazeModel.s_instance.m_CurrentMazeBaseInfo.CurrentAtIndex = MazeModel.s_instance.m_CurrentMazeBaseInfo.m_currentMazeEventInfo.m_Index;
                }));
            }

            // With item drops, the info panel lists them under the suit title; without, the hero
            // panel shows the line-up instead. MAZE skips ShowAwardData and EnableInfos returns
            // early for it, so the currency table is not filled.
            if (OverData.ItemDic.Count > 0) {
                W_infoPanel.gameObject.SetActive(true);
                W_heroPanel.gameObject.SetActive(false);
                W_btnsPanel.gameObject.SetActive(true);
                W_infos.gameObject.SetActive(false);
                W_infoPanel.Find("awards/suit").gameObject.SetActive(true);
                W_infoPanel.Find("awards/suit/title").GetComponent<FUILabel>().setText(Lang.@get("GameOverView_tips5"));
                ModulesDo();
                BtnController();
                AddAwardProp();
                ShowAwardProp();
            }
            else {
                W_infoPanel.gameObject.SetActive(false);
                W_heroPanel.gameObject.SetActive(true);
                W_btnsPanel.gameObject.SetActive(true);
                ShowRoles(false);
                AddAwardProp();
                ModulesDo();
                BtnController();
            }
        }else if(LevelDB.type == Def.eSceneType.SHARASOJYU) {
            W_infoPanel.gameObject.SetActive(true);
            W_heroPanel.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            W_infoPanel.Find("awards/suit").gameObject.SetActive(true);
            W_infoPanel.Find("awards/suit/title").GetComponent<FUILabel>().setText(Lang.@get("ScriptLang_264"));
            ModulesDo();
            BtnController();
            AddAwardProp();
            var effe = transform.Find("win/title/winEffect").GetComponent<InspectorPlayUIEffect>();
            AddEventListenerTarget(effe, InspectorPlayUIEffect.eEventName.LoadEnd, LoadEffectTitle);

            ShowSharasojyuAwardProp();
        }else if(LevelDB.type == Def.eSceneType.GuardAthena) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            ModulesDo();
            BtnController();
            AddAwardProp();
            ShowAwardData();
            ShowAwardProp();
            ShowStarCondition();
        }else if(LevelDB.type == Def.eSceneType.GUIDE) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            ModulesDo();
            BtnController();
            AddAwardProp();
            ShowAwardData();
            ShowAwardProp();
        }else if (LevelDB.type == Def.eSceneType.CLOTHTRIAL) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_infos.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_ClothTril.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            W_awards.localPosition = new Vector3(-9.4f, -35.21f);
            AddAwardProp();
            ModulesDo();
            BtnController();
            ShowAwardProp();
        }else if (LevelDB.type == Def.eSceneType.BOSSFIGHT) {
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);

            AddAwardProp();
            ModulesDo();
            BtnController();
            ShowAwardProp();
        }else if (LevelDB.type == Def.eSceneType.CLOTHFIGHT) {
            if (OverData.ItemDic.Count > 0) {
                W_infoPanel.gameObject.SetActive(true);
                W_heroPanel.gameObject.SetActive(false);
                W_btnsPanel.gameObject.SetActive(true);
                W_infos.gameObject.SetActive(false);
                W_infoPanel.Find("awards/suit").gameObject.SetActive(true);
                W_infoPanel.Find("awards/suit/title").GetComponent<FUILabel>().setText(Lang.@get("GameOverView_tips5"));
                ModulesDo();
                BtnController();
                AddAwardProp();
                ShowAwardProp();
            }
            else {
                W_infoPanel.gameObject.SetActive(false);
                W_heroPanel.gameObject.SetActive(true);
                W_btnsPanel.gameObject.SetActive(true);
                ShowRoles(false);
                AddAwardProp();
                ModulesDo();
                BtnController();
            }
            FUIButton _button = Utils.FindObj<FUIButton>(W_heroPanel, "Jump");
            _button.gameObject.SetActive(false);
        }
        else if(LevelDB.type == Def.eSceneType.ARMYBOSS
            || LevelDB.type == Def.eSceneType.HadesInvasion
            || LevelDB.type == Def.eSceneType.ArmyTrialLevel
            || LevelDB.type == Def.eSceneType.ArmySummonBoss) {

            var effe = transform.Find("win/title/winEffect").GetComponent<InspectorPlayUIEffect>();
            if (effe.transform.childCount == 0) AddEventListenerTarget(effe, InspectorPlayUIEffect.eEventName.LoadEnd, LoadEffectTitle);
            else LoadEffectTitle(effe);
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            W_SumHurt.gameObject.SetActive(true);

            BtnController();
            AddAwardProp();
            ShowAwardData();
            ShowAwardProp();
            W_SumHurt.GetComponentInChildren<FUILabel>().setText(Lang.@get("ArmyBoss_HurtText",OverData.TotalAttack.ToString()));
        }else if(LevelDB.type ==  Def.eSceneType.GuildFight) {
            Gf_root.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            BtnController();
            ShowGuildFightAward();
            AddAwardProp();
            Gf_hurt.setText(Lang.@get("GuildFight_rankHurt") + GuildFightModel.inst.FightHurt);
        }else if(LevelDB.type ==  Def.eSceneType.Relic
            || LevelDB.type == Def.eSceneType.RelicExplore) {
            find(Gf_root, "resBg").SetActive(LevelDB.type == Def.eSceneType.Relic);
            Gf_root.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            BtnController();
            ShowGuildFightAward();
            AddAwardProp();
            Gf_hurt.text = "";
        }else if(LevelDB.type ==  Def.eSceneType.GuildDefinitely) {
            Gf_root.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            BtnController();
            ShowGuildFightAward();
            AddAwardProp();
            Gf_hurt.setText(Lang.@get("GuildFight_rankHurt") + GuildDefinitelyModel.inst.FightHurt);
        }else if (LevelDB.type == Def.eSceneType.QualificationUp) {
            W_btnsPanel.gameObject.SetActive(true);
            mQualification.SetActive(true);
            BtnController();
            AwardData itemAward;
            BagModel _bag = BagModel.inst;
            ItemUtils.AddAwards(OverData.Awards);
            RoleData _role = HeroRoleModel.inst.mRoleData;
            HeroRoleModel.inst.IsNewQualificationChallenge = true;
            bool bNoComplete = true;
            if (_role != null) {
                _role.AddQualificationsProgress.Add(LevelDB.id, 0);
                QualificationsUpHeroConfig _qhc = GameConfig.get<QualificationsUpHeroConfig>(_role.baseData.Sid);
                // When progress holds as many levels as the role's current tier lists, the tier is
                // complete: the synthesis effect plays with the config's stone icon and the award
                // list is skipped. E.g. for a tier of three level ids with this one recorded
                // third, the effect shows. With a null role the awards are listed.
                if (_qhc.levelId[_role.AddQualifications].Length == _role.AddQualificationsProgress.Count) {
                    bNoComplete = false;
                    QualificationsUpConfig qCofig = GameConfig.get<QualificationsUpConfig>(_role.baseData.Sid);
                    Loader.getUIEffect("zizhishihecheng/zizhishihecheng", mQualificationEffectRoot, (_obj) => {
                        _obj.transform.Find("zizhishihecheng(Clone)/effect/Plane/icon").GetComponent<FUITexture>().load("QualificationsUp/stoneIcon/" + qCofig.effectIcon);
                    });
                }
            }
            if (bNoComplete) {
                for (int i = 0; i < OverData.Awards.Count; i++) {
                    itemAward = OverData.Awards[i];
                    CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mQualificationGrid.transform);
                    ItemUtils.LoadAwardItem(item, itemAward, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (qgo, qinfo) => {
                        mQualificationGrid.Reposition();
                    });
                }
            }
        }else if (LevelDB.type == Def.eSceneType.TeamServerWarGroup || LevelDB.type == Def.eSceneType.TeamServerWarFinal) {
            mTeamServerWarPanel.SetActive(true);
            mTeamServerWarScore.setText(Lang.@get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
        }else if (LevelDB.type == Def.eSceneType.SpaceTimeBattle2) {
            mTeamServerWarPanel.SetActive(true);
            mTeamServerWarScore.setText(Lang.@get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
            // 按钮面板激活
            W_btnsPanel.gameObject.SetActive(true);
            // 加载记录赋值
            SpaceTimeBattleModel.Inst.WinNum = OverData.WinNum;
            BtnController();
        }else if (LevelDB.type == Def.eSceneType.MissYarn) {
            W_btnsPanel.gameObject.SetActive(true);
            mMissYarn.SetActive(true);
            BtnController();
            AwardData itemAward;
            BagModel _bag = BagModel.inst;
            for (int i = 0; i < OverData.Awards.Count; i++) {
                itemAward = OverData.Awards[i];
                switch (itemAward.mAwardType) {
                    case AwardType.role_money:
                    case AwardType.rmb:
                    case AwardType.arena_money:
                    case AwardType.guard_money:
                    case AwardType.nebula:
                    case AwardType.add_pve:
                    case AwardType.arena_some_money:
                    case AwardType.honor_medal:
                    case AwardType.army_money:
                        UserInfoModel.inst.AddMoneyByType(itemAward.mGoodsType, itemAward.mCount);
                        break;
                    case AwardType.prop:
                    case AwardType.stone:
                        _bag.AddItem(itemAward.mItemData.sid, itemAward.mItemData.count);
                        break;
                    case AwardType.yarn_dice:
                        MissYarnModel.inst.diceCount += (int)itemAward.mCount;
                        break;
                    default:
                        break;
                }
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mMissYarnGrid.transform);
                ItemUtils.LoadAwardItem(item, itemAward, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true });
            }
            mMissYarnGrid.Reposition();
        }else if (LevelDB.type == Def.eSceneType.ThreeWorldPVP) {
            // 诸神之战
            Transform _win = transform.Find("win/ThreeWorld");
            W_heroPanel.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(false);
            W_starCon.gameObject.SetActive(false);
            W_btnsPanel.gameObject.SetActive(true);
            _win.gameObject.SetActive(true);
            ThreeWorldModel _model = ThreeWorldModel.inst;

            FUILabel _title = find<FUILabel>(_win, "suit/title");
            Transform _msg = _win.Find("msg");
            if (_model.isTryPlay) {
                _title.text = Lang.@get("threeWorld_tryOverHint");
                _title.transform.localPosition = Vector3.zero;
                _msg.gameObject.SetActive(false);
            }
            else {
                _msg.gameObject.SetActive(true);
                _title.text = Lang.@get("Cloth_SweepGetTips");
                ThreeWorldLevelConfig _conf = _model.GetNowLevel();
                find<FUITexture>(_msg, "Grade").load(_conf.icon, null, true);
                find<FUILabel>(_msg, "Grade/Name").setText(_conf.nickName);
                find<FUILabel>(_msg, "Integral").setText(Lang.@get("galaxyRTPVP_game_win", "+" + _model.changeCount));  // 积分
                AddThreeWorldAwardProp();
                ShowPropAward(find<UITable>(_msg, "Awards/Table"));
            }
            BtnController();
        }else if (LevelDB.type == Def.eSceneType.ARTIFACT_FIGHT) {
            W_heroPanel.gameObject.SetActive(true);
            W_infoPanel.gameObject.SetActive(false);
            ShowRoles(false);
            FUIButton _button = Utils.FindObj<FUIButton>(W_heroPanel, "Jump");
            ModulesDo();
            AddAwardProp();
            _button.OnClickCallback = (arg0) => {
                GuideModel.inst.OnModulesLoadComplete(GuideEnum.GameOverViewShowInfo);
                W_heroPanel.gameObject.SetActive(false);
                W_infoPanel.gameObject.SetActive(true);
                W_btnsPanel.gameObject.SetActive(true);
                BtnController();
                ShowAwardData();
                ShowAwardProp();
                ShowStarCondition();
            };
        }else if (LevelDB.type == Def.eSceneType.ACT_FB || LevelDB.type == Def.eSceneType.SaintiaCopy) {
            W_heroPanel.gameObject.SetActive(true);
            W_infoPanel.gameObject.SetActive(false);
            // ShowRoles runs before AddAwardProp here, so the heroes' RoleData.Exp and the account
            // exp it reads are still pre-fight values, and it adds the gain from OverData.Heros
            // and OverData.Role.exp itself.
            ShowRoles(true);
            FUIButton _button = Utils.FindObj<FUIButton>(W_heroPanel, "Jump");
            ModulesDo();
            AddAwardProp();
            _button.OnClickCallback = (arg0) => {
                GuideModel.inst.OnModulesLoadComplete(GuideEnum.GameOverViewShowInfo);
                W_heroPanel.gameObject.SetActive(false);
                W_infoPanel.gameObject.SetActive(true);
                W_btnsPanel.gameObject.SetActive(true);
                BtnController();
                ShowAwardData();
                ShowActFBProp();
                if(LevelDB.type == Def.eSceneType.ACT_FB)
                ShowStarCondition();
            };
        }else if (LevelDB.type == Def.eSceneType.GodTrial) {
            W_infoPanel.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            ModulesDo();
            AddAwardProp();
            BtnController();
            ShowAwardProp();
        }else if (LevelDB.type == Def.eSceneType.FighterEx||LevelDB.type == Def.eSceneType.ClimbTower) {
            W_starCon.gameObject.SetActive(false);
            W_infoPanel.gameObject.SetActive(true);
            W_infos.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            AddAwardProp();
            ShowAwardData();
            BtnController();
            ShowAwardProp();
            if (LevelDB.type == Def.eSceneType.ClimbTower)
                ShowClimbTowerFloorAward();
            string _winConditionDesc = LevelDB.type == Def.eSceneType.FighterEx ? FighterExamModel.inst.GetOldWinConditionDesc() : GameConfig.get<LevelConditionConfig>(BattleSceneManager.inst.LevelDB.id).winDesc;
            FUILabel _winCondition = find<FUILabel>(transform, "win/FighterEx/Label");
            _winCondition.transform.parent.gameObject.SetActive(true);
            _winCondition.text = Lang.@get("fighterExam_win",_winConditionDesc);
        }else if (LevelDB.type == Def.eSceneType.ServerWar) {
            // 公会战
            W_heroPanel.gameObject.SetActive(false);
            Gf_root.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            BtnController();
            ShowGuildFightAward();
            AddAwardProp();
            Gf_hurt.setText(Lang.@get("GuildFight_rankHurt") + ServerWarModel.inst.tempHurt);
        }else if (LevelDB.type == Def.eSceneType.FetterRoad) {
            // FetterRoad shows its own panel; ShowFetterRoadInfo fills times, stars and awards
            // before AddAwardProp credits them.
            FR_Root.gameObject.SetActive(true);
            W_btnsPanel.gameObject.SetActive(true);
            BtnController();
            ShowFetterRoadInfo();
            AddAwardProp();
        }else {
            // Every type without its own branch, PVE and EmFuBen included, opens on the line-up
            // with exp bars. The info panel, buttons, currency table, items and star condition
            // appear only after Jump is clicked.
            W_heroPanel.gameObject.SetActive(true);
            W_infoPanel.gameObject.SetActive(false);
            ShowRoles(true);
            FUIButton _button = Utils.FindObj<FUIButton>(W_heroPanel, "Jump");
            ModulesDo();
            AddAwardProp();
            _button.OnClickCallback = (arg0) => {
                GuideModel.inst.OnModulesLoadComplete(GuideEnum.GameOverViewShowInfo);
                W_heroPanel.gameObject.SetActive(false);
                W_infoPanel.gameObject.SetActive(true);
                W_btnsPanel.gameObject.SetActive(true);
                BtnController();
                ShowAwardData();
                ShowAwardProp();
                ShowStarCondition();
            };
        }
    }

    /// <summary>
    ///  显示角色信息
    /// </summary>
    void ShowRoles(bool isAddExp) {
        // Collects the sids of the player's first team, MyRoles[0][0], in scene order; for
        // GuardAthena one fixed sid is left out. ShowRole sorts them, so their order here does not
        // matter.
        List<string> argv = new List<string>();
        if (LevelDB.type == Def.eSceneType.GuardAthena) {
            for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++) {
                if (!BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid.Equals("1000001")) {
                    argv.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
                }
            }
        }
        else {
            for (int i = 0; i < BattleSceneManager.inst.Scene.MyRoles[0][0].Length; i++) {
                argv.Add(BattleSceneManager.inst.Scene.MyRoles[0][0][i].Sid);
            }
        }
        ShowRole(argv,isAddExp);
    }

    /// <summary>
    /// Report and again forward to GameOverView when that view exists and do nothing otherwise.
    /// </summary>
    void OnReportClick(GameObject go) {
        if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().ReportClick();
    }

    void OnAgain(GameObject go) {
        if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().AgainClick();
    }

    void OnNext(GameObject go) {
        // Clearing the callback first turns a second tap into a no-op. The story manager's
        // battle-over flag is set before moving on.
        go.GetComponent<FUIButton>().OnClickCallback = null;
        GameStoryManager.s_instance.m_BattleOver = 1;
        if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().NextClick();
    }

    void OnFightData(GameObject go) {
        GlobalEvent.dispatch(eEventName.FightDataView);
    }

    /// <summary>
    /// Video is replaced by Next when the level rose and some FunOpenConfig entry for the new level
    /// has close events. E.g. OldLv 9, Lv 10 and any config with userLv 10 and one close event send
    /// the player to Next.
    /// </summary>
    void OnVideo(GameObject go) {
        go.GetComponent<FUIButton>().OnClickCallback = null;
        //判断剧情有没有功能开启
        bool bNeedBack = false;
        if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv) {
            Dictionary<string, ConfigData> lvConfigs = GameConfig.getConfig<FunOpenConfig>();
            foreach (KeyValuePair<string, ConfigData> _pair in lvConfigs) {
                var cfg = (FunOpenConfig)_pair.Value;
                if (cfg.userLv == UserInfoModel.inst.Lv && cfg.closeEvents != null && cfg.closeEvents.Length > 0) {
                    bNeedBack = true;
                    break;
                }
            }
        }

        if (bNeedBack) {
            if (BaseView.getView<GameOverView>()) BaseView.getView<GameOverView>().NextClick();
        }
        else {
            BaseView.getView<GameOverView>().VideoClick();
        }
    }

    /// <summary>
    /// 显示个按钮
    /// </summary>
    void BtnController() {
        UITable btns = find<UITable>(W_btnsPanel, "btns");
        FUIButton report = Utils.FindObj<FUIButton>(btns.transform, "report");
        FUIButton data = Utils.FindObj<FUIButton>(btns.transform, "data");
        FUIButton video = Utils.FindObj<FUIButton>(btns.transform, "video");
        FUIButton next = Utils.FindObj<FUIButton>(btns.transform, "next");
        FUIButton again = Utils.FindObj<FUIButton>(btns.transform, "again");
        FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.BugReport, report.gameObject);
        video.gameObject.SetActive(true);
        next.gameObject.SetActive(true);
        again.gameObject.SetActive(true);
        if (LevelDB.type == Def.eSceneType.PVE) {
            EnableInfos(true, true, true, true,true, false, false);
            //战斗回放 或 测试模式下战斗无法再挑战
            if (!FightTestModel.IsTest) {
                LevelData _data = LevelModel.inst.GetLevelDataByLevelId(LevelDB.id);
                // Again stays only while tries remain: Times 3 of MaxTimes 3 hides it, 2 of 3
                // keeps it.
                if (!(_data.Times < _data.MaxTimes))
                    again.gameObject.SetActive(false);
            }
        }
        else if (LevelDB.type == Def.eSceneType.QualificationUp) {
            again.gameObject.SetActive(false);
        }
        else if (LevelDB.type == Def.eSceneType.EmFuBen) {
            EnableInfos(true, true, true, true, true, false, false);
            //战斗回放 或 测试模式下战斗无法再挑战
            if (!FightTestModel.IsTest) {
                LevelData _data = LevelModel.inst.GetLevelDataByLevelId(LevelDB.id);
                if (!(_data.Times < _data.MaxTimes))
                    again.gameObject.SetActive(false);
            }
        }
        else if (LevelDB.type == Def.eSceneType.PVP) {
            again.gameObject.SetActive(false);
            EnableInfos(true, true, false, false, false, false, true);
        }
        else if (LevelDB.type == Def.eSceneType.ARTIFACT_FIGHT) {
            W_infoPanel.gameObject.SetActive(false);
            again.gameObject.SetActive(false);
            video.gameObject.SetActive(false);
        }
        else if (LevelDB.type == Def.eSceneType.ArenaMore) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.GuardAthena) {
            again.gameObject.SetActive(false);
            EnableInfos(true, false, true,false, false, true, false);
        }
        else if (LevelDB.type == Def.eSceneType.SHARASOJYU) {
        }else if (LevelDB.type == Def.eSceneType.BOSSFIGHT) {
            EnableInfos(false, false, false, false, false, false, false);
            video.gameObject.SetActive(true);
            // In the BOSSFIGHT branch ModulesDo has already lowered LeftChallegeTimes, so 2
            // remaining before the fight reads 1 here and hides again.
            if (Facade.getModuleModel<BossFightController, BossFightModel>().LeftChallegeTimes <= 1)
                again.gameObject.SetActive(false);
            // Boss fights swap the info table's normal background for their own.
            find(W_infos.gameObject,"bg").SetActive(false);
            find(W_infos.gameObject,"BossFightBg").SetActive(true);
        }else if (LevelDB.type == Def.eSceneType.GUIDE) {
            EnableInfos(true, true, true, false, false, false, false);
            again.gameObject.SetActive(false);
            data.gameObject.SetActive(false);
            video.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.MAZE) {
            EnableInfos(true, true, true, true, true, false, false);
            again.gameObject.SetActive(false);
            video.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.CLOTHTRIAL) {
            video.gameObject.SetActive(false);
            again.gameObject.SetActive(false);
        }
        else if (LevelDB.type == Def.eSceneType.JIBAN) {
        }
        else if (LevelDB.type == Def.eSceneType.CLOTHFIGHT) {
            video.gameObject.SetActive(false);
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.Galaxy) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.GalaxyRTPVP
            || LevelDB.type == Def.eSceneType.SummitPVPNetSolo
            || LevelDB.type == Def.eSceneType.SummitPVPNetMult) {
            again.gameObject.SetActive(false);
            video.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.HonourWar_Sifting) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.ThreeWorldPVP) {
            again.gameObject.SetActive(false);
            video.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.GodTrial) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.TeamServerWarGroup || LevelDB.type == Def.eSceneType.TeamServerWarFinal) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.ServerWar) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.FighterEx||LevelDB.type == Def.eSceneType.ClimbTower) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.SpaceTimeBattle2) {
            again.gameObject.SetActive(false);
        }else if (LevelDB.type == Def.eSceneType.FetterRoad) {
            again.gameObject.SetActive(false);
        }else {
            EnableInfos(true, true, true, true,true, false, false);
        }

        // Report always gets its handler, whatever the unlock check did to its visibility.
        report.OnClickCallback = OnReportClick;
        // DestroyImmediate removes the hidden buttons right away, so the relayout after this only
        // sees the remaining children.
        if(video.gameObject.activeSelf)
            video.OnClickCallback = OnVideo;
        else DestroyImmediate(video.gameObject);
        if (data.gameObject.activeSelf) {
            data.OnClickCallback = OnFightData;
        }
        else DestroyImmediate(data.gameObject);
        if (again.gameObject.activeSelf) again.OnClickCallback = OnAgain;
        else DestroyImmediate(again.gameObject);
        if (next.gameObject.activeSelf) next.OnClickCallback = OnNext;
        else DestroyImmediate(next.gameObject);

        // Moves the table left by its horizontal padding relative to where it is now, then asks
        // for a relayout.
        btns.transform.localPosition = new Vector3(btns.transform.localPosition.x - btns.padding.x, btns.transform.localPosition.y, btns.transform.localPosition.z);
        btns.repositionNow = true;
    }
    /// <summary>
    /// 个模块检测
    /// </summary>
    void ModulesDo() {
        if (LevelDB.type == Def.eSceneType.PVE) {
        }
        else if (LevelDB.type == Def.eSceneType.EmFuBen) {
        }
        else if (LevelDB.type == Def.eSceneType.PVP) {
            FUILabel label = find<FUILabel>(W_arenaPoint, "label");
            FUILabel score = Utils.FindObj<FUILabel>(W_arenaPoint, "scoreBg/score");
            W_arenaPoint.gameObject.SetActive(!BuddySystemModel.s_instance.isBuddyBattle?true:false);

            label.text = Lang.@get("battle_arenaPoints");
            score.text = "" + OverData.Integral;
            // Both arena events are raised each time a PVP win reaches this method.
            GlobalEvent.dispatch(eEventName.ArenaWin);
            GlobalEvent.dispatch(eEventName.ArenaFight);
        }
        else if (LevelDB.type == Def.eSceneType.ArenaMore) {
            FUILabel label = find<FUILabel>(mArenaMorePoint, "label");
            FUILabel score = Utils.FindObj<FUILabel>(mArenaMorePoint, "scoreBg/score");
            mArenaMorePoint.gameObject.SetActive(true);
            label.text = Lang.@get("battle_arenaPoints");
            score.text = "" + OverData.Integral;

            //宝箱数据
            W_arenaMoreInfo.gameObject.SetActive(true);
            // Box cost comes from the ArenaMore config entry keyed "1" and falls back to 10 when
            // it is missing; OnArenaMoreBoxClick reads it the same way.
            ArenaMoreOtherCconfig _conf = GameConfig.get<ArenaMoreOtherCconfig>("1");
            int cost = 10;
            if (_conf != null) {
                cost = _conf.OpenBoxCost;
            }
            W_arenaMoreInfo.Find("tips").GetComponent<FUILabel>().text = Lang.@get("ScriptLang_265") + cost + Lang.@get("ScriptLang_266");
            W_arenaMoreInfo.Find("box").GetComponent<FUIButton>().OnClickCallback = OnArenaMoreBoxClick;
        }else if (LevelDB.type == Def.eSceneType.GuardAthena) {
            GlobalEvent.dispatch(eGuardAthenaEvent.GuardGameOver);
        }
        else if (LevelDB.type == Def.eSceneType.SHARASOJYU) {
        }
        else if (LevelDB.type == Def.eSceneType.BOSSFIGHT) {
            var m = Facade.getModuleModel<BossFightController, BossFightModel>();
            // One challenge is used per shown boss-fight win; BtnController reads the lowered
            // value.
            m.LeftChallegeTimes--;
        }
        else if (LevelDB.type == Def.eSceneType.GUIDE) {
        }
        else if (LevelDB.type == Def.eSceneType.MAZE) {
        }
        else if (LevelDB.type == Def.eSceneType.CLOTHTRIAL) {
            FUILabel getClothPiece = W_ClothTril.Find("GetHint").GetComponent<FUILabel>();
            // The hint shows only when the tracked cloth item is in the bag with at least the
            // needed count: 12 held of 10 needed shows it, while 8 held or no tracked item hides
            // it.
            if (!string.IsNullOrEmpty(HeroRoleModel.inst.MRoleEquipInfo.itemId)) {
                ItemData itemDataCurr = BagModel.inst.GetItemBySid(HeroRoleModel.inst.MRoleEquipInfo.itemId);
                if (itemDataCurr != null && itemDataCurr.count >= HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum) {
                    getClothPiece.text = Lang.@get("ScriptLang_267", itemDataCurr.baseData.name);
                    getClothPiece.gameObject.SetActive(true);
                }
                else {
                    getClothPiece.gameObject.SetActive(false);
                }
            }
            else {
                getClothPiece.gameObject.SetActive(false);
            }
        }
        else if (LevelDB.type == Def.eSceneType.JIBAN) {
        }else if (LevelDB.type == Def.eSceneType.CLOTHFIGHT) {
        }else if (LevelDB.type == Def.eSceneType.GodTrial) {
            // 神格挑战
        }else {
            // Default rows: everything except star and integral.
            EnableInfos(true, true, true, true, true, false, false);
        }
    }

    /// <summary>
    /// 显示刷荣耀宝箱
    /// </summary>
    /// <param name="count">box count.</param>
    void HonourwarBoxShow(int count)
    {
        Transform boxTran = mHWSiftingPanel.transform.Find("box");
        if (count <= 0)
        {
            boxTran.gameObject.SetActive(false);
            return;
        }
        boxTran.gameObject.SetActive(true);
        FUILabel yLabel = boxTran.Find("Label").GetComponent<FUILabel>();
        yLabel.setText(Lang.@get("HonourWar_tips3") + "x" + count);
        boxTran.GetComponent<FUIButton>().OnClickCallback = (go) =>
        {
            // 显示宝箱中的奖励
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.@get("HonourWar_tips4"));
        };
    }

    /// <summary>
    /// 竞技场更多 购买宝箱
    /// </summary>
    /// <param name="go">Go.</param>
    void OnArenaMoreBoxClick(GameObject go)
    {
        //判断是否已打开
        if (go.GetComponent<UISprite>().spriteName == "box_open_1")
            return;

        ArenaMoreOtherCconfig _conf = GameConfig.get<ArenaMoreOtherCconfig>("1");
        int cost = 10;
        if (_conf != null) {
            cost = _conf.OpenBoxCost;
        }

        //判断是否有钱
        if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) < cost) {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, (MessageBoxInfo 
                )new MessageBoxInfo {
                    btns = Lang.@get("cancelOrRecharge"),
                    content = Lang.@get("RMBNotEnough"),
                    callback = (type, args) => {
                        if (type == 1) {
                            if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.@get("openCharge"), Vector3.zero);
                                return;
                            }

                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        }
                    }
                }
            );
            return;
        }

        //购买宝箱
        GameNetBase.getNet<ArenaMoreNet>()
            .BuyArenaMoreBoxAward(new CallBack<object>((object args) => {
                // A null reply leaves everything as it was: no money taken and the box still
                // closed.
                if (args == null)
                    return;
                //处理宝箱宝箱数据
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, cost);
                go.GetComponent<UISprite>().spriteName = "box_open_1";
                go.GetComponent<FUIButton>().normalSprite = "box_open_1";

                ErlArray erlArray = args as ErlArray;
                List<AwardData> _awards = new List<AwardData>();
                for (int i = 0; i < erlArray.Value.Length; i++) {
                    AwardData _awardData = new AwardData((erlArray.Value[i]as ErlArray));
                    _awards.Add(_awardData);
                }

                CommonGetAwardView _awardScript = GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonGetAwardView"), W_win);
                _awardScript.ShowAwards(_awards);
            }));
    }
    /// <summary>
    /// 物品奖励显示
    /// </summary>
    void ShowAwardProp() {
        if (OverData.ItemDic.Count <= 0)
            return;
        UITable awards = Utils.FindObj<UITable>(W_awards, "Table");
        for (int i = 0; i < OverData.Awards.Count; i++) {
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item) {
				//乱天书活动期间 描述奖励活动
				AwardData award = OverData.Awards[i];
				bool isActivityDesc = award.mAwardType == AwardType.prop && LevelDB.type == Def.eSceneType.ArmyTrialLevel && GameConfig.get<ArmyTrialOutItemCfg>("1").sid.Contains(award.mItemData.baseData.id);

                ItemData itemData = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                    C_IsClick = true, 
                    C_Scroll = true,
                    I_Equiped = IsFull(itemData.sid),
					I_FirstPass = LevelDB.type == Def.eSceneType.BOSSFIGHT && BossFightModel.inst.IsFirstPass,
                    I_Drop = CheckDoubuleDrop(itemData.baseData)
                });
            }
        }
        // Shifts the table left by its padding, then flags it so NGUI lays it out on its next
        // update.
        awards.transform.localPosition = new Vector3(awards.transform.localPosition.x - awards.padding.x, awards.transform.localPosition.y, awards.transform.localPosition.z);
        awards.repositionNow = true;
    }
    /// <summary>
    /// 副本专属奖励
    /// </summary>
    void ShowActFBProp() {
        // Lists activity-dungeon awards. Exp, hero exp, nebula and gold entries are skipped; items
        // use CommonItemInfo with the fight's first-pass flag, and every other non-role type goes
        // through LoadAwardItem with tips. Each loaded cell requests a relayout.
        UITable awards = Utils.FindObj<UITable>(W_awards, "Table");
        for (int i = 0; i < OverData.Awards.Count; i++) {
            if (OverData.Awards[i].mAwardType.Equals(AwardType.role_exp) ||
                OverData.Awards[i].mAwardType.Equals(AwardType.hero_exp) ||
                OverData.Awards[i].mAwardType.Equals(AwardType.nebula) ||
                OverData.Awards[i].mAwardType.Equals(AwardType.role_money))
                continue;
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item) {
                ItemData itemData = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                    C_IsClick = true,
                    C_Scroll = true,
                    I_Equiped = IsFull(itemData.sid),
                    I_FirstPass = OverData.mIsFirstPass,
                    I_Drop = CheckDoubuleDrop(itemData.baseData)
                }, (go, info) => {
                    awards.repositionNow = true;
                });
            }
            else if (OverData.Awards[i].mGoodsType != Def.GoodsResType.role) {
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
                ItemUtils.LoadAwardItem(item, OverData.Awards[i], new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true, C_ShowTips = true, I_FirstPass = OverData.mIsFirstPass }, (go, info) => {
                    awards.repositionNow = true;
                });
            }
        }
        awards.transform.localPosition = new Vector3(awards.transform.localPosition.x - awards.padding.x, awards.transform.localPosition.y, awards.transform.localPosition.z);
    }

    /// <summary>
    /// Maps the scene type to a drop path and asks the activity model whether this item is under
    /// double drop. PVE chooses common or elite by the level's CType, with 0 meaning common; types
    /// not listed return false.
    /// </summary>
    bool CheckDoubuleDrop(ItemConfig cfg)
    {
        switch (LevelDB.type) 
        {
            case Def.eSceneType.PVE:{
                LevelData _data = LevelModel.inst.GetLevelDataByLevelId(LevelDB.id);
                SDrop.PathType pathType = _data.CType == 0 ? SDrop.PathType.CommonFuben : SDrop.PathType.EliteFuben;
                return ActivityModel.inst.DoubleDropCheckItem(cfg,pathType);
            }
            case Def.eSceneType.GuardAthena:
                return ActivityModel.inst.DoubleDropCheckItem(cfg, SDrop.PathType.GuardAthena);
            case Def.eSceneType.CLOTHTRIAL:
                return ActivityModel.inst.DoubleDropCheckItem(cfg, SDrop.PathType.ClothFight);
            case Def.eSceneType.BOSSFIGHT:
                return ActivityModel.inst.DoubleDropCheckItem(cfg, SDrop.PathType.BossFight);
            case Def.eSceneType.MAZE:
                return ActivityModel.inst.DoubleDropCheckItem(cfg,SDrop.PathType.Maze);
        }
        return false;
    }

    /// <summary>
    /// Only cloth trials mark an item. An id equal to the tracked cloth item is marked when the bag
    /// holds at least the needed count. Any other id is marked when it equals
    /// BagModel.CurrentItemID. A match on the tracked item with too few held returns false without
    /// the second check.
    /// </summary>
    public bool IsFull(string id) {
        switch (LevelDB.type) {
            case Def.eSceneType.CLOTHTRIAL:
                if (!string.IsNullOrEmpty(HeroRoleModel.inst.MRoleEquipInfo.itemId) &&
                    id.Equals(HeroRoleModel.inst.MRoleEquipInfo.itemId)) {
                    ItemData itemDataCurr = BagModel.inst.GetItemBySid(HeroRoleModel.inst.MRoleEquipInfo.itemId);
                    if (itemDataCurr != null && itemDataCurr.count >= HeroRoleModel.inst.MRoleEquipInfo.itemNeedNum) {
                        return true;
                    }
                }
                else if (!string.IsNullOrEmpty(BagModel.inst.CurrentItemID) &&
                id.Equals(BagModel.inst.CurrentItemID)) {
                    return true;
                }
                return false;
        }
        return false;
    }

    /// <summary>
    /// Fills the arenaMore grid with ItemDic items, then diamonds, gold and arena activity coin,
    /// each currency only when above 0; gold is parsed from the role's money string.
    /// </summary>
    void ShowArenaMoreAward() {
        mArenaMoreAward.gameObject.SetActive(true);
        UIGrid awards = mArenaMoreAward.Find("grid").GetComponent<UIGrid>();

        foreach (KeyValuePair<string, ItemData> pair in OverData.ItemDic) {
            ItemData itemData = pair.Value;
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                C_IsClick = true,
                C_Scroll = true,
                I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemData.sid)
            }, (go) => {
                awards.repositionNow = true;
            });
        }

        //钻石
        if (OverData.m_rmb > 0) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.rmb, OverData.m_rmb, true) {
                C_IsClick = true
            }, (go) => {
                awards.repositionNow = true;
            });
        }

        //铜钱
        if (Utils.StrToInt(OverData.Role.money) > 0) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, Utils.StrToInt(OverData.Role.money), true) {
                C_IsClick = true
            }, (go) => {
                awards.repositionNow = true;
            });
        }

        //竞技场活跃度
        if (OverData.m_arena_some_money > 0) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.CoinArenaMore, OverData.m_arena_some_money, true) {
                C_IsClick = true
            }, (go) => {
                awards.repositionNow = true;
            });
        }
        // An immediate layout now, and each cell's load callback asks for another one.
        awards.Reposition();
    }

    /// <summary>
    /// Table order: gold when the parsed money is positive, then every ItemDic item, then star soul
    /// when positive.
    /// </summary>
    void ShowSharasojyuAwardProp() {
        UITable awards = Utils.FindObj<UITable>(W_awards, "Table");
        if (Utils.StrToInt(OverData.Role.money) > 0) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.money, Utils.StrToInt(OverData.Role.money), true) {
                C_IsClick = true
            });
        }
        if (OverData.ItemDic.Count > 0) {
            foreach (KeyValuePair<string, ItemData> pair in OverData.ItemDic) {
                ItemData itemData = pair.Value;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                    C_IsClick = true,
                    C_Scroll = true,
                    I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemData.sid)
                });
            }
        }
        if (OverData.Role != null && OverData.Role.starSoul > 0) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, awards.transform);
            item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(Def.GoodsResType.starSoul, OverData.Role.starSoul, true) {
                C_IsClick = true,
                C_Scroll = true
            });
        }
        awards.transform.localPosition = new Vector3(awards.transform.localPosition.x - awards.padding.x, awards.transform.localPosition.y, awards.transform.localPosition.z);
        awards.repositionNow = true;
    }

    /// <summary>
    /// Only PVE, GuardAthena and EmFuBen with a non-zero star count animate. After one second the
    /// star group named after the count (child "3" for three stars) is shown, and stars 1 to N
    /// animate in turn.
    /// </summary>
    void LoadStars() {
        Log.l("LoadStars星级:", OverData.mLevelStar);
        switch (LevelDB.type) {
            case Def.eSceneType.PVE:
            case Def.eSceneType.GuardAthena:
            case Def.eSceneType.EmFuBen:
                Log.l("星级", OverData.mLevelStar);
                if (OverData.mLevelStar != 0) {
                    DelayRun(1.0f, () => {
                        Transform _starI = W_stars.Find(OverData.mLevelStar.ToString());
                        _starI.gameObject.SetActive(true);

                        mStarIndex = 1;
                        Log.l("展示星星",OverData.mLevelStar);
                        ShowStarsAnim((mStarIndex).ToString(), _starI);
                        DelayRun(0.3f, () => {
                            W_title.gameObject.SetActive(true);
                        });
                    });
                }
                break;
        }
    }
    /// <summary>
    /// Each star scales from twice its size to normal and fades from 0.6 to 1 over 0.5 s, and its
    /// glow turns on when scaling ends. While mStarIndex stays at most the star count, the next
    /// star follows 0.3 s later. For three stars: "1" runs and the index becomes 2, "2" runs and it
    /// becomes 3, "3" runs and it becomes 4, ending the chain.
    /// </summary>
    void ShowStarsAnim(string starIndex, Transform starTras) {
        var _starI = starTras.Find((starIndex).ToString());
        _starI.gameObject.SetActive(true);
        var _play = TweenScale.Begin(_starI.gameObject, 0.5f, Vector3.one);
        _play.from = Vector3.one * 2;
        _play.AddOnFinished(() => {
            _starI.Find("GameOver_Victory_Star").gameObject.SetActive(true);
        });
        var _palyA = TweenAlpha.Begin(_starI.gameObject, 0.5f, 1);
        _palyA.from = 0.6f;
        Audio.PlaySound("EffectUI/common_stars");
        mStarIndex++;
        if (mStarIndex <= OverData.mLevelStar) {
            DelayRun(0.3f, () => {
                ShowStarsAnim(mStarIndex.ToString(), starTras);
            });
        }
    }

    /// <summary>
    /// 显示在结算框
    /// </summary>
    void ShowStarCondition() {
        W_starCon.gameObject.SetActive(true);
        if (LevelDB.type == Def.eSceneType.EmFuBen) {
            for (int i = 0; i < W_starCon.childCount; i++) {
                W_starCon.GetChild(i).GetComponentInChildren<FUILabel>().text = LevelDB.starCondition[i];
            }
        }
        //新手战斗不需要显示星级
        if (LevelDB.cType.Equals("small")) {
            W_starCon.gameObject.SetActive(false);
            return;
        }
        for (int i = 1; i <= 3; i++) {
            if (OverData.mLevelStar >= i) {
                W_starCon.Find(i.ToString()).GetComponent<UISprite>().spriteName = "star_big";
            }
            else {
                W_starCon.Find(i.ToString()).GetComponent<UISprite>().spriteName = "star_frame_big";
            }
        }
    }

    /// <summary>
    /// Renders hero models into a screen-sized temporary render texture shown on the hero panel,
    /// with one slot per role. Model slots are cleared and renamed to the role sids so that
    /// LoadHeroModel can find them by name, and unused slots are hidden. With isAddExp each shown
    /// hero also gets an exp bar.
    /// </summary>
    void ShowRole(List<string> roles, bool isAddExp) {
        m_effectTransformParent.Clear();
        Transform _roleGo = W_heroPanel.Find("roles");
        Transform _roleModels = _roleGo.Find("models");
        Transform _rolePositions = _roleGo.Find("Texture/Pos");

        // Taken from the temporary pool and released in OnDestroy; point filtering samples the
        // model image without smoothing.
        RenderTexture _target = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        _target.filterMode = FilterMode.Point;
        _roleGo.Find("modelCamera").GetComponent<Camera>().targetTexture = _target;
        _roleGo.Find("Texture").GetComponent<FUITexture>().mainTexture = _target;

        // Index into mPosOffset: three roles give 2 and a shift of 188.
        int roleCount = roles.Count - 1;

        // Both lists are sorted by numeric id, and index i of each is read together below;
        // int.Parse throws on a non-numeric sid.
        roles = roles.OrderBy(o => int.Parse(o)).ToList();
        OverData.Heros = OverData.Heros.OrderBy(o => int.Parse(o.id)).ToList();
        // 隐藏不要的模型 
        for (int i = 0; i < _roleModels.childCount; i++) {
            Transform _roM = _roleModels.GetChild(i);
            Utils.clearChild(_roM);
            if (i < roles.Count) {
                _roM.name = roles[i];
            }
            else {
                _roM.gameObject.SetActive(false);
            }
        }
        if (isAddExp) {
            progresseList = new List<FUIProgress>();
        }
        for (int i = 0; i < _rolePositions.childCount; i++) {
            Transform poss = _rolePositions.GetChild(i);
            if (i < roles.Count) {
                // 模型显示,位置更改
                LoadHeroModel(roles[i], roleCount, _roleModels);

                // 精灵位置偏移
                poss.name = roles[i];
                poss.Find("Info").gameObject.SetActive(isAddExp);
                poss.localPosition = new Vector3(poss.localPosition.x + mPosOffset[roleCount], poss.localPosition.y, poss.localPosition.y);
                poss.gameObject.SetActive(true);

                if (isAddExp) {
                    RoleData _data = BagModel.inst.GetRoleDataBySid(roles[i]);
                    // A hero not in the bag, or an empty hero list, hides the bar, name and max
                    // label and only shows the level when the role is known.
                    if (_data != null && OverData.Heros.Count > 0) {
                        FUILabel _roleNameExp = find<FUILabel>(poss,"Info/expName");
                        FUILabel _roleValExp = find<FUILabel>(poss, "Info/expName/val");
                        FUILabel _roleMaxExp = find<FUILabel>(poss, "Info/expMax");
                        FUILabel _lv = find<FUILabel>(poss, "Info/lv");
                        _roleValExp.text = "+ " + OverData.Heros[i].exp;
                        FUIProgress _exp = find<FUIProgress>(poss, "Info/exp");
                        int _currLv = _data.Lv;
                        int _oldLv = _data.Lv;
                        // The level reached is the level for gained plus current hero exp, capped
                        // at the account level that the account exp plus this fight's exp reaches.
                        // The bar's max is that level's span, its value the total's distance from
                        // the level start, and the second argument the levels gained. If the level
                        // starts at 1000 and the next at 1500, a total of 1200 gives max 500 and
                        // value 200.
                        int lv = GameUtils.expToLv(GameConfig.getConfig<RoleExpConfig>(), (OverData.Heros[i].exp + _data.Exp));
                        int _maxLv = GameUtils.expToLv(GameConfig.getConfig<UserConfig>(), UserInfoModel.inst.Exp + ClassStaticEx.ToInt(OverData.Role.exp));
                        if (lv > _maxLv) lv = _maxLv;
                        int nextExp = GameUtils.getNextExpbyLv(lv);
                        int currExp = GameUtils.getCurrentExpbyLv(lv);
                        _exp.SetMaxValue(nextExp - currExp);
                        _exp.SetValue(Mathf.Abs(currExp - (OverData.Heros[i].exp + _data.Exp))
                            , lv - _currLv);
                        progresseList.Add(_exp);
                        _lv.setText(_data.Lv.ToString());
                        // 特效
                        if (_oldLv != lv) {
                            m_effectTransformParent.Add(poss.Find("dz"));
                        }

                        // u1668,满级显示
                        if (_oldLv < _maxLv && lv < _maxLv) {
                            _roleMaxExp.gameObject.SetActive(false);
                            _roleNameExp.gameObject.SetActive(true);
                        }
                        else {
                            _roleNameExp.gameObject.SetActive(false);
                            _roleMaxExp.gameObject.SetActive(true);
                            W_heroMaxExp.gameObject.SetActive(true);
                        }
                    }
                    else {
                        // u1668 不存在，则直接设置未满级
                        poss.Find("Info/exp").gameObject.SetActive(false);
                        poss.Find("Info/expName").gameObject.SetActive(false);
                        poss.Find("Info/expMax").gameObject.SetActive(false);
                        if (_data != null) {
                            FUILabel _lv = find<FUILabel>(poss, "Info/lv");
                            _lv.setText(_data.Lv.ToString());
                        }   
                    }
                }
            }
            else {
                poss.gameObject.SetActive(false);
            }
        }
        HeroLvUpListener(m_effectTransformParent);
    }
    /// <summary>
    /// 升级监听
    /// </summary>
    void HeroLvUpListener(List<UnityEngine.Transform> _list) {
        if (progresseList == null) return;
        for (int i = 0; i < progresseList.Count; i++) {
            Transform role = progresseList[i].transform.parent;

            //设置等级+1
            progresseList[i].AddEvent(eFUIProgressEvent.OnFinsh, (args) => {
                FUILabel _lv = role.Find("lv").GetComponent<FUILabel>();
                _lv.setText((int.Parse(_lv.text) + 1).ToString());
            }, true, false);
        }
        AssetsCachePool.Load(gameObject, Paths.getUIEffect("HEROChuxian/HEROShengji"), (info, args) => {
            // Nothing is attached when the view or the loaded asset is gone by the time loading
            // completes.
            if (this == null || gameObject == null || info == null) {

            }
            else {
                if (info.assetsData.DebugObj == null) return;
                GameObject _loadObj = (GameObject)info.assetsData.DebugObj;
                for(int i =0;i< _list.Count; i++) {
                    GameObject go = NGUITools.AddChild(_list[i].gameObject, _loadObj);
                    go.SetActive(true);
                }
			}
        });
    }

    /// <summary>
    /// Creates a ShowRoleEx for the role config and parents it to the slot ShowRole renamed to this
    /// sid. Once loaded, the model sits at the origin or at the GameOverRoleConfig deviation (x, y,
    /// z). The slot itself moves along x by mPosOffset for the role count, like the info slots.
    /// </summary>
    void LoadHeroModel(string sid, int roleCount, Transform roleModels) {
        Transform _modelTransform = roleModels.Find(sid);

        ShowRoleEx _showRole = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), null, showRole => {
            showRole.transform.localPosition = Vector3.zero;
            GameOverRoleConfig tableData = Config.get<GameOverRoleConfig>(sid);
            if (tableData != null) {
                showRole.transform.localPosition = new Vector3(tableData.Deviation[0], tableData.Deviation[1], tableData.Deviation[2]);
            }
        });

        Utils.setParent(_showRole.transform, _modelTransform, true);
        _modelTransform.localPosition = new Vector3(_modelTransform.localPosition.x + mPosOffset[roleCount], _modelTransform.localPosition.y, _modelTransform.localPosition.y);
    }

    /// <summary>
    /// Fills the currency table; MAZE returns at once. Empty money and exp strings in OverData are
    /// replaced with "0" and kept for later readers. The exp row shows mAddExp rather than
    /// OverData.Role.exp.
    /// </summary>
    void ShowAwardData() {
        if (LevelDB.type == Def.eSceneType.MAZE) { return; }
        W_infos.gameObject.SetActive(true);
        FUILabel lv = Utils.FindObj<FUILabel>(W_infos, "Table/lv/val");
        FUILabel exp = Utils.FindObj<FUILabel>(W_infos, "Table/exp/val");
        FUILabel rmb = Utils.FindObj<FUILabel>(W_infos, "Table/rmb/val");
        FUILabel gold = Utils.FindObj<FUILabel>(W_infos, "Table/gold/val");
        FUILabel nebula = Utils.FindObj<FUILabel>(W_infos, "Table/nebula/val");
        FUILabel star = Utils.FindObj<FUILabel>(W_infos, "Table/star/val");
        FUILabel integral = Utils.FindObj<FUILabel>(W_infos, "Table/integral/val");
        FUILabel armyMoney = Utils.FindObj<FUILabel>(W_infos, "Table/armyMoney/val");

        lv.setText(UserInfoModel.inst.Lv.ToString());
        OverData.Role.money = string.IsNullOrEmpty(OverData.Role.money) ? "0" : OverData.Role.money;
        OverData.Role.exp = string.IsNullOrEmpty(OverData.Role.exp) ? "0" : OverData.Role.exp;
        long addexp = mAddExp;
        exp.setText("+" + addexp);
        
        gold.setText("+" + OverData.Role.money);
        nebula.setText("+" + OverData.Role.starSoul);
        // With a Guard Athena running total the line reads total plus this fight, e.g. 12 and 3
        // give " 12+3"; otherwise "+3".
        if (GuardAthenaModel.inst.TotalStar > 0)
            star.setText(" " + GuardAthenaModel.inst.TotalStar + "+" + OverData.mLevelStar);
        else star.setText("+" + OverData.mLevelStar);
        integral.setText("+" + OverData.Integral);
        // The army money row turns on when positive; the switch below can turn it off again.
        if (OverData.army_money > 0) {
            armyMoney.transform.parent.gameObject.SetActive(true);
            armyMoney.setText("+" + OverData.army_money);
        }

        // Per-type row changes: legion bosses and Hades drop star, level and exp; FighterEx keeps
        // only level, exp, gold and a diamond row; the trial and summon types show army money and
        // hide nebula.
        switch (LevelDB.type) {
            case Def.eSceneType.ARMYBOSS:
            case Def.eSceneType.HadesInvasion:
                star.transform.parent.gameObject.SetActive(false);
                lv.transform.parent.gameObject.SetActive(false);
                exp.transform.parent.gameObject.SetActive(false);
                Utils.FindObj<UITable>(W_infos, "Table").Reposition();
                break;
            case Def.eSceneType.FighterEx:
                star.transform.parent.gameObject.SetActive(false);
                nebula.transform.parent.gameObject.SetActive(false);
                integral.transform.parent.gameObject.SetActive(false);
                armyMoney.transform.parent.gameObject.SetActive(false);
                rmb.transform.parent.gameObject.SetActive(true);
                int _rmbCount = 0;
                // First award whose goods type is rmb; none found leaves the count at 0.
                AwardData _awardData = OverData.Awards.Find(o => o.mGoodsType.Equals(Def.GoodsResType.rmb));
                if (_awardData != null)
                {
                    _rmbCount = (int)_awardData.mCount;
                }
                rmb.text = string.Format("+{0}",_rmbCount);
                Utils.FindObj<UITable>(W_infos, "Table").Reposition();
                break;
            case Def.eSceneType.ArmyTrialLevel:
                armyMoney.transform.parent.gameObject.SetActive(true);
                nebula.transform.parent.gameObject.SetActive(false);
                break; 
            case Def.eSceneType.ArmySummonBoss:
                armyMoney.transform.parent.gameObject.SetActive(true);
                nebula.transform.parent.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Credits this fight's rewards to the local models, the role exp award first and then each
    /// other award in list order.
    /// </summary>
    void AddAwardProp() {
        AwardData expData = OverData.GetRoleExpData();
        if (expData != null && expData.mCount > 0) {
            // The award carries the exp this fight adds (as role_money beside it carries its gold);
            // it is credited here once, and the loop below passes it over. A level-up's popup comes as
            // GameOverView is left, but leaving the tower, the crystal battle, guard Athena, galaxy or
            // honour war sifting raises none: their wins raise it here.
            long addExp = expData.mCount;
            mAddExp = addExp;
            UserInfoModel.inst.AddExp(addExp, LevelDB.type == Def.eSceneType.ClimbTower
                || LevelDB.type == Def.eSceneType.CrystalBattle || LevelDB.type == Def.eSceneType.GuardAthena
                || LevelDB.type == Def.eSceneType.Galaxy || LevelDB.type == Def.eSceneType.HonourWar_Sifting);
        }

        // Guide fights stop after the exp.
        if (LevelDB.type == Def.eSceneType.GUIDE) { return; }
        for (int i = 0; i < OverData.Awards.Count; i++) {

            // null0 entries are skipped, and so is the role_exp award, which was already credited.
            if (OverData.Awards[i].mAwardType != AwardType.null0 && OverData.Awards[i].mAwardType != AwardType.role_exp) {
                if (OverData.Awards[i].mAwardType == AwardType.hero_exp) {
                    // The hero sid comes from the model info when present, otherwise from the exp
                    // info; a hero not in the bag gets nothing.
                    string _heroSid = OverData.Awards[i].m_heroModelInfo == null ?
                        OverData.Awards[i].m_heroExpInfo.id : OverData.Awards[i].m_heroModelInfo.sid;
                    RoleData _data = BagModel.inst.GetRoleDataBySid(_heroSid);

                    if (_data != null) {
                        _data.Exp += (int)OverData.Awards[i].mCount;
                    }
                }
                else if (OverData.Awards[i].mAwardType == AwardType.prop && Def.eSceneType.ArmyTrialLevel == LevelDB.type
                    && GameConfig.get<ArmyTrialOutItemCfg>("1").sid.Contains(OverData.Awards[i].mItemData.baseData.id)) {//展示专属奖励
                    // The exclusive trial prop goes to the legion, not the bag; the awards after it are still credited.
                    continue;
                }
                else {
                    ItemUtils.AddAward(OverData.Awards[i]);
                }
            }
        }
    }

    /// <summary>
    /// 添加诸神之战奖励
    /// </summary>
    void AddThreeWorldAwardProp() {
        // The role's exp string is read as the account's new total; the gain is the difference
        // from the current exp. A missing or zero value clamps to 0.
        long addExp = Utils.StrToLong(OverData.Role.exp) - UserInfoModel.inst.Exp;
        // E.g. an exp string of "5200" with 5000 held gives 200.
        if (addExp < 0) addExp = 0;
        mAddExp = addExp;
        UserInfoModel.inst.AddExp(addExp, false);

        // Gold is skipped for guide scenes; every other currency field is added even when it is 0.
        if (LevelDB.type != Def.eSceneType.GUIDE) UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, Utils.StrToLong(OverData.Role.money));
        // 入口与miss无法同时出现，添加时添加和入口相异的货币
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, OverData.m_rmb);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinSociaty, OverData.army_money);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, OverData.Role.starSoul);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, OverData.m_arena_some_money);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.GalaxyCoin, OverData.m_galaxy_money);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.GalaxyRTPVP, OverData.m_galaxyRtPvp_money);

        // Hero exp comes from OverData.Heros here rather than from hero_exp awards, and then every
        // award of any type goes through ItemUtils.AddAward.
        if (OverData.Heros.Count > 0) {
            for (int i = 0; i < OverData.Heros.Count; i++) {
                RoleData _data = BagModel.inst.GetRoleDataBySid(OverData.Heros[i].id);
                if (_data != null) {
                    _data.Exp += OverData.Heros[i].exp;
                }
            }

        }

        for (int i = 0; i < OverData.Awards.Count; i++) {
            ItemUtils.AddAward(OverData.Awards[i]);
        }
    }
    ///<param name="lv">lv.</param>
    ///<param name="exp">exp.</param>
    ///<param name="gold">gold.</param>
    ///<param name="rmb">rmb.</param>
    ///<param name="nebula">nebula.</param>
    ///<param name="star">star.</param>
    void EnableInfos(bool lv, bool exp, bool gold, bool rmb, bool nebula, bool star, bool integral) {
        if (LevelDB.type == Def.eSceneType.MAZE) { return; }
        W_infos.gameObject.SetActive(true);
        W_infos.Find("Table/lv").gameObject.SetActive(lv);
        W_infos.Find("Table/exp").gameObject.SetActive(exp);
        W_infos.Find("Table/gold").gameObject.SetActive(gold);
        W_infos.Find("Table/nebula").gameObject.SetActive(nebula);
        W_infos.Find("Table/star").gameObject.SetActive(star);
        W_infos.Find("Table/integral").gameObject.SetActive(integral);
        W_infos.Find("Table").GetComponent<UITable>().repositionNow = true;
    }

    /// <summary>
    /// 星际争霸 设置排名上升数据
    /// </summary>
    public void ShowGalaxyRankUp() {
        mGalaxyScore.setText(Lang.@get("galaxyOverWinNum", (OverData.WinNum + ":" + (3 - OverData.WinNum))));
        // 等级
        if (TeamFightLoadingModel.inst.OldRank == TeamFightLoadingModel.inst.NowRank) {
            mGalaxyRankNoUp.gameObject.SetActive(true);
            FUILabel _rank = find<FUILabel>(mGalaxyRankNoUp, "Rank");
            _rank.setText(TeamFightLoadingModel.inst.NowRank.ToString());
        }
        else {
            mGalaxyRank.gameObject.SetActive(true);
            if (TeamFightLoadingModel.inst.OldRank >= 10000) {
                mGalaxyOldRank.setText(Lang.@get("noAddRank"));
            }else {
                mGalaxyOldRank.setText(TeamFightLoadingModel.inst.OldRank.ToString());
            }
            mGalaxyNowRank.setText(TeamFightLoadingModel.inst.NowRank.ToString());
        }
        // 全部奖励
        ShowGalaxyTimeAward(TeamFightLoadingModel.inst.NowRank);
    }

    /// <summary>
    /// 显示星际争霸 每日排名奖励
    /// </summary>
    /// <param name="rank"></param>
    public void ShowGalaxyTimeAward(int rank) {
        // One resource cell per entry of the rank award table, labelled "x" plus the count, e.g.
        // "x200".
        Dictionary<Def.GoodsResType, int> _temp = GalaxyBattleModel.inst.GetRankAwardBy(rank);
        foreach (var _t in _temp) {
            CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, mGalaxyTimeAward.transform);
            item.InitCommonItem(_t.Key, false, true, 
                new CommonResourceInfo() {
                    Re_Type = _t.Key, Re_Percent_Num = "x" + _t.Value, 
                    C_IsClick = true,
                    C_Scroll = true
                }, 
                (go) => {
                mGalaxyTimeAward.repositionNow = true;
            });
        }
    }

    /// <summary>
    /// 更新诸神之战积分
    /// </summary>
    public void LaodRTPVPInfo() {
        // The grade comes from the new integral, and the gain is new minus the old integral kept
        // in the model: 1250 after 1200 shows "+50". The score shows the player's wins against the
        // opponent's, from the model.
        GalaxyRTPVPGradeConfig _grade = GalaxyRTPVPModel.Inst.GetGradeByIntegral(OverData.Integral);
        mRTPVPGradeIcon.load(_grade.icon);
        mRTPVPGradeName.setText(_grade.name);

        mRTPVPIntegral.setText(Lang.@get("galaxyRTPVP_game_win", ("+" + (OverData.Integral - GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral))));
        // 玩家当前战胜
        mRTPVPScore.setText(Lang.@get("galaxyOverWinNum", (GalaxyRTPVPModel.Inst.CurrentPlayer.WinNum + ":" + GalaxyRTPVPModel.Inst.CurrentOpponen.WinNum)));
    }

    void SharePve() {
        if (ShareModel.inst.IsSharePve) {
        }
    }

    /// <summary>
    /// Items and RelicExploreCount go into the item grid as cells, while diamonds, guild coin, gold
    /// and relic become Gf_resItem clones in the resource grid showing an icon and "+count". Other
    /// types are not shown, and the resource grid is laid out once at the end.
    /// </summary>
    void ShowGuildFightAward() {
        for (int i = 0; i < OverData.Awards.Count; i++) {
            long _count = OverData.Awards[i].mCount;
            Def.GoodsResType _type = OverData.Awards[i].mGoodsType;
            if (_type == Def.GoodsResType.item) {
                ItemData itemData = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, Gf_itemGrid.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                    C_IsClick = true,
                    C_Scroll = true,
                    I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemData.sid)
                }, (go, info) => {
                    Gf_itemGrid.repositionNow = true;
                });
            }else if (_type == Def.GoodsResType.RelicExploreCount) {
                ItemData itemData = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, Gf_itemGrid.transform);
                item.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(new GeneralCommonInfo() { C_IsClick = true ,C_Scroll = true },OverData.Awards[i].mGoodsType, OverData.Awards[i].mCount),
                    (go, info) => {
                        Gf_itemGrid.repositionNow = true;
                    });
            }else if (_type == Def.GoodsResType.rmb 
                || _type == Def.GoodsResType.coinSociaty 
                || _type == Def.GoodsResType.money
                || _type == Def.GoodsResType.Relic) {
                GameObject _copy = NGUITools.AddChild(Gf_resGrid.gameObject, Gf_resItem);
                _copy.SetActive(true);
                _copy.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(_type));
                _copy.transform.Find("count").GetComponent<FUILabel>().setText("+" + _count);
            }
        }
        Gf_resGrid.Reposition();
    }

    /// <summary>
    /// Items are shown at 0.8 scale with the equip check, every other non-role type goes through
    /// LoadAwardItem, and a relayout is requested now and after each cell loads.
    /// </summary>
    void ShowPropAward(UITable _table) {
        for (int i = 0; i < OverData.Awards.Count; i++) {
            if (OverData.Awards[i].mGoodsType == Def.GoodsResType.item) {
                ItemData itemData = OverData.Awards[i].mItemData;
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, _table.transform);
                item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                    C_IsClick = true,
                    C_Size = 0.8f,
                    I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemData.sid)
                }, (go, info) => _table.repositionNow = true);
            }else if (OverData.Awards[i].mGoodsType != Def.GoodsResType.role) {
                CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, _table.transform);
                ItemUtils.LoadAwardItem(item, OverData.Awards[i], new GeneralCommonInfo { C_IsClick = true, C_Size = 0.8f }, (go, info) => _table.repositionNow = true);
            }
        }
        _table.repositionNow = true;
    }

    /// <summary>
    /// 爬塔楼层奖励展示
    /// </summary>
    void ShowClimbTowerFloorAward() {
        // Only when the floor-pass bonus list has entries: a GetAwardView under this widget shows
        // it, with a tip naming the current floor placed 75 units up and restyled to a 30-size
        // outlined label.
        if (OverData.AdditionAward.Count > 0) {
            CommonGetAwardView _item = GetWidgets<CommonGetAwardView>(
                RootView.ViewInfo.DicGet("GetAwardView"), transform);

            _item.SetTips(Lang.@get("ClimbTower_PassFloorAwardTips",
            ClimbTowerModel.Inst.CurFloorIndex), new Vector3(0, 75, 0));
            _item.ChangeTips(30, false, UILabel.Effect.Outline, Color.white, Color.white, Color.white, Color.black);
            _item.ShowAwards(OverData.AdditionAward);
        }
    }

    #region 万神远征战斗结算
    void ShowFetterRoadInfo()
    {
        // The fastest-time line falls back to its no-record text when the boss's WTime is 0 or
        // less.
        FR_MyTime.setText(Lang.@get("FetterRoad_Tips48", OverData.mPassTime));
        //获得快速倍数完成的时间
        if (FetterRoadModel.Inst.CurBossData.WTime <= 0)
            FR_FastTime.setText(Lang.@get("FetterRoad_Tips56"));
        else FR_FastTime.setText(Lang.@get("FetterRoad_Tips49", FetterRoadModel.Inst.CurBossData.WTime));
        // With no stars, the win line is blank and the star row hidden; otherwise the win line
        // names the boss and the row is sized to the star count.
        if(OverData.mLevelStar <= 0)
        {
            FR_WinLab.setText("");
            FR_Stars.gameObject.SetActive(false);
        }else
        {
            FR_WinLab.setText(Lang.@get("FetterRoad_Tips47", FetterRoadModel.Inst.CurBossData.DB.name1));
            FR_Stars.gameObject.SetActive(true);
            GameObject _star1;
            // Destroy takes effect at frame end, so childCount in the next loop still counts those
            // children; the second loop only adds copies when there were fewer children than
            // stars.
            for (int k = OverData.mLevelStar; k < FR_Stars.childCount; k++)
                GameObject.Destroy(FR_Stars.GetChild(k).gameObject);
            _star1 = FR_Stars.GetChild(0).gameObject;
            for (int k = FR_Stars.childCount; k < OverData.mLevelStar; k++)
            {
                GameObject copyObj = GameUtils.AddChild(_star1, FR_Stars);
                copyObj.SetActive(true);
                // Copies line up 40 units apart from the first star: two children and three stars
                // add one copy at the first star's x plus 80.
                copyObj.transform.localPosition = new Vector3(_star1.transform.localPosition.x + k * 40, 0, 0);
            }
        }
        // With awards, the tips name the current level and each award gets a cell: items as
        // CommonItem, everything else as a Gf_resItem clone with icon and "+count". With none, the
        // whole award block is hidden.
        if (OverData.Awards.Count > 0)
        {
            FR_Awards.parent.gameObject.SetActive(true);
            FR_Awards.parent.Find("Tips").GetComponent<FUILabel>().text = Lang.@get("FetterRoad_Tips28",
                FetterRoadModel.Inst.GetLevelData(FetterRoadModel.Inst.CurLevelId).DB.name);
            for (int i = 0; i < OverData.Awards.Count; i++)
            {
                long _count = OverData.Awards[i].mCount;
                Def.GoodsResType _type = OverData.Awards[i].mGoodsType;
                if (_type == Def.GoodsResType.item)
                {
                    ItemData itemData = OverData.Awards[i].mItemData;
                    CommonItem item = GetWidgets<CommonItem>(W_itemPrefab, FR_Awards.transform);
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData.baseData, itemData.count, "", false) {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowNum = true,
                        C_Size = 0.8f,
                        I_Equiped = HeroRoleModel.inst.CheckItemSidIsCanBeEquiped(itemData.sid)
                    }, (go, info) => {
                        Gf_itemGrid.repositionNow = true;
                    });
                }
                else
                {
                    GameObject _copy = NGUITools.AddChild(FR_Awards.gameObject, Gf_resItem);
                    _copy.SetActive(true);
                    _copy.GetComponent<FUITexture>().load(GameUtils.GetIconPathByGoodsResType(_type));
                    _copy.transform.Find("count").GetComponent<FUILabel>().setText("+" + _count);
                }
            }
            FR_Awards.GetComponent<UIGrid>().repositionNow = true;
        }
        else
        {
            FR_Awards.parent.gameObject.SetActive(false);
        }
    }
    #endregion
}
