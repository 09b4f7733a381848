/*
 * Stages a super skill in a separate super skill scene. Each accessor uses the story scene manager
 * when GameStoryManager has a game scene manager, and the battle scene manager otherwise. Start
 * remembers SET_UpdateDepth, builds views for the super skill scene's roles, freezes every
 * main-scene role, clears the flag and plays the caster's skill animation. The SUPER_SKILL_END
 * handler restores the camera, the flag and the frozen roles and disposes the super skill views,
 * while OnDestroy only removes the event handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;


public class SuperSkillViewLogicEffect : EffectScript
{
    private BattleScene mSuperSkillScene;
    private BattleRoleView mSuperSkillRoleView;
    private List<BattleRoleView> mHideRoles;
    /// <summary>
    /// Holds SET_UpdateDepth as it was before Start cleared it; the value is written back on
    /// SUPER_SKILL_END.
    /// </summary>
    private bool mTempDepth = false;

    /// <summary>
    /// An array of dictionaries keyed by role uid. initRole indexes it in step with the super skill
    /// scene's RolesDic, so it needs at least as many entries.
    /// </summary>
    protected virtual Dictionary<string, BattleRoleView>[] RolesDic
    {
        get
        {
            return null != GameStoryManager.s_instance.m_gameSceneManager ? StorySceneManager.inst.RolesDic : BattleSceneManager.inst.RolesDic;
        }
    }
    /// <summary>
    /// Registry of the views built for the super skill, indexed by BirthCamp; recoverRoles disposes
    /// its views and clears it.
    /// </summary>
    protected virtual Dictionary<string, BattleRoleView>[] SuperSkillRolesDic
    {
        get
        {
            return null != GameStoryManager.s_instance.m_gameSceneManager ? StorySceneManager.inst.SuperSkillRolesDic : BattleSceneManager.inst.SuperSkillRolesDic;
        }
    }
    protected virtual SceneCamera MainCamera
    {
        get
        {
            return null != GameStoryManager.s_instance.m_gameSceneManager ? StorySceneManager.inst.MainCamera : BattleSceneManager.inst.MainCamera;
        }
    }

    protected override void Start()
    {
        base.Start();

        // Saved before initRole and the reset below, so the end handler can restore the original
        // value.
        mTempDepth = null != GameStoryManager.s_instance.m_gameSceneManager ? StorySceneManager.inst.SET_UpdateDepth : BattleSceneManager.inst.SET_UpdateDepth;
        mSuperSkillScene = null != GameStoryManager.s_instance.m_gameSceneManager ? StorySceneManager.inst.Scene.SuperSkillScene : BattleSceneManager.inst.Scene.SuperSkillScene;
        mSuperSkillScene.AddEvent(BattleDef.eEvent.DEBUG_LOG, onBattleLog);
        mSuperSkillScene.AddEvent(BattleDef.eEvent.DEBUG_ERROR_LOG, onBattleErrorLog);

        initRole();
        //reset
        if (null != GameStoryManager.s_instance.m_gameSceneManager) StorySceneManager.inst.SET_UpdateDepth = false; else BattleSceneManager.inst.SET_UpdateDepth = false;

        // Started after initRole because playAction reads mSuperSkillRoleView, which initRole
        // assigns.
        StartCoroutine(playAction());
        RoleView.BattleRole.AddEvent(BattleDef.eEvent.SUPER_SKILL_END, onSuperSkillEnd, true, true);

        Audio.ClearSound();
    }

    System.Collections.IEnumerator playAction()
    {
        // Waits one frame at a time until the super skill role has current skill data.
        while (mSuperSkillRoleView.BattleRole.Skill.CurrentData == null)
            yield return 0;
        mSuperSkillRoleView.Play("skill_" + mSuperSkillRoleView.BattleRole.Skill.CurrentData.DB.actionName);
        // The main camera, hidden by initRole, is shown again after the skill's DB.duration
        // through GameUtils.delayFrameRun.
        StartCoroutine(GameUtils.delayFrameRun(mSuperSkillRoleView.BattleRole.Skill.CurrentData.DB.duration, () => { MainCamera.gameObject.SetActive(true); }));
    }

    private void onBattleLog(params object[] args)
    {
        Log.l(args);
    }

    private void onBattleErrorLog(params object[] args)
    {
        Log.error(args);
    }


    private void initRole()
    {
        StartCoroutine(GameUtils.delayFrameRun(() => { MainCamera.gameObject.SetActive(false); }));
        for (int j = 0; j < mSuperSkillScene.RolesDic.Length; j++)
        {
            foreach (BattleRole role in mSuperSkillScene.RolesDic[j].Values)
            {
                // EQUIP units get no view, and neither do roles without a main-scene counterpart
                // under the same index, because depth and offset are copied from that counterpart.
                if (role.Data.DB.RoleUnitType == BattleRoleDef.eRoleUnitType.EQUIP)
                    continue;
                if (!RolesDic[j].ContainsKey(role.Data.Uid))
                {
                    continue;
                }
                float depth = RolesDic[j][role.Data.Uid].Depth;
                // If the super skill scene holds any role with sid "1017", every new view is put
                // at depth 0.
                if (mSuperSkillScene.GetRoleBySid("1017").Count > 0)
                {
                    depth = 0;
                }
                BattleRoleView view = BattleRoleView.create(role, depth);
                view.name += "_";
                view.Scale = 1;
                view.ViewPosOffset = RolesDic[j][role.Data.Uid].ViewPosOffset;
                // A role not facing forward gets a negative x scale, which mirrors it; with Scale
                // 1 that gives (-1, 1, 1).
                view.transform.localScale = new Vector3(view.BattleRole.DirForward ? view.Scale : -view.Scale, view.Scale, view.Scale);
                // The view offset is subtracted from the logical x, and the depth becomes the z
                // coordinate.
                view.transform.position = new Vector3(view.BattleRole.Pos.x - view.ViewPosOffset, view.BattleRole.Pos.y, view.Depth);
                if (role.Data.Uid == RoleView.BattleRole.Data.Uid)
                {
                    mSuperSkillRoleView = view;
                }
                // A uid that is already registered keeps its first view; the new view is still
                // built and played but not registered.
                if (!SuperSkillRolesDic[role.BirthCamp].ContainsKey(role.Data.Uid))
                {
                    SuperSkillRolesDic[role.BirthCamp].Add(role.Data.Uid, view);
                }
                view.Play("idle");
            }
        }

        mHideRoles = new List<BattleRoleView>();
        for (int i = 0; i < RolesDic.Length; i++)
        {
            foreach (BattleRoleView view in RolesDic[i].Values)
            {
                // Every main-scene role is frozen: its layer becomes 15, its animation speed 0 and
                // its effects paused, and its bullets move to layer 13 and are paused. mHideRoles
                // records these roles for recoverRoles.
                Utils.setLayer(view.gameObject, 15);
                if (null != view.Anim)
                    view.Anim.speed = 0;
                if (null != view.Effect)
                {
                    for (int j = 0; j < view.Effect.EffectList.Count; j++)
                    {
                        view.Effect.EffectList[j].SetPause(true);
                    }
                }
                foreach (BattleBulletView bullet in view.BattleBulletDic.Values)
                {
                    if (null == bullet)
                    {
                        continue;
                    }
                    Utils.setLayer(bullet.gameObject, 13);
                    if (null != bullet.Effect)
                    {
                        bullet.Effect.SetPause(true);
                    }
                }
                mHideRoles.Add(view);
            }

        }
    }

    private void onSuperSkillEnd(params object[] args)
    {
        MainCamera.gameObject.SetActive(true);

        //reset
        if (null != GameStoryManager.s_instance.m_gameSceneManager) StorySceneManager.inst.SET_UpdateDepth = mTempDepth; else BattleSceneManager.inst.SET_UpdateDepth = mTempDepth;

        recoverRoles();
    }

    protected virtual void recoverRoles()
    {
        Dictionary<string, BattleRoleView>[] rolesDic = RolesDic;
        for (int i = 0; i < mHideRoles.Count; i++)
        {
            BattleRoleView bv = mHideRoles[i];
            if (null == bv)
            {
                continue;
            }
            // Undoes the freeze from initRole; bullets are put on layer 13 again, the same layer
            // used when freezing.
            Utils.setLayer(bv.gameObject, 10);
            if (null != bv.Anim)
                bv.Anim.speed = 1;
            if (null != bv.Effect)
            {
                for (int j = 0; j < bv.Effect.EffectList.Count; j++)
                {
                    bv.Effect.EffectList[j].SetPause(false);
                }
            }
            foreach (BattleBulletView bullet in bv.BattleBulletDic.Values)
            {
                if (null == bullet)
                {
                    continue;
                }
                Utils.setLayer(bullet.gameObject, 13);
                if (null != bullet.Effect)
                    bullet.Effect.SetPause(false);
            }
        }

        if (null != mSuperSkillRoleView)
        {
            // The caster's super skill view goes to layer 10 before the registry below disposes
            // the views.
            Utils.setLayer(mSuperSkillRoleView.gameObject, 10);
        }


        if (SuperSkillRolesDic != null)
        {
            for (int i = 0; i < SuperSkillRolesDic.Length; i++)
            {

                foreach (BattleRoleView view in SuperSkillRolesDic[i].Values)
                {
                    if (view != null)
                        view.Dispose();
                }
                SuperSkillRolesDic[i].Clear();
            }
        }
        // Cancels playAction and any pending delayed camera call started by this component.
        StopAllCoroutines();
    }

    protected override void OnDestroy()
    {
        // Only the event subscriptions are undone here; the frozen roles are restored by
        // onSuperSkillEnd alone.
        if (RoleView.BattleRole != null)
            RoleView.BattleRole.RemoveEvent(BattleDef.eEvent.SUPER_SKILL_END, onSuperSkillEnd);
        if (null != mSuperSkillScene)
        {
            mSuperSkillScene.RemoveEvent(BattleDef.eEvent.DEBUG_LOG, onBattleLog);
            mSuperSkillScene.RemoveEvent(BattleDef.eEvent.DEBUG_ERROR_LOG, onBattleErrorLog);
        }
        base.OnDestroy();
    }
}
