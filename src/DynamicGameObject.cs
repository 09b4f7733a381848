/*
 * Creates an empty GameObject that loads a prefab by asset path through AssetsCachePool, adds it
 * as a child and then calls an optional callback with itself. Loading starts in Start rather than
 * in Create, so a caller can reparent the returned object first.
 */
using UnityEngine;

public class DynamicGameObject : MonoBehaviour
{
    protected CallBack<DynamicGameObject> mCallback;
    protected string mAssetsPath = "";

    public GameObject LoadedAssets { get; protected set; }

    public static DynamicGameObject Create(string assetsPath, CallBack<DynamicGameObject> callback = null)
    {
        var go = new GameObject("Dynamic Game Object");
        var dgo = go.AddComponent<DynamicGameObject>();
        dgo.mCallback = callback;
        dgo.mAssetsPath = assetsPath;

        return dgo;
    }

    protected virtual void Start()
    {
        AssetsCachePool.Load(gameObject, mAssetsPath, onAssetsLoadComplete);
    }

    protected virtual void onAssetsLoadComplete(CacheInfoData ad, object[] args)
    {
        // this == null is Unity's check for a destroyed component, so a load that finishes after
        // destruction is dropped; the callback runs only when the asset is a GameObject.
        if (ad == null || this == null) return;
        var res = ad.assetsData.DebugObj as GameObject;
        if (res == null)
            Log.error(GameUtils.GetTransfParentListStr(transform), "DynamicGameObject No Find : " + mAssetsPath);
        else
        {
            LoadedAssets = Utils.addChild(res, transform);
            if (mCallback != null) mCallback(this);
        }
    }
}
