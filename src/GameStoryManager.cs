/*
 * Drives scripted story sequences over battles and level screens. Event handlers registered in
 * OnInitGameStoryManager match the current level and trigger condition against GameStoryConfig
 * entries, and a match loads that story's item ids into currentStoryItemList. StartGameStory hides
 * the battle roles, pauses the battle, adds a StorySceneManager and hands item zero to
 * PraseStoryItem. PraseStoryItem picks an action object by item type and calls its configured
 * method through reflection in ExcuteMethod. After each call ExcuteMethod either ends the story or
 * arms m_delayCallBack, by timer or by a StoryObjectCreated event, to advance currentIndex; ending
 * dispatches StoryOver, whose handler EndGameStory restores the battle and runs queued callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

/// <summary>
/// The constructor stores the instance in s_instance, and static members such as IsStorying read
/// the manager's state through it.
/// </summary>
public class GameStoryManager
{

    /// <summary>
    /// 单例
    /// </summary>
    public static GameStoryManager s_instance;

    /// <summary>
    /// 当前副本的所有剧情
    /// </summary>
    private List<string> currentStoryItemList;

    /// <summary>
    /// 游戏中所有的剧情对象
    /// </summary>
    public List<GameStoryObjectInfo> m_GameStoryObjectList = new List<GameStoryObjectInfo>();

    /// <summary>
    /// 游戏中所有的剧情对象
    /// </summary>
    private List<GameStoryItemBaseInfo> m_GameStoryItemBaseInfoList = new List<GameStoryItemBaseInfo>();

    /// <summary>
    /// 本次战斗中已触发的剧情
    /// </summary>
    private List<string> startInBattleStoryList = new List<string>();

    /// <summary>
    /// This is a class rather than a struct, so OnSetDuration changes the entry stored in the list
    /// and not a copy of it.
    /// </summary>
    public class GameStoryObjectInfo
    {
        /// <summary>
        /// 当前副本ID
        /// </summary>
        public string id;

        /// <summary>
        /// 对象
        /// </summary>
        public GameObject mObject;

        /// <summary>
        /// 起始时间
        /// </summary>
        public float mStarTime;

        /// <summary>
        /// 持续时间
        /// </summary>
        public float mDuration;

        /// <summary>
        ///是否销毁
        /// </summary>
        public bool mDestroy;

        /// <summary>
        /// onStoryFastForward passes a negative value, which shortens the lifetime so the object
        /// expires sooner. The duration may drop below zero; the object then expires on the next
        /// timeline update.
        /// </summary>
        public void OnSetDuration(float value)
        {
            mDuration += value;
        }
    }

    /// <summary>
    /// Records of items that have advanced, with the scene time at which they advanced. The step
    /// delegate in ExcuteMethod fills the list, and it is cleared whenever a story ends.
    /// </summary>
    private struct GameStoryItemBaseInfo
    {
        /// <summary>
        /// 当前副本中式ID
        /// </summary>
        public string id;

        /// <summary>
        /// 起始时间
        /// </summary>
        public float mStarTime;

        /// <summary>
        /// 持续时间
        /// </summary>
        public float mDuration;
    }

    /// <summary>
    /// The config names public methods on these action objects. Each object is created lazily on
    /// first use in PraseStoryItem (roleAction also in OnRoleAttributeChange) and reused across
    /// stories, so any state held in them persists between stories.
    /// </summary>
    private CameraAction cameraAction;
    private RoleAction roleAction;
    private EffectAction effectAction;
    private ChatAction m_chatAction;
    private SceneAction sceneActon;
    private AudioAction audioAciton;
    public InteractionAction interactionAction;
    private AnimationAction animationAction;


    /// <summary>
    /// EndGameStory compares the id of the ended story with this value. For that story it
    /// dispatches GuideForShowGameOverView instead of resuming the battle.
    /// </summary>
    private const string GuideStoryID = "2";
    /// <summary>
    /// Position in currentStoryItemList of the item being executed. StartGameStory resets it to 0;
    /// the step delegate, ContinueNextStoryItem and the missing-item path of PraseStoryItem advance
    /// it.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Config of the story being played. Its StoryId is what StoryOver carries and what gets
    /// recorded as watched.
    /// </summary>
    private GameStoryConfig m_CurrentGameStoryConfig;

    /// <summary>
    /// Set back to true whenever ExcuteMethod finishes a story.
    /// </summary>
    public static bool AllowSkillBanner = true;

    /// <summary>
    /// 剧情是否播放中
    /// </summary>
    public static bool IsStorying
    {
        get
        {
            // True from the moment StartGameStory adds the StorySceneManager component.
            // EndGameStory destroys that component without clearing the field; Unity's overloaded
            // null check reports a destroyed component as null, so this turns false once the
            // destruction takes effect.
            return s_instance.m_gameSceneManager != null;
        }
    }

    /// <summary>
    /// 当前剧情id
    /// </summary>
    public string CurrentStoryId
    {
        get
        {
            // Throws for an empty list or an index past the end. OnAddGameStoryObjectInfo relies
            // on this, so story objects must be added while an item is running.
            return currentStoryItemList[currentIndex];
        }
    }

    /// <summary>
    /// 是否正在播放剧情
    /// </summary>
    public bool IsPlayStory
    {
        // StartGameStory's callback sets this to true, and ExcuteMethod sets it to false when it
        // reaches the last item. StartGameStory checks it to end a running story before starting a
        // new one.
        get;
        private set;
    }

    /// <summary>
    /// StopStoryAtCurrentItem sets this before an interaction item runs. While it is true,
    /// ExcuteMethod neither ends the story nor arms the next step, so progress waits for
    /// ContinueNextStoryItem.
    /// </summary>
    private bool m_isStop = false;
    /// <summary>
    /// The StorySceneManager added to MainGame for one story; IsStorying reports whether it is
    /// present.
    /// </summary>
    public StorySceneManager m_gameSceneManager;


    /// <summary>
    /// 战斗结束状态: 1-win 0-lost
    /// </summary>
    public int m_BattleOver = -1;

    /// <summary>
    /// Fetched once in the constructor. It loads progress before a story plays and saves the id of
    /// a finished story.
    /// </summary>
    public GameStoryNet m_GameStoryNet { get; private set; }       //剧情网络请求

    /// <summary>
    /// StoryIds treated as already watched. A story listed here is skipped unless IsCompelPlayStory
    /// is true, and an id is added only in the OnSetProgress callback after a story ends.
    /// </summary>
    public List<string> m_sidList = new List<String>();

    /// <summary>
    ///  需切换得场景名称
    /// </summary>
    public string m_SceneName = "";

    /// <summary>
    /// NextEventDelayTime of the item just run, which is the number of seconds SetTimeout waits
    /// before the next step.
    /// </summary>
    public float m_delayTime = 0;
    /// <summary>
    /// The pending step delegate. EndGameStory and onStorySceneCreated set it to null, and
    /// ExcuteMethod removes it from SetTimeout when a story is cut short to its last item.
    /// </summary>
    public CallBack m_delayCallBack = null;
    /// <summary>
    /// Config of the item just executed. The step delegate reads this field at the moment it runs,
    /// not a copy taken when the delegate was built.
    /// </summary>
    public GameStoryItemConfig m_storyItem = null;

    /// <summary>
    /// 本次剧情全部播放完后，需要执行的函数
    /// </summary>
    private List<CallBack> m_callBackList = new List<CallBack>();

    /// <summary>
    /// 当前的剧情
    /// </summary>
    private StoryTriggerCondition m_currentStoryTriggerCondition;

    /// <summary>
    /// Registers itself as s_instance and sets StoryState to 0 when the key is absent, so
    /// StartGameStory's GetInt reads a defined value. No event handlers are attached until
    /// OnInitGameStoryManager runs.
    /// </summary>
    public GameStoryManager()
    {
        s_instance = this;
        if (!PlayerPrefs.HasKey("StoryState"))
        {
            PlayerPrefs.SetInt("StoryState", 0);
        }
        m_GameStoryNet = GameNetBase.getNet<GameStoryNet>();
    }

    /// <summary>
    /// 是否一定放剧情
    /// </summary>
    public bool IsCompelPlayStory
    {
        get
        {
            // Replay mode forces every story to play, including those already in m_sidList.
            if (StoryRePlayModel.Inst.IsRePlay) return true;

            // AlwaysStory defaults to 0, and only the exact value 1 forces play.
            int mStoryCompelState = PlayerPrefs.GetInt("AlwaysStory", 0);
            if (mStoryCompelState == 1) return true;
            return false;
        }
    }

    private void onStoryFastForward(params object[] args)
    {
        // Shortens the lifetime of every live story object by the running item's
        // NextEventDelayTime, so objects tied to a skipped delay expire on the next timeline
        // update. For example, an object that started at 10 with a duration of 5 and a delay of 3
        // now ends at 12 instead of 15.
        float waitTime = GetStoryFastForwardTime();
        for (int m = 0; m < m_GameStoryObjectList.Count; m++)
        {
            // Entries whose object is already gone are left unchanged.
            if (null != m_GameStoryObjectList[m].mObject)
                m_GameStoryObjectList[m].OnSetDuration(-waitTime);
        }
    }

    public void OnAddGameStoryObjectInfo(GameObject go, float duration, bool destroy = true)
    {
        // Tags the object with the running item id and the story scene's current time.
        // GameStoryTimeLineUpdate removes it once that time plus the duration has passed, and
        // destroys it only when destroy is true. A running item and StorySceneManager.inst are
        // both required, since CurrentStoryId and the scene-time read dereference them.
        GameStoryObjectInfo mTemp = new GameStoryObjectInfo();
        mTemp.id = CurrentStoryId;
        mTemp.mObject = go;
        mTemp.mStarTime = (float)StorySceneManager.inst.Scene.Time;
        mTemp.mDuration = duration;
        mTemp.mDestroy = destroy;
        m_GameStoryObjectList.Add(mTemp);
    }

    private float GetStoryFastForwardTime()
    {
        // Returns 0 when the entry found is not a GameStoryItemConfig, which leaves the durations
        // unchanged. The dictionary indexer throws for an id absent from the config.
        float waitTime = 0;
        // This reads the item at currentIndex, the one showing, whose delay a tap skips (the next
        // step runs on the timer's next update, after this).
        string storyId = currentStoryItemList[currentIndex];
        GameStoryItemConfig currentItem = Config.getConfig("GameStoryItemConfig")[storyId] as GameStoryItemConfig;
        if (currentItem != null)
        {
            waitTime = currentItem.NextEventDelayTime;
        }
        return waitTime;
    }

    /// <summary>
    /// 清除超时的剧情对象
    /// </summary>
    private void GameStoryTimeLineUpdate()
    {
        // Runs on every update between StartGameStory's AddUpdate and the RemoveUpdate at story
        // end, comparing each entry's end time with the story scene clock. For example, a start of
        // 4 and a duration of 2 give an end of 6, so the entry is dropped on the first update
        // after scene time passes 6.
        for (int m = 0; m < m_GameStoryObjectList.Count; m++)
        {
            GameStoryObjectInfo mObj = m_GameStoryObjectList[m];
            if (m_GameStoryObjectList != null && null != mObj.mObject)
            {
                float currentTime = mObj.mStarTime + mObj.mDuration;
                //清除超时播放对象
                if (StorySceneManager.inst.Scene.Time > currentTime)
                {
                    // Objects registered with destroy set to false are only dropped from tracking
                    // here and stay in the scene; EndGameStory destroys them anyway.
                    if (mObj.mDestroy)
                    {
                        GameObject.Destroy(mObj.mObject);
                    }
                    m_GameStoryObjectList.Remove(mObj);
                    mObj = null;
                }
            }
        }
    }

    /// <summary>
    /// 初始化当前game story数据
    /// </summary>
    public void OnInitGameStoryManager()
    {
        // A second call throws, because the list created at the end of this method marks the
        // manager as initialised. This keeps the handlers below from being registered twice.
        if (currentStoryItemList != null) throw new Exception("game story manager already init");

        // The per-battle boss, bout and hp listeners are added later in OnEnterBattle; the hooks
        // registered here stay for the manager's lifetime.
        GlobalEvent.add(eEventName.BattleUIShowComplete, OnEnterBattle);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.LoadScene, delegate(object[] args)
        {
            // Each scene load asks the server for story progress, with no follow-up callback.
            m_GameStoryNet.OnGetProgress(null);
        });
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.ExitScene, OnExitBattle);
        GlobalEvent.add(eEventName.GameOverForStoryCanShow,OnGameOver);
        BattleSceneManager.inst.AddEvent(eEventName.ContinueStory, ContinueNextStoryItem);
        BattleSceneManager.inst.AddEvent(eEventName.ChangeRoleAttribute, OnRoleAttributeChange);
        // LevelShowComplete gets two handlers: this one for the chapter-opening story, and
        // ExitBattleAndEnterChooseLevel for the story after a won battle.
        GlobalEvent.add(eEventName.LevelShowComplete, StartChpaterBeforeInstance);
        GlobalEvent.add(eEventName.LevelDescShowComplete, LevelDescription);
        GlobalEvent.add(eEventName.LevelShowComplete, ExitBattleAndEnterChooseLevel);
        // Once the manager is initialised, every StoryOver dispatch, including those made by this
        // class, runs EndGameStory.
        GlobalEvent.add(eEventName.StoryOver, EndGameStory);
        currentStoryItemList = new List<string>();
    }

    private void OnRoleAttributeChange(params object[] objs)
    {
        // GuardAthena levels are ignored here, as in the other battle handlers. Otherwise four
        // string arguments are forwarded to RoleAction, with the third parsed as an int.
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)
        {
            if (roleAction == null) roleAction = new RoleAction();
            roleAction.ChangeStoryRoleAttribute(objs[0] as string, objs[1] as string, Utils.StrToInt(objs[2] as string), objs[3] as string);
        }
    }

    void OnEnterBattle(params object[] objs)
    {
        //判断是否是连续战斗，不是每个会话
        if (BattleModel.inst.BattleViewTimes > 0)
        {
        }
        else
        {
            // Runs only when BattleViewTimes is 0. It attaches the scene listeners and then checks
            // for an EnterInstance story.
            if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)
            {
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.BossAppear, OnBossAppear);
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.BossDead, OnBossDead);
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.BattleBoutBegin, BoutBegin);
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.BattleBoutEnd, BoutDone);
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.BattleTeamEnd, TeamDone);

                //玩家血量少于30,触发剧情
                startInBattleStoryList.Clear();
                // The list is cleared before the hp listener is attached, so hp stories from an
                // earlier battle can fire again.
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.RoleHpChange, OnRoleHpChange);

                //某个角色使用必杀技触发技能
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.RoleSkillingEnd, UseSkillActionEnd);

                //角色释放完必杀技触发剧情
                BattleSceneManager.inst.Scene.AddEvent(BattleSystem.BattleDef.eEvent.RoleSuperSkillEnd, SuperSkillEnd);

                // CompanyIndex fills the boutId parameter, so only configs whose BoutId equals the
                // company index can match.
                if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.EnterInstance, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
                {
                    StartGameStory();
                }
            }
        }
    }

    private void OnExitBattle(params object[] pars)
    {
        // Detaches only the hp and skill listeners; OnGameOver detaches the boss and bout
        // listeners. Any exception is logged rather than rethrown, so the scene exit still goes
        // ahead.
        try
        {
            if (BattleSceneManager.inst.Scene != null)
                BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.RoleHpChange);
            if (BattleSceneManager.inst.Scene != null)
                BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.RoleSkillingEnd);
            if (BattleSceneManager.inst.Scene != null)
                BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.RoleSuperSkillEnd);
        }
        catch (Exception ex)
        {
            Log.error(ex);
        }
    }

    private void OnGameOver(params object[] args)
    {
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            // Detaches the five listeners that OnEnterBattle added with delegates, then looks for
            // an InstanceOver story for the same company.
            BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.BossAppear, OnBossAppear);
            BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.BossDead, OnBossDead);
            BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.BattleBoutBegin, BoutBegin);
            BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.BattleBoutEnd, BoutDone);
            BattleSceneManager.inst.Scene.RemoveEvent(BattleSystem.BattleDef.eEvent.BattleTeamEnd, TeamDone);

            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.InstanceOver, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                StartGameStory();
            }
        }
    }

    private void OnRoleHpChange(params object[] objs)
    {
        if (BattleSceneManager.inst.LevelDB != null)
        {
            BattleSystem.BattleEventArgs battleEventArgs = objs[0] as BattleSystem.BattleEventArgs;
            BattleSystem.BattleRoleData battleRole = battleEventArgs.Role.Data;
            // Computes the role's hp ratio; for example, 240 HP out of 800 MaxHP gives 0.3. It
            // passes the role id, uid and team index along, so only a five-field in-battle hp
            // config can match.
            if (battleRole != null && battleRole.DB != null && BattleSceneManager.inst.LevelDB != null && TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.InstanceHpLess, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex, BattleSceneManager.inst.Scene.SceneScript.TeamIndex, battleRole.DB.id, battleRole[BattleSystem.BattleRoleDef.eRoleProp.HP] * 1.0f / battleRole[BattleSystem.BattleRoleDef.eRoleProp.MaxHP], battleRole.Uid))
            {
                StartGameStory();
            }
        }
    }

    private void StartChpaterBeforeInstance(params object[] args)
    {
        // Plays only when CheckLevelFirst holds for the next chapter and level. It matches on the
        // next level's id with no company or role filter, so the first config found for that level
        // and condition is taken.
        if (!LevelModel.inst.CheckLevelFirst(LevelModel.inst.GetNextChapter().Id, LevelModel.inst.GetNextLevel().Id)) return;
        if (TryGetGameStoryByLevelId(LevelModel.inst.GetNextLevel().Id, StoryTriggerCondition.StartChpaterBeforeInstance))
        {
            StartGameStory();
        }
    }

    /// <summary>
    /// boss出现
    /// </summary>
    private void OnBossAppear(params object[] args)
    {
        // When an argument is present, non-boss units are ignored. With no argument the check is
        // skipped and the story lookup runs.
        if (args.Length != 0)
        {
            BattleSystem.BattleEventArgs battleEventArgs = args[0] as BattleSystem.BattleEventArgs;
            if (battleEventArgs.Role.Data.DB.RoleUnitType != BattleSystem.BattleRoleDef.eRoleUnitType.BOSS) return;
        }
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.BossAppear, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                StartGameStory();
            }
        }
    }

    /// <summary>
    /// boss死亡
    /// </summary>
    private void OnBossDead(params object[] args)
    {
        // Uses the same boss-only filter as OnBossAppear, this time for the BossDead condition.
        if (args.Length != 0)
        {
            BattleSystem.BattleEventArgs battleEventArgs = args[0] as BattleSystem.BattleEventArgs;
            if (battleEventArgs.Role.Data.DB.RoleUnitType != BattleSystem.BattleRoleDef.eRoleUnitType.BOSS) return;
        }
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.BossDead, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                StartGameStory();
            }
        }
    }

    /// <summary>
    /// 触发剧情
    /// </summary>
    private void TriggerGameStory(params object[] obj)
    {
        if (obj.Length > 1)
        {
            string _levelId = obj[0] as string;
            if (!TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, (StoryTriggerCondition)obj[1], BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                return;
            }
        }
    }

    /// <summary>
    /// 监听每一回合开始
    /// </summary>
    private void BoutBegin(params object[] pars)
    {
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            // Matches configs whose BoutId equals the company index. StartGameStory then plays the
            // story, or skips it if it was already watched.
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.OneBoutBegin, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                StartGameStory();
            }
        }
    }

    /// <summary>
    /// 监听每一回合结束
    /// </summary>
    private void BoutDone(params object[] pars)
    {
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.OneBoutDone, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
            {
                StartGameStory();
            }
        }
    }

    /// <summary>
    /// 监听每一次9回合一次战斗结束
    /// </summary>
    private void TeamDone(params object[] pars)
    {
        if (BattleSceneManager.inst.LevelDB.type != Def.eSceneType.GuardAthena)//公会副本
        {
            // Also passes TeamIndex, which lets a two-field config choose the team whose battle
            // ended.
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.OneTeamDone, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex, BattleSceneManager.inst.Scene.SceneScript.TeamIndex))
            {
                StartGameStory();
            }
        }
    }

    private void LevelDescription(params object[] args)
    {
        // args[0] carries the level id. With no bout or role given, the first config found for
        // that level and LevelDescription is chosen.
        if (TryGetGameStoryByLevelId(args[0] as string, StoryTriggerCondition.LevelDescription))
        {
            StartGameStory();
        }
    }

    private void ExitBattleAndEnterChooseLevel(params object[] args)
    {
        // Needs a win (m_BattleOver equal to 1) and a matching story. Resetting to -1 keeps a
        // later LevelShowComplete from playing it again.
        if (1 == m_BattleOver && TryGetGameStoryByLevelId(args[0] as string, StoryTriggerCondition.ExitBattleAndEnterChooseLevel))
        {
            m_BattleOver = -1;
            StartGameStory();
        }
    }

    /// <summary>
    /// 角色使用技能完成回调
    /// </summary>
    private void UseSkillActionEnd(params object[] args)
    {
        BattleSystem.BattleEventArgs mBattleEventArgs = args[0] as BattleSystem.BattleEventArgs;
        // Works on a clone of the role data. Only a current skill of use type KillSkill triggers
        // the lookup, which matches on the role's Sid.
        BattleSystem.BattleRoleData mBattleRoleData = mBattleEventArgs.Role.Data.Clone(false);
        // GetHashCode on an enum returns its underlying integer, so this compares the skill's use
        // type with KillSkill by value.
        if (mBattleRoleData.Role.Skill.CurrentData != null && mBattleRoleData.Role.Skill.CurrentData.DB.useType.GetHashCode() == (int)BattleSystem.BattleRoleDB.eSkillUseType.KillSkill)
        {
            if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.UseKillSkill, mBattleRoleData.Sid))
            {
                StartGameStory();
            }
        }
    }

    /// <summary>
    /// 释放必杀技观赏帧完成
    /// </summary>
    private void SuperSkillEnd(params object[] args)
    {
        BattleSystem.BattleEventArgs mBattleEventArgs = args[0] as BattleSystem.BattleEventArgs;
        BattleSystem.BattleRoleData mBattleRoleData = mBattleEventArgs.Role.Data;
        // There is no skill check here: every super skill end looks up an AfterAwakenSkill story
        // for the role's Sid.
        if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.AfterAwakenSkill, mBattleRoleData.Sid))
        {
            StartGameStory();
        }
    }

    private bool TryGetGameStoryByLevelId(string _levelId, StoryTriggerCondition storyTriggerCondition, string _roleSid)
    {
        // Role-keyed lookup in which TriggerCondition[1] must equal the role Sid exactly. For
        // example, a config for this level whose first field parses to the condition and whose
        // second field is "1001" matches only when _roleSid is "1001".
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<GameStoryConfig>();
        if (dic != null && dic.Values != null)
        {
            foreach (GameStoryConfig gameStoryCofig in dic.Values)
            {
                // The enumeration order of the config dictionary decides which of several matching
                // configs wins, because the first match returns.
                if (_levelId == gameStoryCofig.LevelId && (int)storyTriggerCondition == Utils.StrToInt(gameStoryCofig.TriggerCondition[0]) && _roleSid == gameStoryCofig.TriggerCondition[1])
                {
                    // A match replaces the item list and the current config immediately, before
                    // anything plays.
                    currentStoryItemList.Clear();
                    for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                    {
                        currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                    }
                    m_CurrentGameStoryConfig = gameStoryCofig;
                    m_currentStoryTriggerCondition = storyTriggerCondition;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 根据当前等级id获得对应的剧情
    /// </summary>
    /// <param name="_levelId"></param>
    /// <returns></returns>
    private bool TryGetGameStoryByLevelId(string _levelId, StoryTriggerCondition storyTriggerCondition, int boutId = -1, int teamId = -1, string roleid = null, float hpPercent = 0, string roleUid = null)
    {
        // Filters by level id and by TriggerCondition[0] parsed as the condition number, then
        // branches. With a boutId of 0 or more, the config's BoutId must equal it; otherwise
        // BoutId is not checked. The first config that passes its branch loads its items and
        // returns true, and when nothing matches the current state is left untouched and false is
        // returned.
        Dictionary<string, ConfigData> dic = GameConfig.getConfig<GameStoryConfig>();
        if (dic != null && dic.Values != null)
        {
            foreach (GameStoryConfig gameStoryCofig in dic.Values)
            {
                if (_levelId == gameStoryCofig.LevelId && (int)storyTriggerCondition == Utils.StrToInt(gameStoryCofig.TriggerCondition[0]))
                {
                    //战斗过程中的回合回调
                    if (boutId >= 0)
                    {
                        // The bout filter; in-battle callers pass the company index here.
                        if(gameStoryCofig.BoutId == boutId)
                        {
                            // 1回合开始nn
                            if (!string.IsNullOrEmpty(roleid))
                            {
                                // Skips hp stories that have already fired in this battle.
                                if (!startInBattleStoryList.Contains(gameStoryCofig.StoryId))
                                {
                                    // 2.诸如 第一战第1回合开始时 2001 玩家 30%
                                    if (gameStoryCofig.TriggerCondition.Length == 5)
                                    {
                                        // 当起起玩家并且当前战斗大于30%而且 位置一致时候
                                        if (gameStoryCofig.TriggerCondition[1] == teamId.ToString() && gameStoryCofig.TriggerCondition[2] == roleid)
                                        {
                                            // The camp is read from the role view found by uid,
                                            // and the threshold is divided by 100. A field of 30
                                            // accepts ratios up to 0.3, so 0.25 matches and 0.31
                                            // does not.
                                            if (Utils.StrToInt(gameStoryCofig.TriggerCondition[3]) == BattleSceneManager.inst.GetRoleViewByUid(roleUid).BattleRole.BirthCamp && hpPercent <= Utils.StrToFloat(gameStoryCofig.TriggerCondition[4]) / 100)
                                            {
                                                currentStoryItemList.Clear();
                                                for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                                                {
                                                    currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                                                }
                                                // Marking the id here is what limits the story to
                                                // once per battle.
                                                startInBattleStoryList.Add(gameStoryCofig.StoryId);
                                                m_CurrentGameStoryConfig = gameStoryCofig;
                                                m_currentStoryTriggerCondition = storyTriggerCondition;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }// 3诸如 第5关一次战斗一批英雄入场剧情
                            else
                            {
                                // The team filter applies only to two-field configs and positive
                                // team ids. For example, a field of "2" matches when TeamIndex is
                                // 2.
                                if (teamId > 0 && gameStoryCofig.TriggerCondition.Length == 2)
                                {
                                    if (gameStoryCofig.TriggerCondition[1] == teamId.ToString())
                                    {
                                        currentStoryItemList.Clear();
                                        for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                                        {
                                            currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                                        }
                                        m_CurrentGameStoryConfig = gameStoryCofig;
                                        m_currentStoryTriggerCondition = storyTriggerCondition;
                                        return true;
                                    }
                                }
                                currentStoryItemList.Clear();
                                for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                                {
                                    currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                                }
                                m_CurrentGameStoryConfig = gameStoryCofig;
                                m_currentStoryTriggerCondition = storyTriggerCondition;
                                return true;
                            }
                        }
                    }
                    else //进入副本的时候，血量检查
                    {
                        // Hp check without a bout: [1] is the role id and [2] is a ratio compared
                        // as is, not divided by 100. The test is threshold <= hpPercent, so a
                        // field of 0.5 matches a ratio of 0.6.
                        if (!string.IsNullOrEmpty(roleid))
                        {
                            if (gameStoryCofig.TriggerCondition.Length > 2)
                            {
                                if (gameStoryCofig.TriggerCondition[1] == roleid && Utils.StrToFloat(gameStoryCofig.TriggerCondition[2]) <= hpPercent)
                                {
                                    currentStoryItemList.Clear();
                                    for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                                    {
                                        currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                                    }
                                    m_CurrentGameStoryConfig = gameStoryCofig;
                                    m_currentStoryTriggerCondition = storyTriggerCondition;
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // With no role and no bout given, any config with the right level and
                            // condition is taken.
                            currentStoryItemList.Clear();
                            for (int i = 0; i < gameStoryCofig.StoryItemList.Length; i++)
                            {
                                currentStoryItemList.Add(gameStoryCofig.StoryItemList[i]);
                            }
                            m_CurrentGameStoryConfig = gameStoryCofig;
                            m_currentStoryTriggerCondition = storyTriggerCondition;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 执行字符串方法
    /// </summary>
    private void ExcuteMethod(object obj, string methodName, string[] parameterValues)
    {
        // Looks up a public method by its trimmed name on the action object's runtime type.
        // GetMethod with a name alone throws AmbiguousMatchException when that name is overloaded.
        MethodInfo theMethod = obj.GetType().GetMethod(methodName.Trim());

        if (theMethod == null)
        {
            Log.error("the " + obj.GetType().FullName + "  has no method::" + methodName);
            return;
        }

        ParameterInfo[] param = theMethod.GetParameters();

        // The config may supply fewer values than the method has parameters, but not more. Missing
        // trailing arguments get defaults; extra values log an error, and then nothing runs and
        // nothing advances.
        if (param.Length >= parameterValues.Length)
        {
            // Values are converted by declared parameter type, and types other than the six below
            // stay null. For example, for Foo(string s, int n, float f) with the values "\"hi\""
            // and "3", the call receives hi, 3 and 0f.
            object[] parameters = new object[param.Length];
            for (int i = 0; i < param.Length; i++)
            {
                if (param[i].ParameterType == typeof(string))
                {
                    // Every double quote is stripped from string values, not only the outer ones.
                    if (i >= parameterValues.Length)
                        parameters[i] = null;
                    else
                        parameters[i] = parameterValues[i].Replace("\"", "");
                }
                else if (param[i].ParameterType == typeof(int))
                {
                    if (i >= parameterValues.Length)
                        parameters[i] = 0;
                    else
                        parameters[i] = Utils.ObjToInt(parameterValues[i]);
                }
                else if (param[i].ParameterType == typeof(float))
                {
                    if (i >= parameterValues.Length)
                        parameters[i] = 0f;
                    else
                        parameters[i] = Utils.ObjToFloat(parameterValues[i]);
                }
                else if (param[i].ParameterType == typeof(Vector3))
                {
                    if (i >= parameterValues.Length)
                        parameters[i] = Vector3.zero;
                    else
                        parameters[i] = Utils.StrToVector3(parameterValues[i]);
                }
                else if (param[i].ParameterType == typeof(Vector2))
                {
                    if (i >= parameterValues.Length)
                        parameters[i] = Vector2.zero;
                    else
                        parameters[i] = Utils.StrToVector2(parameterValues[i]);
                }
                else if (param[i].ParameterType == typeof(Color))
                {
                    // A missing Color defaults to white rather than to a zeroed color.
                    if (i >= parameterValues.Length)
                        parameters[i] = Color.white;
                    else
                        parameters[i] = Utils.StrToColor(parameterValues[i]);
                }
            }

            // Invoke wraps any exception thrown by the action in a TargetInvocationException, and
            // nothing in this method catches it.
            theMethod.Invoke(obj, parameters);

            //如果不是手动强制终止当前通关剧情的播放
            if (!m_isStop)
            {
                // currentIndex + 1 reaching the count means the item just run was the last one, so
                // the story ends here with no delay. For example, with 3 items, running index 2
                // ends the story; OnStopGameStory relies on this by jumping straight to the last
                // index.
                if (currentIndex + 1 >= currentStoryItemList.Count)//整个剧情播放完毕
                {
                    IsPlayStory = false;
                    AllowSkillBanner = true;

                    // Cancels a step still waiting on the timer, for example after OnStopGameStory
                    // has jumped to the last item, so that the step does not run after the story
                    // has ended.
                    if (SetTimeout.contains(m_delayCallBack))
                    {
                        SetTimeout.remove(m_delayCallBack);
                    }
                    
                    // Dispatching StoryOver runs EndGameStory through the handler registered at
                    // init, which restores the battle and destroys the story objects.
                    GlobalEvent.dispatch(eEventName.StoryOver, m_CurrentGameStoryConfig.StoryId);
                    //是否要强制播放剧情
                    if (!IsCompelPlayStory)
                    {
                        // Progress is saved once per story id, and only when play was not forced.
                        // m_sidList gains the id inside the OnSetProgress callback.
                        if (!m_sidList.Contains(m_CurrentGameStoryConfig.StoryId))
                        {
                            m_GameStoryNet.OnSetProgress(m_CurrentGameStoryConfig.StoryId, delegate()
                            {
                                m_sidList.Add(m_CurrentGameStoryConfig.StoryId);
                            });
                            BattleSceneManager.inst.SET_UpdateDepth = true;
                        }
                    }

                }
                else//剧情还在播放 
                {
                    // Reads the item that just executed, since currentIndex has not moved yet.
                    // That item's delay and trigger mode decide how the next item starts.
                    m_storyItem = Config.getConfig("GameStoryItemConfig")[currentStoryItemList[currentIndex]] as GameStoryItemConfig;
                    //剧情文件存在
                    if (m_storyItem != null)
                    {
                        // Every non-final item passes through here, so removing the handler first
                        // keeps onStorySceneCreated registered at most once.
                        GlobalEvent.remove(eEventName.StoryObjectCreated, onStorySceneCreated);
                        m_delayTime = m_storyItem.NextEventDelayTime;
                        // This one delegate is either run by StoryObjectCreated or scheduled by
                        // SetTimeout after NextEventDelayTime. onStorySceneCreated nulls it before
                        // running it, so it runs at most once and the next step's delegate stays.
                        m_delayCallBack = delegate()
                        {
                            //播放下一剧情片段
                            //恢复可能的暂停
                            Time.timeScale = 1;

                            //添加到队列，考虑快进可能
                            m_GameStoryItemBaseInfoList.Add(new GameStoryItemBaseInfo()
                            {
                                id = m_storyItem.StoryItemId,
                                mStarTime = (float)StorySceneManager.inst.Scene.Time,
                                mDuration = m_storyItem.NextEventDelayTime
                            });

                            // Advancing here, rather than when the step was armed, keeps
                            // currentIndex on the visible item while the step waits;
                            // GetStoryFastForwardTime reads that item.
                            currentIndex++;
                            if (currentIndex < currentStoryItemList.Count)
                            {
                                PraseStoryItem();
                            }
                            else
                            {
                                // Reached when currentIndex was moved forward while this step was
                                // pending. It ends the story the same way as ExcuteMethod's
                                // last-item path, and also removes the timeline and fast-forward
                                // hooks.
                                IsPlayStory = false;
                                AllowSkillBanner = true;

                                GlobalEvent.dispatch(eEventName.StoryOver, m_CurrentGameStoryConfig.StoryId);
                                SetTimeout.RemoveUpdate(GameStoryTimeLineUpdate);
                                GlobalEvent.remove(eEventName.StoryFastForward, onStoryFastForward);
                                m_GameStoryItemBaseInfoList.Clear();
                                //是否要强制播放剧情
                                if (!IsCompelPlayStory)
                                {
                                    if (!m_sidList.Contains(m_CurrentGameStoryConfig.StoryId))
                                    {
                                        m_GameStoryNet.OnSetProgress(m_CurrentGameStoryConfig.StoryId, delegate()
                                        {
                                            m_sidList.Add(m_CurrentGameStoryConfig.StoryId);
                                        });
                                        BattleSceneManager.inst.SET_UpdateDepth = true;
                                    }
                                }
                            }

                        };

                        //如果是事件触发
                        if (m_storyItem.EventTrigger.Equals(1))
                        {
                            GlobalEvent.add(eEventName.StoryObjectCreated, onStorySceneCreated);
                        }
                        else //如果是时间触发
                        {
                            SetTimeout.add(m_delayTime, m_delayCallBack);
                        }
                    }
                    else
                    {
                        // When the item has no config, no step is armed and the story stays on
                        // this item.
                        Log.error("the game story item " + currentStoryItemList[currentIndex] + "  not exist.");
                    }
                }
            }
        }
        else
        {
            Log.error(obj.GetType().FullName + " 's " + methodName + "  parameter number is less than the config setting");

        }
    }

    private void onStorySceneCreated(params object[] args)
    {
        // The delegate is copied and set to null before it is called, so a repeated event, or one
        // that arrives after EndGameStory has cleared it, does nothing.
        if (m_delayCallBack != null)
        {
            CallBack callBack = m_delayCallBack;
            m_delayCallBack = null;
            callBack();
        }
    }

    public void StoryOver()
    {
        // Public way to end a story: dispatching StoryOver runs EndGameStory. If no story has ever
        // been selected, nothing happens.
        if (m_CurrentGameStoryConfig != null)
        {
            GlobalEvent.dispatch(eEventName.StoryOver, m_CurrentGameStoryConfig.StoryId);
        }
    }

    /// <summary>
    /// 开始解析剧情
    /// </summary>
    private void PraseStoryItem()
    {
        // Runs the item at currentIndex. It looks up the item's config, sets Time.timeScale from
        // IsNeedPauseBattle, and calls the configured method on the action object for the item's
        // type; ExcuteMethod then arranges the next item.
        if (currentStoryItemList.Count > currentIndex)
        {
            string storyId = currentStoryItemList[currentIndex];
            GameStoryItemConfig currentItem = null;

            Dictionary<string, ConfigData> configs = Config.getConfig("GameStoryItemConfig");
            ConfigData currentData = null;
            // An id missing from the config is logged and skipped by recursing on the next index,
            // and at the end of the list the recursion stops with an error log. currentItem stays
            // null in this frame, so this call runs nothing more.
            if (configs.TryGetValue(storyId, out currentData))
            {
                currentItem = (GameStoryItemConfig)currentData;

            }
            else
            {
                Log.error("没有找到 id 名为 " + storyId + " 的剧情，找李明 找李明 找李明，重要的事我说三遍。");
                currentIndex++;
                PraseStoryItem();
            }

            if (currentItem != null)
            {
                string methodParameters = "";
                for (int i = 0; i < currentItem.MethodPars.Length; i++)
                {
                    methodParameters += currentItem.MethodPars[i];
                    if (i != currentItem.MethodPars.Length - 1) methodParameters += "+ ";
                }

                //获取是否暂停战斗
                if (currentItem.IsNeedPauseBattle == 1)
                {
                    // A timeScale of 0 freezes time-scaled Unity updates during the item; the step
                    // delegate sets it back to 1.
                    Time.timeScale = 0;
                }
                else //恢复战斗
                {
                    Time.timeScale = 1;
                }

                // An item type outside these eight runs nothing and arms no next step.
                switch (currentItem.StoryItemType)
                {
                    case GameStoryItemType.StoryCamera:
                        if (cameraAction == null) cameraAction = new CameraAction();
                        ExcuteMethod(cameraAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryAnimation:
                        if (animationAction == null) animationAction = new AnimationAction();
                        ExcuteMethod(animationAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryAudio:
                        if (audioAciton == null) audioAciton = new AudioAction();
                        ExcuteMethod(audioAciton, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryChat:
                        if (m_chatAction == null) m_chatAction = new ChatAction();
                        ExcuteMethod(m_chatAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryInteraction:
                        if (interactionAction == null) interactionAction = new InteractionAction();
                        // Stopping before the call means ExcuteMethod will not advance the story.
                        // It resumes only through ContinueNextStoryItem, which is bound to the
                        // ContinueStory event.
                        StopStoryAtCurrentItem();
                        ExcuteMethod(interactionAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryRole:
                        if (roleAction == null) roleAction = new RoleAction();
                        ExcuteMethod(roleAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryScene:
                        if (sceneActon == null) sceneActon = new SceneAction();
                        ExcuteMethod(sceneActon, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                    case GameStoryItemType.StoryEffect:
                        if (effectAction == null) effectAction = new EffectAction();
                        ExcuteMethod(effectAction, currentItem.HandleMethod, currentItem.MethodPars);
                        break;
                }

            }
        }
        else
        {
            Log.error("There is no game story item,Please check.");
        }
    }

    private void PauseGameStory()
    {
    }

    private void ResumeGameStory()
    {
    }

    /// <summary>
    /// 跳出所有剧情
    /// </summary>
    public void OnStopGameStory()
    {
        // Skips to the last item and runs it. The item still executes, and ExcuteMethod's
        // last-item path then ends the story and cancels any pending timer step.
        currentIndex = currentStoryItemList.Count - 1;
        PraseStoryItem();
    }

    /// <summary>
    /// 暂停当前剧情，战斗开始
    /// </summary>
    public void StopStoryAtCurrentItem()
    {
        // Only sets the flag: the current item still runs, and the story halts after it.
        m_isStop = true;
    }

    /// <summary>
    /// 从当前剧情处继续
    /// </summary>
    public void ContinueNextStoryItem(params object[] objs)
    {
        // Clears the stop flag and runs the next item directly, with no delay. Past the end of the
        // list it does nothing.
        m_isStop = false;

        currentIndex++;
        if (currentIndex < currentStoryItemList.Count)
        {
            PraseStoryItem();
        }
    }

    /// <summary>
    /// 需要直接播放指定剧情
    /// </summary>
    public void BeginByStory(GameStoryConfig config)
    {
        // Loads the given config with no level or condition matching and plays it. The watched and
        // StoryState checks in StartGameStory still apply, and m_currentStoryTriggerCondition
        // keeps its earlier value.
        currentStoryItemList.Clear();
        for (int i = 0; i < config.StoryItemList.Length; i++)
        {
            currentStoryItemList.Add(config.StoryItemList[i]);
        }
        m_CurrentGameStoryConfig = config;
        StartGameStory();
    }

    private void DisposeCurrentGameStory()
    {

    }

    public bool OnHaveGameStarStory()
    {
        // This query also selects: a match replaces the current item list and config as a side
        // effect. It returns true only when the matched story would pass the watched check in
        // StartGameStory's callback.
        if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.EnterInstance, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
        {
            if (IsCompelPlayStory || !m_sidList.Contains(m_CurrentGameStoryConfig.StoryId)) return true;
        }
        return false;
    }

    public bool OnHaveGameOverStory()
    {
        // Same selecting query as OnHaveGameStarStory, for the InstanceOver condition.
        if (TryGetGameStoryByLevelId(BattleSceneManager.inst.LevelDB.id, StoryTriggerCondition.InstanceOver, BattleSceneManager.inst.Scene.SceneScript.CompanyIndex))
        {
            if (IsCompelPlayStory || !m_sidList.Contains(m_CurrentGameStoryConfig.StoryId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 开始播放剧情
    /// </summary>
    public void StartGameStory()
    {
        // The play routine, which runs either at once or after OnGetProgress returns. The watched
        // check sits inside it, so it uses m_sidList as it stands when the routine runs.
        CallBack callback = delegate()
        {
            /*
             * 1.第一次全放
             * 手动播放
             * 2.连续播放第二个剧情ID时
            */
            //不能放并且看过请求的剧情
            if (!IsCompelPlayStory && m_sidList.Contains(m_CurrentGameStoryConfig.StoryId))
            {
                // A story that will not play still releases the queued callbacks, so callers
                // waiting through OnAddCallBack can continue.
                ExcuteCallBack();
                return;
            }
 
            if (BattleSceneManager.inst.MainCamera != null)
            {
                BattleSceneManager.inst.MainCamera.SetSize(4.5f, true, 9999);
            }
            else
            {
                SetTimeout.add(0.5f, delegate() { BattleSceneManager.inst.MainCamera.SetSize(4.5f, true, 9999); }, true, true);
            }

            // Ends any story already playing first: StoryOver runs EndGameStory, which restores
            // the battle before this routine hides it again.
            if (IsPlayStory) GlobalEvent.dispatch(eEventName.StoryOver, m_CurrentGameStoryConfig.StoryId);

            IsPlayStory = true;

            currentIndex = 0;

            GlobalEvent.dispatch(eEventName.StartStory);

            GlobalEvent.dispatch(eEventName.StoryShowTextureShow);

            // EndGameStory removes these timeline and fast-forward hooks again, as does the step
            // delegate's end path.
            SetTimeout.AddUpdate(GameStoryTimeLineUpdate);

            GlobalEvent.add(eEventName.StoryFastForward, onStoryFastForward);
            
            // Every role view is hidden from the battle view for the length of the story.
            // EndGameStory later puts the roles back on the role layer and the bullets back on
            // layer 0.
            for (int index = 0; index < BattleSceneManager.inst.RolesDic.Length; index++)
            {
                foreach (var roleView in BattleSceneManager.inst.RolesDic[index].Values)
                {
                    roleView.Effect.ClearEffect();
                    // 将武魂显示主界面设置成不可见
                    Utils.setLayer(roleView.gameObject, Def.LAYER.hide.GetHashCode());

                    foreach (var bulletView in roleView.BattleBulletDic.Values)
                    {
                        // 将子弹特效显示在主界面设置成不可见
                        if (bulletView == null)
                            continue;
                        Utils.setLayer(bulletView.gameObject, 15);
                    }
                }
            }

            // From this point on, IsStorying is true.
            m_gameSceneManager = MainGame.inst.gameObject.AddComponent<StorySceneManager>();

            BattleSceneManager.inst.ClearEffect();

            //暂停主界面
            BattleSceneManager.inst.Pause(true);

            // PraseStoryItem runs item 0 synchronously, so its action happens before the mask
            // below is shown.
            PraseStoryItem();

            StoryChatView gameStoryView = Facade.getModuleView<StoryChatController, StoryChatView>();
            if (null != gameStoryView)
            {
                gameStoryView.ShowMask(true);
            }

            ClearNumber();
        };

        // 清除本地记录，调试剧情配置时用到
        if (PlayerPrefs.GetInt("StoryState") == 1)
        {
            // With StoryState set to 1, no story plays at all and only the queued callbacks run.
            ExcuteCallBack();
        }
        else if (IsCompelPlayStory || m_sidList.Count.Equals(0))
        {
            // When play is forced or no watched ids are known yet, OnGetProgress runs first and
            // receives the play routine as its callback.
            m_GameStoryNet.OnGetProgress(callback);
        }
        else
        {
            // Otherwise the routine runs at once, using the ids already held.
            callback();
        }
    }
    

    /// <summary>
    /// 结束播放剧情
    /// </summary>
    private void EndGameStory(params object[] args)
    {
        // Handler for StoryOver. args[0] must be the story id string, as every dispatch in this
        // class passes it. The queued callbacks run first, before the battle view is restored.
        ExcuteCallBack();

        // Clearing the step delegate stops a later StoryObjectCreated event from advancing the
        // story that has ended.
        m_delayCallBack = null;

        if (BattleSceneManager.inst.MainCamera != null)
            BattleSceneManager.inst.MainCamera.LeastPermissions = 0;
        for (int index = 0; index < BattleSceneManager.inst.RolesDic.Length; index++)
        {
            // For each role, a Skip command is sent to the story scene before the role's layer is
            // restored.
            foreach (BattleRoleView roleView in BattleSceneManager.inst.RolesDic[index].Values)
            {
                // 释放角色的必杀技
                StorySceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem
                {
                    Args = "0,1,1",
                    CmdHead = BattleSystem.BattleDef.eBattleCmdHead.File,
                    CmdBody = BattleSystem.BattleDef.eBattleCmdBody.Skip,
                    RoleUid = roleView.BattleRole.Data.Uid
                });

                // 将武魂显示主界面设置成可见
                Utils.setLayer(roleView.gameObject, Def.LAYER.role.GetHashCode());

                foreach (BattleBulletView bulletView in roleView.BattleBulletDic.Values)
                {
                    // 将子弹特效显示在主界面设置成可见
                    if (bulletView == null)
                        continue;
                    Utils.setLayer(bulletView.gameObject, 0);
                }
            }
        }

        // Only GuideStoryID leaves the battle paused; for it, GuideForShowGameOverView is
        // dispatched instead.
        if ((args[0] as string).Equals(GuideStoryID))
        {
            GlobalEvent.dispatch(eEventName.GuideForShowGameOverView);
        }
        else
        {
            BattleSceneManager.inst.Pause(false);
        }
        if (m_gameSceneManager != null)
        {
            m_gameSceneManager.ExitSoryScene(true);
        }
     
        // The component is removed even when ExitSoryScene was skipped. Destroy takes effect at
        // the end of the frame, after which IsStorying reads false.
        GameObject.Destroy(MainGame.inst.gameObject.GetComponent<StorySceneManager>());

        BattleView battleView = Facade.getModuleView<BattleController, BattleView>();
        if (battleView != null)
        {
            battleView.gameObject.SetActive(true);
        }
        Facade.getModule<StoryChatController>().HideOrShowMovieBar(false);
        GlobalEvent.dispatch(eEventName.StoryChatClose);
        GlobalEvent.dispatch(eEventName.ScreenWordClose);
        ClearNumber();

        if (m_chatAction != null)
        {
            if (null != m_chatAction.SayAudio)
            {
                m_chatAction.SayAudio.Stop();
            }
        }

        // Only a story scene that is currently active is removed, and the previous scene's root is
        // reactivated first.
        if (!String.IsNullOrEmpty(m_SceneName) && m_SceneName.Equals(SceneManager.s_CurrentScene))
        {
            GameObject go = BattleSceneManager.inst.GetLoadedScene(SceneManager.s_LastScene);
            if (null != go)
            {
                go.SetActive(true);
            }
            StorySceneManager.inst.RemoveScene(m_SceneName);
            m_SceneName = "";
        }

        GlobalEvent.dispatch(eEventName.StoryShowTextureClose);

        // Every remaining story object is destroyed here, including those registered with destroy
        // set to false.
        for (int m = 0; m < m_GameStoryObjectList.Count; m++)
        {
            if (null != m_GameStoryObjectList[m].mObject)
                GameObject.Destroy(m_GameStoryObjectList[m].mObject);
        }
        m_GameStoryObjectList.Clear();
        SetTimeout.RemoveUpdate(GameStoryTimeLineUpdate);
        GlobalEvent.remove(eEventName.StoryFastForward, onStoryFastForward);
        m_GameStoryItemBaseInfoList.Clear();
    }

    private void ClearNumber()
    {
        // Empties the number tips; it is called both when a story starts and when it ends.
        NumberTipsView numberTipsView = Facade.getModuleView<NumberTipsController,NumberTipsView>();
        if (null != numberTipsView)
        {
            numberTipsView.OnClearItem();
        }
    }

    /// <summary>
    /// 当前副本需要侦测是否有该角色
    /// </summary>
    /// <returns></returns>
    public List<string> OnGetRoleSidList()
    {
        // Returns a fresh list copied from GameStoryNeedRoleConfig for the current level's id, or
        // an empty list when the level has no entry.
        List<string> list = new List<string>();
        string levelId = BattleSceneManager.inst.LevelDB.id;
        GameStoryNeedRoleConfig gameStoryNeedRoleConfig = Config.get<GameStoryNeedRoleConfig>(levelId);
        if (gameStoryNeedRoleConfig != null)
        {
            for (int m = gameStoryNeedRoleConfig.RoleSidArray.Length, i = 0; i < m; i++)
            {
                list.Add(gameStoryNeedRoleConfig.RoleSidArray[i]);
            }
        }
        return list;
    }

    public List<string> OnGetSceneSidList()
    {
        // Uses the same config keyed by level id but reads SceneSidArray. Returns an empty list
        // when the level has no entry or no scene ids.
        List<string> list = new List<string>();
        string levelId = BattleSceneManager.inst.LevelDB.id;
        Dictionary<string, ConfigData> storyConigMap = Config.getConfig("GameStoryNeedRoleConfig");
        if (storyConigMap != null && storyConigMap.ContainsKey(levelId))
        {
            GameStoryNeedRoleConfig gameStoryNeedRoleConfig = storyConigMap[levelId] as GameStoryNeedRoleConfig;
            if (gameStoryNeedRoleConfig.SceneSidArray != null)
            {
                for (int m = gameStoryNeedRoleConfig.SceneSidArray.Length, i = 0; i < m; i++)
                {
                    list.Add(gameStoryNeedRoleConfig.SceneSidArray[i]);
                }
            }
        }
        return list;
    }

    private void ExcuteCallBack()
    {
        // Runs each non-null callback in order, then empties the list, so each callback runs once.
        for (int m = m_callBackList.Count, i = 0; i < m; i++)
        {
            if (m_callBackList[i] != null)
            {
                m_callBackList[i]();
            }
        }
        m_callBackList.Clear();
    }

    public void OnAddCallBack(CallBack _callBack)
    {
        // The callback runs on the next ExcuteCallBack, which happens when a story ends or when
        // StartGameStory decides not to play.
        m_callBackList.Add(_callBack);
    }

}
