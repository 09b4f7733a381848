using UnityEngine;

/// <summary>
/// Shorthands on Transform and GameObject for the helpers of Utils and GameUtils
/// (transform.FindObj&lt;UILabel&gt;("Name"), grid.transform.clearChild(), go.AddChild(prefab)...).
/// </summary>
public static class TransformEx
{
	/// <summary>The T on the child at path, or null when there is none.</summary>
	public static T FindObj<T>(this Transform root, string path) where T : Component
	{
		return Utils.FindObj<T>(root, path);
	}

	/// <summary>The T on the child of go at path, or null.</summary>
	public static T find<T>(this GameObject go, string path) where T : Component
	{
		return Utils.FindObj<T>(go.transform, path);
	}

	/// <summary>Hides and destroys every child (the destroy takes effect at the end of the frame).</summary>
	public static void clearChild(this Transform container)
	{
		Utils.clearChild(container);
	}

	/// <summary>Hides and destroys every descendant, keeping the root.</summary>
	public static void TransfClearChilds(this Transform root)
	{
		GameUtils.TransfClearChilds(root);
	}

	/// <summary>With notModifyTransform the child keeps its local position, rotation and scale.</summary>
	public static void setParent(this Transform child, Transform parent, bool notModifyTransform = true)
	{
		Utils.setParent(child, parent, notModifyTransform);
	}

	/// <summary>The gap between the two on the x axis only.</summary>
	public static float distance(this Transform from, Transform to)
	{
		return Utils.distance(from, to);
	}

	/// <summary>A copy of prefab at local zero under parent; returns the copy's T.</summary>
	public static T addChild<T>(this Transform prefab, Transform parent) where T : Component
	{
		return Utils.addChild(prefab.gameObject, parent).GetComponent<T>();
	}

	/// <summary>A copy of prefab under parent (NGUITools.AddChild: local zero, parent's layer).</summary>
	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		return NGUITools.AddChild(parent, prefab);
	}

	/// <summary>Adds the script named script (a class name) to the object.</summary>
	public static Component AddScript(this GameObject go, string script)
	{
		return GameUtils.AddScript(go, script);
	}

	public static Component AddScript(this Transform transf, string script)
	{
		return GameUtils.AddScript(transf, script);
	}

	public static T AddScript<T>(this GameObject go) where T : Component
	{
		return GameUtils.AddScript<T>(go);
	}

	public static T AddScript<T>(this Transform transf) where T : Component
	{
		return GameUtils.AddScript<T>(transf);
	}

	/// <summary>The T on the object, added first when it has none.</summary>
	public static T GetScript<T>(this Transform transf) where T : MonoBehaviour
	{
		return GameUtils.GetScript<T>(transf);
	}

	/// <summary>
	/// A copy of the widget prefab source under parent with its T script, made by the view that
	/// holds parent (BaseView.GetWidgets), so the widget belongs to that view.
	/// </summary>
	public static T GetWidgets<T>(this Transform source, Transform parent) where T : BaseViewWidgets
	{
		BaseView owner = parent != null ? parent.GetComponentInParent<BaseView>() : null;
		if (owner != null) return owner.GetWidgets<T>(source, parent);
		Transform copy = Object.Instantiate(source);
		copy.gameObject.SetActive(true);
		if (parent != null) Utils.setParent(copy, parent, true);
		T widgets = GameUtils.AddScript<T>(copy);
		widgets.Init();
		return widgets;
	}
}
