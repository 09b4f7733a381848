/*
 * Shows the role's gamut buff count as "x" plus the value. The label is rewritten only when
 * mCurrentGamut changes and is hidden while the count is zero or less.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - OrpheusGamutEffect
/// </summary>
public class OrpheusGamutEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        buff = (OrpheusGamutChangeBuff)RoleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        mLabelParent = (mLabel.transform.parent).gameObject;
    }

    protected override void Update()
    {
        base.Update();
        if (mGamutCount == buff.mCurrentGamut) return;
        mGamutCount = buff.mCurrentGamut;
        mLabel.text = "x" + mGamutCount;
        mLabelParent.SetActive(mGamutCount > 0);
    }

	#region member

    /// <summary>
    /// Starts at -1 so the first Update refreshes the label, unless the buff's count is also -1.
    /// </summary>
    private int mGamutCount = -1;
    private TextMesh mLabel;
    private GameObject mLabelParent;
    private OrpheusGamutChangeBuff buff;
    #endregion
}
