/*
 * Fills a hero portrait widget from a RoleConfig: icon, stage frame sprites, stage-plus marker,
 * optional star row, position badge, level box and HP/power bars. Awake caches every child by a
 * fixed path, so the prefab hierarchy must match those paths before any other method runs.
 * OnRefresh is the main entry point. SetPressCallBack and the click callback passed to OnRefresh
 * share one FUIButton, which GetIconButton creates on the icon the first time it is needed.
 * OnRefreshByCfg sets the level box and then refreshes with the default arguments.
 */
using UnityEngine;

public class HeroItemCommon : BaseViewWidgets
{
    Transform mTransform;
    public FUITexture UI_Icon;
    public UISprite UI_inside;
    public UISprite UI_outside;

    private UISprite m_HP;
    private UISprite m_Power;
    private Transform mStagePlus;

    public UILabel UI_lv;

    private Vector3 mPressMousePos;

    UIGrid m_uiGrid;
    float m_starCellWidth;
    GameObject m_starBack;
    GameObject m_starPrefab;

    UISprite mPos;

    string m_uid;
    public string m_sid;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        UI_Icon = mTransform.Find("Content/Icon").GetComponent<FUITexture>();
        UI_inside = mTransform.Find("Content/frame/inside").GetComponent<UISprite>();
        UI_outside = mTransform.Find("Content/frame/outside").GetComponent<UISprite>();
        mStagePlus = mTransform.Find("Content/frame/StagePlus");
        UI_lv = mTransform.Find("Content/lv/Label").GetComponent<UILabel>();

        m_HP = mTransform.Find("Content/Hp").GetComponent<UISprite>();
        m_Power = mTransform.Find("Content/power").GetComponent<UISprite>();

        m_starBack = mTransform.Find("Content/starBack").gameObject;
        m_uiGrid = mTransform.Find("Content/starBack/starGrid").GetComponent<UIGrid>();
        // The grid's authored cell width is kept here so OnRefresh can restore it after a star
        // count above five has narrowed it.
        m_starCellWidth = m_uiGrid.cellWidth;
        m_starPrefab = mTransform.Find("Content/starPrefab").gameObject;

        mPos = mTransform.Find("Content/pos").GetComponent<UISprite>();

