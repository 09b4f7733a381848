/*
 * Pins a role hit by the caster's current skill to an inspector point for as long as the effect
 * lives. Init collects the hit roles from the running skill script. If that script is gone, it
 * uses the lock targets of live bullets fired by the current skill instead, and only the first
 * role found is used. That role's BattleRoleView is disabled, Update copies the point's world
 * position onto it every frame, and OnDestroy enables the view again.
 */
using System.Collections.Generic;

using UnityEngine;


using BattleSystem;

/// <summary>
/// 子弹受击位置
/// </summary>
class SetRoleOnThePointEffect : EffectScript
{
    private Transform m_point;
    private List<BattleRole> m_roleList;
    private BattleRoleView m_targetRoleView;

    /// <summary>
    /// Set to 0 when the roles came from the skill script and 1 when they were rebuilt from
    /// bullets.
    /// </summary>
    private int m_type=0;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        m_point = EffectArgs.InspectorDic["Point"].Transf;

        if (RoleView == null || roleView.BattleRole == null)
            return;

        //防止技能中断的情况。
        if (RoleView.BattleRole.Skill.CurrentScript != null)
        {            
            // This shares the script's list by reference, so Update's empty check sees any later
            // changes to it.
            m_roleList = RoleView.BattleRole.Skill.CurrentScript.CanHitRoleList;//获取最终命中的角色
            m_type = 0;
        }
        else
        {
            m_type = 1;

            m_roleList = new List<BattleRole>();
            int count = RoleView.BattleRole.Skill.Bullet.BulletList.Count;
            if (roleView.BattleRole.Skill.CurrentData != null)
            {
                for (int i = 0; i < count; i++)
                {
                    Bullet bullet = RoleView.BattleRole.Skill.Bullet.BulletList[i];
                    if (bullet == null || bullet.IsDispose)
                    {
                        continue;
                    }

                    // Only bullets of the same skill id count. Two such bullets locked on one
                    // target add that target twice, since duplicates are not filtered.
                    if (bullet.SkillData.DB.id.Equals(RoleView.BattleRole.Skill.CurrentData.DB.id))
                    {
                        if (bullet.LockTarget != null)
                        {
                            m_roleList.Add(bullet.LockTarget);
                        }
                    }
                   
                }
            }

            
        }

        if (m_roleList.Count>0)
        {
            initTargetRoleView(m_roleList[0]);
        }
    }

    private void initTargetRoleView(BattleRole _battleRole)
    {
        m_targetRoleView = BattleSceneManager.inst.GetRoleViewByUid(_battleRole.Data.Uid);
        bool state = m_targetRoleView.enabled;
        m_targetRoleView.enabled = false;        
    }
    protected override void Update()
    {
        // With no targets, neither the move nor base.Update runs.
        if (m_roleList == null || m_roleList.Count.Equals(0))
            return;

        if (null!=m_targetRoleView && null != m_point)
        {
            m_targetRoleView.transform.position = m_point.position;
        }
        base.Update();
    }

    protected override void OnDestroy()
    {        
        if (null != m_targetRoleView)
        {
            m_targetRoleView.enabled = true;
            m_targetRoleView = null;
        }

        base.OnDestroy();
    }
}
