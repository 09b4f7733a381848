/*
 * Stages a camp-wide skill. Init hides every camp-0 fighter except those with Sid "1000001", plays
 * a half-scale effect on each, and starts the caster's skill_4 animation. Three timers then undo
 * this in order: at 0.5 s the fighters return to the role layer, at 0.8 s gravity is switched on
 * for the matching battle roles, and at 1 s the caster goes back to idle.
 */
using System;
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - GoldAthenaZHDSEffect
/// </summary>
public class GoldAthenaZHDSEffect : EffectScript
{
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
       foreach(KeyValuePair<string,BattleRoleView> kv in BattleSceneManager.inst.CurrentRolesDic[0])
        {
            // The Unity bool conversion of the view skips entries that have been destroyed.
            if(kv.Value && !kv.Value.RoleDB.Sid.Equals("1000001"))
            {
                kv.Value.gameObject.layer = Def.LAYER.hide.GetHashCode();
                // Fighters without an effect component are still hidden but get no effect.
                if (null == kv.Value.Effect)
                {
                    continue;
                }
                GameObject obj = kv.Value.Effect.PlayEffect("GoldAthena+GoldAthena_skill3",true);
                obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                obj.transform.localScale = new Vector3(.5f, .5f, .5f);

            }
        }
        base.Init(args, roleView);
        roleView.Anim.Play("skill_4");
        if(roleView.RoleDB.Sid.Equals("1000001"))
        {
            // When the caster itself has that Sid, this effect object is switched off, though the
            // timers below still run.
            gameObject.SetActive(false);
        }
        SetTimeout.add(.5f,delegate 
        {
            // The timers read the role dictionaries when they fire, so they act on whichever
            // fighters are present at that moment.
            foreach (KeyValuePair<string, BattleRoleView> kv in BattleSceneManager.inst.CurrentRolesDic[0])
            {
                if(kv.Value && !kv.Value.RoleDB.Sid.Equals("1000001"))
                {
                    kv.Value.gameObject.layer = Def.LAYER.role.GetHashCode();
                }
            }
        });
        SetTimeout.add(.8f, delegate
        {
			foreach (var tmpBattleRole in BattleSceneManager.inst.Scene.RolesDic[0])
			{
				if (null != tmpBattleRole.Value && !tmpBattleRole.Value.Data.Sid.Equals("1000001"))
				{
					tmpBattleRole.Value.Force.IsGravity = true;
				}
			}
        });
        SetTimeout.add(1f, delegate
        {
            roleView.Anim.Play("idle");
        });
    }
}
