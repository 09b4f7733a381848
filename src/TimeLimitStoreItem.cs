/*
 * Drives one row of the exchange store. SetData stores the exchange entry, the CommonItem template
 * and the owning TimeLimitExchangeView. InitData then fills the name, currency icon, cost,
 * remaining count and preview from the first reward and first cost entry. RefreshData redraws only
 * the cost colour and remaining count, and a click hands the entry to the view's ShowBuyPanel. The
 * helper switches handle role_money, rmb and prop, and give empty text or zero for any other type.
 */
using UnityEngine;

/// <summary>
/// 兑换条目
/// </summary>
public class TimeLimitStoreItem : BaseViewWidgets
{
    //父物体
    private Transform mTransform;
    //名字
    private FUILabel mName;
    //图标
    private FUITexture mResIcon;
    //消耗
    private FUILabel mCost;
    //剩余次数
    private FUILabel mLeftBuyTimes;
    //兑换生成父物体
    private GameObject mItemRoot;
    //条目
    private GameObject mGoodsItem;
    //主界面
    private TimeLimitExchangeView mExchangeView;
    //兑换信息
    private ActivityExChangeData mInfo;
    //兑换按钮
    private FUIButton mBuyBtn;
    //已兑换
    private GameObject mHadBuy;



    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mName = mTransform.Find("name").GetComponent<FUILabel>();
        mResIcon = mTransform.Find("resIcon").GetComponent<FUITexture>();
        mCost = mTransform.Find("cost").GetComponent<FUILabel>();
        mLeftBuyTimes = mTransform.Find("leftBuyCountBg/leftBuyCount").GetComponent<FUILabel>();
        mItemRoot = mTransform.Find("goodRoot").gameObject;
        // The buy button sits on the row's root object rather than on a child.
        mBuyBtn = mTransform.GetComponent<FUIButton>();
        mHadBuy = mTransform.Find("hadBuy").gameObject;
    }

    protected override void Start()
    {
        base.Start();
        mBuyBtn.OnClickCallback = OnBuyClick;
    }

    //外部接口，数据源，条目，界面
    public void SetData(ActivityExChangeData info,GameObject item,TimeLimitExchangeView view)
    {
        // SetData must come before RefreshData and clicks, both of which read mInfo.
        mInfo = info;
        mGoodsItem = item;
        mExchangeView = view;
        InitData();
    }

    //设置初始数据
    private void InitData()
    {
        // An entry with no reward or no cost leaves the row unfilled. Only index 0 of each array
        // is shown.
        if (mInfo.exChange == null || mInfo.exChange.Length == 0) return;
        if (mInfo.need == null || mInfo.need.Length == 0) return;

        //货币图标
        string icon = GetPropIcon(mInfo.need[0]);
        mResIcon.load(icon);

        //名字
        mName.text = SetPropName(mInfo.exChange[0]);

        int Cost = GetExchangePropCount(mInfo.need[0]);
        long leftcount = GetPropCount(mInfo.need[0]);
        // The cost turns dark red through NGUI color tags when the player holds less than it; for
        // example, a cost of 200 with 150 held shows red.
        if (leftcount >= Cost)
            //花费
            mCost.text = "[ffffff]" + Cost.ToString() + "[-]";
        else
            mCost.text = "[9B1212]" + Cost.ToString() + "[-]";
        //剩余可兑换次数
        mLeftBuyTimes.text = Lang.get("ScriptLang_538") + (mInfo.exChangeCount - mInfo.exChangedCount) + "/" + mInfo.exChangeCount;
        //显示预览
        CreateItem(mInfo.exChange[0]);
    }

    //创建预览图
    private void CreateItem(AwardData award)
    {
        // The previous preview is cleared first so repeated SetData calls don't stack icons; one
        // widget is then cloned from the template passed to SetData.
        Utils.clearChildImmediate(mItemRoot.transform);
        Def.GoodsResType resType = Def.GoodsResType.None;
        CommonItem commonItem = GetWidgets<CommonItem>(mGoodsItem.transform, mItemRoot.transform, null);
        // Only role_money, rmb and prop get a preview; other types leave the cloned widget as
        // created.
        switch (award.mAwardType)
        {
            //原始攒
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold, true, 1) { C_Size = 1f });
                break;
            //RMB
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money, true, 1) { C_Size = 1f });
                break;
            //道具
            case AwardType.prop:
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false) { C_Size = 1f });
                break;
        }
    }

    //刷新数据
    public void RefreshData()
    {
        // The remaining count is the allowance minus the number used, so 5 allowed and 2 used
        // shows 3/5. This method expects SetData to have supplied a non-empty need array.
        int Cost = GetExchangePropCount(mInfo.need[0]);
        //剩余兑换次数
        mLeftBuyTimes.text = Lang.get("ScriptLang_538") + (mInfo.exChangeCount - mInfo.exChangedCount) + "/" + mInfo.exChangeCount;
        long leftcount = GetPropCount(mInfo.need[0]);
        if (leftcount >= Cost)
            //花费
            mCost.text = "[ffffff]" + Cost.ToString() + "[-]";
        else
            mCost.text = "[9B1212]" + Cost.ToString() + "[-]";
    }

    //兑换按钮点击
    private void OnBuyClick(GameObject go)
    {
        if (mExchangeView != null)
        {
            // Opening the buy panel is left to the exchange view; with no view set, the click does
            // nothing.
            mExchangeView.ShowBuyPanel(mInfo);
        }
    }



    //获取名字
    private string SetPropName(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return Lang.get("goodsResTypeName3");
            case AwardType.rmb:
                return Lang.get("goodsResTypeName4");
            case AwardType.prop:
                // Props report their base data name, icon and count, and fall back to the empty or
                // zero result when mItemData is null.
                if (data.mItemData != null) return data.mItemData.baseData.name;
                break;
        }
        return "";
    }

    //获取数量
    private int GetExchangePropCount(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return data.m_gold;
            case AwardType.rmb:
                return data.m_money;
            case AwardType.prop:
                if (data.mItemData != null) return data.mItemData.count;
                break;
        }
        return 0;
    }

    //获取图标
    private string GetPropIcon(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
            case AwardType.rmb:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
            case AwardType.prop:
                if (data.mItemData != null) return data.mItemData.baseData.icon;
                break;
        }
        return "";
    }

    //获取变化的兑换道具数量
    private long GetPropCount(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                // Currency holdings come from UserInfoModel and props from the bag by base id,
                // with 0 when the item isn't held.
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money);
            case AwardType.rmb:
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb);
            case AwardType.prop:
                if (data.mItemData == null) return 0;
                ItemData item = BagModel.inst.GetItemBySid(data.mItemData.baseData.id);
                if (item == null) return 0;
                return item.count;
            default:
                break;
        }
        return 0;
    }
}
