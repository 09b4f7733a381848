using System.Collections;
using UnityEngine;

public delegate void AssetLoadComplateCallBack(AssetsData data, params object[] args);

/// <summary>
/// One loaded asset. In this build (FGame.isDebug) assets come from Resources, so there is no
/// asset bundle behind it.
/// </summary>
public class AssetsData
{
	public string Path;
	/// <summary>The main asset (a GameObject prefab, a Texture2D or a TextAsset).</summary>
	public Object DebugObj;
	public Object[] AllLoadedObj = new Object[0];
	public string Error;

	public AssetsData(string path, Object obj, string error = null) {
		Path = path;
		DebugObj = obj;
		Error = error;
		if (obj != null) AllLoadedObj = new Object[] { obj };
	}

	public bool GetError() {
		return !string.IsNullOrEmpty(Error);
	}

	/// <summary>Resources-loaded assets have no bundle.</summary>
	public Object GetAssetBundle() {
		return null;
	}

	/// <summary>unloadAll also unloads the loaded non-prefab assets.</summary>
	public void Dispose(bool unloadAll) {
		if (unloadAll && DebugObj != null && !(DebugObj is GameObject)) Resources.UnloadAsset(DebugObj);
		DebugObj = null;
		AllLoadedObj = new Object[0];
	}
}

/// <summary>
/// Asset loader (MainGame adds it). Callbacks arrive on a later frame, except load(.., false, ..)
/// which answers at once.
/// </summary>
public class Assets : MonoBehaviour
{
	private static Assets mInst;

	private static Assets Inst {
		get {
			if (mInst == null) mInst = new GameObject("Assets").AddComponent<Assets>();
			return mInst;
		}
	}

	void Awake() {
		mInst = this;
	}

	void OnDestroy() {
		if (mInst == this) mInst = null;
	}

	/// <summary>Reads the asset at a Resources path; the type follows the path's root folder.</summary>
	public static Object LoadAsset(string path) {
		if (path.StartsWith(Paths.TEX_ROOT)) return Resources.Load<Texture2D>(path);
		Object obj = Resources.Load(path);
		if (obj is TextAsset || obj is GameObject) return obj;
		return Resources.Load<GameObject>(path);
	}

	public static void load(string path, AssetLoadComplateCallBack callback) {
		load(path, true, callback);
	}

	public static void load(string path, bool isAsync, AssetLoadComplateCallBack callback) {
		if (!isAsync) {
			complete(path, callback);
			return;
		}
		Inst.StartCoroutine(delayLoad(path, callback));
	}

	private static IEnumerator delayLoad(string path, AssetLoadComplateCallBack callback) {
		yield return null;
		complete(path, callback);
	}

	private static void complete(string path, AssetLoadComplateCallBack callback) {
		Object obj = LoadAsset(path);
		var data = new AssetsData(path, obj, obj == null ? "Asset Not Found : " + path : null);
		if (callback != null) callback(data, path);
	}

	/// <summary>Reads a file URL with WWW; the callback gets (data, path, www).</summary>
	public static void loadWww(string path, bool isAsync, AssetLoadComplateCallBack callback) {
		Inst.StartCoroutine(wwwLoad(path, callback));
	}

	private static IEnumerator wwwLoad(string path, AssetLoadComplateCallBack callback) {
		WWW w = new WWW(path);
		yield return w;
		if (w.error != null) Log.error("Assets.loadWww", path, w.error);
		if (callback != null) callback(new AssetsData(path, null, w.error), path, w);
	}

	/// <summary>Scenes are built into the player here, so there is nothing to load before LoadLevel.</summary>
	public static void loadScenes(string path, bool isAsync, AssetLoadComplateCallBack callback, object[] args) {
		Inst.StartCoroutine(sceneLoad(path, callback, args));
	}

	private static IEnumerator sceneLoad(string path, AssetLoadComplateCallBack callback, object[] args) {
		yield return null;
		if (callback != null) callback(new AssetsData(path, null), args);
	}
}
