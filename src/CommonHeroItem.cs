/*
 * Shows one hero as a head card with frame, level, stage marks, stars, position icon and optional
 * HP and power bars. HeroItemInfo carries what to show: built from a RoleData it copies star,
 * stage, level and config and looks up the player's skin; built with a bool it describes an empty
 * slot. CommonHeroItem.OnRefresh applies an info object and toggles each part on or off from its
 * flags, and it can be called again on the same card. Press handling and the bars are set
 * separately through SetPressCallBack and OnSetBloodAndPower.
 */
using UnityEngine;

public class HeroItemInfo : Skin
{
    /// <summary>
    /// Star and Stage have defaults that are used only when ShowStar or ShowStage is set and no
    /// RoleData constructor overwrote them.
    /// </summary>
    public int Star = 5;
    public int Stage = 14;
    public RoleConfig RoleCfg;

    public int Lv;
    public UnityEngine.Vector3 LvPos;

    public bool ShowLv, ShowStage, ShowStar;
    public bool Outside;
    public bool IsPos, IsClick;

    /// <summary>
    /// Becomes the icon button's click handler on every refresh; null clears any earlier handler.
    /// </summary>
    public CallBack<GameObject> ClickCall;

    public object PressCalldata;
    public CallBack<GameObject, bool> PressCall;

    public bool IsShowWaitAdd = false;

    public HeroItemInfo()
    {

    }
    public HeroItemInfo(RoleData role)
    {
        // HeroSid and SkinSid are inherited from Skin; SkinSid holds the player's chosen skin for
        // this hero and decides which head OnRefresh loads.
        RoleCfg = role.baseData; Star = role.Star; Stage = role.Stage; Lv = role.Lv;
        HeroSid = RoleCfg.Sid;
        SkinSid = RoleSkinModel.inst.GetMySkinSidBy(HeroSid);
    }
    /// <summary>
    /// Leaves RoleCfg null, so OnRefresh hides all hero parts and shows at most the wait-to-add
    /// mark.
    /// </summary>
    public HeroItemInfo(bool isShowWaitAdd)
    {
        this.IsShowWaitAdd = isShowWaitAdd;
    }
}

public class CommonHeroItem : BaseViewWidgets
{
    #region UI Members
    private UISprite WaitAdd;
    Transform mTransform;
    public FUITexture UI_Icon;
    public FUIButton UI_Icon_Btn;
    public UISprite UI_inside;
    public UISprite UI_outside;
    UISprite m_HP = null;
    UISprite m_Power = null;
    Transform mStagePlus;
    Transform UI_Lv_Root;
    public FUILabel UI_lv;
    #endregion

    Vector3 mPressMousePos;

    UIGrid m_uiGrid;
    GameObject m_starBack;
    GameObject m_starPrefab;
    UISprite mPos;
    string m_uid;
    public string m_sid;
    BoxCollider m_BoxCollider;



    /// <summary>
    /// Caches every part once; the star prefab is hidden so that it serves only as a template for
    /// the clones made in OnRefresh.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        WaitAdd = find<UISprite>(transform, "Content/waitAdd");
        mTransform = transform;
        UI_Icon = mTransform.Find("Content/Icon").GetComponent<FUITexture>();
        UI_Icon_Btn = UI_Icon.GetComponent<FUIButton>();
        m_BoxCollider = UI_Icon.GetComponent<BoxCollider>();

        UI_inside = mTransform.Find("Content/frame/inside").GetComponent<UISprite>();

        UI_outside = mTransform.Find("Content/frame/outside").GetComponent<UISprite>();
        mStagePlus = mTransform.Find("Content/frame/StagePlus");

        UI_Lv_Root = mTransform.Find("Content/lv");
        UI_lv = mTransform.Find("Content/lv/Label").GetComponent<FUILabel>();

        m_HP = mTransform.Find("Content/Hp").GetComponent<UISprite>();
        m_Power = mTransform.Find("Content/power").GetComponent<UISprite>();

