/*
 * Shows the event's reward brackets by rank in a scrolling list, together with the player's own
 * rank. Awake caches the child widgets and takes the bracket list from TimeLimitSpeciaModel.inst.
 * Start fills the labels, registers the scroll view's init and update callbacks, fetches the
 * CommonItem prefab from RootView.ViewInfo, and then calls reLoad with the bracket count. The
 * scroll view then calls OnInitItem to build a new row for an index, or OnUpdateItem to rebind an
 * existing row. Both paths end in RefreshItem, which sets the medal and the rank text and rebuilds
 * the reward icons. mCommonItem is assigned before reLoad, so it is already set if rows are built
 * during that call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeSpeciaRankAwardview : BaseViewWidgets
{
    Transform mTrans;
    FUILabel mTips;
    FUILabel mRank;
    FUILabel mRankDes;
    FUIScrollView mScroll;
    Transform mRankItem;
    Transform mCommonItem;

    /// <summary>
    /// Awake replaces this empty list with the model's RankAwardsList reference itself, so the rows
    /// read whatever that list holds.
    /// </summary>
    List<TimeSpeciaRankAwards> mRankDatas = new List<TimeSpeciaRankAwards>();
    
    protected override void Awake()
    {
        base.Awake();
        mTrans = this.transform;
        mTips = mTrans.Find("tips").GetComponent<FUILabel>();
        // mRankDes is the "myRank" label itself, while mRank below is its "rank" child that holds
        // the number.
        mRankDes = mTrans.Find("myRank").GetComponent<FUILabel>();
        mScroll = mTrans.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
        // Template row that InitOneItem clones for each new list entry.
        mRankItem = mTrans.Find("item");
        mRank = mTrans.Find("myRank/rank").GetComponent<FUILabel>();

        mRankDatas = TimeLimitSpeciaModel.inst.RankAwardsList;
    }

    protected override void Start()
    {
        base.Start();
        InitData();
        // The handlers are registered before reLoad so the scroll view has callbacks for the rows
        // it requests.
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        // Prefab for each reward icon; InitCommonItem spawns one copy per award from it.
        mCommonItem = RootView.ViewInfo.DicGet<Transform>("CommonItem");
        mScroll.reLoad(mRankDatas.Count);
    }
    

    void InitData()
    {
        mTips.text = Lang.get("TimeSpecial_rankAwardTips");
        mRankDes.text = Lang.get("TimeSpecial_myPointRank");
        // Only ranks 1 to 50 are shown as a number. For example, 0, a negative value or 51 all
        // fall back to the not-in-rank text, while 12 shows "12".
        if (TimeLimitSpeciaModel.inst.MyRank > 50 || !(TimeLimitSpeciaModel.inst.MyRank > 0))
        {
            mRank.text = Lang.get("TimeSpecial_curNotInRank");
        }
        else mRank.text = TimeLimitSpeciaModel.inst.MyRank.ToString();
    }

    /// <summary>
    /// args[0] is the row index. The new row is stored in the scroll view's nodeList at that same
    /// index.
    /// </summary>
    void OnInitItem(params object[] args)
    {
        int index = (int)args[0];
        // Indices at or past the bracket count log an error and leave the slot unfilled.
        if (index >= mRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mRankDatas[index];
        var go = InitOneItem(data);
        mScroll.nodeList[index] = go;
    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mRankDatas.Count)
        {
            Log.error("item错误");
            return;
        }
        var data = mRankDatas[index];
        // args[1] is the already-built row GameObject that gets rebound to this index's data.
        GameObject obj = (GameObject)args[1];
        UpdateOneItem(obj.transform,data);
    }

    GameObject InitOneItem(TimeSpeciaRankAwards data)
    {
        // The clone is parented under the scroll view's GameObject and activated, then filled the
        // same way as a reused row.
        Transform obj = NGUITools.AddChild(mScroll.gameObject, mRankItem.gameObject).transform;
        obj.gameObject.SetActive(true);
        RefreshItem(obj, data);
        return obj.gameObject;
    }
    //更新某个Item
    private void UpdateOneItem(Transform obj, TimeSpeciaRankAwards data)
    {
        RefreshItem(obj, data);
    }

    /// <summary>
    /// Resets the row before filling it, because OnUpdateItem passes rows that still show another
    /// bracket's medal, text and rewards.
    /// </summary>
    void RefreshItem(Transform obj,TimeSpeciaRankAwards data)
    {
        //medal_gold金牌   medal_silver 银牌 medal_bronze 铜牌
        UISprite spr = obj.Find("medal").GetComponent<UISprite>();
        FUILabel rankLabel = obj.Find("rank").GetComponent<FUILabel>();
        FUILabel rankLabel1 = obj.Find("rank1").GetComponent<FUILabel>();
        // Only one of the two labels is written below, so both are blanked to stop stale text
        // remaining on a reused row.
        rankLabel.text = "";
        rankLabel1.text = "";
        spr.gameObject.SetActive(false);
        // The medal depends only on mMinRank. For example, a bracket from 1 to 1 gets gold, 3 gets
        // bronze, and 4 to 10 hides the sprite.
        if (data.mMinRank == 1)
        {
            spr.gameObject.SetActive(true);
            spr.spriteName = "medal_gold";
        }
        else if (data.mMinRank == 2)
        {
            spr.gameObject.SetActive(true);
            spr.spriteName = "medal_silver";
        }
        else if (data.mMinRank == 3)
        {
            spr.gameObject.SetActive(true);
            spr.spriteName = "medal_bronze";
        }
        else
        {
            spr.gameObject.SetActive(false);
        }
        spr.MakePixelPerfect();
        //排名
        if (data.mMinRank<4)
        {
            rankLabel.text = data.mMinRank.ToString();
        }
        else
        {
            if (data.mMinRank == data.mMaxRank)
                rankLabel1.text = data.mMaxRank.ToString();
            else rankLabel1.text = data.mMinRank.ToString() + "~" + data.mMaxRank;
        }
        //奖励
        UIGrid grid = obj.Find("grid").GetComponent<UIGrid>();
        // Old reward icons are removed first; otherwise a reused row would keep adding icons to
        // its grid.
        Utils.clearChild(grid.transform);
        InitCommonItem(data.mAwardsList, grid);
        grid.Reposition();
    }

    /// <summary>
    /// Spawns one CommonItem from mCommonItem under the grid for each award, in list order. Every
    /// widget is made clickable and scroll-aware.
    /// </summary>
    void InitCommonItem(List<AwardData> awardList,UIGrid root)
    {
        for(int i = 0; i < awardList.Count; i++)
        {
            var awardData = awardList[i];
            Def.GoodsResType resType = Def.GoodsResType.None;
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, root.transform);
            // Each case picks the display type and the field that holds the amount. An award type
            // outside these cases still gets a spawned widget, but no InitCommonItem call.
            switch (awardData.mAwardType)
            {
                case AwardType.role_exp:	//经验
                    resType = Def.GoodsResType.exp;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.mRoleInfo.exp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.role_money:	//军资
                    resType = Def.GoodsResType.money;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.rmb:	//RMB砖石
                    resType = Def.GoodsResType.rmb ;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.guard_money:	//捍卫币
                    resType = Def.GoodsResType.coinAthena;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_guard_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_money:	//竞技币
                    resType = Def.GoodsResType.coinArena;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_arena_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.arena_some_money:	//多倍竞技币
                    resType = Def.GoodsResType.CoinArenaMore;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_arenaMore_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.army_money:	//红蓝熔岩币
                    resType = Def.GoodsResType.coinSociaty;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_armyMoney, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.nebula:	//星魂石
                    resType = Def.GoodsResType.starSoul;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.securities:	//点券
                    resType = Def.GoodsResType.Ticket;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, awardData.m_ticket, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.prop:	//道具
                    // Props and rune items use item data plus a count instead of a resource
                    // amount.
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.mItemData.baseData, awardData.mItemData.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.stone:	//符文罐道具
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(awardData.m_stoneInfo.baseData, awardData.m_stoneInfo.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                case AwardType.hero:	//英雄
                    // Heroes show their star count from the hero model info.
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(awardData.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = awardData.m_heroModelInfo.star });
                    break;
                case AwardType.role_vipexp:	//vip经验值
                    resType = Def.GoodsResType.vipExp;
                    // VIP experience uses the VIPEXP display type, not RESOURCE.
                    item.InitCommonItem(CommonItemType.VIPEXP, new CommonResourceInfo(resType, awardData.m_vipExp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
            }
        }
    }
}
