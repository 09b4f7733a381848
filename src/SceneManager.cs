/*
 * Loads scenes additively by name and keeps static maps from each scene name to its root
 * GameObject, its SceneCamera and the asset data of its bundle. LoadScene fetches the scene bundle
 * through Assets, or in debug goes straight to loadSceneComplete. loadSceneComplete shifts the
 * current name to the last, stores the callback and starts the async load. Update polls that load,
 * registers the scene's root and camera once it is done, and then runs the callback. Scene objects
 * are created under a root made on first use and removed by calling Dispose on them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : GameEventUnity
{
    public static string s_CurrentScene = "";
    public static string s_LastScene = "";
    public static Dictionary<string, SceneCamera> s_SceneCameraDic = new Dictionary<string, SceneCamera>();
    public static Dictionary<string, GameObject> s_SceneDic = new Dictionary<string, GameObject>();
    private static Dictionary<string, AssetsData> mSceneCacheAssetsDataDic = new Dictionary<string, AssetsData>();

    private Transform mSceneObjectRoot;
    private AsyncOperation mAsyncLoadScene;
    private CallBack mLoadSceneComplete;
    /// <summary>
    /// 场景物体生成的根节点
    /// </summary>
    public virtual Transform SceneObjectRoot
    {
        get
        {
            // Null until GetSceneObjectRoot has been called once.
            return mSceneObjectRoot;
        }
    }
    /// <summary>
    /// 主镜头属性
    /// </summary>
    public virtual SceneCamera MainCamera
    {
        get
        {
            SceneCamera cameraCtrl = null;
            // Null while the current scene is not yet registered by Update.
            if (s_SceneCameraDic != null && s_CurrentScene != null)
                s_SceneCameraDic.TryGetValue(s_CurrentScene, out cameraCtrl);
            return cameraCtrl;
        }
    }
    public virtual GameObject CurrentScene
    {
        get
        {
            // Throws if the current scene is not registered, including after RemoveAllScene sets
            // the name to null.
            return s_SceneDic[s_CurrentScene];
        }
    }
    public virtual GameObject LastScene
    {
        get
        {
            return s_SceneDic[s_LastScene];
        }
    }
    protected override void Start()
    {
        base.Start();
    }
    public Transform GetSceneObjectRoot()
    {
        if (mSceneObjectRoot == null) mSceneObjectRoot = new GameObject("SceneManager").transform;
        return mSceneObjectRoot;
    }
    protected override void Update()
    {
        base.Update();
        if (mAsyncLoadScene != null)
        {
            if (mAsyncLoadScene.isDone)
            {
                SceneEditorData[] rootList = FindObjectsOfType<SceneEditorData>();
                GameObject obj = null;
                for (int i = 0; i < rootList.Length; ++i)
                {
                    if (rootList[i].name == s_CurrentScene)
                    {
                        obj = rootList[i].gameObject;
                        break;
                    }
                }
                // Without a SceneEditorData named like the scene, or a camera under it, the load
                // stays pending and is retried next frame.
                if (obj == null) return;

                Camera camera = obj.GetComponentInChildren<Camera>();
                if (camera == null) return;
                if (!s_SceneDic.ContainsKey(s_CurrentScene)) s_SceneDic.Add(s_CurrentScene, obj);

                s_SceneCameraDic[s_CurrentScene] = camera.GetComponent<SceneCamera>();
                // A scene camera without a SceneCamera gets one added.
                if (s_SceneCameraDic[s_CurrentScene] == null) s_SceneCameraDic[s_CurrentScene] = camera.gameObject.AddComponent<SceneCamera>();
                // The load is cleared before the callback runs, so it can start another load
                // without that load being erased.
                CallBack complete = mLoadSceneComplete;
                mAsyncLoadScene = null;
                mLoadSceneComplete = null;
                if (complete != null) complete();
            }
        }
    }

    /// <summary>
        /// 添加场景中的物体
        /// </summary>
        /// <param name="obj">想要添加的物体</param>
        /// <param name="sceneObjScript">默认为无特殊功能的SceneObject</param>
    public virtual SceneObject AddSceneObject(GameObject obj, Type sceneObjScript = null, bool instantiate = true)
    {
        if (obj == null)return null;
        if (sceneObjScript == null) sceneObjScript = typeof(SceneObject);
        if (instantiate) obj = GameObject.Instantiate(obj);
        // The hash code suffix keeps names distinct, e.g. "Enemy(Clone)|12345".
        obj.name=obj.name+"|"+obj.GetHashCode();
        Utils.setParent(obj.transform, GetSceneObjectRoot(), true);
        // sceneObjScript must be a SceneObject type, or this cast throws.
        SceneObject sceneObj=(SceneObject)obj.GetComponent(sceneObjScript);
        if (sceneObj == null)
        {
            return (SceneObject)obj.AddComponent(sceneObjScript);
        }
        else
        {
            return sceneObj;
        }
    }

    public virtual void RemoveSceneObject(SceneObject obj)
    {
        obj.Dispose();
    }
    public virtual void ClearSceneObject()
    {
        SceneObject[] objs = GetSceneObjectRoot().GetComponentsInChildren<SceneObject>();
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].Dispose();
        }
    }
    public virtual void LoadScene(string name, CallBack complete)
    {
        // Dropping any earlier operation stops Update from finishing it, so only the latest
        // request is registered.
        mAsyncLoadScene = null;
        if (!FGame.isDebug)
            Assets.loadScenes(Paths.getScenePath(name), false, loadSceneComplete, new object[] { name, complete });
        else
            loadSceneComplete(null, new object[] { name, complete });
    }
    protected virtual void loadSceneComplete(AssetsData info, params object[] args)
    {
        string name = (string)args[0];
        CallBack complete = (CallBack)args[1];
        if (!FGame.isDebug)
        {
            info.GetAssetBundle();
            // Add throws for a name already cached, so a scene must be released by RemoveScene or
            // RemoveAllScene before it is loaded again.
            mSceneCacheAssetsDataDic.Add(name, info);
        }
        s_LastScene = s_CurrentScene;
        s_CurrentScene = name;
        mLoadSceneComplete = complete;
        // Update polls this operation and finishes the registration.
        mAsyncLoadScene = Application.LoadLevelAdditiveAsync(name);
    }
    public virtual void RemoveAllScene()
    {
        Log.l("RemoveAllScene");
        foreach(KeyValuePair<string,GameObject> kv in s_SceneDic)
        {
            // Only scenes that finished registering are unloaded here; s_LastScene is left as it
            // was.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(kv.Key);
        }
        s_CurrentScene = null;
        foreach (AssetsData assetsData in mSceneCacheAssetsDataDic.Values)
        {
            assetsData.Dispose(true);
        }
        mSceneCacheAssetsDataDic.Clear();
        s_SceneDic.Clear();
        s_SceneCameraDic.Clear();
    }
    public virtual void RemoveScene(string name)
    {
       Log.l ("RemoveScene", name);
        GameObject SceneObj= GetLoadedScene(name);
        // Unloading is requested only for a registered scene, but its cached asset data and map
        // entries are dropped either way.
        if(SceneObj !=null)
        {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(name);
        }
        
        if (mSceneCacheAssetsDataDic.ContainsKey(name))
        {
            mSceneCacheAssetsDataDic[name].Dispose(true);
            mSceneCacheAssetsDataDic.Remove(name);
        }
        s_SceneCameraDic.Remove(name);
        s_SceneDic.Remove(name);
        if (s_CurrentScene == name)
        {
            // Removing the current scene makes the last one current again.
            s_CurrentScene = s_LastScene;
        }
        Resources.UnloadUnusedAssets();
    }
    public virtual Dictionary<string, SceneCamera> GetAllSceneCamera()
    {
        return s_SceneCameraDic;
    }
    /// <summary>
        /// 获得已经加载的场景
        /// </summary>
    public virtual GameObject GetLoadedScene(string name)
    {
        GameObject obj=null;
        s_SceneDic.TryGetValue(name, out obj);
        return obj;
    }
    public void DestroyHero()
    {

        // Children are deactivated, not destroyed, and the root must already exist.
        foreach(Transform child in mSceneObjectRoot)
        {
            child.gameObject.SetActive(false);
        }
    }
}
