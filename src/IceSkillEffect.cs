/*
 * Freezes the target in its hurt pose by playing "hurt" and holding the animator speed at zero
 * every frame.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - IceSkillEffect
/// </summary>
public class IceSkillEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        RoleView.Play("hurt");
        RoleView.Anim.speed = 0f;
    }

    protected override void Update()
    {
        base.Update();
        RoleView.Anim.speed = 0f;
    }

    protected override void OnDestroy()
    {        
        // The base removal runs first, so the scan below sees only other ice effects. The animator
        // resumes only when none remain, so overlapping freezes end with the last one.
        base.OnDestroy();
        if (null != RoleView)
        {
            for (var i = 0; i < RoleView.Effect.EffectList.Count; i++)
            {
                if (RoleView.Effect.EffectList[i] is IceSkillEffect)
                    return;
            }
            if (null != RoleView.Anim)
            {
                RoleView.Anim.speed = 1.0f;
            }
        }
    }
}
