/*
 * Battle pause menu: PauseController binds PauseView to the PauseShow and PauseClose events, and
 * the view pauses the battle when it wakes. Continue and close both unpause and dispatch
 * PauseClose. Exit either jumps to game over for a log battle, leaves a Guard Athena battle
 * directly, or starts a scene-loading exit whose callback, Exit, picks the view to return to from
 * the level's scene type. The audio button flips battle sound and music between off and on through
 * stored preferences.
 */
using System;
using System.Text;
using UnityEngine;

public class PauseController : BaseController
{
    /// <summary>
    /// Registers PauseView with the events that open and close it.
    /// </summary>
    public PauseController() :
		base(typeof(PauseView), eEventName.PauseShow, eEventName.PauseClose)
    {
    }
}

public class PauseView : BaseView
{
    public FUIButton m_exitButton;
    public FUIButton m_audioButton;
    public FUIButton m_continueButton;
    public UISprite m_audioSprite;
    public FUILabel m_audioLabel;

    private Transform m_Transform;

    /// <summary>
    /// Set to true whenever Exit runs. It is static, and nothing here resets it.
    /// </summary>
    public static bool ExitFrom = false;
    protected override void Awake()
    {
        base.Awake();
        m_Transform = transform;
        m_exitButton = m_Transform.Find("Content/exitButton").GetComponent<FUIButton>();
        m_audioButton = m_Transform.Find("Content/audioButton").GetComponent<FUIButton>();
        m_continueButton = m_Transform.Find("Content/continueButton").GetComponent<FUIButton>();
        m_audioSprite = m_Transform.Find("Content/audioButton/Sprite").GetComponent<UISprite>();
        m_audioLabel = m_Transform.Find("Content/audioButton/Label").GetComponent<FUILabel>();
        // The enum members' hash codes serve as the type keys for the volume lookup.
        float musicValue = Audio.getMusicVolume(Def.AudioMusicType.BattleScene.GetHashCode());
        float soundValue = Audio.getSoundVolume(Def.AudioSoundType.Battle.GetHashCode());
        // Audio counts as off only when music and sound are both zero; any nonzero volume shows
        // the on icon.
        if (0 == (musicValue + soundValue))
        {
		    m_audioSprite.spriteName = "btn_audioOff";
            m_audioLabel.setText(Lang.get("ScriptLang_419"));
        }
        else
        {
		    m_audioSprite.spriteName = "btn_audioOn";
            m_audioLabel.setText(Lang.get("ScriptLang_420"));
        }
        // Opening the view is enough to halt the battle, and the continue and close handlers undo
        // it.
        BattleSceneManager.inst.Pause(true);
    }

