/*
 * Shows the resonance panel for the current suit type: a list of resonance tiers, each marked
 * active or inactive by how many roles of that suit are already owned, and below it two grids of
 * hero portraits, owned and not owned. Awake caches widget references and the shared ClothModel,
 * and Start wires the close button. Each OnShow calls UpdateData, which rebuilds the tier rows and
 * then InitHero, which rebuilds both portrait grids and moves the tips label and the second grid
 * below however many rows the first grid fills. SetHeroItem creates each portrait and picks its
 * click action: owned portraits open that hero's cloth page, and the others prepare the soul stone
 * for the composite view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClothGongMingView : BaseViewWidgets
{
    // 临时不做规范关于命名和下划线类型 因为有2种规范写法
    private Transform m_transform;
    //关闭按钮
    private FUIButton mCloseBtn;
    //scrollview
    private UIScrollView mScrollView;
    //grid
    private UIGrid mGrid;
    //显示的item
    private GameObject mItem;
    //title
    private GameObject mTitle;
    //模型
    private ClothModel mModel;
    // 当前星级
    private int mCurrentStar;
    // ---第二部分信息---

    //英雄头像item
    private GameObject m_heroItem;

    // 拥有此头像的grid
    private UIGrid m_gridHasOwn;
    // 没有此头像的grid
    private UIGrid m_gridNotOwn;
    private UISprite m_clothIcon;
    //提示
    private GameObject m_tips;

    /// <summary>
    /// 调用一次
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Cached transform used for the lookups of the second section below.
        m_transform = transform;
        string aPath = "Content/";
        mCloseBtn = Utils.FindObj<FUIButton>(transform, aPath + "CloseBtn");
        mScrollView = Utils.FindObj<UIScrollView>(transform, aPath + "Inner/ScrollContent/Scroll View");
        // The grid is searched under the scroll view, so the scroll view path must resolve first.
        mGrid = Utils.FindObj<UIGrid>(mScrollView.transform, "Grid");
        mItem = transform.Find(aPath + "Inner/ScrollContent/Item").gameObject;
        // The item is only a template; it is hidden here and each clone made in UpdateData is
        // activated on its own.
        mItem.SetActive(false);
        mTitle = transform.Find(aPath + "Inner/Title2").gameObject;

        // ---第二部分信息---

        m_heroItem = m_transform.Find("Content/Inner/heroItem").gameObject;
        m_gridHasOwn = m_transform.Find("Content/Inner/Scroll ViewHero/Grid1").GetComponent<UIGrid>();
        m_gridNotOwn = m_transform.Find("Content/Inner/Scroll ViewHero/Grid2").GetComponent<UIGrid>();
        m_clothIcon = m_transform.Find("Content/Inner/Title2/icon").GetComponent<UISprite>();
        m_tips = m_transform.Find("Content/Inner/Scroll ViewHero/Tips").gameObject;
        m_tips.GetComponent<UILabel>().text = Lang.get("HeroSYTips");
        find<UILabel>(transform, "Content/Inner/Tips").text = Lang.get("HeroSYDes");

        // Every later refresh reads the suit config and role id from this model, so Awake must run
        // before UpdateData.
        mModel = ClothModel.Inst;
    }

    /// <summary>
    /// 显示之前一次
    /// </summary>
    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// 显示时 和 关闭后再起显示
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        // Refreshing on every show keeps counts current after changes made while the view was
        // hidden.
        UpdateData();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void UpdateData()
    {
        string aStoleName = mModel.MStoleConfig().GmName; //套装名称
        StoleResponseConfig aGmInfo = mModel.GetRoleCurrentResponseEffect(mModel.mRoleID);
        List<StoleConfig> aInHasCallList = mModel.GetStoleResponseInHasCallRoleListByStoleType(mModel.MStoleConfig().type);

        // Number of owned roles of this suit type; it is compared against each tier's required
        // count below.
        int aInHasCallCount = aInHasCallList.Count;

        // Stays 0 when the role has no current resonance effect, so the header reads for example
        // "3/0".
        int aGmHasCount = 0;
        if (aGmInfo != null)
        {
            aGmHasCount = aGmInfo.count;
        }

        // 更新名称
        Utils.FindObj<UILabel>(mTitle.transform, "Name").text = Lang.get("ScriptLang_227") + aStoleName;
        // 已收集数量
        Utils.FindObj<UILabel>(mTitle.transform, "Info").text = Lang.get("ScriptLang_228") + aInHasCallCount + "/" + aGmHasCount;

        // 根据当前装备信息 来判定事件效果显示
        List<StoleResponseConfig> aList = mModel.GetResponseBaseInfoByType(mModel.MStoleConfig().type);

        // Icon name is built from the suit type, e.g. type 2 gives "cloth_gm_2".
        m_clothIcon.spriteName = "cloth_gm_" + mModel.MStoleConfig().type;

        // Rows from the previous refresh are cleared before the current set is added.
        Utils.clearChild(mGrid.transform);
        for (int i = 0; i < aList.Count; i++)
        {
            var aConfig = aList[i];
            var aGo = GameObject.Instantiate(mItem.gameObject);
            // Assigning transform.parent keeps the world transform, so local position and scale
            // are reset on the next two lines.
            aGo.transform.parent = mGrid.transform;
            aGo.transform.localPosition = Vector3.zero;
            aGo.transform.localScale = Vector3.one;
            aGo.gameObject.SetActive(true);

            UILabel aName = Utils.FindObj<UILabel>(aGo.transform, "Name");
            UILabel aInfo = Utils.FindObj<UILabel>(aGo.transform, "Info");
            // 显示需要收集的数量
            aName.text = Lang.get("heroCollect") + aConfig.count + Lang.get("AwardTipsView_tips5");
            // A tier counts as active once the owned count reaches it: with 3 owned, tiers needing
            // 2 or 3 show the active text and a tier needing 4 shows the inactive one.
            if (aInHasCallList.Count >= aConfig.count)
            {
                aInfo.text = Lang.get("ScriptLang_229", aConfig.responseDes); //激活共鸣效果
            }
            else
            {
                aInfo.text = Lang.get("ScriptLang_230", aConfig.responseDes); // 未激活共鸣效果
            }
        }

        mGrid.Reposition();

        // Portrait grids are rebuilt after the tier list on every refresh.
        InitHero();
    }

    // --------------- 个人共鸣相关代码 --------------- 

    private void InitHero()
    {
        // 显示的列表

        Utils.clearChild(m_gridHasOwn.transform);
        Utils.clearChild(m_gridNotOwn.transform);
        var mTempGroupStoleList = ClothModel.Inst.GetAllStoleListInHasCall(mModel.MStoleConfig().type);
        int aCount = mTempGroupStoleList.Count;
        for (var i = 0; i < aCount; i++)
        {
            // Owned portraits pass their IsMakeUp flag, so owned but unmade heroes are still
            // darkened.
            SetHeroItem(mTempGroupStoleList[i].baseData.roleId, mTempGroupStoleList[i].IsMakeUp, m_gridHasOwn, true);
        }

        // repositionNow defers layout to the grid's next update, unlike Reposition above.
        m_gridHasOwn.repositionNow = true;

        var aPos = m_tips.transform.localPosition;

        // Ceiling division of portraits by the per-line count: 7 portraits at 5 per line gives
        // (7+4)/5 = 2 rows, and 0 portraits gives 0 rows.
        int aRow = (aCount + m_gridHasOwn.maxPerLine - 1) / m_gridHasOwn.maxPerLine;

        // Tips sit the height of the filled rows below the owned grid, raised by 20: grid y 0,
        // cellHeight 100 and 2 rows give -180.
        float aTempY = m_gridHasOwn.transform.localPosition.y - m_gridHasOwn.cellHeight * aRow + 20;

        m_tips.transform.localPosition = new Vector3(aPos.x, aTempY, 0f);

        aPos = m_gridNotOwn.transform.localPosition;
        // The not-owned grid always starts 50 units below the tips label.
        m_gridNotOwn.transform.localPosition = new Vector3(aPos.x, m_tips.transform.localPosition.y - 50, 0f);

        var mTempOutGroupStoleList = ClothModel.Inst.GetAllStoleListInNotCall(mModel.MStoleConfig().type);
        int aCount2 = mTempOutGroupStoleList.Count;
        for (var i = 0; i < aCount2; i++)
        {
            // Not-owned portraits always pass isMake false, so all of them are drawn black.
            SetHeroItem(mTempOutGroupStoleList[i].roleId, false, m_gridNotOwn, false);
        }

        m_gridNotOwn.repositionNow = true;
    }

    // 设置英雄图片基本信息
    private void SetHeroItem(string id, bool isMake, UIGrid grid, bool isCall)
    {
        // The clone is added before the role lookup; when the role config is missing it is left
        // without icon or click handler.
        GameObject aHeroGo = NGUITools.AddChild(grid.gameObject, m_heroItem);
        RoleConfig aRoleInfo = GameConfig.get<RoleConfig>(id);
        if (aRoleInfo == null)
            return;
        aHeroGo.gameObject.SetActive(true);
        aHeroGo.GetComponent<FUITexture>().load(aRoleInfo.icon);

        //不可激活
        UISprite stageBg = aHeroGo.transform.Find("stageBg").GetComponent<UISprite>();

        // Texture and every button state are set black so hover or press does not bring back the
        // normal color.
        if (!isMake)
        {
            aHeroGo.GetComponent<FUITexture>().color = Color.black;

            FUIButton cButton = aHeroGo.GetComponent<FUIButton>();
            cButton.defaultColor = Color.black;
            cButton.pressed = Color.black;
            cButton.hover = Color.black;
        }

        if (!isCall)
        {
            stageBg.color = Color.black;

            aHeroGo.GetComponent<FUIButton>().OnClickCallback = (obj => {
                // The click looks up the role's summon config to find its soul stone item; an
                // unknown item is only logged.
                var aConfig = Config.get<RoleSummonConfig>(id);
                var cConfig = Config.get<ItemConfig>(aConfig.stoneId);
                if (cConfig == null)
                {
                    Log.l("the soul stone " + aConfig.stoneId + " not exist.");
                    return;
                }
                // Item id, count 1 and role are stored in HeroRoleModel before the event, so the
                // view that opens can read them.
                HeroRoleModel.inst.SetMRoleEquipInfo(cConfig.id, 1, aRoleInfo);

                GlobalEvent.dispatch(eEventName.CompositeAndEquipmentViewShow);
            });
        }
        else
        {
            aHeroGo.GetComponent<FUIButton>().OnClickCallback = (obj =>
            {
                HeroRoleView mHeroRoleView = Facade.getModuleView<HeroRoleController,HeroRoleView>();
                // This view closes only when the hero role view is found; otherwise the click does
                // nothing.
                if (mHeroRoleView != null)
                {
                    Close();
                    mHeroRoleView.GoIntoAnyoneHeroCloth(id);
                }
            });
        }
    }
}
