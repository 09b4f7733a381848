using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kind of a view, read from its prefab's ViewInfo. A FullView covers the screen: showing one
/// closes the other full views, and closing one pushes it on the back history.
/// </summary>
public enum eViewType
{
	/// <summary>A window or popup over other views (the default).</summary>
	Window = 0,
	FullView,
	/// <summary>Set while a view closes through CloseAndDispatchFullView, so it skips the FullView close work.</summary>
	EventView,
	/// <summary>The main city screen.</summary>
	MainView,
	/// <summary>Closing it toggles its entry in the back history.</summary>
	Select,
	/// <summary>Stacked over the task screen, which closes once it shows.</summary>
	Stack,
}

/// <summary>
/// Named Transforms of a prefab. A name that was not registered is looked up under the owner with
/// Find and remembered, so a prefab without a filled table still answers.
/// </summary>
public class TransfDictionary : Dictionary<string, Transform>
{
	public Transform Owner;

	public TransfDictionary(Transform owner) {
		Owner = owner;
	}

	public new Transform this[string key] {
		get {
			Transform tf;
			if (TryGetValue(key, out tf) && tf != null) return tf;
			tf = Owner != null ? Owner.Find(key) : null;
			if (tf != null) base[key] = tf;
			return tf;
		}
		set { base[key] = value; }
	}

	public new bool ContainsKey(string key) {
		return this[key] != null;
	}
}

/// <summary>Prefab root component holding named Transforms (TransfDic) for the view code.</summary>
public class InspectorDictionary : MonoBehaviour
{
	/// <summary>The entries as the prefab names them (Unity serializes lists, so a copy made by Instantiate carries these).</summary>
	public List<string> Keys = new List<string>();
	public List<Transform> Transfs = new List<Transform>();
	private TransfDictionary mTransfDic;

	public TransfDictionary TransfDic {
		get {
			// A copy made by Instantiate must look up under its own transform.
			if (mTransfDic == null || mTransfDic.Owner != transform) {
				mTransfDic = new TransfDictionary(transform);
				for (int i = 0; i < Keys.Count && i < Transfs.Count; i++) mTransfDic[Keys[i]] = Transfs[i];
			}
			return mTransfDic;
		}
	}

	public Transform DicGet(string name) {
		return TransfDic[name];
	}

	/// <summary>The named Transform as T: the Transform, its GameObject or its T component.</summary>
	public T DicGet<T>(string name) where T : UnityEngine.Object {
		Transform tf = TransfDic[name];
		if (tf == null) return null;
		if (typeof(T) == typeof(GameObject)) return tf.gameObject as T;
		if (typeof(Transform).IsAssignableFrom(typeof(T))) return tf as T;
		return tf.GetComponent(typeof(T)) as T;
	}
}

/// <summary>Prefab root of a view. A blank one (no prefab data) is a Window that Escape does not close.</summary>
public class ViewInfo : InspectorDictionary
{
	[SerializeField]
	private eViewType mViewType = eViewType.Window;
	public bool IsEscapToClose = false;
	private GameObject mAnimContent;

	public eViewType ViewType {
		get { return mViewType; }
		set { mViewType = value; }
	}

	/// <summary>The animated content root; without one set, the "Content" child.</summary>
	public GameObject UI_AnimContent {
		get {
			if (mAnimContent == null) {
				var tf = transform.Find("Content");
				mAnimContent = tf != null ? tf.gameObject : gameObject;
			}
			return mAnimContent;
		}
		set { mAnimContent = value; }
	}
}

/// <summary>Prefab root of a widget (a part of a view).</summary>
public class ViewInfoWidgets : ViewInfo
{
	public ViewInfo ViewInfo {
		get { return this; }
	}
}

/// <summary>Where a widget class's prefab lives, for tools; the game loads widgets by name.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAssetPathAttribute : Attribute
{
	public string Path;
	public string BundleName;

	public PrefabAssetPathAttribute(string path) {
		Path = path;
	}
}
