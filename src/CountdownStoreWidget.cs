/*
 * Popup for buying one countdown store item, filled by InitView with the item's data and the
 * CountdownItem row that opened it. The store type is read once from CountdownStoreModel in Awake
 * and chooses the error tip and the network service, while the config's money type chooses the
 * currency icon and the balance to check. A click checks the purchase limit and the balance, locks
 * further clicks, and sends the request. The success callback deducts the price locally, updates
 * counts here and in the parent row, tells listeners to recolor prices, adds the item to the bag
 * and closes. Update redraws the remaining time every frame.
 */
using UnityEngine;
using System.Collections;
using static Def;

public class CountdownStoreWidget : BaseViewWidgets
{
    FUILabel mName;
    FUILabel mHaveNum;
    FUILabel mDesc;
    FUILabel mBuyNum;
    FUILabel mPrice;
    FUILabel mGetNum;
    FUILabel mTime;

    UISprite mMoney;

    FUIButton mGetBtn;
    FUIButton mExitBtn;

    Transform mTransform;
    Transform mItemRoot;


    /// <summary>
    /// Captured once in Awake, so the widget follows the model's type at creation time.
    /// </summary>
    private CdStoreType mStoreType;
    /// <summary>
    /// Row that opened the widget; it supplies the price and is refreshed after a purchase.
    /// </summary>
    private CountdownItem mParent;
    CountdownItemData mData;

    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        Transform tempTrans = mTransform.Find("Content");

