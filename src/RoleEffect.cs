/*
 * Handles the events that a role's animations send. TriggerAction parses a command string and
 * calls the matching public method by reflection, which then spawns effects, plays sounds, shakes
 * the camera, changes animation speed or hides and shows roles. Effects load asynchronously into
 * an empty container, which is parented either to the role or to one shared root, and they are
 * tracked in three lists: all effects, skill effects and special-skill effects. Init must run
 * first, because it creates the lists and subscribes to the role's skill events. Those handlers
 * destroy or drop the tracked effects and reset the animation speed.
 */
using BattleSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Lorbebex;
using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// 挂载在角色模型上，用来播放动作事件的脚本
/// </summary>
public class RoleEffect : MonoBehaviour
{
    private const string EFFECT_ROOT_NAME = "EffectManager";
    /// <summary>
    /// Shared by every instance. It is created on the first PlayEffect and becomes the parent of
    /// effects that are not bound to their role.
    /// </summary>
    public static Transform effectRoot;
    ///角色
    [HideInInspector]
    public BattleRoleView RoleView;
    //声音管理
    [HideInInspector]
    public List<GameObject> SoundList;
    //特效管理
    [HideInInspector]
    public List<EffectScript> EffectList;
    //角色技能动画特效
    public List<EffectScript> mSkillEffectList;
    /// <summary>
    /// Holds effects played with isOtherSkill. They are destroyed when either special-skill end
    /// event fires, and TimeScale and AniamtionTimeScale change their speed.
    /// </summary>
    public List<EffectScript> m_SpecialSkillEffects;
    /// <summary>
    /// When false, TriggerAction ignores every animation event.
    /// </summary>
    public bool IsCanTriggerAction = true;
    /// <summary>
    /// 初始化，创建类型时
    /// </summary>
    public RoleEffect Init(BattleRoleView roleView)
    {
        // The lists are created here and not in their declarations, so Init must run before any
        // effect, sound or event handler uses them. It returns this for chaining.
        SoundList = new List<GameObject>();
        EffectList = new List<EffectScript>();
        mSkillEffectList = new List<EffectScript>();
        m_SpecialSkillEffects = new List<EffectScript>();
        this.RoleView = roleView;
        RoleView.BattleRole.AddEvent(BattleDef.eEvent.SkillActionEnd, this.onSkillActionEnd, false);
        RoleView.BattleRole.AddEvent(BattleDef.eEvent.SkillStop, this.onSkillStop, false);
        // Both special-skill end events are routed to the same handler.
        RoleView.BattleRole.AddEvent(BattleDef.eEvent.PlayOtherSkillEnd, this.OnSpecialSkillEnd, false);
        roleView.BattleRole.AddEvent(BattleDef.eEvent.OnOtherSkillEnd, this.OnSpecialSkillEnd, false);
        return this;
    }

    //特殊技能结束，销毁所有特殊技能特效
    private void OnSpecialSkillEnd(params object[] args)
    {
        // Entries already destroyed elsewhere compare equal to null under Unity's rules and are
        // skipped.
        for(int i = 0; i < m_SpecialSkillEffects.Count; i++)
        {
            if (null != m_SpecialSkillEffects[i])
            {
                Destroy(m_SpecialSkillEffects[i].gameObject);
            }
        }
        m_SpecialSkillEffects.Clear();
    }

    //技能中断特效切换
    private void onSkillStop(object[] args)
    {
        if(this.RoleView == null)
            return;
        // Effects of a skill whose use type is OtherAttackEffectSkill survive a stop. They stay in
        // the list until a later stop or action end.
        if (RoleView.BattleRole.Skill.CurrentData != null && RoleView.BattleRole.Skill.CurrentData.DB.useType == eBattleSkillUseType.OtherAttackEffectSkill)
            return;
        //技能释放停止时，销毁所有的技能特效
        for (int i = 0; i < mSkillEffectList.Count; i++)
        {
            if (mSkillEffectList[i] != null)
                Destroy(mSkillEffectList[i].gameObject);
        }
        mSkillEffectList.Clear();
    }
    //结束时清除所有特效
    private void onSkillActionEnd(params object[] args)
    {
        // Unlike onSkillStop, this only forgets the skill effects and does not destroy them, so
        // they remain in EffectList.
        mSkillEffectList.Clear();

        // Undoes any speed that TimeScale or AniamtionTimeScale set during the skill.
        RoleView.Anim.speed = 1;
    }

