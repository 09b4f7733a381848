using BattleSystem;
using UnityEngine;

public class ModelSizeChangeEffect : EffectScript
{
    public string mBuffId;
    private float mInitScale;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        // Saved before the BattleRole check, so OnDestroy puts back the scale the role had.
        mInitScale = roleView.Scale;
        if (roleView.BattleRole == null) return;
        // The scale comes from the "scale" value, and the previous scale comes back on destroy.
        roleView.Scale = args.DicGet("scale").Str.ToFloat();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
	if(RoleView != null)
	{
		RoleView.Scale = mInitScale;
	}
    }
}
