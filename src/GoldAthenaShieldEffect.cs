/*
 * Each frame, shows the shield buff's mNextAttackAddHurt as "x" plus the value on a TextMesh
 * label. The label's parent stays visible for any value of zero or more, so 0 shows as "x0".
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - GoldAthenaShieldEffect
/// </summary>
public class GoldAthenaShieldEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        // Precondition: the role must already carry a buff with this id, since the first entry is
        // taken without a check.
        buff = (GoldAthenaShieldBuff)RoleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        mLabelParent = (mLabel.transform.parent).gameObject;
    }

    protected override void Update()
    {
        base.Update();
        if (null != mLabel)
        {
            mLabel.text = "x" + buff.mNextAttackAddHurt;
            mLabelParent.SetActive(buff.mNextAttackAddHurt >= 0);
        }
    }

	#region member

    private TextMesh mLabel;
    private GameObject mLabelParent;
    private GoldAthenaShieldBuff buff;
    #endregion
}
