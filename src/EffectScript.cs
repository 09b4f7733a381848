/*
 * Base component for skill effect objects. It times its own life and destroys itself, reads
 * per-effect settings from the InspectorEffect dictionary, pauses and resumes child animation, and
 * moves whole camps of fighters to a point and back. Owners call Init with the settings and the
 * caster's view. Start then stamps the start time, and Update counts toward
 * EffectArgs.DestroyTime, pushing the deadline back while a super-skill scene is shown. Subclasses
 * override Init, Update and OnDestroy and call the base versions. MovePosToPoint and
 * RecoverPosPoint share mMoveToPointList, which Init creates, so Init must run before either.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 技能特效基类
/// 
/// * 挂在技能特效prefab最上层，子对象为模型和粒子等
/// </summary>
public class EffectScript : MonoBehaviour
{
    /// <summary>
    /// 技能逻辑参数
    /// </summary>
    public object LogicArgs;
    /// <summary>
    /// 技能美术参数
    /// </summary>
    public InspectorEffect EffectArgs;
    /// <summary>
    /// RoleView
    /// </summary>
    public BattleRoleView RoleView;
    /// <summary>
    /// 创建时的时间参数
    /// </summary>
    public float StartTime;

    /// <summary>
    /// Snapshots of fighters moved by the recording MovePosToPoint overload, undone last-first by
    /// RecoverPosPoint; null until Init runs.
    /// </summary>
    protected List<MoveToPointInfo> mMoveToPointList;

    // Awake
    protected virtual void Awake() { }
    // Start
    protected virtual void Start()
    {
        // Lifetime is measured from here, not from Init, so the destroy countdown starts when
        // Unity calls Start.
        StartTime = Time.time;
        SetEffectCameraCullingMask();
    }

    /// <summary>
    /// 子类可能不需要设置，如果开关需要动态转换，直接使用时调用方法
    /// </summary>
    private void SetEffectCameraCullingMask()
    {
        // Passing true includes cameras on inactive children, so cameras switched on later already
        // carry the mask.
        Camera[] childrenTrans = transform.GetComponentsInChildren<Camera>(true);
        for(int i = 0;i< childrenTrans.Length; ++i)
        {
            if (childrenTrans[i].tag.Equals("EffectCamera")
                || childrenTrans[i].tag.Equals("MainCamera"))
            {
                // Limits each such camera to the Default, role and superSkillEffect layers; the
                // enum's GetHashCode yields its underlying layer index, which is shifted into a
                // bit.
                childrenTrans[i].cullingMask = (1 << Def.LAYER.Default.GetHashCode() | 1 << Def.LAYER.role.GetHashCode() | 1 << Def.LAYER.superSkillEffect.GetHashCode());
            }
        }
    }

    // Update
    protected virtual void Update()
    {
        // An effect never outlives its role: once the role's BattleRole is disposed, the effect
        // object is destroyed.
        if (null != RoleView && null != RoleView.BattleRole && RoleView.BattleRole.IsDispose)
        {
            GameObject.Destroy(gameObject);
        }
        // While a super-skill scene exists, an effect whose first child is not on the
        // superSkillEffect layer has its deadline pushed back by each frame's delta, so it waits
        // out the super skill. This needs at least one child transform.
        if (null != EffectArgs && EffectArgs.DestroyTime > 0 && null != BattleSceneManager.inst.Scene && null != BattleSceneManager.inst.Scene.SuperSkillScene)
        {
            GameObject childTrans = transform.GetChild(0).gameObject;
            if(childTrans.gameObject.layer != Def.LAYER.superSkillEffect.GetHashCode())
            {
                m_modifyDestroyTime += Time.deltaTime;
            }
        }
        // Zero or negative DestroyTime turns timed destruction off. Example: DestroyTime 2 with
        // 0.5 s spent waiting on a super skill gives destruction 2.5 s after Start.
        if (null != EffectArgs && EffectArgs.DestroyTime > 0 && Time.time - StartTime >= m_delayDestroyTime + m_modifyDestroyTime)
        {
            GameObject.Destroy(gameObject);
        }
    }

    // OnDestroy
    protected virtual void OnDestroy()
    {
        if (null != RoleView && null != RoleView.Effect)
        {
            // Unregisters from the role's effect list, so scans of that list, such as those in
            // IceSkillEffect and RockBuffEffect, no longer see this effect.
            RoleView.Effect.EffectList.Remove(this);
        }
    }

    /// <summary>
    /// Configured lifetime in seconds, copied from EffectArgs.DestroyTime in Init.
    /// </summary>
    private float m_delayDestroyTime = 0f;
    /// <summary>
    /// Seconds added to the lifetime while a super-skill scene is shown; it only grows.
    /// </summary>
    private float m_modifyDestroyTime = 0f;

    /// <summary>
    /// 获取
    /// </summary>
    /// <returns></returns>
    public virtual string GetScriptTips()
    {
        var str = "";
        // GetFields with no flags returns the public fields of the concrete subclass, so each
        // public field there prefixed T_ becomes one line of the result.
        FieldInfo[] testMemsA = this.GetType().GetFields();
        for (int i = 0; i < testMemsA.Length; i++)
        {
            // Example: a public float named T_speed yields "Single : speed"; names of two
            // characters or fewer are skipped.
            if (testMemsA[i].Name.Length > 2 && testMemsA[i].Name.Substring(0, 2) == "T_") //type tips
                str += testMemsA[i].FieldType.Name + " : " + testMemsA[i].Name.Substring(2) + "\n";
        }
        return str;
    }

    /// <summary>
    /// 初始化参数
    /// </summary>
    /// <param name="args"></param>
    /// <param name="roleView"></param>
    public virtual void Init(InspectorEffect args, BattleRoleView roleView)
    {
        RoleView = roleView;
        EffectArgs = args;
        // Precondition: args must not be null, since DestroyTime is read straight away.
        m_delayDestroyTime = EffectArgs.DestroyTime;
        // A fresh list on each Init, so snapshots from an earlier Init on the same object are
        // dropped without being restored.
        mMoveToPointList = new List<MoveToPointInfo>();
    }

    /// <summary>
    /// 读取值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public virtual InspectorDictionaryEx.DicValue DicGet(string key)
    {
        // A missing key is logged with the effect, role and object for context, and null is still
        // returned, so callers that dereference the result need the key to be present.
        var result = EffectArgs.DicGet(key);
        if (null == result)
        {
            Log.error("EffectScript(" + this + ") Error", RoleView, gameObject, "Dictionary need key \"" + key + "\"");
        }
        return result;
    }

    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref float v)
    {
        // Each TryDicGet leaves v untouched when the key is absent, so the caller's starting value
        // acts as the default.
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Str.ToFloat();
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref int v)
    {
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Str.ToInt();
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref bool v)
    {
        // Only the exact string "1" reads as true; anything else, including "true", gives false.
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Str == "1";
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref string v)
    {
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Str;
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref Transform v)
    {
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Transf;
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref Vector2 v)
    {
        // The Vector2 and Vector3 overloads both read the same Vector entry.
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Vector;
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref Vector3 v)
    {
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Vector;
    }
    /// <summary>
    /// 尝试读取值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="v"></param>
    /// <returns></returns>
    public virtual void TryDicGet(string key, ref GameObject v)
    {
        // Unlike the Transform overload, this dereferences Transf, so a present key must have a
        // transform set.
        if (EffectArgs.InspectorDic.ContainsKey(key)) v = EffectArgs.InspectorDic[key].Transf.gameObject;
    }

    public virtual void SetPause(bool v)
    {
        // Unity's null check makes this return early once the component or object has been
        // destroyed.
        if (this == null || gameObject == null) return;
        // GetComponentsInChildren without an argument finds only active components, so inactive
        // children keep their state.
        var anim = GetComponentsInChildren<Animator>();
        for (var i = 0; i < anim.Length; ++i)
        {
            // Resuming sets speed to 1, not to any speed the animator had before pausing.
            anim[i].speed = v ? 0 : 1;
        }
        var particle = GetComponentsInChildren<ParticleSystem>();
        for (var i = 0; i < particle.Length; ++i)
        {
            if (v) particle[i].Pause();
            else particle[i].Play();
        }
        var trail = GetComponentsInChildren<PigeonCoopToolkit.Effects.Trails.Trail>();
        for (var i = 0; i < trail.Length; ++i)
        {
            // Trails from the PigeonCoopToolkit package are paused through their own IsPause flag.
            trail[i].IsPause = v;
        }
    }

    /// <summary>
    /// 矫正位置
    /// </summary>
    public virtual void MovePosToPoint(int camp, Transform pointTransf)
    {
        // The float.MinValue x component marks that no offset has been taken yet. The first
        // fighter visited in the camp's dictionary becomes the anchor and is placed exactly on the
        // point.
        var offsetV = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (BattleRoleView tmpRoleView in GameUtils.GetCurrentRolesDic()[camp].Values)
        {
            if (offsetV.x == float.MinValue)
            {
                // The same offset is then added to every later fighter. This shifts the whole camp
                // by the first fighter's displacement, which is this offset.
                offsetV = pointTransf.position - tmpRoleView.Transf.position;
                tmpRoleView.Transf.position = pointTransf.position;
            }
            else
            {
                tmpRoleView.Transf.position += offsetV;
            }
            // This overload records no snapshot, so RecoverPosPoint will not switch auto position
            // updates back on for these fighters.
            tmpRoleView.IsAutoUpdatePos = false;
        }
    }

    /// <summary>
    /// 矫正位置
    /// </summary>
    public virtual void MovePosToPoint(int camp, Transform pointTransf, Vector3 randomMin, Vector3 randomMax, bool modifyParent)
    {
        // The camp argument is relative to the caster. When the caster is in camp 1 the index is
        // flipped, e.g. 1 becomes 0, and any value other than 1 becomes 1.
        if (RoleView.BattleRole.CurrentCamp == 1) camp = camp == 1 ? 0 : 1;
        foreach (BattleRoleView tmpRoleView in GameUtils.GetCurrentRolesDic()[camp].Values)
        {
            // The snapshot is taken before any change. Parent is stored only when reparenting,
            // which tells RecoverPosPoint whether to reparent back.
            mMoveToPointList.Add(new MoveToPointInfo() { LastPos = tmpRoleView.Transf.position, LastRot = tmpRoleView.Transf.localEulerAngles, Parent = modifyParent ? tmpRoleView.Transf.parent : null, RoleView = tmpRoleView });
            if (modifyParent) tmpRoleView.Transf.SetParent(pointTransf);
                // Each fighter gets its own random offset per axis around the point's world
                // position. It is applied after reparenting, so the world position is what lands
                // near the point.
                tmpRoleView.Transf.position = pointTransf.position + new Vector3(UnityEngine.Random.Range(randomMin.x, randomMax.x),
                    UnityEngine.Random.Range(randomMin.y, randomMax.y), UnityEngine.Random.Range(randomMin.z, randomMax.z));
            tmpRoleView.IsAutoUpdatePos = false;
        }
    }
    /// <summary>
    /// 矫正位置
    /// </summary>
    public virtual void MovePosToPoint(int camp, Transform pointTransf, float randomMin, float randomMax, bool modifyParent)
    {
        // Scalar bounds give jitter only along x; y and z stay on the point.
        MovePosToPoint(camp, pointTransf, new Vector3(randomMin,0,0), new Vector3(randomMax, 0, 0),modifyParent);
    }
    /// <summary>
    /// 还原位置
    /// </summary>
    public virtual void RecoverPosPoint()
    {
        // Entries are undone last-first, so a fighter moved twice ends with its earliest parent
        // and rotation. The 9999 cap bounds the loop, and the final Clear empties anything left
        // over.
        for (var limitLoopCounter = 0; limitLoopCounter < 9999 && mMoveToPointList.Count > 0; ++limitLoopCounter)
        {
            var indexCount = mMoveToPointList.Count - 1;
            if (mMoveToPointList[indexCount].RoleView != null)
            {
                if (mMoveToPointList[indexCount].Parent != null)
                {
                    Utils.setParent(mMoveToPointList[indexCount].RoleView.Transf, mMoveToPointList[indexCount].Parent);
                }
                // Rotation is put back and auto position updates are switched on again for the
                // fighter.
                mMoveToPointList[indexCount].RoleView.Transf.localEulerAngles = mMoveToPointList[indexCount].LastRot;
                mMoveToPointList[indexCount].RoleView.IsAutoUpdatePos = true;
            }
            mMoveToPointList.RemoveAt(indexCount);
        }
        mMoveToPointList.Clear();
    }

    /// <summary>
    /// 还原位置时的信息
    /// </summary>
    public struct MoveToPointInfo
    {
        /// <summary>
        /// Fighter view the snapshot belongs to; an entry whose view is null is skipped but still
        /// removed.
        /// </summary>
        public BattleRoleView RoleView;
        public Transform Parent;
        public Vector3 LastPos;
        public Vector3 LastRot;
    }
}
