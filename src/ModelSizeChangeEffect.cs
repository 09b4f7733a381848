using BattleSystem;
using UnityEngine;

public class ModelSizeChangeEffect : EffectScript
{
    public string mBuffId;
    private float mInitScale;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        if (roleView.BattleRole == null) return;
        // If BattleRole is null, mInitScale stays 0, so OnDestroy sets the scale to 0.
        mInitScale = roleView.Scale;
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
