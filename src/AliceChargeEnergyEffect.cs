/*
 * Shows a charge buff's energy on a role. Init resolves the buff, a count label and a row of
 * energy objects once. Update then redraws all three from the buff's mCurrentEnergy on every
 * frame.
 */
using UnityEngine;
using BattleSystem;
public class AliceChargeEnergyEffect : EffectScript
{
    private GameObject[] mEnergys;
    private TextMesh mLabel;
    private GameObject mLabelParent;
    private AliceChargeEnergyBuff buff;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        // Takes the first buff that matches the configured buffId. The `as` cast yields null if
        // that buff is of a different type.
        buff = roleView.BattleRole.Buff.GetBuff(args.DicGet("buffId").Str)[0] as AliceChargeEnergyBuff;
        mLabel = args.DicGet("label").Transf.GetComponent<TextMesh>();
        mLabelParent = mLabel.transform.parent.gameObject;
        Transform parent = args.DicGet("energyParent").Transf;
        mEnergys = new GameObject[parent.childCount];
        for (int i = 0; i < mEnergys.Length; i++)
        {
            mEnergys[i] = parent.GetChild(i).gameObject;
        }
    }

    protected override void Update()
    {
        base.Update();
        mLabel.text = "x" + buff.mCurrentEnergy;
        // The label's parent is hidden whenever the count is 0 or less. With a count of 2 and five
        // children, children 0 and 1 are shown and children 2 to 4 are hidden.
        mLabelParent.SetActive(buff.mCurrentEnergy > 0);
        for (int i = 0; i < mEnergys.Length; i++)
        {
            mEnergys[i].SetActive(i < buff.mCurrentEnergy);
        }
    }
}
