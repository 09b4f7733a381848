/*
 * Builds the ranking-reward panel of the timed alchemy event. Awake caches the child widgets and
 * takes the model's RankAwardsList, and Start fills the header labels and hands the list count to
 * the scroll view. The scroll view calls back OnInitItem to clone a new row from the "item"
 * template, or OnUpdateItem to refill an existing row, and both paths end in RefreshItem.
 * RefreshItem picks a medal and rank text from the bracket's rank range, then rebuilds the row's
 * grid of reward widgets through InitCommonItem. InitCommonItem maps each award type to a
 * CommonItem display. The scroll handlers and the CommonItem template are set before reLoad runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时炼金排行奖励
/// </summary>
public class TimeLimitRankAwardview : BaseViewWidgets
{
    private Transform mTrans;
    //提示
    private FUILabel mTips;
    //排名
    private FUILabel mRank;
    //排名描述
    private FUILabel mRankDes;
    //托管滑动
    private FUIScrollView mScroll;
    //排名奖励
    private Transform mRankItem;
    //公共条目
    private Transform mCommonItem;

    //拍脏数据
    List<TimeLimitRankAwards> mRankDatas = new List<TimeLimitRankAwards>();

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        mTips = mTrans.Find("tips").GetComponent<FUILabel>();
        mRankDes = mTrans.Find("myRank").GetComponent<FUILabel>();
        mScroll = mTrans.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        mRankItem = mTrans.Find("item");

        mRank = mTrans.Find("myRank/rank").GetComponent<FUILabel>();

        // Holds the model's list object itself, not a copy, so Count and indexing in the scroll
        // callbacks follow the model's current contents.
        mRankDatas = TimeLimitLotteryModel.inst.RankAwardsList;
    }

    protected override void Start()
    {
        base.Start();
        InitData();

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        // Template for the reward icons, fetched here ahead of reLoad because every row built from
        // then on clones it in InitCommonItem.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        // The row count is the number of reward brackets; the scroll view reports row indices back
        // through the two handlers registered above.
        mScroll.reLoad(mRankDatas.Count);
    }

    private void InitData()
    {
        //描述
        mTips.text = Lang.get("TimeLimit_rankAwardTips");
        //排名描述
        mRankDes.text = Lang.get("TimeLimit_myPointRank");
        // Ranks outside 1 to 50 show the no-rank text, so MyRank 0 or 51 gives that text, while 7
        // prints "7".
        if (TimeLimitLotteryModel.inst.MyRank > 50 || TimeLimitLotteryModel.inst.MyRank <= 0)
        {
            mRank.text = Lang.get("TimeLimit_noRank");
        }
        else mRank.text = TimeLimitLotteryModel.inst.MyRank.ToString();
    }

    #region 初始化奖励条目

    private void OnInitItem(object[] args)
    {
        // args[0] is the row index. Only the upper bound is checked, so an index at or past the
        // end of the list logs an error and leaves the slot unfilled.
        int index = (int)args[0];
        if (index >= mRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankAwards info = mRankDatas[index];

        GameObject item = InitOneItem(info);
        // Registers the new row in the scroll view's nodeList at the same index it was built for.
        mScroll.nodeList[index] = item;
    }

    private void OnUpdateItem(object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }

        TimeLimitRankAwards info = mRankDatas[index];
        // args[1] is an existing row object being reused for this index, so it is refilled rather
        // than recreated.
        GameObject drag = (GameObject)args[1];
        UpdateOneItem(drag.transform, info);
    }

    private GameObject InitOneItem(TimeLimitRankAwards data)
    {
        // The clone is activated explicitly, because it takes on the active state of the "item"
        // template.
        Transform item = NGUITools.AddChild(mScroll.gameObject, mRankItem.gameObject).transform;
        item.gameObject.SetActive(true);
        RefreshItem(item, data);
        return item.gameObject;
    }

    private void UpdateOneItem(Transform obj, TimeLimitRankAwards data)
    {
        RefreshItem(obj, data);
    }

    #endregion


    //刷新具体排名配置
    private void RefreshItem(Transform obj, TimeLimitRankAwards data)
    {
        UISprite medal = obj.Find("medal").GetComponent<UISprite>();
        FUILabel rank = obj.Find("rank").GetComponent<FUILabel>();
        FUILabel rank1 = obj.Find("rank1").GetComponent<FUILabel>();
        // Everything is reset first because rows are reused. A row that earlier showed a top-three
        // bracket must lose its medal and rank text before it shows a bracket such as 4~10.
        rank.text = "";
        rank1.text = "";
        medal.gameObject.SetActive(false);

        //奖牌
        if (data.mMinRank == 1)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_gold";
        }
        else if (data.mMinRank == 2)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_silver";
        }
        else if (data.mMinRank == 3)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_bronze";
        }
        else
        {
            medal.gameObject.SetActive(false);
        }
        // Resizes the medal sprite to its native pixel size after its sprite name may have
        // changed.
        medal.MakePixelPerfect();

        //排序
        if (data.mMinRank < 4)
        {
            // Brackets starting at rank 1, 2 or 3 show their start rank in the "rank" label beside
            // the medal.
            rank.text = data.mMinRank.ToString();
        }
        else
        {
            // Lower brackets use "rank1". A single-rank bracket such as 5..5 shows "5", and a
            // range such as 4..10 shows "4~10".
            if (data.mMinRank == data.mMaxRank)
                rank1.text = data.mMaxRank.ToString();
            else
                rank1.text = data.mMinRank.ToString() + "~" + data.mMaxRank;
        }

        //排名奖励
        UIGrid grid = obj.Find("grid").GetComponent<UIGrid>();
        // Old reward widgets are removed before new ones are added. Otherwise a reused row would
        // gather the awards of every bracket it has shown. Reposition then lays out the fresh
        // children.
        Utils.clearChild(grid.transform);
        InitCommonItem(data.mAwardsList, grid);
        grid.Reposition();
    }

    //初始化具体的CommonItem
    private void InitCommonItem(List<AwardData> awardList, UIGrid root)
    {
        // Adds one CommonItem per award, in list order. The switch picks the display kind and the
        // AwardData field that carries the amount.
        for (int i = 0; i < awardList.Count; i++)
        {
            AwardData award = awardList[i];
            Def.GoodsResType resType = Def.GoodsResType.None;
            CommonItem commonItem = GetWidgets<CommonItem>(mCommonItem, root.transform, null);
            switch (award.mAwardType)
            {
                //角色经验
                case AwardType.role_exp:
                    resType = Def.GoodsResType.exp;
                    // The experience amount is read from mRoleInfo, as is the star-soul amount
                    // below, while each currency reads its own AwardData field.
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.exp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //原始攒
                case AwardType.role_money:
                    resType = Def.GoodsResType.money;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //RMB
                case AwardType.rmb:
                    resType = Def.GoodsResType.rmb;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //守护点
                case AwardType.guard_money:
                    resType = Def.GoodsResType.coinAthena;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_guard_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //普通竞技点
                case AwardType.arena_money:
                    resType = Def.GoodsResType.coinArena;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arena_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //高级竞技点
                case AwardType.arena_some_money:
                    resType = Def.GoodsResType.CoinArenaMore;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arenaMore_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //公会币
                case AwardType.army_money:
                    resType = Def.GoodsResType.coinSociaty;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_armyMoney, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //星魂
                case AwardType.nebula:
                    resType = Def.GoodsResType.starSoul;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //有价值证卷
                case AwardType.securities:
                    resType = Def.GoodsResType.Ticket;
                    commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_ticket, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                //道具
                case AwardType.prop:
                    // Props and runes display as items, built from their base data and count
                    // rather than from a resource type.
                    commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                //符文
                case AwardType.stone:
                    commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                //英雄
                case AwardType.hero:
                    // Heroes display as roles, with their star count shown.
                    commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = award.m_heroModelInfo.star });
                    break;
                //贵族经验
                case AwardType.role_vipexp:
                    resType = Def.GoodsResType.vipExp;
                    // VIP experience uses the VIPEXP display kind while still passing resource
                    // info.
                    commonItem.InitCommonItem(CommonItemType.VIPEXP, new CommonResourceInfo(resType, award.m_vipExp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                default:
                    break;
            }
        }
    }
}
