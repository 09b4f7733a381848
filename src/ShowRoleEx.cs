/*
 * Shows one role model chosen by role id and model name. A Create method builds a GameObject,
 * attaches this component and calls Init, and Start then loads the model through AssetsCachePool.
 * onLoadComplete either attaches the loaded asset or reuses an instance parked in the static
 * CacheInstantiedDic, then finds the Animator, swaps shaders in DoSaveShader and fires the load
 * callback. Play, MoveTo and MainPlayAnim drive animation and movement, and an action requested
 * before loading is replayed once the Animator exists.
 */
using System.Collections.Generic;
using BattleSystem;
using UnityEngine;

public class ShowRoleEx : SceneObject, IRoleTitleSceneObj
{
    public string CurrentActionName { get; private set; }

    private static GameObject CacheInstantiedRoot = null;
    public Animator Anim;
    public GameObject LoadedAssets { get; private set; }
    public RoleTitleItem TitleItem { get; private set; }
    /// <summary>
    /// Looked up from BattleRoleConfig by RoleSid on every read; null when RoleSid is empty, as
    /// after OnDestroy, or when no config entry exists.
    /// </summary>
    public double[] PointOffsetHead
    {
        get
        {
            if (string.IsNullOrEmpty(RoleSid))
                return null;

            var role = Config.get<BattleRoleConfig>(RoleSid);

            if (role == null)
                return null;

            return role.PointOffsetHead;
        }
    }
    public Transform Transf { get { return transform; } }

    public CacheInfoData CacheInfo { get; private set; }
    public string RoleSid { get; private set; }
    public string RoleModelName { get; private set; }    // role config中表示model的属性在配置表中写的是路径

    /// <summary>
    /// Key into CacheInstantiedDic, so the same role id with a different model name gets its own
    /// cached instance.
    /// </summary>
    public string CacheRoleDicKey
    {
        get
        {
            return string.Format("{0}_{1}", RoleSid, RoleModelName);
        }
    }

    /// <summary>
    /// Only builds the object and stores the values; loading waits for Start, so callback cannot
    /// run before this method returns.
    /// </summary>
    public static ShowRoleEx Create(RoleConfig db, Transform parent, CallBack<ShowRoleEx> callback = null, params object[] args)
    {
        var go = new GameObject("ShowRole:" + db.Sid);

        if (parent != null)
            go.transform.SetParent(parent, false);

        var role = go.AddComponent<ShowRoleEx>();
        role.ArgsData = args;
        role.Init(db.Sid, db.modelRes, callback);
        return role;
    }

    /// <summary>
    /// Same as Create except that the model name comes from modelResName instead of modelRes.
    /// </summary>
    public static ShowRoleEx CreateBy(RoleConfig db, Transform parent, CallBack<ShowRoleEx> callback = null, params object[] args)
    {
        var go = new GameObject("ShowRole:" + db.Sid);

        if (parent != null)
            go.transform.SetParent(parent, false);

        var role = go.AddComponent<ShowRoleEx>();
        role.ArgsData = args;
        role.Init(db.Sid, db.modelResName, callback);
        return role;
    }

    /// <summary>
    /// With isLoadMySkin, the model name comes from RoleSkinModel for the skin's base RoleConfig;
    /// otherwise the skin config's own modelName is used.
    /// </summary>
    public static ShowRoleEx CreateSkinRole(bool isLoadMySkin, RoleSkinConfig db, Transform parent, CallBack<ShowRoleEx> callback = null, params object[] args)
    {
        var go = new GameObject("ShowRole:" + db.roleSid);

        if (parent != null)
            go.transform.SetParent(parent, false);

        var role = go.AddComponent<ShowRoleEx>();
        role.ArgsData = args;
        role.Init(db.roleSid, isLoadMySkin? RoleSkinModel.inst.GetRoleModelResName(GameConfig.get<RoleConfig>(db.roleSid)): db.modelName, callback);
        return role;
    }

    /// <summary>
    /// Only stores values, so calling it again after Start has run does not load another model.
    /// </summary>
    public void Init(string roleSid, string modelName, CallBack<ShowRoleEx> callback = null)
    {
        this.RoleSid = roleSid;
        this.RoleModelName = modelName;

        mLoadComplete = callback;
    }
    public object[] ArgsData;
    protected CallBack<ShowRoleEx> mLoadComplete;

