/*
 * Turns the end of a battle into a result screen. Three battle-end events all lead to
 * onDelayGameOver, which checks first for replay mode and then for the scene type. It gets a
 * GameOverData from the server through a BattleNet call, from a feature model, or by building one
 * locally from the battle camp. Results go into OnOver, which stores them in the static m_overData
 * and, unless HoldOn is set, calls onPreShow with the arguments saved from the event. onShow gives
 * m_overData to the view and copies it into GameOverModel, and onClose clears it.
 */
using System;
using UnityEngine;
using Lorbebex;
using BattleSystem;

public class GameOverController : BaseController
{
    /// <summary>
    /// Result shared between OnOver and onShow; being static it outlives any one controller
    /// instance, so onClose resets it to null and onShow falls back to
    /// GameOverModel.inst.m_overData when it is empty.
    /// </summary>
    static public GameOverData m_overData = null;
    //用于结算经过
    private object[] mOverArgs;
    /// <summary>
    /// Set true on StartStory and false on StoryOver.
    /// </summary>
    private bool mIsInStory = false;


    /// <summary>
    /// While true, OnOver stores the result without showing the view and onDelayGameOver skips
    /// BattleUIClose; the win branches with a pre-result story set it, and the parameterless OnOver
    /// clears it.
    /// </summary>
    public bool HoldOn = false;

    /// <summary>
    /// The base class receives the view type and the show and close event names; the model must be
    /// set before events can call GameOverModel.inst.
    /// </summary>
    public GameOverController()
        : base(typeof(GameOverView), eEventName.GameOverShow, eEventName.GameOverClose)
    {
        SetModel<GameOverModel>();

        // Three sources (scene manager game over, GalaxyRTPVP over, Tw battle over) all funnel
        // into onGameOver, so each ends on the same selection path.
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.GameOver, onGameOver);
        GlobalEvent.inst.AddEvent(eEventName.GalaxyRTPVPBattleOver, onGameOver);
        GlobalEvent.inst.AddEvent(eEventName.TwBattleOver, onGameOver);

