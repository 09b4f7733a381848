/*
 * Carries the current skill's first target on the effect's Point. Init reparents that target under
 * Point at its local origin and remembers its old parent, and OnDestroy puts it back.
 */
using BattleSystem;
using UnityEngine;

class MarinSkill2Effect : EffectScript
{
    private GameObject m_target;

    private GameObject m_battleManager;

    private Transform m_point;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        m_point = EffectArgs.InspectorDic["Point"].Transf;
        var skillTargetList = roleView.BattleRole.Skill.CurrentScript.CanHitRoleList;
        // With no targets nothing moves and both fields stay null, which the check in OnDestroy
        // relies on.
        if (skillTargetList.Count == 0) return;
        m_target = BattleSceneManager.inst.GetRoleViewByUid(skillTargetList[0].Data.Uid).gameObject;
        m_battleManager = m_target.transform.parent.gameObject;
        m_target.transform.parent = m_point.transform;
        m_target.transform.localPosition = Vector3.zero;
    }

    protected override void OnDestroy()
    {
        if (null != m_target && null != m_battleManager)
            m_target.transform.parent = m_battleManager.transform;
        base.OnDestroy();
    }
}
