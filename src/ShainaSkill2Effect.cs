/*
 * Gathers the roles chosen by the current skill's filter and range and disables their views. It
 * reparents them under a new root placed at an inspector point, lined up along x. OnDestroy moves
 * each one back under the first target's former parent, enables its view again and destroys the
 * root.
 */
using System.Collections.Generic;

using UnityEngine;


using BattleSystem;

class ShainaSkill2Effect : EffectScript
{
    private Vector3 m_lastPosition;
    private GameObject m_target;
    private GameObject m_battleManager;

    private Transform m_point;

    private GameObject m_root;

    private List<BattleRole> m_roleList;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        m_point = EffectArgs.InspectorDic["Point"].Transf;


        // The range is the first hurtDis value of the bullet config keyed by the current skill id.
        m_roleList = BattleUtils.getFilterAllRole(RoleView.BattleRole, RoleView.BattleRole, RoleView.BattleRole.Skill.CurrentData.DB.filter, Config.get<BattleSkillBulletConfig>(RoleView.BattleRole.Skill.CurrentData.DB.id).hurtDis[0]);

        if (m_roleList.Count == 0)
            return;

        m_root = new GameObject();
        m_battleManager = BattleSceneManager.inst.GetRoleViewByUid(m_roleList[0].Data.Uid).transform.parent.gameObject;
        m_root.transform.parent = m_battleManager.transform;
        m_root.transform.localPosition = Vector3.zero;
        float offset = 0.75f;
        for (int i = 0; i < m_roleList.Count; i++)
        {
            m_target = BattleSceneManager.inst.GetRoleViewByUid(m_roleList[i].Data.Uid).gameObject;
            //禁止播放
            m_target.GetComponent<BattleRoleView>().enabled = false;
            m_target.transform.parent = m_root.transform;
            Vector3 pos = m_target.transform.localPosition;
            pos.y = 0f;
            // Integer division centres the row: three roles get x values of -0.75, 0 and 0.75, and
            // four get -1.5, -0.75, 0 and 0.75.
            pos.x = offset * (i - m_roleList.Count / 2);
            m_target.transform.localPosition = pos;
        }
        m_root.transform.parent = m_point.transform;
        m_root.transform.localPosition = Vector3.zero;

    }


    protected override void OnDestroy()
    {

        for (int i = 0; i < m_roleList.Count; i++)
        {
            // Reparenting removes the child from the root, so index 0 names the next role still to
            // be moved.
            Transform target = m_root.transform.GetChild(0);
            target.GetComponent<BattleRoleView>().enabled = true;
            target.parent = m_battleManager.transform;
        }
        m_roleList.Clear();
        GameObject.Destroy(m_root);
        base.OnDestroy();
    }
}
