/*
 * Shows a stack counter for a Fenrir buff. Init finds the role's first buff with the configured
 * buffId and the TextMesh under the "label" transform. Each frame, Update writes "x" followed by
 * the buff's FitRoleCount, for example "x3", and hides the label's parent when the count is zero
 * or less.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - FenrirQLTXBuffEffect
/// </summary>
public class FenrirQLTXBuffEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        var buffA = roleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str);
        // With no matching buff, mBuff stays null and Update does only the base work.
        if (buffA == null || buffA.Count == 0) return;
        mBuff = (FenrirQLTXBuff) buffA[0];
        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        mLabelParent = (mLabel.transform.parent).gameObject;
    }

    protected override void Update()
    {
        base.Update();
        if ((mBuff == null)) return;
        if ((mBuff.FitRoleCount > 0))
        {
            mLabelParent.SetActive(true);
            mLabel.text = "x" + mBuff.FitRoleCount;
        }
        else mLabelParent.SetActive(false);
    }

    #region member

    private FenrirQLTXBuff mBuff;
    private TextMesh mLabel;
    private GameObject mLabelParent;

    #endregion
}
