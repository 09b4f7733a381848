/*
 * Shows a hero list screen with four tabs (every hero, then the Near, Middle and Far position
 * types) in one of two layouts: big detail cards one per line, or small cards two per line. Awake
 * caches both scroll views and restores the layout flag from PlayerPrefs. Start wires the tab,
 * back and layout buttons and the item callbacks. OnShow builds hero lists from config and selects
 * a tab. Each tab choice rebuilds mItemDataList in ShowContent, then reloads the active scroll
 * view, whose callbacks fill nodes by index. The mScroll* properties follow
 * HeroRoleModel.inst.IsShowDetail, so any change to that flag needs a reload.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 英雄界面
/// </summary>
public class HeroBgView : BaseView
{
    FUIButton mBtnBack;
    List<GameObject> mBtns;
    FUIButton mBtnShow;
    //大卡牌
    Vector3 mBigContentPos = new Vector3(-502, 14, 0);
    /// <summary>
    /// Clip softness for the big-card panel; the Vector3 literal converts implicitly to Vector2,
    /// dropping z.
    /// </summary>
    Vector2 mBigScrollSoftness = new Vector3(20, 50);
    /// <summary>
    /// Node size of a big card in the scroll grid.
    /// </summary>
    int mNodeWidthBig = 200;
    int mNodeHeightBig = 670;
    Vector3 mBigAllFightPos = new Vector3(0, -322);

    //小卡牌
    Vector3 mSmallContentPos = new Vector3(-504, 180, 0);
    Vector2 mSmallScrollSoftness = new Vector3(20, 10);
    int mNodeWidthSmall = 200;
    int mNodeHeightSmall = 330;
    Vector3 mSmallLinePos = new Vector3(-74, 20);
    Vector3 mSmallAllFightPos = new Vector3(0, -332);

    /// <summary>
    /// Index of the selected tab, 0 to 3; it indexes mBtns, picks the hero list in ShowContent and
    /// is passed to every card.
    /// </summary>
    int mBtnState;
    /// <summary>
    /// Card states: 0 for a hero that can be summoned but is not owned, 1 for one that cannot be
    /// summoned yet, 2 for an owned hero.
    /// </summary>
    public const int M_CAN_CALL = 0;
    public const int M_NOCAN_CALL = 1;
    public const int M_HAS_CALL = 2;

    /// <summary>
    /// Hero configs grouped by position type, rebuilt by GetAllHeros. ShowContent indexes Near,
    /// Middle and Far directly, so each of those types needs at least one hero in config.
    /// </summary>
    Dictionary<DefRole.eRolePosType, List<RoleConfig>> mAllHero;
    List<RoleConfig> mAllMyHero;

    RoleSummonUp mRoleSummonUp;

    /// <summary>
    /// Configs of owned heroes in the order ListCallRole sorts them; every card receives this list,
    /// and ShowPanel derives card indexes from its count.
    /// </summary>
    List<RoleConfig> mHasCallRoleList;
    HeroRoleModel.HeroRoleIndex mHerosIndex;

    GameObject mScrollViewContent;

    /// <summary>
    /// These three resolve to the big-card or small-card scroll set from the current IsShowDetail
    /// value, at each access.
    /// </summary>
    UIPanel mScrollViewPanel { get { return HeroRoleModel.inst.IsShowDetail ? _bigCardScrollPanel : _smallCardScrollPanel; } }
    UIScrollView mScrollView { get { return HeroRoleModel.inst.IsShowDetail ? _bigCardScroll : _smallCardScroll; } }
    FUIScrollView mFUIScrollView { get { return HeroRoleModel.inst.IsShowDetail ? _bigCardFScroll : _smallCardFScroll; } }

    UIPanel _bigCardScrollPanel;
    UIScrollView _bigCardScroll;
    FUIScrollView _bigCardFScroll;

    UIPanel _smallCardScrollPanel;
    UIScrollView _smallCardScroll;
    FUIScrollView _smallCardFScroll;
    GameObject mSmallLine;

    /// <summary>
    /// Backing data for the active scroll view; an entry's list index equals its scroll node index.
    /// </summary>
    List<HeroBgItemData> mItemDataList;

    /// <summary>
    /// X of the first tab row; SetBtnsShowState resets every tab to it and moves the selected tab
    /// 39 units left.
    /// </summary>
    float mBtnDefaultPosX;
    FUILabel mAllFight;

    /// <summary>
    /// Both scroll views share the same handlers, which reach the visible one through mScrollView
    /// and mFUIScrollView.
    /// </summary>
    void InitFuiEvent()
    {
        _bigCardFScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        _bigCardFScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        _smallCardFScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        _smallCardFScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
    }

    /// <summary>
    /// Only the scroll view that matches the layout flag stays active.
    /// </summary>
    void SetHide()
    {
        _bigCardScroll.gameObject.SetActive(HeroRoleModel.inst.IsShowDetail);
        _smallCardScroll.gameObject.SetActive(!HeroRoleModel.inst.IsShowDetail);
    }
    #region 英雄召唤动画
    CommonHeroShowAnim mHeroShowAnim;
    Transform mContent;
    string mGuideSid;
    Transform mHeroShowAnimTemp;
    #endregion
    protected override void Awake()
    {
        base.Awake();
        // Paths are fixed to the prefab hierarchy; a missing child makes the later .gameObject
        // access throw.
        mContent = transform.Find("Content");
        mSmallLine = mContent.Find("Container/Line").gameObject;
        mScrollViewContent = transform.Find("Content/Container/GameObject").gameObject;
        mBtnBack = find<FUIButton>(transform, "Content/BtnContainer/BtnBack");
        mBtnShow = find<FUIButton>(transform, "Content/BtnContainer/BtnShow");

        _bigCardScroll = find<UIScrollView>(transform, "Content/Container/GameObject/BigScroll");
        _bigCardScrollPanel = _bigCardScroll.GetComponent<UIPanel>();
        _bigCardFScroll = _bigCardScroll.GetComponent<FUIScrollView>();
        // Both grids load their items asynchronously.
        _bigCardFScroll.IsAsyncLoad = true;


        _smallCardScroll = find<UIScrollView>(transform, "Content/Container/GameObject/SmallScroll");
        _smallCardScrollPanel = _smallCardScroll.GetComponent<UIPanel>();
        _smallCardFScroll = _smallCardScroll.GetComponent<FUIScrollView>();
        _smallCardFScroll.IsAsyncLoad = true;

        mAllFight = find<FUILabel>(mContent, "AllFight/Val");
        mHeroShowAnimTemp = ViewInfo.TransfDic["HeroShow"];

        mBtnState = 0;
        mHasCallRoleList = new List<RoleConfig>();
        mItemDataList = new List<HeroBgItemData>();

        // The key is the user id plus "+ShowDetail"; a stored 0 means detail view. GetInt returns
        // 0 for a missing key, so the detail view is the default, and the guide check forces it.
        if (GuideModel.inst.ShowRoleBagDetail())
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "+ShowDetail", 0);
        int isShowDetail = PlayerPrefs.GetInt(UserInfoModel.inst.Uid + "+ShowDetail");
        HeroRoleModel.inst.IsShowDetail = isShowDetail != 0 ? false : true;
        // The view's panel stays invisible until Start makes it visible, after async loading
        // completes when a combiner exists.
        SetManuallyFinish();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        panel.AlphaVisible = false;
        CloseCallBack = OnCloseClick;
    }
    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.AlphaVisible = true;
        }
        mHerosIndex = HeroRoleModel.inst.MHeroRoleIndex;
        mBtns = new List<GameObject>();
        // Tab rows BtnRow0 to BtnRow3 follow the mBtnState numbering used by the switch in
        // ShowContent.
        for (int i = 0; i < 4; i++)
        {
            GameObject go = transform.Find("Content/BtnContainer/view/BtnRow" + i).gameObject;
            mBtns.Add(go);
        }
        mBtnDefaultPosX = mBtns[0].transform.localPosition.x;
        mBtnBack.OnClickCallback = OnCloseClick;

        for (int i = 0; i < mBtns.Count; i++)
        {
            // Each handler passes a literal index; a lambda that captured the for-loop variable i
            // would see its final value, 4.
            switch (i)
            {
                case 0:
                    mBtns[i].transform.GetComponent<FUIButton>().OnClickCallback = (go) =>
                    {
                        OnBtnClick(0);
                    };
                    break;
                case 1:
                    mBtns[i].transform.GetComponent<FUIButton>().OnClickCallback = (go) =>
                    {
                        OnBtnClick(1);
                    };
                    break;
                case 2:
                    mBtns[i].transform.GetComponent<FUIButton>().OnClickCallback = (go) =>
                    {
                        OnBtnClick(2);
                    };
                    break;
                case 3:
                    mBtns[i].transform.GetComponent<FUIButton>().OnClickCallback = (go) =>
                    {
                        OnBtnClick(3);
                    };
                    break;
            }
        }

        // The layout button's label names the layout it switches to.
        if (HeroRoleModel.inst.IsShowDetail)
            mBtnShow.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("HeroBgView_tips1");
        else
            mBtnShow.transform.Find("Label").GetComponent<FUILabel>().text = Lang.get("particular");

        // Flips the layout, saves the inverted int (0 for detail), and rebuilds the grid from the
        // current mItemDataList without recomputing it.
        mBtnShow.OnClickCallback = (go) =>
        {
            HeroRoleModel.inst.IsShowDetail = !HeroRoleModel.inst.IsShowDetail;
            PlayerPrefs.SetInt(UserInfoModel.inst.Uid + "+ShowDetail", HeroRoleModel.inst.IsShowDetail ? 0 : 1);
            ShowFuiScrollViewList();
            find<FUILabel>(mBtnShow.transform, "Label").setText(HeroRoleModel.inst.IsShowDetail
                ? Lang.get("HeroBgView_tips1")
                : Lang.get("particular"));
        };
        InitFuiEvent();
        SetHide();
    }

    /// <summary>
    /// IsCloseing stops a second close while one is running.
    /// </summary>
    void OnCloseClick(GameObject go)
    {
        if (IsCloseing)
            return;
        SyncUiEvent e = new SyncUiEvent();
        CloseAndDispatchFullView(e);
        e.TryFinish();
    }

    /// <summary>
    /// args[0] is the node index; a new card of the current layout's type is created under the
    /// active scroll view and stored in its nodeList at that slot.
    /// </summary>
    void OnInitItem(object[] args)
    {
        int index = (int)args[0];
        var go = GetCardItem(mScrollView.transform);
        go.SetActive(true);
        var data = mItemDataList[index];
        mFUIScrollView.nodeList[index] = go;
        SetItem(go, data);
    }

    void OnUpdateItem(object[] args)
    {
        int index = (int)args[0];
        // Update calls can pass an index beyond the data, for example right after a list shrinks;
        // those nodes are left as they are.
        if (index >= mItemDataList.Count) return;
        GameObject go = args[1] as GameObject;
        HeroBgItemData data = null;
        data = mItemDataList[index];
        SetItem(go, data);
    }

    /// <summary>
    /// The component looked up here must match the prefab GetCardItem created for the same layout;
    /// otherwise GetComponent returns null and the card is not filled.
    /// </summary>
    void SetItem(GameObject go, HeroBgItemData data)
    {
        if (HeroRoleModel.inst.IsShowDetail)
        {
            var widgetItem = go.transform.GetComponent<HeroBgCardInfoItemView>();
            if (widgetItem != null)
            {
                widgetItem.UpdateData(data.roleData, data.roleConfig, data.isCanCall, mBtnState, data.index, data.roleList, mHerosIndex);
            }
        }
        else
        {
            var widgetItem = go.transform.GetComponent<HeroBgCardItemView>();
            if (widgetItem != null)
            {
                widgetItem.UpdateData(data.roleData, data.roleConfig, data.isCanCall, mBtnState, data.index, data.roleList, mHerosIndex);
            }
        }
    }

    protected override void OnShow()
    {
        FUITexture _back = transform.Find("Content/Bg").GetComponent<FUITexture>();
        _back.gameObject.SetActive(true);
        // The background load callback sets the texture size and calls Finish, which Awake's
        // SetManuallyFinish leaves to this view.
        _back.load("BgTexture/tex_1", () =>
        {
            _back.width = 1280;
            _back.height = 1280;
            Finish();
        }, true);
        // ShowArgs[2] sets whether heroes that are not owned are shown, and an optional
        // ShowArgs[3] overrides the layout for this showing without saving it.
        if (ShowArgs != null && ShowArgs.Length > 2)
        {
            HeroRoleModel.inst.IsShowUnCallRole = (bool)ShowArgs[2];
            if (ShowArgs.Length > 3)
                HeroRoleModel.inst.IsShowDetail = (bool)ShowArgs[3];
        }
        mGuideSid = GuideModel.inst.CheckRoleOrder();
        // Scrolling stays off until OnBtnClick has built the content and turns it back on.
        mScrollView.enabled = false;
        base.OnShow();
        // GetAllHeros must come before OnBtnClick, because ShowContent reads mAllHero and
        // mAllMyHero.
        GetAllHeros();
        OnBtnClick(mBtnState);
        LoadAllFight();
        GuideDoSomething();
    }

    void GuideDoSomething()
    {
        // The guide can turn off scrolling through this event; OnDestroy removes the listener.
        GlobalEvent.add(eEventName.GuideForDisableHeroBgScrollView, DisableScrollView);
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.HeroBagView, 1);
    }

    void LoadAllFight()
    {
        mAllFight.setText(BagModel.inst.GetAllFighing().ToString());
    }

    void DisableScrollView(params object[] args)
    {
        if (mScrollView)
        {
            mScrollView.enabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.GuideForDisableHeroBgScrollView, DisableScrollView);
    }

    /// <summary>
    /// Rebuilds the current tab, for example after the hero show animation ends. The tab visuals
    /// are not rebuilt here, so only the selected button's Disabled state is set again.
    /// </summary>
    public void RefreshHeroBgView()
    {
        mHerosIndex = HeroRoleModel.inst.MHeroRoleIndex;
        mBtns[mBtnState].GetComponent<FUIButton>().SetState(UIButtonColor.State.Disabled, true);
        GetAllHeros();
        ShowContent();
        LoadAllFight();
    }

    /// <summary>
    /// Setting the state first lets SetBtnsShowState and ShowContent both read the new tab.
    /// </summary>
    void OnBtnClick(int btnState)
    {
        mBtnState = btnState;
        SetBtnsShowState();
        ShowContent();
        mScrollView.enabled = true;
    }

    /// <summary>
    /// 设置按钮的显示效果
    /// </summary>
    void SetBtnsShowState()
    {
        // First pass resets every tab to its unselected look and re-enables its collider; the
        // selected tab is then styled after the loop.
        foreach (var item in mBtns)
        {
            UISprite sp = item.GetComponent<UISprite>();

            Vector3 tempPos = sp.transform.localPosition;
            sp.transform.localPosition = new Vector3(mBtnDefaultPosX, tempPos.y, tempPos.z);
            sp.GetComponent<FUIButton>().SetState(UIButtonColor.State.Normal, true);
            sp.GetComponent<BoxCollider>().enabled = true;
            sp.transform.Find("Sprite").gameObject.SetActive(false);
            sp.MakePixelPerfect();
            FUILabel label = sp.transform.Find("Label").GetComponent<FUILabel>();
            label.fontSize = 30;
            label.color = new Color(0.5764706f, 0.74509805f, 0.78039217f);
            label.applyGradient = false;
            label.effectColor = new Color(0.05882353f, 0.23921569f, 0.2784314f, 1.0f);
        }

        Vector3 temp = mBtns[mBtnState].transform.localPosition;
        mBtns[mBtnState].transform.localPosition = new Vector3(mBtnDefaultPosX - 39, temp.y, temp.z);
        // Turning off the selected tab's collider keeps it from being clicked again.
        mBtns[mBtnState].GetComponent<BoxCollider>().enabled = false;
        mBtns[mBtnState].GetComponent<FUIButton>().SetState(UIButtonColor.State.Disabled, true);
        mBtns[mBtnState].transform.Find("Sprite").gameObject.SetActive(true);
        mBtns[mBtnState].GetComponent<UISprite>().MakePixelPerfect();

        FUILabel selectLabel = mBtns[mBtnState].transform.Find("Label").GetComponent<FUILabel>();
        selectLabel.fontSize = 32;
        selectLabel.color = new Color(1, 1, 1);
        selectLabel.applyGradient = true;
        selectLabel.effectColor = new Color(0.37254903f, 0.03529412f, 0f, 1);
    }

    /// <summary>
    /// 把与<paramref name="sid"/>匹配的RoleConfig排在列表的第一
    /// </summary>
    void OrderBySidFirst(string sid)
    {
        // Only the first matching item is set to zero. OrderBy is stable, so it reaches the front
        // only if every other orderByData is above zero, and the others keep their relative order.
        foreach (var item in mItemDataList)
        {
            if (item.roleConfig.Sid == sid)
            {
                item.orderByData = 0;
                break;
            }
        }

        mItemDataList = mItemDataList.OrderBy((d) => d.orderByData).ToList();
    }

    void ShowFuiScrollViewList()
    {
        // The guide's hero, from CheckRoleOrder at show time, is moved to the front on every
        // rebuild.
        if (!string.IsNullOrEmpty(mGuideSid))
            OrderBySidFirst(mGuideSid);
        SetHide();

        // Old nodes are cleared before the grid size changes; reLoad then raises the Init and
        // UpdateItem callbacks for each node.
        mFUIScrollView.cleanAll();
        mSmallLine.gameObject.SetActive(!HeroRoleModel.inst.IsShowDetail);
        if (HeroRoleModel.inst.IsShowDetail)
        {
            mScrollViewPanel.clipSoftness = mBigScrollSoftness;
            mFUIScrollView.nodeWidth = mNodeWidthBig;
            mFUIScrollView.nodeHeight = mNodeHeightBig;
            mFUIScrollView.perlineCount = 1;
            mScrollViewContent.transform.localPosition = mBigContentPos;
        }
        else
        {
            mScrollViewPanel.clipSoftness = mSmallScrollSoftness;
            mFUIScrollView.nodeWidth = mNodeWidthSmall;
            mFUIScrollView.nodeHeight = mNodeHeightSmall;
            mFUIScrollView.perlineCount = 2;
            mScrollViewContent.transform.localPosition = mSmallContentPos;
        }
        mFUIScrollView.reLoad(mItemDataList.Count);
    }

    #region base
    /// <summary>
    /// The order of cards comes from two lists. The owned or summonable list comes first; the list
    /// of heroes that cannot be summoned yet follows, sorted by chip progress. Both are then
    /// filtered by ShowPanel.
    /// </summary>
    void ShowContent()
    {
        mItemDataList.Clear();
        List<RoleConfig> typeRolesList = new List<RoleConfig>();
        switch (mBtnState)
        {
            case 0:
                typeRolesList = mAllMyHero;
                break;
            case 1:
                typeRolesList = mAllHero[DefRole.eRolePosType.Near];
                break;
            case 2:
                typeRolesList = mAllHero[DefRole.eRolePosType.Middle];
                break;
            case 3:
                typeRolesList = mAllHero[DefRole.eRolePosType.Far];
                break;
        }
        List<RoleConfig> callRoleList = new List<RoleConfig>();
        List<RoleConfig> noCallRoleList = new List<RoleConfig>();

        // Each hero of the tab goes into exactly one of the two lists, unless it has no summon
        // config.
        for (int i = 0; i < typeRolesList.Count; i++)
        {
            RoleConfig roleConfig = typeRolesList[i];
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
            ConfigData CalldConfig;
            // A hero missing from RoleSummonConfig is logged and left out of both lists, so it
            // never shows.
            if (Config.getConfig<RoleSummonConfig>().TryGetValue(roleConfig.Sid, out CalldConfig))
            {
                ItemData itemData = BagModel.inst.GetItemBySid(((RoleSummonConfig)CalldConfig).stoneId);
                // Summonable means owned, or holding at least needChips of the stone item; with
                // needChips 30, a count of 30 qualifies and 29 does not.
                if (roleData != null || (CalldConfig != null && itemData != null && ((RoleSummonConfig)CalldConfig).needChips <= itemData.count))
                {
                    callRoleList.Add(roleConfig);
                }
                else
                {
                    noCallRoleList.Add(roleConfig);
                }
            }
            else
            {
                Log.error("RoleSummonConfig 配置表中没有 id 为" + roleConfig.Sid + " 的选项,可能是RoleConfig配置表中，怪物被配成英雄类型了，检查types的第三位。");
            }
        }

        // Heroes closest to summoning come first; ties keep their config order because
        // OrderByDescending is stable.
        noCallRoleList = noCallRoleList.OrderByDescending(h => chipsVlaue(h.Sid)).ToList();

        List<RoleConfig> roleList = ListCallRole(callRoleList);

        // With uncalled heroes shown, owned and summonable cards get state -1 so ShowPanel
        // resolves each one; otherwise only owned heroes appear.
        if (HeroRoleModel.inst.IsShowUnCallRole)
        {
            mBtnShow.gameObject.SetActive(true);

            ShowPanel(roleList, -1);
            ShowPanel(noCallRoleList, M_NOCAN_CALL);
        }
        else
        {
            mBtnShow.gameObject.SetActive(true);
            ShowPanel(mHasCallRoleList, M_HAS_CALL);
        }
        ShowFuiScrollViewList();
    }

    /// <summary>
    /// Returns unowned summonable heroes first, sorted by chip progress, then owned heroes sorted
    /// by Fighting and Lv descending and by numeric Sid ascending. It also refills mHasCallRoleList
    /// with the owned configs in that same order.
    /// </summary>
    List<RoleConfig> ListCallRole(List<RoleConfig> callRole)
    {
        mHasCallRoleList.Clear();
        List<RoleConfig> addRole = new List<RoleConfig>();
        foreach (RoleConfig roleConfig in callRole)
        {
            RoleData data = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
            if (data == null)
            {
                addRole.Add(roleConfig);
            }
        }
        addRole = addRole.OrderByDescending(h => chipsVlaue(h.Sid)).ToList();

        List<RoleData> roleDataList = new List<RoleData>();

        foreach (RoleConfig roleConfig in callRole)
        {
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
            if (roleData != null)
            {
                roleDataList.Add(roleData);
            }
        }

        // System.Convert.ToInt32 requires every owned hero's Sid to be numeric text; otherwise it
        // throws FormatException.
        roleDataList = roleDataList.OrderByDescending(r => r.Fighting)
              .ThenByDescending(r => r.Lv).ThenBy(r => System.Convert.ToInt32(r.Sid)).ToList();

        foreach (RoleData roleData in roleDataList)
        {
            RoleConfig roleConfig = Config.getConfig("RoleConfig")[roleData.Sid] as RoleConfig;
            StoleConfig stoleConfig = Config.getConfig("StoleConfig")[roleData.Sid] as StoleConfig;
            addRole.Add(roleConfig);

            if (!HeroRoleModel.inst.IsShowRoleInfoBottom
                && mHerosIndex == HeroRoleModel.HeroRoleIndex.HEROROLE_INDEX_SHENGYI_2)
            {
                mHasCallRoleList.Add(roleConfig);
            }
            else
            {
                mHasCallRoleList.Add(roleConfig);
            }
        }

        return addRole;
    }

    /// <summary>
    /// Returns the share of needed chips held, capped at 1; with needChips 20, holding 5 gives 0.25
    /// and holding 30 gives 1.
    /// </summary>
    public float chipsVlaue(string roleSid)
    {
        RoleSummonConfig config = GameConfig.getConfig("RoleSummonConfig")[roleSid] as RoleSummonConfig;
        ItemData chips = BagModel.inst.GetItemBySid(config.stoneId);
        int chipsNumber = 0;
        int totalNumber = 20;
        if (config != null)
        {
            totalNumber = config.needChips;
            if (chips != null)
                chipsNumber = chips.count;
        }
        if (!(chipsNumber < totalNumber))
            chipsNumber = totalNumber;
        float value = chipsNumber / (float)totalNumber;
        return value;
    }

    /// <summary>
    /// Keeps only heroes whose Sid is in NeedThisVersion and turns each into a card. For any
    /// isCanCall other than M_NOCAN_CALL, the state is recomputed per card from ownership, since
    /// the parameter is overwritten inside the loop.
    /// </summary>
    void ShowPanel(List<RoleConfig> roleList, int isCanCall)
    {
        int needCallRole = BagModel.inst.NeedThisVersion.Length;
        for (int i = 0; i < roleList.Count; i++)
        {
            bool needBool = false;
            for (int j = 0; j < needCallRole; j++)
            {
                if (roleList[i].Sid.Equals(BagModel.inst.NeedThisVersion[j]))
                {
                    needBool = true;
                    break;
                }
            }
            if (needBool)
            {
                RoleConfig roleConfig = roleList[i];
                RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
                if (isCanCall != M_NOCAN_CALL)
                {
                    if (roleData == null)
                    {
                        isCanCall = M_CAN_CALL;
                    }
                    else
                    {
                        isCanCall = M_HAS_CALL;
                    }
                }
                HeroBgItemData data = new HeroBgItemData();
                // With 5 entries, 3 of them owned and placed last, i values 0 to 4 give -2, -1, 0,
                // 1, 2. Negative indexes mark the unowned cards, and owned ones get their position
                // in mHasCallRoleList; i counts entries before the filter.
                int cardIndex = i - (roleList.Count - mHasCallRoleList.Count); //哪些长方形卡牌以未召唤的形式显示
                data.UpdateData(mHasCallRoleList, isCanCall, cardIndex, roleData, roleConfig);
                mItemDataList.Add(data);
            }
        }
    }

    /// <summary>
    /// Each call makes a new child from the layout's prefab in ViewInfo and adds the matching view
    /// component that SetItem later looks up.
    /// </summary>
    GameObject GetCardItem(Transform parent)
    {
        GameObject item;
        if (HeroRoleModel.inst.IsShowDetail)
        {
            item = Utils.addChild(ViewInfo.DicGet("HeroBgCardInfoItemView").gameObject, parent);
            item.AddComponent<HeroBgCardInfoItemView>();
        }
        else
        {
            item = Utils.addChild(ViewInfo.DicGet("HeroBgCardItemView").gameObject, parent);
            item.AddComponent<HeroBgCardItemView>();
        }
        return item;
    }

    /// <summary>
    /// Both collections are rebuilt from RoleConfig on each call, so config changes are picked up.
    /// mAllMyHero holds every hero in config enumeration order, and ShowContent does the sorting.
    /// </summary>
    void GetAllHeros()
    {
        mAllHero = new Dictionary<DefRole.eRolePosType, List<RoleConfig>>();
        mAllMyHero = new List<RoleConfig>();
        Dictionary<string, ConfigData> roleDic = GameConfig.getConfig<RoleConfig>();
        foreach (RoleConfig value in roleDic.Values)
        {
            if (value.IsHero)
            {
                if (!mAllHero.ContainsKey(value.RolePosType))
                {
                    mAllHero[value.RolePosType] = new List<RoleConfig>();
                }
                mAllHero[value.RolePosType].Add(value);
                mAllMyHero.Add(value);
            }
        }
    }

    public void SetHeroShow(string id)
    {
        // The show animation widget is created once and reused; RefreshHeroBgView runs as its
        // callback to rebuild the list.
        if(null == mHeroShowAnim)
        {
            mHeroShowAnim = GetWidgets<CommonHeroShowAnim>(mHeroShowAnimTemp, mContent, null);
        }
        mHeroShowAnim.SetHeroInfo(id, false, RefreshHeroBgView);
    }
    #endregion
}
