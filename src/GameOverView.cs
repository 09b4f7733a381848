/*
 * Drives the end-of-battle screen and the way out of the battle scene. OnOver stores the result
 * and the level config, then adds a log, win or fail child view under Content, choosing by battle
 * mode and Result. AgainClick and NextClick choose, by level type, which screen MainUIController
 * is told to open next and then dispatch GameOverClose. Some modes wait for a network reply before
 * closing. VideoClick and HelpClick set the G_IsVideo and G_IsHelp flags, which OnClose and
 * DoSomeThing read to choose how the scene is left. Every handler reads G_levelDb and G_gameOver,
 * so OnOver must run before any click or close.
 */
using System;
using static Def;
using System.Collections.Generic;
using UnityEngine;

public class GameOverView : BaseView
{
    /// <summary>
    /// Parent transform found by name in Awake; every result view built in OnOver is placed under
    /// it.
    /// </summary>
    private Transform G_Content;
    /// <summary>
    /// Template transforms for the win, fail and log views, taken from ViewInfo.TransfDic by key in
    /// Awake; OnOver passes one of them with G_Content to GetWidgets.
    /// </summary>
    private Transform G_winView;
    private Transform G_failView;
    private Transform G_LogView;

    /// <summary>
    /// Set to true only by VideoClick; OnClose and DoSomeThing read it to take the replay branch,
    /// which dispatches BattleBackShow instead of going back to a menu.
    /// </summary>
    private bool G_IsVideo = false;
    /// <summary>
    /// Set to true only by HelpClick; it selects the helper exit in OnClose and DoSomeThing, and in
    /// GuardAthena it also skips the model cache refresh.
    /// </summary>
    private bool G_IsHelp = false;
    /// <summary>
    /// Level config taken from BattleSceneManager in OnOver; its type field is the key every switch
    /// in this class branches on.
    /// </summary>
    private LevelConfig G_levelDb;
    /// <summary>
    /// Background texture; OnOver loads the level's modelResBg into it.
    /// </summary>
    private FUITexture m_Back;
    /// <summary>
    /// Result data passed to OnOver; Result == 1 is the value every branch here treats as a win,
    /// and mLevelStar is forwarded to the PVE achievement event.
    /// </summary>
    private GameOverData G_gameOver;
    /// <summary>
    /// Caches the child templates and the background, clears sound, and subscribes to
    /// ReportSuccess; the subscription is removed again in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        G_Content = transform.Find("Content");
        G_winView = ViewInfo.TransfDic["winView"];
        G_failView = ViewInfo.TransfDic["failView"];
        G_LogView = ViewInfo.TransfDic["logView"];
        m_Back = find<FUITexture>("Back");
        Audio.ClearSound();

