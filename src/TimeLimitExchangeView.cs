/*
 * Drives the exchange shop panel of the time-limited event. Each time the panel is shown, InitData
 * fills a grid with one row per entry in the model's ExchangeGoodsList. It reuses existing child
 * rows and clones the item template for the rest. Each row gets this view through SetData, and
 * ShowBuyPanel opens a buy sub-panel for one entry. That panel shows the first reward and first
 * cost and sends a single exchange request. On a successful reply it updates local money or bag
 * counts and refreshes the rows. A separate refresh path checks mStoreData against the refresh
 * limit and the player's currency, asks for confirmation, then reloads the store from the server.
 */
using UnityEngine;

public class TimeLimitExchangeView : BaseViewWidgets
{
    private Transform mTransform;
    private UIGrid mGrid;
    private FUIButton mCloseBtn;
    /// <summary>
    /// Template row, hidden in the hierarchy, that is cloned into the grid when there are more
    /// goods than existing rows.
    /// </summary>
    private GameObject mItem;
    private FUILabel timeLabel;
    private FUILabel time;

    private Transform mTittleRoot;

    //购买ui
    private GameObject mBuyRoot;
    private GameObject mBuyItemRoot;
    private FUILabel mBuyItemName;
    private FUILabel mBuyItemCount;
    private FUILabel mBuyItemDesc;
    private FUILabel mBuyTips;
    private FUILabel mBuyCostTip;
    private FUILabel mBuyCost;
    private FUITexture mBuyRescourceIcon;
    private FUILabel mBuyLeftTimes;
    private FUIButton mExchangeBtn;
    private FUIButton mBuyCloseBtn;
    private FUILabel mBuyExchangeCount;
    

    /// <summary>
    /// Store state read by the refresh flow. After a successful server refresh it is replaced with
    /// GameStoreModel's TimeLimitStoreData.
    /// </summary>
    private StoreData mStoreData;

    /// <summary>
    /// Looks up all child widgets once by hierarchy path. If a node is renamed, Find returns null
    /// and the chained GetComponent call throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mGrid = mTransform.Find("scrollView/grid").GetComponent<UIGrid>();
        mCloseBtn = mTransform.Find("closeBtn").GetComponent<FUIButton>();
        mItem = mTransform.Find("goodItem").gameObject;

        timeLabel = mTransform.Find("refresh/tips1").GetComponent<FUILabel>();
        time = mTransform.Find("refresh/tips2").GetComponent<FUILabel>();



        mTittleRoot = mTransform.Find("tittle");