    /// <summary>
    /// Runs as the scene-loading callback of the exit button. It resets pause and log-battle state,
    /// then branches on the level's scene type. Most branches build a SyncUiEvent, add the battle
    /// UI close and scene exit as its completion call, dispatch the destination view's show event
    /// with it and call TryFinish, so teardown waits for the combiner. A few branches exit at once
    /// instead, and unlisted types fall back to ExitScene with default arguments.
    /// </summary>
    private void Exit()
    {
        ExitFrom = true;
        BattleSceneManager.inst.PauseBattle(true);
        Close();
        BattleBackModel.inst.IsLogBattle = false;
        BattleSceneManager.inst.Pause(false);
        LevelConfig levelConfig = BattleSceneManager.inst.LevelDB;
        // Test fights skip all routing and just leave the scene.
        if (FightTestModel.IsTest)
        {
            GlobalEvent.dispatch(eEventName.BattleUIClose);
            BattleSceneManager.inst.ExitScene();
        }
        else if (levelConfig.type == Def.eSceneType.ArenaMore)
        {
            // One SyncUiEvent is shared by the arena view, UI close and mask close, and TryFinish
            // is called only after all three dispatches and the scene exit.
            SyncUiEvent callBack = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.ArenaMoreViewShow, callBack);
            GlobalEvent.dispatch(eEventName.BattleUIClose, callBack);
            BattleSceneManager.inst.ExitScene(false);
            GlobalEvent.dispatch(eEventName.ScreenMaskClose, callBack);
            callBack.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.MAZE)
        {
            GlobalEvent.dispatch(eEventName.BattleUIClose);
            BattleSceneManager.inst.ExitScene(false);
            MazeView.s_AfterFighting = true;
            GlobalEvent.dispatch(eEventName.MazeShow);
        }
        else if (levelConfig.type == Def.eSceneType.CLOTHFIGHT)
        {
            GlobalEvent.dispatch(eEventName.BattleUIClose);
            BattleSceneManager.inst.ExitScene(false);
            // The hero role view is reopened with the model's current role, bottom-panel flag,
            // indices and role list.
            SyncUiEvent _callBack = new SyncUiEvent(HeroRoleModel.inst.m_currentRoleConfig.Sid, HeroRoleModel.inst.IsShowRoleInfoBottom, HeroRoleModel.inst.MHeroRoleIndex,
                                                        HeroRoleModel.inst.mIndex, HeroRoleModel.inst.mRoleList);
            GlobalEvent.dispatch(eEventName.HeroRoleShow, _callBack);
            _callBack.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.PVE || levelConfig.type == Def.eSceneType.EmFuBen)
        {
            // As BattleView's own way out: a story chat still open is stopped first.
            if (getView<StoryChatView>()) GameStoryManager.s_instance.OnStopGameStory();
            BattleSceneManager.inst.ExitScene(false);
            CallBack _callBack = delegate()
            {
                GlobalEvent.dispatch(eEventName.BattleUIClose);
                GlobalEvent.dispatch(eEventName.ScreenMaskClose);
            };
            // Small child levels dispatch LevelShow; all others dispatch LevelDescShow with this
            // level's id.
            if (GameUtils.ConvertLevelType(levelConfig.cType) == Def.eSceneChildType.small)
            {
                SyncUiEvent syncEvent = new SyncUiEvent();
                syncEvent.Combiner.AddCompletionCall(
                    delegate()
                    {
                        _callBack();
                    }
                );
                GlobalEvent.dispatch(eEventName.LevelShow, syncEvent);
                syncEvent.TryFinish();
            }
            else
            {
                SyncUiEvent syncEvent = new SyncUiEvent(new LevelShowInfo { levelId = levelConfig.id });
                syncEvent.Combiner.AddCompletionCall(
                    delegate()
                    {
                        _callBack();
                    }
                );
                GlobalEvent.dispatch(eEventName.LevelDescShow, syncEvent);
                syncEvent.TryFinish();
            }
        }
        else if (levelConfig.type == Def.eSceneType.PVP)
        {
            SyncUiEvent syncEvent = new SyncUiEvent();
            syncEvent.Combiner.AddCompletionCall(
                delegate()
                {
                    GlobalEvent.dispatch(eEventName.BattleUIClose);
                    BattleSceneManager.inst.ExitScene(false);
                    GlobalEvent.dispatch(eEventName.ScreenMaskClose);
                }
            );
            GlobalEvent.dispatch(eEventName.ArenaViewShow, syncEvent);
            syncEvent.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.QualificationUp)
        {
            // Same as the CLOTHFIGHT routing, except that the third argument is fixed at 6 instead
            // of the model's value.
            SyncUiEvent syncEvent = new SyncUiEvent(HeroRoleModel.inst.m_currentRoleConfig.Sid, HeroRoleModel.inst.IsShowRoleInfoBottom, 6, HeroRoleModel.inst.mIndex, HeroRoleModel.inst.mRoleList);
            syncEvent.Combiner.AddCompletionCall(
                delegate()
                {
                    GlobalEvent.dispatch(eEventName.BattleUIClose);
                    BattleSceneManager.inst.ExitScene(false);
                    GlobalEvent.dispatch(eEventName.ScreenMaskClose);
                }
            );
            GlobalEvent.dispatch(eEventName.HeroRoleShow, syncEvent);
            syncEvent.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.SHARASOJYU)
        {
            SyncUiEvent syncEvent = new SyncUiEvent();
            syncEvent.Combiner.AddCompletionCall(
                delegate()
                {
                    GlobalEvent.dispatch(eEventName.BattleUIClose);
                    BattleSceneManager.inst.ExitScene(false);
                    GlobalEvent.dispatch(eEventName.ScreenMaskClose);
                }
            );
            GlobalEvent.dispatch(eEventName.SharasojyuShow, syncEvent);
            syncEvent.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.Galaxy)
        {
            // Here the scene is left first, and the three dispatches then share one SyncUiEvent.
            BattleSceneManager.inst.ExitScene(false);
            SyncUiEvent callBack = new SyncUiEvent();
            GlobalEvent.dispatch(eEventName.BattleUIClose, callBack);
            GlobalEvent.dispatch(eEventName.ScreenMaskClose, callBack);
            GlobalEvent.dispatch(eEventName.GalaxyBattleShow, callBack);
            callBack.TryFinish();
        }    
        else if (levelConfig.type == Def.eSceneType.CLOTHTRIAL)
        {
            BattleSceneManager.inst.ExitScene(false);
            GlobalEvent.dispatch(eEventName.ScreenMaskClose);
            // The scene is left and the mask closed at once; only the battle UI close waits for
            // the combiner.
            ClothTrialModel.s_instance.showDiffcultPanel = true;
            SyncUiEvent callBack = new SyncUiEvent();
            callBack.Combiner.AddCompletionCall (
                delegate()
                {
                    GlobalEvent.dispatch(eEventName.BattleUIClose);
                }
            );
            GlobalEvent.dispatch(eEventName.ClothTrialShow, callBack);
            callBack.TryFinish();
        }
        else if (levelConfig.type == Def.eSceneType.BOSSFIGHT)
        {
            GlobalEvent.dispatch(eEventName.ScreenMaskClose);
            int bossId = BossFightModel.inst.CurrentBossId;
            int todayBossId = BossFightModel.inst.GetTodayBossLevelId();
            // If the boss fought is not today's boss, the player goes to the boss fight view and
            // sees a tip instead of the boss info view. In both cases the scene exit waits for the
            // combiner.
            if (bossId.Equals(todayBossId))
            {
                SyncUiEvent callBack = new SyncUiEvent();
                callBack.Combiner.AddCompletionCall(
                    delegate()
                    {
                        BattleSceneManager.inst.ExitScene(false);
                        GlobalEvent.dispatch(eEventName.BattleUIClose);
                    }
                );
                GlobalEvent.dispatch(eEventName.BossFightInfoViewShow, callBack);
                callBack.TryFinish();
            }
            else
            {
                SyncUiEvent callBack = new SyncUiEvent();
                callBack.Combiner.AddCompletionCall(
                    delegate()
                    {
                        BattleSceneManager.inst.ExitScene(false);
                        GlobalEvent.dispatch(eEventName.BattleUIClose);
                    }
                );
                GlobalEvent.dispatch(eEventName.BossFightViewShow, callBack);
                callBack.TryFinish();
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ToDayBossClose"),Vector3.zero);
            }
        }
        else if ((levelConfig.type == Def.eSceneType.TeamServerWarGroup || levelConfig.type == Def.eSceneType.TeamServerWarFinal))
        {
            // Team server war info is fetched first. The view and the deferred teardown are set up
            // only inside the reply callback, so nothing closes until the server answers.
            GameNetBase.getNet<TeamServerWarNet>().getInfo(() =>
                {
                    SyncUiEvent _syncUi = new SyncUiEvent();
                    _syncUi.Combiner.AddCompletionCall(
                        delegate
                        {
                            GlobalEvent.dispatch(eEventName.BattleUIClose);
                            BattleSceneManager.inst.ExitScene(false);
                            GlobalEvent.dispatch(eEventName.BattleBackClose);
                        });
                    GlobalEvent.dispatch(eEventName.TeamServerWarShow, _syncUi);
                    _syncUi.TryFinish();
                });
        }
        else
        { 
            BattleSceneManager.inst.ExitScene();
        }
        // These cleanups run right away in every branch, even when the scene exit itself is still
        // deferred.
        NumberTipsView numberTipsView = Facade.getModuleView<NumberTipsController, NumberTipsView>();
        if (null != numberTipsView)
        {
            numberTipsView.OnClearItem();
        }
        if (null != GameStoryManager.s_instance.m_gameSceneManager)
        {
            GameStoryManager.s_instance.m_gameSceneManager.ExitSoryScene();
        }
    }

    protected override void Start()
    {
        base.Start();
		// The level config is read at click time, so it reflects the battle running then.
		m_exitButton.OnClickCallback = delegate(GameObject _go)
        {
            LevelConfig levelConfig = BattleSceneManager.inst.LevelDB;
            GalaxyTeamOverModel.inst.Clear();
            // Log battles other than team server war skip Exit: the view closes, the time scale is
            // reset and the game-over view opens. Only Guard Athena also unpauses.
            if (BattleBackModel.inst.IsLogBattle && levelConfig.type != Def.eSceneType.TeamServerWarGroup && levelConfig.type != Def.eSceneType.TeamServerWarFinal)
            {
                Close();
                Time.timeScale = 1.0f;
                GlobalEvent.dispatch(eEventName.BattleUIClose);
                GlobalEvent.dispatch(eEventName.GameOverShow);
                if (levelConfig.type == Def.eSceneType.GuardAthena)
                {
                    BattleSceneManager.inst.Pause(false);
                }
            }
            else
            {
                if (levelConfig.type == Def.eSceneType.GuardAthena)
                {
                    Close();
                    BattleBackModel.inst.IsLogBattle = false;
                    BattleSceneManager.inst.Pause(false);
                    GlobalEvent.dispatch(eEventName.BattleUIClose);
                    BattleSceneManager.inst.ExitScene(false);
                    GlobalEvent.dispatch(eEventName.GuardAthenaIn);
                }
                else
                {
                    Time.timeScale = 1.0f;
                    // DelayClose is set on the loading model before the exit load starts, with
                    // Exit passed as its callback.
                    SceneLoadingModel.inst.DelayClose = true;
                    SceneLoadingController.dispatch(eEventName.SceneLoading, eSceneLoadingType.ExitScene, new CallBack(Exit));
                }
            }
        };

        m_audioButton.OnClickCallback = delegate(GameObject _go)
        {
            SetFightAudioState();
        };

        // Continue undoes the pause set in Awake, then dispatches PauseClose, the close event
        // registered by PauseController.
        m_continueButton.OnClickCallback = delegate(GameObject _go)
        {
            BattleSceneManager.inst.Pause(false);
            GlobalEvent.dispatch(eEventName.PauseClose);
        };
        // Outside log battles the function-open check governs the exit button, and FighterEx,
        // ClimbTower and FetterRoad levels hide it.
        if (!BattleBackModel.inst.IsLogBattle)
		{

			FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.QuitFight,m_exitButton.gameObject);	
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.FighterEx || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ClimbTower || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.FetterRoad)
			{
				m_exitButton.gameObject.SetActive(false);
			}
		}

        // Closing the view through its close callback behaves like continue.
        CloseCallBack = delegate(GameObject _go)
        {
            BattleSceneManager.inst.Pause(false);
            GlobalEvent.dispatch(eEventName.PauseClose);
        };
    }

    /// <summary>
    /// Toggles battle audio. The icon and label are set from the values GetGameSet returns, so
    /// they show the new state.
    /// </summary>
    private void SetFightAudioState()
    {
        // Both start at 0 and are overwritten by GetGameSet before use.
        float sound = 0, music = 0;
        GetGameSet(ref music, ref sound);
        if (0.0f != (music + sound))
        {
			m_audioSprite.spriteName = "btn_audioOn";
            m_audioLabel.setText(Lang.get("ScriptLang_420"));
        }
        else
        {
			m_audioSprite.spriteName = "btn_audioOff";
            m_audioLabel.setText(Lang.get("ScriptLang_419"));
        }
        Audio.setMusicVolume(sound, (int)Def.AudioMusicType.BattleScene);
        Audio.setSoundVolume(music, (int)Def.AudioSoundType.Battle);
    }

    /// <summary>
    /// Flips the stored fight audio. If either stored value is nonzero, both are stored as "0" and
    /// returned as 0; otherwise both are set back to nonzero values. Missing prefs read as 1.0 and
    /// 0.5, so the first press turns audio off.
    /// </summary>
    private void GetGameSet(ref float sound, ref float music)
    {
        PlayerPrefs.SetString(UserInfoModel.inst.Uid, "");
        string _Sound = "m_FightSound_State";
        string _Music = "m_FightMusic_State";
        sound = Utils.StrToFloat(PlayerPrefs.GetString(_Sound, (1.0f).ToString()));
        music = Utils.StrToFloat(PlayerPrefs.GetString(_Music, (0.5f).ToString()));
        if ((sound != 0.0f) || (music != 0.0f))
        {
            PlayerPrefs.SetString(_Sound, "0");
            sound = 0;
            PlayerPrefs.SetString(_Music, "0");
            music = 0;
        }
        else
        {
            PlayerPrefs.SetString(_Sound, (0.5f).ToString());
            sound = 1;
            PlayerPrefs.SetString(_Music, (0.5f).ToString());
            music = 0.5f;
        }
    }

}
