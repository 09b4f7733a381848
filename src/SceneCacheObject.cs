/*
 * Caches loaded Unity objects in a static dictionary keyed by asset path, each entry holding a
 * main object and an optional array of all objects. Entries are added once and read back by path.
 * On a miss, the callback form of get asks AssetsCachePool to load the path and delivers the
 * converted object later, without storing it here. clear either empties everything or, given
 * exclusions, also drops the battle scene's reference holder from the pool entry of each removed
 * path.
 */
using UnityEngine;
using System.Collections.Generic;
public static class SceneCacheObject
{
    public struct CacheInfo
    {
        public Object mainObj;
        public Object[] allObj;
    }
    private static Dictionary<string, CacheInfo> cacheDic = new Dictionary<string, CacheInfo>();
    public static void add(string path,Object mainObj,Object[] allObj=null)
    {
        // The first entry for a path wins; later adds with the same path are ignored rather than
        // replacing it.
        if (cacheDic.ContainsKey(path)) return;
        SceneCacheObject.CacheInfo cache = new SceneCacheObject.CacheInfo();
        cache.allObj = allObj;
        cache.mainObj = mainObj;
        cacheDic.Add(path,cache);
    }
    public static Object get(string path)
    {   
        CacheInfo cache;
        // On a miss TryGetValue leaves cache as the default struct, so null is returned instead of
        // throwing.
        cacheDic.TryGetValue(path, out cache);
        return cache.mainObj;
    }
    public static T get<T>(string path)where T : Object
    {
        // The cast throws InvalidCastException if the cached object is not a T; a missing path
        // gives null.
        return (T)get(path);
    }
    public static void get<T>(string path, CallBack<T> callback)where T : Object
    {
        if (contains(path))
        {
            callback.Invoke(get<T>(path));
        }
        else
        {
            Log.l("No cache assets", path);

            AssetsCachePool.Load(null, path, (cacheInfo, args) =>
                {
                    // A null result means nothing was loaded, and callback is then never invoked.
                    if (cacheInfo == null) return;
                    cacheInfo.CacheTime = 6;
                    var t = Utils.UObjConver<T>(cacheInfo.assetsData.DebugObj);
                    callback(t);
                });
        }
    }
    public static bool contains(string path)
    {
        return cacheDic.ContainsKey(path);
    }
    public static void remove(string path)
    {
        cacheDic.Remove(path);
    }
    public static void clear(params string [] excludes)
    {
        if(excludes.Length !=0)
        {
            // Keys are copied first because removing entries while enumerating the dictionary
            // would throw.
            string[] keys= new string[cacheDic.Count];
            cacheDic.Keys.CopyTo(keys, 0);
            for(int i =0;i<keys.Length;i++)
            {
                if(System.Array.IndexOf(excludes, keys[i]) ==-1)
                {
                    CacheInfoData cacheInfo = AssetsCachePool.GetFromCache(keys[i]);
                    if(cacheInfo !=null)
                    {
                        cacheInfo.GameObjRefList.Remove(BattleSceneManager.inst.CacheMng.CacheRefGo);
                    }
                    cacheDic.Remove(keys[i]);
                }
            }
        }
        else
        {
            // Unlike the exclusion branch, this branch leaves the pool entries' GameObjRefList
            // untouched.
            cacheDic.Clear();
        }
    }
}
