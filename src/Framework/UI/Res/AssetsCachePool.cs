using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cached asset and the objects that use it. It may be released once every object in
/// GameObjRefList is destroyed and CacheTime seconds have passed since LastActionTime.
/// </summary>
public class CacheInfoData
{
	public const float DEFAULT_CACHE_TIME = 30f;

	public string Path;
	public AssetsData assetsData;
	public List<GameObject> GameObjRefList = new List<GameObject>();
	public float CacheTime = DEFAULT_CACHE_TIME;
	public float LastActionTime;

	public bool IsInUse() {
		GameObjRefList.RemoveAll(go => go == null);
		return GameObjRefList.Count > 0;
	}
}

/// <summary>
/// Loads assets once and shares them. Requests for a path that is still loading wait in
/// sameLoadDic and are all answered when it completes.
/// </summary>
public class AssetsCachePool
{
	public class LoadRequest
	{
		public GameObject Owner;
		public bool HasOwner;
		public CallBack<CacheInfoData, object[]> OnComplete;
		public object[] Args;
	}

	public static Dictionary<string, CacheInfoData> cacheDic = new Dictionary<string, CacheInfoData>();
	public static Dictionary<string, List<LoadRequest>> sameLoadDic = new Dictionary<string, List<LoadRequest>>();

	/// <summary>
	/// owner, when given, is added to the asset's references; if it is destroyed before the load
	/// completes, its callback is dropped. args reach the callback as its second argument.
	/// </summary>
	public static void Load(GameObject owner, string path, CallBack<CacheInfoData, object[]> onComplete, params object[] args) {
		load(owner, path, onComplete, args, false);
	}

	/// <summary>Loads the asset into the cache ahead of use.</summary>
	public static void Load(GameObject owner, string path) {
		load(owner, path, null, new object[0], false);
	}

	/// <summary>Like Load, but the asset is released as soon as nothing refers to it.</summary>
	public static void LoadCanUnloadAsset(GameObject owner, string path, CallBack<CacheInfoData, object[]> onComplete, params object[] args) {
		load(owner, path, onComplete, args, true);
	}

	private static void load(GameObject owner, string path, CallBack<CacheInfoData, object[]> onComplete, object[] args, bool canUnload) {
		var req = new LoadRequest { Owner = owner, HasOwner = owner != null, OnComplete = onComplete, Args = args };
		CacheInfoData info;
		if (cacheDic.TryGetValue(path, out info)) {
			answer(info, req);
			return;
		}
		List<LoadRequest> list;
		if (sameLoadDic.TryGetValue(path, out list)) {
			list.Add(req);
			return;
		}
		sameLoadDic[path] = new List<LoadRequest> { req };
		Assets.load(path, delegate (AssetsData data, object[] a) {
			List<LoadRequest> waiting;
			if (!sameLoadDic.TryGetValue(path, out waiting)) waiting = new List<LoadRequest>();
			sameLoadDic.Remove(path);
			if (data.GetError()) {
				Log.error("AssetsCachePool.Load", data.Error);
				for (int i = 0; i < waiting.Count; i++)
					if (waiting[i].OnComplete != null) waiting[i].OnComplete(null, waiting[i].Args);
				return;
			}
			var cache = new CacheInfoData { Path = path, assetsData = data };
			if (canUnload) cache.CacheTime = 0;
			cacheDic[path] = cache;
			for (int i = 0; i < waiting.Count; i++) answer(cache, waiting[i]);
		});
	}

	private static void answer(CacheInfoData info, LoadRequest req) {
		info.LastActionTime = Time.time;
		if (req.HasOwner) {
			if (req.Owner == null) return;
			info.GameObjRefList.Add(req.Owner);
		}
		if (req.OnComplete != null) req.OnComplete(info, req.Args);
	}

	public static CacheInfoData GetFromCache(string path) {
		CacheInfoData info;
		cacheDic.TryGetValue(path, out info);
		return info;
	}

	/// <summary>The requests waiting on a path that is loading, or null.</summary>
	public static List<LoadRequest> GetLoadingAsset(string path) {
		List<LoadRequest> list;
		sameLoadDic.TryGetValue(path, out list);
		return list;
	}

	/// <summary>Drops unreferenced assets whose cache time is over; isForce ignores the time.</summary>
	public static void Release(bool isForce = false) {
		var keys = new List<string>();
		foreach (var kv in cacheDic) {
			var info = kv.Value;
			if (info.IsInUse()) continue;
			if (isForce || Time.time - info.LastActionTime >= info.CacheTime) keys.Add(kv.Key);
		}
		for (int i = 0; i < keys.Count; i++) {
			cacheDic[keys[i]].assetsData.Dispose(false);
			cacheDic.Remove(keys[i]);
		}
	}
}