        mItemRoot = tempTrans.Find("item");
        mName = Utils.FindObj<FUILabel>(tempTrans, "name");
        mHaveNum = Utils.FindObj<FUILabel>(tempTrans, "haveCount");
        mDesc = Utils.FindObj<FUILabel>(tempTrans, "AttrDesc/DescContent");
        mBuyNum = Utils.FindObj<FUILabel>(tempTrans, "buyCount");
        mGetNum = Utils.FindObj<FUILabel>(tempTrans, "buyNum");
        mTime = Utils.FindObj<FUILabel>(tempTrans, "restTime");
        mPrice = Utils.FindObj<FUILabel>(tempTrans, "Price/price");
        mMoney = Utils.FindObj<UISprite>(tempTrans, "Price/icon");
        mGetBtn = Utils.FindObj<FUIButton>(tempTrans, "BuyBtn");
        mExitBtn = Utils.FindObj<FUIButton>(tempTrans, "exitBtn");
        mStoreType = CountdownStoreModel.instance.currentType;
    }

    protected override void Start()
    {
        base.Start();
        mExitBtn.OnClickCallback = (go) => { Close(); };
        mGetBtn.OnClickCallback = OnClickEvent;
        // Lets a purchase in any subscribed widget recolor this widget's price against the new
        // balance.
        GlobalEvent.add(eEventName.CountdownStoreMoneyColor, NeedMoneyShow);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.CountdownStoreMoneyColor, NeedMoneyShow);
    }

    protected override void Update()
    {
        base.Update();
        // Runs every frame and reads mData, so InitView must have been called before the first
        // Update.
        TweenRestTime(mData.countdownTime);
    }

    public void InitView(CountdownItemData data, CountdownItem root)
    {
        mData = data;
        mParent = root;
        SetName();
        SetHaveNum();
        SetBuyHint();
        ItemDescShow();
        ItemIconShow();
        NeedMoneyShow();
        HaveBuyNumShow();

        MoneySpriteShow();
    }

    void MoneySpriteShow()
    {
        // The config's money type decides the icon; each known type sets the sprite and
        // pixel-perfect size, some then resize it, and an unknown type only logs.
        Def.GoodsResType tempY = (Def.GoodsResType)mData.baseConfig.moneyType;
        switch (tempY)
        {
            case GoodsResType.GalaxyCoin:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                // GalaxyCoin keeps its pixel-perfect size but is scaled to 80 percent.
                mMoney.transform.localScale = Vector3.one * 0.8f;
                break;
            case GoodsResType.HonourWarCoin:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                mMoney.width = 50;
                mMoney.height = 50;
                break;
            case GoodsResType.TeamServerWar:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                mMoney.width = 50;
                mMoney.height = 50;
                break;
            case GoodsResType.GalaxyRTPVP:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                break;
            case GoodsResType.ThreeWorld:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                break;
            case GoodsResType.Relic:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                break;
            case GoodsResType.Summit:
                mMoney.spriteName = GameUtils.GetIconNameByGoodsResType(tempY);
                mMoney.MakePixelPerfect();
                break;
            default:
                Log.l("==============================>>no find :" + tempY);
                break;
        }
        // Summit is forced to 40 by 40 after the switch, replacing the pixel-perfect size set
        // above.
        if (tempY == GoodsResType.Summit) mMoney.width = mMoney.height = 40;
    }

    void BuyMoneyNotEnoughHint()
    {
        // Picks the tip text by store type; only GalaxyBattle passes a position argument.
        switch (mStoreType)
        {
            case CdStoreType.GalaxyBattle:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("NewArenaMoreMoneyNotEnough"), Vector3.zero);
                break;
            case CdStoreType.HonourWar:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWarMoneyNotEnough"));
                break;
            case CdStoreType.TeamServerWar:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWarMoneyNotEnough"));
                break;
            case CdStoreType.RTPVP:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PTPVPMoneyNotEnough"));
                break;
            case CdStoreType.ThreeWorld:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TwMoneyNotEnough"));
                break;
            case CdStoreType.Relic:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Relic_Shop_MoneyTips"));
                break;
            case CdStoreType.SummitPVPNet:
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Summit_Shop_MoneyTips"));
                break;
        }
    }

    void BuyToErlNet()
    {
        Log.l(" buy .........");
        // Each store type goes to its own net service with the config's storeId; every success
        // callback ends in BuySuccessCallBack.
        switch (mStoreType)
        {
            case CdStoreType.GalaxyBattle:
                GameNetBase.getNet<CountdownStoreNet>().SendNet(mData.baseConfig.storeId.ToInt(), 1, mStoreType, () =>
                {
                    BuySuccessCallBack();
                });
                break;
            case CdStoreType.HonourWar:
                GameNetBase.getNet<HonourWarNet>().OnShopBuy(mData.baseConfig.storeId, (o) =>
                {
                    BuySuccessCallBack();
                });
                break;
            case CdStoreType.TeamServerWar:
                GameNetBase.getNet<TeamServerWarNet>().OnShopBuy(mData.baseConfig.storeId, () =>
                {
                    BuySuccessCallBack();
                });
                break;
            case CdStoreType.RTPVP:
                GameNetBase.getNet<GalaxyRTPVPNet>().BuyStore(mData.baseConfig.storeId, () => { BuySuccessCallBack(); });
                break;
            case CdStoreType.ThreeWorld:
                GameNetBase.getNet<ThreeWorldNet>().BuyStore(mData.baseConfig.storeId, () =>
                {
                    BuySuccessCallBack();
                });
                break;
            case CdStoreType.Relic:
                RelicNet.Inst.ShopBuy(mData.baseConfig.storeId, () =>
                {
                    BuySuccessCallBack();
                });
                break;
            case CdStoreType.SummitPVPNet:
                SummitPVPNet.Inst.SummitShopBuy(mData.baseConfig.storeId, () =>
                {
                    BuySuccessCallBack();
                });
                break;
        }
    }



    void SetName()
    {
        mName.text = mData.itemConfig.name;
    }

    void SetHaveNum()
    {
        int tempY = 0;
        ItemData tempData = BagModel.inst.GetItemBySid(mData.itemId);
        // An item missing from the bag shows as zero owned.
        if (tempData != null) tempY = tempData.count;
        mHaveNum.text = Lang.get("haveCount", tempY);
    }

    void SetBuyHint()
    {
        mBuyNum.text = Lang.get("tips_countdown_gethint", mData.baseConfig.num);
    }

    void HaveBuyNumShow()
    {
        // Shows remaining and total buys, e.g. a limit of 5 with 2 bought gives 3 and 5.
        mGetNum.text = Lang.get("tips_countdown_convert", mData.baseConfig.buyNum - mData.buyNum, mData.baseConfig.buyNum);
    }

    void NeedMoneyShow(params object[] msg)
    {
        Def.GoodsResType itemType = (Def.GoodsResType)mData.baseConfig.moneyType;


        long tempX = UserInfoModel.inst.GetMoneyByType(itemType);
        int tempY = mParent.GetNeedMoney();
        // Price is drawn with an NGUI color tag, one color when the balance is below the price and
        // another otherwise.
        if (tempX < tempY)
        {
            mPrice.text = string.Format("[d91d1d]{0}[-]", tempY);
        }
        else
        {
            mPrice.text = string.Format("[5f330d]{0}[-]", tempY);
        }
    }

    void ItemIconShow()
    {
        // Old icons are cleared first, and the new one comes from the open CountdownStoreView,
        // which must exist.
        Utils.clearChild(mItemRoot);
        CommonItem tempCommon = BaseView.getView<CountdownStoreView>().GetCommontItem(mItemRoot);
        tempCommon.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mData.itemConfig));
    }

    void TweenRestTime(float time)
    {
        // A negative time only refreshes the buy count text and leaves the timer label as it was.
        if (time < 0f)
        {
            HaveBuyNumShow();
        }
        else
        {
            int tempTime = (int)time;
            // The truncated whole seconds are written back into the data.
            mData.countdownTime = tempTime;

            // Splits seconds into hours, minutes and seconds, e.g. 3725 gives 01:02:05; hours are
            // not capped, so 90000 gives 25:00:00.
            int h = tempTime / 3600;
            int d = tempTime / 60 % 60;
            int x = tempTime % 60;
            string tempHint = Lang.get("activity_rest_hint", string.Format("[b2611b]{0:D2}:{1:D2}:{2:D2}[-] ", h, d, x));
            tempHint = string.Format("[5f330d]{0}[-]", tempHint);
            mTime.text = tempHint;
        }
    }

    void ItemDescShow()
    {
        mDesc.text = mData.itemConfig.desc;
    }

    /// <summary>
    /// Set while a purchase request is in flight to drop repeated clicks.
    /// </summary>
    bool mClick = false;
    void OnClickEvent(GameObject go)
    {
        if (mClick) return;

        // At or over the purchase limit only a tip is shown.
        if (mData.buyNum >= mData.baseConfig.buyNum)
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_countdown_maxbuy"), Vector3.zero);
        else
        {
            Def.GoodsResType itemType = (Def.GoodsResType)mData.baseConfig.moneyType;

            long tempX = UserInfoModel.inst.GetMoneyByType(itemType);
            int tempY = mParent.GetNeedMoney();
            if (tempY > tempX)
                BuyMoneyNotEnoughHint();
            else
            {
                // Lock clicks, start the one-second unlock, then send; starting the timer before
                // the send lets BuySuccessCallBack stop it even if the reply comes at once.
                mClick = true;
                StartCoroutine(WaitSomeTime(1f));
                BuyToErlNet();
            }
        }
    }

    void BuySuccessCallBack()
    {
        // Cancels the unlock timer, since the click lock is cleared here directly.
        StopAllCoroutines();
        Def.GoodsResType itemType = (Def.GoodsResType)mData.baseConfig.moneyType;
        // The price is deducted from the local balance so the recolor event below sees the new
        // amount.
        UserInfoModel.inst.UseMoneyByType(itemType, mParent.GetNeedMoney());
        mClick = false;
        // One more purchase is counted before the texts below are redrawn.
        mData.buyNum++;
        //Refresh item info
        SetHaveNum();
        HaveBuyNumShow();
        mParent.HaveBuyNumShow();//Order
        mParent.CheckItemState();//Item state.
        GlobalEvent.dispatch(eEventName.CountdownStoreMoneyColor);
        GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { mData.itemConfig.id, mData.baseConfig.num });
        BagModel.inst.AddItem(mData.itemConfig.id, mData.baseConfig.num);
        // Closes only after the parent row and listeners have been updated.
        Close();
    }

    /// <summary>
    /// Releases the click lock after t seconds when no success callback has stopped it, e.g. a
    /// failed or slow request.
    /// </summary>
    IEnumerator WaitSomeTime(float t)
    {
        yield return new WaitForSeconds(t);
        mClick = false;
    }
}
