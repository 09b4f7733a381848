using UnityEngine;

/// <summary>
/// 死神支配，分魂力显示。
/// </summary>
public class ThanatosDominateBuffEffect : EffectScript
{
    /// <summary>
    /// 魂力点。
    /// </summary>
    GameObject[] mItems;
    TextMesh mLabel;

    /// <summary>
    /// 魂力数量。
    /// </summary>
    int mCount = -1;
    BattleSystem.ThanatosDominateBuff buff;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        // Takes the first buff with the configured id; at least one must exist on the role.
        buff = (BattleSystem.ThanatosDominateBuff)RoleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        mCount = buff.DominateNum;

        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        Transform root = args.DicGet("parent").Transf;

        // One item per child of "parent", in child order.
        mItems = new GameObject[root.childCount];
        for (int i = 0; i < mItems.Length; i++)
        {
            mItems[i] = root.GetChild(i).gameObject;
        }
    }

    protected override void Update()
    {
        base.Update();

        mCount = buff.DominateNum;
        mLabel.text ="x"+ mCount;
        // Below zero the items keep their last state while the label still shows the count.
        if (mCount >= 0)
        {
            for (int i = 0; i < mItems.Length; i++)
            {
                mItems[i].SetActive(i < mCount);
            }
        }
    }
}
