using UnityEngine;

/// <summary>The game's label: an NGUI label with formatted text and its language key.</summary>
public class FUILabel : UILabel
{
	/// <summary>Language key the prefab gives this label (read through Lang.get).</summary>
	public string language;

	/// <summary>Sets the text; with args, {0}, {1}.. are replaced as string.Format does.</summary>
	public void setText(string str, params object[] args) {
		if (args == null || args.Length == 0 || str == null) text = str;
		else text = string.Format(str, args);
	}

	/// <summary>The nearest NGUI rect above this label.</summary>
	public UIRect parent {
		get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; }
	}

	/// <summary>Removes BBCode ([ff0000], [b], [-] ...) from the text.</summary>
	public void ClearBBCode() {
		text = NGUIText.StripSymbols(text);
	}
}
