/*
 * Keeps the caster's object on layer 15 while the effect lives, setting it again each frame if
 * anything changes it, and sets the object to layer 10 when the effect is destroyed.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - HideRoleEffect
/// </summary>
public class HideRoleEffect : EffectScript
{
    private int mHideLayer = 0;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        mHideLayer = 15;
    }

    protected override void Update()
    {
        base.Update();
        if (RoleView.gameObject.layer != mHideLayer) Utils.setLayer(RoleView.gameObject, mHideLayer);
    }

    protected override void OnDestroy()
    {
        Utils.setLayer(RoleView.gameObject, 10);
        base.OnDestroy();
    }
}
