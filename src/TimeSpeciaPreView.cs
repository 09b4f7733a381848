/*
 * Displays a scrollable preview of the possible rewards for the limited-time event, one row per
 * award with its name and icon. SetData copies the given award list, caches the CommonItem
 * template, sorts the copy with ItemSortByQuality and reloads the scroll view with the count.
 * InitPropItem handles new rows and UpdatePropItem handles reused ones, and both rebuild the icon
 * through InitOneAward. Scroll handlers are registered in Awake and button handlers in Start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时特惠奖励预览界面
/// </summary>
public class TimeSpeciaPreView : BaseViewWidgets
{
    private Transform mTransform;
    private FUIButton mTabPropBtn;
    private GameObject mPropPanel;
    private FUIScrollView mPropScroll;
    private FUIButton mCloseBtn;
    private GameObject mPropItem;
    private GameObject mCommonItem;
    private LotteryType mLotteryType;
    /// <summary>
    /// Sorted working copy that the row callbacks index into; each SetData call replaces it.
    /// </summary>
    private List<AwardData> mItemList = new List<AwardData>();

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mTabPropBtn = mTransform.Find("Content/tabBtn/propBtn").GetComponent<FUIButton>();
        mPropPanel = mTransform.Find("Content/propPanel").gameObject;
        mPropScroll = mTransform.Find("Content/propPanel/scroll").GetComponent<FUIScrollView>();
        mCloseBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        mPropItem = mTransform.Find("Content/propItem").gameObject;
        // These handlers are registered in Awake, earlier than Start, so they already exist when
        // SetData reloads the list.
        mPropScroll.AddEvent(eFUIScrollViewEvent.Init, InitPropItem);
        mPropScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdatePropItem);
    }

    protected override void Start()
    {
        base.Start();
        mTabPropBtn.OnClickCallback = OnPropTabClick;
        mCloseBtn.OnClickCallback = OnCloseClick;
    }

    /// <summary>
    /// Copying the list keeps the sort from reordering the caller's list, and a null argument
    /// throws in the List constructor. mCommonItem is cached before reLoad because row building
    /// reads it.
    /// </summary>
    public void SetData(List<AwardData> data)
    {
        mItemList = new List<AwardData>(data);
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem").gameObject;
        mItemList.Sort(ItemSortByQuality);
        mPropScroll.reLoad(mItemList.Count);
    }

    /// <summary>
    /// Orders awards for display. Awards with neither mItemData nor m_stoneInfo (resources and
    /// heroes) come before items and stones, and two such awards compare equal. Items are then
    /// ordered by higher quality first, then by price, then by ascending numeric id.
    /// </summary>
    private int ItemSortByQuality(AwardData datax, AwardData datay)
    {
        if (datax.mItemData == null && datax.m_stoneInfo == null && datay.mItemData == null && datay.m_stoneInfo == null) return 0;
        // Returning 1 places x after y. Here x is an item and y is not, so the non-item award
        // comes first.
        if (datay.mItemData == null && datay.m_stoneInfo == null) return 1;
        if (datax.mItemData == null && datax.m_stoneInfo == null) return -1;
        ItemConfig itemDatax = null;
        ItemConfig itemDatay = null;
        // mItemData is preferred; m_stoneInfo is read only when mItemData is null.
        if (datax.mItemData != null)
            itemDatax = datax.mItemData.baseData;
        else if (datax.m_stoneInfo != null)
            itemDatax = datax.m_stoneInfo.baseData;
        if (datay.mItemData != null)
            itemDatay = datay.mItemData.baseData;
        else if (datay.m_stoneInfo != null)
            itemDatay = datay.m_stoneInfo.baseData;
        // Higher quality sorts earlier; for example, quality 5 against quality 4 returns -1.
        if (itemDatax.quality > itemDatay.quality) return -1;
        if (itemDatax.quality < itemDatay.quality) return 1;
        if (itemDatax.quality == itemDatay.quality)
        {
            // At equal quality, an item whose price array has more than one entry goes before one
            // with an empty array. An array of length exactly 1 matches neither test.
            if (itemDatax.price.Length > 1 && itemDatay.price.Length == 0) return -1;
            if (itemDatax.price.Length == 0 && itemDatay.price.Length > 1) return 1;
            if (itemDatax.price != null && itemDatay.price != null)
            {
                if (itemDatax.price.Length > 1 && itemDatay.price.Length > 1)
                {
                    // price[1] is read only when both arrays have at least two entries. For
                    // example, 200 against 150 returns -1, so the 200 item comes first.
                    if (itemDatax.price[1] > itemDatay.price[1]) return -1;
                    if (itemDatax.price[1] < itemDatay.price[1]) return 1;
                }
            }
        }

        // The final tiebreak is by numeric id, ascending. Only ids that are equal after ToInt
        // return 0, and List.Sort is not stable, so such ties have no fixed order.
        if (itemDatax.id.ToInt() < itemDatay.id.ToInt()) return -1;
        if (itemDatax.id.ToInt() > itemDatay.id.ToInt()) return 1;
        return 0;
    }

    /// <summary>
    /// Creates a row from the propItem template under the scroll view, fills in the name and icon,
    /// and stores the row in nodeList[index]. Null args, or an index past the list, return without
    /// creating anything.
    /// </summary>
    private void InitPropItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        if (index >= mItemList.Count) return;
        GameObject root = NGUITools.AddChild(mPropScroll.gameObject, mPropItem);
        root.SetActive(true);
        Transform tran = root.transform.Find("itemRoot");
        root.transform.Find("name").GetComponent<FUILabel>().text = GameUtils.GetItemAndResourceName(mItemList[index]);
        // The icon root is cleared before building, so only one icon is present.
        Utils.clearChild(tran);
        // Flags: clickable, scroll-aware, no quantity number, scale 1.
        InitOneAward(mItemList[index], tran, true, true, false, 1f);
        mPropScroll.nodeList[index] = root;
    }

    /// <summary>
    /// Reuses the row passed in args[1] instead of creating one, rewriting its name and icon for
    /// the new index.
    /// </summary>
    private void UpdatePropItem(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        if (index >= mItemList.Count) return;
        GameObject root = (GameObject)args[1];
        Transform tran = root.transform.Find("itemRoot");
        root.transform.Find("name").GetComponent<FUILabel>().text = GameUtils.GetItemAndResourceName(mItemList[index]);
        Utils.clearChild(tran);
        InitOneAward(mItemList[index], tran, true, true, false, 1f);
    }

    /// <summary>
    /// The four flags are copied into every info object. Award types without a case get a
    /// CommonItem widget but no InitCommonItem call.
    /// </summary>
    private void InitOneAward(AwardData awardData, Transform root, bool isClick, bool isScroll, bool isNum, float size)
    {
        Transform original = mCommonItem.transform;
        AwardData temp = awardData;
        CommonItem mCommon = GetWidgets<CommonItem>(original, root);
        Def.GoodsResType type = Def.GoodsResType.None;
        switch (temp.mAwardType)
        {
            case AwardType.role_exp:
                type = Def.GoodsResType.exp;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.exp)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.role_money:
                type = Def.GoodsResType.money;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_gold)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.rmb:
                type = Def.GoodsResType.rmb;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_money)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.guard_money:
                type = Def.GoodsResType.coinAthena;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_guard_money)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.arena_money:
                type = Def.GoodsResType.coinArena;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arena_money)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.arena_some_money:
                type = Def.GoodsResType.CoinArenaMore;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arenaMore_money)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.army_money:
                type = Def.GoodsResType.coinSociaty;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_armyMoney)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.nebula:
                type = Def.GoodsResType.starSoul;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.starSoul)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.securities:
                type = Def.GoodsResType.Ticket;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_ticket)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.prop:
                mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.mItemData.baseData, temp.mItemData.count)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.stone:
                mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.m_stoneInfo.baseData, temp.m_stoneInfo.count)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum
                });
                break;
            case AwardType.hero:
                // Only the role branch also turns on stars, with the star count taken from the
                // hero model.
                mCommon.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(temp.m_heroModelInfo.baseData)
                {
                    C_IsClick = isClick,
                    C_Scroll = isScroll,
                    C_Size = size,
                    C_ShowNum = isNum,
                    R_showStar = true,
                    R_StarNum = temp.m_heroModelInfo.star
                });
                break;
            case AwardType.role_vipexp:
                break;
            case AwardType.hero_exp:
                break;
            case AwardType.cash_rmb:
                break;
            case AwardType.give_rmb:
                break;
            case AwardType.integral:
                break;
            case AwardType.guard_star:
                break;
            case AwardType.honor_medal:
                break;
            case AwardType.single_cross_money:
                break;
            case AwardType.force_card:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Close is inherited; this method only forwards the button click to it.
    /// </summary>
    private void OnCloseClick(GameObject go)
    {
        Close();
    }

    private void OnPropTabClick(GameObject go)
    {
    }
}
