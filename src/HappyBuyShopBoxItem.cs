/*
 * Shop purchase popup for one HappyBuyShopData. Awake finds the child controls by path, and
 * InitBuyView fills the item preview and wires the buttons. Buttons and slider keep sellCountValue
 * between 1 and the remaining limit maxNum minus buyNum. InitView shows owned count, "n/limit" and
 * total cost, colored by whether BuyCoin covers it. On success the sell button deducts BuyCoin,
 * grants cards one by one or items in bulk, raises buyNum, refreshes the shop list and shows an
 * award tip.
 */
using System.Collections;
using RoleEquipCard;
using UnityEngine;

public class HappyBuyShopBoxItem : BaseViewWidgets
{
    private Transform item;
    private UILabel sellCountResult;
    private UILabel sellPrice;
    private UILabel haveCount;
    private UILabel itemName;
    private Transform itemRoot;
    private FUIButton sellButton;
    private FUIButton subButton;
    private FUIButton addButton;
    private FUIButton maxButton;
    private FUIButton minButton;
    private UISlider mSlider;
    private GameObject mask;
    private UILabel sellResult;

    /// <summary>
    /// Quantity to buy. The button handlers and OnSliderChange keep it from 1 up to SetMaxBuyCount.
    /// </summary>
    private int sellCountValue;

    private HappyBuyShopData goodsData;
    private ItemData itemData;
    protected override void Awake()
    {
        base.Awake();
        itemRoot = transform.Find("Bg/itemInfoRoot");
        item = itemRoot.Find("Item");
        sellPrice = Utils.FindObj<UILabel>(itemRoot, "SellPrice/Price");
        sellButton = Utils.FindObj<FUIButton>(transform, "Bg/BtnSell");
        sellResult = Utils.FindObj<UILabel>(itemRoot, "SellResultBg/SellResult");

        sellCountResult = Utils.FindObj<UILabel>(itemRoot, "SellCountBg/SellCount");
        addButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnAdd");
        subButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnSub");
        maxButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMax");
        minButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMin");
        mSlider = Utils.FindObj<UISlider>(itemRoot, "SellCountBg/Slider");
        haveCount = Utils.FindObj<UILabel>(itemRoot, "HaveCount");
        itemName = Utils.FindObj<UILabel>(itemRoot, "Name");

        mask = transform.Find("Mask").gameObject;
    }
    protected override void Start()
    {
        base.Start();
        EventDelegate.Add(mSlider.onChange, OnSliderChange);
        UIEventListener.Get(mask).onClick = _go =>
            {
                OnClose();
            };
    }

    private void InitView()
    {
        // Cards are counted by matching Sid in RoleEquipCardModel's card list; other goods use the
        // bag count held in itemData.
        if (goodsData.goods.mAwardType == AwardType.force_card)
            haveCount.text = RoleEquipCardModel.Inst.CardList.FindAll(c => c.Sid == goodsData.goods.mCardData.DB.id).Count.ToString();
        else haveCount.text = itemData.count.ToString();
        if (sellCountValue == 0) sellCountValue = 1;
        sellCountResult.text = sellCountValue + "/" + SetMaxBuyCount();
        sellResult.text = CaculteSellResult().ToString();
    }


