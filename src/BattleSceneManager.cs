/*
 * Drives the view side of a battle: it loads a level's scene, builds a BattleSystem.BattleScene
 * from a server message, subscribes its handlers to that scene's events, and mirrors each
 * simulated role as a BattleRoleView kept per camp, 0 or 1. Role, hit, kill, property and skill
 * events feed a per-camp log and camp damage totals. Each frame, unless paused, Update moves the
 * camera, sorts depth and steps the simulation. The usual order is EnterScene, which may call
 * InitBattleScene, then LoadScene calling Init, whose caching ends in cacheComplete and the
 * EnterScene event; ExitScene tears it all down, and many methods assume Scene and LevelDB were
 * set by that sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

public class BattleSceneManager : SceneManager {    
    /// <summary>
    /// Set in Awake to the latest instance; ClearRoles reads the role dictionaries through it.
    /// </summary>
    public static BattleSceneManager inst;  

    public BattleSystem.BattleScene Scene;    
    public LevelConfig           LevelDB;
    //战场生命周期日志数据
    public BattleMaxBatterInfo[]                                    MaxBatter;
    /// <summary>
    /// Indexed by birth camp, then role uid; entries are made by onAddRoleLog and updated by the
    /// hit, property and skill handlers.
    /// </summary>
    public Dictionary<string, BattleRoleLogInfo>[]                  RoleBattleLog;
    //战场角色缓存数据
    public Dictionary<string, BattleRoleView>[]                     RolesDic;           //场景内的角色列表
    /// <summary>
    /// CurrentRolesDic returns this array in place of RolesDic while Scene.SuperSkillScene is not
    /// null.
    /// </summary>
    public Dictionary<string, BattleRoleView>[]                     SuperSkillRolesDic; //大招场景大招的角色列表
    public Dictionary<string, BattleRoleView>[]                     CooperationRolesDic;
    /// <summary>
    /// Views grouped by [birth camp, RolePosType]; the 2 by 5 size makes camps 0 to 1 and position
    /// types 0 to 4 the only valid indexes.
    /// </summary>
    protected List<BattleRoleView>[,]                                mDepthList;

    public BattleSceneManagerCache  CacheMng;
    public PVPNetSceneManagert      PVPNetMng;
    public BattleItemSceneManager   BattleItemMng;

    /// <summary>
    /// Indexed by the attacker's birth camp; DisposeSceneBattleData replaces the array with a new
    /// one rather than zeroing it, so a reference held elsewhere keeps the old totals.
    /// </summary>
    public  long[]                   campHurtData;              //双方总共的伤害值

    #region 对大招畅快飙的特殊需求-暂时
    //用于解决同时释放大招(含有特写镜头)的特写镜头播放问题
    private Dictionary<string, SkillCloseUpInfo> m_skillCloseUpInfoDic;
    //角色技能进入正常特写镜头的状态编码结构
    //m_roleSid为角色的sid;
    //m_skillSid为该角色技能的id;
    public struct SkillCloseUpInfo
    {
        public string m_roleSid;
        public string m_skillSid;

        public SkillCloseUpInfo(string _roleSid, string _skillSid)
        {
            m_roleSid  = _roleSid;
            m_skillSid = _skillSid;
        }
    }
    #endregion

    public bool IsIgnoreEffect { get { return GameSetModel.inst.isIgnoreEffect; } }
    public float EnterSceneTime    { get; private set; }    //详细缓存完成并进入战场的时间
    public float InitBattleSceneTime { get; private set; }  //进入战场的时间
    /// <summary>
    /// Pause keeps this at 0 or above; any positive value makes Update skip camera, depth and
    /// simulation work.
    /// </summary>
    public int   PauseCount        { get; set; }            //暂停计数   //暂停的层数   //暂停的栈
    /// <summary>
    /// -1 means no result yet; InitBattleScene sets it to -1 and onGameOver accepts only the first
    /// result while it holds that value.
    /// </summary>
    public int   GameOverCamp      { get; set; }            //获胜的阵营   //游戏结束方阵营
    public Dictionary<string, BattleRoleView>[] CurrentRolesDic { get { return Scene.SuperSkillScene == null ? RolesDic : SuperSkillRolesDic; } }

    protected override void Awake() {
        base.Awake();
        inst = this;

        CacheMng = new BattleSceneManagerCache();
        PVPNetMng = new PVPNetSceneManagert();
        BattleItemMng = new BattleItemSceneManager();

        RolesDic              = new Dictionary<string, BattleRoleView>[] { new Dictionary<string, BattleRoleView>(), new Dictionary<string, BattleRoleView>() };
        SuperSkillRolesDic    = new Dictionary<string, BattleRoleView>[] { new Dictionary<string, BattleRoleView>(), new Dictionary<string, BattleRoleView>() };
        CooperationRolesDic   = new Dictionary<string, BattleRoleView>[] { new Dictionary<string, BattleRoleView>(), new Dictionary<string, BattleRoleView>() };
        // Only the grid of slots is made here; each slot stays null until OnAddRole adds a role of
        // that camp and position type.
        mDepthList            = new List<BattleRoleView>[2, 5];
        RoleBattleLog         = new Dictionary<string, BattleRoleLogInfo>[] { new Dictionary<string, BattleRoleLogInfo>(), new Dictionary<string, BattleRoleLogInfo>() };
        // Keyed by skill sid, so two roles showing the same skill close-up share one entry.
        m_skillCloseUpInfoDic = new Dictionary<string, SkillCloseUpInfo>();
        campHurtData          = new long[2];
    }

    #region 初始化
    /// <summary>
    /// Callback that EnterScene passes to LoadScene along with the level's model resource.
    /// </summary>
    public void Init() {
        // Music restarts only when a different track is playing, so re-entering a level with the
        // same track keeps playback going.
        if (!Audio.currentMusicName.Equals(LevelDB.music)) Audio.PlayMusic(LevelDB.music, 1);
        // Each object under the scene's effect parent gets a component added from the type name
        // stored in its own SceneEditorData.
        SceneEditorData data = GetLoadedScene(SceneManager.s_CurrentScene).GetComponent<SceneEditorData>();
        //遍历源数据里的隐藏对象；
        for (int i = 0; i < data.GetGameObjs(eSceneDataGameObjName.sceneEffectParent).Length; i++) {
            SceneEditorData item = data.GetGameObjs(eSceneDataGameObjName.sceneEffectParent)[i].GetComponent<SceneEditorData>();
            GameUtils.AddScript(item, item.GetString(eSceneDataStringName.typeName));
        }

        // A 4:3 screen (1.33) or 16:10 (1.6) passes the test and resets the background scale to
        // one; 16:9 (about 1.78) keeps the scale set in the scene.
        if (1.0f * Screen.width / Screen.height <= 1.7f) {
            Transform backObj = data.transform.Find("backGround");
            if (backObj != null) backObj.localScale = Vector3.one; 
        }
            
        // With no battle scene the camera gets an unbounded horizontal range and cacheComplete
        // starts at once; otherwise bounds come from the scene data and caching starts, with story
        // roles cached as well when the story manager lists any.
        if (null == Scene) {
            MainCamera.SetBoundsX(float.MinValue, float.MaxValue, 0);
            MainCamera.SetBoundsY(float.MaxValue, float.MaxValue, 0);
            StartCoroutine(cacheComplete(true));
        }
        else {
            SetSceneBounds();
            CacheMng.StartCache();

            List<string> roleSidList = GameStoryManager.s_instance.OnGetRoleSidList();
            if (roleSidList.Count > 0) {
                StartCoroutine(CacheMng.StoryCacheRole(roleSidList));
            }
            List<string> sceneSidList = GameStoryManager.s_instance.OnGetSceneSidList();
            if (sceneSidList.Count > 0) {
            }
        }
    }

    #region 镜头范围约束
    //镜头可移动范围的间隙,考虑到镜头视野
    const float CAMERA_BOUND_OFFSET = 4.3f;
    /// <summary>
    /// Keeps the camera at least CAMERA_BOUND_OFFSET inside each horizontal edge. Example: width 0
    /// to 10 gives 4.3 to 5.7; width 0 to 6 gives 4.3 and 1.7, which cross, so both collapse to the
    /// midpoint 3.0 and the camera cannot pan. Vertical bounds use the raw heights with the same
    /// collapse rule.
    /// </summary>
    public void SetSceneBounds() {
        float minX = Scene.DB.width[0] + CAMERA_BOUND_OFFSET;
        float maxX = Scene.DB.width[1] - CAMERA_BOUND_OFFSET;
        if (minX > maxX) {
            minX = Mathf.Lerp(minX, maxX, 0.5f);
            maxX = minX;
        }
        MainCamera.SetBoundsX(minX, maxX, 0);

        float minY = Scene.DB.height[0];
        float maxY = Scene.DB.height[1];
        if (minY > maxY) {
            minY = Mathf.Lerp(minY, maxY, 0.5f);
            maxY = minY;
        }
        MainCamera.SetBoundsY(minY, maxY, 0);
    }
    #endregion

    //开始具体缓存以及预加载
    public IEnumerator cacheComplete(bool dispatchEnterScene = true) {
        // Waits one frame before clearing the scene object root.
        yield return 0;

        Utils.clearChild(GetSceneObjectRoot());
        if (Scene != null) {
            // Scene.Init runs once per battle: InitBattleScene with isInitScene, or an earlier
            // pass here, already sets InitBattleSceneTime, and only DisposeBattleScene or
            // DisposeSceneBattleData return it to 0.
            if (InitBattleSceneTime == 0) {
                Scene.Init();
                InitBattleSceneTime = Time.time;
            }   
        }
        EnterSceneTime = Time.time;
        DispatchEvent(eBattleSceneManagerEvent.InitSceneProgress, new object[] { "SceneLoading_CacheComplete", 1f, 1f });
        // Without a main camera the battle cannot be shown, so full views close, the scene is
        // exited and a tip appears; the coroutine stops before the EnterScene event.
        if (MainCamera == null) {
            BaseView.CloseAllFullView();
            ExitScene();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("BattleLoadException"));
            yield break;
        }

        // Only x is reset to 0; y and z keep their current values.
        Vector3 pos = MainCamera.transform.localPosition;
        pos.x = 0f;
        MainCamera.transform.localPosition = pos;

        if (dispatchEnterScene) {
            // The extra frame puts the EnterScene event one frame after the final loading progress
            // event.
            yield return 0;
            DispatchEvent(eBattleSceneManagerEvent.EnterScene);
        }
    }
    #endregion

    #region 角色事件
    /// <summary>
    /// AddRole handler. A view is created for every added role but hidden when its HP is not above
    /// zero, and it is registered both by uid in its camp's dictionary and in the depth list for
    /// its position type.
    /// </summary>
    public void OnAddRole(object[] args) {
        BattleSystem.BattleEventArgs roleArgs = args[0] as BattleSystem.BattleEventArgs;
        BattleRoleView view = BattleRoleView.create(roleArgs.Role, 0f);
        if (!(roleArgs.Role.Data[BattleRoleDef.eRoleProp.HP] > 0)) view.gameObject.SetActive(false);

        Dictionary<string, BattleRoleView> campRoles = RolesDic[roleArgs.Role.BirthCamp];
        // A repeated uid replaces the earlier view, which leaves the depth list and is disposed.
        if (campRoles.ContainsKey(roleArgs.Role.Data.Uid)) {
            UnityEngine.Debug.LogError("Already exist the role with the uid:  " + roleArgs.Role.Data.Uid);
            BattleRoleView oldView = campRoles[roleArgs.Role.Data.Uid];
            campRoles.Remove(roleArgs.Role.Data.Uid);
            if (null != mDepthList[roleArgs.Role.BirthCamp, oldView.BattleRole.Data.DB.RolePosType]) mDepthList[roleArgs.Role.BirthCamp, oldView.BattleRole.Data.DB.RolePosType].Remove(oldView);
            oldView.Dispose();
        }
        campRoles.Add(roleArgs.Role.Data.Uid, view);

        int posType = roleArgs.Role.Data.DB.RolePosType;
        if (null == mDepthList[roleArgs.Role.BirthCamp, posType]) mDepthList[roleArgs.Role.BirthCamp, posType] = new List<BattleRoleView>();
        mDepthList[roleArgs.Role.BirthCamp, posType].Add(view);
    }

    /// <summary>
    /// Second AddRole handler. Only the first entry for a camp and uid is kept, so a re-added role
    /// keeps its accumulated log; CompanyIndex records the wave in progress when the role first
    /// appears.
    /// </summary>
    public void onAddRoleLog(object[] args) {
        BattleSystem.BattleEventArgs roleArgs = args[0] as BattleSystem.BattleEventArgs;
        BattleSystem.BattleRole role = roleArgs.Role;
        if (RoleBattleLog[role.BirthCamp].ContainsKey(role.Data.Uid)) return;

        RoleBattleLog[role.BirthCamp][role.Data.Uid] = new BattleRoleLogInfo() {
            UseSkill      = new List<string>(),
            KillTargetSid = new List<string>(),
            Sid           = role.Data.Sid,
            Uid           = role.Data.Uid,
            Lv            = role.Data.Lv,
            CompanyIndex  = Scene.SceneScript.CompanyIndex,
            SkinSid       = role.Data.Skin,
            HeroSid       = role.Data.Sid,
            Star          = role.Data.Star,
            Stage         = role.Data.Stage
        };
    }

    /// <summary>
    /// Undoes OnAddRole: the view leaves the depth list and its camp's dictionary before it is
    /// disposed.
    /// </summary>
    public void OnDisposeRole(object[] args) {
        BattleSystem.BattleEventArgs roleArgs = args[0] as BattleSystem.BattleEventArgs;
        BattleRoleView view = RolesDic[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid];
        mDepthList[roleArgs.Role.BirthCamp, roleArgs.Role.Data.DB.RolePosType].Remove(view);
        RolesDic[roleArgs.Role.BirthCamp].Remove(roleArgs.Role.Data.Uid);
        view.Dispose();
    }

    //最后一波敌人全部死亡时的慢镜头
    public void OnDeathRole(object[] args) {
        BattleSystem.BattleEventArgs roleArgs = (BattleSystem.BattleEventArgs)args[0];
        // Acts only on camp 1 roles and only once CompanyIndex has reached the last index of
        // Scene.EnemyRoles; with three enemy waves, CompanyIndex must be 2 or more.
        if (roleArgs.Role.BirthCamp != 1 || Scene.SceneScript.CompanyIndex < Scene.EnemyRoles.Length - 1) return;

        bool allDead = true;
        foreach (BattleSystem.BattleRole role in Scene.RolesDic[1].Values) {
            if (role.Data[BattleRoleDef.eRoleProp.HP] > 0) {
                allDead = false;
                break;
            }
        }
        // The time scale drops to 0.1, then iTween moves it from 0.05 back to 1 over one second
        // through the update callback.
        if (allDead) {
            Time.timeScale = 0.1f;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.05f, "to", 1f, "time", 1f, "f_onupdate", new CallBack<object>((object o) => { Time.timeScale = (float)o; })));
        }
    }

    /// <summary>
    /// Counts only HP loss that comes through a Buff, charged to that buff's AddedBy role. Returns
    /// at once while either camp's log is empty, as before roles are added or after the logs are
    /// cleared.
    /// </summary>
    public void onRoleChangeProp(params object[] args) {
        if (Scene == null || RoleBattleLog[0].Count.Equals(0) || RoleBattleLog[1].Count.Equals(0)) return;

        BattleSystem.BattleEventArgs roleArgs = args[0] as BattleSystem.BattleEventArgs;
        object[] otherArgs = roleArgs.OtherArgs;
        BattleRoleDef.eRoleProp prop = (BattleRoleDef.eRoleProp)(int)otherArgs[0];
        if (prop != BattleRoleDef.eRoleProp.HP) return;

        BattleSystem.IBattleRoleDataSetProp setter = otherArgs[2] as BattleSystem.IBattleRoleDataSetProp;
        // The role's current HP is taken as the old value and the event's second argument as the
        // new one, so this relies on the event arriving before the new HP is stored. Example: 100
        // before and 30 after gives a hurt of 70; a rise or no change returns here.
        long oldValue = roleArgs.Role.Data[BattleRoleDef.eRoleProp.HP];
        long newValue = (long)otherArgs[1];
        long hurtValue = oldValue - newValue;
        if (hurtValue <= 0) return;

        BattleSystem.Buff buff = setter as BattleSystem.Buff;
        if (buff == null) return;

        BattleSystem.BattleRole attacker = buff.AddedBy;
        // Damage from a role's own buff is added to no total, though a fatal tick still records a
        // kill below with the role as its own killer.
        if (attacker != roleArgs.Role) {
            BattleSystem.BattleSummonedRole summoned = roleArgs.Role as BattleSystem.BattleSummonedRole;
            // A summoned target whose DB has deathNotContain[1] equal to 1 is left out of the
            // damage totals; every other target counts.
            if (summoned == null || summoned.DB == null || summoned.DB.deathNotContain[1] != 1) {
                campHurtData[attacker.BirthCamp] += hurtValue;
                RoleBattleLog[attacker.BirthCamp][attacker.Data.Uid].HitHurtValue += hurtValue;
                RoleBattleLog[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid].BeHitHurtValue += hurtValue;
            }
        }
        if (newValue <= 0) {
            // Kill entries here use the victim's uid, while onHitEnemy records the victim's sid;
            // both append the scene frame after '#'.
            RoleBattleLog[attacker.BirthCamp][attacker.Data.Uid].KillTargetSid.Add(roleArgs.Role.Data.Uid + "#" + Scene.Frame);
            RoleBattleLog[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid].BeKill = attacker.Data.Uid + "#" + Scene.Frame;
        }
    }

    /// <summary>
    /// RoleHitEnemy handler for the main scene; OtherArgs carry the target, the skill data and the
    /// hurt data in that order. Heals, non-positive hurt and attackers with no log entry are
    /// skipped.
    /// </summary>
    public void onHitEnemy(object[] args) {
        BattleSystem.BattleEventArgs        roleArgs   = args[0] as BattleSystem.BattleEventArgs;
        object[]                            otherArgs  = roleArgs.OtherArgs;
        BattleSystem.BattleRole             targetRole = otherArgs[0] as BattleSystem.BattleRole;
        BattleSystem.BattleSkillData        skillData  = otherArgs[1] as BattleSystem.BattleSkillData;
        BattleSystem.BattleRoleDef.HurtData targetHurt = otherArgs[2] as BattleSystem.BattleRoleDef.HurtData;

        //如果是治疗
        if (skillData.HurtType == BattleSystem.eBattleSkillHurtType.Heal) return;
        if (targetHurt.Value <= 0 || !RoleBattleLog[roleArgs.Role.BirthCamp].ContainsKey(roleArgs.Role.Data.Uid)) return;

        BattleRoleLogInfo roleInfo = RoleBattleLog[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid];
        BattleSystem.BattleSummonedRole summoned = targetRole as BattleSystem.BattleSummonedRole;
        if (summoned == null || summoned.DB == null || summoned.DB.deathNotContain[1] != 1) {
            roleInfo.HitHurtValue += targetHurt.Value;
            campHurtData[roleArgs.Role.BirthCamp] += targetHurt.Value;
            RoleBattleLog[targetRole.BirthCamp][targetRole.Data.Uid].BeHitHurtValue += targetHurt.Value;
        }
        // Checked after the hit, so a target at or below zero HP here is recorded as killed by
        // this attacker.
        if (!(targetRole.Data[BattleRoleDef.eRoleProp.HP] > 0)) {
            roleInfo.KillTargetSid.Add(targetRole.Data.Sid + "#" + Scene.Frame);
            RoleBattleLog[targetRole.BirthCamp][targetRole.Data.Uid].BeKill = roleArgs.Role.Data.Uid + "#" + Scene.Frame;
        }
    }
    #endregion

    #region 大招特写镜头
    //大招场景状态
    void onRoleSuperSkillBegin(params object[] args) {
        // The HasEvent check keeps repeated begin events from subscribing the handler twice to the
        // same super-skill scene.
        if (Scene.SuperSkillScene != null) { 
            if (!Scene.SuperSkillScene.HasEvent(BattleSystem.BattleDef.eEvent.RoleHitEnemy)) { 
                Scene.SuperSkillScene.AddEvent(BattleSystem.BattleDef.eEvent.RoleHitEnemy, onSuperSceneRoleHitEnemy); 
            }
        }
    }
    //大招场景状态
    void onRoleSuperSkillEnd(params object[] args) {
        if (Scene.SuperSkillScene != null) {
            Scene.SuperSkillScene.RemoveEvent(BattleSystem.BattleDef.eEvent.RoleHitEnemy, onSuperSceneRoleHitEnemy);
        }
    }
    /// <summary>
    /// Counterpart of onHitEnemy for hits inside the super-skill scene. Here both damage and kill
    /// are recorded only when the target's HP is at or below zero after the hit; non-lethal hits
    /// add nothing.
    /// </summary>
    public void onSuperSceneRoleHitEnemy(params object[] args) {
        BattleSystem.BattleEventArgs roleArgs           = args[0] as BattleSystem.BattleEventArgs;
        BattleSystem.BattleRole      targetRole         = (BattleSystem.BattleRole)     roleArgs.OtherArgs[0];
        BattleSystem.BattleSkillData skillData          = (BattleSystem.BattleSkillData)roleArgs.OtherArgs[1];
        BattleSystem.BattleRoleDef.HurtData targetHurt  = (BattleSystem.BattleRoleDef.HurtData)roleArgs.OtherArgs[2];

        //如果是治疗
        if (skillData.HurtType == BattleSystem.eBattleSkillHurtType.Heal) return;

        if (targetHurt.Value > 0) {
            BattleRoleLogInfo roleInfo = RoleBattleLog[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid];
            if (!(targetRole.Data[BattleSystem.BattleRoleDef.eRoleProp.HP] > 0)) {
                if (!(targetRole is BattleSystem.BattleSummonedRole && ((BattleSystem.BattleSummonedRole)targetRole).DB != null && ((BattleSystem.BattleSummonedRole)targetRole).DB.deathNotContain[1] == 1)) {
                    roleInfo.HitHurtValue += targetHurt.Value;
                    campHurtData[roleArgs.Role.BirthCamp] += targetHurt.Value;
                    RoleBattleLog[targetRole.BirthCamp][targetRole.Data.Uid].BeHitHurtValue += targetHurt.Value;
                }
                roleInfo.KillTargetSid.Add(targetRole.Data.Sid + "#" + Scene.Frame);
                RoleBattleLog[targetRole.BirthCamp][targetRole.Data.Uid].BeKill = roleArgs.Role.Data.Uid + "#" + Scene.Frame;
            }
        }
    }
    #endregion

    #region 战斗阶段
    private void onCompanyEnd(object[] args) {
        // Every scene type except the three listed gets a black screen mask when a wave ends.
        if (LevelDB.type != Def.eSceneType.Galaxy && LevelDB.type != Def.eSceneType.HonourWar_Sifting && LevelDB.type != Def.eSceneType.SpaceTimeBattle2) {
            GlobalEvent.dispatch(eEventName.ScreenMaskShow, new ScreenMaskInfo() { durationTime = 0f, maskColor = DefColor.BLACK, tweenBeginTime = 1f, tweenEndTime = 1f });
        }
    }
    private void OnGameOverOnTimeShow(object[] args) {
        DispatchEvent(eBattleSceneManagerEvent.GameOverTimeOut);
    }
    public void onGameOver(object[] args) {
        // Only the first GameOver event after InitBattleScene is handled.
        if (GameOverCamp != -1) return;

        m_skillCloseUpInfoDic.Clear();
        // The winning camp is the first element of the event's OtherArgs, cast to int.
        GameOverCamp = (int)(((BattleSystem.BattleEventArgs)args[0]).OtherArgs)[0];
        Log.l("BattleSceneManagerGameOver",GameOverCamp,"randomSeed:",Scene.Random.InitSeed);
        DispatchEvent(eBattleSceneManagerEvent.GameOver, GameOverCamp);
    }
    #endregion

    #region 战场日志
    void onUseSkill(object[] args) {
        BattleSystem.BattleEventArgs roleArgs  = (BattleSystem.BattleEventArgs)args[0];
        BattleSystem.BattleSkillData skillData = (BattleSystem.BattleSkillData)roleArgs.OtherArgs[0];
        BattleSystem.BattleRole self           = roleArgs.Role;
        // Each entry is the skill config id and the scene frame joined by '#'.
        RoleBattleLog[roleArgs.Role.BirthCamp][roleArgs.Role.Data.Uid].UseSkill.Add(skillData.DB.id + "#" + Scene.Frame);      
    }  
    //用于与角色图标绑定的技能释放特效
    void onSkillActionEnd(object[] args) {
        if (args == null) return;

        BattleSystem.BattleEventArgs roleArgs  = (BattleSystem.BattleEventArgs)args[0];
        BattleSystem.BattleSkillData skillData = (BattleSystem.BattleSkillData)roleArgs.OtherArgs[0];
        BattleSystem.BattleRole      self      = roleArgs.Role;
        // Removing the last pending close-up entry sets LeastPermissions back to 0, unless it
        // holds int.MaxValue, which is left unchanged.
        if (skillData != null && m_skillCloseUpInfoDic.ContainsKey(skillData.DB.id)) {
            m_skillCloseUpInfoDic.Remove(skillData.DB.id);
            if (m_skillCloseUpInfoDic.Count.Equals(0)) {
                if (MainCamera.LeastPermissions != int.MaxValue) MainCamera.LeastPermissions = 0;
            }
        }
    }


    #region 技能特写镜头
    /// <summary>
    /// The argument is one string split on '+': role sid, skill sid, a kind flag, and for role
    /// close-ups an optional fourth part giving the camera size. Example: "A+B+0" takes the size
    /// from B's skill config, "A+B+0+6.5" uses 6.5, and "A+B+1" ends B's close-up. Nothing happens
    /// while a story plays.
    /// </summary>
    void onCloseUpView(object[] args) {
        if (GameStoryManager.s_instance.IsPlayStory) {
            return;
        }

        if (args.Length.Equals(0)) {
            Log.error("Arguments can not be null.");
            return;
        }

        string[] arrValue = ((string)args[0]).Split('+');
        if (arrValue.Length < 2 || arrValue.Length < 3) {
            Log.error("Arguments foramt error.");
            return;
        }

        SkillCloseUpInfo skillCloseUpInfo = new SkillCloseUpInfo(arrValue[0], arrValue[1]);
        // The entry is added before the role is checked and dropped again when no camp 0 view has
        // the sid.
        if (!m_skillCloseUpInfoDic.ContainsKey(skillCloseUpInfo.m_skillSid)) {
            m_skillCloseUpInfoDic.Add(skillCloseUpInfo.m_skillSid, skillCloseUpInfo);
        }
        string targetSid = skillCloseUpInfo.m_roleSid;
        if (arrValue[2].Equals("0")) {  //素材是角色
            if (arrValue.Length.Equals(3)) {
                List<BattleRoleView> list   = GetRoleViewBySid(targetSid, 0);
                if (list.Count.Equals(0)) {
                    if (m_skillCloseUpInfoDic.ContainsKey(skillCloseUpInfo.m_skillSid)) {
                        m_skillCloseUpInfoDic.Remove(skillCloseUpInfo.m_skillSid);
                    }
                }
                else {
                    BattleSystem.BattleSkillConfig skillConfig = Config.get<BattleSystem.BattleSkillConfig>(skillCloseUpInfo.m_skillSid);
                    if (skillConfig.adjustCameraSize.Length == 0) return;
                    // adjustCameraSize[0] equal to 1 turns the zoom on and [1] is the size; a list
                    // with only its first element does nothing.
                    if (skillConfig.adjustCameraSize[0].Equals(1) && skillConfig.adjustCameraSize.Length > 1) {
                        MainCamera.LeastPermissions = 99;
                        //为甲战和挑战的场景修改
                        List<BattleRoleView> views = GetRoleViewBySid(targetSid, -1);
                        if (views.Count > 0) {
                            BattleRoleView view = views[0];
                            // When several views share the sid, the one whose ready skill matches
                            // this close-up's skill is framed; otherwise the first one found.
                            if (views.Count > 1) {
                                for (int i = 0; i < views.Count;i++ ) {
                                    if (views[i].BattleRole.Skill.CurrentReadySkillData != null && views[i].BattleRole.Skill.CurrentReadySkillData.DB.id == skillCloseUpInfo.m_skillSid) {
                                        view = views[i];
                                        break;        
                                    }
                                }
                            }
                            MainCamera.LookTargetFront(view.transform, 999);
                        }
                        MainCamera.SetSize(skillConfig.adjustCameraSize[1], true, 9999);
                    }
                }
            }
            else if (arrValue.Length.Equals(4)) {
                float size = Utils.StrToFloat(arrValue[3].ToString());
                MainCamera.LeastPermissions = 99;
                // In the four-part form the size comes from the fourth part.
                List<BattleRoleView> views = GetRoleViewBySid(targetSid, -1);
                if (views.Count > 0) MainCamera.LookTargetFront(views[0].transform, 999);
                MainCamera.SetSize(size, true, 9999);
            }
        }
        else if (arrValue[2].Equals("1")) {  //素材是技能
            // When this removes the last entry, LeastPermissions returns to 0 without the
            // int.MaxValue check that onSkillActionEnd makes.
            m_skillCloseUpInfoDic.Remove(skillCloseUpInfo.m_skillSid);
            if (m_skillCloseUpInfoDic.Count.Equals(0)) {
                MainCamera.LeastPermissions = 0;
            }
        }
    }
    #endregion

    //战斗日志
    void onBattleLog(object[] args) {
        Log.l(args);
    }
    #endregion

    #region 更新逻辑
    /// <summary>
    /// DisposeSceneBattleData sets both update flags back to true.
    /// </summary>
    public bool SET_UpdateDepth = true;          //增加Bool
    public bool SET_UpdateCamera = true;
    /// <summary>
    /// InitBattleScene reads this to decide whether a debug log stream is opened.
    /// </summary>
    public bool IsBattleRecordLog = false;       //是否强制进行详细战斗录像记录
    public bool ShowSkillNumTips = true;         //显示技能数值
    //对每队里的人员，按照Pos.z进行深度排序；
    public void updateDepth() {
        // For the first two seconds of scene time the sort runs every frame; after that only on
        // frames whose count is a multiple of 10.
        if (!SET_UpdateDepth || (Scene != null && Scene.Time > 2 && Time.frameCount % 10 != 0)) return;
        for (int c = 0; c < mDepthList.GetLength(0); c++) {
            for (int r = 0; r < mDepthList.GetLength(1); r++) {
                if (null == mDepthList[c, r]) continue;
                int iCount = mDepthList[c, r].Count;
                int iHalf = iCount >> 1;
                int iBack = Mathf.RoundToInt(iCount / 3f);
                int iFront = iCount - iBack;
                // The comparison returns 0 for equal Z. The result is descending Z, with the largest
                // Z at index 0.
                mDepthList[c, r].Sort((BattleRoleView a, BattleRoleView b) => { return b.BattleRole.Data[BattleRoleDef.eRoleProp.Z].CompareTo(a.BattleRole.Data[BattleRoleDef.eRoleProp.Z]); });
                // Sorted views get ViewPosOffset 0.35 apart and alternate around the row centre.
                // With four views, replace becomes -0.5, 0.5, -1.5, 1.5, giving depths r-2.5,
                // r+2.5, r-7.5, r+7.5; with three it becomes 0, -1, 1, giving r, r-5, r+5.
                if (iCount > 1) {
                    for (int i = 0; i < iCount; i++) {
                        BattleRoleView role = mDepthList[c, r][i];
                        role.ViewPosOffset = i * 0.35f;
                        float replace = (i + 1);
                        if (iCount % 2 == 0) {
                            if (replace % 2 == 0) replace = 0.5f + (int)(((int)replace - 1) * 0.5f); else replace = -0.5f - (int)(((int)replace - 1) * 0.5f);
                        } else {
                            if (replace % 2 == 1) replace = (int)replace >> 1; else replace = -((int)replace >> 1);
                        }
                        role.Depth = replace * 5 + r;
                    }
                }
                else if (mDepthList[c, r].Count > 0) {
                    // A lone view gets depth -r rather than the r that the centre of a larger
                    // group gets.
                    mDepthList[c, r][0].Depth = -r;
                }
            }
        }
    }

    //对镜头进行实时调整；
    public void UpdateCamera() {
        if (!SET_UpdateCamera) return;
        BattleRoleView[] near = new BattleRoleView[2];       //坐标最近的角色下标
        BattleRoleView[] far = new BattleRoleView[2];            //坐标最远的双方人员
        float height = 0;
        // Height is the largest y above the scene's lower height bound among views of both camps;
        // camp 1 views are measured again for each camp 0 view, which leaves the maximum
        // unchanged.
        foreach (BattleRoleView role in RolesDic[0].Values) {
            float tempHeight = (float)(role.BattleRole.Pos.y - Scene.DB.height[0]);
            if (tempHeight > height) height = tempHeight;
            foreach (BattleRoleView otherRole in RolesDic[1].Values) {
                tempHeight = (float)(otherRole.BattleRole.Pos.y - Scene.DB.height[0]);
                if (tempHeight > height) height = tempHeight;
                // Over every camp 0 and camp 1 pairing, a near slot takes the candidate when it
                // increases the distance to the other near slot, and a far slot when it reduces
                // the distance; each test uses the other slot's current view.
                if (near[0] == null || Utils.distance(role.transform, near[1].transform) > Utils.distance(near[0].transform, near[1].transform))
                    near[0] = role;
                if (near[1] == null || Utils.distance(near[0].transform, otherRole.transform) > Utils.distance(near[0].transform, near[1].transform))
                    near[1] = otherRole;
                if (far[0] == null || Utils.distance(role.transform, far[1].transform) < Utils.distance(far[0].transform, far[1].transform))
                    far[0] = role;
                if (far[1] == null || Utils.distance(far[0].transform, otherRole.transform) < Utils.distance(far[0].transform, far[1].transform))
                    far[1] = otherRole;
            }
        }

        // near[0] is only set inside the inner loop, so an empty camp on either side returns here
        // and leaves the camera as it was.
        if (near[0] == null) return;
        if (near[1] == null) {
            MainCamera.LookTarget(near[0].transform, 0);
        }
        else {
            if (null == MainCamera) return;
            // When the pair is more than the camera's maximum width apart after adding 1, the
            // camera follows far[0] alone; otherwise it frames both near views.
            if (Utils.distance(near[0].transform, near[1].transform) + 1 > MainCamera.CameraMaxWidth) {
                MainCamera.LookTarget(far[0].transform, 0);
            }
            else {
                MainCamera.LookTarget(near[0].transform, near[1].transform, 0);
            }
            if(height > 3.3f) MainCamera.SetSize(99, false, 0);
        }
    }

    protected override void Update() {
        base.Update();

        // A battle being watched as a log replay skips this whole update.
        if (BattleBackModel.inst !=null && BattleBackModel.inst.IsLogBattle) return;
        if (PauseCount == 0) {
            UpdateCamera();
            updateDepth();
            // The simulation starts one second after InitBattleSceneTime and, after game over,
            // keeps stepping only until GameOverController has a view. Net PVP scenes advance
            // through PVPNetMng instead of stepping Scene with the frame delta.
            if (InitBattleSceneTime > 0 && Time.time - InitBattleSceneTime >= 1f)
            {
                if (Scene != null && Scene.SceneScript != null && (GameOverCamp == -1 || Facade.getModule<GameOverController>().GetView() == null)) {
                    if (LevelDB.IsNetPVPScene) {
                        PVPNetMng.Update();
                    } else {
                        Scene.Update(Time.deltaTime);
                    }
                }
            }
        } 
    }
    #endregion

    #region 获取角色
    /// <summary>
    /// Looks in the story manager's game scene manager when it has one, otherwise in this instance;
    /// AutoSuperScene selects CurrentRolesDic, which switches to the super-skill roles while a
    /// super-skill scene exists. Camp -1 searches both camps; the result is a new list, empty when
    /// no sid matches.
    /// </summary>
    public List<BattleRoleView> GetRoleViewBySid(string sid, int camp = -1, bool AutoSuperScene = true) {
        List<BattleRoleView> roleViews = new List<BattleRoleView>();
        CallBack<Dictionary<string, BattleRoleView>> cb = delegate(Dictionary<string, BattleRoleView> dic) {
            foreach (BattleRoleView view in dic.Values) {
                if (view.BattleRole.Data.Sid.Equals(sid)) roleViews.Add(view);
            }
        };

        Dictionary<string, BattleRoleView>[] RolesDic = null;
        if (GameStoryManager.s_instance.m_gameSceneManager != null)
            RolesDic = AutoSuperScene ? GameStoryManager.s_instance.m_gameSceneManager.CurrentRolesDic : GameStoryManager.s_instance.m_gameSceneManager.RolesDic;
        else
            RolesDic = AutoSuperScene ? CurrentRolesDic : this.RolesDic;

        if (camp == -1) {
            for (int i = 0; i < this.RolesDic.Length; i++) cb(RolesDic[i]);
        }
        else cb(RolesDic[camp]);
        return roleViews;
    }

    /// <summary>
    /// Returns the first view with the uid, checking camp 0 before camp 1 when camp is -1, or null
    /// when none matches.
    /// </summary>
    public BattleRoleView GetRoleViewByUid(string _uid, int camp = -1, bool AutoSuperScene = true) {
        Dictionary<string, BattleRoleView>[] RolesDic = null;
        if (GameStoryManager.s_instance.m_gameSceneManager != null)
            RolesDic = AutoSuperScene ? GameStoryManager.s_instance.m_gameSceneManager.CurrentRolesDic : GameStoryManager.s_instance.m_gameSceneManager.RolesDic;
        else
            RolesDic = AutoSuperScene ? CurrentRolesDic : this.RolesDic;
        BattleRoleView result = null;
        if (camp == -1) {
            for (int i = 0; i < RolesDic.Length; i++) if (RolesDic[i].TryGetValue(_uid, out result)) break;
        }
        else RolesDic[camp].TryGetValue(_uid, out result);
        return result;
    }

    #endregion

    #region 操作战场
    /// <summary>
    /// With force, v sets the count to 99 or clears it. Without force, true adds one and false
    /// subtracts one, never going below 0, and a non-forced pause at 99 drops the count to 1.
    /// Example: forced pause gives 99, non-forced pause gives 1, non-forced resume gives 0. Time
    /// stops whenever the count is positive.
    /// </summary>
    public void Pause(bool v, bool force = true) {
        if (!force) PauseCount += v ? PauseCount == 99 ? -98 : 1 : -1; else PauseCount = v ? 99 : 0;
        if (PauseCount < 0) PauseCount = 0;
        Time.timeScale = PauseCount > 0 ? 0 : 1;
    }

    /// <summary>
    /// Changes only the count; Time.timeScale stays as it is, though Update still skips its work
    /// while the count is 1.
    /// </summary>
    public void PauseBattle(bool v) {
        PauseCount = v ? 1 : 0;
    }
    #endregion

    #region 初始化场景
    //初始化当前场景
    public void InitBattleScene(ErlArray msg, bool startCache, bool isInitScene = false) {
        // Builds the simulation and attaches every handler before the optional caching and init,
        // so roles added by Scene.Init already reach OnAddRole and onAddRoleLog.
        MaxBatter = new BattleMaxBatterInfo[2];
        Scene = BattleSystem.Battle.createBattleScene(msg);
        // The modes whose time-out tip says the side with more HP left wins (galaxyRTPVP_top_hp_win): the space-time battle, its
        // challenge and the crystal battle outside its boss.
        Scene.TimeOutHpWins = LevelDB != null && (LevelDB.type == Def.eSceneType.SpaceTimeBattle || LevelDB.type == Def.eSceneType.SpaceTimeBattle2
            || LevelDB.type == Def.eSceneType.CrystalBattle && !CrystalBattleModel.Inst.IsBoos);

        if (IsBattleRecordLog) {
            // A failure to open the debug log stream is logged and the battle continues without
            // it.
            try {
                Scene.CreateDebugLogStream(GetBattleDebugLogFileName());
            }
            catch (Exception er) {
                Log.error(er);
            }
        }
        // Without a camera the bounds are not set here; Init sets them after the level has loaded.
        if (MainCamera != null) SetSceneBounds();
        
        BattleItemMng.InitBattleScene(Scene);
        Scene.AddEvent(BattleDef.eEvent.AddRole, OnAddRole); //这里增加接收日志的内容
        Scene.AddEvent(BattleDef.eEvent.AddRole, onAddRoleLog);
        Scene.AddEvent(BattleDef.eEvent.RoleDeath, OnDeathRole);
        Scene.AddEvent(BattleDef.eEvent.RoleDispose, OnDisposeRole);
        Scene.AddEvent(BattleDef.eEvent.RoleHitEnemy, onHitEnemy);
        Scene.AddEvent(BattleDef.eEvent.RoleUseSkill, onUseSkill);
        Scene.AddEvent(BattleDef.eEvent.CloseUpView, onCloseUpView);

        Scene.AddEvent(BattleDef.eEvent.RoleSuperSkillBegin, onRoleSuperSkillBegin);
        Scene.AddEvent(BattleDef.eEvent.RoleSuperSkillEnd, onRoleSuperSkillEnd);
        Scene.AddEvent(BattleDef.eEvent.RoleRandomNormalSkillActionEnd, onSkillActionEnd);
        Scene.AddEvent(BattleDef.eEvent.RoleRandomNormalSkill_SingleActionEnd_Tigger, onSkillActionEnd);

        //战斗结束阶段
        Scene.AddEvent(BattleDef.eEvent.GameOver, onGameOver);
        Scene.AddEvent(BattleDef.eEvent.GameOverOnTimeShow, OnGameOverOnTimeShow);
        //当一个阵营结束时候触发的事件；（与情节相关）
        Scene.AddEvent(BattleDef.eEvent.CompanyEnd, onCompanyEnd);

        //日志事件
        Scene.AddEvent(BattleDef.eEvent.BattleLog, onBattleLog);  //战场日志信息
        Scene.AddEvent(BattleDef.eEvent.BattleErrorLog, onBattleErrorLog);
        Scene.AddEvent(BattleDef.eEvent.RoleChangeProp, onRoleChangeProp);   // 增加日志

        // Reset after the handlers are attached, so onGameOver accepts the first result of this
        // battle.
        GameOverCamp = -1;

        if (startCache) CacheMng.StartCache();
        // Initialising here records InitBattleSceneTime, so cacheComplete later skips its own
        // Scene.Init and Update can start stepping one second from now.
        if (isInitScene) {
            Utils.clearChild(GetSceneObjectRoot());
            Scene.Init();
            InitBattleSceneTime = Time.time;
            GameUtils.GC(false, true);
        }

        ShowSkillNumTips = true;
        Log.l("Init Battle Scene", Scene.DB.id);
        DispatchEvent(eBattleSceneManagerEvent.InitBattleScene, msg, startCache);
    }
    //销毁当前场景
    public void DisposeBattleScene() {
        // Resetting InitBattleSceneTime lets the next battle's cacheComplete initialise its scene
        // again; Scene becomes null, which Init, Update and onRoleChangeProp check.
        if (Scene != null) {
            BattleItemMng.DisposeBattleScene(Scene);
            InitBattleSceneTime = 0f;
            Scene.Dispose();
            Scene = null;
        }
        if (PVPNetMng != null) PVPNetMng.Clear();
    }

    private void onBattleErrorLog(object[] args) {
        Log.error(args);
    }
    #endregion

    #region 进入退出场景
    //进入战斗场景
    public void EnterScene(string sceneId) {
        EnterScene(sceneId, null);
    }

    /// <summary>
    /// When sceneId is empty the level id is read from the first value of msg. With a message the
    /// battle is built before loading, so Init finds Scene set and starts caching; without one Init
    /// sees no scene and goes straight to cacheComplete.
    /// </summary>
    public void EnterScene(string sceneId, ErlArray msg) {
        Config.ReleasePreparseMemory();
        GameUtils.GC(false);
        if (sceneId.IsNullOrEmpty()) sceneId = msg.Value[0].getValueString();
        LevelDB = GameConfig.get<LevelConfig>(sceneId);
        Audio.StopMusic();
        if (msg != null)
            InitBattleScene(msg, false);
     
        DispatchAsyncEvent(eBattleSceneManagerEvent.LoadScene);
        Log.l("LoadScene", LevelDB.modelRes);
        LoadScene(LevelDB.modelRes, Init);
    }

    //退出战斗场景
    public void ExitScene(bool openMain = true) {
        Config.ReconvertPreparseMemory();
        //退出场景之前需要初始化的数据；
        PauseCount = 0;
        EnterSceneTime = 0f;
        // Battle data is disposed before the loaded scenes are removed, and the ExitScene event
        // carries the level config before LevelDB is cleared.
        DisposeSceneBattleData();
        RemoveAllScene();
        DispatchAsyncEvent(eBattleSceneManagerEvent.ExitScene, LevelDB);
        LevelDB = null;
        // With openMain false the main UI is only queued in the view history, and only once.
        if (openMain) GlobalEvent.dispatchAsync(eEventName.MainUIShow);
        else if (!BaseView.History.Contains(eEventName.MainUIShow)) BaseView.History.Push(eEventName.MainUIShow);
        if (!Audio.currentMusicName.Equals("music_mainUI")) Audio.PlayMusic("music_mainUI");
        MainUIController.PlayMainBgMusic();
        CacheMng.ExitScene();
    }
    #endregion

    #region 资源管理
    //清理战斗资源
    public void DisposeSceneBattleData()
    {
        InitBattleSceneTime = 0f;
        m_skillCloseUpInfoDic.Clear();
        if (Scene != null) Scene.GameOverDefeatCamp = int.MaxValue;
        RoleBattleLog[0].Clear();
        RoleBattleLog[1].Clear();
        Audio.StopMusic();
        SET_UpdateDepth = true;
        SET_UpdateCamera = true;
        DisposeBattleScene();
        // The role dictionaries and depth lists are emptied without disposing the views;
        // ClearRoles is the path that disposes them.
        RolesDic[0].Clear();
        RolesDic[1].Clear();
        foreach (List<BattleRoleView> row in mDepthList) if (row != null) row.Clear();
        campHurtData = new long[2];
        ClearEffect();  //清理战场上产生的特效
        SceneCacheObject.clear();

        // The cache reference object is destroyed at once with DestroyImmediate rather than at the
        // end of the frame.
        if (CacheMng.CacheRefGo != null) {
            DestroyImmediate(CacheMng.CacheRefGo);
            CacheMng.CacheRefGo = null;
        }
        GameUtils.GC(false, false);
    }

    public void ClearRoles() {
        // Reads the dictionaries through the static instance but clears this object's own depth
        // lists; both are the same objects when this is inst.
        for (int i = 0; i < BattleSceneManager.inst.RolesDic.Length; i++) {
            foreach (BattleRoleView role in BattleSceneManager.inst.RolesDic[i].Values) {
                role.Dispose();
            }
        }

        for (int c = 0; c < mDepthList.GetLength(0); c++) {
            for (int r = 0; r < mDepthList.GetLength(1); r++) {
                if(mDepthList[c,r] != null) mDepthList[c, r].Clear();
            }
        }

        RolesDic[0].Clear();
        RolesDic[1].Clear();
    }

    public void ClearBattleLogInfo() {
        RoleBattleLog[0].Clear();
        RoleBattleLog[1].Clear();
    }

    public void ClearEffect() {
        GameObject obj = GameObject.Find("EffectManager");
        if (obj != null) Utils.clearChild(obj.transform);
    }
    #endregion
    //得到战场日志
    public string GetBattleDebugLogFileName() {
        // Files go to BattleDebugLogs under persistentDataPath, named from the user uid and the
        // scene's random seed, as uid_seed_BattleDebugLog.txt; the folder is created on first use.
        string filePath = Application.persistentDataPath + "/" + ("BattleDebugLogs/");
        Log.l("Write Battle Resord", filePath);
        if (!System.IO.Directory.Exists(filePath)) System.IO.Directory.CreateDirectory(filePath);
        string fileName = filePath + UserInfoModel.inst.Uid + "_" + Scene.Random.InitSeed + "_" + "BattleDebugLog";
        return fileName + ".txt";
    }
}
