/*
 * Moves the fighters of camp 1, taken relative to the caster's side, onto the Point setting with
 * up to 0.1 of random x jitter and no reparenting. They are restored on destroy.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - IkkiSuperSkillEffect
/// </summary>
public class IkkiSuperSkillEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args,roleView);
        MovePosToPoint(1, args.DicGet("Point").Transf, -0.1f, 0.1f, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RecoverPosPoint();
    }
}
