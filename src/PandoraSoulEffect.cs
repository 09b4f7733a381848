/*
 * Flies a soul effect to a fighter with Sid "1010", destroys itself on arrival, and then announces
 * the target through the PandoraGetSoul event. Init picks the target, moves the object under the
 * scene's EffectManager and starts a linear iTween move toward a point 1 unit above the target.
 * Update replaces the base lifetime logic and checks only for arrival or overshoot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 特效脚本 - PandoraSoulEffect
/// </summary>
public class PandoraSoulEffect : EffectScript
{
    /// <summary>
    /// Static, so shared by every instance: with two candidate views, successive souls alternate
    /// between index 0 and index 1.
    /// </summary>
    public static int Camp = 0;

    private float m_speed = 5;
    private BattleRoleView m_target;
    private Transform  m_Transform;
    private int m_relationship = 0;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        m_Transform = this.transform;

        List< BattleRoleView> views = BattleSceneManager.inst.GetRoleViewBySid("1010");

        // With more than two views no target is chosen, and Init stops, leaving the effect where
        // it spawned.
        if (views.Count == 0) return; 
        if (views.Count.Equals(1))
        {
            m_target = views[0];
        }
        if ( views.Count.Equals(2))
        {
            m_target = views[Camp];
            Camp = (Camp.Equals(0)) ? 1 : 0;
        }
        if (m_target == null) return;
        // Records which side the target is on: -1 when it lies to the left on x, 1 otherwise.
        m_relationship = (m_target.transform.position.x < m_Transform.position.x)? -1 : 1;
        Transform tmptransform = GameObject.Find("EffectManager").transform;
        m_Transform.parent = tmptransform;
        Hashtable tttargs = new Hashtable();
        // The destination is fixed at Init; later movement of the target is seen only by Update's
        // checks.
        tttargs.Add("position", m_target.transform.position + new Vector3(0, 1, 0));
        tttargs.Add("speed", m_speed);
        tttargs.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(this.gameObject, tttargs);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The event fires on every destruction, so listeners may receive a null target when Init
        // found none.
        GlobalEvent.dispatch(eEventName.PandoraGetSoul,new object[]{m_target});
    }

    protected override void Update()
    {
        // Without a call to base.Update, neither DestroyTime nor role disposal ends this effect.
        if (this == null || m_Transform == null || null == m_target) return;
        float freeDis = Mathf.Abs(Vector3.Distance(m_Transform.position, m_target.transform.position + new Vector3(0, 1, 0)));
        if (freeDis <= 0.1f)
        {
            GameObject.Destroy(this.gameObject);
        }
        // Example: starting at x 3 with the target at x 0 gives -1, and the soul is destroyed once
        // its x reaches 0, even if it misses the 0.1 arrival radius.
        if (m_relationship ==  -1)
        {
            if (m_target.transform.position.x >= m_Transform.position.x)
            {
                GameObject.Destroy(this.gameObject);
            } 
        }
        else if (m_relationship == 1)
        {
            if (m_target.transform.position.x <= m_Transform.position.x)
            {
                GameObject.Destroy(this.gameObject);
            } 
        }
    }
}
