/*
 * Plays the reveal of a time-limited lottery result and then offers another draw. ShowReward sorts
 * the model's award list, writes it back to the model and starts a chain. In that chain CreateItem
 * picks the award at mIndex, CreateHero plays a hero-show animation first for heroes and stones,
 * and CreateProp places a TimeLimitLotteryRewardItem in a two-row grid and advances mIndex. When
 * mIndex reaches mAllCount, both award lists are granted to the local user and bag models, and the
 * back, again and cost widgets appear. TimeLimitLotteryRewardItem fills one grid cell with a
 * CommonItem and a quality glow.
 */
using System;
using System.Collections.Generic;
using static Def;
using UnityEngine;

public class TimeLimitLotteryReward : BaseViewWidgets
{
    private Transform mTransform;
    private FUIButton mBackBtn;
    private FUIButton mAgainBtn;
    private FUILabel mAgainLabel;
    private FUITexture mRexourceIcon;
    private FUILabel mCostCount;
    private GameObject mRewardItemRoot;
    private GameObject mRewardItem;
    private GameObject mEffect;
    private CommonHeroShowAnim mHeroShowAnim;
    private GameObject mCommonItem;
    private GameObject mOtherAwardObj;
    private FUILabel mOtherAwardTips;
    private FUITexture mPropIcon;
    private FUILabel mPropCount;
    /// <summary>
    /// Draw type of the result on screen, set by ShowReward; OnRefreshRmb and OnAgainClick read it
    /// to pick the matching cost and to repeat the same kind of draw.
    /// </summary>
    private TimeLimitLotteryType mType;
 
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        // Every path here must exist under this widget, because Transform.Find returns null and
        // the GetComponent or gameObject access that follows would then throw.
        mBackBtn = mTransform.Find("BackBtn").GetComponent<FUIButton>();
        mAgainBtn = mTransform.Find("AgainBtn").GetComponent<FUIButton>();
        mAgainLabel = mTransform.Find("AgainBtn/Label").GetComponent<FUILabel>();
        mRexourceIcon = mTransform.Find("AgainCost/CoinIcon").GetComponent<FUITexture>();
        mCostCount = mTransform.Find("AgainCost/CostLabel").GetComponent<FUILabel>();

        mRewardItemRoot = mTransform.Find("RewardItemContainer").gameObject;
        mRewardItem = mTransform.Find("RewardItem").gameObject;

        mEffect = mTransform.Find("effect").gameObject;