    /// <summary>
    /// 动画事件，在动画上添加的触发点脚本消息统一通过这个方法传入。
    /// 每个角色的模型对象上都挂上该脚本
    /// </summary>
    /// <param name="args">触发点参数（包括函数名和参数，txt在表达式编辑器中编辑）</param>
    public void TriggerAction(String args)
    {
        if (!IsCanTriggerAction)
            return;
        // Events are dropped when there is no battle scene, or once GameOverCamp is 0 or more.
        if (BattleSceneManager.inst.Scene == null || BattleSceneManager.inst.GameOverCamp >= 0)
            return;
        Type type = this.GetType();
        // Commands are separated by '&', and each one is a method name and a single argument
        // separated by a backtick. For example, "PlaySound`a&TimeScale`0.5" calls PlaySound("a")
        // and then TimeScale("0.5").
        string[] arr = args.Split('&');
        for (int i = 0; i < arr.Length; i++)
        {
            string[] funArr = arr[i].Split('`');
            // GetMethod with only a name looks up public methods, so any public method of this
            // class that takes one string can be named. Unknown names are logged and skipped.
            MethodInfo fun = type.GetMethod(funArr[0]);
            if (fun == null)
            {
                Log.warning("TriggerAction Error", args, funArr[0]);
                continue;
            }
            else
            {
                try
                {
                    // A command with no backtick makes funArr[1] throw inside this try. It is
                    // logged like a failing call, and the later commands still run.
                    fun.Invoke(this, new string[] { funArr[1] });
                }
                catch (Exception e)
                {
                    Log.error(e, arr[i]);
                }
            }
        }
    }

    //播放多个特效
    public void PlayEffects(string[] effectPaths, bool isSkillEffect = false, bool isOtherSkill = false,object args = null)
    {
        // Each path goes through PlayEffect with the same flags and args. The created containers
        // are not returned to the caller.
        for (int i = 0; i < effectPaths.Length; i++)
        {
            PlayEffect(effectPaths[i], isSkillEffect, isOtherSkill, args);
        }
    }

	/// <summary>
    /// 创建Assetbundle中的特效模型，并根据在预先设置的位置摆放并保存信息到EffectList
    /// </summary>
    /// <param name="effectPath">特效路径(Effect/XXXX/EffectName+Key)</param>
    /// <param name="isSkillEffect">是否为技能特效</param>
    /// <param name="isOtherSkill">是否为特殊技能特效</param>
    /// <param name="args">传给特效脚本的逻辑参数</param>
    /// 返回创建完成的GameObject
    public GameObject PlayEffect(string effectPath, bool isSkillEffect = false, bool isOtherSkill = false,object args = null)
    {
        // Returns null and creates nothing for an empty path or for a role view without a battle
        // role.
        if (String.IsNullOrEmpty(effectPath) || RoleView == null || RoleView.BattleRole == null)
            return null;

        if (BattleSceneManager.inst.IsIgnoreEffect)
        {
            // Config entries are keyed "1" up to the count. When the scene ignores effects, a path
            // equal to any entry's effect is skipped.
            for (int i = 1; i <= GameConfig.getCount<IgnoreBattleEffectConfig>(); ++i)
            {
                IgnoreBattleEffectConfig ignoreConfig = GameConfig.get<IgnoreBattleEffectConfig>(i.ToString());
                if (ignoreConfig.effect.Equals(effectPath))
                {
                    return null;
                }
            }
        }

        // In "Name+Key", Name chooses the asset through Paths.getEffectPath and Key chooses the
        // Transform inside its link tool.
        string[] effectName = effectPath.Split('+');
        // The path must be "Name+Key". A wrong format is logged and nothing is played.
        if (effectName.Length != 2)
        {
            Log.error("effect path format error", effectPath);
            return null;
        }

        // Created lazily and shared. If it has been destroyed, Unity's null check makes the next
        // call create a new one.
        if (effectRoot == null)
        {
            effectRoot = new GameObject(EFFECT_ROOT_NAME).transform;
        }

		//创建一个空的对象用以保存EffectContainer信息
        GameObject effectContainer = new GameObject(effectPath);

        // With this debug flag set, the empty container is still returned, so callers get an
        // object but no effect is loaded.
        if (TestDebugView.isHideBattleEffect)
        {
            return effectContainer;
        }

        // Starts at the role's position. onEffectLoadComplete may later reparent it and add the
        // offset.
        effectContainer.transform.position = RoleView.transform.position;

        string mEffectPath = Paths.getEffectPath(effectName[0]);
        // The load finishes through this callback, possibly after PlayEffect has returned, so the
        // returned container can stay empty for a while.
        SceneCacheObject.get(mEffectPath, delegate(InspectorEffectLinkTool link)
        {
            // The container may be destroyed before the load ends. Unity's null check then skips
            // all setup.
            if (null != effectContainer)
            {
                // 创建的特效在场景切换时由AssetsCachePool统一删除
                CacheInfoData cacheInfoData = AssetsCachePool.GetFromCache(mEffectPath);
                // Registering the container with the cache entry lets AssetsCachePool remove it
                // together with the asset.
                if (cacheInfoData != null)
                    cacheInfoData.GameObjRefList.Add(effectContainer);

                onEffectLoadComplete(effectContainer.transform, link, isSkillEffect, isOtherSkill, effectName[1], args);
            }
        });
        return effectContainer;
    }

