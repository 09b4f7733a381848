/*
 * Shows the stack count of a buff as an "x" label refreshed every frame; the buff is looked up
 * once by id in Init. If no such buff was found, the label is left unchanged.
 */
using UnityEngine;

public class SuperpostionEffect : EffectScript
{
    private TextMesh mLabel;
    private string mBuffId;
    private BattleSystem.Buff mBuff;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        mLabel = args.DicGet("Label").Transf.GetComponent<TextMesh>();
        mBuffId = args.DicGet("BuffId").Str;
        mBuff = roleView.BattleRole.Buff.GetBuffListFirst(mBuffId);
    }

    protected override void Update()
    {
        base.Update();

        if (mBuff != null)
            mLabel.text = "x" + mBuff.SuperpositionCount;        
    }

    protected override void OnDestroy()
    {
        mBuff = null;
        mLabel = null;
        base.OnDestroy();
    }
}
