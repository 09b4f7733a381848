/*
 * Renders one role model through this object's own camera into a RenderTexture and assigns that
 * texture to an FUITexture in the UI. Init or initt caches the model mount point and the camera,
 * and Start limits the camera to the role layer. Each init variant binds a texture to the camera
 * and creates the model with ShowRoleEx.Create. In the creation callback it moves the model onto
 * the role layer and sets its pose, and only then hands the texture to the UI and calls the
 * caller's callback. OnDestroy releases the temporary texture and runs any callback stored by
 * CloseWiget(CallBack).
 */
using System.Collections.Generic;
using UnityEngine;
public class RenderView : BaseViewWidgets
{
    /// <summary>
    /// 抽奖卡牌模型的最大 数量
    /// </summary>
    const int MAX_ROLE_COUNT = 5;
   
    GameObject ModelPoint;
    
    Camera mainCamera;
    
     GameObject gameObj;
     ShowRoleEx ex;


    public RenderTexture mainRenderTexture;

    CallBack closeCall;

    public override void Init()
    {
        base.Init();
        ModelPoint = transform.Find("leftRootPoint").gameObject;
        mainCamera = transform.GetComponent<Camera>();
    }
    /// <summary>
    /// Makes the same lookups as Init, for use where Init is not called.
    /// </summary>
    public void initt() {
        ModelPoint = transform.Find("leftRootPoint").gameObject;
        mainCamera = transform.GetComponent<Camera>();
    }

