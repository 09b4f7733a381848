/*
 * Tints a battle role with the Weak shader and, when IsStill is set, freezes its animator. Init
 * saves each renderer's original shader in LastShader or borrows that map from an earlier
 * instance. LateUpdate puts the tint back whenever the shader has been swapped away. OnDestroy
 * either passes the restore duty to another instance on the role or puts the saved shaders back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Random = UnityEngine.Random;

public class WeakBuffEffect : EffectScript
{
	public Dictionary<Material, Shader> LastShader;

	public bool mIsStill = true;
	public Renderer[] Mats;
	Shader newShader;
	Color col;
	public bool IsRecoverShader = true;
	public override void Init(InspectorEffect args, BattleRoleView roleView)
	{
		base.Init(args, roleView);
		var a = args.DicGet("IsStill");
		if (a != null) mIsStill = a.Str == "1";
		var b = args.DicGet("Color");
		if (b != null) {
			// Expects four comma-separated floats in r,g,b,a order.
			var tempArr = b.Str.Split(',');
			col = new Color(tempArr[0].ToFloat(), tempArr[1].ToFloat(), tempArr[2].ToFloat(), tempArr[3].ToFloat());
		}
		else {
			col = new Color(0.32f, 1, 0.32f, 0.5f);
		}
		if (mIsStill) {
			RoleView.Anim.speed = 0;
			RoleView.Anim.enabled = false;
		}
		Mats = roleView.Anim.GetComponentsInChildren<Renderer>(true);
		LastShader = new Dictionary<Material, Shader>();
		var b1 = false;
		// An earlier WeakBuffEffect hands over. It stops restoring on destroy unless handed back, and its saved
		// original shaders are shared, so the tint is never saved as an original.
		for (int i = 0; i < RoleView.Effect.EffectList.Count; i++) {
			var hasWeakBuff = RoleView.Effect.EffectList[i] as WeakBuffEffect;

			if (hasWeakBuff != null) {
				b1 = true;
				hasWeakBuff.IsRecoverShader = false;
				LastShader = hasWeakBuff.LastShader;
			}
		}
		newShader = Shader.Find(@"Saint/Effect/Weak");
		if (!b1)
			for (int i = 0; i < Mats.Length; i++) {
				if (Mats[i].transform.name == "shadow")
					continue;
				// Keys are the renderers' own material instances; later reads of a renderer's
				// material return that same instance, so OnDestroy finds them again.
				LastShader[Mats[i].material] = Mats[i].material.shader;
				Mats[i].material.shader = newShader;
				Mats[i].material.SetColor("_MulCol", col);
			}
	}
	protected override void Update()
	{
		base.Update();
		if (mIsStill) {
			// A superseded instance leaves the animator to the one that took over.
			if (IsRecoverShader) {
				RoleView.Anim.speed = 0;
				RoleView.Anim.enabled = false;
			}
		}
	}
	void LateUpdate()
	{
		for (int i = 0; i < Mats.Length; i++) {
			if (Mats[i].transform.name == "shadow")
				continue;
			if (Mats[i].material.shader != newShader) {
				Mats[i].material.shader = newShader;
				Mats[i].material.SetColor("_MulCol", col);
			}
		}
	}
	protected override void OnDestroy()
	{
		if (RoleView.BattleRole != null && IsRecoverShader) {
			if (RoleView.Anim != null) {
				RoleView.Anim.speed = 1;
				RoleView.Anim.enabled = true;
			}
			WeakBuffEffect next = null;
			for (int i = 0; i < RoleView.Effect.EffectList.Count; i++) {
				var other = RoleView.Effect.EffectList[i] as WeakBuffEffect;
				// The last other instance found takes the restore duty and keeps the tint; the
				// original shaders return only when none remains.
				if (other != null && other != this)
					next = other;
			}
			if (next != null)
				next.IsRecoverShader = true;
			else
				for (int i = 0; i < Mats.Length; i++) {
					if (LastShader.ContainsKey(Mats[i].material))
						Mats[i].material.shader = LastShader[Mats[i].material];
				}
		}
		base.OnDestroy();
	}
}
