// The art that the code needs from a prefab. Art is not drawn here: a prefab loads as a blank placeholder. But where
// the code needs a part that only the prefab holds (a child, a component, a collider, a camera, a named value), the
// host places that part, in its plainest form, when the prefab loads: the program and the tests get the same.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Art
{
	// Prefab path (as loaded from Resources) -> what to place on it.
	static readonly Dictionary<string, Action<Transform>> prefabs = new Dictionary<string, Action<Transform>>
	{
		// A button's label is its first child (read with GetChild(0)).
		{ "UI/BuyPveView", p => Children(p, "Content/buyBtn/Label", "Content/closeBtn/Label") },
		{ "UI/GoldPointingView", p => Children(p, "Content/GP/Btn_right/Label") },
		// The cloth trial's chapters: buttons named by their ClothTrialConfig (and LevelConfig) ids.
		{ "UI/ClothTrialView", p => Buttons(p, "Content/Main/ChapterParent/35500", "Content/Main/ChapterParent/35501") },
		// The fighter exam's chooser: a team card's drop trigger (a 2D trigger, with the mark shown while the slot is empty as
		// its first child) and the card dragged onto it (a 2D trigger with a Rigidbody2D).
		{ "UI/FighterExamView", p =>
			{
				Children(p, "chooseRole/Content/prefabRoot/card/trigger/add");
				Trigger2D(p.Find("chooseRole/Content/prefabRoot/card/trigger"), 100f);
				Trigger2D(p.Find("chooseRole/Content/tempRole/hero"), 10f).gameObject.AddComponent<Rigidbody2D>();
			} },
		// The multi-arena's round info: its cooldown row is a widget (the code hides the cooldown label's parent widget).
		{ "UI/ArenaMoreView", p => p.Find("ArenaCurrentInfo/Content/infoContent/info/FightCD").gameObject.AddComponent<UIWidget>() },
	};

	public static void Place(string path, GameObject prefab)
	{
		if (prefabs.TryGetValue(path, out Action<Transform> place)) place(prefab.transform);
		if (scripts.TryGetValue(path, out Action<Transform> carry)) carry(prefab.transform);
	}

	// The game's own scripts. Unity answers GetComponent with null for a script that an object doesn't carry, and code
	// that adds its script when it is absent rests on that; so a blank placeholder carries none (Engine.IsScript) but
	// those placed here, the scripts that the code shows a prefab carries: a component read with no AddComponent
	// fallback. A script is a component type of the game's assemblies, but the framework's widgets and prefab data
	// (src/Framework/UI: F-widgets, ViewInfo, the Inspector entries), which stay blank art as NGUI's widgets do.
	static readonly string[] gameAssemblies = { "Assembly-CSharp", "Framework", "BattleSystem" };
	static readonly Type[] blankArt =
	{
		typeof(FUILabel), typeof(FUIButton), typeof(FUITexture), typeof(FUIScrollView), typeof(FUIProgress), typeof(FUINumber),
		typeof(FUISound), typeof(FUIToggleTween), typeof(NoopUIScrollView), typeof(AutoDefaultAtlasSprite), typeof(TweenLabelNumber),
		typeof(InspectorDictionary), typeof(InspectorDictionaryEx), typeof(InspectorAddScriptArgs), typeof(InspectorPlayUIEffect),
		typeof(InspectorSetRenderQueue),
	};

	public static bool IsScript(Type type) =>
		Array.IndexOf(gameAssemblies, type.Assembly.GetName().Name) >= 0 && !Array.Exists(blankArt, t => t.IsAssignableFrom(type));

	// Prefab path -> the scripts it carries.
	static readonly Dictionary<string, Action<Transform>> scripts = new Dictionary<string, Action<Transform>>
	{
		// ArcheryBattleView's effects read their ShaderQueue at once.
		{ "UI/ArcheryView", p => Carry(p.Find("ArcheryBattleView/Tips/ArcheryTipsView/Content"), typeof(ShaderQueue),
			"EffectPre", "BoomEffect", "FireEffect", "AccumulateEffect") },
		// ArenaMoreEditTeam's hero card in a slot (a copy of Temple).
		{ "UI/ArenaMoreView", p => Made(p, typeof(HeroItemCommon), "ArenaChooseRole/Temple/InfoRoot") },
		// TechEffectItem's donation widget under the tech screen's Content (an internal class, named).
		{ "UI/SociatySystemView", p => Made(p, Runtime.GetType("SociatySienceWidget"), "SociatyTech/Content/SociatySienceWidget") },
	};

	// The script on the prefab's child at each path ("" the root).
	static void Carry(Transform prefab, Type script, params string[] paths)
	{
		foreach (string path in paths) prefab.Find(path).gameObject.AddComponent(script);
	}

	// A child that the code makes, with its script, when Find misses it. On blank art Find makes it instead, and the
	// code takes its branch for one already made: it carries the script the code reads there, inactive until the code
	// shows it (the prefab's copies don't run it).
	static void Made(Transform prefab, Type script, string path)
	{
		Carry(prefab, script, path);
		prefab.Find(path).gameObject.SetActive(false);
	}

	// On blank art Find makes the children it looks for.
	static void Children(Transform prefab, params string[] paths)
	{
		foreach (string path in paths) prefab.Find(path);
	}

	static void Buttons(Transform prefab, params string[] paths)
	{
		foreach (string path in paths) prefab.Find(path).gameObject.AddComponent<FUIButton>();
	}

	static BoxCollider2D Trigger2D(Transform at, float size)
	{
		var box = at.gameObject.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(size, size);
		return box;
	}
}