    protected override void Start()
    {
        base.Start();
        int layerint = Def.LAYER.role.GetHashCode();
        // The enum's integer value is used as the layer index, and the one-bit mask makes the
        // camera draw only that layer, which is where the init callbacks put each model.
        mainCamera.cullingMask = 1 << layerint;
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    public void releaseRenderTexture()
    {
        if (mainCamera != null)
        {
            // The camera is unbound before the texture is destroyed, so it no longer targets that
            // texture.
            mainCamera.targetTexture = null;
        }
        if (mainRenderTexture != null) GameObject.DestroyImmediate(mainRenderTexture);
        GameObject.DestroyImmediate(gameObj);
    }

    public void init(string sid, FUITexture textue,CallBack<ShowRoleEx> cb, bool left = true)
    {
        

        if (gameObj != null)
        {
            if (textue != null) textue.mainTexture = null;
            releaseRenderTexture();
        }

        // Because initRenderTexture returns any texture already held, the UI texture's width and
        // height matter only when none is held.
        mainRenderTexture = initRenderTexture(textue.width, textue.height, 16);
        mainCamera.targetTexture = mainRenderTexture;
        // An aspect of 1 renders a square view whatever the texture's size.
        mainCamera.aspect = 1;
        ShowRoleEx _ex = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), ModelPoint.gameObject.transform, (ShowRoleEx ex) =>
        {
            Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
            Utils.clearChild(ModelPoint.transform);
            // Only the right-side case rotates the mount; the left case keeps the rotation it
            // already has.
            if (!left) ModelPoint.transform.localRotation = Quaternion.Euler(0, -131.85f, 0);
            Transform _t = ex.gameObject.transform;
            _t.localPosition = Vector3.zero;
            _t.localRotation = Quaternion.identity;
            _t.localScale = Vector3.one;
            // The UI texture receives the render only after the model is posed, so nothing is
            // shown while it loads.
            textue.mainTexture = mainRenderTexture;
            if (cb != null)
            {
                cb(ex);
             }
        });
    }

    // 需要对 模型进行 比例的调整，以适应 不同界面不同大小的区域
    public void initForView(string sid, FUITexture texture, CallBack<ShowRoleEx> cb, float rotate = 180f,float scale = 230, float postionY = -165f,float postionZ = 244f,float camSize = 0.43f, int rdWight = -1, int rdHight = -1)
    {
        if (gameObj != null)
        {
            if (texture != null) texture.mainTexture = null;
            releaseRenderTexture();
        }
        ModelPoint.transform.localScale = new Vector3(scale, scale, scale);
        ModelPoint.transform.localPosition = new Vector3(ModelPoint.transform.localPosition.x, postionY, postionZ);
        // A custom size is used only when rdWight is not -1, and rdHight is then taken as given;
        // otherwise both come from the UI texture.
        if (rdWight != -1)
        {
            mainRenderTexture = initRenderTexture(rdWight, rdHight, 16);
        }
        else
        {
            mainRenderTexture = initRenderTexture(texture.width, texture.height, 16);
        }
        
        mainCamera.targetTexture = mainRenderTexture;
        mainCamera.aspect = 1;
        // camSize is written to orthographicSize, which takes effect when the camera is
        // orthographic; the mount's scale and position above frame the model for this view.
        mainCamera.orthographicSize = camSize;
        ShowRoleEx _ex = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), ModelPoint.gameObject.transform, (ShowRoleEx ex) =>
        {
            Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
            Utils.clearChild(ModelPoint.transform);
            ModelPoint.transform.localRotation = Quaternion.Euler(0,rotate, 0);
            Transform _t = ex.gameObject.transform;
            _t.localPosition = Vector3.zero;
            _t.localRotation = Quaternion.identity;
            _t.localScale = Vector3.one;
            texture.mainTexture = mainRenderTexture;
            Rigidbody _rigidbody = _t.GetComponentInChildren<Rigidbody>();
            // The first rigidbody found under the model is made kinematic, so physics leaves the
            // posed model in place.
            if (null != _rigidbody) _rigidbody.isKinematic = true;
            if (cb != null)
            {
                cb(ex);
            }
        });
    }
    /// <summary>
    /// Works like initForView, but the render size comes before the pose values and there is no
    /// kinematic step.
    /// </summary>
    public void initForVieww(string sid, FUITexture texture, CallBack<ShowRoleEx> cb,int rdWight=-1,int rdHight=-1, float rotate = 180f, float scale = 230, float postionY = -165f, float postionZ = 244f, float camSize = 0.43f)
    {
        if (gameObj != null)
        {
            if (texture != null) texture.mainTexture = null;
            releaseRenderTexture();
        }
        ModelPoint.transform.localScale = new Vector3(scale, scale, scale);
        ModelPoint.transform.localPosition = new Vector3(ModelPoint.transform.localPosition.x, postionY, postionZ);
        if (rdWight != -1)
        {
            mainRenderTexture = initRenderTexture(rdWight, rdHight, 16);
        }
        else
        {
            mainRenderTexture = initRenderTexture(texture.width, texture.height, 16);
        }

        mainCamera.targetTexture = mainRenderTexture;
        mainCamera.aspect = 1;
        mainCamera.orthographicSize = camSize;
        ShowRoleEx _ex = ShowRoleEx.Create(GameConfig.get<RoleConfig>(sid), ModelPoint.gameObject.transform, (ShowRoleEx ex) =>
        {
            Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
            Utils.clearChild(ModelPoint.transform);
            ModelPoint.transform.localRotation = Quaternion.Euler(0, rotate, 0);
            Transform _t = ex.gameObject.transform;
            _t.localPosition = Vector3.zero;
            _t.localRotation = Quaternion.identity;
            _t.localScale = Vector3.one;
            texture.mainTexture = mainRenderTexture;
            if (cb != null)
            {
                cb(ex);
            }
        });
    }
    public void initt(string sid, FUITexture textue, CallBack<ShowRoleEx> cb, bool left = true)
    {


        if (gameObj != null)
        {
            if (textue != null) textue.mainTexture = null;
            releaseRenderTexture();
        }

        mainRenderTexture = initRenderTexture(textue.width, textue.height, 16);
        mainCamera.targetTexture = mainRenderTexture;
        mainCamera.aspect = 1;
        mainCamera.orthographicSize = 0.5f;
        // Unlike the other variants, the sid is looked up in the RoleConfig table directly. A
        // missing sid logs and returns after the texture is already bound to the camera, so the UI
        // texture is not assigned.
        Dictionary<string, ConfigData> sendConfigs = GameConfig.getConfig<RoleConfig>();
        RoleConfig config = null;
        ConfigData data;
        if (sendConfigs.TryGetValue(sid, out data))
        {
            config = (RoleConfig)data;
        }
        else
        {
            Log.error("没有 sid 为 " + sid + " 的角色");
            return;
        }

        // The model is created without a parent and, in the callback, attached under ModelPoint at
        // 1.5 scale.
        ShowRoleEx _ex = ShowRoleEx.Create(config, null, (ShowRoleEx ex) =>
        {
            Utils.setLayer(ex.gameObject, Def.LAYER.role.GetHashCode());
            Utils.clearChild(ModelPoint.transform);
            if (!left)
            {
                // Both sides lower the mount to y -66 and turn it 165 degrees, with the sign
                // mirrored for the right side.
                ModelPoint.transform.localPosition = new Vector3(ModelPoint.transform.localPosition.x, -66, ModelPoint.transform.localPosition.z);
                ModelPoint.transform.localRotation = Quaternion.Euler(0, -165, 0);
            }
            else {
                ModelPoint.transform.localPosition = new Vector3(ModelPoint.transform.localPosition.x, -66, ModelPoint.transform.localPosition.z);
                ModelPoint.transform.localRotation = Quaternion.Euler(0, 165, 0);
            }
            Transform _t = ex.gameObject.transform;
            _t.parent = ModelPoint.gameObject.transform;
            _t.localPosition = Vector3.zero;
            _t.localRotation = Quaternion.identity;
            _t.localScale = new Vector3(1.5f,1.5f,1.5f);
            // The model's first child is moved down by 0.44, and 0.2 to the left for the right
            // side.
            if(left)
            _t.GetChild(0).transform.localPosition = new Vector3(0f,-0.44f, _t.GetChild(0).transform.localPosition.z);
            else
            _t.GetChild(0).transform.localPosition = new Vector3(-0.2f, -0.44f, _t.GetChild(0).transform.localPosition.z);
            textue.mainTexture = mainRenderTexture;
            if (cb != null)
            {
                cb(ex);
            }
        }, true);
    }
    public void DragTextureRotateModel(FUITexture textue) {
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The texture came from RenderTexture.GetTemporary, so it is returned to the temporary
        // pool here; closeCall is the one stored by CloseWiget(CallBack).
        RenderTexture.ReleaseTemporary(mainRenderTexture);
        if (closeCall!=null)
        {
            closeCall();
        }
    }
    public void CloseWiget()
    {
        OnClose();
        GlobalEvent.dispatch(eEventName.ChooswRoleWigetsClose);
    }

    public void CloseWiget(CallBack call)
    {
        // The callback is kept until OnDestroy instead of running on close.
        closeCall = call;
        OnClose();
        GlobalEvent.dispatch(eEventName.ChooswRoleWigetsClose);
    }


    public RenderTexture initRenderTexture(int width, int height, int depth)
    {
        if (mainRenderTexture != null)
            return mainRenderTexture;

        // Point filtering samples the render without smoothing between texels.
        RenderTexture texture = RenderTexture.GetTemporary(width, height, depth, RenderTextureFormat.Default);
        texture.filterMode = FilterMode.Point;

        return texture;
    }


    public GameObject Get3DModel()
    {
        // Returns the mount point, not the model; the model sits under it.
        return ModelPoint;
    }
}