	///<summary>
    ///链接工具包完毕以后，通过取出key值对应的Transform，挂载EffectScript，并放入EffectList中。
    ///</summary>
    private void onEffectLoadComplete(Transform effectContainer, InspectorEffectLinkTool link, bool isSkillEffect,bool isOtherSkill, string key,object args)
    {
        if (link == null)
            return;
        if (null == RoleView || RoleView.BattleRole == null)
        {
            return;
        }
        // Looks up the key for the role's current facing first and then for the opposite facing,
        // so an effect defined for only one side still plays.
        InspectorDictionaryEx.DicValue inspectorDicVale = link.DicGet(key, RoleView.BattleRole.DirForward);
        if(inspectorDicVale == null)
            inspectorDicVale = link.DicGet(key, !RoleView.BattleRole.DirForward);
        if (inspectorDicVale == null || inspectorDicVale.Transf == null)
        {
            Log.error("Effect Error, cannot find : ", key);
            return;
        }
        //取出Transform
        Transform effectTransform = inspectorDicVale.Transf;

        // The Transform must carry an InspectorEffect, which holds the binding flag, the offset
        // and the script name used below.
        InspectorEffect effectEditor = effectTransform.GetComponent<InspectorEffect>();
        if (effectEditor == null)
        {
            Log.error("onEffectLoadComplete error", effectTransform);
            return;
        }

        //Container绑定到角色上，所有特效跟随移动，绑定到固定位置上，非跟随移动,parent挂在RoleView下面
        if (effectEditor.BindToCreator)
        {
            effectContainer.parent = RoleView.transform;
            effectContainer.transform.localPosition = Vector3.zero;
            Vector3 roleScale = RoleView.transform.localScale;
            // Each axis is set to 1 or -1 by the sign of the role's scale. For example, a role at
            // (-2, 1, 1) gives the container (-1, 1, 1).
            effectContainer.transform.localScale = new Vector3(roleScale.x>0?1:-1, roleScale.y>0?1:-1, roleScale.z>0?1:-1);
        }
        else
        {
            // Unbound effects sit under the shared root and stay where they were placed when the
            // role moves.
            effectContainer.parent = effectRoot;
        }

        //查找所有Trail组件，暂时关闭组件
        List<TrailRenderer_Base> mTrailBase_Base = GetTrailBase(effectEditor.transform);
        for (int i = 0; i < mTrailBase_Base.Count; i++)
        {
            if (mTrailBase_Base[i] is Trail)
                continue;
            mTrailBase_Base[i].Emit = false;
        }

        List<TrailRenderer> mTrailRenderer = GetTrailRenderer(effectEditor.transform);
        //查找所有TrailRenderer组件，
        for (int i = 0; i < mTrailRenderer.Count; i++)
        {
            mTrailRenderer[i].enabled = false;
        }

        //挂载出的Trans会重新计算位置。创建内部包含的对象并重新复制为InspectorEffect
        effectEditor = effectTransform.addChild<InspectorEffect>(effectContainer);
        // The role's x scale multiplies Offset.x, so a mirrored role mirrors the offset. For
        // example, an offset x of 1.5 with scale x -1 moves the container by -1.5.
        effectEditor.Offset.x *= RoleView.transform.localScale.x;
        effectContainer.transform.position += effectEditor.Offset;
        // The script type is named by the InspectorEffect's EffectScript string. LogicArgs is set
        // before Init so that Init can read it.
        EffectScript es = (EffectScript)effectContainer.AddScript(effectEditor.EffectScript.Trim());
        es.LogicArgs = args;
        es.Init(effectEditor, RoleView);

        // Emission is switched back on only for the trails under the new copy.
        mTrailBase_Base = GetTrailBase(effectEditor.transform);
        for (int i = 0; i < mTrailBase_Base.Count; i++)
        {
            if (mTrailBase_Base[i] is Trail)
                continue;
            mTrailBase_Base[i].Emit = true;
        }

        // TrailRenderers under the copy are re-enabled and cleared at the end of the frame, after
        // the container has reached its final position.
        StartCoroutine(SetTrailActive(effectEditor.transform));
        // A special-skill effect goes only to m_SpecialSkillEffects, even when isSkillEffect is
        // set. Every effect also goes to EffectList.
        if (isOtherSkill)
        {
            m_SpecialSkillEffects.Add(es);
        }
        else
        {
            //判断特效类型是否为技能特效，并添加到队列中
            if (isSkillEffect)
            {
                mSkillEffectList.Add(es);
            }
        }
        EffectList.Add(es);

        GlobalEvent.dispatch(eEventName.BattleRoleViewEffectCreate, RoleView, es);
    }

