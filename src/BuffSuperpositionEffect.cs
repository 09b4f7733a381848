/*
 * Lights a row of child objects to match the stack count of a buff on its role.
 */
using UnityEngine;
using BattleSystem;
public class BuffSuperpositionEffect : EffectScript
{
    private GameObject[] mFires;
    private GameObject mLabelParent;
    private Buff buff;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        // Uses the first buff that matches the configured buffId and caches its current
        // SuperpositionCount.
        buff = roleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        mCount = buff.SuperpositionCount;
        Transform parent = args.DicGet("parent").Transf;
        mFires = new GameObject[parent.childCount];
        for(int i = 0; i < mFires.Length; i++)
        {
            mFires[i] = parent.GetChild(i).gameObject;
        }
    }

    private int mCount = -1;
    protected override void Update()
    {
        base.Update();
        // Refreshing runs only while the last count read is above zero. Once a read returns zero
        // or less, or if the count was zero at Init, the display stops changing.
        if (mCount <= 0) return;
        mCount = buff.SuperpositionCount;
        for (int i = 0; i < mFires.Length; i++)
        {
            // With a count of 3, children 0 to 2 are active and the rest are hidden.
            mFires[i].SetActive(i < mCount);
        }
    }
}
