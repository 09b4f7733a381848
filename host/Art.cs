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
		// The multi-arena's round info: its cooldown row is a widget (the code hides the cooldown label's parent widget).
		{ "UI/ArenaMoreView", p => p.Find("ArenaCurrentInfo/Content/infoContent/info/FightCD").gameObject.AddComponent<UIWidget>() },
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
}