    public void InitBuyView(HappyBuyShopData data)
    {
        goodsData = data;
        // Clearing the old preview leaves exactly one CommonItem under item after repeated
        // InitBuyView calls.
        Utils.clearChild(item.transform);
        if (data.goods.mAwardType == AwardType.force_card)
        {
            RoleEquipCardItemCfg dbData = data.goods.mCardData.DB;
            CommonItem commonItem = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["CommonItem"], item);
            commonItem.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(dbData) { C_IsClick = true });
            sellPrice.text = data.cost.mCount.ToString();
            itemName.text = dbData.Name;
            // When the bag has no entry, a new ItemData for the id takes its place, so InitView
            // can read count without a null check.
            itemData = BagModel.inst.GetItemBySid(data.goods.mCardData.DB.id);
            if (itemData == null) itemData = new ItemData(data.goods.mCardData.DB.id);
        }
        else
        {
            ItemConfig dbData = data.goods.mItemData.baseData;
            CommonItem commonItem = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["CommonItem"], item);
            commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(dbData, 0, "", false) { C_IsClick = true });
            sellPrice.text = data.cost.mCount.ToString();
            itemName.text = dbData.name;
            itemData = BagModel.inst.GetItemBySid(data.goods.mItemData.baseData.id);
            if (itemData == null) itemData = new ItemData(data.goods.mItemData.baseData.id);
        }

        InitView();
        SetSliderShow();
        // WiatTime adjusts the slider thumb two frames later.
        StartCoroutine(WiatTime());
        maxButton.OnClickCallback = new CallBack<GameObject>(Go =>
        {
            sellCountValue = SetMaxBuyCount();
            InitView();
            SetSliderShow();
        });

        minButton.OnClickCallback = new CallBack<GameObject>(Go =>
        {
            sellCountValue = 1;
            InitView();
            SetSliderShow();
        });

        subButton.OnClickCallback = new CallBack<GameObject>(Go =>
        {
            if (sellCountValue <= 1)
                sellCountValue = 1;
            else
                sellCountValue--;
            InitView();
            SetSliderShow();
        });

        addButton.OnClickCallback = new CallBack<GameObject>(Go =>
        {
            // Add stops at the remaining limit; e.g. maxNum 5 and buyNum 2 cap the count at 3.
            if (sellCountValue < SetMaxBuyCount())
                sellCountValue++;
            else
                sellCountValue = SetMaxBuyCount();
            InitView();
            SetSliderShow();
        });

        sellButton.OnClickCallback = new CallBack<GameObject>(Go =>
        {
            // Total cost is unit cost times quantity, e.g. 30 each for 4 is 120. If that exceeds
            // BuyCoin, the YearGift9 tip shows and no request is sent.
            if ((int)goodsData.cost.mCount * sellCountValue > UserInfoModel.inst.BuyCoin)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift9"));
            }
            else
                GameNetBase.getNet<HappybuyNet>().ShopBuy(goodsData.id.ToInt(), sellCountValue, () =>
                {
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.BuyCoin, -(goodsData.cost.mCount * sellCountValue));
                    if (goodsData.goods.mAwardType == AwardType.force_card)
                    {
                        // Each purchased card is added as its own CardData. GetIdBuyType's id
                        // fills both id arguments, plus the configured Exp and Star.
                        for (int i = 0; i < sellCountValue; i++)
                        {
                            RoleEquipCardModel.Inst.AddCard(new CardData(GetIdBuyType(goodsData.goods), GetIdBuyType(goodsData.goods), goodsData.goods.mCardData.Exp, goodsData.goods.mCardData.Star));
                        }
                    }
                    else
                    {
                        // Items are added in one call: quantity times the goods' per-unit mCount,
                        // e.g. 3 purchases of a 5-pack add 15.
                        BagModel.inst.AddItem(goodsData.goods.mItemData.baseData.id, sellCountValue * (int)goodsData.goods.mCount);
                    }
                    // Raising buyNum lowers SetMaxBuyCount for later uses of the same data.
                    goodsData.buyNum += sellCountValue;
                    // The shop list is refreshed only when HappyBuyShopView is currently shown
                    // inside HappyBuyView.
                    BaseViewWidgets widget = BaseView.getView<HappyBuyView>().GetShowedWidgets(typeof(HappyBuyShopView).Name, false);

                    if (widget != null)
                    {
                        (widget as HappyBuyShopView).RefreshShopData();
                    }
                        
                    // The tip carries the goods id and the same total count that was added.
                    GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { GetIdBuyType(goodsData.goods), sellCountValue * (int)goodsData.goods.mCount });
                    Close();
                });
        });
    }

    private IEnumerator WiatTime()
    {
        // Waiting two frames comes before ForceUpdate reads the thumb position.
        yield return null;
        yield return null;
        mSlider.ForceUpdate();
        // A thumb left of x 20 is moved to x 20.
        if (mSlider.thumb.transform.localPosition.x < 20)
        {
            mSlider.thumb.transform.localPosition = new Vector3(20, 0, 0);
        }
        mSlider.thumb.gameObject.SetActive(false);
        mSlider.thumb.gameObject.SetActive(true);
    }

    private void SetSliderShow()
    {
        // The slider fraction is quantity over remaining limit, e.g. 2 of 8 gives 0.25.
        mSlider.value = sellCountValue * 1.0f / SetMaxBuyCount();
        mSlider.ForceUpdate();
    }
    private void OnSliderChange()
    {
        float num = SetMaxBuyCount() * mSlider.value;
        // Truncates toward zero: limit 8 at 0.5 gives 4. A value below 0.125 gives 0, which
        // becomes 1 and moves the slider back to 0.125.
        sellCountValue = (int)num;
        if (sellCountValue == 0)
        {
            sellCountValue = 1;
            SetSliderShow();
        }
        InitView();
    }

    private int CaculteSellResult()
    {
        // The total turns red when it exceeds BuyCoin and uses a fixed RGB color otherwise; the
        // returned total goes into the label.
        if (goodsData.cost.mCount * sellCountValue > UserInfoModel.inst.BuyCoin)
            sellResult.color = Color.red;
        else
            sellResult.color = new Color(118 / 255.0f, 68 / 255.0f, 49 / 255.0f);
        return (int)goodsData.cost.mCount * sellCountValue;
    }

    private int SetMaxBuyCount()
    {
        // Remaining purchasable quantity, e.g. maxNum 10 and buyNum 3 give 7.
        return goodsData.maxNum - goodsData.buyNum;

    }

    /// <summary>
    /// 根据类型返回道具的id
    /// </summary>
    private string GetIdBuyType(AwardData data)
    {
        // Returns the card config id for cards, the item config id for props, and null for any
        // other award type.
        switch (data.mAwardType)
        {
            case AwardType.force_card:
                return data.mCardData.DB.id;
            case AwardType.prop:
                return data.mItemData.baseData.id;
        }
        return null;
    }
}
