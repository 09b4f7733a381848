/*
 * Carries the first role the current skill can hit along with this effect. Init takes the target
 * out of its scene parent and pins it to the effect's Point transform. OnDestroy hands it back to
 * the old parent.
 */
using UnityEngine;
using BattleSystem;
public class AphroditeSkill2Effect : EffectScript
{
    private Vector3 m_lastPosition;
    private GameObject m_target;
    private GameObject m_battleManager;
    private Transform m_point;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        m_point = EffectArgs.InspectorDic["Point"].Transf;

        var roleList = roleView.BattleRole.Skill.CurrentScript.CanHitRoleList;
        // With no hittable role, Init stops here. m_target then stays null, and OnDestroy restores
        // nothing.
        if (roleList.Count == 0)
            return;
        m_target = BattleSceneManager.inst.GetRoleViewByUid(roleList[0].Data.Uid).gameObject;
        // A disabled view component receives no Update calls while the effect holds the role.
        // OnDestroy enables it again.
        m_target.GetComponent<BattleRoleView>().enabled = false;
        m_battleManager = m_target.transform.parent.gameObject;
        m_lastPosition = m_target.transform.position;
        m_target.transform.parent = m_point.transform;
        m_target.transform.localPosition = Vector3.zero;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_target != null && m_target.GetComponent<BattleRoleView>() != null)
        {
            m_target.GetComponent<BattleRoleView>().enabled = true;
            // The role returns under the parent recorded in Init and takes the saved position.
            m_target.transform.parent = m_battleManager.transform;
            m_target.transform.localPosition = m_lastPosition;
        }
    }
}