        // A successful bug report raises ReportSuccess, and ReportHandler then starts the cooldown
        // that ReportClick checks.
        GlobalEvent.add(eEventName.ReportSuccess, new GameEventHandler(ReportHandler));
    }

    /// <summary>
    /// Entry point for the result data; it must be called before any button handler or close,
    /// because those handlers read G_levelDb and G_gameOver without checking them for null.
    /// </summary>
    public void OnOver(GameOverData gameOver)
    {
        Log.l("OnOver星级:", gameOver.mLevelStar);
        G_gameOver = gameOver;
        G_levelDb = BattleSceneManager.inst.LevelDB;
        // The background is loaded from the level's own resource, so every mode gets its own
        // backdrop.
        m_Back.load(G_levelDb.modelResBg);
        // The battle HUD and the realtime galaxy battle UI are closed before the result view is
        // added, so the two do not overlap.
        GlobalEvent.dispatch(eEventName.BattleUIClose);
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);
        // The order of these checks matters: a log battle wins over every level type, and the
        // boss-style modes come before any Result test.
        if (BattleBackModel.inst.IsLogBattle)
        {
            // In a log battle the playback UI is closed as well, and only the log view is shown,
            // whatever the result.
            GlobalEvent.dispatch(eEventName.BattleBackClose);
            GameLogView logView = GetWidgets<GameLogView>(G_LogView, G_Content);
            logView.ShowView(gameOver);
        }
        else if (G_levelDb.type == Def.eSceneType.ARMYBOSS || G_levelDb.type == Def.eSceneType.HadesInvasion || G_levelDb.type == eSceneType.ArmyTrialLevel || G_levelDb.type == Def.eSceneType.ArmySummonBoss)
        {
            // ARMYBOSS, HadesInvasion, ArmyTrialLevel and ArmySummonBoss always get the win view;
            // for example an ARMYBOSS battle with Result 0 still reaches GameWinView, because the
            // Result test is never reached for these types.
            GameWinView gameWinView = GetWidgets<GameWinView>(G_winView, G_Content);
            gameWinView.ShowView(gameOver);
        }else if (BuddySystemModel.s_instance.isBuddyBattle) {
            Log.l("好友切磋");
            if (gameOver.Result == 1)
            {
                // The guide hook runs only on the win path, and it runs before the win view is
                // requested.
                GuideDoSomething();
                var gameWinView = GetWidgets<GameWinView>(G_winView, G_Content);
                gameWinView.ShowView(gameOver);
            }
            else
            {
                GameFailView fail = GetWidgets<GameFailView>(G_failView, G_Content);
                fail.ShowView(gameOver);
            }
        }
        else if (G_levelDb.type == Def.eSceneType.HonourWar_Finals)
        {
            // HonourWar finals, and the TeamServerWar group and final stages in the next branch,
            // use the log view for both outcomes.
            GameLogView logView = GetWidgets<GameLogView>(G_LogView, G_Content);
            logView.ShowView(gameOver);
        }else if(G_levelDb.type == Def.eSceneType.TeamServerWarGroup || 
                 G_levelDb.type == Def.eSceneType.TeamServerWarFinal)
        {
            GameLogView logView = GetWidgets<GameLogView>(G_LogView, G_Content);
            logView.ShowView(gameOver);
        }
        else
        {
            
            // Every other mode: Result 1 shows the win view with the guide hook, and any other
            // value shows the fail view.
            if (gameOver.Result == 1)
            {
                GuideDoSomething();
                GameWinView gameWinView = GetWidgets<GameWinView>(G_winView, G_Content);
                gameWinView.ShowView(gameOver);
            }
            else
            {
                GameFailView fail = GetWidgets<GameFailView>(G_failView, G_Content);
                fail.ShowView(gameOver);
            }
        }

        // Music is stopped only for realtime galaxy PVP, after the result view has already been
        // added.
        if (G_levelDb.type == eSceneType.GalaxyRTPVP) Audio.StopMusic();
    }
    /// <summary>
    /// Tells GuideModel that the game-over module has finished loading, so the guide can continue
    /// on the win screen.
    /// </summary>
    private void GuideDoSomething() {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.GameOverView);
    }

    /// <summary>
    /// Tears down the battle after the view closes. A log battle only closes the view; otherwise
    /// the path is chosen by level type first and then by the video/help flags, and every non-log
    /// path ends with ClearBattleLogInfo.
    /// </summary>
    protected override void OnClose()
    {
        if (BattleBackModel.inst.IsLogBattle)
        {
            base.OnClose();
        }
        else
        {
            // Cleanup shared by every non-log path: cached role displays are hidden and the galaxy
            // team result model is cleared before any scene exit.
            ShowRoleEx.HideCacheInstantied();
            GalaxyTeamOverModel.inst.Clear();

            // GuardAthena disposes its battle data here but never calls ExitScene outside the
            // helper branch.
            if (G_levelDb.type == eSceneType.GuardAthena)
            {
                if (!G_IsHelp)
                {
                    // Each model the GuardAthena battle roles use is stamped as just used by
                    // writing Time.time into LastActionTime; entries not found in the cache are
                    // skipped.
                    List<RoleData> _list = GuardAthenaModel.inst.GetCacheBattleRoles();
                    for (int i = 0; i < _list.Count; i++)
                    {
                        string _path = Paths.getModelPath(_list[i].baseData.modelResName);
                        CacheInfoData _cacheObj = AssetsCachePool.GetFromCache(_path);
                        if (_cacheObj != null)
                            _cacheObj.LastActionTime = Time.time;
                    }

                    // One more role model, named by config id, is loaded into the cache pool with
                    // no callback.
                    RoleConfig _config = GameConfig.get<RoleConfig>("1000001");
                    AssetsCachePool.Load(null, Paths.getModelPath(_config.modelResName));
                }

                // Battle data is disposed before either the replay or the helper exit runs.
                BattleSceneManager.inst.DisposeSceneBattleData();
                if (G_IsVideo)
                {
                    // GameOverCamp is only filled in when it still holds -1, so a value set
                    // earlier in the battle is kept; otherwise the Result is stored there.
                    if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;

                    // A SyncUiEvent is created and passed to BattleBackShow listeners, and
                    // TryFinish is called after dispatch returns.
                    SyncUiEvent _event = new SyncUiEvent(true);
                    GlobalEvent.dispatch(eEventName.BattleBackShow, _event);

                    _event.TryFinish();
                }
                else if (G_IsHelp)
                {
                    // The helper exit goes through a scene-loading transition; the flag,
                    // ExitScene(true) and HelperShow(false) all run inside the callback, after
                    // loading.
                    SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                        () =>
                        {
                            NoticeModel.inst.m_GameFailHelper = true;
                            BattleSceneManager.inst.ExitScene(true);
                            GlobalEvent.dispatch(eEventName.HelperShow, false);
                        }));
                }
                // In GuardAthena, base.OnClose and clearing MainUIController.s_CallBack happen for
                // every flag combination.
                if (G_IsVideo || G_IsHelp)
                {
                    base.OnClose();
                    MainUIController.s_CallBack = null;
                }
                else
                {
                    base.OnClose();
                    MainUIController.s_CallBack = null;
                }

            }
            else if (G_levelDb.type == eSceneType.GUIDE)
            {
                // The tutorial level only closes the view: no scene exit, replay or level-up
                // handling.
                base.OnClose();
            }
            else
            {
                // Normal exit, with neither replay nor help chosen.
                if (!G_IsVideo && !G_IsHelp)
                {
                    // ClimbTower and CrystalBattle leave the scene at once, without a loading
                    // transition and without the level-up or function-unlock checks.
                    if (G_levelDb.type == Def.eSceneType.ClimbTower ||
                        G_levelDb.type == Def.eSceneType.CrystalBattle)
                    {
                        BattleSceneManager.inst.ExitScene(true);
                        base.OnClose();
                    }
                    else
                    {
                        // Every other mode exits inside the loading callback, so ExitScene(true),
                        // base.OnClose and the unlock check all wait for the transition.
                        SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                            () =>
                            {
                                BattleSceneManager.inst.ExitScene(true);
                                base.OnClose();
                                // Function unlocks are checked only after a win, and never for
                                // Galaxy or HonourWar_Sifting.
                                if (G_gameOver.Result == 1 && G_levelDb.type != Def.eSceneType.Galaxy && G_levelDb.type != Def.eSceneType.HonourWar_Sifting)
                                {
                                    // Example: OldLv 12 and Lv 13 dispatch UserInfoLvChange(12,
                                    // 13) and run CheckFunByPveID from its callback; OldLv 13 and
                                    // Lv 13 call CheckFunByPveID directly.
                                    if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
                                        GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv,
                                            new CallBack(
                                                () =>
                                                {
                                                    FunOpenManager.GetInstance()
                                                        .CheckFunByPveID(G_levelDb.id, null);
                                                }));
                                    else
                                        FunOpenManager.GetInstance().CheckFunByPveID(G_levelDb.id, null);
                                }

                            }));
                    }
                }
                else if (G_IsHelp)
                {
                    // Helper exit for the other modes: the view closes first inside the loading
                    // callback, then the helper flag is set and the scene is left.
                    SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                        () =>
                        {
                            base.OnClose();
                            NoticeModel.inst.m_GameFailHelper = true;
                            BattleSceneManager.inst.ExitScene(true);
                            // ArenaMore asks the server again for its info after leaving, before
                            // the helper view is hidden.
                            if (G_levelDb.type == Def.eSceneType.ArenaMore)
                            {
                                GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(null);
                            }
                            GlobalEvent.dispatch(eEventName.HelperShow, false);
                        }));
                }
                else
                {
                    // Replay path, reached only when G_IsVideo is set and G_IsHelp is not.
                    // ExitScene gets false here, unlike the true passed on the other paths.
                    BattleSceneManager.inst.ExitScene(false);
                    // After a win with a level rise, replay only starts from the UserInfoLvChange
                    // callback, after the level-up display; otherwise BattleBackShow is dispatched
                    // at once.
                    if (G_gameOver.Result == 1)
                    {
                        if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
                            GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv,
                                UserInfoModel.inst.Lv,
                                new CallBack(
                                    () =>
                                    {
                                        if (BattleBackModel.inst.GameOverCamp == -1)
                                        {
                                            BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                                        }
                                        SyncUiEvent _event = new SyncUiEvent(true);
                                        GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                                        _event.TryFinish();
                                    }));
                        else
                        {
                            if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                            SyncUiEvent _event = new SyncUiEvent(true);
                            GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                            _event.TryFinish();
                        }
                    }
                    else
                    {
                        // A loss starts replay at once, with the same fill-only-when--1 rule for
                        // GameOverCamp.
                        if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                        SyncUiEvent _event = new SyncUiEvent(true);
                        GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                        _event.TryFinish();
                    }
                    // The view closes right after the replay is started, and the pending main UI
                    // callback is dropped.
                    base.OnClose();
                    MainUIController.s_CallBack = null;

                }
            }
            // Battle log info is cleared last on every non-log path, including those whose exit is
            // still waiting in a loading callback.
            BattleSceneManager.inst.ClearBattleLogInfo();
        }
    }

    /// <summary>
    /// Runs the same teardown steps as OnClose's non-log branch but never calls base.OnClose, and
    /// its GUIDE branch does nothing; VideoClick calls it directly, so G_IsVideo is already true
    /// and the replay branch is taken unless G_IsHelp is also set.
    /// </summary>
    private void DoSomeThing()
    {
        ShowRoleEx.HideCacheInstantied();
        GalaxyTeamOverModel.inst.Clear();

        if (G_levelDb.type == eSceneType.GuardAthena)
        {
            if (!G_IsHelp)
            {
                // Same cache refresh as in OnClose: models used by the cached GuardAthena roles
                // are marked as used now, then the fixed role model is loaded.
                List<RoleData> _list = GuardAthenaModel.inst.GetCacheBattleRoles();
                for (int i = 0; i < _list.Count; i++)
                {
                    string _path = Paths.getModelPath(_list[i].baseData.modelResName);
                    CacheInfoData _cacheObj = AssetsCachePool.GetFromCache(_path);
                    if (_cacheObj != null)
                        _cacheObj.LastActionTime = Time.time;
                }

                RoleConfig _config = GameConfig.get<RoleConfig>("1000001");
                AssetsCachePool.Load(null, Paths.getModelPath(_config.modelResName));
            }

            // Battle data is disposed before the replay or helper exit, as in OnClose.
            BattleSceneManager.inst.DisposeSceneBattleData();
            if (G_IsVideo)
            {
                // GameOverCamp keeps any earlier value; only -1 is replaced by the Result.
                if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                SyncUiEvent _event = new SyncUiEvent(true);
                GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                _event.TryFinish();
            }
            else if (G_IsHelp)
            {
                SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                    () =>
                    {
                        NoticeModel.inst.m_GameFailHelper = true;
                        BattleSceneManager.inst.ExitScene(true);
                        GlobalEvent.dispatch(eEventName.HelperShow, false);
                    }));
            }
            if (G_IsVideo || G_IsHelp)
            {
                MainUIController.s_CallBack = null;
            }
            else
            {
                MainUIController.s_CallBack = null;
            }

        }
        else if (G_levelDb.type == eSceneType.GUIDE)
        {

        }
        else
        {
            // Normal exit: ClimbTower and CrystalBattle leave at once, and other modes leave
            // inside the loading callback, followed by the win-only unlock check.
            if (!G_IsVideo && !G_IsHelp)
            {
                if (G_levelDb.type == Def.eSceneType.ClimbTower ||
                    G_levelDb.type == Def.eSceneType.CrystalBattle)
                {
                    BattleSceneManager.inst.ExitScene(true);
                }
                else
                {
                    SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                        () =>
                        {
                            BattleSceneManager.inst.ExitScene(true);
                            if (G_gameOver.Result == 1 && G_levelDb.type != Def.eSceneType.Galaxy && G_levelDb.type != Def.eSceneType.HonourWar_Sifting)
                            {
                                // The level-up check matches OnClose: a rise of level defers
                                // CheckFunByPveID into the UserInfoLvChange callback.
                                if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
                                    GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv,
                                        new CallBack(
                                            () =>
                                            {
                                                FunOpenManager.GetInstance()
                                                    .CheckFunByPveID(G_levelDb.id, null);
                                            }));
                                else
                                    FunOpenManager.GetInstance().CheckFunByPveID(G_levelDb.id, null);
                            }

                        }));
                }
            }
            else if (G_IsHelp)
            {
                // Helper exit through the loading transition; ArenaMore refreshes its info from
                // the server inside the callback.
                SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(
                    () =>
                    {
                        NoticeModel.inst.m_GameFailHelper = true;
                        BattleSceneManager.inst.ExitScene(true);
                        if (G_levelDb.type == Def.eSceneType.ArenaMore)
                        {
                            GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo(null);
                        }
                        GlobalEvent.dispatch(eEventName.HelperShow, false);
                    }));
            }
            else
            {
                // Replay path: the scene is left with ExitScene(false), then BattleBackShow is
                // dispatched, after the level-up display when a win raised the level.
                BattleSceneManager.inst.ExitScene(false);
                if (G_gameOver.Result == 1)
                {
                    if (UserInfoModel.inst.OldLv < UserInfoModel.inst.Lv)
                        GlobalEvent.dispatch(eEventName.UserInfoLvChange, UserInfoModel.inst.OldLv, UserInfoModel.inst.Lv,
                            new CallBack(
                                () =>
                                {
                                    if (BattleBackModel.inst.GameOverCamp == -1)
                                    {
                                        BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                                    }
                                    SyncUiEvent _event = new SyncUiEvent(true);
                                    GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                                    _event.TryFinish();
                                }));
                    else
                    {
                        if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                        SyncUiEvent _event = new SyncUiEvent(true);
                        GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                        _event.TryFinish();
                    }
                }
                else
                {
                    if (BattleBackModel.inst.GameOverCamp == -1) BattleBackModel.inst.GameOverCamp = G_gameOver.Result;
                    SyncUiEvent _event = new SyncUiEvent(true);
                    GlobalEvent.dispatch(eEventName.BattleBackShow, _event);
                    _event.TryFinish();
                }
                // The view stays open here; only the pending main UI callback is dropped.
                MainUIController.s_CallBack = null;

            }
        }
        // Battle log info is cleared after every branch.
        BattleSceneManager.inst.ClearBattleLogInfo();
    }





    protected override void OnDestroy()
    {
        // If a story is still active, it is stopped (its end exits its scene) before the view is destroyed.
        if (null != GameStoryManager.s_instance.m_gameSceneManager)
        {
            GameStoryManager.s_instance.OnStopGameStory();
        }

        // The base teardown runs after any story is stopped and before the final events.
        base.OnDestroy();

        // The realtime galaxy battle close event is sent again when the view is destroyed, after
        // the one sent in OnOver.
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);

        // Drops the ReportSuccess handler added in Awake, so ReportHandler cannot start a
        // coroutine on a destroyed view.
        GlobalEvent.remove(eEventName.ReportSuccess);
    }


    /// <summary>
    /// Seconds left before another bug report may be opened; 0 allows one, and Counter sets it to
    /// 10 and counts it down.
    /// </summary>
    private int coolDown = 0;
    /// <summary>
    /// Opens the bug report widget under this view when no cooldown is running; otherwise shows a
    /// tip with the seconds still left.
    /// </summary>
    public void ReportClick()
    {
        if(coolDown <= 0)
        {
            GetWidgets<BugReportWidget>(ViewInfo.TransfDic["BugReportWidget"], this.transform);
        }
        else
        {
            // The remaining coolDown value is passed into the localized text, so during a cooldown
            // of 7 the tip carries 7.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Bug_Report_Cooldown", coolDown), Vector3.zero);
        }
    }

    /// <summary>
    /// Called on ReportSuccess; the event arguments are ignored, and the only effect is starting
    /// the cooldown coroutine.
    /// </summary>
    public void ReportHandler(params object[] objs)
    {
        this.StartCoroutine(Counter());
    }

    /// <summary>
    /// Sets coolDown to 10 and lowers it by one after each one-second wait; for example it reads
    /// 10, then 9 after a second, and reaches 0 after about ten seconds, when reports open again.
    /// </summary>
    IEnumerator<WaitForSeconds> Counter()
    {
        coolDown = 10;
        while(coolDown > 0)
        {
            yield return new WaitForSeconds(1.0f);
            coolDown--;
        }
    }

    /// <summary>
    /// Retry button: the replay data is cleared, then by level type the screen MainUIController
    /// should open is chosen and GameOverClose is dispatched. Modes that must wait for server data
    /// return early and close from their callback instead.
    /// </summary>
    public void AgainClick()
    {
        BattleBackModel.inst.ClearData();
        // In fight-test mode no level-specific screen is chosen: the view closes at once with the
        // main UI suppressed.
        if (FightTestModel.IsTest)
        {
            GlobalEvent.dispatch(eEventName.GameOverClose);
            MainUIController.onDispatchEventNoShowMainUI = true;
            return;
        }
        var _levelType = G_levelDb.type;
        switch (_levelType)
        {
            // Arena retry forgets the selected opponent before going back to the arena view.
            case eSceneType.PVP:
                ArenaModel.Inst.currentFightRole = null;
                MainUIController.onShowedDispatchEvent = eEventName.ArenaViewShow;
                break;
            case eSceneType.PVE:
            case eSceneType.EmFuBen:
                string _levelId = string.Empty;
                if (!string.IsNullOrEmpty(_levelId))
                {
                    MainUIController.onShowedDispatchEvent = eEventName.LevelDescShow;
                    MainUIController.onShowedDispatchEventArgs = new object[] { new LevelShowInfo() { levelId = _levelId } };
                }
                else
                {
                    // s_ShowEventAndArgs holds event/argument rows: the first opens the
                    // description of this same level, keyed by G_levelDb.id, and the second closes
                    // the user title bar.
                    MainUIController.s_ShowEventAndArgs = new object[][]
                    {
                        new object[]{eEventName.LevelDescShow,new LevelShowInfo(){levelId =G_levelDb.id}},
                        new object[]{eEventName.UserTitleClose}
                    };
                }
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.MAZE:
                MainUIController.onShowedDispatchEvent = eEventName.MazeShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.ArenaMore:
                MainUIController.onShowedDispatchEvent = eEventName.ArenaMoreViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;

            case eSceneType.BOSSFIGHT:
                MainUIController.onShowedDispatchEvent = eEventName.BossFightInfoViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            // JIBAN sets only the event and leaves onDispatchEventNoShowMainUI unchanged.
            case eSceneType.JIBAN:
                MainUIController.onShowedDispatchEvent = eEventName.JiBanCopyViewShow;
                break;
            case Def.eSceneType.GuardAthena:
                // The defeat camp is reset to -1 before GuardAthenaIn asks for the next game with
                // this result, so that state does not carry into the new round.
                BattleSceneManager.inst.Scene.GameOverDefeatCamp = -1;

                GlobalEvent.dispatch(eEventName.GuardAthenaIn, new GuardAthenaParam()
                {
                    Method = "OnNextGame",
                    OverData = this.G_gameOver,
                });
                break;
            case eSceneType.SHARASOJYU:
                MainUIController.onShowedDispatchEvent = eEventName.SharasojyuShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.CLOTHFIGHT:
                MainUIController.onShowedDispatchEvent = eEventName.HeroRoleShow;
                // Argument order for HeroRoleShow: role Sid, bottom-info flag, hero role index,
                // index and role list, all read from HeroRoleModel at the time of the click.
                MainUIController.onShowedDispatchEventArgs = new object[]
                {
                    HeroRoleModel.inst.m_currentRoleConfig.Sid,
                    HeroRoleModel.inst.IsShowRoleInfoBottom,
                    HeroRoleModel.inst.MHeroRoleIndex,
                    HeroRoleModel.inst.mIndex,
                    HeroRoleModel.inst.mRoleList
                };
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.CLOTHTRIAL:
                {
                    // Tells the cloth trial screen to open its difficulty panel.
                    ClothTrialModel.s_instance.showDiffcultPanel = true;
                    MainUIController.onShowedDispatchEvent = eEventName.ClothTrialShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    break;
                }
            case eSceneType.ARMYBOSS:
                // Guild boss returns to its view only while both a guild id and a guild name are
                // set; otherwise no event is chosen and the view just closes.
                if (!SociatySystemModel.s_instance.m_sociatyID.IsNullOrEmpty()
                    && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
                {
                    MainUIController.onShowedDispatchEvent = eEventName.ArmyBossViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.ArmyTrialLevel:
            case eSceneType.ArmySummonBoss:
                if (!SociatySystemModel.s_instance.m_sociatyID.IsNullOrEmpty()
                    && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
                {
                    MainUIController.onShowedDispatchEvent = eEventName.ArmyTrialViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    // With a guild set, the trial view is told which panel to open: LevelTrial for
                    // ArmyTrialLevel, SummonBoss for ArmySummonBoss.
                    switch (_levelType)
                    {
                        case eSceneType.ArmyTrialLevel:
                            ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.LevelTrial;
                            break;
                        case eSceneType.ArmySummonBoss:
                            ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.SummonBoss;
                            break;
                    }
                }
                break;
            case eSceneType.HadesInvasion:
                MainUIController.onShowedDispatchEvent = eEventName.HadesInvasionShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.Galaxy:
                // Galaxy clears its team result and current battle info before returning to the
                // galaxy battle view.
                GalaxyTeamOverModel.inst.Clear();
                GalaxyLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.GalaxyBattleShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.GalaxyRTPVP:
                // After realtime galaxy PVP the data is reset either way; once the event time is
                // over the main UI opens with a tip, otherwise the RTPVP view opens again.
                if (GalaxyRTPVPModel.Inst.CheckRTPVPTimeOver())
                {
                    GalaxyRTPVPModel.Inst.ResetData();
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_fun_over"));
                }
                else
                {
                    GalaxyRTPVPModel.Inst.ResetData();
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.SummitPVPNetMult:
            case eSceneType.SummitPVPNetSolo:
                // Both summit PVP variants reset battle data and clear the loading battle info
                // before going back.
                SummitPVPNetModel.Inst.BattleOverResetBattleData();
                TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.SummitPVPNetShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.HonourWar_Sifting:
                GalaxyTeamOverModel.inst.Clear();
                TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.HonourWarShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.GuildFight:
                // Guild fight waits for the army info reply; the target screen is chosen and
                // GameOverClose sent in the callback, and the return skips the dispatch at the end
                // of the method.
                GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(new CallBack(() =>
                {
                    GuildFightCall();
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }));
                return;
            case eSceneType.GuildDefinitely:
                // GuildDefinitelyCall chooses the target screen after its requests, then runs this
                // callback to close the view; the return keeps the view from closing early.
                GuildDefinitelyCall(new CallBack(() =>
                {
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }));
                return;
            case Def.eSceneType.ACT_FB:
                MainUIController.onShowedDispatchEvent = eEventName.ActDuplicateShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                // The activity view gets a follow-up event with the current activity id and
                // current difficulty, so retry goes back to the same difficulty; NextClick passes
                // -1 instead.
                MainUIController.onShowedDispatchEventArgs = new object[] { eEventName.ActDuplicateDiffShow, ActDuplicateModel.inst.currActId, ActDuplicateModel.inst.currDifficulty };
                break;
            case Def.eSceneType.SaintiaCopy:
                MainUIController.onShowedDispatchEvent = eEventName.SaintiaCopyViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEventArgs = new object[] { eEventName.SaintiaCopyDiffShow, SaintiaCopyModel.Inst.CurId };
                break;
            case eSceneType.GodTrial:
                if (G_gameOver.Result == 1)
                {
                    // After a god trial win the join count goes up by one and the team is left;
                    // after a loss the view reopens with the team info in a ChatBaseData.
                    GodTrialModel.inst.mCurFbData.mHaveJoinCount++;
                    GodTrialModel.inst.QuitTeam(GodTrialModel.inst.TeamCurFBId);
                    MainUIController.onShowedDispatchEvent = eEventName.GodTrialShow;
                    MainUIController.onShowedDispatchEventArgs = null;
                }
                else
                {
                    MainUIController.onShowedDispatchEvent = eEventName.GodTrialShow;
                    MainUIController.onShowedDispatchEventArgs = new object[]
                    { 
                        new ChatBaseData() 
                        { 
                            GodTrialFBId = GodTrialModel.inst.TeamCurFBId,
                            teamID = GodTrialModel.inst.mCurFbData.mTeam.mTeamId,
                            type = (int)GodTrialModel.eTeamBmType.team  //这个位置很关键，队伍变更推送有个类型区分，单次挑战是不会收到队伍变更的，为1时才收到
                        } 
                    };
                }
                MainUIController.onDispatchEventNoShowMainUI = true; 
                break;
            case eSceneType.Relic:
            case eSceneType.RelicExplore:
                MainUIController.onShowedDispatchEvent = eEventName.RelicShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            default:
                break;
        }
        // Modes that broke out of the switch, and any unlisted type, close the view here without
        // waiting.
        GlobalEvent.dispatch(eEventName.GameOverClose);
    }

    /// <summary>
    /// Continue button: like AgainClick, but it also sends the win achievements and picks each
    /// mode's follow-up screen. The pending main UI callback is dropped first, before the test-mode
    /// exit.
    /// </summary>
    public void NextClick()
    {
        MainUIController.s_CallBack = null;
        BattleBackModel.inst.ClearData();
        if (FightTestModel.IsTest)
        {
            MainUIController.onDispatchEventNoShowMainUI = true;
            GlobalEvent.dispatch(eEventName.GameOverClose);
            return;
        }
        var _levelType = G_levelDb.type;
        switch (_levelType)
        {
            case eSceneType.PVP:
                ArenaModel.Inst.currentFightRole = null;
                // A buddy battle runs on the PVP level type; the flag is reset here, and the buddy
                // show type decides between the chat view (black) and the buddy view.
                if (BuddySystemModel.s_instance.isBuddyBattle)
                {

                    BuddySystemModel.s_instance.isBuddyBattle = false;
                    if (BuddySystemModel.s_instance.buddyBattleShowType == BuddyBattleShowType.black)
                        MainUIController.onShowedDispatchEvent = eEventName.ChatShow;
                    else
                        MainUIController.onShowedDispatchEvent = eEventName.BuddySystemShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                else
                {

                    // Only a normal arena win sends the arena win achievement; buddy battles send
                    // none.
                    if (G_gameOver.Result == 1)
                        GlobalEvent.dispatch(eEventName.AchieveArenaWin);
                    MainUIController.onShowedDispatchEvent = eEventName.ArenaViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.QualificationUp:
                MainUIController.onShowedDispatchEvent = eEventName.HeroRoleShow;
                // Same layout as the CLOTHFIGHT arguments, except that the third slot is fixed at
                // 6 instead of MHeroRoleIndex.
                MainUIController.onShowedDispatchEventArgs = new object[]
                {
                    HeroRoleModel.inst.m_currentRoleConfig.Sid,
                    HeroRoleModel.inst.IsShowRoleInfoBottom,
                    6,
                    HeroRoleModel.inst.mIndex,
                    HeroRoleModel.inst.mRoleList
                };
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.PVE:
            case eSceneType.EmFuBen:
                //chapter
                ChapterConfig _chapterDb = GameConfig.get<ChapterConfig>(G_levelDb.chapterId);
                if (_chapterDb == null)
                {
                    Log.error("ChapterConfig is null ");
                }
                // Enum.Parse throws ArgumentException when the style string does not name a
                // LevelStyle member.
                LevelStyle _style = (LevelStyle)Enum.Parse(typeof(LevelStyle), _chapterDb.style);
                string _levelId = string.Empty;
                if (!string.IsNullOrEmpty(_levelId))
                {

                    MainUIController.onShowedDispatchEvent = eEventName.LevelDescShow;
                    MainUIController.onShowedDispatchEventArgs = new object[] {                            
                        new LevelShowInfo() { style= _style,levelId = _levelId }
                    };
                }
                else
                {
                    // The first row asks for the next level after this one, with its style; the
                    // second closes the user title bar.
                    MainUIController.s_ShowEventAndArgs = new object[][]
                    {
                        new object[]
                        {
                            eEventName.LevelGoToNext,new LevelShowInfo(){ style = _style ,levelId =G_levelDb.id}
                        },
                        new object[]
                        {
                            eEventName.UserTitleClose
                        }
                    };
                    // For one specific PVE level, after a win, the first-recharge popup may be
                    // shown, at most once per session and once per user id.
                    if (G_gameOver.Result == 1 && G_levelDb.id == "30012" && !ReChargeModel.Inst.IsFirstShowRechargeInPVE)
                    {
                        // PlayerPrefs.GetInt returns 0 for a missing key, so a user who has never
                        // seen the popup counts as not shown.
                        bool _isShowedRechargeInPVE = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "_firstCharegeShow") != 0;
                        // The popup also needs the FirstRecharge function to be open and no first
                        // recharge made yet; all three checks must pass.
                        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.FirstRecharge) &&
                            !ReChargeModel.Inst.isFirstReCharged && !_isShowedRechargeInPVE)
                        {
                            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "_firstCharegeShow", 1);      //玩家首次pve弹出后，下次不会弹出
                            ReChargeModel.Inst.IsFirstShowRechargeInPVE = true;                    //本次进入战斗后，不会弹出（pve角色界面）
                            GlobalEvent.dispatch(eEventName.FirstChargeShow, (int)eReCharge.PVE);   //决定第一次充值界面类型
                        }
                    }

                }
                if (G_gameOver.Result == 1)
                {
                    // The PVE win achievement gets the style name, a count of 1, the level id and
                    // the star rating from the result.
                    GlobalEvent.dispatch(eEventName.AchievePveFightWin, _style.ToString(), 1, G_levelDb.id, G_gameOver.mLevelStar);
                }
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.MAZE:
                MainUIController.onShowedDispatchEvent = eEventName.MazeShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;

            case eSceneType.ArenaMore:
                // ArenaMore and BOSSFIGHT each send their own achievement only on a win, then go
                // back to their view.
                if (G_gameOver.Result == 1)
                {
                    GlobalEvent.dispatch(eEventName.AchieveArenaMoreWin);
                }
                MainUIController.onShowedDispatchEvent = eEventName.ArenaMoreViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;

            case eSceneType.BOSSFIGHT:
                if (G_gameOver.Result == 1)
                {
                    GlobalEvent.dispatch(eEventName.AchieveBossKill);
                }
                MainUIController.onShowedDispatchEvent = eEventName.BossFightInfoViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.JIBAN:
                MainUIController.onShowedDispatchEvent = eEventName.JiBanCopyViewShow;
                break;
            case Def.eSceneType.GuardAthena:
                // Asks GuardAthena for the next game with this result, then closes the battle UI
                // and disposes every role still in the scene.
                GlobalEvent.dispatch(eEventName.GuardAthenaIn, new GuardAthenaParam()
                   {
                       Method = "OnNextGame",
                       OverData = this.G_gameOver,
                   });
                GlobalEvent.dispatch(eEventName.BattleUIClose);
                for (int i = 0; i < BattleSceneManager.inst.RolesDic.Length; i++)
                {
                    // Each role dictionary's values are copied to an array first, so the loop does
                    // not depend on the dictionary staying unchanged while each role is disposed.
                    BattleRoleView[] _arr = new BattleRoleView[BattleSceneManager.inst.RolesDic[i].Count];
                    BattleSceneManager.inst.RolesDic[i].Values.CopyTo(_arr, 0);
                    for (int j = 0; j < _arr.Length; j++)
                    {
                        _arr[j].BattleRole.Dispose();
                    }
                }
                //如果只是层数加1，int值不变大，无法通过add和change进行监听，所以单独处理的
                //这里监听玩家有没有通关
                if (GuardAthenaModel.inst.CurrentBount >= GuardAthenaModel.inst.GetAllBoundData().Count)
                    GlobalEvent.dispatch(eEventName.AchieveAthenaPass);

                break;
            case eSceneType.SHARASOJYU:
                MainUIController.onShowedDispatchEvent = eEventName.SharasojyuShow;

                // A REWARD entrance passes REWARD once and is reset to NONE, so a later return
                // opens normally; NONE clears the arguments; any other entrance leaves them as
                // they were.
                switch (SharasojyuModel.s_instance.entrance)
                {
                    case SharasojyuFightEntrance.REWARD:
                        MainUIController.onShowedDispatchEventArgs = new object[] { SharasojyuFightEntrance.REWARD };
                        SharasojyuModel.s_instance.entrance = SharasojyuFightEntrance.NONE;
                        break;
                    case SharasojyuFightEntrance.NONE:
                        MainUIController.onShowedDispatchEventArgs = null;
                        break;
                }
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.ARTIFACT_FIGHT:
                MainUIController.onShowedDispatchEvent = eEventName.ArtifactShow;
                // The artifact screen is told to show its widget when it opens.
                ArtifactModel.inst.ShowArtifactWidget = true;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.CLOTHFIGHT:
                MainUIController.onShowedDispatchEvent = eEventName.HeroRoleShow;
                MainUIController.onShowedDispatchEventArgs = new object[] {HeroRoleModel.inst.m_currentRoleConfig.Sid,
                                                                           HeroRoleModel.inst.IsShowRoleInfoBottom,
                                                                           HeroRoleModel.inst.MHeroRoleIndex,
                                                                           HeroRoleModel.inst.mIndex,
                                                                           HeroRoleModel.inst.mRoleList };
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case Def.eSceneType.CLOTHTRIAL:
                {
                    ClothTrialModel.s_instance.showDiffcultPanel = true;
                    MainUIController.onShowedDispatchEvent = eEventName.ClothTrialShow;
                    // Cloth trial returns to the difficulty panel of the chapter it came from.
                    MainUIController.onShowedDispatchEventArgs = new object[] { ClothTrialModel.s_instance.m_currentChapterID };
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    break;
                }
            // Tutorial levels choose no screen and just close at the end.
            case eSceneType.GUIDE:
                break;
            case eSceneType.ARMYBOSS:
                if (!SociatySystemModel.s_instance.m_sociatyID.IsNullOrEmpty()
                    && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
                {
                    MainUIController.onShowedDispatchEvent = eEventName.ArmyBossViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.ArmyTrialLevel:
            case eSceneType.ArmySummonBoss:
                if (!SociatySystemModel.s_instance.m_sociatyID.IsNullOrEmpty()
                    && !SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
                {
                    // With a guild set, the panel type is stored before the trial view event, as
                    // in AgainClick.
                    switch (_levelType)
                    {
                        case eSceneType.ArmyTrialLevel:
                            ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.LevelTrial;
                            break;
                        case eSceneType.ArmySummonBoss:
                            ArmyTrialModel.Inst.m_OpenPanelType = ArmyTrialModel.OpenPanelType.SummonBoss;
                            break;
                    }
                    MainUIController.onShowedDispatchEvent = eEventName.ArmyTrialViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.HadesInvasion:
                MainUIController.onShowedDispatchEvent = eEventName.HadesInvasionShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.Galaxy:
                GalaxyTeamOverModel.inst.Clear();
                GalaxyLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.GalaxyBattleShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.GalaxyRTPVP:
                if (GalaxyRTPVPModel.Inst.CheckRTPVPTimeOver())
                {
                    GalaxyRTPVPModel.Inst.ResetData();
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_fun_over"));
                }
                else
                {
                    GalaxyRTPVPModel.Inst.ResetData();
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.SummitPVPNetMult:
            case eSceneType.SummitPVPNetSolo:
                SummitPVPNetModel.Inst.BattleOverResetBattleData();
                TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.SummitPVPNetShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case Def.eSceneType.ThreeWorldPVP:
                // ThreeWorld PVP compares the current time with the event end time; once ended the
                // main UI opens with the same over tip as realtime galaxy PVP.
                if(STime.getNowDateTime(0) >= ThreeWorldModel.inst.endTime)
                {
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_fun_over"), Vector3.zero);
                }
                else
                {
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.ThreeWorldShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                }
                break;
            case eSceneType.HonourWar_Sifting:
                // HonourWar_Sifting, ACT_FB and HonourWar_Finals set SceneLoadingModel.DelayClose
                // before their view event.
                SceneLoadingModel.inst.DelayClose = true;
                GalaxyTeamOverModel.inst.Clear();
                TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                MainUIController.onShowedDispatchEvent = eEventName.HonourWarShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.GuildFight:
                GameNetBase.getNet<GuildFightNet>().OnGetArmyInfo(new CallBack(() =>
                {
                    GuildFightCall();
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }));
                return;
            case eSceneType.GuildDefinitely:
                GuildDefinitelyCall(new CallBack(() => GlobalEvent.dispatch(eEventName.GameOverClose)));
                return;
            case Def.eSceneType.ACT_FB:
                SceneLoadingModel.inst.DelayClose = true;
                MainUIController.onShowedDispatchEvent = eEventName.ActDuplicateShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                // The -1 in the difficulty slot takes the place of the current difficulty that
                // AgainClick passes.
                MainUIController.onShowedDispatchEventArgs = new object[] { eEventName.ActDuplicateDiffShow, ActDuplicateModel.inst.currActId, -1 };
                break;
            case Def.eSceneType.SaintiaCopy:
                MainUIController.onShowedDispatchEvent = eEventName.SaintiaCopyViewShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEventArgs = new object[] { eEventName.SaintiaCopyDiffShow, SaintiaCopyModel.Inst.CurId };
                break;
            case eSceneType.HonourWar_Finals:
                SceneLoadingModel.inst.DelayClose = true;
                MainUIController.onShowedDispatchEvent = eEventName.HonourWarShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.GodTrial:
                if (G_gameOver.Result == 1)
                {
                    GodTrialModel.inst.mCurFbData.mHaveJoinCount++;
                    GodTrialModel.inst.QuitTeam(GodTrialModel.inst.TeamCurFBId);
                    MainUIController.onShowedDispatchEvent = eEventName.GodTrialShow;
                    MainUIController.onShowedDispatchEventArgs = null;
                }
                else
                {
                    MainUIController.onShowedDispatchEvent = eEventName.GodTrialShow;
                    MainUIController.onShowedDispatchEventArgs = new object[]
                    { 
                        new ChatBaseData() 
                        { 
                            GodTrialFBId = GodTrialModel.inst.TeamCurFBId,
                            teamID = GodTrialModel.inst.mCurFbData.mTeam.mTeamId,
                             type = (int)GodTrialModel.eTeamBmType.team  //这个位置很关键，队伍变更推送有个类型区分，单次挑战是不会收到队伍变更的，为1时才收到
                        } 
                    };
                }
                MainUIController.onDispatchEventNoShowMainUI = true; 
                break;
            case eSceneType.FighterEx:
                MainUIController.onShowedDispatchEvent = eEventName.FighterExamShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.MissYarn:
                MainUIController.onShowedDispatchEvent = eEventName.MissYarnShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.ClimbTower:
                MainUIController.onShowedDispatchEvent = eEventName.ClimbTowerShow;
                // A tower win adds the next-floor effect argument; after a loss the arguments stay
                // as they were.
                if (G_gameOver.Result == 1) 
                    MainUIController.onShowedDispatchEventArgs = new object[] { ClimbTowerController.eShowType.TryNextFloorEffect };
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.ServerWar:
                // Server war asks for fresh info first; in the makeWar state it also fetches the
                // center info before opening the war view, and otherwise it closes the center
                // login and opens the match view.
                GameNetBase.getNet<ServerWarNet>().GetInfo(new CallBack(() =>
                {
                    var _serverWarModel = ServerWarModel.inst;
                    if (_serverWarModel.currentState == ServerWarModel.StateType.makeWar)
                    {
                        GameNetBase.getNet<ServerWarNet>().GetCenterInfo(new CallBack(() =>
                        {
                            Log.l("===============>>  打开服战主界面");
                            MainUIController.onShowedDispatchEventArgs = null;
                            MainUIController.onDispatchEventNoShowMainUI = true;
                            MainUIController.onShowedDispatchEvent = eEventName.ServerWarShow;
                            GlobalEvent.dispatch(eEventName.GameOverClose);
                        }));
                    }
                    else
                    {
                        Log.l("===============>>  服战开战状态结束");
                        GameNetBase.getNet<ServerWarNet>().CloseLoginCenter();
                        MainUIController.onShowedDispatchEventArgs = null;
                        MainUIController.onDispatchEventNoShowMainUI = true;
                        MainUIController.onShowedDispatchEvent = eEventName.ServerWarMatchShow;
                        GlobalEvent.dispatch(eEventName.GameOverClose);
                    }
                }));
                return;

            case Def.eSceneType.TeamServerWarGroup:
            case Def.eSceneType.TeamServerWarFinal:
                // Both team server war stages fetch info and close the view from the reply, so the
                // view stays up until the server answers.
                GameNetBase.getNet<TeamServerWarNet>().getInfo(new CallBack(() =>
                {
                    MainUIController.onShowedDispatchEvent = eEventName.TeamServerWarShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }));
                return;
            case eSceneType.Relic:
            case eSceneType.RelicExplore:
                MainUIController.onShowedDispatchEvent = eEventName.RelicShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.SpaceTimeBattle:
                MainUIController.onShowedDispatchEvent = eEventName.SpaceTimeBattleShow;
                MainUIController.onDispatchEventNoShowMainUI = true;
                break;
            case eSceneType.SpaceTimeBattle2:
                // SpaceTimeBattle2 refreshes its info from the server before returning, unlike
                // SpaceTimeBattle, which returns at once.
                GameNetBase.getNet<SpaceTimeBattleNet>().OnGetSpaceTBInfo(new CallBack(() =>
                {
                    TeamFightLoadingModel.inst.CurrentBattleInfo = null;
                    MainUIController.onShowedDispatchEvent = eEventName.SpaceTimeBattleShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }));
                return;
            case eSceneType.CrystalBattle:
                // Without a guild name the crystal battle view closes at once, with no screen
                // chosen.
                if(string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName)) {
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                    return;
                }

                // With a guild, three steps run in order: battle info request, center server
                // connection, then a loading hero widget under NGUIRoot. The view closes only from
                // the widget's loading callback.
                GameNetBase.getNet<CrystalBattleNet>().GetBattleInfo(new CallBack(() =>
                {
                    GameNetBase.getNet<CrystalBattleNet>().ConnectCenterServer(new CallBack(() =>
                    {
                        var _event = new SyncUiEvent();
                        GetWidgets<LoadingHeroShow>("HeroShow/" + "LoadingHeroInfo", _widget => 
                        {
                            _widget.SetInfo(sceneLodingType.typeLoding, 899);

                            _widget.CsLoadingSetCallBack(new CallBack(()=> 
                            {
                                GlobalEvent.dispatch(eEventName.GameOverClose);
                                MainUIController.onShowedDispatchEvent = eEventName.CrystalBattleShow;
                                MainUIController.onDispatchEventNoShowMainUI = true;
                                // On return the report-fight flag that VideoClick may have set is
                                // cleared, along with the boss flag.
                                CrystalBattleModel.Inst.m_IsReprtFight = false;
                                CrystalBattleModel.Inst.IsBoos = false;
                            }), 1);
                        }, NGUIRoot.transform, false);
                    }), 0);
                }));
                return;
            case eSceneType.FetterRoad:
                // Fetter road keeps the battle outcome in its model with a jump flag, so its view
                // can react after the info reply.
                GameNetBase.getNet<FetterRoadNet>().GetInfo(new CallBack(() =>
                {
                    MainUIController.onShowedDispatchEvent = eEventName.FetterRoadViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    FetterRoadModel.Inst.BattleJump = true;
                    FetterRoadModel.Inst.BattleResult = G_gameOver.Result;
                    GlobalEvent.dispatch(eEventName.GameOverClose);
                }), false);
                return;
            default:
                break;
        }
        // Modes that broke out of the switch close here at once.
        GlobalEvent.dispatch(eEventName.GameOverClose);
    }


    /// <summary>
    /// Replay button: sets G_IsVideo, resets mode state for Galaxy, HonourWar_Sifting and
    /// CrystalBattle, then runs DoSomeThing, which takes the replay branch because of the flag.
    /// </summary>
    public void VideoClick()
    {
        G_IsVideo = true;
        if (G_levelDb.type == Def.eSceneType.Galaxy
           || G_levelDb.type == Def.eSceneType.HonourWar_Sifting)
        {
            // Galaxy and HonourWar_Sifting reset the company cache index and the team result, and
            // reset the current battle info in place; HelpClick sets it to null instead.
            BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
            GalaxyTeamOverModel.inst.Clear();
            TeamFightLoadingModel.inst.CurrentBattleInfo.Reset();
        }
        else if(G_levelDb.type == Def.eSceneType.CrystalBattle) {
            // Crystal battle marks the replay as a report fight; NextClick's crystal path sets
            // this flag back to false.
            CrystalBattleModel.Inst.m_IsReprtFight = true;
        }
        DoSomeThing();
    }

    /// <summary>
    /// Helper button: sets G_IsHelp for OnClose's helper branch, delays the loading close, clears
    /// replay data, resets galaxy-style state and closes the view.
    /// </summary>
    public void HelpClick()
    {
        G_IsHelp = true;
        // DelayClose is set before GameOverClose is dispatched, so it is in place before OnClose
        // starts the helper loading transition.
        SceneLoadingModel.inst.DelayClose = true;
        BattleBackModel.inst.ClearData();
        if (G_levelDb.type == Def.eSceneType.Galaxy)
        {
            BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
            GalaxyTeamOverModel.inst.Clear();
            GalaxyLoadingModel.inst.CurrentBattleInfo = null;
        }
        else if (G_levelDb.type == Def.eSceneType.HonourWar_Sifting)
        {
            BattleSceneManager.inst.CacheMng.CacheCompanyIndex = 0;
            GalaxyTeamOverModel.inst.Clear();
            TeamFightLoadingModel.inst.CurrentBattleInfo = null;
        }
        GlobalEvent.dispatch(eEventName.GameOverClose);
    }

    /// <summary>
    /// Refreshes the guild fight open state, then opens the guild fight view when the player has a
    /// guild name, or the main UI with the view flag false when not.
    /// </summary>
    private void GuildFightCall()
    {
        GuildFightModel.inst.CheckOpen();
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
        {
            MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
            MainUIController.onDispatchEventNoShowMainUI = false;
        }
        else
        {
            MainUIController.onShowedDispatchEvent = eEventName.GuildFightViewShow;
            MainUIController.onDispatchEventNoShowMainUI = true;
        }
    }

    /// <summary>
    /// Chooses where to go after a guild war battle, through up to two requests. The optional
    /// callback runs once the choice is made, on every path: no guild, state ok, limited, or any
    /// other state.
    /// </summary>
    private void GuildDefinitelyCall(CallBack call = null)
    {
        var model = GuildDefinitelyModel.inst;
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
        {
            // Without a guild the guild war connection is closed and the main UI is chosen at
            // once, without any request.
            GameNetBase.getNet<GuildDefinitelyNet>().CloseConnect();
            MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
            MainUIController.onDispatchEventNoShowMainUI = false;
            if (call != null) call();
        }
        else
        {
            GameNetBase.getNet<GuildDefinitelyNet>().OnGetStateInfo(new CallBack(() =>
            {
                // When the limit state is ok, the main info is fetched; the oneFight or twoFight
                // states open the fight view and any other state opens the plain guild war view.
                if (model.StateData.limitState == GDLimitState.ok)
                {
                    GameNetBase.getNet<GuildDefinitelyNet>().OnGetMainInfo(new CallBack(() =>
                    {
                        if (model.StateData.state == GDState.oneFight || model.StateData.state == GDState.twoFight)
                        {
                            MainUIController.onShowedDispatchEvent = eEventName.GuildDefinitelyFightViewShow;
                        }
                        else
                            MainUIController.onShowedDispatchEvent = eEventName.GuildDefinitelyViewShow;
                        MainUIController.onDispatchEventNoShowMainUI = true;
                        if (call != null)
                        {
                            call();
                        }
                    }));
                }
                else if(model.StateData.limitState == GDLimitState.limit)
                {
                    // A limited state opens the plain guild war view without the main info
                    // request.
                    MainUIController.onShowedDispatchEvent = eEventName.GuildDefinitelyViewShow;
                    MainUIController.onDispatchEventNoShowMainUI = true;
                    if (call != null)
                    {
                        call();
                    }
                }else
                {
                    // Any other limit state closes the connection and goes back to the main UI
                    // with the view flag false.
                    GameNetBase.getNet<GuildDefinitelyNet>().CloseConnect();

                    MainUIController.onShowedDispatchEvent = eEventName.MainUIShow;
                    MainUIController.onDispatchEventNoShowMainUI = false;
                    if (call != null)
                    {
                        call();
                    }
                }
               
            }));
        }
    }

}
