/*
 * Shows clones of the roles hit by the caster's current skill under an inspector point. Init takes
 * the targets from the skill script's hit list or, without one, from the lock targets of bullets
 * that share the current skill id. It clones each target's view under the point, copies its local
 * position and scale, and records the original and the clone in a GameObjInfo. OnDestroy uses
 * those records to put each original back on layer 10 and destroy every clone.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

/// <summary>
/// Pairs an original role view with the clone made from it, so teardown can restore the one and
/// destroy the other.
/// </summary>
public class GameObjInfo
{
    public BattleRoleView RoleView;
    public GameObject Go;
}
/// <summary>
/// 将命中的角色克隆出来 显示在指定点上
/// </summary>
public class SetRoleToThePointEffect : EffectScript
{
    private Transform mPoint;
    private List<GameObjInfo> mGameObjects;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        // Created before the early return so that OnDestroy can loop over it even when nothing was
        // cloned.
        mGameObjects = new List<GameObjInfo>();

        mPoint = EffectArgs.InspectorDic["Point"].Transf;

        if (RoleView == null || roleView.BattleRole == null)
            return;

        List<BattleRole> roleList;
        if (RoleView.BattleRole.Skill.CurrentScript != null)
        {
            roleList = RoleView.BattleRole.Skill.CurrentScript.CanHitRoleList;
        }
        else
        {
            //无投技能
            roleList = new List<BattleRole>();
            int count = RoleView.BattleRole.Skill.Bullet.BulletList.Count;
            if (roleView.BattleRole.Skill.CurrentData != null)
            {
                for (int i = 0; i < count; i++)
                {
                    Bullet bullet = RoleView.BattleRole.Skill.Bullet.BulletList[i];
                    if (bullet == null)
                    {
                        continue;
                    }

                    if (bullet.SkillData.DB.id.Equals(RoleView.BattleRole.Skill.CurrentData.DB.id))
                    {
                        if (bullet.LockTarget != null)
                        {
                            roleList.Add(bullet.LockTarget);
                        }
                    }
                }
            }
        }

        if (roleList.Count > 0)
        {
            //一旦改变层级 会发生部分Text无法显示的问题
            int uiMask = mPoint.gameObject.layer;

            //击中目标
            for (int i = 0; i < roleList.Count; i++)
            {
                //目标角色视图
                BattleRoleView targetRole = BattleSceneManager.inst.GetRoleViewByUid(roleList[i].Data.Uid);
                if (null != targetRole)
                {
                    // The original is moved to layer 15 before cloning, so the clone starts on
                    // layer 15 too until it is given the point's layer below.
                    Utils.setLayer(targetRole.gameObject, 15);

                    //缓存这个对象
                    GameObject roleview = NGUITools.AddChild(mPoint.gameObject, targetRole.Transf.gameObject);
                    roleview.transform.localPosition = targetRole.Transf.localPosition;
                    roleview.transform.localScale = targetRole.Transf.localScale;
                    roleview.SetActive(true);

                    Utils.setLayer(roleview, uiMask);

                    GameObjInfo objinfo = new GameObjInfo();
                    objinfo.RoleView = targetRole;
                    objinfo.Go = roleview;
                    mGameObjects.Add(objinfo);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        for (int i = 0; i < mGameObjects.Count; i++)
        {
            GameObjInfo info = mGameObjects[i];
            Utils.setLayer(info.RoleView.gameObject, 10);
            Utils.setLayer(info.Go.gameObject, 15);
            GameObject.DestroyImmediate(info.Go);
        }

        base.OnDestroy();
    }
}
