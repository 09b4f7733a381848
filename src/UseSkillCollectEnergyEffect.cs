/*
 * Shows a buff's current energy as an "x" label each frame, using the first buff returned for the
 * configured id.
 */
using UnityEngine;

/// <summary>
/// 修罗点。
/// </summary>
public class UseSkillCollectEnergyEffect : EffectScript
{
    TextMesh mLabel;
    GameObject mLabelParent;
    BattleSystem.UseSkillCollectEnergyBuff buff;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        buff = (BattleSystem.UseSkillCollectEnergyBuff)RoleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0];
        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        mLabelParent = mLabel.transform.parent.gameObject;

    }

    protected override void Update()
    {
        base.Update();

        mLabel.text = "x" + buff.mCurrentEnergy;
        // Negative energy hides the whole label group, while 0 still shows "x0".
        mLabelParent.SetActive(buff.mCurrentEnergy >=0 );
    }
}
