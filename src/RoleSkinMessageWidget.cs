/*
 * One skin card in the skin view's list. UpdateView names the GameObject after its index, then
 * shows the skin's name, in-use mark, chosen frame and property text, plus either a locked picture
 * or a live 3D role. The role is rendered by a per-card camera into a temporary RenderTexture
 * shown on mShowTex, which is released on refresh and on destroy. Clicking a card moves the chosen
 * frame using the view's CurChooseSkin, and the global skin-change event refreshes the in-use
 * mark.
 */
using UnityEngine;

public class RoleSkinMessageWidget : BaseViewWidgets
{
    private GameObject mRoot;
    private Camera mCamera3d;
    private Transform mRoleRoot;

    private UISprite mDesc;
    private FUILabel mNameLab;
    private FUILabel mBtnLabel;
    private FUITexture mShowTex;
    private UISprite mBox;
    private FUITexture mState;
    private FUILabel mProps;

    private int mIndex;
    public RoleSkinConfig mData;

    private RenderTexture mRenderTexture;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        Transform trans = this.transform;

        mRoot = trans.Find("root3d").gameObject;
        mCamera3d = find<Camera>(mRoot, "Camera");
        mRoleRoot = mRoot.transform.Find("role");

        mDesc = find<UISprite>(trans, "desc");
        mNameLab = find<FUILabel>(trans, "name/Label");
        mBtnLabel = find<FUILabel>(trans, "commitBtn/Label");
        mShowTex = find<FUITexture>(trans, "showTex");
        mBox = find<UISprite>(trans, "bg");
        mState = find<FUITexture>(trans, "state");
        mProps = find<FUILabel>(trans, "ScrollRect/Table/Label");
    }

    protected override void Start()
    {
        base.Start();
        find<FUIButton>(this.transform, "bg/bg2").OnClickCallback = OnClickSkin;
        // The listener added here is removed in OnDestroy, so destroyed cards stop receiving skin
        // changes.
        GlobalEvent.add(eEventName.RoleChangeSkinMessage, onChangeSkinDone);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.RoleChangeSkinMessage, onChangeSkinDone);
        ReleaseRenderTexture();
    }

    private void ReleaseRenderTexture()
    {
        if (mRenderTexture != null)
        {
            if (mCamera3d != null)
            {
                // The camera is detached before the texture is released, so it never targets a
                // released texture.
                mCamera3d.targetTexture = null;
            }
            RenderTexture.ReleaseTemporary(mRenderTexture);
            mRenderTexture = null;
        }
    }

    public void UpdateView(int index, RoleSkinConfig cfg)
    {
        mData = cfg;
        mIndex = index;
        // The name is the index as text, and OnClickSkin finds the chosen sibling by that name.
        this.name = index + "";

        if (mData.active.Equals(0))
        {
            mNameLab.parent.gameObject.SetActive(false);
        }
        else
        {
            mNameLab.parent.gameObject.SetActive(true);
            mNameLab.text = mData.name;
        }

        // Each card's 3D root gets its own position, 200 apart along x at height 1000. For
        // example, index 0 sits at x 200 and index 2 at x 600.
        mRoot.transform.position = new Vector3(200 * (index + 1), 1000, 0);

        InitView();
        SetRoleShow();
    }

    /// <summary>
    /// 初始化信息
    /// </summary>
    private void InitView()
    {
        mState.gameObject.SetActive(IsCurUseSkin());
        SetChooseState(IsCurChooseSkin());
        InitProp();
    }

    /// <summary>
    /// 属性描述
    /// </summary>
    private void InitProp()
    {
        ///如果没有消耗数据认为这是初始皮肤  
        if (mData.cost.Length == 0)
        {
            mProps.text = Lang.get("User_sceneTitle_1");
        }
        else if (mData.active == 0)
        {
            // The empty-cost check comes first, so a default skin never shows the not-open text
            // even when active is 0.
            mProps.text = Lang.get("HeroSkin_not_open");
        }
        else
        {
            string str = "";
            for (int i = 0; i < mData.prop.Length; i++)
            {
                // Each prop entry is a key and a value. The key is looked up in Lang and the value
                // is shown in green after a plus, with lines joined without a trailing newline.
                str += Lang.get(mData.prop[i][0]);
                str += "[2CF85C]+" + mData.prop[i][1] + "[-]";
                if (i < mData.prop.Length - 1)
                {
                    str += "\n";
                }
            }
            mProps.text = str;
            //处理属性脱离下边框
            if (mData.prop.Length <= 2)
            {
                // Up to two lines are centred lower, at y -18. Three or more are top-anchored at y
                // 8.
                mProps.pivot = UIWidget.Pivot.Center;
                mProps.transform.localPosition = new Vector3(0, -18, 0);
            }
            else
            {
                mProps.pivot = UIWidget.Pivot.Top;
                mProps.transform.localPosition = new Vector3(0, 8, 0);
            }
        }
    }

    /// <summary>
    /// 加载形象
    /// </summary>
    private void SetRoleShow()
    {
        ///没有激活  
        if (mData.active.Equals(0))
        {
            mRoot.gameObject.SetActive(false);
            // The 3D root is hidden, and the locked picture is resized to its native pixel size
            // once it has loaded.
            mShowTex.load("RoleSkin/NotOpen", () =>
            {
                mShowTex.MakePixelPerfect();
            }, true);
        }
        else
        {
            // The texture size is fixed at 240 by 348 before it is used to size the render
            // texture.
            mShowTex.width = 240;
            mShowTex.height = 348;
            // A temporary texture is requested on every call; the one an earlier call took is
            // released first.
            ReleaseRenderTexture();
            mRenderTexture = RenderTexture.GetTemporary(mShowTex.width, mShowTex.height, 1);
            mShowTex.mainTexture = mRenderTexture;
            mCamera3d.targetTexture = mRenderTexture;
            mRoot.gameObject.SetActive(true);
            // Once loaded, the model is placed at the role root's origin.
            ShowRoleEx.CreateSkinRole(false, mData, mRoleRoot, (ShowRoleEx ex) =>
            {
                ex.LoadedAssets.transform.localPosition = Vector3.zero;
            }); ;
        }
    }

    /// <summary>
    /// 点击皮肤
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickSkin(GameObject obj)
    {
        // Clicking the card that is already chosen does nothing. Otherwise the previously chosen
        // card is found by its index name and deselected.
        if (!IsCurChooseSkin())
        {
            RoleSkinMessageWidget widget = transform.parent.Find(((RoleSkinView)RootView).CurChooseSkin + "").GetComponent<RoleSkinMessageWidget>();
            // The selection, CurChooseSkin and the hero head change only when the previously
            // chosen card is found.
            if (widget != null)
            {
                widget.SetChooseState(false);
                SetChooseState(true);
                ((RoleSkinView)RootView).CurChooseSkin = mIndex;
                ((RoleSkinView)RootView).RefreshHeroHead();
            }
        }
    }

    /// <summary>
    /// 设置框的显示
    /// </summary>
    /// <param name="isActive"></param>
    public void SetChooseState(bool isActive)
    {
        if (isActive)
        {
            mBox.spriteName = "skin_box_choose";
        }
        else
        {
            mBox.spriteName = "skin_box";
        }
    }

    /// <summary>
    /// 切换皮肤
    /// </summary>
    /// <param name="args"></param>
    private void onChangeSkinDone(params object[] args)
    {
        // Runs on any skin change, so every card updates its in-use mark, not only the one that
        // was activated.
        mState.gameObject.SetActive(IsCurUseSkin());
    }

    /// <summary>
    /// 当前选中的皮肤
    /// </summary>
    private bool IsCurChooseSkin()
    {
        return ((RoleSkinView)RootView).CurChooseSkin == mIndex;
    }

    /// <summary>
    /// 当前在使用的皮肤
    /// </summary>
    private bool IsCurUseSkin()
    {
        return RoleSkinModel.inst.Current.currentSkinSid == mData.id;
    }
}
