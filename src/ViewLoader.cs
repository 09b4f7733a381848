/*
 * Loads UI resources by name through AssetsCachePool and delivers them to callbacks, with an
 * optional guard on a reference GameObject. When a reference object is given, callbacks are
 * dropped once Unity reports it destroyed. UI effects are instead created as DynamicGameObject
 * instances that load themselves.
 */
using UnityEngine;

public class ViewLoader
{
    public GameObject RefGameObj;

    private bool mIsCheckRefGameObj;
    public ViewLoader(GameObject refGameObj)
    {
        RefGameObj = refGameObj;
        // A null reference at construction turns the check off for good, so a later assignment to
        // RefGameObj is never checked.
        mIsCheckRefGameObj = refGameObj != null;
    }

    public void getOtherRes(string name, CallBack<GameObject, CacheInfoData> callback)
    {
        AssetsCachePool.Load(null, Paths.getOtherRes(name),
            (CacheInfoData info, object[] args) =>
            {
                if (info == null || (mIsCheckRefGameObj && RefGameObj == null)) return;

                // This overload passes the cached asset itself, not an instance, together with its
                // cache info.
                var go = (GameObject)info.assetsData.DebugObj;
                callback(go, info);
            });
    }

    public void getOtherRes(string name, Transform parent, CallBack<GameObject> callback)
    {
        string assetName = Paths.getOtherRes(name);
        AssetsCachePool.Load(null, assetName,
            (CacheInfoData info, object[] args) =>
            {
                if (info == null || (mIsCheckRefGameObj && RefGameObj == null)) return;

                var go = (GameObject)info.assetsData.DebugObj;
                if (go != null)
                {
                    go = Utils.addChild(go, parent);

                    // The new instance is added to the cache entry's GameObjRefList, and the
                    // callback still runs, with null, when the asset is missing.
                    info.GameObjRefList.Add(go);
                }

                if (callback != null)
                    callback(go);
            });
    }
    public void getOtherRes(string name, CallBack<GameObject> callback)
    {
        string assetName = Paths.getOtherRes(name);
        AssetsCachePool.Load(null, assetName,
            (CacheInfoData info, object[] args) =>
            {
                if (info == null || (mIsCheckRefGameObj && RefGameObj == null)) return;

                var go = (GameObject)info.assetsData.DebugObj;
                if (go != null)
                {
                    go = GameObject.Instantiate(go);

                    info.GameObjRefList.Add(go);
                }
                if (callback != null)
                    callback(go);
            });
    }

    /// <summary>
    /// 加载UI特效
    /// </summary>
    public DynamicGameObject getUIEffect(string name, CallBack<DynamicGameObject> callback = null)
    {
        return DynamicGameObject.Create(Paths.getUIEffect(name), callback);
    }

    /// <summary>
    /// 加载UI特效
    /// </summary>
    public DynamicGameObject getUIEffect(string name, Transform parent, CallBack<DynamicGameObject> callback = null)
    {
        var dgo = DynamicGameObject.Create(Paths.getUIEffect(name), callback);
        // SetParent with false keeps the local position, rotation and scale, and the asset loads
        // later in Start under this parent.
        dgo.transform.SetParent(parent, false);
        return dgo;
    }
}