    private IEnumerator SetTrailActive(Transform trans)
    {
        // Waits for the end of the current frame, so Clear then drops any trail points recorded
        // before that moment.
        yield return new WaitForEndOfFrame();
        List<TrailRenderer> _trails = GetTrailRenderer(trans);
        for (int i = 0; i < _trails.Count; i++)
        {
            _trails[i].enabled = true;
            _trails[i].Clear();
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="str">音效名字</param>
    public void PlaySound(string str)
    {
        Audio.PlaySound(str, 1, delegate(AudioSource audioSrc) 
        {
            // A null source means nothing is tracked for this sound.
            if (null == audioSrc)
                return;
            // Destroyed sound objects are pruned first. i steps back after each removal so the
            // next entry is not skipped.
            for (int i = 0; i < SoundList.Count; ++i)
            {
                if (SoundList[i] == null)
                {
                    SoundList.RemoveAt(i);
                    i--;
                }
            }

            SoundList.Add(audioSrc.gameObject);
        });
    }
    /// <summary>
    /// 技能飘字
    /// </summary>
    /// <param name="_arg"></param>
    public void ShowSkillBanner(string _arg)
    {
        if (RoleView == null)
            return;

        // The argument is ignored. The banner shows only when the story manager allows it.
        if (GameStoryManager.AllowSkillBanner)
        {
            GlobalEvent.dispatch(eEventName.SkillBannerViewShow, RoleView);
        }
    }

    /// <summary>
    /// 隐藏角色 目前临时处理
    /// </summary>
    /// <param name="str"></param>
    public void HideRole(string str)
    {
        if (RoleView == null)
            return;
        // Each group is hidden when its word appears in str and put back on the Default layer when
        // it does not: "Me" for this role, and "MyRoles" and "EnemyRoles" for the camps. For
        // example, "EnemyRoles" hides the enemy camp and shows this role and the My camp.
        Utils.setLayer(RoleView.gameObject, str.Contains("Me") ? (int)GameDef.eGameLayer.NoShowRole : (int)GameDef.eGameLayer.Default);
        bool showHide;
        showHide = str.Contains("MyRoles");
        foreach (var item in BattleSceneManager.inst.CurrentRolesDic[BattleCamp.My].Values)
        {
            Utils.setLayer(item.gameObject, showHide ? (int)GameDef.eGameLayer.NoShowRole : (int)GameDef.eGameLayer.Default);
        }

        showHide = str.Contains("EnemyRoles");
        foreach (var item in BattleSceneManager.inst.CurrentRolesDic[BattleCamp.Enemy].Values)
        {
            Utils.setLayer(item.gameObject, showHide ? (int)GameDef.eGameLayer.NoShowRole : (int)GameDef.eGameLayer.Default);
        }
    }

    /// <summary>
    /// 显示屏幕遮罩
    /// </summary>
    /// <param name="str"></param>
    public void ShowScreenMask(string str)
    {
        // str is "duration+r,g,b". For example, "2+1,0,0" shows a red mask for 2 seconds, with
        // tweenBeginTime and tweenEndTime of 0.7.
        string[] arr = str.Split('+');
        string[] colArr = arr[1].Split(',');
        var color = new Color(colArr[0].ToFloat(), colArr[1].ToFloat(), colArr[2].ToFloat());
        GlobalEvent.dispatch(eEventName.ScreenMaskShow, new ScreenMaskInfo() { durationTime = arr[0].ToFloat(), maskColor = color, tweenBeginTime = 0.7f, tweenEndTime = 0.7f });
    }

    /// <summary>
    /// 清空所有声音
    /// </summary>
    public void ClearSound()
    {
        // Every tracked sound object is destroyed, and then the list is emptied.
        for (int i = 0; i < SoundList.Count; ++i)
        {
            Destroy(SoundList[i]);
        }
        SoundList.Clear();
    }

    /// <summary>
    /// 改变角色当前播放的动画速度
    /// </summary>
    /// <param name="str">倍速</param>
    public void TimeScale(string str)
    {
        // Sets this role's animator speed, then the speed of the particle systems and animators
        // (inactive ones included) in the special-skill effects of the role view found by uid and
        // birth camp. The speed holds until onSkillActionEnd sets the animator back to 1.
        var scale = str.ToFloat();
        RoleView.Anim.speed = scale;

        BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid(RoleView.BattleRole.Data.Uid, RoleView.BattleRole.BirthCamp, false);
        for (int i = 0; i < roleView.Effect.m_SpecialSkillEffects.Count; i++)
        {
            if (roleView.Effect.m_SpecialSkillEffects[i] == null)
            {
                continue;
            }
            ParticleSystem[] particles = roleView.Effect.m_SpecialSkillEffects[i].GetComponentsInChildren<ParticleSystem>(true);
            Animator[] animators = roleView.Effect.m_SpecialSkillEffects[i].GetComponentsInChildren<Animator>(true);
            for (int j = 0; j < particles.Length; j++)
            {
                particles[j].playbackSpeed = scale;
            }
            for (int j = 0; j < animators.Length; j++)
            {
                animators[j].speed = scale;
            }
        }
    }

    /// <summary>
    /// 角色的动画加速 里面包含特效加速
    /// </summary>
    /// <param name="str"></param>
    public void AniamtionTimeScale(string str)
    {
        // Works like TimeScale, but also sets the speed of every state of legacy Animation
        // components in the special-skill effects.
        var scale = str.ToFloat();
        RoleView.Anim.speed = scale;

        BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid(RoleView.BattleRole.Data.Uid, RoleView.BattleRole.BirthCamp, false);
        for (int i = 0; i < roleView.Effect.m_SpecialSkillEffects.Count; i++)
        {
            if (roleView.Effect.m_SpecialSkillEffects[i] == null)
            {
                continue;
            }
            ParticleSystem[] particles = roleView.Effect.m_SpecialSkillEffects[i].GetComponentsInChildren<ParticleSystem>(true);
            Animator[] animators = roleView.Effect.m_SpecialSkillEffects[i].GetComponentsInChildren<Animator>(true);
            Animation[] anis = roleView.Effect.m_SpecialSkillEffects[i].GetComponentsInChildren<Animation>(true);
            for (int j = 0; j < particles.Length; j++)
            {
                particles[j].playbackSpeed = scale;
            }
            for (int j = 0; j < animators.Length; j++)
            {
                animators[j].speed = scale;
            }

            for (int j = 0; j < anis.Length; j++)
            {
                foreach(AnimationState animationState in anis[j])
                {
                    animationState.speed = scale;
                }
            }
        }
    }

    /// <summary>
    /// 显示和隐藏角色 目前临时处理
    /// </summary>
    /// <param name="str"></param>
    public void HideShowRoles(string str)
    {
        if(null == RoleView)
            return;
        // Does nothing unless the role has a current skill, which mode 2 needs for its targets.
        if (RoleView.BattleRole == null || RoleView.BattleRole.Skill == null || RoleView.BattleRole.Skill.CurrentData == null)
        {
            return;
        }
        // str holds "mode,flag" pairs joined by '+'. A flag of "1" means show and anything else
        // means hide. For example, "1,0+4,0" hides this role and the opposing camp. Each change
        // sets the layer and toggles the role's title.
        string[] doubleStr = str.Split('+');
        for (int i = 0; i < doubleStr.Length; i++)
        {
            string[] strArr = doubleStr[i].Split(',');
            if (strArr[0] == "1")
            {
                bool isShow = (strArr[1] == "1");
                Utils.setLayer(RoleView.gameObject, isShow ? (int)GameDef.eGameLayer.Default : (int)GameDef.eGameLayer.NoShowRole);
                Facade.getModuleView<RoleTitleController, RoleTitleView>().GetItem(RoleView).ShowHide(isShow);
            }
            else if (strArr[0] == "2")
            {
                //显示或者隐藏攻击目标
                List<BattleRole> roleList = RoleView.BattleRole.Skill.CurrentScript != null ? RoleView.BattleRole.Skill.CurrentScript.CanHitRoleList :
                                                                                        BattleUtils.getCanHitRole(RoleView.BattleRole,
                                                                                            RoleView.BattleRole,
                                                                                            RoleView.BattleRole.Skill.CurrentData,
                                                                                            null,
                                                                                            RoleView.BattleRole.Skill.CurrentData.DB.filter,
                                                                                            null,
                                                                                            new RandomEx(1));

                bool isShow = (strArr[1] == "1");
                // Mode 2 targets come from the current skill script's hit list if a script is
                // running. Otherwise they are computed from the skill's filter with a RandomEx
                // built with 1.
                for (int j = 0; j < roleList.Count; j++)
                {
                    BattleRoleView roleView = BattleSceneManager.inst.GetRoleViewByUid(roleList[j].Data.Uid, -1, true);
                    Utils.setLayer(roleView.gameObject, isShow ? (int)GameDef.eGameLayer.Default : (int)GameDef.eGameLayer.NoShowRole);
                    Facade.getModuleView<RoleTitleController, RoleTitleView>().GetItem(roleView).ShowHide(isShow);
                }
            }
            else if (strArr[0] == "3")
            {
                //隐藏和显示我方集群怪
                bool isShow = strArr[1].Equals("1");
                // Mode 3 covers the role's own birth camp, except this role.
                foreach (var item in BattleSceneManager.inst.CurrentRolesDic[RoleView.BattleRole.BirthCamp].Values)
                {
                    if (item != RoleView)
                    {
                        Utils.setLayer(item.gameObject, isShow ? (int)GameDef.eGameLayer.Default : (int)GameDef.eGameLayer.NoShowRole);
                        Facade.getModuleView<RoleTitleController, RoleTitleView>().GetItem(item).ShowHide(isShow);
                    }
                }
            }
            else if (strArr[0] == "4")
            {
                //隐藏或显示敌方集团
                bool isShow = (strArr[1] == "1");
                // Mode 4 covers the opposing camp: a birth camp of My maps to Enemy, and any other
                // camp maps to My.
                foreach (var item in BattleSceneManager.inst.CurrentRolesDic[RoleView.BattleRole.BirthCamp == BattleCamp.My? BattleCamp.Enemy : BattleCamp.My].Values)
                {
                    Utils.setLayer(item.gameObject, isShow ? (int)GameDef.eGameLayer.Default : (int)GameDef.eGameLayer.NoShowRole);
                    RoleTitleItem roleTitleItem = Facade.getModuleView<RoleTitleController, RoleTitleView>().GetItem(item);
                    if(roleTitleItem != null)
                        roleTitleItem.ShowHide(isShow);
                }
            }
        }
    }

    /// <summary>
    /// 清除特效 目前临时处理
    /// </summary>
    public void ClearEffect()
    {
        for (int i = 0; i < EffectList.Count; i++)
        {
            // Only effects whose DestroyTime is above -1 are destroyed, but the list is cleared of
            // all of them. Effects at -1 stay in the scene but are no longer tracked.
            if (EffectList[i].EffectArgs.DestroyTime > -1)
                if (EffectList[i] != null)
                    Destroy(EffectList[i].gameObject);
        }
        EffectList.Clear();
    }

    /// <summary>
    /// 关闭技能说白模式
    /// </summary>
    /// <param name="_str"></param>
    public void OnCloseUpView(string _str)
    {
        // The argument is passed on unchanged as the event argument.
        BattleSceneManager.inst.Scene.DispatchEvent(BattleDef.eEvent.SkillStoryClose, _str);
    }

    /// <summary>
    /// 震动摄像机屏幕
    /// </summary>
    /// <param name="str"></param>
    public void CameraShake(string str)
    {
        // str is "x+y+z+time", and fewer than four parts does nothing. For example, "0+0.2+0+0.5"
        // passes direction (0, 0.2, 0) and time 0.5 to Shake.
        string[] arg = str.Split('+');
        if (arg.Length > 3)
        {
            UnityEngine.Vector3 dir = new UnityEngine.Vector3(Utils.StrToFloat(arg[0]), Utils.StrToFloat(arg[1]), Utils.StrToFloat(arg[2]));
            float time = Utils.StrToFloat(arg[3]);
            BattleSceneManager.inst.MainCamera.Shake(dir, time, 0f, 1);
        }
    }

    /// <summary>
    /// Gathers the TrailRenderer_Base components found below trans, used to pause and resume trail
    /// emission around the copy in onEffectLoadComplete.
    /// </summary>
    List<TrailRenderer_Base> GetTrailBase(Transform trans)
    {
        List<TrailRenderer_Base> result = new List<TrailRenderer_Base>();
        HashSet<Transform> hashSet = new HashSet<Transform>();
        Transform tempTransform = trans;
        // Walks the subtree depth-first without recursion. The visited set marks children already
        // handled, and the walk climbs to the parent after the last child. It stops once it climbs
        // above the root. The root itself is never checked.
        while (tempTransform != null)
        {
            for (int i = 0; i < tempTransform.childCount; ++i)
            {
                if (hashSet.Contains(tempTransform.GetChild(i)))
                {
                    if ((i + 1) >= tempTransform.childCount)
                    {
                        tempTransform = tempTransform.parent;
                        break;
                    }
                    continue;
                }
                TrailRenderer_Base temp = tempTransform.GetChild(i).GetComponent<TrailRenderer_Base>();
                if (temp != null)
                    result.Add(temp);
                hashSet.Add(tempTransform.GetChild(i));
                if (tempTransform.GetChild(i).childCount != 0)
                {
                    tempTransform = tempTransform.GetChild(i);
                    break;
                }
                if (hashSet.Contains(tempTransform.GetChild(i)))
                {
                    if ((i + 1) >= tempTransform.childCount)
                    {
                        tempTransform = tempTransform.parent;
                        break;
                    }
                }
            }
            // A childless root ends the walk at once, because the for loop never moves
            // tempTransform.
            if (tempTransform == trans.transform.parent || trans.childCount == 0)
                tempTransform = null;
        }
        return result;
    }

    /// <summary>
    /// Uses the same walk as GetTrailBase but collects built-in TrailRenderer components, which
    /// onEffectLoadComplete disables and SetTrailActive re-enables.
    /// </summary>
    List<TrailRenderer> GetTrailRenderer(Transform trans)
    {
        List<TrailRenderer> result = new List<TrailRenderer>();
        HashSet<Transform> hashSet = new HashSet<Transform>();
        Transform tempTransform = trans;
        while (tempTransform != null)
        {
            for (int i = 0; i < tempTransform.childCount; ++i)
            {
                if (hashSet.Contains(tempTransform.GetChild(i)))
                {
                    if ((i + 1) >= tempTransform.childCount)
                    {
                        tempTransform = tempTransform.parent;
                        break;
                    }
                    continue;
                }
                TrailRenderer temp = tempTransform.GetChild(i).GetComponent<TrailRenderer>();
                if (temp != null)
                    result.Add(temp);
                hashSet.Add(tempTransform.GetChild(i));
                if (tempTransform.GetChild(i).childCount != 0)
                {
                    tempTransform = tempTransform.GetChild(i);
                    break;
                }
                if (hashSet.Contains(tempTransform.GetChild(i)))
                {
                    if ((i + 1) >= tempTransform.childCount)
                    {
                        tempTransform = tempTransform.parent;
                        break;
                    }
                }
            }
            if (tempTransform == trans.transform.parent || trans.childCount == 0)
                tempTransform = null;
        }
        return result;
    }
}
