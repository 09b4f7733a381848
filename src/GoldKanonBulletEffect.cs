/*
 * Shows one bullet variant. Init switches every child off, then switches on only the child named
 * by the "name" setting followed by the skill's BulletTriggerCount.
 */
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 -  GoldKanonBulletEffect
/// </summary>
public class GoldKanonBulletEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);

        for (var i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActive(false);

        var tmpSkillData = RoleView.BattleRole.Data.GetSkillData(args.DicGet("skillId").Str);
        if (null != tmpSkillData)
        {
            // Example: name "Bullet" with a count of 3 looks for a child called "Bullet3"; no
            // match leaves all children off.
            var tmpEffect = transform.Find(args.DicGet("name").Str + tmpSkillData.BulletTriggerCount);
            if (null != tmpEffect) tmpEffect.gameObject.SetActive(true);
        }
    }
}