    /// <summary>
    /// Loading starts here rather than in the Create methods, so Init has already set
    /// RoleModelName.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        AssetsCachePool.Load(gameObject, Paths.getModelPath(RoleModelName), onLoadComplete);
    }

    protected virtual void onLoadComplete(CacheInfoData cache, object[] args)
    {
        // Nothing happens, and no callback fires, once RoleSid has been cleared or the cache
        // returned nothing.
        if (string.IsNullOrEmpty(RoleSid) || cache == null)
            return;

        GameObject modelAssetObj = null;
        // The cache asset is attached through Utils.addChild unless the dictionary holds a
        // non-null instance for this key that is inactive in the hierarchy, as one parked by
        // HideCacheInstantied is. An active cached instance is treated as in use and left where it
        // is.
        if (!(CacheInstantiedDic.TryGetValue(CacheRoleDicKey, out modelAssetObj) && CacheInstantiedDic[CacheRoleDicKey] != null) || CacheInstantiedDic[CacheRoleDicKey].activeInHierarchy)
        {
            modelAssetObj = cache.assetsData.DebugObj as GameObject;
            if (modelAssetObj == null)
            {
                Log.error("ShowRoleEx No Find : " + RoleModelName);
                return;
            }
            LoadedAssets = Utils.addChild(modelAssetObj, transform, true);
        }
        else
        {
            // A parked instance is reused only while it still has a child named root; otherwise
            // the cache asset is attached instead.
            var petAvatarRoot = modelAssetObj.transform.Find("root");
            if (petAvatarRoot == null)
            {
                modelAssetObj = cache.assetsData.DebugObj as GameObject;
                LoadedAssets = Utils.addChild(modelAssetObj, transform, true);
            }
            else
            {
                modelAssetObj.transform.SetParent(transform, false);
                LoadedAssets = modelAssetObj;
            }
        }
        CacheInfo = cache;

        // The layer is first copied from the model and, at the end, after the callback has run,
        // forced to the role layer.
        Utils.setLayer(gameObject, LoadedAssets.layer);

        // Requires the model to be the first child, with a child named root carrying the Animator;
        // without it this line throws.
        Anim = transform.GetChild(0).Find("root").GetComponent<Animator>();
        if (Anim.gameObject.GetComponent<RoleEffect>() == null)
            Anim.gameObject.AddComponent<RoleEffect>();

        // Replays any action requested through Play before the Animator was found.
        if (CurrentActionName != null)
            Play(CurrentActionName);

        DoSaveShader();       // 保存shader

        if (mLoadComplete != null)
            mLoadComplete(this);

        Utils.setLayer(gameObject, (int)Def.LAYER.role);
    }

    //移动到某个点
    //toX:     要移动到的目的地X
    //autoDir: 朝向是否自动，意思为尺寸朝向
    public virtual void MoveTo(float toX, bool autoDir, float time = 1f, bool isFastRun = false)
    {
        // autoDir sets x scale to 1 when the target is at or right of the current x, and to -1
        // when it is left.
        if (autoDir)
        {
            transform.localScale = new Vector3(toX >= transform.localPosition.x ? 1 : -1, 1, 1);
        }
        var des = transform.localPosition;
        des.x = toX;

        // Stopping running tweens first lets a new move replace an old one. Fast runs use
        // fastFrontRun for rightward moves and fastBackRun otherwise. The tween is linear in local
        // space and calls MoveToPointComplete at the end.
        iTween.Stop(gameObject);
        Play(isFastRun ? (transform.localPosition.x < des.x ? "fastFrontRun" : "fastBackRun") : "run");
        iTween.MoveTo(this.gameObject, iTween.Hash("position", des, "islocal", true, "time", time, "easeType", iTween.EaseType.linear,
        "f_oncomplete", new CallBack(MoveToPointComplete)));
    }

    /// <summary>
    /// Returns to idle and announces arrival on the global event with this role as its payload.
    /// </summary>
    protected virtual void MoveToPointComplete()
    {
        Play("idle");
        GlobalEvent.dispatch(eShowRoleEvent.MoveToComplete, this);
    }

    /// <summary>
    /// The name is kept even while Anim is null, so onLoadComplete can replay it.
    /// </summary>
    public virtual void Play(string actionName)
    {
        CurrentActionName = actionName;
        if (Anim != null)
            Anim.Play(actionName);
    }

    //播放一次
    public virtual void MainPlayAnim(string actionName, CallBack call = null)
    {
        // Waits for the new clip's length, or 0.01 seconds when no Animator is loaded, then runs
        // call and returns to idle.
        CurrentActionName = actionName;
        float time = 0.01f;
        if (Anim != null)
        {
            Anim.Play(actionName);
            // Play takes effect at the Animator's next update; updating by 0 makes the new state
            // current, so the clip read below is this action's, not the one playing before.
            Anim.Update(0f);
            time = Anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        }
        SetTimeout.add(time, () =>
        {
            if (call != null)
            {
                call();
            }
            if (Anim != null)
                Anim.Play("idle");
        });
    }

    public void CreateTitle()
    {
        TitleItem = Facade.getModule<RoleTitleController>().Create(this, null);
    }

    public void OnSpeek(string sound)
    {
        // GetHashCode on an int-based enum value yields its underlying number, which is passed as
        // the sound type.
        Audio.PlaySound(sound, Def.AudioSoundType.UI.GetHashCode());
    }

    /// <summary>
    /// Acts only on the frame the left button goes down: a ray up to 10000 units returns the hit
    /// object or null, and the callback runs only on a hit.
    /// </summary>
    public static GameObject OnIsClickedRole(Camera _camera, CallBack _callBack = null)
    {
        GameObject _targetRole = null;

        if (Input.GetMouseButtonDown(0))
        {
            var vClick = _camera.ScreenToWorldPoint(Input.mousePosition);
            vClick = _camera.WorldToScreenPoint(vClick);
            Ray _ray = _camera.ScreenPointToRay(vClick);
            RaycastHit _rayHit = new RaycastHit();
            if (Physics.Raycast(_ray, out _rayHit, 10000))
            {
                _targetRole = _rayHit.collider.gameObject;
                if (_callBack != null)
                    _callBack();
            }
        }
        return _targetRole;
    }

    /// <summary>
    /// Clearing RoleSid makes onLoadComplete return early if it runs after this point.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RoleTitleController mod = Facade.getModule<RoleTitleController>();
        if (mod != null)
            mod.Remove(this);

        RoleSid = string.Empty;
    }

    /// <summary>
    /// Registers MainGame's object as a holder on the cache entry and stores LoadedAssets under
    /// this role's key unless a live instance is already there; does nothing before loading
    /// completes.
    /// </summary>
    public void AddCacheInstantied()
    {
        if (CacheInfo == null) return;
        if (!CacheInfo.GameObjRefList.Contains(MainGame.inst.gameObject)) CacheInfo.GameObjRefList.Add(MainGame.inst.gameObject);
        if (!CacheInstantiedDic.ContainsKey(CacheRoleDicKey) || CacheInstantiedDic[CacheRoleDicKey] == null)
            CacheInstantiedDic[CacheRoleDicKey] = LoadedAssets;

    }
    /// <summary>
    /// Drops the holder and the dictionary entry without destroying the instance.
    /// </summary>
    public void RemoveCacheInstantied()
    {
        if (CacheInfo == null) return;
        CacheInfo.GameObjRefList.Remove(MainGame.inst.gameObject);
        CacheInstantiedDic.Remove(CacheRoleDicKey);
    }
    /// <summary>
    /// Shared by all ShowRoleEx objects and keyed by CacheRoleDicKey.
    /// </summary>
    public static Dictionary<string, GameObject> CacheInstantiedDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Parks every cached instance under one inactive root, created on the first call, which hides
    /// it and lets onLoadComplete reuse it; destroyed entries are removed. Keys are copied first
    /// because the dictionary changes during the loop.
    /// </summary>
    public static void HideCacheInstantied()
    {        
        if (CacheInstantiedRoot == null)
        {
            CacheInstantiedRoot = new GameObject("SHOWROLEEX_CACHEINSTANTIEDROOT");
            CacheInstantiedRoot.gameObject.SetActive(false);
        }

        var tRootT = CacheInstantiedRoot.transform;

        var keys = new string[CacheInstantiedDic.Count];
        CacheInstantiedDic.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            if (CacheInstantiedDic[keys[i]] == null) CacheInstantiedDic.Remove(keys[i]);
            else if (CacheInstantiedDic[keys[i]].transform.parent != tRootT)
            {
                CacheInstantiedDic[keys[i]].transform.SetParent(tRootT, false);
            }
        }
    }

    /// <summary>
    /// Shader per renderer name as it stands after DoSaveShader's swap, used by Gray to restore;
    /// renderers sharing a name share one entry.
    /// </summary>
    Dictionary<string, Shader> originalShaderDic = new Dictionary<string, Shader>();
    /// <summary>
    /// For each sprite and mesh renderer that is not named shadow and not yet recorded, a shader
    /// lacking the _ShowRoleEx suffix is handled first. A renderer whose grandparent is named wuqi
    /// has that grandparent hidden; any other renderer is activated and given the suffixed shader.
    /// The shader then on the renderer is recorded, so a later call skips it.
    /// </summary>
    private void DoSaveShader()
    {
        SpriteRenderer[] renders = this.transform.GetComponentsInChildren<SpriteRenderer>();
        
        for (int i = 0; i < renders.Length; i++)
        {   
            if(!renders[i].name.Equals("shadow") && !originalShaderDic.ContainsKey(renders[i].name))
            {
                string shader = renders[i].material.shader.name;
                if (!shader.EndsWith("_ShowRoleEx"))
                {
                    string attachment = renders[i].transform.parent.parent.name;
                    if (attachment.Equals("wuqi"))
                    {
                        renders[i].transform.parent.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        renders[i].gameObject.SetActive(true);
                        renders[i].material.shader = Shader.Find(shader + "_ShowRoleEx");
                    }
                }
                    
                originalShaderDic.Add(renders[i].name, renders[i].material.shader);
            }           
        }

        MeshRenderer[] mrs = this.transform.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < mrs.Length; i++)
        {
            if (!mrs[i].name.Equals("shadow") && !originalShaderDic.ContainsKey(mrs[i].name))
            {
                string shader = mrs[i].material.shader.name;
                if (!shader.EndsWith("_ShowRoleEx"))
                {
                    string attachment = mrs[i].transform.parent.parent.name;
                    if (attachment.Equals("wuqi"))
                    {
                        mrs[i].transform.parent.parent.gameObject.SetActive(false);
                    }
                    else
                    {
                        mrs[i].gameObject.SetActive(true);
                        mrs[i].material.shader = Shader.Find(shader + "_ShowRoleEx");
                    }
                }
                
                originalShaderDic.Add(mrs[i].name, mrs[i].material.shader);
            }
        }
    }

    bool isGray = false;
    /// <summary>
    /// Setting the current value does nothing. Each change gives every recorded renderer a fresh
    /// material copy using the Saint/gray shader or its recorded shader, and unrecorded renderers
    /// are left alone.
    /// </summary>
    public bool Gray
    {
        get
        {
            return isGray;
        }
        set
        {
            if (isGray == value) return;
        
            isGray = value;

            SpriteRenderer[] renders = this.transform.GetComponentsInChildren<SpriteRenderer>();

            Shader gray = Shader.Find("Saint/gray");

            for (int i = 0; i < renders.Length; i++)
            {
                if (originalShaderDic.ContainsKey(renders[i].name))
                {
                    Shader shader = isGray ? gray : originalShaderDic[renders[i].name];
                    Material mat = Object.Instantiate(renders[i].material);
                    mat.shader = shader;
                    renders[i].material = mat;
                }
            }

            MeshRenderer[] mrs = this.transform.GetComponentsInChildren<MeshRenderer>();

            for (int i = 0; i < mrs.Length; i++)
            {
                if (originalShaderDic.ContainsKey(mrs[i].name))
                {
                    Shader shader = isGray ? gray : originalShaderDic[mrs[i].name];
                    Material mat = Object.Instantiate(mrs[i].material);
                    mat.shader = shader;
                    mrs[i].material = mat;
                }
            }
        }
    }

    /// <summary>
    /// With speed 0 the idle state is entered but does not advance until speed is raised again.
    /// </summary>
    public void StopAnim()
    {
        this.Anim.speed = 0;
        this.Play("idle");
    }
}
