using System.Collections.Generic;
using UnityEngine;

/// <summary>A script that InspectorAddScriptEx adds and then configures from its entries.</summary>
public interface IInitialization
{
	void Init(InspectorAddScriptEx args);
}

/// <summary>Named values set on a prefab in the editor (strings, Transforms, vectors, assets).</summary>
public class InspectorDictionaryEx : MonoBehaviour
{
	[System.Serializable]
	public class DicValue
	{
		public string Str;
		public Transform Transf;
		public Vector3 Vector;
		public Object Obj;
	}

	/// <summary>The entries as the prefab holds them: Unity serializes lists, so a copy made by Instantiate carries these.</summary>
	public List<string> Keys = new List<string>();
	public List<DicValue> Values = new List<DicValue>();
	private Dictionary<string, DicValue> mInspectorDic;

	public Dictionary<string, DicValue> InspectorDic {
		get {
			if (mInspectorDic == null) {
				mInspectorDic = new Dictionary<string, DicValue>();
				for (int i = 0; i < Keys.Count && i < Values.Count; i++) mInspectorDic[Keys[i]] = Values[i];
			}
			return mInspectorDic;
		}
	}

	/// <summary>The entry, or null when the prefab has none under this key.</summary>
	public DicValue DicGet(string key) {
		DicValue v;
		if (InspectorDic == null || key == null || !InspectorDic.TryGetValue(key, out v)) return null;
		return v;
	}
}

/// <summary>
/// Adds the script named ScriptName to its object on Awake and, when it is an IInitialization,
/// hands it these entries.
/// </summary>
public class InspectorAddScriptEx : InspectorDictionaryEx
{
	public string ScriptName;

	protected virtual void Awake() {
		if (string.IsNullOrEmpty(ScriptName)) return;
		var type = Runtime.GetType(ScriptName, false);
		if (type == null) return;
		var script = gameObject.AddComponent(type) as IInitialization;
		if (script != null) script.Init(this);
	}
}

/// <summary>Number arguments set on a prefab for a script on the same object.</summary>
public class InspectorAddScriptArgs : MonoBehaviour
{
	public float[] FloatArgs = new float[0];
}

/// <summary>
/// Settings of a battle effect prefab: the EffectScript class to run, where it attaches, its
/// offset and its life time (DestroyTime &lt;= 0: it lives until removed).
/// </summary>
public class InspectorEffect : InspectorDictionaryEx
{
	public string EffectScript = "EffectScript";
	public bool BindToCreator;
	public Vector3 Offset;
	public float DestroyTime = -1;

	/// <summary>A copy of this object under parent, at the parent's origin; returns the copy's T.</summary>
	public T addChild<T>(Transform parent) where T : Component {
		var go = Object.Instantiate(gameObject);
		go.name = gameObject.name;
		go.transform.SetParent(parent, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		return go.GetComponent<T>();
	}
}

/// <summary>Effect entries of a model, one table for each facing (InspectorDic is the forward one).</summary>
public class InspectorEffectLinkTool : InspectorDictionaryEx
{
	public Dictionary<string, DicValue> BackInspectorDic = new Dictionary<string, DicValue>();

	public DicValue DicGet(string key, bool dirForward) {
		if (dirForward) return DicGet(key);
		DicValue v;
		if (BackInspectorDic == null || key == null || !BackInspectorDic.TryGetValue(key, out v)) return null;
		return v;
	}
}

/// <summary>
/// Plays a UI effect: loads Paths.getUIEffect(EffectName) as a child once started (or when
/// EffectName changes later), then dispatches LoadEnd(this). DestoryTime &gt; 0 removes the
/// effect after that many seconds.
/// </summary>
public class InspectorPlayUIEffect : GameEventUnity
{
	public enum eEventName
	{
		LoadEnd,
	}

	[SerializeField]
	private string mEffectName;
	public float DestoryTime = -1;
	private bool mStarted;
	private GameObject mEffect;

	public string EffectName {
		get { return mEffectName; }
		set {
			mEffectName = value;
			if (mStarted) Play();
		}
	}

	protected override void Start() {
		base.Start();
		mStarted = true;
		Play();
	}

	public void Play() {
		if (string.IsNullOrEmpty(mEffectName)) return;
		string name = mEffectName;
		AssetsCachePool.Load(gameObject, Paths.getUIEffect(name), delegate (CacheInfoData info, object[] args) {
			if (info == null || this == null || name != mEffectName) return;
			if (mEffect != null) Destroy(mEffect);
			mEffect = Instantiate(info.assetsData.DebugObj) as GameObject;
			if (mEffect != null) {
				mEffect.transform.SetParent(transform, false);
				info.GameObjRefList.Add(mEffect);
				if (DestoryTime > 0) Destroy(mEffect, DestoryTime);
			}
			DispatchEvent(eEventName.LoadEnd, this);
		});
	}
}

/// <summary>
/// Puts the renderers of this object (IsAll 1: and all its children) Offset above the render
/// queue of the NGUI panel it sits in.
/// </summary>
public class InspectorSetRenderQueue : MonoBehaviour
{
	public int IsAll;
	public int Offset;

	void Start() {
		UpdateQueue();
	}

	public void UpdateQueue() {
		var panel = GetComponentInParent<UIPanel>();
		int queue = (panel != null ? panel.startingRenderQueue : 3000) + Offset;
		Renderer[] renders = IsAll == 1 ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>();
		for (int i = 0; i < renders.Length; i++) {
			var mats = renders[i].materials;
			for (int j = 0; j < mats.Length; j++) mats[j].renderQueue = queue;
		}
	}
}