        mOtherAwardObj = mTransform.Find("OtherAward").gameObject;
        mOtherAwardTips = mTransform.Find("OtherAward/tips").GetComponent<FUILabel>();
        mPropIcon = mTransform.Find("OtherAward/prop").GetComponent<FUITexture>();
        mPropCount = mTransform.Find("OtherAward/prop/count").GetComponent<FUILabel>();
        // Stays hidden until ShowReward finds a first other award with item data and a config
        // entry.
        mOtherAwardObj.SetActive(false);
    }
 
    protected override void Start()
    {
        base.Start();
        // Recolours the cost label whenever the player's RMB balance changes, so it tracks whether
        // another draw is affordable.
        AddEventListenerTarget(GlobalEvent.inst,  (eEventName.UserRmbChange), OnRefreshRmb);
        mBackBtn.OnClickCallback = OnBackClick;
        mAgainBtn.OnClickCallback = OnAgainClick;
    }

    public void ShowReward(TimeLimitLotteryType type)
    {
        mEffect.SetActive(true);
        // Only the first entry of the other-award list is shown. AddPropToBag still grants every
        // entry. If that first entry has no item data or config, the panel is hidden.
        mOtherAwardObj.SetActive(false);
        if (TimeLimitLotteryModel.inst.LotteryOtherAwardList.Count > 0)
        {
            AwardData data = TimeLimitLotteryModel.inst.LotteryOtherAwardList[0];
            if (data.mItemData != null)
            {
                mOtherAwardTips.text = Lang.get("ScriptLang_531");
                ItemConfig itemConfig = GameConfig.get<ItemConfig>(data.mItemData.sid);
                if (itemConfig != null)
                {
                    mOtherAwardObj.SetActive(true);
                    mPropIcon.load(itemConfig.icon);
                    mPropCount.text = "x" + data.mItemData.count;
                }
            }
        }
        // The back button, again button and cost group stay hidden during the reveal; CreateItem
        // shows them only after the last award has been placed.
        ShowAgain(false);
        mType = type;
        // Restarting at zero lets a repeated draw from the again button run the chain from the
        // first award again.
        mIndex = 0;
        if (type == TimeLimitLotteryType.one)
        {
            mAgainLabel.text = Lang.get("ScriptLang_532");
            // The cost label shows the price of the next draw of the same type, coloured against
            // the current balance.
            SetTextColor(mCostCount, TimeLimitLotteryModel.inst.LotteryOneCost, UserInfoModel.inst.RMB);
        }
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10");
            SetTextColor(mCostCount, TimeLimitLotteryModel.inst.LotteryTenCost, UserInfoModel.inst.RMB);
        }
        // Sorting with TimeLimitCustomComparer and storing the result back in the model means
        // CreateItem's index lookups and AddPropToBag both use this same sorted order.
        AwardData[] awardlist = TimeLimitLotteryModel.inst.LotteryAwardList.ToArray();
        Array.Sort(awardlist, new TimeLimitCustomComparer());
        TimeLimitLotteryModel.inst.LotteryAwardList = new List<AwardData>(awardlist);

        mAllCount = TimeLimitLotteryModel.inst.LotteryAwardList.Count;
        CreateItem();
    }

    void OnRefreshRmb(params object[] args)
    {
        // Only the ten-draw branch rewrites the again label; the single-draw label keeps the text
        // ShowReward set.
        if (mType == TimeLimitLotteryType.one)
        {
            SetTextColor(mCostCount, TimeLimitLotteryModel.inst.LotteryOneCost,  UserInfoModel.inst.RMB);
        }
        else
        {
            mAgainLabel.text = Lang.get("LotteryView_tips10");
            SetTextColor(mCostCount, TimeLimitLotteryModel.inst.LotteryTenCost, UserInfoModel.inst.RMB);
        }
    }

    /// <summary>
    /// mIndex and mAllCount are shared by CreateItem, CreateProp and CreateHero; CreateProp is the
    /// only place that advances mIndex, once per award.
    /// </summary>
    private int mIndex = 0;
    private int mAllCount = 0;
    void CreateItem()
    {
        // The chain ends when every award has been placed, for example after the tenth placement
        // of a ten-award list, when mIndex is 10.
        if (mIndex >= mAllCount)
        {
            //流程结束
            AddPropToBag();
            ShowAgain(true);
        }
        else
        {
            AwardData data = TimeLimitLotteryModel.inst.LotteryAwardList[mIndex];
            // Heroes and stones take the animated path; every other award type goes straight to
            // the grid.
            if (data.mAwardType == AwardType.hero || data.mAwardType == AwardType.stone)
            {
                CreateHero(data);

            }
            else
            {
                CreateProp(data);
            }
        }
    }



    void CreateProp(AwardData data)
    {
        // Each award, hero and stone included, ends up as one grid item made here.
        TimeLimitLotteryRewardItem item = GetWidgets<TimeLimitLotteryRewardItem>(mRewardItem.transform, mRewardItemRoot.transform);
        // The position is computed from mIndex before it is incremented, so the awards fill slots
        // 0 to mAllCount - 1 in the sorted order.
        item.transform.localPosition = GetItemPos(mIndex, mAllCount);
        // The CommonItem looked up from the root view is cached on the first prop placement and
        // reused for later items.
        if (mCommonItem == null)
            mCommonItem = RootView.ViewInfo.DicGet("CommonItem").gameObject;
        item.gameObject.SetActive(true);
        item.SetData(data, mCommonItem);
        mIndex++;
        // mIndex must already be advanced here, otherwise the next CreateItem step would place the
        // same award again.
        DelayRun(0f, CreateItem);
    }
 
    void CreateHero(AwardData data)
    {
        string key = "";
        if (data.mAwardType == AwardType.hero)
            key = data.m_heroModelInfo.sid;
        else if (data.mAwardType == AwardType.stone)
        {
            key = data.m_stoneInfo.sid;
        }
        // The sid of the hero or stone decides ownership; a matching RoleData in the bag counts as
        // owned.
        RoleData role = BagModel.inst.GetRoleDataBySid(key);
        bool isOwn = role != null;
        // With the skip option on, awards the player already owns go straight to the grid without
        // the hero-show animation.
        if (TimeLimitLotteryModel.inst.IsSkipLotteryShow && isOwn)
        {
            CreateProp(data);
        }
        else
        {
            Dictionary<string, bool> Sids = new Dictionary<string, bool>();
            Dictionary<string, int> stoneStars = new Dictionary<string, int>();
            // A single sid is passed, flagged with whether it is already owned.
            Sids.Add(key, isOwn);

            mHeroShowAnim = GetWidgets<CommonHeroShowAnim>(RootView.ViewInfo.DicGet("CommonHeroShowAnim"), transform);
            mHeroShowAnim.gameObject.SetActive(true);
            // The chain pauses here and resumes only when the animation invokes this callback,
            // which places the grid item and continues through CreateProp.
            mHeroShowAnim.SetHeroInfo(Sids, stoneStars,
                () =>
                {
                    CreateProp(data);
                }, null);
        }
    }

    /// <summary>
    /// Lays items out in two rows spaced 170 apart horizontally, with the top row at y 90 and the
    /// bottom row at y -90.
    /// </summary>
    Vector3 GetItemPos(int index, int allcount)
    {

        if (allcount == 1)
            return Vector3.zero;
        // The top row takes the larger half: 10 awards give 5 per row, and 3 awards give 2 on top
        // and 1 below.
        int OneRowCount = (allcount + 1) / 2;              //上排个数
        int singleSpace = OneRowCount / 2;                 //奇数情况下单行间隔
        Vector3 firstPos;
        // With an even top row the items are centred between slots: 4 awards give a top row of 2,
        // with firstPos x at -170 * 1 / 2 = -85, so the items sit at x -85 and 85.
        if (OneRowCount % 2 == 0)
        {
            firstPos = new Vector3(-170 * (OneRowCount - 1) / 2f, 90, 0);
        }
        else
        {
            // With an odd top row the middle item sits at x 0: 10 awards give 5 per row,
            // singleSpace 2 and firstPos x -340, so the items sit at x -340, -170, 0, 170 and 340.
            firstPos = new Vector3(-170 * singleSpace, 90, 0);
        }
        Vector3 PositionList;
        // The bottom row starts under the first top item; for 3 awards the third item lands at
        // (-85, -90).
        if (index < OneRowCount)
            PositionList = firstPos + new Vector3(170 * index, 0, 0);
        else
            PositionList = firstPos + new Vector3(170 * (index - OneRowCount), -180, 0);
        return PositionList;
    }

    void ShowAgain(bool isshow)
    {
        mAgainBtn.gameObject.SetActive(isshow);
        mBackBtn.gameObject.SetActive(isshow);
        // The cost label's parent group holds both the coin icon and the label, so both are hidden
        // or shown together.
        mCostCount.transform.parent.gameObject.SetActive(isshow);
    }

    void AddPropToBag()
    {
        // Grants every entry of both lists, although ShowReward displays only the first other
        // award.
        AddProp(TimeLimitLotteryModel.inst.LotteryAwardList);
        AddProp(TimeLimitLotteryModel.inst.LotteryOtherAwardList);
    }

    void AddProp(List<AwardData> list)
    {
        int max = list.Count;
        for (int i = 0; i < max; i++)
        {
            AwardData data = list[i];
            switch (data.mAwardType)
            {
                case AwardType.role_exp:
                    // The exp value is converted with Utils.StrToLong before it is added.
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.exp, Utils.StrToLong(data.mRoleInfo.exp));
                    break;
                case AwardType.role_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.money, data.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.rmb, data.m_money);
                    break;
                case AwardType.guard_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.coinAthena, data.m_guard_money);
                    break;
                case AwardType.arena_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.coinArena, data.m_arena_money);
                    break;
                case AwardType.arena_some_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.CoinArenaMore, data.m_arenaMore_money);
                    break;
                case AwardType.army_money:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.coinSociaty, data.m_armyMoney);
                    break;
                case AwardType.nebula:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.starSoul, data.mRoleInfo.starSoul);
                    break;
                case AwardType.securities:
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.Ticket, data.m_ticket);
                    break;
                case AwardType.prop:
                    BagModel.inst.AddItem(data.mItemData.baseData.id, data.mItemData.count);
                    break;
                case AwardType.stone:
                    BagModel.inst.AddItem(data.m_stoneInfo.baseData.id, data.m_stoneInfo.count);
                    break;
                case AwardType.hero:
                    BagModel.inst.AddRoleBySid(data.m_heroModelInfo.baseData.Sid, data.m_heroModelInfo.star);
                    break;
                // The types from here to the end of the switch change nothing in the local models.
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
            }
        }
    }
    

    void SetTextColor(FUILabel tex, long needMoney, long money)
    {
        // A balance equal to the cost counts as affordable: with a cost of 280, a balance of 280
        // takes the first tag and 279 takes the second.
        if (money >= needMoney)
            tex.text = "[ffffff]" + needMoney + "[-]";
        else
            tex.text = "[9B1212]" + needMoney + "[-]";
    }

    /// <summary>
    /// Asks the root lottery view to show its content again and then closes this reward widget.
    /// </summary>
    void OnBackClick(GameObject go)
    {
        ((TimeLimitLotteryView)RootView).ShowOrCloseContent(true);
        Close();
    }

    /// <summary>
    /// Starts another draw of the same type through the root lottery view; the cost shown next to
    /// this button was computed for mType.
    /// </summary>
    void OnAgainClick(GameObject go)
    {
        ((TimeLimitLotteryView) RootView).Lottery(mType);
    }
}


