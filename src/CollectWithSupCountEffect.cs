/*
 * Shows one child object for each stack of a configured buff, redrawing only when the stack count
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleSystem;
public class CollectWithSupCountEffect : EffectScript
{
    private GameObject[] mPoints;
    private Buff script;
    private List<GameObject> mDeathPointList;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        script = roleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        Transform parent = args.DicGet("pointParent").Transf;
        mPoints = new GameObject[parent.childCount];
        for (int i = 0; i < mPoints.Length; i++)
            mPoints[i] = parent.GetChild(i).gameObject;
    }

    /// <summary>
    /// Starts at -1, so the first Update redraws for any non-negative count. After that, nothing
    /// changes until SuperpositionCount differs from this cached value.
    /// </summary>
    private int mSoulCount = -1;
    protected override void Update()
    {
        base.Update();
        if (script == null || mSoulCount == script.SuperpositionCount)
            return;
        mSoulCount = script.SuperpositionCount;
        for (int i = 0; i < mPoints.Length; i++)
        {
            // With 2 stacks and four points, points 0 and 1 are shown.
            mPoints[i].SetActive(i < mSoulCount);
        }
    }
}
