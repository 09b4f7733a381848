/*
 * Fills one reward preview cell for the limited-time lottery from a single AwardData. SetData
 * stores the award and the item template. InitData then obtains a CommonItem widget through
 * GetWidgets and sets it up as a resource, item or role according to the award type. It also
 * writes a colored name for item, stone and hero awards. After that, SetData turns on a quality
 * highlight for item and stone awards. Awake must run before SetData, because every step reads the
 * child references Awake caches.
 */
using UnityEngine;

/// <summary>
/// 限时特惠抽奖奖励预览格子
/// </summary>
public class TimeSpeciaLotteryRewardItem : BaseViewWidgets
{
    Transform mTransform;
    GameObject mContent;
    GameObject mEffect;
    /// <summary>
    /// Name label. Only the prop, stone and hero branches of InitData write it, so a resource award
    /// leaves whatever text the label already holds.
    /// </summary>
    FUILabel mName;
    AwardData mData;
    GameObject mItem;

    /// <summary>
    /// Resolves child nodes by fixed paths under Content. If a path is missing, Find returns null
    /// and the .gameObject or GetComponent call on it throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mContent = mTransform.Find("Content").gameObject;
        mEffect = mTransform.Find("Content/effect").gameObject;
        mName = mTransform.Find("Content/name").GetComponent<FUILabel>();
    }

    /// <summary>
    /// Quality defaults to 1 when the config is null, which matches neither branch, so no effect is
    /// shown. Quality 5 activates the orange child and quality 4 the purple one; a quality-3 item
    /// touches neither. The method only ever switches an effect on.
    /// </summary>
    private void SetEffect(ItemConfig con)
    {
        int quality = 1;
        if (con != null)
            quality = con.quality;
        GameObject effect = null;
        if (quality == 5)
            effect = mTransform.Find("Content/effect/orange").gameObject;
        else if (quality == 4)
            effect = mTransform.Find("Content/effect/purple").gameObject;
        if (effect != null)
            effect.SetActive(true);
    }

    /// <summary>
    /// Order matters here. InitData runs first so the CommonItem is set up before the effect. Only
    /// prop and stone awards carry an ItemConfig, so every other type skips SetEffect entirely.
    /// </summary>
    public void SetData(AwardData data, GameObject item)
    {
        mData = data;
        mItem = item;
        InitData();

        if (data.mAwardType == AwardType.prop)
        {
            SetEffect(mData.mItemData.baseData);
        }
        else if (data.mAwardType == AwardType.stone)
        {
            SetEffect(mData.m_stoneInfo.baseData);
        }
    }

    private void InitData()
    {
        AwardData temp = mData;

        // The CommonItem is obtained before the switch. Award types with no case body therefore
        // still get a widget, but InitCommonItem is never called on it.
        CommonItem mCommon = GetWidgets<CommonItem>(mItem.transform, transform);
        Def.GoodsResType type = Def.GoodsResType.None;
        // Resource branches map the award type to a GoodsResType and pass the matching amount
        // field. They set no name text.
        switch (temp.mAwardType)
        {
            case AwardType.role_exp:
                type = Def.GoodsResType.exp;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.exp)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.role_money:
                type = Def.GoodsResType.money;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_gold)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.rmb:
                type = Def.GoodsResType.rmb;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_money)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.guard_money:
                type = Def.GoodsResType.coinAthena;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_guard_money)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.arena_money:
                type = Def.GoodsResType.coinArena;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arena_money)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.arena_some_money:
                type = Def.GoodsResType.CoinArenaMore;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_arenaMore_money)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.army_money:
                type = Def.GoodsResType.coinSociaty;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_armyMoney)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.nebula:
                type = Def.GoodsResType.starSoul;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.mRoleInfo.starSoul)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.securities:
                type = Def.GoodsResType.Ticket;
                mCommon.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, temp.m_ticket)
                {
                    C_IsClick = true,
                    C_Scroll = true
                });
                break;
            case AwardType.prop:
                {
                    // The name is prefixed with the color string for the item's quality and closed
                    // with the NGUI [-] tag, so only the name is tinted.
                    string stageColor = GameUtils.GetItemStageColor(temp.mItemData.baseData.quality);
                    mName.text = stageColor + temp.mItemData.baseData.name + "[-]";
                    mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.mItemData.baseData, temp.mItemData.count)
                    {
                        C_IsClick = true,
                        C_Scroll = true
                    });
                    break;
                }
            case AwardType.stone:
                {
                    string stageColor = GameUtils.GetItemStageColor(temp.m_stoneInfo.baseData.quality);
                    mName.text = stageColor + temp.m_stoneInfo.baseData.name + "[-]";
                    mCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(temp.m_stoneInfo.baseData, temp.m_stoneInfo.count)
                    {
                        C_IsClick = true,
                        C_Scroll = true
                    });
                    break;
                }
            case AwardType.hero:
                {
                    // No quality field is read for heroes, so the hero name always uses the
                    // quality-5 color.
                    string stageColor = GameUtils.GetItemStageColor(5);
                    mName.text = stageColor + temp.m_heroModelInfo.baseData.name + "[-]";
                    mCommon.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(temp.m_heroModelInfo.baseData)
                    {
                        C_IsClick = true,
                        C_Scroll = true
                    });
                    break;
                }
            // These award types do nothing, and the cell keeps the widget exactly as GetWidgets
            // returned it.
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
}