        mBuyRoot = mTransform.Find("BuyWidget").gameObject;
        mBuyItemRoot = mTransform.Find("BuyWidget/itemRoot").gameObject;
        mBuyItemName = mTransform.Find("BuyWidget/name").GetComponent<FUILabel>();
        mBuyItemCount = mTransform.Find("BuyWidget/count").GetComponent<FUILabel>();
        mBuyItemDesc = mTransform.Find("BuyWidget/descBg/desc").GetComponent<FUILabel>();
        mBuyTips = mTransform.Find("BuyWidget/tips").GetComponent<FUILabel>();
        mBuyCostTip = mTransform.Find("BuyWidget/cost/tips").GetComponent<FUILabel>();
        mBuyCost = mTransform.Find("BuyWidget/cost/cost").GetComponent<FUILabel>();
        mBuyRescourceIcon = mTransform.Find("BuyWidget/cost/icon").GetComponent<FUITexture>();
        mBuyLeftTimes = mTransform.Find("BuyWidget/leftCount").GetComponent<FUILabel>();
        mExchangeBtn = mTransform.Find("BuyWidget/exchangeBtn").GetComponent<FUIButton>();
        mBuyCloseBtn = mTransform.Find("BuyWidget/closeBtn").GetComponent<FUIButton>();
        mBuyExchangeCount = mTransform.Find("BuyWidget/exchangeCount").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };

        // The buy panel starts hidden and only opens through ShowBuyPanel.
        mBuyRoot.SetActive(false);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Rebuilt on every show, so the rows reflect the model's current exchange list.
        InitData();
    }

    private void InitData()
    {
        int count = TimeLimitLotteryModel.inst.ExchangeGoodsList.size;
        GameObject goTem;
        TimeLimitStoreItem TimeLimitStoreItem;
        // Shared CommonItem prefab from the root view registry, handed to each row for building
        // its icons.
        GameObject ComItem = RootView.ViewInfo.DicGet("CommonItem").gameObject;

        // Existing rows are reused before new ones are made. With 5 goods and 3 rows, rows 0 to 2
        // are reused and 2 clones are added. With 2 goods and 3 rows, row 2 is hidden by the
        // second loop.
        int childCount = mGrid.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            if (i < childCount)
            {
                goTem = mGrid.transform.GetChild(i).gameObject;
            }
            else
            {
                goTem = NGUITools.AddChild(mGrid.gameObject, mItem);
            }
            goTem.SetActive(true);
            TimeLimitStoreItem = goTem.GetComponent<TimeLimitStoreItem>();
            // Cloned or pre-existing rows may lack the row script, so it is added on demand.
            if (TimeLimitStoreItem == null)
            {
                TimeLimitStoreItem = goTem.AddComponent<TimeLimitStoreItem>();
            }
            ActivityExChangeData data = TimeLimitLotteryModel.inst.ExchangeGoodsList[i];
            TimeLimitStoreItem.SetData(data, ComItem, this);
        }

        for (int j = count; j < childCount; j++)
        {
            mGrid.transform.GetChild(j).gameObject.SetActive(false);
        }
        // Re-lays out the grid after rows were activated, added or hidden.
        mGrid.Reposition();
    }

    /// <summary>
    /// Calls RefreshData on every grid child, including hidden ones. It is used after a successful
    /// exchange changes counts.
    /// </summary>
    public void RefreshData()
    {
        int count = mGrid.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            TimeLimitStoreItem timeLimitStoreItem = mGrid.transform.GetChild(i).GetComponent<TimeLimitStoreItem>();
            timeLimitStoreItem.RefreshData();
        }
    }

    private void OnRefreshClick(GameObject go)
    {
        // The refresh limit is checked before currency. With AllRefreshCount 5 and
        // alreadyRefreshCount 5, the out-of-times box appears even if the player has enough
        // currency.
        if (mStoreData.AllRefreshCount <= mStoreData.alreadyRefreshCount)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("not_enough_times"),
                btns = Lang.get("cancelOrVip"),
                callback = (type, args1) =>
                {
                    // Only choice type 1 acts. Any other choice just closes the box.
                    if (type == 1)
                    {
                        // If recharge is not yet unlocked, a small tip is shown instead of opening
                        // recharge.
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        }
                        else
                        {
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
                        }
                    }
                }
            });
            return;
        }
        else if (UserInfoModel.inst.RMB < mStoreData.spend)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                content = Lang.get("storeNotEnoughRMB") + "," + Lang.get("noRefresh"),
                btns = Lang.get("cancelOrRecharge"),
                callback = (type, args1) =>
                {
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        }
                        else
                        {
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        }
                    }
                },
            });
            return;
        }

        // The confirmation shows the cost and the refreshes left. With AllRefreshCount 5 and
        // alreadyRefreshCount 2, the tip receives "3".
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
        {
            content = Lang.get("Store_FreshCost"),
            tip = Lang.get("Store_FreshTime", (mStoreData.AllRefreshCount - mStoreData.alreadyRefreshCount).ToString()),
            btns = Lang.get("cancelOrSure"),
            conditionIconType = Def.GoodsResType.rmb,
            conditionNum = "x" + mStoreData.spend,
            conditionLabel = " ",
            callback = (type, args1) =>
            {
                if (type == 1)
                {
                    RefreshStoreView();
                }
            },
        });
    }

    private void RefreshStoreView()
    {
        GameNetBase.getNet<GameStoreNet>().Refresh(StoreType.StoreTimelimit, (store) =>
        {
            // A null store means the request produced nothing, so no money is deducted and the
            // list stays as it is.
            if (store == null)
                return;

            // The price is indexed by the old alreadyRefreshCount before mStoreData is replaced.
            // With 2 refreshes done, spend[2] is charged. Swapping this with the assignment below
            // would index with the new count.
            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, Utils.StrToInt(mStoreData.baseData.spend[mStoreData.alreadyRefreshCount]));

            GameStoreModel.inst.TimeLimitStoreData = store;
            mStoreData = GameStoreModel.inst.TimeLimitStoreData;
            InitData();
        });
    }

    #region 兑换界面

    public void ShowBuyPanel(ActivityExChangeData info)
    {
        mBuyRoot.SetActive(true);
        // The data is filled after activation, so the labels update on the now-visible panel.
        InitBuyData(info);
    }

    private void InitBuyData(ActivityExChangeData info)
    {
        // Old item icons are cleared first, so repeated opens do not stack CommonItems under the
        // root.
        Utils.clearChildImmediate(mBuyItemRoot.transform);
        GameObject goItem = RootView.ViewInfo.DicGet("CommonItem").gameObject;
        // Only the first reward (exChange[0]) and the first cost (need[0]) of an entry are shown
        // or used in this panel.
        InitCommonItem(info.exChange[0], mBuyItemRoot, goItem);
        mBuyItemName.text = GetPropName(info.exChange[0]);
        long propCount = GetPropCount(info.exChange[0]);
        mBuyItemCount.text = Lang.get("BagItemView_tips1") + propCount + Lang.get("AwardTipsView_tips5");
        if (info.exChange[0].mAwardType == AwardType.prop)
        {
            ItemConfig itemConfig = info.exChange[0].mItemData.baseData;
            ItemData item = BagModel.inst.GetItemBySid(info.exChange[0].mItemData.baseData.id);
            if (item != null) propCount = item.count;
            mBuyItemDesc.text = itemConfig.desc;
            mBuyTips.text = itemConfig.descOther;
        }
        else if (info.exChange[0].mAwardType == AwardType.rmb)
        {
            mBuyItemDesc.text = Lang.get("goodsResTypeDesc4");
            mBuyTips.text = "";
        }
        else if (info.exChange[0].mAwardType == AwardType.role_money)
        {
            mBuyItemDesc.text = Lang.get("goodsResTypeDesc3");
            mBuyTips.text = "";
        }

        // Remaining exchanges over the total. With exChangeCount 5 and exChangedCount 2, the label
        // ends in "3/5".
        mBuyExchangeCount.text = Lang.get("ScriptLang_522") + (info.exChangeCount - info.exChangedCount) + "/" + info.exChangeCount;
        int exchangePropCount = GetExchangePropCount(info.exChange[0]);
        int needCount = GetExchangePropCount(info.need[0]);
        mBuyCostTip.text = Lang.get("TimeLimitLotteryView_tips11");
        // The player's holding of the cost resource is read once here. The exchange button's
        // closure checks this snapshot, not a fresh value.
        long resouceCount = GetPropCount(info.need[0]);
        // With need 10 and a holding of 12, the normal cost text is used. With a holding of 8, the
        // amount is wrapped in NGUI colour markup [9B1212]…[-].
        if (resouceCount >= needCount)
        {
            mBuyCost.text = Lang.get("ScriptLang_523") + needCount + "[-]";
        }
        else
        {
            mBuyCost.text = Lang.get("ScriptLang_524") + "[9B1212]x" + needCount + "[-]";
        }

        string icon = GetPropIcon(info.need[0]);
        mBuyRescourceIcon.load(icon);

        mBuyLeftTimes.text = "";
        // Both callbacks are assigned, not added, so each open replaces the previous handlers and
        // captures the current entry.
        mBuyCloseBtn.OnClickCallback = (go) =>
        {
            mBuyRoot.SetActive(false);
        };
        mExchangeBtn.OnClickCallback = (go) =>
        {
            // Checks run in order: not enough resource opens a top-most message box (maxDepth,
            // zPos -500), no exchanges left shows a small tip, otherwise one exchange is
            // requested.
            if (resouceCount < needCount)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("sure"),
                    content = Lang.get("ScriptLang_525"),
                    maxDepth = true,
                    zPos = -500,

                });
            }
            else if (info.exChangeCount <= info.exChangedCount)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_526"));
            }
            else
            {
                CallBack<ErlKVMessage> netCb = (msg) =>
                {
                    // The exchange counts as successful only when the reply's "msg" value is an
                    // ErlArray. Any other reply changes nothing and leaves the panel open.
                    if (msg.getValue("msg") is ErlArray)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_527"));
                        // Local state is updated without refetching: the reward is added, the cost
                        // deducted and one exchange consumed. The rows are then redrawn.
                        AddPropToBag(info.exChange[0]);
                        UseBagProp(info.need[0]);
                        info.ConsumeExChangeCount();
                        RefreshData();
                        mBuyRoot.SetActive(false);
                    }
                };

                // Sends the model's ActivityExchangeUID, the entry id and quantity 1.
                GameNetBase.getNet<TimeLimitLotteryNet>().Exchange(TimeLimitLotteryModel.inst.ActivityExchangeUID, info.id, 1, netCb);
            }

        };
    }

    /// <summary>
    /// Builds a CommonItem from the template under root and sets it up as a non-clickable, size-1
    /// resource or item icon. Award types other than gold, rmb and prop are created but not
    /// initialised.
    /// </summary>
    private void InitCommonItem(AwardData award, GameObject root, GameObject child)
    {
        CommonItem _item = null;
        Def.GoodsResType type = Def.GoodsResType.None;
        _item = GetWidgets<CommonItem>(child.transform, root.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                type = Def.GoodsResType.money;
                _item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, award.m_gold)
                {
                    C_IsClick = false,
                    C_Size = 1
                });
                break;
            case AwardType.rmb:
                type = Def.GoodsResType.rmb;
                _item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, award.m_money)
                {
                    C_IsClick = false,
                    C_Size = 1
                });
                break;
            case AwardType.prop:
                _item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count)
                {
                    C_IsClick = false,
                    C_Size = 1
                });
                break;
        }

    }

    /// <summary>
    /// Gives a localized name for gold or rmb and the config name for props. Other types, or a prop
    /// without item data, give an empty string.
    /// </summary>
    private string GetPropName(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return Lang.get("goodsResTypeName3");
            case AwardType.rmb:
                return Lang.get("goodsResTypeName4");
            case AwardType.prop:
                if (data.mItemData != null)
                    return data.mItemData.baseData.name;
                break;
        }
        return "";
    }

    /// <summary>
    /// Returns the amount the award stands for: gold, rmb or item count. Any other type, or a prop
    /// without item data, gives 0.
    /// </summary>
    private int GetExchangePropCount(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return data.m_gold;
            case AwardType.rmb:
                return data.m_money;
            case AwardType.prop:
                if (data.mItemData != null)
                    return data.mItemData.count; ;
                break;
        }

        return 0;
    }

    /// <summary>
    /// Mirror of UseBagProp. Both pick the same store (money kind or bag item) by award type.
    /// </summary>
    private void AddPropToBag(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, data.m_gold);
                break;
            case AwardType.rmb:
                UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, data.m_money);
                break;
            case AwardType.prop:
                BagModel.inst.AddItem(data.mItemData.baseData.id, data.mItemData.count);
                break;
        }
    }

    private void UseBagProp(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, data.m_gold);
                break;
            case AwardType.rmb:
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, data.m_money);
                break;
            case AwardType.prop:
                BagModel.inst.RemoveItem(data.mItemData.baseData.id, data.mItemData.count);
                break;
        }
    }

    /// <summary>
    /// The player's current holding of what the award refers to. A prop that is not in the bag
    /// counts as 0.
    /// </summary>
    private long GetPropCount(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money);
            case AwardType.rmb:
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb);
            case AwardType.prop:
                ItemData item = BagModel.inst.GetItemBySid(data.mItemData.baseData.id);
                if (item == null) return 0;
                return item.count;
        }

        return 0;
    }

    /// <summary>
    /// Resource icons come from GameUtils, and prop icons from the item config. Other types give an
    /// empty string.
    /// </summary>
    private string GetPropIcon(AwardData data)
    {
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
            case AwardType.rmb:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
            case AwardType.prop:
                return data.mItemData.baseData.icon;
        }
        return "";
    }

    #endregion
}
