/*
 * Moves camp 1, taken relative to the caster's side, under the Point setting with random x jitter
 * of up to 2 either way. Parents and rotations are restored on destroy.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - SagaSkill2Effect
/// </summary>
public class SagaSkill2Effect : EffectScript
{
    public Transform mPoint;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        mPoint = EffectArgs.InspectorDic["Point"].Transf;
        MovePosToPoint(1, mPoint, -2, 2, true);
    }
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
	RecoverPosPoint();
    }

}