/// <summary>
/// One grid cell of the reward reveal, holding the award's CommonItem, its coloured name and an
/// optional quality glow.
/// </summary>
public class TimeLimitLotteryRewardItem : BaseViewWidgets
{
    private Transform mTransform;
    private GameObject mContent;
    private GameObject mEffect;
    private FUILabel mName;
    private AwardData mData;
    private GameObject mItem;
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mContent = mTransform.Find("Content").gameObject;
        mEffect = mTransform.Find("Content/effect").gameObject;
        mName = mTransform.Find("Content/name").GetComponent<FUILabel>();
    }

    /// <summary>
    /// Only quality 5 and quality 4 turn on a glow child, the orange one and the purple one; a null
    /// config is treated as quality 1, so no glow appears.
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
    /// mData and mItem must be set before InitData, which reads both fields to build the cell.
    /// </summary>
    public void SetData(AwardData data, GameObject item)
    {
        mData = data;
        mItem = item;
        InitData();
        // Only props and stones carry an item config with a quality, so only they can get a glow.
        if (data.mAwardType == AwardType.prop)
        {
            SetEffect(mData.mItemData.baseData);
        }
        else if (data.mAwardType == AwardType.stone)
        {
            SetEffect(mData.m_stoneInfo.baseData);
        }
    }
    void InitData()
    {
        AwardData data = mData;
        // The CommonItem obtained here is parented to this cell's transform.
        CommonItem item = GetWidgets<CommonItem>(mItem.transform, transform);
        GoodsResType type = Def.GoodsResType.None;
        switch (data.mAwardType)
        {
            case AwardType.role_exp:
                {
                    type = GoodsResType.exp;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.mRoleInfo.exp, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.role_money:
                {
                    type = GoodsResType.money;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_gold, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.rmb:
                {
                    type = GoodsResType.rmb;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.guard_money:
                {
                    type = GoodsResType.coinAthena;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_guard_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.arena_money:
                {
                    type = GoodsResType.coinArena;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_arena_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.arena_some_money:
                {
                    type = GoodsResType.CoinArenaMore;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_arenaMore_money, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.army_money:
                {
                    type = GoodsResType.coinSociaty;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_armyMoney, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.nebula:
                {
                    type = GoodsResType.starSoul;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.mRoleInfo.starSoul, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.securities:
                {
                    type = GoodsResType.Ticket;
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, data.m_ticket, true, 1) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.prop:
                {
                    // The quality colour tag opens the name text and the trailing tag closes it.
                    string itemAtlas = GameUtils.GetItemStageColor(data.mItemData.baseData.quality);
                    mName.text = itemAtlas + data.mItemData.baseData.name + "[-]";
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(data.mItemData.baseData, data.mItemData.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.stone:
                {
                    string itemAtlas = GameUtils.GetItemStageColor(data.m_stoneInfo.baseData.quality);
                    mName.text = itemAtlas + data.m_stoneInfo.baseData.name + "[-]";
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(data.m_stoneInfo.baseData, data.m_stoneInfo.count, "", false) { C_IsClick = true, C_Scroll = true });
                    break;
                }
            case AwardType.hero:
                {
                    // Hero names always use the colour for stage 5, whatever the hero's own data
                    // holds.
                    string itemAtlas = GameUtils.GetItemStageColor(5);
                    mName.text = itemAtlas + data.m_heroModelInfo.baseData.name + "[-]";
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(data.m_heroModelInfo.baseData) { C_IsClick = true, C_Scroll = true });
                }
                break;
            // These types leave the CommonItem uninitialised and the name label unset.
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

        }
    }
}
