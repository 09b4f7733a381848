/*
 * Turns the caster to stone: it can freeze the animator and swaps the role's renderers to a gray
 * shader, restoring both on destroy. Stacked effects share one record of the original shaders, so
 * the gray swap is applied once and only the newest effect restores state.
 */
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

/// <summary>
/// 特效脚本 - RockBuffEffect
/// </summary>
public class RockBuffEffect : EffectScript
{
    /// <summary>
    /// When true, the animator is held disabled; an "IsStill" setting of anything but "1" turns
    /// this off.
    /// </summary>
    public bool mIsStill = true;
    public bool IsRecoverShader = true;
    public Dictionary<Material,Shader> LastShader;
    public Renderer[] Mats;

    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        var arg = args.DicGet("IsStill");
        if (arg != null) mIsStill = arg.Str == "1";
        if (mIsStill)
        {
            RoleView.Anim.speed = 0f;
            RoleView.Anim.enabled = false;
        }

        // Includes inactive renderers so their materials are converted too.
        Mats = roleView.Anim.GetComponentsInChildren<Renderer>(true);
        LastShader = new Dictionary<Material, Shader>();

        var isFounded = false;
        for (var i = 0; i < RoleView.Effect.EffectList.Count; i++)
        {
            // Each RockBuffEffect found in the role's list hands over its LastShader map and gives
            // up restoring, which also stops its per-frame freezing in Update.
            var t = RoleView.Effect.EffectList[i] as RockBuffEffect;
            if (t != null)
            {
                isFounded = true;
                t.IsRecoverShader = false;
                LastShader = t.LastShader;
            }
        }

        if (!isFounded)
        {
            Shader shaderGray = Shader.Find("Saint/gray");
            for (var i = 0; i < Mats.Length; ++i)
            {
                // Renderers named "shadow" keep their shader.
                if (Mats[i].transform.name == "shadow") continue;
                // Reading material gives the renderer's own instance, so these keys match the
                // lookups made in OnDestroy.
                LastShader[Mats[i].material] = Mats[i].material.shader;
                Mats[i].material.shader = shaderGray;
                Mats[i].material.SetColor("_TintColor", new Color(0.2f, 0.2f, 0.2f, 1f));
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (mIsStill && IsRecoverShader)
        {
            RoleView.Anim.speed = 0f;
            RoleView.Anim.enabled = false;
        }
    }

    protected override void OnDestroy()
    {
        // Only the effect that still holds the restore duty resumes animation and puts the
        // original shaders back.
        if (RoleView.BattleRole != null && IsRecoverShader)
        {
            if (RoleView.Anim != null)
            {
                RoleView.Anim.speed = 1f;
                RoleView.Anim.enabled = true;
            }
            for (var i = 0; i < Mats.Length; ++i)
            {
                if (LastShader.ContainsKey(Mats[i].material)) Mats[i].material.shader = LastShader[Mats[i].material];
            }
        }

        base.OnDestroy();
    }
}
