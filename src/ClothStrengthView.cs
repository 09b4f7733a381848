/*
 * Drives the panel for strengthening one stole piece: it shows the piece's level, experience bar
 * and bonus properties, lists the strengthen materials found in the bag and works out which of
 * them to spend. InitStoleStrengthView must run before any refresh because it stores the owning
 * ClothView and the stole data that OnRefreshStength reads. OnRefreshStength either hands the
 * piece to the evolution view or redraws the info and the material rows. The redraw ends with
 * CaclUseTool, which fills useToolDic, mAddExp and upLevelNeedGold. The strengthen button sends
 * that plan to ClothModel, and its success callback updates bag, gold and experience locally
 * before redrawing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ClothStrengthView : BaseViewWidgets
{
    
    /// <summary>
    /// Planned spend for the next strengthen request, keyed by item sid with the number of units.
    /// CaclUseTool rebuilds it, and both strengthen buttons turn it into the material string.
    /// </summary>
    private Dictionary<string, int> useToolDic = new Dictionary<string, int>();
    /// <summary>
    /// Strengthen materials with positive exp, kept in the same sorted order as the visible rows.
    /// CaclUseTool walks it in this order.
    /// </summary>
    private List<ItemData> itemList = new List<ItemData>();

    private UILabel stolePieceName;
    private UILabel stolePieceLevel;
    private UILabel stolePropertyLabel3;
    private UILabel stolePropertyLabel4;
    private FUILabel mAddProperty3Next;
    private FUILabel mAddProperty4Next;
    private UIScrollView m_scrollView;
    private UIGrid strengthItemRoot;
    private UILabel strengthNeedGoldCount;
    private UISlider strengthSlider;
    private UILabel strengthExp;
    private FUIButton mUpStarBtn;
    private FUIButton strengthBtn;
    private FUIButton m_lastBtn;
    private FUIButton m_nextBtn;
    private GameObject mAddProContent;
    private GameObject mIsMaxStar;
    private GameObject mMakeStrengthTxt;
    private GameObject mHasFul;
    private Transform mPieceItem;
    private Transform mPieceRoot;
    private StolePiece mStolePiece;
    private StoleData stoleData;
    /// <summary>
    /// Gold and experience totals of the current plan in useToolDic. Both are reset and recomputed
    /// by CaclUseTool.
    /// </summary>
    private int upLevelNeedGold;
    private int mAddExp;
    /// <summary>
    /// Strengthen level cap for the current piece and role. mMaxExp holds the experience total for
    /// level mMaxLv - 1 in the strengthen config.
    /// </summary>
    private int mMaxLv;
    private int mMaxExp;
    private ClothView mClothView;
    private ClothModel mModel;
    /// <summary>
    /// Passed on to the evolution view when the flip buttons move to a piece that shows evolution.
    /// </summary>
    private bool mIsShowUpStarEffect;
    private FUILabel _lvMax;
    private FUILabel _stageMax;
    private UISprite _next3;
    private UISprite _next4;
    private UILabel _expMax;
    private UITable _table;
    private FUIButton _oneKeyBtn;

    /// <summary>
    /// Resolves every widget by its child path under this view, so renaming or moving a child in
    /// the prefab breaks the lookup here. It then sets the fixed max-level texts and hides the
    /// panels that InitStolePieceInfo turns on later.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Transform infoTran = Utils.FindObj<Transform>(this.transform, "StolePieceInfo");
        mPieceRoot = Utils.FindObj<Transform>(infoTran, "pieceRoot");
        stolePieceName = Utils.FindObj<UILabel>(infoTran, "PieceName");
        stolePieceLevel = Utils.FindObj<UILabel>(infoTran, "Level");
        _lvMax = Utils.FindObj<FUILabel>(infoTran, "lvMax");
        _stageMax = Utils.FindObj<FUILabel>(infoTran, "stageMax");
        _lvMax.text = Lang.get("StoleLvMaxTip");
        _stageMax.text = Lang.get("StoleLvStageMaxTip");
        stolePropertyLabel3 = Utils.FindObj<UILabel>(infoTran, "AddProContent/property3/AddProperty3");
        stolePropertyLabel4 = Utils.FindObj<UILabel>(infoTran, "AddProContent/property4/AddProperty4");
        mHasFul = Utils.FindObj<Transform>(infoTran.transform, "AddProContent/HasFul").gameObject;
        mAddProperty3Next = Utils.FindObj<FUILabel>(infoTran, "AddProContent/property3/AddProperty3Next");
        mAddProperty4Next = Utils.FindObj<FUILabel>(infoTran, "AddProContent/property4/AddProperty4Next");
        _next3 = Utils.FindObj<UISprite>(infoTran, "AddProContent/property3/arrow");
        _next4 = Utils.FindObj<UISprite>(infoTran, "AddProContent/property4/arrow");

        Transform strengtRoot = Utils.FindObj<Transform>(this.transform, "StrengthRoot");
        m_scrollView = strengtRoot.Find("StrengthPanel").GetComponent<UIScrollView>();

        strengthItemRoot = Utils.FindObj<UIGrid>(strengtRoot, "StrengthPanel/Root");
        strengthNeedGoldCount = Utils.FindObj<UILabel>(strengtRoot, "NeedMoney");
        strengthSlider = Utils.FindObj<UISlider>(strengtRoot, "Slider");
        _expMax = Utils.FindObj<UILabel>(strengthSlider.transform, "ExpMax");
        strengthExp = Utils.FindObj<UILabel>(strengthSlider.transform, "Exp");
        mUpStarBtn = Utils.FindObj<FUIButton>(strengtRoot, "UpStarBtn");
        mIsMaxStar = Utils.FindObj<Transform>(strengtRoot, "IsMaxStar").gameObject;
        mMakeStrengthTxt = Utils.FindObj<Transform>(strengtRoot, "MakeStrengthTxt").gameObject;
        m_lastBtn = Utils.FindObj<FUIButton>(this.transform, "FlipBtn/lastBtn");
        m_nextBtn = Utils.FindObj<FUIButton>(this.transform, "FlipBtn/nextBtn");
        mAddProContent = infoTran.transform.Find("AddProContent").gameObject;
        _table = find<UITable>(strengtRoot, "Table");
        _oneKeyBtn = find<FUIButton>(_table.transform, "OneKeyBtn");
        strengthBtn = Utils.FindObj<FUIButton>(_table.transform, "StrengthBtn");

        mAddProContent.SetActive(false);
        mIsMaxStar.SetActive(false);
        mMakeStrengthTxt.SetActive(false);

        strengthNeedGoldCount.gameObject.SetActive(false);
        mModel = ClothModel.Inst;
    }

    /// <summary>
    /// 所有初始化放到此,父类调用
    /// </summary>
    protected override void Start()
    {
        // Wires the flip, one-key and strengthen buttons. The up-star button gets no callback
        // here, and CheckOpenStarUp hides it.
        base.Start();
        m_nextBtn.OnClickCallback = OnNextBtnClick;
        m_lastBtn.OnClickCallback = OnLastBtnClick;
        _oneKeyBtn.OnClickCallback = OnClickOneKey;
        strengthBtn.OnClickCallback = OnStrengthBtnClick;
        CheckOpenStarUp();
    }

    protected override void OnShow()
    {
        base.OnShow();
        GuideDoSomething();
    }

    //点击引导之后回到此页面引导
    private void GuideDoSomething()
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.ClothStrengthView);
    }

    /// <summary>
    /// Entry point from ClothView. It stores the view and the stole data before the first refresh,
    /// because OnRefreshStength reads stoleData.baseData.roleId.
    /// </summary>
    public void InitStoleStrengthView(StolePiece stolePiece, ClothView clothView, bool isShowUpStarEffect = false, bool isShowHintEffect = false)
    {
        mClothView = clothView;
        stoleData = mModel.MStoleData();
       
        mIsShowUpStarEffect = isShowUpStarEffect;

        OnRefreshStength(stolePiece, false, isShowHintEffect);
    }

    /// <summary>
    /// Returns true when the outfit is made up and the model says this piece should show evolution.
    /// In that case it has already opened the evolution view, and the caller skips drawing this
    /// panel.
    /// </summary>
    private bool SetShow(bool isShowHintEffect = true)
    {
        bool isShow = false;
        if (mModel.MStoleData().IsMakeUp && mModel.CheckStolePieceIsShowEvlotion(mStolePiece))
        {
            mClothView.ShowClothEvolutionView(mStolePiece, false, isShowHintEffect);

            isShow = true;
        }
        return isShow;

    }

    /// <summary>
    /// isFresh true redraws the info without rebuilding the material rows, which keeps the current
    /// itemList. The piece widget is built once under mPieceRoot and then only given new data.
    /// </summary>
    public void OnRefreshStength(StolePiece stolePiece, bool isFresh = false, bool isShowHintEffect = true)
    {
        mStolePiece = stolePiece;

        // The cap is computed before SetShow and InitStolePieceInfo, because both the display and
        // CaclUseTool compare against it.
        mMaxLv = ClothModel.Inst.GetStolePieceStrengthenMaxLvByRoleId(stoleData.baseData.roleId, mStolePiece.stolePieceId);
        mMaxExp = GameUtils.lvToExp(GameConfig.getConfig("StoleStrengthenConfig"), mMaxLv - 1);


        bool isShow = SetShow(isShowHintEffect);

        if (!isShow)
            InitStolePieceInfo(isFresh);


        //只创建一次

        if (mPieceItem == null)
        {
            Transform tran = mClothView.ViewInfo.DicGet("ClothPieceItem");
            ClothPieceItemView clothPieceItemView = GetWidgets<ClothPieceItemView>(tran, mPieceRoot);
            mPieceItem = clothPieceItemView.transform;
            clothPieceItemView.SetData(stolePiece, mModel.mRoleID);
        }
        else
        {
            ClothPieceItemView pieceItem = mPieceItem.GetComponent<ClothPieceItemView>();
            if (pieceItem != null)
                pieceItem.SetData(stolePiece, mModel.mRoleID);
        }

        // Rows re-check whether their item can be used, now that a new piece or new counts apply.
        UpdateStrengthItemState();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    /// <summary>
    /// 升级情况
    /// </summary>
    private void SetStrengthExpInfo()
    {
        // The config holds cumulative experience per level, so the bar shows progress inside the
        // current level. Example: level 3 with thresholds 200 (for level 2) and 350 (for level 3)
        // and currentExp 260 gives "60/150" and a slider value of 0.4.
        int lv = GameUtils.lvToExp(GameConfig.getConfig("StoleStrengthenConfig"), mStolePiece.currentLevel - 1);

        int nextLv = GameUtils.lvToExp(GameConfig.getConfig("StoleStrengthenConfig"), mStolePiece.currentLevel);

        strengthExp.text = (mStolePiece.currentExp - lv).ToString() + "/" + (nextLv - lv);
        strengthSlider.value = (mStolePiece.currentExp - lv) / (float)(nextLv - lv);
    }

    /// <summary>
    /// Redraws the info block and then recalculates the material plan and the gold label. When
    /// isfresh is false it also rebuilds the material rows from the bag.
    /// </summary>
    private void InitStolePieceInfo(bool isfresh = false)
    {
        

        mIsMaxStar.SetActive(mStolePiece.IsMaxStar);
        mHasFul.SetActive(mStolePiece.IsMaxQuality);
        // Shows the up-star button's effect child only while the model says the piece can gain a
        // star.
        Utils.FindObj<UnityEngine.Transform>(mUpStarBtn.transform, "effect").gameObject.SetActive(ClothModel.Inst.CheckStolePieceIsCanUpStar(mStolePiece));
        SetStrengthExpInfo();
        // Materials can only be used on a made-up outfit. Otherwise the strengthen and one-key
        // buttons are hidden and a hint text is shown.
        if (mModel.MStoleData().IsMakeUp)
        {
            mMakeStrengthTxt.SetActive(false);
            strengthBtn.gameObject.SetActive(true);
            SetOneKeyBtnActive(true);
        }
        else
        {
            mMakeStrengthTxt.GetComponent<UILabel>().text = Lang.get("StoleMakeCanStrength");
            mMakeStrengthTxt.SetActive(true);
            strengthBtn.gameObject.SetActive(false);
            SetOneKeyBtnActive(false);
        }

        if (!isfresh)
            AddStengthTools();
        // This check runs after the IsMakeUp branch, so at the level cap it overrides that branch.
        // It also sets the one-key visibility again in both cases.
        if (mStolePiece.currentLevel >= mMaxLv)
        {
            mMakeStrengthTxt.SetActive(true);
            strengthBtn.gameObject.SetActive(false);
            mMakeStrengthTxt.GetComponent<UILabel>().text = Lang.get("StoleLvMaxPiececToMax");
            _lvMax.gameObject.SetActive(true);
            _stageMax.gameObject.SetActive(true);
            _next3.gameObject.SetActive(false);
            _next4.gameObject.SetActive(false);
            _expMax.gameObject.SetActive(true);
            strengthExp.gameObject.SetActive(false);
            SetOneKeyBtnActive(false);
        }
        else
        {
            _lvMax.gameObject.SetActive(false);
            _stageMax.gameObject.SetActive(false);
            _next3.gameObject.SetActive(true);
            _next4.gameObject.SetActive(true);
            _expMax.gameObject.SetActive(false);
            strengthExp.gameObject.SetActive(true);
            SetOneKeyBtnActive(true);
        }

        // Greys out the one-key button, without hiding it, when the model says one-key levelling
        // is not possible.
        if (!mModel.CheckCanOneKeyUpLevel(mStolePiece.stolePieceId, mStolePiece.roleId, stoleData))
            GameUtils.SetBtnGary(_oneKeyBtn,false, true);
        else
            GameUtils.SetBtnGary(_oneKeyBtn, false, false);

        stolePieceName.text = mStolePiece.StolePieceInfo.name;
        // The role's stole config name, when one exists, is joined to the piece name with a middle
        // dot.
        StoleConfig stoleConfig = Config.get<StoleConfig>(ClothModel.Inst.mRoleID);

        if (stoleConfig!=null)
        {
            stolePieceName.text = stoleConfig.name + "·" +mStolePiece.StolePieceInfo.name;
        }

        // Below the cap the label reads like "lv.3/ lv.10". At MaxLevel it reads "lv.10".
        if (mStolePiece.currentLevel != mStolePiece.MaxLevel)
        {
            stolePieceLevel.text = "lv." + mStolePiece.currentLevel + "/ lv." + mStolePiece.MaxLevel;
        }
        else
        {
            stolePieceLevel.text = "lv." + mStolePiece.currentLevel;
        }

        // The current bonuses are compared against those of the next level, so the next-level
        // labels can show a gain. At the cap tempNextDic stays null, and isShow false keeps it
        // from being read.
        System.Collections.Generic.Dictionary<string, double> tempMaxAddDic = mStolePiece.GetAddProperty();
        System.Collections.Generic.Dictionary<string, double> tempNextDic = null;
        bool isShow = false;
        if (mStolePiece.currentLevel >= mMaxLv)
        {
            mAddProperty3Next.gameObject.SetActive(false);
            mAddProperty4Next.gameObject.SetActive(false);
        }
        else
        {
            isShow = true;
            mAddProperty3Next.gameObject.SetActive(true);
            mAddProperty4Next.gameObject.SetActive(true);
            tempNextDic = mStolePiece.GetAddProperty(mStolePiece.currentLevel + 1);
        }

        int count = tempMaxAddDic.Count;
        if (count == 0)
        {
            mAddProContent.SetActive(false);
        }
        else if (count == 1)
        {
            mAddProContent.SetActive(true);
            // Single-property layout: the second slot's labels are cleared. A gain shows as the
            // current value followed by the difference in a second color tag; for example 120 now
            // and 150 next gives "+120" and then "+30".
            foreach (System.Collections.Generic.KeyValuePair<string, double> keyValue in tempMaxAddDic)
            {
                if (keyValue.Value > 0)
                {
                    stolePropertyLabel3.text = Lang.get(keyValue.Key) + "+" + (int)keyValue.Value;
                    if (isShow && (tempNextDic[keyValue.Key] > keyValue.Value))
                    {
                        mAddProperty3Next.text = "[5F330D]+" + (int)keyValue.Value + "[-]" + "[26AB00]+" + (int)(tempNextDic[keyValue.Key] - keyValue.Value) + "[-]";
                    }
                    else
                    {
                        mAddProperty3Next.text = null;
                    }
                    stolePropertyLabel4.text = null;
                    mAddProperty4Next.text = null;
                }
            }
        }
        else
        {
            mAddProContent.SetActive(true);
            // Only the first two dictionary entries fill the two slots, in enumeration order.
            // index advances even for non-positive values, so such an entry leaves its slot's
            // labels as they were.
            int index = 0;
            foreach (System.Collections.Generic.KeyValuePair<string, double> keyValue in tempMaxAddDic)
            {
                if (keyValue.Value > 0)
                {
                    if (index == 0)
                    {
                        stolePropertyLabel3.text = Lang.get(keyValue.Key) + "+" + (int)keyValue.Value;
                        if (isShow && (tempNextDic[keyValue.Key] > keyValue.Value))
                        {
                            mAddProperty3Next.text = "[5F330D]+" + (int)keyValue.Value + "[-]" + "[26AB00]+" + (int)(tempNextDic[keyValue.Key] - keyValue.Value) + "[-]";
                        }
                        else
                        {
                            mAddProperty3Next.text = "[5F330D]+" + (int)keyValue.Value + "[-]";
                        }
                    }
                    else if (index == 1)
                    {
                        stolePropertyLabel4.text = Lang.get(keyValue.Key) + "+" + (int)keyValue.Value;
                        if (isShow && (tempNextDic[keyValue.Key] > keyValue.Value))
                        {
                            mAddProperty4Next.text = "[5F330D]+" + (int)keyValue.Value + "[-]" + "[26AB00]+" + (int)(tempNextDic[keyValue.Key] - keyValue.Value) + "[-]";
                        }
                        else
                        {
                            mAddProperty4Next.text = "[5F330D]+" + (int)keyValue.Value + "[-]";
                        }
                    }
                }
                index++;
            }
        }
        // CaclUseTool must run before CheckGoldColor, because the gold label shows the
        // upLevelNeedGold it computes.
        CaclUseTool();
        CheckGoldColor();
    }


    /// <summary>
    /// Picks one of two color tags depending on whether the player's gold covers upLevelNeedGold.
    /// The params signature lets it be called with no arguments.
    /// </summary>
    private void CheckGoldColor(params object[] msg)
    {
        if (UserInfoModel.inst.Gold >= upLevelNeedGold)
        {
            strengthNeedGoldCount.text = "[5f330d]" + upLevelNeedGold.ToString() + "[-]";
        }
        else
        {
            strengthNeedGoldCount.text = "[9b1212]" + upLevelNeedGold.ToString() + "[-]";
        }
    }


    /// <summary>
    /// Greedily plans to use every owned unit in itemList order, adding each unit's exp and coin
    /// cost, until the level that expToLv gives for the running exp reaches mMaxLv. The unit that
    /// reaches the cap is still counted. Example: currentExp 0, one material with exp 100 and count
    /// 3, and the cap first reached at 250 exp: units one and two stay below, unit three gives 300
    /// and is counted, then the method returns with {sid:3}, mAddExp 300.
    /// </summary>
    void CaclUseTool()
    {
        upLevelNeedGold = 0;
        mAddExp = 0;
        useToolDic.Clear();
        int exp = mStolePiece.currentExp;
        int curStolepieceMaxLv = 0;
        bool flag = true;
        // At the cap nothing is planned, so useToolDic stays empty and the strengthen buttons show
        // the no-material tip.
        if (mStolePiece.currentLevel >= mMaxLv)
            return;
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemData item = itemList[i];
            if (item.count > 0)
            {
                exp += item.baseData.exp;
                curStolepieceMaxLv = GameUtils.expToLv(GameConfig.getConfig("StoleStrengthenConfig"), exp);
                if (curStolepieceMaxLv < mMaxLv)
                {
                    int j = 1;
                    mAddExp +=  item.baseData.exp;
                    upLevelNeedGold += item.baseData.needCoin;
                    useToolDic.Add(item.sid, 1);
                    while (j < item.count)
                    {
                        exp += item.baseData.exp;
                        curStolepieceMaxLv = GameUtils.expToLv(GameConfig.getConfig("StoleStrengthenConfig"), exp);
                        if (curStolepieceMaxLv >= mMaxLv)
                        {
                            flag = false;
                        }
                        mAddExp += item.baseData.exp;
                        upLevelNeedGold += item.baseData.needCoin;
                        useToolDic[item.sid] += 1;
                        if (!flag)
                        {
                            break;
                        }
                        j++;
                    }
                    if (!flag)
                    {
                        return;
                    }
                }
                else
                {
                    mAddExp += item.baseData.exp;
                    upLevelNeedGold += item.baseData.needCoin;
                    useToolDic.Add(item.sid, 1);//只使用一次默认1
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reuses the grid's existing child at index while one exists, and otherwise instantiates a new
    /// row. This keeps rows from piling up across refreshes.
    /// </summary>
    Transform CreateStrengthItem(ItemData itemData, int index,int allcount )
    {
        ClothStrengthItem temp = null;
        if (index < allcount)
            temp = strengthItemRoot.transform.GetChild(index).GetComponent<ClothStrengthItem>();
        else
            temp = GetWidgets<ClothStrengthItem>(ViewInfo.TransfDic["ClothStrengthItem"], strengthItemRoot.transform);

        temp.name = itemData.sid;
        temp.gameObject.SetActive(true);
        temp.InitStoleStrenthItem(itemData, this);
        return temp.transform;
    }

    /// <summary>
    /// Stops any earlier AddStrength run so two fills never write the same rows. The coroutine is
    /// only started while the object is active in the hierarchy, since Unity cannot run coroutines
    /// on an inactive one. ShowItem runs right away, so itemList is ready before the rows finish
    /// appearing.
    /// </summary>
    void AddStengthTools()
    {
        List<ItemData> m_List = GetStrengthenMatList();
        StopAllCoroutines();
        if(gameObject.activeInHierarchy)
            StartCoroutine(AddStrength(m_List));


        ShowItem(m_List);

    }


    /// <summary>
    /// Builds one ItemData for every config item of child type StrengthenMat. Items not in the bag
    /// get a zero-count entry, so they are still listed.
    /// </summary>
    List<ItemData> GetStrengthenMatList()
    {
        List<ItemConfig> itemConfigList = new List<ItemConfig>();
        Dictionary<string, ConfigData> itemConfigDic = GameConfig.getConfig<ItemConfig>();
        foreach (KeyValuePair<string, ConfigData> itemConfig in itemConfigDic)
        {
            ItemConfig indexValue = itemConfig.Value as ItemConfig;
            if (indexValue.childType == ItemChildType.StrengthenMat)
                itemConfigList.Add(indexValue);
        }

        List<ItemData> m_List = new List<ItemData>();
        for (int i = 0; i < itemConfigList.Count; i++)
        {
            ItemData tempItemData = BagModel.inst.GetItemBySid(itemConfigList[i].id);
            if (tempItemData == null)
            {
                tempItemData = new ItemData(itemConfigList[i].id);
                tempItemData.count = 0;
            }
            m_List.Add(tempItemData);

        }

        // LINQ OrderBy is stable and each call replaces the previous key, so the list is sorted by
        // exp with ties broken by quality and then by sid. CaclUseTool therefore spends the
        // lowest-exp materials first.
        m_List = m_List.OrderBy(o => o.sid).OrderBy(o => o.baseData.quality).OrderBy(o => o.baseData.exp).ToList();
        return m_List;
    }

    /// <summary>
    /// Re-reads the bag and rebuilds the rows and itemList, then recalculates the plan from the new
    /// counts.
    /// </summary>
    public void RefreshAllStengthTools()
    {
        AddStengthTools();
        CaclUseTool();
    }

    /// <summary>
    /// Applies the same filter as AddStrength, so itemList lines up with the visible rows one to
    /// one.
    /// </summary>
    private void ShowItem( List<ItemData> _itemList)
    {
        itemList.Clear();
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_itemList[i] != null && _itemList[i].baseData.childType == ItemChildType.StrengthenMat && _itemList[i].baseData.exp > 0)
            {
                itemList.Add(_itemList[i]);
            }
        }
    }

  

    /// <summary>
    /// Fills rows one per frame with the filtered materials. It then hides children left over from
    /// a longer earlier list and repositions the grid.
    /// </summary>
    IEnumerator AddStrength(List<ItemData> m_List)
    {
        int j = 0;
        var count = strengthItemRoot.transform.childCount;
        for (int i = 0; i < m_List.Count; i++)
        {
            if (m_List[i] != null && m_List[i].baseData.childType == ItemChildType.StrengthenMat && m_List[i].baseData.exp > 0)
            {
                Transform obj = CreateStrengthItem(m_List[i], j, count);

                j++;
                yield return 1;
            }
        }

        for (int i = j; i < count; i++)
        {
            strengthItemRoot.transform.GetChild(i).gameObject.SetActive(false);
        }
        strengthItemRoot.Reposition();
    }

    /// <summary>
    /// Returns false without any tip when the outfit is not made up. The level cap and the
    /// function-open state each show a small tip.
    /// </summary>
    bool StrengthCheck()
    {
        if (!mModel.MStoleData().IsMakeUp)
            return false;
        else if (mStolePiece.currentLevel >= mMaxLv)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantLvUpForLvMax"), new Vector3(0, 0, 0));
            return false;
        }
        else
        {
            FunOpenData funOpenData = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.ClothStrengthen);

            if (!funOpenData.Flag)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpenData.FunOpenConfig.opendescribe, new Vector3(0, 0, 0));
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 强化按钮
    /// </summary>
    void OnStrengthBtnClick(GameObject obj)
    {
        if (!StrengthCheck())
            return;
        // Builds "sid,count" pairs joined by commas, for example "a,2,b,1". Adding to a null
        // string starts the text without a leading comma.
        string matInfo = null;
        foreach (var indexValue in useToolDic)
        {
            if (matInfo == null)
            {
                matInfo += indexValue.Key + "," + indexValue.Value;
            }
            else
            {
                matInfo += "," + indexValue.Key + "," + indexValue.Value;
            }
        }

        // The strengthen config is looked up by the current level as a string key. No entry is
        // treated as the level cap.
        StoleStrengthenConfig strengthCfg = GameConfig.get<StoleStrengthenConfig>(mStolePiece.currentLevel.ToString());

        if (strengthCfg == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantLvUpForLvMax"), Vector3.zero);


        }
        else
        {
            if (string.IsNullOrEmpty(matInfo))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StoleTip8"), Vector3.zero);
            else if (UserInfoModel.inst.Gold >= upLevelNeedGold)
            {
               
               

                // On success the local data is updated to match: experience is added, the planned
                // materials and gold are spent, and role properties are recalculated only when the
                // level went up. beforLv is read before currentExp changes so that a level gain
                // can be detected.
                mModel.ReqStolePartStrengthen(stoleData.StoleId, mStolePiece.stolePieceId, matInfo, () =>
                {
                    int beforLv = mStolePiece.currentLevel;
                    mStolePiece.currentExp += mAddExp;

                    foreach (var indexValue in useToolDic)
                    {
                        BagModel.inst.RemoveItem((indexValue.Key), indexValue.Value);
                    }
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, upLevelNeedGold);
                    RoleData tempRoleData = BagModel.inst.GetRoleDataBySid(stoleData.baseData.roleId);

                    if (beforLv < mStolePiece.currentLevel)
                    {
                        RoleData tempNewData = tempRoleData.OnUpdateProp(Def.ePropType.Stole);
                        GlobalEvent.dispatch(eEventName.FightTipsShow, tempNewData.ChangeFighting);

                        StolePieceLvUpEffect();
                    }

                    GlobalEvent.dispatch(eEventName.ClothViewPieceChange, mStolePiece);
                    // The refresh passes isFresh true, so the rows are not rebuilt there.
                    // RefreshAllStengthTools then re-reads the reduced bag counts and plans again.
                    OnRefreshStength(mStolePiece, true);
                    SetShowEffect();


                    RefreshAllStengthTools();
                    Audio.PlaySound("EffectUI/common_stole_up", Def.AudioSoundType.UI.GetHashCode());
                    GlobalEvent.dispatch(eEventName.RefreshHeroRoleViewRedPoint);
                }
                );
            }
            else
            {
                // Not enough gold: opens the coin source view and registers a GoldPointingClose
                // handler. That handler recolors the gold label and each row's gold text.
                GameUtils.ShowCoinGetPath(true);

                GlobalEvent.add(eEventName.GoldPointingClose, (msg) =>
                {
                    CheckGoldColor();
                    ClothStrengthItem temp;
                    Transform parent = strengthItemRoot.transform;
                    for (int i = 0, max = parent.childCount; i < max; i++)
                    {
                        temp = parent.GetChild(i).GetComponent<ClothStrengthItem>();
                        if (temp != null)
                            temp.CheckGoldLabValue();
                    }
                }, true);
            }
        }

    }


    /// <summary>
    /// Runs the same checks as the strengthen button plus the model's one-key check. It then opens
    /// the auto-evolution view, which calls UpdateNowView back to redraw this panel.
    /// </summary>
    void OnClickOneKey(GameObject go)
    {
        if (!StrengthCheck())
            return;
        if (!mModel.CheckCanOneKeyUpLevel(mStolePiece.stolePieceId, mStolePiece.roleId, stoleData))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"));
            return;
        }

        StoleStrengthenConfig strengthCfg = GameConfig.get<StoleStrengthenConfig>(mStolePiece.currentLevel.ToString());

        if (strengthCfg == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_cantLvUpForLvMax"), Vector3.zero);
        }
        else
        {
            string matInfo = null;
            foreach (var indexValue in useToolDic)
            {
                if (matInfo == null)
                {
                    matInfo += indexValue.Key + "," + indexValue.Value;
                }
                else
                {
                    matInfo += "," + indexValue.Key + "," + indexValue.Value;
                }
            }
            if (string.IsNullOrEmpty(matInfo))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("StoleTip8"), Vector3.zero);
                return;
            }
        }
        var view = GetWidgets<ClothAutoEvolutionView>(ViewInfo.TransfDic["ClothAutoEvolutionView"], ParentView.transform.Find("Content/clothEvolutionRoot"));

        view.SetData(mStolePiece, mClothView, mModel.MStoleData(),UpdateNowView);
    }

    /// <summary>
    /// A stored preference string under the model's one-key path is required for the button to show
    /// at all. The table is repositioned because showing or hiding a button changes its layout.
    /// </summary>
    void SetOneKeyBtnActive(bool active)
    {
        string path = PlayerPrefs.GetString(ClothModel.Inst.oneKeySavePath);

       
        if (string.IsNullOrEmpty(path))
            _oneKeyBtn.gameObject.SetActive(false);
        else
            _oneKeyBtn.gameObject.SetActive(active);
        _table.Reposition();
    }

    void UpdateNowView()
    {
        // Unity's overloaded bool check returns early when this component has already been
        // destroyed before the callback fires.
        if (!this)
            return;
        ClothStrengthItem temp;
        Transform parent = strengthItemRoot.transform;
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            temp = parent.GetChild(i).GetComponent<ClothStrengthItem>();
            if (temp != null)
            {
                temp.CheckGoldLabValue();
                temp.CheckCanUseItem();
            }
        }

        InitStolePieceInfo(true);
        OnRefreshStength(mStolePiece, true, false);
    }



    /// <summary>
    /// 升星按钮
    /// </summary>
    /// <param name="obj"></param>
    void OnUpStarBtnClick(GameObject obj)
    {
        mClothView.ShowClothPiececUpStarView(mStolePiece, false);
        Close();
    }


    /// <summary>
    /// 上一张图片
    /// </summary>
    /// <param name="go"></param>
    void OnLastBtnClick(GameObject go)
    {
        if (ClothModel.Inst.m_curStolePieceId == "")//防止将别的界面的Id传过来
            return;
        ClothModel.Inst.CurrentCallBackIndex--;
        int stoleBaseId = Utils.StrToInt(ClothModel.Inst.m_curStolePieceId);
        int indexId = stoleBaseId % 10;
        if (indexId == 1)
            stoleBaseId += 5;
        else
            stoleBaseId -= 1;

        string modelDataStr = stoleBaseId.ToString();
        ClothModel.Inst.m_curStolePieceId = modelDataStr;
        mStolePiece = mModel.MStoleData().GetStolePiece(modelDataStr);
        // An owned piece either switches to the evolution view or is redrawn here. An unowned
        // piece with a config opens the activation view. Both view switches close this one.
        if (mStolePiece != null)
        {
            if(ClothModel.Inst.CheckStolePieceIsShowEvlotion(mStolePiece))
            {
                mClothView.ShowClothEvolutionView(mStolePiece,mIsShowUpStarEffect, false);
                Close();
            }
            else  
            {
                OnRefreshStength(mStolePiece, true);
            }
        }
        else
        {
            StolePieceConfig config = Config.get<StolePieceConfig>(modelDataStr);

            if (config == null) return;

            mClothView.ShowClothActiveView(config);
            Close();
        }

    }
    /// <summary>
    /// 下一画廊
    /// </summary>
    /// <param name="go"></param>
    void OnNextBtnClick(GameObject go)
    {
        if (ClothModel.Inst.m_curStolePieceId == "")//防止将别的界面的Id传过来
            return;
        ClothModel.Inst.CurrentCallBackIndex++;
        int stoleBaseId = Utils.StrToInt(ClothModel.Inst.m_curStolePieceId);
        int indexId = stoleBaseId % 10;
        if (indexId == 6)
            stoleBaseId -= 5;
        else
            stoleBaseId += 1;

        string modelDataStr = stoleBaseId.ToString();
        ClothModel.Inst.m_curStolePieceId = modelDataStr;
        mStolePiece = mModel.MStoleData().GetStolePiece(modelDataStr);
        if (mStolePiece != null)
        {
            if (ClothModel.Inst.CheckStolePieceIsShowEvlotion(mStolePiece))
            {
                mClothView.ShowClothEvolutionView(mStolePiece, mIsShowUpStarEffect, false);
                Close();
            }
            else
            {
                OnRefreshStength(mStolePiece, true);
            }
        }
        else
        {
            StolePieceConfig config =
                Config.get<StolePieceConfig>(modelDataStr);

            if (config == null) return;
            mClothView.ShowClothActiveView(config);
            Close();
        }
    }

    public StolePiece GetStolePiece
    {
        get { return mStolePiece; }
    }

    /// <summary>
    /// 设置装备特效
    /// </summary>
    public void SetShowEffect()
    {
        mClothView.RefreshData();
    }

    void UpdateStrengthItemState()
    {
        ClothStrengthItem temp;
        int childCount = strengthItemRoot.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            temp = strengthItemRoot.transform.GetChild(i).GetComponent<ClothStrengthItem>();
            if (temp != null)
                temp.CheckCanUseItem();
        }
    }

    void CheckOpenStarUp()
    {
        // The up-star button is kept hidden.
        mUpStarBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 处理战具升级的特效
    /// </summary>
    public void StolePieceLvUpEffect()
    {
        // Plays the level-up effect on the piece widget, but only once that widget has been
        // created by OnRefreshStength.
        if (mStolePiece != null && mPieceItem != null)
        {
            ClothPieceItemView temp = mPieceItem.GetComponent<ClothPieceItemView>();

            if (temp != null)
                temp.StolePieceLvUpEffect(mStolePiece.stolePieceId);
        }
    }
}
