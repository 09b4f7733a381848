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
	};

	public static void Place(string path, GameObject prefab)
	{
		if (prefabs.TryGetValue(path, out Action<Transform> place)) place(prefab.transform);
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
