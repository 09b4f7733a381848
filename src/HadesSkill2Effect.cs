/*
 * Lifts all of the current skill's hit targets into a row in front of the effect's Point. Init
 * builds an empty root next to the first target, moves each target under it with its
 * BattleRoleView component disabled, and then parents the root to Point. OnDestroy reverses this:
 * it puts the root and every target back under the original parent and re-enables their views.
 * m_root stays null when Init stops early, and OnDestroy then returns at once.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 -  HadesSkill2Effect
/// </summary>
class HadesSkill2Effect : EffectScript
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

        // An empty settings dictionary has no Point entry; the effect then keeps running without
        // moving anyone.
        if (EffectArgs.InspectorDic.Count.Equals(0))
        {
            Debug.LogWarning("There is no GameObject named Point in the EffectPrefab " + base.name);
            return;
        }
        InspectorDictionaryEx.DicValue dic = EffectArgs.InspectorDic["Point"];
        if (null == dic.Transf)
        {
            Debug.LogWarning("There is no GameObject named Point in the EffectPrefab " + base.name);
            return;
        }
        m_point = EffectArgs.InspectorDic["Point"].Transf;

        if (null == roleView.BattleRole.Skill.CurrentScript) return;
        m_roleList = roleView.BattleRole.Skill.CurrentScript.CanHitRoleList;
        if (m_roleList.Count == 0) return;
        m_root = new GameObject();
        // The first target's parent is taken as the shared container that all targets return to on
        // destroy.
        m_battleManager = BattleSceneManager.inst.GetRoleViewByUid(m_roleList[0].Data.Uid).transform.parent.gameObject;
        m_root.transform.parent = m_battleManager.transform;
        m_root.transform.localPosition = Vector3.zero;
        float totalWidth = 0.75f;
        for (var i = 0; i < m_roleList.Count; i++)
        {
            m_target = BattleSceneManager.inst.GetRoleViewByUid(m_roleList[i].Data.Uid).gameObject;
            ((BattleRoleView)m_target.GetComponent(typeof(BattleRoleView))).enabled = false;
            m_target.transform.parent = m_root.transform;
            Vector3 tempPosition = m_target.transform.localPosition;
            // All targets share a local y of -0.5 in the root's space; z keeps its local value.
            tempPosition.y = -.5f;
            // The offset from the middle index centres the row. For example, with 3 targets the x values are
            // -0.75, 0 and 0.75.
            tempPosition.x = totalWidth * (i - (m_roleList.Count - 1) / 2f);
            m_target.transform.localPosition = tempPosition;
        }
        m_root.transform.parent = m_point.transform;
        m_root.transform.localPosition = new Vector3(0, 1, -8);
    }

    protected override void OnDestroy()
    {
        if (null == m_root) return;
        m_root.transform.parent = m_battleManager.transform;
        // The count is read first because each reparent removes a child from the root, which is
        // also why GetChild(0) always yields the next remaining target.
        int n = m_root.transform.childCount;
        for (var i = 0; i < n; i++)
        {
            Transform tempTransform = m_root.transform.GetChild(0);
            if (null == tempTransform)
            {
                continue;
            }
            ((BattleRoleView)tempTransform.GetComponent(typeof(BattleRoleView))).enabled = true;
            tempTransform.parent = m_battleManager.transform;
        }
        // This empties the skill script's CanHitRoleList itself, since m_roleList refers to that
        // same list.
        m_roleList.Clear();
        GameObject.Destroy(m_root);
        base.OnDestroy();
    }
}