        // The star prefab stays hidden; it is only a template that OnRefresh clones, and each
        // clone is activated on its own.
        m_starPrefab.SetActive(false);
    }
    protected override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// _callback的BOOL:点击按钮时是true,松开按钮时是false.
    /// </summary>
    public void SetPressCallBack(CallBack<GameObject, bool> _callback, object data)
    {
        // The data is stored on the same button whose click callback OnRefresh may set, so both
        // handlers live on one component.
        FUIButton btn = GetIconButton();
        btn.onPressCallBack = _callback;
        btn.Data = data;
    }

    /// <summary>
    /// The collider doubles as a marker: the first call adds collider, drag-scroll and button
    /// together, and later calls return the existing button so only its callback is swapped.
    /// </summary>
    private FUIButton GetIconButton()
    {
        if (UI_Icon.GetComponent<BoxCollider>() == null)
        {
            BoxCollider boxcollider1 = UI_Icon.gameObject.AddComponent<BoxCollider>();
            boxcollider1.size = UI_Icon.localSize;
            UI_Icon.gameObject.AddComponent<UIDragScrollView>();
            return UI_Icon.gameObject.AddComponent<FUIButton>();
        }
        return UI_Icon.GetComponent<FUIButton>();
    }

    /// <summary>
    /// 参数 stage、showagePlus、star、_showStar，未到该阶、星级时传入 false 
    /// </summary>
    public void OnRefresh(RoleConfig _config, int stage = 14, bool _showStage = false, int star = 5, bool _showStar = false, bool _outside = false, CallBack<GameObject> clickCall = null, bool isPos = false)
    {
        // A null config only logs and returns, leaving everything from the previous refresh
        // unchanged.
        if (_config == null)
        {
            Log.error("RoleConfig can not be null.");
            return;
        }
        // The icon loads asynchronously; MakePixelPerfect runs in the load callback so it measures
        // the loaded texture.
        UI_Icon.load(_config.icon, () =>
        {
            UI_Icon.MakePixelPerfect();
        });
        int stageT = stage;
        int starT = star;

        if (isPos)
        {
            mPos.spriteName = GameUtils.GetRolePosSpriteName(_config);
            mPos.gameObject.SetActive(true);
        }

        // When stars or stage are not shown, the config's original values replace the passed ones.
        // Stage-plus below reads the same resolved stage.
        if (!_showStar) starT = _config.originalStar;
        if (!_showStage) stageT = _config.originalStage;

        UI_outside.gameObject.SetActive(_outside);

        UI_inside.spriteName = GameUtils.GetRoleStage2SpriteName(stageT);
        UI_outside.spriteName = GameUtils.GetRoleStage3SpriteName(stageT);

        // Uses stageT, so the marker matches the frame sprites above.
        GameUtils.SetPieceStageShow(mStagePlus, GameUtils.GetStagePlusByQuality(stageT, false), GameUtils.GetStagePlusByQuality(stageT, true));

        m_starBack.SetActive(_showStar);
        if (_showStar)
        {
            int mDepth = m_starBack.GetComponent<UISprite>().depth;
            // Old stars are removed before cloning, so repeated refreshes don't pile up; starT
            // copies are added, e.g. 3 gives three children and zero or less gives none.
            Utils.clearChild(m_uiGrid.transform);
            for (int i = 0; i < starT; i++)
            {
                GameObject _itemChild = NGUITools.AddChild(m_uiGrid.gameObject, m_starPrefab);
                _itemChild.SetActive(true);
                _itemChild.transform.localScale = Vector3.one * 0.55f;
                // Each star is drawn one depth above the starBack sprite so it renders over it.
                _itemChild.GetComponent<UISprite>().depth = mDepth + 1;
            }
            // More than five stars are packed tighter; five or fewer get the grid's own width back.
            if (starT > 5)
            {
                // For example, starT = 7 sets cellWidth to 10, and a later refresh with 4 stars
                // puts the cached width back.
                m_uiGrid.cellWidth = 10;
            }
            else
            {
                m_uiGrid.cellWidth = m_starCellWidth;
            }
            // Layout is requested through DelayRun, which sets repositionNow for the grid to apply
            // once the clones exist.
            DelayRun(() => { m_uiGrid.repositionNow = true; });
        }

        if (clickCall != null)
        {
            // Like SetPressCallBack, components are added only once; later calls swap the callback.
            GetIconButton().OnClickCallback = clickCall;
        }
    }

    public void OnSetLevel(int level)
    {
        // Any level of 0 or less hides the whole level box (the label's parent), not just the
        // text.
        if (level > 0)
        {
            UI_lv.transform.parent.gameObject.SetActive(true);
            UI_lv.text = level.ToString();
        }
        else
        {
            UI_lv.transform.parent.gameObject.SetActive(false);
        }
    }

    public void OnSetBloodAndPower(float _bloodPercent, float _powerPercent)
    {
        // Both bars are shown on every call, and nothing here hides them again. The values go
        // straight into fillAmount, which reads 0 to 1 for a filled sprite; 0.5 fills half.
        m_HP.gameObject.SetActive(true);
        m_Power.gameObject.SetActive(true);
        m_HP.fillAmount = _bloodPercent;
        m_Power.fillAmount = _powerPercent;
    }

    public void OnRefreshByCfg(RoleConfig _config, bool isShowLv = false)
    {
        // The level box is shown or hidden before the refresh. OnRefresh is then called with its
        // defaults, so stage and star come from the config's original values, stars and the outer
        // frame stay hidden, and no click handler is added.
        UI_lv.transform.parent.gameObject.SetActive(isShowLv);
        this.OnRefresh(_config);
    }
}