        GlobalEvent.add(eEventName.StartStory, onStoryStart);
        GlobalEvent.add(eEventName.StoryOver, onStoryOver);
    }

    /// <summary>
    /// In replay mode, every scene type except Galaxy gets its model result replaced by a fresh
    /// GameOverData holding only the winning camp.
    /// </summary>
    override protected void onShow(params object[] args)
    {
        if (BattleBackModel.inst.IsLogBattle)
        {
            //星陨战场、3界战场没有经过此战报的战斗
            if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.Galaxy)
            {
                GameOverModel.inst.m_overData = new GameOverData();
                // A camp of -1 from the scene manager falls back to the replay model's camp, e.g.
                // scene camp -1 and replay camp 2 gives Result 2; otherwise the scene camp is
                // used.
                GameOverModel.inst.m_overData.Result = (BattleSceneManager.inst.GameOverCamp == -1) ? BattleBackModel.inst.GameOverCamp : BattleSceneManager.inst.GameOverCamp;
            }
        }

        // A result already stored by OnOver wins over the model's copy; the model's value is only
        // read when the static field is empty.
        if (m_overData == null)
        {
            m_overData = GameOverModel.inst.m_overData;
        }

        GameOverView view = GetView<GameOverView>();
        // The view is only updated when both the view and a result exist; otherwise base.onShow
        // still runs with nothing passed to the view.
        if (null != view && m_overData != null)
        {
            Log.l("onShow星级:", m_overData.mLevelStar);
            // Writes the result back so code reading GameOverModel.inst.m_overData sees the same
            // object the view got.
            GameOverModel.inst.m_overData = m_overData;
            view.OnOver(m_overData);
        }

        // Cleared before base.onShow so the next showView uses the arguments from the next
        // onGameOver, not stale ones.
        mOverArgs = null;
        base.onShow(args);
        // ThreeWorldPVP results are shown over a paused battle, so the battle is stopped here.
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
        {
            GiveUpPauseBattle();
        }
        BattleSceneManager.inst.ClearEffect();
    }

    /// <summary>
    /// Ends the super skill on the battle view if that view exists, then pauses the battle scene.
    /// </summary>
    private void GiveUpPauseBattle()
    {
        BattleView _view = BaseView.getView<BattleView>();
        if (_view)
            _view.onSuperSkillEnd();
        BattleSceneManager.inst.PauseBattle(true);
    }

    override protected void onClose(params object[] args)
    {
        // Clearing the static result makes the next onShow fall back to the model's data instead
        // of reusing this one.
        m_overData = null;
        base.onClose(args);
    }

    private void onStoryStart(object[] args)
    {
        mIsInStory = true;
    }

    private void onStoryOver(object[] args)
    {
        mIsInStory = false;
    }

    /// <summary>
    /// 显示结算
    /// </summary>
    /// <param name="args"></param>
    private void onGameOver(params object[] args)
    {
        // Saved for showView, which passes them to onPreShow when the result is finally displayed,
        // possibly after a server reply.
        mOverArgs = args;
        // Runs at once; nothing here waits.
        onDelayGameOver();
    }

    /// <summary>
    /// Most branches end in OnOver, directly or in a server callback; results that arrive null exit
    /// the scene instead of showing a view.
    /// </summary>
    private void onDelayGameOver()
    {

        // Without a level config neither scene type nor level id is available, so no result is
        // produced.
        if (null == BattleSceneManager.inst.LevelDB) return;
        /*********************************** 战报模式的结算部分 ***********************************/
        // A fight ended on time keeps the battle screen and its time-out panel while HoldOn is set (BattleController); the
        // result screen closes it when it shows.
        if (!HoldOn)
            GlobalEvent.dispatch(eEventName.BattleUIClose);
        // Replay mode bypasses all server reporting and uses local data only.
        if (BattleBackModel.inst.IsLogBattle)
        {
            Audio.StopMusic();
            //星陨战场不需要去经过这里
            if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.Galaxy)
            {
                // Non-Galaxy replays get a new result carrying only the winning camp; Galaxy
                // replays keep whatever the model already holds.
                GameOverData temp = new GameOverData();
                temp.Result = BattleSceneManager.inst.GameOverCamp;
                GameOverModel.inst.m_overData = temp;
            }
            // If the model holds no result here, OnOver receives null and no view is shown.
            OnOver(GameOverModel.inst.m_overData);
            return;
        }

        /*********************************** 正常模式的结算部分 ***********************************/

        Def.eSceneType _type = BattleSceneManager.inst.LevelDB.type;
        // GalaxyRTPVP keeps its music playing; all other scene types stop it.
        if (_type != Def.eSceneType.GalaxyRTPVP)
        {
            Audio.StopMusic();
        }
        if (_type == Def.eSceneType.PVP && !FightTestModel.IsTest)//正常PVP
        {
            // Cross-server arena fights take the result prepared in ArenaModel rather than asking
            // the server.
            if (ArenaModel.Inst.startFight == true && BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVP)//跨服
            {
                GameOverData data = ArenaModel.Inst.GameOverData;
                GlobalEvent.dispatch(eEventName.GameRecordsEnd, data.Result);
                OnOver(data);
            }
            else if (GameNetBase.getNet<BuddyBattleNet>().Index == 1 && !FightTestModel.IsTest)//战友战斗上报
            {
                // Buddy battles send the formatted command record and wait for the server's result
                // before showing anything.
                this.getNet<BattleNet>().BuddyBattleGameOver(BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                            (obj) =>
                                                            {
                                                                GlobalEvent.dispatch(eEventName.GameRecordsEnd, obj.Result);
                                                                this.OnOver(obj);
                                                            });
            }
            else //竞技，非跨服，1,2位玩家
            {
                // Ordinary arena fights build the result locally from the winning camp.
                GameOverData data = new GameOverData();
                data.Result = BattleSceneManager.inst.GameOverCamp;
                GlobalEvent.dispatch(eEventName.GameRecordsEnd, data.Result);
                OnOver(data);
            }
            // Reset after any of the three PVP sub-branches, so the next PVP fight is not taken as
            // cross-server unless set again.
            ArenaModel.Inst.startFight = false;
        }
        else if (_type == Def.eSceneType.ArenaMore)
        {
            // Marks a result as pending while the server call is in flight; OnOver clears it when
            // the reply arrives.
            GameOverModel.inst.CallViewShow = true;
            this.getNet<BattleNet>().ArenaMoreGameOver(BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                (obj) =>
                {
                    GlobalEvent.dispatch(eEventName.GameRecordsEnd, obj.Result);
                    this.OnOver(obj);
                });
        }
        else if (_type == Def.eSceneType.GuardAthena)//守护雅典娜
        {
            if (!BattleBackModel.inst.IsLogBattle)
            {
                // Sends the command record and level id; the server's result goes straight to
                // OnOver.
                GameNetBase.getNet<BattleNet>().GuardAthenaGameOver(this.OnOver,
                                                                    BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                                    BattleSceneManager.inst.LevelDB.id);
            }
        }
        else if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ARTIFACT_FIGHT)
        {
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().ArtifactGameOver(delegate(GameOverData _data)
            {
                // A null reply exits the battle scene without a result view; the same check recurs
                // in later branches.
                if (_data == null)
                {
                    BattleSceneManager.inst.ExitScene(true);
                    return;
                }
                // On a win, the current artifact's level is raised first and then the same object
                // is stored under its sid in the stage entry indexed by its stage number, so the
                // stage map, list, info and fighting updates all see the new level.
                if (_data.Result == 1)
                {
                    ArtifactModel.inst.CurArtifactData.level++;
                    ArtifactModel.inst.artifactStageDatas[ArtifactModel.inst.CurArtifactData.baseData.stageNumber].artifactDatas[ArtifactModel.inst.CurArtifactData.sid] = ArtifactModel.inst.CurArtifactData;
                    ArtifactModel.inst.AddArtifactDataToList(ArtifactModel.inst.CurArtifactData);
                    ArtifactModel.inst.UpdataArtifactInfo();
                    ArtifactModel.inst.UpdateRoleFighting();
                }
                OnOver(_data);
            }
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.ACT_FB || _type == Def.eSceneType.SaintiaCopy)
        {
            GameNetBase.getNet<BattleNet>().ActFbGameOver(delegate(GameOverData _data)
            {
                if (_data == null)
                {
                    BattleSceneManager.inst.ExitScene(true);
                    return;
                }
                LevelConfig db = BattleSceneManager.inst.LevelDB;
                // Stored before the branch so the story path, which resumes through the
                // parameterless OnOver, finds this result.
                m_overData = _data;
                // Result 1 is the case handled as a pass; the matching model for the scene type is
                // marked before anything is shown.
                if (m_overData.Result.Equals(1))
                {
                    if (_type == Def.eSceneType.ACT_FB)
                    {
                        ActDuplicateModel.inst.SetPass(ActDuplicateModel.inst.currActId, ActDuplicateModel.inst.currDifficulty);
                    }
                    else if (_type == Def.eSceneType.SaintiaCopy)
                    {
                        SaintiaCopyModel.Inst.UpdataView(SaintiaCopyModel.Inst.CurId, SaintiaCopyModel.Inst.CurDifficulty);
                    }
                    //判断结算前是否包含剧情
                    if (GameStoryManager.s_instance.OnHaveGameOverStory())
                    {
                        // HoldOn keeps any OnOver call from showing the view until the story
                        // manager invokes the registered callback after the pre-result story.
                        HoldOn = true;
                        GameStoryManager.s_instance.OnAddCallBack(this.OnOver);
                        // Lets the pre-result story start now that the result is stored and the
                        // view is held back.
                        GlobalEvent.dispatch(eEventName.GameOverForStoryCanShow);
                    }
                    else
                    {
                        OnOver(m_overData);
                    }
                }
                else
                {
                    // Non-pass results skip any story and show at once.
                    Log.error("直接结算。。。。。");
                    OnOver(_data);
                }

            }
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());

        }
        else if (_type == Def.eSceneType.PVE || FightTestModel.IsTest || _type == Def.eSceneType.EmFuBen)//PVE
        {
            // Also covers any scene type while FightTestModel.IsTest is set, since test fights
            // fall through the earlier checks.
            GameOverModel.inst.CallViewShow = true;
            // Replaying a PVE story level reports nothing and shows no result; the pending flag is
            // reset before returning.
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.PVE && StoryRePlayModel.Inst.IsRePlay)
            {
                GameOverModel.inst.CallViewShow = false;
                return;
            }
            GameNetBase.getNet<BattleNet>().GameOver(delegate(GameOverData _data)
            {
                if (_data == null)
                {
                    BattleSceneManager.inst.ExitScene(true);
                    return;
                }
                // The reply has arrived, so the pending flag is cleared before bookkeeping.
                GameOverModel.inst.CallViewShow = false;
                LevelConfig db = BattleSceneManager.inst.LevelDB;

                // Checked before LevelPass runs for a win, so it reflects the level's pass state
                // from before this battle.
                LevelModel.inst.AttackPassLevel = LevelModel.inst.CheckLevelPass(db.id);

                if (_data.Result == 1)
                {
                    // Records the pass with the star count from the server reply.
                    LevelModel.inst.LevelPass(db.chapterId, db.id, _data.mLevelStar);
                }

                m_overData = _data;
                if (m_overData.Result.Equals(1))
                {
                    //判断结算前是否包含剧情
                    if (GameStoryManager.s_instance.OnHaveGameOverStory())
                    {
                        Log.l("结算界面前触发剧情。。。。。");
                        HoldOn = true;
                        GameStoryManager.s_instance.OnAddCallBack(this.OnOver);
                        GlobalEvent.dispatch(eEventName.GameOverForStoryCanShow);
                    }
                    else
                    {
                        OnOver(m_overData);
                    }
                }
                else
                {
                    Log.l("直接结算。。。。。");
                    OnOver(_data);
                }

                // Dispatched after OnOver; skipped when the scene type is Stroy, which can only
                // reach this branch as a test fight.
                if (_type != Def.eSceneType.Stroy)
                    GlobalEvent.dispatch(eEventName.GameRecordsEnd, _data.Result);
            }
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());

            
        }
        else if (_type == Def.eSceneType.QualificationUp)//进阶赛
        {
            // Both outcomes go to OnOver; only the log message differs.
            GameNetBase.getNet<BattleNet>().QualificationsGameOver(delegate(GameOverData _data)
            {
                if (_data == null)
                {
                    BattleSceneManager.inst.ExitScene(true);
                    return;
                }
                LevelConfig db = BattleSceneManager.inst.LevelDB;
                m_overData = _data;
                if (m_overData.Result.Equals(1))
                {
                    OnOver(m_overData);
                }
                else
                {
                    Log.l("直接结算。。。。。");
                    OnOver(_data);
                }

            }
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.MAZE)
        {
            // Command record first, callback second, unlike most BattleNet calls here.
            GameNetBase.getNet<BattleNet>().MazeGameOver(BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                    delegate(GameOverData _data)
                    {
                        if (_data == null)
                        {
                            BattleSceneManager.inst.ExitScene(true);
                            return;
                        }
                        // A maze win is recorded as a level pass before the result is shown and
                        // GameRecordsEnd is sent.
                        if (_data.Result == 1)
                        {
                            LevelConfig db = BattleSceneManager.inst.LevelDB;
                            LevelModel.inst.LevelPass(db.chapterId, db.id, _data.mLevelStar);
                        }
                        OnOver(_data);
                        GlobalEvent.dispatch(eEventName.GameRecordsEnd, _data.Result);
                    });
        }
        else if (_type == Def.eSceneType.SHARASOJYU)//狩猎大赛
        {
            // The callback is carried in the dispatched event so that the handler can hand its
            // result back to OnOver.
            CallBack<GameOverData> _cb = new CallBack<GameOverData>(OnOver);
            // The fight type chooses which result event is sent and which opponent or revenge
            // fields go with it.
            if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuLootFight)
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_SnatchResult, BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                                         SharasojyuModel.s_instance.m_currentOpponentInfo.m_resourceSID,
                                                                         SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerUID,
                                                                         SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerIcon,
                                                                         SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerName,
                                                                         SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerLevel,
                                                                         _cb);
            }
            else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRevengeLootFight)
            {
                GlobalEvent.dispatch(eEventName.Sharasojyu_RevengeResult, BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                                         SharasojyuModel.s_instance.m_ChooseLootProductionPoint,
                                                                         SharasojyuModel.s_instance.m_currentRevengerUID,
                                                                         SharasojyuModel.s_instance.m_currentRevengeLogId,
                                                                         _cb);
            }
            else if (SharasojyuModel.s_instance.m_fightType == Def.eFightType.SharasojyuRewardLootFight)
            {
                // A reward fight whose result is already in the model shows it directly without
                // dispatching a request.
                if (SharasojyuModel.s_instance.GameOverData != null)
                {
                    OnOver(SharasojyuModel.s_instance.GameOverData);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.Sharasojyu_RewardResult, BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                                             SharasojyuModel.s_instance.m_ChooseLootProductionPoint,
                                                                             SharasojyuModel.s_instance.m_currentRevengerUID,
                                                                             SharasojyuModel.s_instance.m_currentOpponentInfo.m_playerUID,
                                                                             SharasojyuModel.s_instance.m_currentRevengeItemUID,
                                                                             _cb);
                }
            }
        }
        else if (_type == Def.eSceneType.CLOTHTRIAL)//柔软度试炼
        {
            // A win decrements the remaining trial count and shows the received result; a loss
            // shows an empty GameOverData instead of the received one.
            CallBack<GameOverData> _cb = delegate(GameOverData overData)
            {
                if (1 == overData.Result)//胜利
                {
                    ClothTrialModel.s_instance.m_remainTrialCount--;
                    this.OnOver(overData);
                    return;
                }
                else
                {
                    this.OnOver(new GameOverData());
                }
            };
            // The chapter id is held as a string and converted to an int for the event.
            GlobalEvent.dispatch(eEventName.ClothTrialResult, Utils.StrToInt(ClothTrialModel.s_instance.m_currentChapterID),
                                 ClothTrialModel.s_instance.m_currentDifficultLevel,
                                 BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                 _cb);
            return;
        }
        else if (_type == Def.eSceneType.JIBAN)//羁绊副本
        {
            // Chapter and level ids come from the JiBan model rather than LevelDB.
            string _chapterId = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightChapterId;
            string _levelId = Facade.getModuleModel<JiBanCopyContorller, JiBanModel>().currentFightLevelId;
            GameNetBase.getNet<BattleNet>().JiBanGameOver(_chapterId, _levelId, BattleSceneManager.inst.Scene.GetFormatExecuteCmd(), new CallBack<GameOverData>(OnOver));
            return;
        }
        else if (_type == Def.eSceneType.BOSSFIGHT)//BOSS战斗
        {
            // Boss id and the model's CurrentDiffcult value identify the fight for the server
            // call.
            int _bossId = Facade.getModuleModel<BossFightController, BossFightModel>().CurrentBossId;
            int _itemId = Facade.getModuleModel<BossFightController, BossFightModel>().CurrentDiffcult;
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().BossFightGameOver(_bossId, _itemId, BattleSceneManager.inst.Scene.GetFormatExecuteCmd(),
                                                             delegate(GameOverData _data)
                                                             {
                                                                 OnOver(_data);
                                                             });
            return;
        }
        else if (_type == Def.eSceneType.CLOTHFIGHT)//装束刷图
        {
            // Uses the same GameOver call as PVE but skips the level, star and story handling and
            // does not set the pending flag.
            GameNetBase.getNet<BattleNet>().GameOver(delegate(GameOverData _data)
                                                      {
                                                          OnOver(_data);
                                                      }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.ARMYBOSS)//军团BOSS战斗
        {
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().ArmyBossGameOver(delegate(GameOverData _data)
            {
                OnOver(_data);
            }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
            return;
        }
        else if (_type == Def.eSceneType.HadesInvasion)//冥斗场，入侵模式
        {
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().HadesInvasionGameOver(
                delegate(GameOverData _data)
                {
                    OnOver(_data);
                }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
            return;
        }
        else if (_type == Def.eSceneType.Galaxy)//星陨战场
        {
            // The result and new rank were prepared with the loading info; the rank is handed to
            // the Galaxy model before the result is shown.
            TeamFightLoadingInfo battleInfo = TeamFightLoadingModel.inst.CurrentBattleInfo;
            GalaxyBattleModel.inst.SetOldRank(battleInfo.FightNewRank);
            OnOver(battleInfo.OverData);
        }
        else if (_type == Def.eSceneType.GalaxyRTPVP)//星陨红蓝Pvp
        {
            // Until the model reports the match over, nothing is sent and no view is shown.
            if (!GalaxyRTPVPBattleModel.Inst.IsGameOver)
            {
                return;
            }
            GameNetBase.getNet<BattleNet>().GalaxyRTPVPGameOver(true, OnOver);
        }
        else if (_type == Def.eSceneType.HonourWar_Sifting)//3界大战-筛选赛
        {
            TeamFightLoadingInfo battleInfo = TeamFightLoadingModel.inst.CurrentBattleInfo;
            OnOver(battleInfo.OverData);
        }
        else if (_type == Def.eSceneType.GuildFight)
        {
            // Built locally from the model's award and win flag; no server call.
            GameOverData overData = new GameOverData(GuildFightModel.inst.FightAward);
            overData.Result = GuildFightModel.inst.IsWin;
            OnOver(overData);
        }
        else if (_type == Def.eSceneType.GuildDefinitely)
        {
            GameOverData overData = new GameOverData(GuildDefinitelyModel.inst.FightAward);
            overData.Result = GuildDefinitelyModel.inst.IsWin;
            OnOver(overData);
        }
        else if (_type == Def.eSceneType.HonourWar_Finals)//3界大战-决赛
        {
            // Also stored in the model so onShow's fallback and replay paths read the same object.
            GameOverData finalOverData = new GameOverData();
            finalOverData.Result = BattleSceneManager.inst.GameOverCamp;

            GameOverModel.inst.m_overData = finalOverData;

            OnOver(finalOverData);
        }
        else if (_type == Def.eSceneType.SpaceTimeBattle2)//时空战场
        {
            // WinNum counts entries equal to 1 in the scene script's GameOverCamps, e.g. [1, 2, 1]
            // gives 2; with no scene it stays 0.
            GameOverData overData = new GameOverData();
            overData.Result = BattleSceneManager.inst.GameOverCamp;
            int winTimes = 0;
            if (BattleSceneManager.inst.Scene != null)
            {
                BattleSystem.GalaxySceneScript ss = BattleSceneManager.inst.Scene.SceneScript as BattleSystem.GalaxySceneScript;
                winTimes = 0;
                for (int i = 0; i < ss.GameOverCamps.Length; i++)
                {
                    if (ss.GameOverCamps[i] == 1)
                        winTimes += 1;
                }
            }
            overData.WinNum = winTimes;
            GameOverModel.inst.m_overData = overData;

            OnOver(overData);
        }
        else if (_type == Def.eSceneType.MissYarn)//诺拉大冒险
        {
            // OnOver runs before the model updates; a Result of 0 or less stores the received
            // integral as fightMove, and the trigger type is reset in all cases.
            GameNetBase.getNet<BattleNet>().MissYarnGameOver(delegate(GameOverData data)
            {
                this.OnOver(data);
                MissYarnModel.inst.UseBuff(1);
                if (data.Result <= 0)
                {
                    MissYarnModel.inst.fightMove = data.mIntegral;
                }
                MissYarnModel.inst.lastTriggerType = MYEventData.EventType.None;
            }
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.ThreeWorldPVP && ThreeWorldModel.inst.IsGameOver)
        {
            GameNetBase.getNet<BattleNet>().ThreeWorldGameOver(OnOver
            , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.GodTrial)
        {
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().GodTiralGameOver(delegate(GameOverData _data)
            {
                OnOver(_data);
            }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.FighterEx)//精英生重置
        {
            GameNetBase.getNet<BattleNet>().FighterExamGameOver(OnOver
        , BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.GUIDE)//引导
        {
            GameOverData _overData;
            // A camp of -1 means no winner yet, so every role in camp 1 is killed and camp 1 is
            // marked defeated before the result is built.
            if (BattleSceneManager.inst.GameOverCamp == -1)
            {
                foreach (var _role in BattleSceneManager.inst.Scene.RolesDic[1].Values)
                    _role.KillMe();
                BattleSceneManager.inst.Scene.GameOverDefeatCamp = 1;
            }

            // The guide always shows a fixed win: three stars, one prop award and a money award.
            _overData = new GameOverData();
            _overData.Result = 1;
            _overData.Awards.Add(new AwardData("2000", 1, AwardType.prop));
            _overData.Awards.Add(new AwardData(Def.GoodsResType.money, 10000));
            _overData.mLevelStar = 3;
            OnOver(_overData);
        }
        else if (_type == Def.eSceneType.ServerWar)//跨服竞技场
        {
            // The cross-server result is read from ServerWarModel and shown without a server call.
            GameOverData serverWarOver = ServerWarModel.inst.Over;
            OnOver(serverWarOver);
            return;
        }
        else if (_type == Def.eSceneType.ClimbTower)//爬塔
        {
            GameNetBase.getNet<BattleNet>().ClimbTowerGameOver(delegate(GameOverData gameOverData)
            {
                if (gameOverData == null)
                {
                    BattleSceneManager.inst.ExitScene(true);
                    return;
                }
                m_overData = gameOverData;
                // The current tower level is marked passed only on Result 1; the result is shown
                // either way.
                if (m_overData.Result == 1)
                    ClimbTowerModel.Inst.CurLevelPass();
                OnOver(gameOverData);
            }, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.RelicExplore)//遗迹探索
        {
            // Relies on a result already stored in GameOverModel; if none is there, OnOver gets
            // null and shows nothing.
            OnOver(GameOverModel.inst.m_overData);
        }
        else if (_type == Def.eSceneType.ArmyTrialLevel)//军团远征
        {
            GameOverModel.inst.CallViewShow = true;
            // Sends the army trial level report with level id and command record; the pending flag
            // is set until the reply.
            GameNetBase.getNet<BattleNet>().ArmyTrialLevelGameOver(delegate(GameOverData _data)
            {
                OnOver(_data);
            }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.ArmySummonBoss)//军团召唤BOSS
        {
            GameOverModel.inst.CallViewShow = true;
            // Summon boss fights report through the same ArmyTrialLevelGameOver call as army trial
            // levels.
            GameNetBase.getNet<BattleNet>().ArmyTrialLevelGameOver(delegate(GameOverData _data)
            {
                OnOver(_data);
            }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
        }
        else if (_type == Def.eSceneType.FetterRoad)//宿命链,羁绊之路
        {
            GameOverModel.inst.CallViewShow = true;
            GameNetBase.getNet<BattleNet>().FetterRoadGameOver(delegate(GameOverData _data)
            {
                OnOver(_data);
            }, BattleSceneManager.inst.LevelDB.id, BattleSceneManager.inst.Scene.GetFormatExecuteCmd());
            return;
        }
    }

    /// <summary>
    /// 显示结果
    /// </summary>
    /// <param name="overData"></param>
    private void OnOver(GameOverData overData)
    {
        // The pending flag is cleared even for a null result; a null result leaves m_overData
        // unchanged and shows no view.
        GameOverModel.inst.CallViewShow = false;
        if (overData == null)
        {
        }
        else
        {
            m_overData = overData;
            // With HoldOn set the result is only stored; the parameterless OnOver shows it later.
            if (!HoldOn)
            {
                showView();
            }
        }
    }

    /// <summary>
    /// Resume path after a pre-result story: clears the pending flag and HoldOn, then shows the
    /// stored m_overData.
    /// </summary>
    private void OnOver()
    {
        GameOverModel.inst.CallViewShow = false;
        HoldOn = false;
        OnOver(m_overData);
    }

    /// <summary>
    /// 显示一个游戏结果
    /// </summary>
    private void showView()
    {
        // Hands the arguments saved by onGameOver to the base controller's onPreShow.
        onPreShow(mOverArgs);
    }
}