        m_starBack = mTransform.Find("Content/starBack").gameObject;
        m_uiGrid = mTransform.Find("Content/starBack/starGrid").GetComponent<UIGrid>();
        m_starPrefab = mTransform.Find("Content/starPrefab").gameObject;
        mPos = mTransform.Find("Content/pos").GetComponent<UISprite>();
        m_starPrefab.SetActive(false);
    }


    /// <summary>
    /// Fills the card from info. Without a RoleCfg the card is an empty slot that can only show
    /// the wait-to-add mark. Stage and star fall back to the config's originals when not shown.
    /// </summary>
    public void OnRefresh(HeroItemInfo info)
    {
        bool hasRole = info.RoleCfg != null;
        WaitAdd.gameObject.SetActive(info.IsShowWaitAdd);
        UI_Icon.gameObject.SetActive(hasRole);
        UI_inside.gameObject.SetActive(hasRole);
        UI_outside.gameObject.SetActive(hasRole && info.Outside);
        mStagePlus.gameObject.SetActive(hasRole && info.ShowStage);
        UI_Lv_Root.gameObject.SetActive(hasRole && info.ShowLv);
        m_starBack.SetActive(hasRole && info.ShowStar);
        mPos.gameObject.SetActive(hasRole && info.IsPos);
        // Empty slots and cards without IsClick get no collider, so taps on them are ignored.
        m_BoxCollider.enabled = hasRole && info.IsClick;
        UI_Icon_Btn.OnClickCallback = info.ClickCall;
        // A press handler is replaced only when one is supplied; otherwise the previous handler
        // and data stay on the button.
        if (info.PressCall != null)
            SetPressCallBack(info.PressCall, info.PressCalldata);
        if (!hasRole)
            return;

        m_sid = info.RoleCfg.Sid;
        // A skin sid picks the skin's head; without one the hero's own head is shown.
        UI_Icon.load(string.IsNullOrEmpty(info.SkinSid) ? info.RoleCfg.icon : RoleSkinModel.inst.GetSkinIconPathBy(info.SkinSid, false));

        // With ShowStage off the config's original stage still picks the frame sprites, so the
        // frame colour is always set for a hero.
        int stage = info.ShowStage ? info.Stage : info.RoleCfg.originalStage;
        int star = info.ShowStar ? info.Star : info.RoleCfg.originalStar;
        UI_inside.spriteName = GameUtils.GetRoleStage2SpriteName(stage);
        UI_outside.spriteName = GameUtils.GetRoleStage3SpriteName(stage);
        GameUtils.SetPieceStageShow(mStagePlus, GameUtils.GetStagePlusByQuality(stage, false), GameUtils.GetStagePlusByQuality(stage, true));

        if (info.IsPos)
            mPos.spriteName = GameUtils.GetRolePosSpriteName(info.RoleCfg);

        if (info.ShowLv)
        {
            UI_lv.text = info.Lv.ToString();
            // A zero LvPos leaves the level badge where the prefab placed it.
            if (info.LvPos != Vector3.zero)
                UI_Lv_Root.localPosition = info.LvPos;
        }

        // Old stars are cleared first so a reused card does not stack them.
        Utils.clearChild(m_uiGrid.transform);
        if (info.ShowStar)
        {
            for (int i = 0; i < star; i++)
            {
                GameObject starObj = NGUITools.AddChild(m_uiGrid.gameObject, m_starPrefab);
                starObj.SetActive(true);
                starObj.transform.localScale = Vector3.one * 0.55f;
            }
            m_uiGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// The data is stored on the button so the press handler can read it from there.
    /// </summary>
    public void SetPressCallBack(CallBack<GameObject, bool> call, object data)
    {
        UI_Icon_Btn.onPressCallBack = call;
        UI_Icon_Btn.Data = data;
    }

    /// <summary>
    /// Shows both bars and sets their fill, where 0 is empty and 1 is full.
    /// </summary>
    public void OnSetBloodAndPower(float bloodPercent, float powerPercent)
    {
        m_HP.gameObject.SetActive(true);
        m_Power.gameObject.SetActive(true);
        m_HP.fillAmount = bloodPercent;
        m_Power.fillAmount = powerPercent;
    }
}
