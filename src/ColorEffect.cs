/*
 * Tints a role and can freeze its animation while the effect lives. Init reads the settings, swaps
 * the shader on matching renderers under the role's Anim and stores each material's old shader.
 * OnDestroy restores those shaders and sets the animation speed back to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;


public class ColorEffect : EffectScript
{
    public Dictionary<Material, Shader> LastShader;

    public Renderer[] Mats;

    public Color Col;
    public string ShaderName;

    public bool IsStopAnim;
    public override void Init(InspectorEffect args, BattleRoleView roleView)
    {
        base.Init(args, roleView);
        InitData();
        // Nothing is recolored when no shader has this name. Mats and LastShader then both stay
        // null, which the null check in OnDestroy depends on.
        Shader s = Shader.Find(ShaderName);
        if (s != null)
        {
            LastShader = new Dictionary<Material, Shader>();

            Mats = roleView.Anim.GetComponentsInChildren<Renderer>(true);

            for (int i = 0; i < Mats.Length; ++i)
            {
                // Only renderers whose material uses the base sprite shader are changed. Reading
                // Renderer.material gives each renderer its own material instance, and that
                // instance is the key stored in LastShader.
                if (Mats[i].material.shader.name != "Saint/SpriteShaderBase - alphaTwoPic")
                {
                    continue;
                }
                LastShader[Mats[i].material] = Mats[i].material.shader;
                Mats[i].material.shader = s;
                // The tint's alpha is always 0; its RGB comes from the Col vector.
                Mats[i].material.SetColor("_TintColor", Col);

            }
        }

        // Freezing plays idle first and then sets the animator speed to 0.
        if (IsStopAnim)
        {
            RoleView.Play("idle");
            RoleView.Anim.speed = 0;
        }
    }
    protected virtual void InitData()
    {
        // Each setting gets a default first: black, the base sprite shader, and freezing turned
        // on. TryDicGet may then replace it from the effect's entries.
        Vector3 temp = Vector3.zero;

        TryDicGet("Col", ref temp);
        Col = new Color(temp.x, temp.y, temp.z, 0);

        ShaderName = "Saint/SpriteShaderBase - alphaTwoPic";
        TryDicGet("ShaderName", ref ShaderName);

        IsStopAnim = true;
        TryDicGet("IsStopAnim", ref IsStopAnim);
    }

    protected override void Update()
    {
        base.Update();
    }

    private void changeToRock()
    {
    }

    protected override void OnDestroy()
    {
        if (RoleView.BattleRole != null)
        {
            if (RoleView.Anim != null && IsStopAnim)
            {
                RoleView.Anim.speed = 1;
            }
            if (Mats != null)
            {
                for (int i = 0; i < Mats.Length; i++)
                {
                    if (LastShader.ContainsKey(Mats[i].material))
                        Mats[i].material.shader = LastShader[Mats[i].material];
                }
            }
        }
        base.OnDestroy();
    }
}
