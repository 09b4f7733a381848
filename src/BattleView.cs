/*
 * Builds and drives the battle HUD. Awake binds child widgets by path, reads the scene type once
 * from the level config, and by that type picks the title panel, the extra event subscriptions and
 * whether Escape closes the view. Battle scene events then drive the view, such as boss birth,
 * role death, super skills and team start, end or over. Escape in PVP, PVE and EmFuBen opens a
 * confirm box whose OK path leaves the battle. In team-based scenes each finished team updates the
 * win count, may show the skip button and chains the loading of the next team. ThreeWorld and
 * Summit titles also carry voice playback, which runs through a network round trip before the SDK
 * plays the clip and a timeout hides the speaking icon.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;
using System;
using Object = UnityEngine.Object;

public partial class BattleView : BaseView
{
    /// <summary>
    /// Cached in Awake and not read anywhere here.
    /// </summary>
    private Transform mTansform;
    public UIPopupList UI_AtkMode;
    public FUIButton UI_SkipSuperSkillBtn;
    public FUIButton UI_CombinationSkill;
    public FUILabel UI_BatterCount;
    public GameObject UI_Batter;
    public GameObject UI_BossBar;
    public FUIProgress UI_BossHP;
    public GameObject UI_BottomHead;
    public Transform UI_DropItemContainer;
    /// <summary>
    /// Awake gives this three empty slots and fills none of them.
    /// </summary>
    public FUIButton[] UI_CooperationSkillButtons;
    public GameObject m_itemUITable;
    public GameObject m_BattleBoxPrefab;
	/// <summary>
	/// Root of the enemy guard display; Awake copies the children of its GuardNode child into
	/// enemyGuardObj.
	/// </summary>
	GameObject enemyGuardWidget;
    public UIWidget GuardNode;
	public GameObject GuardWidget;
	public FUIButton GuardButtonSprite;
	public GameObject BGSprite;
	public GameObject m_BattleGuardPrefab;
    public GameObject m_dropItemPrefab;
    public GameObject m_goldRoot;
    private Transform ArtifactBlood;
    private FUILabel ArtifactBloodNum;
    public GameObject m_boxRoot;
    public FUIButton m_pauseButton;
    public FUILabel UI_TimeLabel;
    public FUILabel m_goldCount;
    public FUILabel m_hurt;
    public FUILabel m_bossName;
    public FUILabel m_boxCount;
    public FUITexture m_bossIcon;
    public FUILabel m_BattleCount;
    public FUIButton m_autoButton;
	GameObject m_autoButtonLock;
    public FUIButton mSkipButton;
	UISprite mSkillLabel;
    public Transform mSkipLock;
    /// <summary>
    /// Read once in Awake from BattleSceneManager's LevelDB. It decides the title panel, which
    /// events are subscribed, whether Escape closes the view and which exit branch
    /// DoSomeThingToClose takes.
    /// </summary>
    Def.eSceneType m_sceneType;
    RoleConfig m_bossData;
    /// <summary>
    /// The first role on side 1 whose unit type is BOSSUnit, found in Awake; it stays unset when
    /// that side has no boss at start.
    /// </summary>
    BattleRole m_battleBossRoleData;

    GameObject m_tittle;
    GameObject m_bossShowView;
    GameObject m_content;
    private string mFifhterExSkipTips;

    private GameObject mSuperSkillHurtObj;
    private FUILabel mSuperSkillHurt;
    bool m_isShowGuard = false;
    GameObject mArenaMoreContent;
    FUITexture mArenaMoreMyIcon;
    FUILabel mArenaMoreMyName;
    FUILabel mArenaMoreMyLikingNum;
    FUILabel mArenaMoreMyLv;
    FUIProgress mArenaMoreMyProgress;
    UIGrid mArenaMoreMyGrid;
    FUITexture mArenaMoreEnemyIcon;
    FUILabel mArenaMoreEnemyName;
    FUILabel mArenaMoreEnemyLikingNum;
    FUILabel mArenaMoreEnemyLv;
    FUIProgress mArenaMoreEnemyProgress;
    UIGrid mArenaMoreEnemyGrid;
    GameObject mArenaMoreRoleItem;
    int mArenaMoreMyAllHeroCount = 0;
    int mArenaMoreEnemyAllHeroCount = 0;
    int mArenaMoreMyCurHreoCount = 0;
    int mArenaMoreEnemyCurHreoCount = 0;

    /// <summary>
    /// Galaxy title widgets. InitGalaxyTitle looks them up under m_tittle, so m_tittle must already
    /// point at the Galaxy title node.
    /// </summary>
    FUILabel gTeamIndex;
    FUITexture gMyIcon;
    FUILabel gMyName;
    FUILabel gMyLv;
    FUILabel gMyLikingNum;
    FUILabel gMyWinNum;
    FUIProgress gMyHp;

    FUITexture gEnemyIcon;
    FUILabel gEnemyName;
    FUILabel gEnemyLv;
    FUILabel gEnemyWinNum;
    FUILabel gEnemyLikingNum;
    FUIProgress gEnemyHp;
    FUILabel gSkipTips;

    /// <summary>
    /// Speaking icons for each side. They are assigned only in the ThreeWorldPVP branch of
    /// InitThreeWorldPanle and shown by StartPlayAudioMe and StartPlayAudioEnemy.
    /// </summary>
    GameObject mMyVoice;
    GameObject mEnmyVoice;

    FUILabel mWaitStart;

    public RoleConfig CurrentRole;
    private List<GuardBuff> _guardBuffList;
    private BattleShowRoleConfig m_BattleShowRoleConfig;

    /// <summary>
    /// The order matters. Widgets are bound first, then the scene type is read and the title is
    /// built, then the boss is looked up and events are wired, and last the per-battle counters and
    /// the AI mode are set.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTansform = transform;
        UI_SkipSuperSkillBtn = find<FUIButton>("Content/SkipSuperSkill");
        // Hidden at start.
        UI_SkipSuperSkillBtn.gameObject.SetActive(false);

        UI_BatterCount = find<FUILabel>("Content/Batter/BatterCount");
        UI_Batter = transform.Find("Content/Batter").gameObject;

		m_content = transform.Find("Content").gameObject;
		// Taken from ViewInfo's name dictionary rather than by a transform path.
		m_bossShowView = ViewInfo.DicGet("BossShowView").gameObject;

        UI_BottomHead = transform.Find("Content/BottomHead").gameObject;
        UI_DropItemContainer = transform.Find("Content/DropItemContainer").transform;
        UI_CooperationSkillButtons = new FUIButton[3];

        m_itemUITable = transform.Find("Content/BottomHead/Container/itemUIGrid").gameObject;
		
		enemyGuardWidget = transform.Find("Content/EnemyGuardWidget").gameObject;
		
		Transform t = enemyGuardWidget.transform.Find("GuardNode");
		
		// Copies GuardNode's children into enemyGuardObj in order and stops once the array is
		// full. For example, with 5 children and an array of length 3, slots 0 to 2 are filled and
		// the loop breaks at i = 3. With fewer children than slots, the remaining slots are left
		// as they were.
		for (int i = 0; i < t.childCount; i++)
		{
			if(i < enemyGuardObj.Length)
				enemyGuardObj[i] = t.GetChild(i).gameObject;
			else{
				break;
			}
		}
		
        GuardNode = transform.Find("Content/GuardWidget/GuardWidget/GuardNode").GetComponent<UIWidget>();
        GuardWidget = transform.Find("Content/GuardWidget/GuardWidget").gameObject;
        BGSprite = transform.Find("Content/GuardWidget/GuardWidget/BGSprite").gameObject;
        GuardButtonSprite = transform.Find("Content/GuardWidget/GuardWidget/GuardButtonSprite").GetComponent<FUIButton>();
		
        m_BattleBoxPrefab = ViewInfo.TransfDic["BattleBoxPrefab"].gameObject;
        // Deactivated so the template itself does not show in the HUD.
        m_BattleBoxPrefab.SetActive(false);

        m_BattleGuardPrefab = ViewInfo.TransfDic["BattleGuardPrefab"].gameObject;
        m_BattleGuardPrefab.SetActive(false);

        m_dropItemPrefab = ViewInfo.TransfDic["DropItemPrefab"].gameObject;
        mSkipButton = find<FUIButton>(transform, "Content/BottomHead/Skip");
        mSkillLabel = find<UISprite>(transform, "Content/BottomHead/Skip/Label");
        mSkipLock = transform.Find("Content/BottomHead/Skip/lock");
        // Hidden at start; OnCompanyEnd may show it again between teams.
        mSkipButton.gameObject.SetActive(false);

        mSuperSkillHurt = transform.Find("Content/SuperSkillPanel/SuperSkillHurt/hurt").GetComponent<FUILabel>();
        mSuperSkillHurtObj = transform.Find("Content/SuperSkillPanel/SuperSkillHurt").gameObject;
        mSuperSkillHurtObj.SetActive(false);

        m_autoButton = transform.Find("Content/BottomHead/autoFightButton").GetComponent<FUIButton>();
		m_autoButtonLock = transform.Find("Content/BottomHead/autoFightButton/lock").gameObject;
		
		m_autoButtonLock.SetActive(false);
        m_sceneType = BattleSceneManager.inst.LevelDB.type;

        // Manual auto-fight toggling is offered only where the level is not already an auto-fight
        // scene.
        m_autoButton.gameObject.SetActive(!BattleSceneManager.inst.LevelDB.IsAutoFightScene);

        // Builds the title for the scene type read just above, so m_sceneType must be set before
        // this call.
        InitTittle(m_sceneType);

        BattleModel.inst.OnInitData();

        // Side 1's roles are copied into an array and scanned. The first BOSSUnit found is stored,
        // and onBossBirth is called with empty args as if BossBegin had fired, so a boss already
        // present at load gets its HUD. A boss that appears later arrives through the BossBegin
        // subscription below.
        int roleCount = BattleSceneManager.inst.Scene.RolesDic[1].Count;
        BattleRole[] roles = new BattleRole[roleCount];
        BattleSceneManager.inst.Scene.RolesDic[1].Values.CopyTo(roles, 0);
        for (int i = 0; i < roleCount;i++)
        {
            BattleRole role = roles[i];
            if (role.Data.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.BOSSUnit)
            {
                m_battleBossRoleData = role;
                onBossBirth(new object[] { });
                break;
            }
        }


		AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillStart, onSuperSkillBegin);
		AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.SuperSkillComplete, onSuperSkillEnd);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.BossBegin, onBossBirth);
        // RoleDie is routed to two handlers, onRoleDie and onRoleDeath; both run for every death.
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.RoleDie, onRoleDie);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.RoleDie, onRoleDeath);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.TeamStart, TeamStart);
        AddEventListenerTarget(BattleSceneManager.inst.Scene, BattleDef.eEvent.TeamEnd, TeamEnd);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.GameAppPause, OnGameAppPause);
        //初始化数据
        BattleModel.inst.AlreadyGetGoldCount = 0;
        BattleModel.inst.AlreadyGetPropCount = 0;

        // Outside debug test battles, and unless this is a net PVP scene or a replay, a scene
        // command sets the AI pattern. Its Args string is "1," followed by the integer value of
        // eAIAutoBattle.Auto, so local battles begin under that AI mode.
        if (!IsDebugTestBattle)
        { 
            if(!BattleSceneManager.inst.LevelDB.IsNetPVPScene && !BattleBackModel.inst.IsLogBattle)
            {
                var data = new BattleDef.BattleCmdDataItem();
                data.CmdHead = BattleDef.eBattleCmdHead.SceneMmd;
                data.CmdBody = BattleDef.eBattleCmdBody.AIPattern;
                data.Args = "1," + (int)BattleRoleDef.eAIAutoBattle.Auto;

                BattleSceneManager.inst.Scene.ExecuteCmd(data);
            }
        }

        //初始化
        BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.SubStituteCompanyStart, SceneCompanyStart);
       
        //监听切换英雄
        BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.SubStituteRole, OnSubstituteRole);

        // Reset per battle.
        BattleModel.inst.m_UsedAutoFight = false;

        AddEventListenerTarget(GlobalEvent.inst, eEventName.StartStory, onStoryStart);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.StoryOver, onStoryOver);

        // CompanyOver is handled only in these five team-based scene types; OnCompanyEnd then
        // drives the team-to-team flow.
        if(m_sceneType == Def.eSceneType.Galaxy || m_sceneType == Def.eSceneType.HonourWar_Sifting||
            m_sceneType == Def.eSceneType.TeamServerWarGroup || m_sceneType == Def.eSceneType.TeamServerWarFinal
            || m_sceneType == Def.eSceneType.SpaceTimeBattle2)
            BattleSceneManager.inst.Scene.AddEvent(BattleDef.eEvent.CompanyOver, OnCompanyEnd);

        // Only ThreeWorld and Summit net PvP scenes subscribe to game over, give-up, fight start
        // and voice playback.
        if(m_sceneType == Def.eSceneType.ThreeWorldPVP || m_sceneType == Def.eSceneType.SummitPVPNetMult || m_sceneType == Def.eSceneType.SummitPVPNetSolo)
        {
            AddEventListenerTarget(BattleSceneManager.inst, eBattleSceneManagerEvent.GameOver, OnTeamGameOver);
            AddEventListenerTarget(GlobalEvent.inst, eEventName.TwBattleOver, OnTwGameOver);
            AddEventListenerTarget(GlobalEvent.inst, eEventName.TwOnBeginBattleFightStart, OnBeginBattleFightStart);
            AddEventListenerTarget(GlobalEvent.inst, eEventName.TwGiveUp, OnReceiveGiveUp);
            AddEventListenerTarget(GlobalEvent.inst, eEventName.TwBattlePlayVoice, PlayAudioForSdk);
        }

        //退出关卡
        if (m_sceneType == Def.eSceneType.PVP || m_sceneType == Def.eSceneType.PVE || m_sceneType == Def.eSceneType.EmFuBen)
        {
            ViewInfo.IsEscapToClose = true;
            this.CloseCallBack = DoSomeThingToClose;

        }
        else
            ViewInfo.IsEscapToClose = false;
    }

    /// <summary>
    /// Runs as CloseCallBack. It shows a confirm box, and only OK does anything. A replay closes
    /// the battle UI and shows game over. PVP settles the result on the spot once its function is
    /// open. PVE and EmFuBen hand cb to the scene-loading flow, which leaves the scene and returns
    /// to the level screens.
    /// </summary>
    private void DoSomeThingToClose(GameObject obj)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            btns = Lang.get("cancelOrSureSpace"),
            content = Lang.get("ExitBattleViewTips"),
            title = Lang.get("tips"),
            maxDepth = true,
            zPos = -500,
            tag = "MessageBox",
            GodDepth = true,
            callback = (type, args) =>
            {
                if (type == MessageBoxType.OK)
                {
                    // The box can be answered after this view has been destroyed; Unity's
                    // overloaded bool check stops the callback from touching it then.
                    if (!this) return;
                    // Restores normal time speed before any exit flow runs.
                    Time.timeScale = 1;

                    // Built here but run only by the scene-loading flow in the non-PVP branch
                    // below. It pauses the battle, clears the replay flag, unpauses the manager
                    // and, for PVE or EmFuBen, leaves the scene and opens a level screen.
                    CallBack cb = new CallBack(() =>
                    {
                        PauseView.ExitFrom = true;
                        BattleSceneManager.inst.PauseBattle(true);
                        BattleBackModel.inst.IsLogBattle = false;

                        // Read into a local before ExitScene; the level-screen branch below uses
                        // its cType and id.
                        LevelConfig _ldb = BattleSceneManager.inst.LevelDB;
                        BattleSceneManager.inst.Pause(false, true);
                        if (m_sceneType == Def.eSceneType.PVE || m_sceneType == Def.eSceneType.EmFuBen)
                        {
                            // When a story chat view is open, the running story and this view's
                            // coroutines are stopped before leaving.
                            if (getView<StoryChatView>())
                            {
                                //停止播放
                                GameStoryManager.s_instance.OnStopGameStory();
                                StopAllCoroutines();
                            }

                            BattleSceneManager.inst.ExitScene(false);
                            CallBack _callBack = new CallBack(() =>
                            {
                                GlobalEvent.dispatch(eEventName.BattleUIClose);
                                GlobalEvent.dispatch(eEventName.ScreenMaskClose);
                            });

                            // Small child-type levels return to the level screen, and others to
                            // the level description for this level id. In both cases the
                            // completion call, which closes the battle UI and the screen mask, is
                            // attached before the dispatch, and TryFinish is called only after it.
                            if (GameUtils.ConvertLevelType(_ldb.cType) == Def.eSceneChildType.small)
                            {
                                SyncUiEvent evt = new SyncUiEvent();
                                evt.Combiner.AddCompletionCall(new CallBack(() =>
                                {
                                    _callBack.Invoke();
                                }));

                                GlobalEvent.dispatch(eEventName.LevelShow, evt);
                                evt.TryFinish();

                            }
                            else
                            {
                                SyncUiEvent evt = new SyncUiEvent(new LevelShowInfo() { levelId = _ldb.id });
                                evt.Combiner.AddCompletionCall(new CallBack(() =>
                                {
                                    _callBack.Invoke();
                                }));

                                GlobalEvent.dispatch(eEventName.LevelDescShow, evt);
                                evt.TryFinish();
                            }
                        }
                    });

                    // A replay does not leave the scene here; it closes the battle UI and shows
                    // the game-over screen.
                    if (BattleBackModel.inst.IsLogBattle)
                    {
                        GlobalEvent.dispatch(eEventName.BattleUIClose);
                        GlobalEvent.dispatch(eEventName.GameOverShow);
                    }
                    else
                    {
                        if (m_sceneType == Def.eSceneType.PVP)
                        {
                            // PVP settles the result immediately, but only when the PVP function
                            // is open. Otherwise a small tip shows the open condition and the
                            // battle goes on.
                            if (FunOpenManager.GetInstance().CheckConditionFunOpenBy(OpenConditionFunType.PVP))
                            {
                                getResult();
                                mSkipLock.gameObject.SetActive(false);
                                UpdateSkipBtnState(false);
                            }
                            else
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, FunOpenManager.GetInstance().GetOpenConditionTips(OpenConditionFunType.PVP));

                        }
                        else
                        {
                            // DelayClose is set before the loading dispatch, which receives cb to
                            // run as part of ExitScene.
                            SceneLoadingModel.inst.DelayClose = true;
                            SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, cb);
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// Handles CompanyOver in team scenes. args[0] is a BattleEventArgs whose first OtherArgs
    /// entry, parsed as an int, is 1 for a win and 2 for a loss.
    /// </summary>
    void OnCompanyEnd(object[] args)
    {
        //1胜 2负
        BattleEventArgs bArgs = (BattleEventArgs)args[0];
        int bResult = Utils.StrToInt(bArgs.OtherArgs[0].ToString());

        if(bResult == 1)
        {
            // Only wins are counted; the enemy's count is derived later as teams played minus
            // OwnerWinNum.
            GalaxyTeamOverModel.inst.OwnerWinNum += 1;
        }

        //正在录像不显示
        if (BattleBackModel.inst.IsLogBattle)
        {
            // During a replay the skip tip, the skip button and its lock stay hidden.
            gSkipTips.transform.parent.gameObject.SetActive(false);
            mSkipButton.gameObject.SetActive(false);
            mSkipLock.gameObject.SetActive(false);
        }
        else
        {
            // Skip appears once at least one team has been cached and the owner has won two teams
            // or none. For example, with CacheCompanyIndex at 1, one win gives OwnerWinNum 1 and
            // the skip stays hidden, while 0 or 2 wins show it.
            int companyCount = BattleSceneManager.inst.CacheMng.CacheCompanyIndex;
            if(companyCount >= 1)
            {
                if(GalaxyTeamOverModel.inst.OwnerWinNum >= 2 || GalaxyTeamOverModel.inst.OwnerWinNum == 0)
                {
                    gSkipTips.transform.parent.gameObject.SetActive(false);
                    mSkipButton.gameObject.SetActive(true);
                    mSkipLock.gameObject.SetActive(false);
                }
            }
        }

        // Holds the battle while the team-over screen is up; LoadCompleteCall sets PauseCount back
        // to 0 once the next team is loaded.
        BattleSceneManager.inst.PauseCount = 1;

        // Team is shown one-based, as CompanyIndex + 1. NextCall runs when the team-over screen
        // moves on.
        TeamOverInfo remarks = new TeamOverInfo()
        {
            Result = bResult == 1,
            Team = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1,
            NextCall = new CallBack(() => {
                if (!this) return;
                // Advances the cached team index, clears the scene cache and moves the loading
                // info to the next team in the same scene. IsLoadNewScene is false and the show
                // callback is cleared.
                BattleSceneManager.inst.CacheMng.CacheCompanyIndex = BattleSceneManager.inst.Scene.SceneScript.CompanyIndex + 1;
                SceneCacheObject.clear("");
                TeamFightLoadingModel.inst.CurrentBattleInfo.Team += 1;
                TeamFightLoadingModel.inst.CurrentBattleInfo.IsLoadNewScene = false;
                TeamFightLoadingModel.inst.CurrentBattleInfo.ShowCompleteCall = null;
                // After loading, it collects garbage, steps the scene once by 1/30 so the new team
                // is in place, rebuilds the role icons and releases the pause.
                TeamFightLoadingModel.inst.CurrentBattleInfo.LoadCompleteCall = new CallBack(() =>{
                    GameUtils.GC(false, false);
                    BattleSceneManager.inst.Scene.Update(1.0 / 30);
                    InitRoleIcon();
                    BattleSceneManager.inst.PauseCount = 0;
                });
                
                SyncUiEvent ret = new SyncUiEvent(TeamFightLoadingModel.inst.CurrentBattleInfo);
                // On completion of the loading screen, garbage collection is deferred via
                // DelayRun, the scene is stepped once, caching restarts and the old role icons are
                // cleared. LoadCompleteCall rebuilds the icons.
                ret.Combiner.AddCompletionCall(new CallBack(() =>{
                    DelayRun(new CallBack( ()=>{ GameUtils.GC(false, false);} ));
                    BattleSceneManager.inst.Scene.Update(1.0 / 30);
                    BattleSceneManager.inst.CacheMng.StartCache();
                    ClearRoleIcon();
                }));
                
                GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, ret);
                ret.TryFinish();
            })
        };


        GlobalEvent.dispatch(eEventName.GalaxyTeamOverShow, remarks);
    }

    /// <summary>
    /// 银河战初始化
    /// </summary>
    void InitGalaxyTitle()
    {
        // Every lookup is relative to m_tittle, so this must run after m_tittle is set to the
        // Galaxy title node.
        gTeamIndex = find<FUILabel>(m_tittle, "Team");
        gMyIcon = find<FUITexture>(m_tittle, "my/icon");
        gMyName = find<FUILabel>(m_tittle, "my/nameBg/name");
        gMyLv = find<FUILabel>(m_tittle, "my/lvBg/lv");
        gMyWinNum = find<FUILabel>(m_tittle, "my/WinNum");
        gMyLikingNum = find<FUILabel>(m_tittle, "my/LikingNum");
        gMyHp = find<FUIProgress>(m_tittle, "my/progress");

        gEnemyIcon = find<FUITexture>(m_tittle, "enemy/icon");
        gEnemyName = find<FUILabel>(m_tittle, "enemy/nameBg/name");
        gEnemyLv = find<FUILabel>(m_tittle, "enemy/lvBg/lv");
        gEnemyWinNum = find<FUILabel>(m_tittle, "enemy/WinNum");
        gEnemyLikingNum = find<FUILabel>(m_tittle, "enemy/LikingNum");
        gEnemyHp = find<FUIProgress>(m_tittle, "enemy/progress");

        gSkipTips = find<FUILabel>(m_tittle, "skipTipBg/tip");

    }

    /// <summary>
    /// Fills the Galaxy title from the current team-fight info. Both HP bars start full, with the
    /// maximum and the value each set to the side's summed MAX_HP. It then sets GalaxyTitleInit,
    /// which RefreshGalaxyTitleData waits for.
    /// </summary>
    void InitGalaxyData()
    {
        TeamFightLoadingInfo data = TeamFightLoadingModel.inst.CurrentBattleInfo;

        GalaxySceneScript script = BattleSceneManager.inst.Scene.SceneScript as GalaxySceneScript;
        int companyCount = BattleSceneManager.inst.CacheMng.CacheCompanyIndex;
        // The label keys take the team index as a suffix, so each team index needs its own text
        // entries.
        gTeamIndex.setText(Lang.get("galaxyBattleTeam_" + companyCount));
        // Enemy wins are teams played minus own wins, floored at 0. For example, 2 teams with 1
        // own win gives 1, and 1 team with 2 own wins would give -1, clamped to 0.
        int enemyWinNum = companyCount - GalaxyTeamOverModel.inst.OwnerWinNum;
        if (enemyWinNum <= 0)
            enemyWinNum = 0;
        LoadUserSkinHead(data.Owner, gMyIcon);
        gMyName.setText(data.Owner.Name);
        gMyLv.setText(data.Owner.Lv.ToString());
        gMyWinNum.setText(Lang.get("galaxyWinNum", GalaxyTeamOverModel.inst.OwnerWinNum.ToString()));
        gMyLikingNum.setText(Lang.get("galaxyLikingTeam_" + companyCount, script.CurrentMyLikingValue.ToString()));
        var myHp = GetTeamMaxHp(BattleSceneManager.inst.Scene.RolesDic[0]);
        gMyHp.SetMaxValue(myHp);
        gMyHp.SetValue(myHp);

        LoadUserSkinHead(data.Enemy, gEnemyIcon);
        gEnemyName.setText(data.Enemy.Name);
        gEnemyLv.setText(data.Enemy.Lv.ToString());
        gEnemyWinNum.setText(Lang.get("galaxyWinNum", enemyWinNum.ToString()));
        gEnemyLikingNum.setText(Lang.get("galaxyLikingTeam_" + companyCount, script.CurrentEnemyLikingValue.ToString()));
        var enemyMaxHp = GetTeamMaxHp(BattleSceneManager.inst.Scene.RolesDic[1]);
        gEnemyHp.SetMaxValue(enemyMaxHp);
        gEnemyHp.SetValue(enemyMaxHp);

        GalaxyTitleInit = true;
    }

    /// <summary>
    /// The head texture comes from the user's Icon through SetSkinIconTex.
    /// </summary>
    void LoadUserSkinHead(TeamFightUser user,FUITexture tex)
    {
        RoleSkinModel model = RoleSkinModel.inst;
        GameUtils.SetSkinIconTex(user.Icon,false, tex);

    }

    void RefreshGalaxyTitleData()
    {
        // Does nothing until InitGalaxyData has run, since the widgets and bar maximums are set
        // there.
        if(!GalaxyTitleInit)
            return;

        int companyCount = BattleSceneManager.inst.CacheMng.CacheCompanyIndex;
        int enemyWinNum = companyCount - GalaxyTeamOverModel.inst.OwnerWinNum;
        if (enemyWinNum <= 0)
            enemyWinNum = 0;
        gMyWinNum.setText(Lang.get("galaxyWinNum", GalaxyTeamOverModel.inst.OwnerWinNum.ToString()));
        gEnemyWinNum.setText(Lang.get("galaxyWinNum", enemyWinNum.ToString()));

        var myHp = GetTeamHp(BattleSceneManager.inst.Scene.RolesDic[0]);
        // Only the value is updated, to the summed HP of the side; the max set in InitGalaxyData,
        // the summed MAX_HP of the side, stays.
        gMyHp.SetValue(myHp);

        var enemyHp = GetTeamHp(BattleSceneManager.inst.Scene.RolesDic[1]);
        gEnemyHp.SetValue(enemyHp);
    }

    /// <summary>
    /// Sums HP over the same roles as GetTeamMaxHp.
    /// </summary>
    long GetTeamHp(Dictionary<string, BattleRole> roles)
    {
        long hp = 0;
        foreach (var item in roles)
        {
            if (item.Value.Data.Flag != (uint)BattleRoleDef.eRoleFlags.COMPAINON)
                hp += item.Value.Data[BattleRoleDef.eRoleProp.HP];
        }

        return hp;
    }

    /// <summary>
    /// Uses the same filter as GetTeamHp, so the bar's value and maximum cover the same roles. The
    /// long sum holds large totals that an int could not.
    /// </summary>
    long GetTeamMaxHp(Dictionary<string, BattleRole> roles)
    {
        long maxHp = 0;
        foreach (var item in roles)
        {
            if (item.Value.Data.Flag != (uint)BattleRoleDef.eRoleFlags.COMPAINON)
                maxHp += item.Value.Data[BattleRoleDef.eRoleProp.MAX_HP];
        }

        return maxHp;
    }

    //==========================
    void InitThreeWorldPanle()
    {
        // Activates the ThreeWorld title node and makes it m_tittle, so SetVoiceBtn and
        // InitThreeWorldRoleIcon look up their widgets under it. The skip button is hidden in
        // these scenes.
        m_tittle = transform.Find("Content/Tittle/ThreeWorld").gameObject;
        m_tittle.SetActive(true);
        UI_TimeLabel = find<FUILabel>(m_tittle, "Time");
        mWaitStart = find<FUILabel>(m_tittle, "WaitStart");
        mSkipButton.gameObject.SetActive(false);
        //影藏不需要的内容
        if (m_sceneType == Def.eSceneType.ThreeWorldPVP)
        {
            // ThreeWorldPVP hides the win counts and the team label. Its two slots show the
            // model's current player and opponent as given.
            find("Content/Tittle/ThreeWorld/Current/WinNum").SetActive(false);
            find("Content/Tittle/ThreeWorld/OtherPalyer/WinNum").SetActive(false);
            find("Content/Tittle/ThreeWorld/Team").SetActive(false);
            InitThreeWorldTitle(m_tittle.transform.Find("Current"), ThreeWorldModel.inst.CurrentPlayer.Lv, ThreeWorldModel.inst.CurrentPlayer.Name, ThreeWorldModel.inst.CurrentPlayer.Icon);
            InitThreeWorldTitle(m_tittle.transform.Find("OtherPalyer"), ThreeWorldModel.inst.CurrentOpponen.Lv, ThreeWorldModel.inst.CurrentOpponen.Name, ThreeWorldModel.inst.CurrentOpponen.Icon);
            // The Voice node of the slot that shows this client is its own, the other slot's the opponent's.
            bool currentIsMe = ThreeWorldModel.inst.CurrentPlayer.Uid == UserInfoModel.inst.Uid;
            mMyVoice = m_tittle.transform.Find(currentIsMe ? "Current/Voice" : "OtherPalyer/Voice").gameObject;
            mEnmyVoice = m_tittle.transform.Find(currentIsMe ? "OtherPalyer/Voice" : "Current/Voice").gameObject;
        }   
        else
        {
            // In Summit scenes the local user goes into the Current slot when its camp is 0, and
            // into the OtherPalyer slot otherwise. The target player fills the other slot.
            UpdateSummitPVPNetTitleInfo();
            if (BattleSceneManager.inst.PVPNetMng.MineCamp == 0)
            {
                InitThreeWorldTitle(m_tittle.transform.Find("Current"), UserInfoModel.inst.Lv, UserInfoModel.inst.Nickname, UserInfoModel.inst.Style);
                InitThreeWorldTitle(m_tittle.transform.Find("OtherPalyer"), SummitPVPNetModel.Inst.TargetData.Lv, SummitPVPNetModel.Inst.TargetData.Name, SummitPVPNetModel.Inst.TargetData.Style);
            }
            else
            {
                InitThreeWorldTitle(m_tittle.transform.Find("OtherPalyer"), UserInfoModel.inst.Lv, UserInfoModel.inst.Nickname, UserInfoModel.inst.Style);
                InitThreeWorldTitle(m_tittle.transform.Find("Current"), SummitPVPNetModel.Inst.TargetData.Lv, SummitPVPNetModel.Inst.TargetData.Name, SummitPVPNetModel.Inst.TargetData.Style);
            }
        }
        SetVoiceBtn();
        InitThreeWorldRoleIcon();

    }

    /// <summary>
    /// The give-up button is wired in every scene that uses this panel. The voice button shows only
    /// in ThreeWorldPVP and only when gmVoice is set, and only then does it get a click handler.
    /// </summary>
    void SetVoiceBtn()
    {
        ThreeWorldModel model = ThreeWorldModel.inst;
        FUIButton voiceBtn = this.find<FUIButton>(m_tittle, "Voice");
        FUIButton giveUpBtn = this.find<FUIButton>(m_tittle, "lose");
        giveUpBtn.OnClickCallback = OnClickGiveUp;
        if (m_sceneType != Def.eSceneType.ThreeWorldPVP)
        {
            voiceBtn.gameObject.SetActive(false);
        }
        else
        {
            voiceBtn.gameObject.SetActive(model.gmVoice);

            if (model.gmVoice)
            {
                voiceBtn.OnClickCallback = OnClickVoice;
            }
        }

    }

    /// <summary>
    /// Fills one player slot: level and name labels, and the icon loaded from the style through
    /// GetUserIcon.
    /// </summary>
    void InitThreeWorldTitle(Transform transf, int lv, string name, string style)
    {
		(find<FUILabel>(transf, "lv")).text = lv.ToString();
		(find<FUILabel>(transf, "name")).text = name;
        find<FUITexture>(transf, "icon").load(GameUtils.GetUserIcon(style));
    }

    /// <summary>
    /// Ignored while a clip is playing, or when voiceUrl is empty or "none", meaning no recording.
    /// Otherwise voicePlay is set before the request so repeat taps are ignored. Playback itself
    /// starts in PlayAudioForSdk when the network reply raises TwBattlePlayVoice.
    /// </summary>
    private void OnClickVoice(GameObject go)
    {
        if (voicePlay)
        {
            Log.l("语音播放中");
            return;
        }
        ThreeWorldModel model = ThreeWorldModel.inst;
        if (string.IsNullOrEmpty(model.voiceUrl) || model.voiceUrl.Equals("none"))
        {
            Log.l("录都不录 听个锤子");
            return;
        }
        //发消息,网络返回后去播放
        voicePlay = true;
        GameNetBase.getNet<ThreeWorldNet>().BattleSendVoice(UserInfoModel.inst.Uid);
    }

    //网络返回后 来播放语音
    private void PlayAudioForSdk(params object[] args)
    {
        // A reply without a uid is ignored.
        if (args.Length == 0)
        {
            return;
        }
        Log.l("听个锤子语音");
        ThreeWorldModel model = ThreeWorldModel.inst;
        string uid = (string)args[0];

        // The uid picks the side. This client's own uid plays model.voiceUrl, and any other uid
        // plays the opponent's voiceUrl. Both ChatStartPlayAudio handlers are removed before one
        // is added, so only the matching side's icon appears when the SDK reports that playback
        // started.
        if (uid.Equals(UserInfoModel.inst.Uid))
        {
            model.isBattleVoiceMe = true;
            //这个接口要传地址
            if (!string.IsNullOrEmpty(model.voiceUrl) && !model.voiceUrl.Equals("none"))
                SDKHandler.inst.playVedio(model.voiceUrl);
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio)) GlobalEvent.remove(eEventName.ChatStartPlayAudio, StartPlayAudioMe);
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio)) GlobalEvent.remove(eEventName.ChatStartPlayAudio, StartPlayAudioEnemy);
            GlobalEvent.add(eEventName.ChatStartPlayAudio, StartPlayAudioMe);

        }
        else
        {
            model.isBattleVoiceEnemy = true;
            if (!string.IsNullOrEmpty(model.enemyUser.voiceUrl) && !model.enemyUser.voiceUrl.Equals("none"))
                SDKHandler.inst.playVedio(model.enemyUser.voiceUrl);
            // 播放后显示图标
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio)) GlobalEvent.remove(eEventName.ChatStartPlayAudio, StartPlayAudioEnemy);
            if (GlobalEvent.hasEvent(eEventName.ChatStartPlayAudio)) GlobalEvent.remove(eEventName.ChatStartPlayAudio, StartPlayAudioMe);
            GlobalEvent.add(eEventName.ChatStartPlayAudio, StartPlayAudioEnemy);
        }
    }

    /// <summary>
    /// Marks playback as running, shows this player's speaking icon and schedules StopAudioMe after
    /// the model's voiceTime. Any pending StopAudioMe is removed first, so a second start restarts
    /// the timer instead of adding a second stop.
    /// </summary>
    private void StartPlayAudioMe(params object[] args)
    {
        voicePlay = true;
        ThreeWorldModel model = ThreeWorldModel.inst;
        float time = model.voiceTime;
        mMyVoice.SetActive(true);
        if (SetTimeout.contains(StopAudioMe)) SetTimeout.remove(StopAudioMe);
        SetTimeout.add(time, StopAudioMe, true);
    }

    /// <summary>
    /// Same as StartPlayAudioMe for the opponent's icon and voiceTime, except that voicePlay is not
    /// touched.
    /// </summary>
    private void StartPlayAudioEnemy(params object[] args)
    {
        ThreeWorldModel model = ThreeWorldModel.inst;

        float time = model.enemyUser.voiceTime;
        mEnmyVoice.SetActive(true);
        if (SetTimeout.contains(StopAudioEnemy)) SetTimeout.remove(StopAudioEnemy);
        SetTimeout.add(time, StopAudioEnemy, true);

    }

    /// <summary>
    /// The timeout can fire after the view is destroyed, so the state and icon are reset only while
    /// this object still exists.
    /// </summary>
    void StopAudioMe()
    {
        if (this)
        {
            voicePlay = false;
            ThreeWorldModel.inst.isBattleVoiceMe = false;
            mMyVoice.SetActive(false);
        }


    }
}
