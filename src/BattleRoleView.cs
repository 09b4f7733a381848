/*
 * Shows one battle role in the Unity scene: it loads the role's model, copies the logic role's
 * position, facing and depth each frame, and turns the role's battle events into animations,
 * effects, sounds and floating number tips. create builds the GameObject and calls Init, which
 * starts an async model load; onLoadModelComplete then attaches the Animator and RoleEffect and
 * subscribes the event handlers on the first load. Handlers take their data from the
 * BattleEventArgs in args[0]. Skill effect and audio coroutines are tracked by skill id so a
 * stopped skill can cancel them, while buff effects and bullet views sit in dictionaries keyed by
 * hash code.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using BattleSystem;


/// <summary>
/// Most handlers place their tip at the view's world position moved by the role's PointOffsetHead x
/// and y, so tips appear at the head rather than at the feet.
/// </summary>
public class BattleRoleView : SceneObject, IRoleTitleSceneObj
{

    /// <summary>
    /// Runs from the component's context menu in the Unity inspector and writes the view's current
    /// x and y back into the logic role, the reverse of the direction Update normally copies.
    /// </summary>
    [ContextMenu("ModifyPos")]
    public void ModifyPos()
    {
        // The z coordinate is dropped because the logic position is two-dimensional; z is driven
        // by Depth and mCurrentZ instead.
        BattleRole.Pos = new SimpleVector2(transform.position.x,transform.position.y);
    }
    #region 修改代码

    /// <summary>
    /// Passed to BattleUtils.HexState against a buff's flag in onPropChange; when that check is
    /// true, no number tip is shown for the buff's property change.
    /// </summary>
    private const uint DontShowTipUint = 2;
    public int m_RoleType = 0;//0:	非Princess，1：Princess
    /// <summary>
    /// Each entry pairs a running playUseSkillEffect coroutine with its skill id so onSkillStop can
    /// stop only the coroutines of the skill that ended.
    /// </summary>
    protected List<PlayEffectInfo> mEffectPlay = new List<PlayEffectInfo>();
    /// <summary>
    /// Same pairing as mEffectPlay but for playUseSkillAudio coroutines.
    /// </summary>
    protected List<PlayEffectInfo> mAudioPlay = new List<PlayEffectInfo>();
    public static string LogShowAnimName = "";   // 显示所有的Animation的名称。* 是全部，其他 就显示包含的。

    /// <summary>
    /// While true, Update does not send a hit-stunned role back to idle, so a skill animation
    /// started in onUseSkill is not cut off by the hurt recovery check.
    /// </summary>
    bool m_isUsingSkill = false;                    // 绝招播放动画，由于问题SkillName为空断了，所以不能使用SkillName

    #endregion
    /// <summary>
    /// Null before Init and again after Dispose; Update returns at once while it is null.
    /// </summary>
    public BattleRole BattleRole;
    public RoleConfig RoleDB;
    /// <summary>
    /// Set only after the model finishes loading, so Play does nothing until then.
    /// </summary>
    public Animator Anim;
    /// <summary>
    /// A new RoleEffect is added to the Animator's object on each model load, and this field then
    /// points to the newest one.
    /// </summary>
    public RoleEffect Effect;
    public float Depth;                                    // 视图层级改变的时候方便Z轴的调整
    public float ViewPosOffset;                         // 视图坐标偏移值（镜象以后人物会有偏移位置，这个值替换此偏移）
    public long[] Props;                                    // 用于在Unity中查看属性
    public Dictionary<int, BattleBulletView> BattleBulletDic;

    /// <summary>
    /// BuffEffect对象组 key-Buff对象Hash值
    /// </summary>
    protected Dictionary<int, List<GameObject>> mBuffEffectDic;

    /// <summary>
    /// Current eased z of the view. Zero means it has not been set yet, and the next onDepthChange
    /// call copies Depth into it.
    /// </summary>
    protected float mCurrentZ;
    /// <summary>
    /// Time.time when the current depth transition began; zero means no transition is running.
    /// </summary>
    protected float mChangeZStartTime;
    /// <summary>
    /// Scene time from which the hit-stun countdown in Update is measured; values of zero or below
    /// mean no hurt pose is waiting to return to idle.
    /// </summary>
    protected float mLastAtkHurtTime;
    /// <summary>
    /// Full model path of the currently loaded model, reused by onLoadModelComplete to find the
    /// cache entry that should record this view as a user.
    /// </summary>
    private string mPath;

    public bool IsInFloor;
    public double[] PointOffsetHead
    {
        // Returns null when no role is bound, so callers must check for it before indexing.
        get {  return BattleRole==null? null :BattleRole.Data.DB.PointOffsetHead; }
    }
    public Transform Transf
    {
        get { return transform; }
    }
    public bool IsAutoUpdatePos
    {
        get;
        set;
    }
    public float Scale
    {
        get;
        set;
    }
    public int AIPause;
    public int CurrentCamp;
    /// <summary>
    /// The object starts on the hidden layer and onLoadModelComplete moves it to the role layer, so
    /// the view is not rendered until its model exists.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Position sync is on by default; other code can switch it off to move the transform by
        // hand.
        IsAutoUpdatePos = true;
        mBuffEffectDic = new Dictionary<int, List<GameObject>>();
        BattleBulletDic = new Dictionary<int, BattleBulletView>();
        gameObject.layer = Def.LAYER.hide.GetHashCode();
    }

    /// <summary>
    /// Must run after Depth has been set, because the starting z is taken from Depth; create sets
    /// Depth first for this reason.
    /// </summary>
    public virtual void Init(BattleRole role)
    {
        BattleRole = role;
        Props = role.Data.NowProps;
        RoleDB = Config.get<RoleConfig>(BattleRole.Data.Sid);
        // Summoned roles take their scale from their own summon config, and all other roles take
        // it from RoleConfig.
        Scale = BattleRole is BattleSummonedRole ? (float)( (BattleSummonedRole)BattleRole ).DB.scale : RoleDB.Scale;
        // A negative x scale mirrors the model. For example, Scale 1.2 with DirForward false gives
        // (-1.2, 1.2, 1.2).
        transform.localScale = new Vector3(BattleRole.DirForward ? Scale : -Scale, Scale, Scale);
        transform.position = new Vector3(BattleRole.Pos.x+ViewPosOffset, BattleRole.Pos.y, Depth);
        mPath = string.Empty;

        #region 外观皮肤

        RoleSkinModel skinModel = RoleSkinModel.inst;
        // When skins are switched on and the role's skin id is a known skin, the skin's model name
        // is used; otherwise the model name comes from the role's config.
        if (skinModel.skinSwitch && skinModel.isSkinSidBy(role.Data.Skin))           // 如果开启了皮肤模式
            mPath = Paths.getModelPath(skinModel.BattleViewGetRoleModelName(role.Data.Skin));
        else
            mPath = Paths.getModelPath(GameConfig.get<RoleConfig>(role.Data.Sid).modelResName);

        #endregion

        // The load is asynchronous, so Anim and Effect stay null and Play does nothing until
        // onLoadModelComplete runs.
        SceneCacheObject.get<GameObject>(mPath, onLoadModelComplete);
        // Resets the max combo record for the role's birth camp to zero under this role's sid each
        // time a view is built.
        BattleSceneManager.inst.MaxBatter[role.BirthCamp] = new BattleMaxBatterInfo { Batter = 0, Sid = role.Data.Sid };
    }

    /// <summary>
    /// Also called again by ResetViewModel when the model is swapped, so the steps here must cope
    /// with running more than once for the same view.
    /// </summary>
    protected virtual void onLoadModelComplete(GameObject go)
    {
        // Adds this view to the cache entry's list of objects that use the loaded asset.
        CacheInfoData cacheInfo = AssetsCachePool.GetFromCache(mPath);
        if (cacheInfo != null)
            cacheInfo.GameObjRefList.Add(gameObject);

        Utils.addChild(go, transform, true);
        Anim = transform.GetComponentInChildren<Animator>();
        Effect = Anim.gameObject.AddComponent<RoleEffect>().Init(this);
        // HasEvent on DisplayActionHit acts as a once-only guard: on a model reload through
        // ResetViewModel the title, every handler and the replay of existing buff effects are
        // skipped, so none of them is added twice.
        if (!BattleRole.HasEvent(BattleDef.eEvent.DisplayActionHit, onUseSkill))
        {
            Facade.getModule<RoleTitleController>().Create(this, BattleRole);
            BattleRole.AddEvent(BattleDef.eEvent.DisplayActionHit, onUseSkill);
            BattleRole.AddEvent(BattleDef.eEvent.BattleSystemAction, onBattleSystemAction);
            BattleRole.AddEvent(BattleDef.eEvent.UseSkillEnd, onSkillStop);
            BattleRole.AddEvent(BattleDef.eEvent.MoveEnd, onMoveStop);
            BattleRole.AddEvent(BattleDef.eEvent.MoveStart, onMoveStart);
            BattleRole.AddEvent(BattleDef.eEvent.BeHit, onBeHit);
            BattleRole.AddEvent(BattleDef.eEvent.BeHeal, onBeHeal);
            BattleRole.AddEvent(BattleDef.eEvent.BeHitImmunity, onBeHitImmunity);
            BattleRole.AddEvent(BattleDef.eEvent.EliminateTarget, onKillTarget);
            BattleRole.AddEvent(BattleDef.eEvent.RolePropertyChange, onPropChange);
            BattleRole.AddEvent(BattleDef.eEvent.ShowSuperSkillPropertyChange, OnShowSuperSkillPropChange);
            BattleRole.AddEvent(BattleDef.eEvent.BeHitDodge, onBeHitDodge);
            BattleRole.AddEvent(BattleDef.eEvent.BeHitRecovering, onBeHitRecoverying);
            BattleRole.AddEvent(BattleDef.eEvent.BeHitRecover, onBeHitRecover);
            BattleRole.AddEvent(BattleDef.eEvent.BeKilled, onDeath);
            BattleRole.AddEvent(BattleDef.eEvent.ApparentDeath, onApparentDeath);
            BattleRole.AddEvent(BattleDef.eEvent.AddBuff, onBuffAdd);
            BattleRole.AddEvent(BattleDef.eEvent.TriggerBuff, onBuffTrigger);
            BattleRole.AddEvent(BattleDef.eEvent.DisposeBuff, onBuffDispose);
            BattleRole.AddEvent(BattleDef.eEvent.Relive, onRelive);
            BattleRole.AddEvent(BattleDef.eEvent.Recover, onRecover);
            BattleRole.AddEvent(BattleDef.eEvent.DropStart, onDropStart);
            BattleRole.AddEvent(BattleDef.eEvent.DropEnd, onDropStop);
            BattleRole.AddEvent(BattleDef.eEvent.JumpStart, onJumpStart);
            BattleRole.AddEvent(BattleDef.eEvent.AddBullet, onAddBullet);
            BattleRole.AddEvent(BattleDef.eEvent.DisposeBullet, onDisposeBullet);
            BattleRole.AddEvent(BattleDef.eEvent.RoleBlood, OnRoleBlood);
            BattleRole.AddEvent(BattleDef.eEvent.RoleDamageBack, RoleDamageBack);
            BattleRole.AddEvent(BattleDef.eEvent.ChangeRoleModel, OnChangeRoleModel);
            // This one handler is added on the scene rather than on the role, and it is the only
            // subscription that Dispose and OnDestroy remove.
            BattleRole.Scene.AddEvent(BattleDef.eEvent.BattleRoleCombatPower, onTeamEnd);

            // Replays the duration effects of buffs the role already holds when the view is
            // created, using the same hash-keyed grouping as onBuffAdd so onBuffDispose can later
            // destroy them.
            foreach (List<Buff> buffs in BattleRole.Buff.BuffsDic.Values)
            {
                for (int i = 0; i < buffs.Count; i++)
                {
                    Buff buff = buffs[i];
                    for (int j = 0; j < buff.DB.effectDuration.Length; j++)
                    {
                        if (!buff.DB.effectDuration[j].IsNullOrEmpty())
                        {
                            int hashCode = buff.GetHashCode();
                            if (!mBuffEffectDic.ContainsKey(hashCode))
                            {
                                mBuffEffectDic.Add(hashCode, new List<GameObject>());
                            }
                            mBuffEffectDic[hashCode].Add(Effect.PlayEffect(buff.DB.effectDuration[j], false, false, buff));
                        }
                    }

                }
            }
        }

        // Starts a run clip if the role is already moving. The same mapping is used in several
        // places: above 1 gives fastFrontRun, below 0 gives fastBackRun, and anything else that is
        // not zero gives run. For example, 1.5 gives fastFrontRun, 0.5 gives run and -1 gives
        // fastBackRun.
        if (BattleRole.MoveForward != 0d)
        {
            Play(BattleRole.MoveForward > 1 ? "fastFrontRun" : BattleRole.MoveForward < 0 ? "fastBackRun" : "run");
        }

        if (BattleRole is BattleSummonedRole)
        {
            Effect.PlayEffects(((BattleSummonedRole)BattleRole).DB.effectBirth);
        }
        // Only now does the view leave the hidden layer set in Awake.
        gameObject.layer = Def.LAYER.role.GetHashCode();
    }
    /// <summary>
    /// 重置视图模型
    /// </summary>
    public void ResetViewModel(string newPath = null)
    {
        // The old model children and their effects are cleared before the new load; Anim and
        // Effect are set again when onLoadModelComplete runs.
        GameUtils.TransfClearChilds(transform);
        Effect.ClearEffect();
        // A null argument means the default model for the role's current skin or sid is reloaded,
        // using the same choice as Init.
        if (newPath == null)
        {
            #region 外观皮肤

            RoleSkinModel skinModel = RoleSkinModel.inst;
            if (skinModel.skinSwitch && skinModel.isSkinSidBy(BattleRole.Data.Skin))           // 如果开启了皮肤模式
                newPath = skinModel.BattleViewGetRoleModelName(BattleRole.Data.Skin);
            else
                newPath = GameConfig.get<RoleConfig>(BattleRole.Data.Sid).modelResName;

            #endregion
        }
        // newPath is a model resource name, not a full path. mPath holds the full model path, as in
        // Init.
        mPath = Paths.getModelPath(newPath);
        SceneCacheObject.get<GameObject>(Paths.getModelPath(newPath), onLoadModelComplete);
    }


    /// <summary>
    /// Sends a living role that is standing still back to idle when the scene raises
    /// BattleRoleCombatPower.
    /// </summary>
    protected virtual void onTeamEnd(object[] args)
    {
        if (!BattleRole.IsDeath && BattleRole.MoveForward == 0f)
        {
            Play("idle");
        }
    }
    /// <summary>
    /// Skill data comes from OtherArgs[0]. The skill's effect and audio lists are each keyed by a
    /// delay string that ClassStaticEx.ToFloat converts into a delay for its coroutine.
    /// </summary>
    protected virtual void onUseSkill(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        BattleSkillData skillData = battleArgs.OtherArgs[0] as BattleSkillData;


        #region 当绝招播放时候的判断条件

        // Buff and SuperSkill use types neither set the skill flag nor play a skill clip; every
        // other use type plays "skill_" plus the action name, when the name is not empty.
        if (skillData.DB.useType != eBattleSkillUseType.Buff && skillData.DB.useType != eBattleSkillUseType.SuperSkill)
        {
            m_isUsingSkill = true;
            if (!skillData.DB.actionName.IsNullOrEmpty())
            {
                Play("skill_" + skillData.DB.actionName);
            }
        }
        #endregion

        #region （绝招的时候播放特效）

        BattleSkillEffectConfig effectConfig = Config.get<BattleSkillEffectConfig>(skillData.DB.id);
        // 播放技能特效
        foreach (KeyValuePair<string, string[]> item in effectConfig.skillTriggerEffect)
        {
            // Each effect entry gets its own coroutine, tagged with the skill id so onSkillStop
            // can stop it before it fires.
            mEffectPlay.Add(new PlayEffectInfo { coroutine = StartCoroutine(playUseSkillEffect(ClassStaticEx.ToFloat(item.Key), item.Value, BattleSceneManager.inst.Scene.SuperSkillScene, BattleSceneManager.inst.Scene.CooperationSkillScene)), id = skillData.DB.id });
        }

        #endregion

        #region （绝招的时候播放声音）

        // 播放技能声音
        foreach (KeyValuePair<string, string[]> item in effectConfig.skillTriggerAudio)
        {
            mAudioPlay.Add(new PlayEffectInfo { coroutine = StartCoroutine(playUseSkillAudio(ClassStaticEx.ToFloat(item.Key), item.Value)), id = skillData.DB.id });
        }

        #endregion
    }

    /// <summary>
    /// Waits out the delay and then plays the effects. Outside story mode the wait depends on
    /// whether the skill belongs to a super or cooperation skill scene, which is what isOtherScene
    /// records.
    /// </summary>
    protected virtual IEnumerator playUseSkillEffect(float delay, string[] effect, BattleScene superSkillScene, BattleScene cooperationScene )
    {
        // At most one of the two special scenes is expected; when both are set, this logs an error
        // and still goes on.
        if (superSkillScene != null && cooperationScene != null) Debug.LogError("Error :SuperSkillScene CooperationSkillScene are both not null ."); 

        bool isOtherScene = superSkillScene != null || cooperationScene != null;    // isOtherScene指的是必杀或者合体技

        if (null == StorySceneManager.inst)
        {
            if (!isOtherScene)
            {
                // 指的是当这个scene不是任何一个技能的时候，是战斗的时候会给战斗加特效至极限。
                // 当技能（必杀，合体） 播放的时候给战斗加特效会导致卡的现象
                float waitTime = delay + Time.time;
                // The deadline moves forward by one frame's time on every frame in which the
                // role's scene has a super skill scene open. For example, with delay 1 and a super
                // skill showing for 0.5 of it, the effect plays about 1.5 after the call.
                while (Time.time < waitTime)
                {
                    if (BattleRole != null &&  BattleRole.Scene != null && BattleRole.Scene.SuperSkillScene != null)
                        waitTime += Time.deltaTime;
                    yield return 0;
                }
            }
            else
            {
                yield return new WaitForSeconds(delay);

                if (BattleRole != null && BattleRole.Scene != null)
                {
                    // After the delay the effect is dropped unless the role's scene still has the
                    // same super skill scene or the same cooperation scene that was open when the
                    // coroutine started; when BattleRole or its scene is gone this check is
                    // skipped and the effect plays.
                    if ((superSkillScene != BattleRole.Scene.SuperSkillScene || BattleRole.Scene.SuperSkillScene == null) &&
                        (cooperationScene != BattleRole.Scene.CooperationSkillScene || BattleRole.Scene.CooperationSkillScene == null)) yield break;
                }
            }
        }
        else
        {
            // 高级战斗播放的时候，特效播放不用计算特效至极，因为战斗已经停止了。
            yield return new WaitForSeconds(delay);
        }

        #region 解证技能显示的时候需要传入 true

        // isOtherScene is passed on so RoleEffect can tell effects played inside a super or
        // cooperation skill scene from normal battle effects.
        Effect.PlayEffects(effect, true, isOtherScene);

        #endregion
    }
    /// <summary>
    /// Plays every sound in the list at the same moment once the delay has passed.
    /// </summary>
    protected virtual IEnumerator playUseSkillAudio(float delay, string[] audio)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < audio.Length; i++)
        {
            Audio.PlaySound(audio[i]);
        }
    }
    /// <summary>
    /// Clears the skill flag first, so that the hurt recovery in Update can run again even when
    /// skillData turns out to be null.
    /// </summary>
    protected virtual void onSkillStop(object[] args)
    {
        #region 技能播放结束

        m_isUsingSkill = false;

        #endregion

        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        BattleSkillData skillData = battleArgs.OtherArgs[0] as BattleSkillData;
   
        if (skillData != null)
        {



            // Walks backwards so RemoveAt does not shift entries that are still to be checked;
            // every pending coroutine whose id matches is stopped and removed.
            for (int i = mAudioPlay.Count - 1; i >= 0; i--)
            {
                if (skillData.DB.id == mAudioPlay[i].id)
                {
                    if (mAudioPlay[i].coroutine != null) StopCoroutine(mAudioPlay[i].coroutine);
                    mAudioPlay.RemoveAt(i);
                }
            }
            for (int i = mEffectPlay.Count - 1; i >= 0; i--)
            {
                if (skillData.DB.id == mEffectPlay[i].id)
                {
                    if (mEffectPlay[i].coroutine != null) StopCoroutine(mEffectPlay[i].coroutine);
                    mEffectPlay.RemoveAt(i);
                }
            }
        }
        // A dead role, or one still in hurt time, keeps its current clip instead of returning to
        // idle.
        if (battleArgs.Role.IsDeath || battleArgs.Role.IsBeHurtTime)
            return;
        Play("idle");
    }
    protected virtual void onBattleSystemAction(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        // The clip name is "BattleSystemAction_" followed by the string in OtherArgs[0].
        Play("BattleSystemAction_" + (string)battleArgs.OtherArgs[0]);
    }
    /// <summary>
    /// Makes the object active again and creates a new title only if none is registered for this
    /// view, since onDeath removes it.
    /// </summary>
    protected virtual void onRelive(object[] args)
    {
        gameObject.SetActive(true);
        Play("idle");
        if (Facade.getModule<RoleTitleController>().Get(this) == null)
            Facade.getModule<RoleTitleController>().Create(this, BattleRole);
    }
    protected virtual void onRecover(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        // The head position is taken when the event arrives, so the delayed XP tip appears there
        // even if the role moves in the meantime.
        Vector3 pos = transform.position;
        pos.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        pos.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
        long _RecoverHpValue = battleArgs.Role.Data[BattleRoleDef.eRoleProp.RecoverHpValue];
        long _RecoverXpValue = battleArgs.Role.Data[BattleRoleDef.eRoleProp.RecoverXpValue];
        // The HP and XP recovery amounts are read from the role's data, and a tip is shown only
        // for a value that is not zero.
        if (_RecoverHpValue != 0)
        {
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.WordHp, pos, _RecoverHpValue);
        }
        if (_RecoverXpValue != 0)
        {
            // The XP tip is delayed by 0.2 through GameUtils.delayFrameRun, so it shows after the
            // HP tip instead of on top of it.
            StartCoroutine(GameUtils.delayFrameRun(0.2f,
                () =>
                {
                    // Unity's overloaded equality makes a destroyed view compare equal to null, so
                    // the delayed tip is skipped if the view was destroyed while it waited.
                    if (this != null && battleArgs.Role!=null)
                    {
                        GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.WordXp, pos, _RecoverXpValue);
                    }
                }));

        }
    }

    protected virtual void OnRoleBlood(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
        // The hurt data sits at OtherArgs[2] and is converted with the extension T; its blood
        // value is cut to an int, and only values above zero show a BloodRate tip.
        BattleRoleDef.HurtData hurtData = battleArgs.OtherArgs[2].T<BattleRoleDef.HurtData>();
        int bloodValue = (int)hurtData.RoleBloodValue;
        if (bloodValue > 0)
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.BloodRate, tmphead, bloodValue);
    }

    /// <summary>
    /// 仇恨值显示
    /// </summary>
    /// <param name="args"></param>
    protected virtual void RoleDamageBack(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
        BattleRoleDef.HurtData hurtData = battleArgs.OtherArgs[2].T<BattleRoleDef.HurtData>();
        // Same layout as OnRoleBlood, but it shows DamageBackValue as a DamageBack tip when it is
        // above zero.
        int DamageValue = (int)hurtData.DamageBackValue;
        if (DamageValue > 0)
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.DamageBack, tmphead, DamageValue);
    }

    /// <summary>
    /// 外形代替
    /// </summary>
    /// <param name="args"></param>
    protected virtual void OnChangeRoleModel(object[] args)
    {
        // OtherArgs holds the old sid at index 0 and the new sid at index 1, and both are turned
        // into strings.
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        string _oldSid = battleArgs.OtherArgs[0].ToString();
        string _newSid = battleArgs.OtherArgs[1].ToString();
        // Loads the new sid's model at once and leaves the bullets of the old sid to
        // DelayDisposeBullet.
        ResetViewModel(Config.get<RoleConfig>(_newSid).modelResName);
        StartCoroutine(DelayDisposeBullet(0.2f, _oldSid));
    }

    /// <summary>
    /// 延迟移除子弹发射器
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="sid"></param>
    /// <returns></returns>
    private IEnumerator DelayDisposeBullet(float delay, string sid)
    {
        yield return new WaitForSeconds(delay);
        List<int> _keyList = new List<int>();
        /* 以为是getByValue找不到，其实是根本没找到，因为SummonedBattleRole经过pool中以后身份已经发生了改变，投射物的归属者的身上自然取不到，所以才有了orgRole */
        foreach (KeyValuePair<int, BattleBulletView> bullet in BattleBulletDic)
        {
            // Keys are gathered first and removed in a second loop, because changing a Dictionary
            // while it is being enumerated throws InvalidOperationException.
            if (bullet.Value.gameObject.name.Contains(sid)) _keyList.Add(bullet.Key);
        }
        for (int i = 0; i < _keyList.Count; i++)
        {
            int _key = _keyList[i];
            // Looks each key up again before removing it, since onDisposeBullet may already have
            // taken it out while this coroutine was waiting.
            if (BattleBulletDic.ContainsKey(_key))
            {
                if (BattleBulletDic[_key] != null) BattleBulletDic[_key].Dispose();
                BattleBulletDic.Remove(_key);
            }
        }
    }
    /// <summary>
    /// Here args[0] is the Bullet itself, not a BattleEventArgs.
    /// </summary>
    private void onAddBullet(object[] args)
    {
        Bullet battleBullet = (Bullet)args[0];
        BattleBulletView viewBullet = BattleBulletView.create(battleBullet);
        // Dictionary.Add throws if a view is already stored under the same hash code.
        BattleBulletDic.Add(battleBullet.GetHashCode(), viewBullet);
    }
    /// <summary>
    /// A null bullet or one with no view stored is ignored; a stored null view is removed without
    /// calling Dispose.
    /// </summary>
    private void onDisposeBullet(object[] args)
    {
        Bullet battleBullet = (Bullet)args[0];
        if (battleBullet == null) return;
        int hash = battleBullet.GetHashCode();
        if (BattleBulletDic.ContainsKey(hash))
        {
            if (BattleBulletDic[hash] != null)
                BattleBulletDic[hash].Dispose();
            BattleBulletDic.Remove(hash);
        }
    }

    /// <summary>
    /// Only non-empty entries of effectDuration start an effect, and every effect started for the
    /// same buff goes into one list keyed by that buff's hash code; a buff with no DB is ignored.
    /// </summary>
    protected virtual void onBuffAdd(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        Buff buff = battleArgs.OtherArgs[0] as Buff;
        if (buff.DB == null) return;
        for (int i = 0; i < buff.DB.effectDuration.Length; i++)
        {
            if (!buff.DB.effectDuration[i].IsNullOrEmpty())
            {
                int hashCode = buff.GetHashCode();
                if (!mBuffEffectDic.ContainsKey(hashCode))
                {
                    mBuffEffectDic.Add(hashCode, new List<GameObject>());
                }
                mBuffEffectDic[hashCode].Add(Effect.PlayEffect(buff.DB.effectDuration[i], false, false, buff));
            }
        }
    }

    /// <summary>
    /// Trigger effects are played once and are not stored, so nothing here needs to be destroyed
    /// later.
    /// </summary>
    protected virtual void onBuffTrigger(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        Buff buff = battleArgs.OtherArgs[0] as Buff;
        for (int i = 0; i < buff.DB.effectTrigger.Length; i++)
        {
            Effect.PlayEffect(buff.DB.effectTrigger[i]);
        }
    }

    /// <summary>
    /// The first non-empty duration entry destroys every stored object for the buff and removes its
    /// key, so later entries find nothing to do. A buff whose duration entries are all empty leaves
    /// the dictionary untouched.
    /// </summary>
    protected virtual void onBuffDispose(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        Buff buff = battleArgs.OtherArgs[0] as Buff;
        for (int i = 0; i < buff.DB.effectDuration.Length; i++)
        {
            if (!buff.DB.effectDuration[i].IsNullOrEmpty())
            {
                int hashCode = buff.GetHashCode();
                if (mBuffEffectDic.ContainsKey(hashCode))
                {
                    for (int j = 0; j < mBuffEffectDic[hashCode].Count; j++)
                    {
                        GameObject go = mBuffEffectDic[hashCode][j];
                        if (go != null) Destroy(go);
                    }
                    mBuffEffectDic.Remove(hashCode);
                }
            }
        }
        // The dispose effects play once per buff removal.
        Effect.PlayEffects(buff.DB.effectDispose);
    }

    protected virtual void onHitEnemy(object[] args)
    {

    }
    /// <summary>
    /// Outside League scenes every kill shows a fixed XP word tip of 100 at the killer's head.
    /// </summary>
    protected virtual void onKillTarget(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        BattleRole target = battleArgs.OtherArgs[0] as BattleRole;

        //  we do not need this tip
        if (battleArgs.Scene.SceneType != BattleDef.eBattleSceneType.League)
        {
            Vector3 tmphead = transform.position;
            tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
            tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.WordXp, tmphead, 100);
        }
    }


    /// <summary>
    /// A role that is casting a skill keeps its skill clip; otherwise the move speed in
    /// OtherArgs[0] picks the run clip using the same thresholds as Init.
    /// </summary>
    protected virtual void onMoveStart(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.Skill.CurrentData == null)
        {
            float forward = Utils.ObjToFloat(battleArgs.OtherArgs[0]);
            Play(forward > 1 ? "fastFrontRun": forward < 0 ? "fastBackRun" : "run");
        }
    }

    /// <summary>
    /// Returns to idle only when no skill is running and the role is alive.
    /// </summary>
    protected virtual void onMoveStop(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.Skill.CurrentData == null && !BattleRole.IsDeath)
        {
            Play("idle");
        }
    }

    /// <summary>
    /// Shows a Dodge tip with no number, unless the role is dead.
    /// </summary>
    protected virtual void onBeHitDodge(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.IsDeath) return;

        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
        GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.Dodge, tmphead);
    }

    /// <summary>
    /// A skill whose hurt type is Buff gives a BuffImmunity tip, and any other hurt type gives a
    /// plain Immunity tip.
    /// </summary>
    protected virtual void onBeHitImmunity(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.IsDeath) return;
        BattleSkillData skillData = battleArgs.OtherArgs[1] as BattleSkillData; 

        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
        GlobalEvent.dispatch(eEventName.NumberTipsShow, skillData.HurtType == eBattleSkillHurtType.Buff ?eNumberTipsShowType.BuffImmunity : eNumberTipsShowType.Immunity, tmphead);
    }

    /// <summary>
    /// OtherArgs[1] holds the attacking skill and OtherArgs[2] the hurt data. A living role may
    /// flinch, then shows a number tip, and then plays the skill's hit effect and sound.
    /// </summary>
    protected virtual void onBeHit(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.IsDeath) return;
        BattleSkillData skillData = battleArgs.OtherArgs[1] as BattleSkillData;

        //	hit back
        if (BattleRole.Data[BattleRoleDef.eRoleProp.HitblockTime] > 0 && skillData.HurtType != eBattleSkillHurtType.Heal && skillData.HurtType != eBattleSkillHurtType.DontShowNumber
             && skillData.DB.useType == eBattleSkillUseType.Attack && battleArgs.Role.IsIdle() && Anim.GetCurrentAnimatorStateInfo(0).IsName("idle")
             && !BattleUtils.HexState((uint)BattleRole.Data[BattleRoleDef.eRoleProp.State], 8u | (uint)skillData.HurtType, false))
        {
            // The hurt pose plays only when the role has hit-block time, the hit is a normal
            // attack that shows numbers, the role is idle with the idle clip on layer 0, and the
            // HexState check on the State property is false. The stored time starts the countdown
            // that Update uses to return the role to idle.
            mLastAtkHurtTime = (float)(BattleRole.Scene.Time + skillData.AdditionalValue[3]);
            Play("hurt");
        }

        //hurt widget
        BattleRoleDef.HurtData hurtData = battleArgs.OtherArgs[2] as BattleRoleDef.HurtData;
        // Super skill hits return here, so neither the number tip nor the hit effect and sound are
        // shown for them.
        if (skillData.DB.useType == eBattleSkillUseType.SuperSkill) return;//	不显示超杀伤害
        if (skillData.HurtType != eBattleSkillHurtType.DontShowNumber && hurtData.Value != 0)
        {
            Vector3 tmphead = transform.position;
            tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
            tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
            // The shown value adds the percentage part to the base value. For example, Value 200
            // with PercentValue 0.5 shows 300.
            double hurtValue = hurtData.Value * (1 + hurtData.PercentValue);
            
            eNumberTipsShowType num = hurtData.IsCrit ? eNumberTipsShowType.CrtHurt : eNumberTipsShowType.Hurt;

            // A healing skill overrides both Hurt and CrtHurt with a Heal tip.
            if (skillData.HurtType == eBattleSkillHurtType.Heal) num = eNumberTipsShowType.Heal;

            GlobalEvent.dispatch(eEventName.NumberTipsShow, num, tmphead, hurtValue);
            if (hurtData.IsBlock)
                GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.Block, tmphead);
            
        }
        if (skillData.DB.stopTargetSkill) Effect.ClearSound();

        BattleSkillEffectConfig effectConfig = Config.get<BattleSkillEffectConfig>(skillData.DB.id);
        if (effectConfig.skillHitEnemyEffect.Length > 0)
        {
            // The effect is picked by the skill's hit count and clamps to the last entry. With
            // three entries, HurtCount 0 gives index 0, HurtCount 1 gives index 1 (2 < 3), and
            // HurtCount 2 gives index 2, the last entry.
            string effect = skillData.HurtCount + 1 < effectConfig.skillHitEnemyEffect.Length ?
                        effectConfig.skillHitEnemyEffect[skillData.HurtCount] :
                        effectConfig.skillHitEnemyEffect[effectConfig.skillHitEnemyEffect.Length - 1];
            Effect.PlayEffect(effect);
        }
        if (effectConfig.skillHitEnemyAudio.Length > 0)
        {
            // The sound uses the same clamped index choice as the effect above.
            string audio = skillData.HurtCount + 1 < effectConfig.skillHitEnemyAudio.Length ?
                        effectConfig.skillHitEnemyAudio[skillData.HurtCount] :
                        effectConfig.skillHitEnemyAudio[effectConfig.skillHitEnemyAudio.Length - 1];
            Audio.PlaySound(audio);
        }
    }

    /// <summary>
    /// Follows the same steps as onBeHit without the hurt pose or the super skill early return, and
    /// always shows the value as a Heal tip.
    /// </summary>
    protected virtual void onBeHeal(object[] args)
    {
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        if (battleArgs.Role.IsDeath) return;

        BattleSkillData skillData = battleArgs.OtherArgs[1] as BattleSkillData;
        BattleRoleDef.HurtData hurtData = battleArgs.OtherArgs[2] as BattleRoleDef.HurtData;

        if (skillData.HurtType != eBattleSkillHurtType.DontShowNumber && hurtData.Value != 0)
        {
            Vector3 tmphead = transform.position;
            tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
            tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);
            double hurtValue = hurtData.Value * (1 + hurtData.PercentValue);
            GlobalEvent.dispatch(eEventName.NumberTipsShow, eNumberTipsShowType.Heal, tmphead, hurtValue);

        }
        if (skillData.DB.stopTargetSkill) Effect.ClearSound();

        BattleSkillEffectConfig effectConfig = Config.get<BattleSkillEffectConfig>(skillData.DB.id);
        if (effectConfig.skillHitEnemyEffect.Length > 0)
        {
            string effect = skillData.HurtCount + 1 < effectConfig.skillHitEnemyEffect.Length ?
                        effectConfig.skillHitEnemyEffect[skillData.HurtCount] :
                        effectConfig.skillHitEnemyEffect[effectConfig.skillHitEnemyEffect.Length - 1];
            Effect.PlayEffect(effect);
        }
        if (effectConfig.skillHitEnemyAudio.Length > 0)
        {
            string audio = "";
            audio = skillData.HurtCount + 1 < effectConfig.skillHitEnemyAudio.Length ?
                        effectConfig.skillHitEnemyAudio[skillData.HurtCount] :
                        effectConfig.skillHitEnemyAudio[effectConfig.skillHitEnemyAudio.Length - 1];
           
            Audio.PlaySound(audio);
        }
    }
    /// <summary>
    /// 显示超级技能造成的属性影响
    /// </summary>
    /// <param name="args"></param>
    protected virtual void OnShowSuperSkillPropChange(params object[] args)
    {
       
        if (null == BattleRole) return;
        if (BattleRole.IsDispose || BattleRole.IsDeath) return;

        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        long HurtValue = (long)battleArgs.OtherArgs[0];           // 伤害值  

        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);

        // No tips are shown while the scene frame is 3 or lower; the current HP branch of
        // onPropChange uses the same check.
        if (BattleRole.Scene.Frame > 3)
        {
            GlobalEvent.dispatch(eEventName.NumberTipsShow, 
                eNumberTipsShowType.ShowSuperSkillPropChange, tmphead, 
                HurtValue);
        }
    }

    /// <summary>
    /// OtherArgs holds the property, its value before the change, the source object and the change
    /// type. Only changes made by a buff with a change type other than Change can show a tip.
    /// </summary>
    protected virtual void onPropChange(object[] args)
    {
        if (null == BattleRole) return;
        if (BattleRole.IsDispose || BattleRole.IsDeath) return;
        BattleEventArgs battleArgs = args[0] as BattleEventArgs;
        BattleRoleDef.eRoleProp prop = (BattleRoleDef.eRoleProp)battleArgs.OtherArgs[0];           // 属性
        long value = (long)battleArgs.OtherArgs[1];                   // 变动之前的值
        long propVaule = battleArgs.Role.Data[prop];                                 // 实际的值

        IBattleRoleDataSetProp target = (IBattleRoleDataSetProp)battleArgs.OtherArgs[2];          // 分为BattleRole  porp  ,   buff   pop
        BattleRoleDef.ePropChangeType setType = (BattleRoleDef.ePropChangeType)battleArgs.OtherArgs[3];
        //	{ Set = 0, Change, Add }

        if (!(target is Buff) || setType == BattleRoleDef.ePropChangeType.Change) return;                          // 如果是buff 发生变化进行播放调整
        Buff buff = target as Buff;
        // Buffs for which the HexState check on their flag against DontShowTipUint is true show no
        // number.
        if (BattleUtils.HexState(buff.DB.flag, DontShowTipUint)) return;			// 不飘字
        
        Vector3 tmphead = transform.position;
        tmphead.x += (float)(BattleRole.Data.DB.PointOffsetHead[0]);
        tmphead.y += (float)(BattleRole.Data.DB.PointOffsetHead[1]);

        switch (prop)
        {
            case BattleRoleDef.eRoleProp.CurrentHp:
                if (BattleRole.Scene.Frame > 3)
                {
                    // A lower HP gives a Hurt tip with the drop, and anything else gives a Heal
                    // tip with the rise, which is zero when nothing changed. For example, 1000
                    // before and 850 after shows Hurt 150.
                    if (value > propVaule)
                        GlobalEvent.dispatch(eEventName.NumberTipsShow, 
                            eNumberTipsShowType.Hurt,
                            tmphead,   value - propVaule);
                    else GlobalEvent.dispatch(eEventName.NumberTipsShow, 
                        eNumberTipsShowType.Heal, 
                        tmphead, 
                        propVaule - value);

                }
                break;
            case BattleRoleDef.eRoleProp.CurrentXp:
                // XP shows the signed difference, so a loss appears as a negative number in the
                // WordXp tip.
                if (value != propVaule)
                    GlobalEvent.dispatch(eEventName.NumberTipsShow, 
                        eNumberTipsShowType.WordXp,
                        tmphead, 
                        propVaule - value);
                break;
            case BattleRoleDef.eRoleProp.SpeedValue:
                break;
        }
    }

    protected virtual void onBeHitRecoverying(object[] args)
    {
        if (!BattleRole.IsDeath) Play("hurt");
    }

    /// <summary>
    /// Returns to idle only when the role is alive, its AI pause count is zero or below, it is not
    /// dropping, and it is not moving.
    /// </summary>
    protected virtual void onBeHitRecover(object[] args)
    {
        if (!BattleRole.IsDeath && BattleRole.AI.PauseAICount <= 0 && !BattleRole.IsDrop && BattleRole.MoveForward == 0f)
        {
            Play("idle");
        }
    }

    protected virtual void onJumpStart(object[] args)
    {
        if (!BattleRole.IsDeath && BattleRole.Skill.CurrentData == null)
            Play("jump");
    }

    protected virtual void onDropStart(object[] args)
    {
        if (!BattleRole.IsDeath) Play("drop");// 暂时按击飞来处理;
    }

    /// <summary>
    /// On landing, a moving role goes back to the run clip chosen by speed with the usual
    /// thresholds, and a role standing still goes to idle.
    /// </summary>
    protected virtual void onDropStop(object[] args)
    {
        if (!BattleRole.IsDeath)
        {
            if (BattleRole.MoveForward != 0f)
            {
                Play(BattleRole.MoveForward > 1 ? "fastFrontRun" : BattleRole.MoveForward < 0 ? "fastBackRun" : "run");
            }
            else
            {
                Play("idle");
            }
        }
    }

    /// <summary>
    /// Summoned roles also play their death effect from the summon config. The title is removed
    /// here, and onRelive creates it again.
    /// </summary>
    protected virtual void onDeath(object[] args)
    {
        if (BattleRole is BattleSummonedRole)
        {
            Effect.PlayEffects(((BattleSummonedRole)BattleRole).DB.effectDeath);
        }
        Effect.ClearSound();
        Play("death");
        Facade.getModule<RoleTitleController>().Remove(this);
        // The death effect and sounds come from the action effect config for the role's DB id, and
        // they are skipped when no config exists.
        BattleRoleActionEffectConfig roleActionConfig = Config.get<BattleRoleActionEffectConfig>(BattleRole.Data.DB.id);
        if (roleActionConfig != null)
        {
            Effect.PlayEffects(roleActionConfig.deadEffect);
            for (int i = 0; i < roleActionConfig.deadAudio.Length; i++)
            {
                Audio.PlaySound(roleActionConfig.deadAudio[i]);
            }
        }
    }

    /// <summary>
    /// Handles apparent death exactly as onDeath does, from the summon death effect through the
    /// config's death effect and sounds.
    /// </summary>
    protected virtual void onApparentDeath(object[] args)
    {
        if (BattleRole is BattleSummonedRole)
        {
            Effect.PlayEffects(((BattleSummonedRole)BattleRole).DB.effectDeath);
        }
        Effect.ClearSound();
        Play("death");
        Facade.getModule<RoleTitleController>().Remove(this);
        BattleRoleActionEffectConfig roleActionConfig = Config.get<BattleRoleActionEffectConfig>(BattleRole.Data.DB.id);
        if (roleActionConfig != null)
        {
            Effect.PlayEffects(roleActionConfig.deadEffect);
            for (int i = 0; i < roleActionConfig.deadAudio.Length; i++)
            {
                Audio.PlaySound(roleActionConfig.deadAudio[i]);
            }
        }
    }

    /// <summary>
    /// Called from Update while mCurrentZ differs from Depth, and moves the view's z towards Depth
    /// over several frames.
    /// </summary>
    protected virtual void onDepthChange()
    {
        if (mCurrentZ == 0)
        {
            mCurrentZ = Depth;
        }
        else
        {
            // A dead role, or one with a skill ready, keeps its current z until the next frame.
            if (BattleRole.IsDeath || BattleRole.Skill.CurrentReadySkillData != null) return;
            // The first call of a transition notes its start time and plays run, so the role looks
            // as if it walks to its new depth.
            if (mChangeZStartTime == 0)
            {
                mChangeZStartTime = Time.time;
                Play("run");
            }
            else if (mCurrentZ - Depth < 0.1f || Time.time - mChangeZStartTime > 0.8f)
            {
                // The transition ends when mCurrentZ minus Depth drops under 0.1 or more than 0.8
                // has passed since it began; z then snaps to Depth and a role standing still goes
                // back to idle.
                mChangeZStartTime = 0f;
                mCurrentZ = Depth;
                if (BattleRole.MoveForward == 0) Play("idle");
            }
            else mCurrentZ += (Depth - mCurrentZ) * Time.deltaTime * 15;
        }
    }

    protected override void Update()
    {
        // Nothing runs, base.Update included, until Init has bound a role, and nothing runs again
        // after Dispose clears it.
        if (BattleRole == null) return;
        base.Update();

        // HitblockTime is scaled by 0.0001 to compare with scene time. For example, 5000 means the
        // hurt pose ends 0.5 after the time stored in onBeHit; the stored time is then reset to -1
        // so this runs once per hit.
        if (!m_isUsingSkill && mLastAtkHurtTime > 0f && BattleRole.Scene.Time - mLastAtkHurtTime >= BattleRole.Data[BattleRoleDef.eRoleProp.HitblockTime] * 0.0001f)
        {
            mLastAtkHurtTime = -1f;
            if (Anim.GetCurrentAnimatorStateInfo(0).IsName("hurt") && !BattleRole.IsDeath && BattleRole.MoveForward == 0f)
            {
                Play("idle");
            }
        }

        if (IsAutoUpdatePos)
        {
            transform.localScale = new Vector3(BattleRole.DirForward ? Scale : -Scale, Scale, Scale);
            // Recomputed every frame from the logic position, and z comes from the eased mCurrentZ
            // rather than straight from Depth.
            transform.position = new Vector3(BattleRole.Pos.x- ViewPosOffset, BattleRole.Pos.y, mCurrentZ);
            if (mCurrentZ != Depth) onDepthChange();
        }

        #region 在Unity中便于查看数据

        // These fields only copy values from the logic role so they can be seen in the Unity
        // inspector.
        AIPause = BattleRole.AI.PauseAICount;
        CurrentCamp = BattleRole.CurrentCamp;
        IsInFloor = BattleRole.IsInFloor;

        #endregion
    }

    /// <summary>
    /// Does nothing before the model has loaded or once the role is dead.
    /// </summary>
    public virtual void Play(string actionName)
    {
        if (Anim == null || BattleRole.IsDeath) return;
        // Logs the clip name when LogShowAnimName is "*" or is contained in the object's name; an
        // empty value turns logging off.
        if (!LogShowAnimName.IsNullOrEmpty() && (LogShowAnimName == "*" || name.Contains(LogShowAnimName))) Log.l(name, actionName);
        // Restarts the named state on layer 0 from normalized time 0, so playing the clip that is
        // already running replays it from the start.
        Anim.Play(actionName, 0, 0);
    }

    /// <summary>
    /// The scene event is removed only while the scene still exists; the title is removed and the
    /// role and Animator are dropped before the effects are cleared.
    /// </summary>
    public override void Dispose()
    {
        if (BattleRole != null && BattleRole.Scene != null && !BattleRole.Scene.IsDispose)
            BattleRole.Scene.RemoveEvent(BattleDef.eEvent.BattleRoleCombatPower, onTeamEnd);
        Facade.getModule<RoleTitleController>().Remove(this);
        Anim = null;
        BattleRole = null;
        Effect.ClearEffect();
        base.Dispose();
    }

    protected override void OnDestroy()
    {
        // Repeats the unsubscribe and title removal from Dispose and clears the coroutine lists;
        // Unity stops the coroutines of a MonoBehaviour when its object is destroyed.
        if (BattleRole != null && BattleRole.Scene != null && !BattleRole.Scene.IsDispose)
        {
            BattleRole.Scene.RemoveEvent(BattleDef.eEvent.BattleRoleCombatPower, onTeamEnd);
        }
        Facade.getModule<RoleTitleController>().Remove(this);
        mAudioPlay.Clear();
        mEffectPlay.Clear();

        base.OnDestroy();
    }

    /// <summary>
    /// Ties a coroutine to the skill id it was started for, which is the key onSkillStop matches
    /// on.
    /// </summary>
    public struct PlayEffectInfo
    {
        public Coroutine coroutine;
        public string id;
    }

    /// <summary>
    /// Names the new object "Sid | Uid". The view component type comes from the role config's
    /// ViewScript through Type.GetType, so subclasses of this view can be chosen per role.
    /// </summary>
    public static BattleRoleView create(BattleRole battleRole, float depth = 0f)
    {
        BattleRoleView tmpViewRole = (BattleRoleView)BattleSceneManager.inst.AddSceneObject(new GameObject(battleRole.Data.Sid + " | " + battleRole.Data.Uid), Type.GetType(battleRole.Data.DB.ViewScript), false);
        // Depth must be set before Init, which uses it for the starting z of the transform.
        tmpViewRole.Depth = depth;
        tmpViewRole.Init(battleRole);
        return tmpViewRole;
    }
}
