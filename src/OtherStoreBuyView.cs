/*
 * Quantity-picking purchase panel for two kinds of offer: a store GoodsData priced in a bag
 * currency item, or a ShopData entry priced in score coins. InitBuyView fills the icon, name and
 * unit price for one kind, then wires the count buttons and the buy button. Every count change
 * writes sellCountValue, then InitView refreshes the labels and total, then SetSliderShow moves
 * the slider. Dragging the slider takes the reverse path through OnSliderChange. The buy button
 * checks the local balance, sends a request for the chosen count and, in the reply callback,
 * updates the local money, bag or card models and the store view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 其他商店购买面板
/// </summary>
public class OtherStoreBuyView : BaseViewWidgets
{
    Transform item;
    UILabel sellCountResult;
    UILabel sellPrice;

    UISprite moneyType;
    UILabel haveCount;
    UILabel itemName;

    Transform itemRoot;

    FUIButton sellButton;
    FUIButton subButton;
    FUIButton addButton;
    FUIButton maxButton;
    FUIButton minButton;
    UISlider mSlider;
    GameObject mask;

    UILabel sellResult;
    UISprite sellMoneyType;

    /// <summary>
    /// Bag entry of the currency the goods are priced in; its count is the balance that price times
    /// count is compared against.
    /// </summary>
    ItemData itemInfo;

    /// <summary>
    /// Chosen purchase count, kept from 1 to MAX_BUYCOUNT by every button, by the slider handler
    /// and by InitView.
    /// </summary>
    int sellCountValue = 1;

    /// <summary>
    /// Card cap for the card store: the purchase is refused when the server's current card total
    /// plus the chosen count reaches this value.
    /// </summary>
    private int maxCardNum = 2500;
    GoodsData goodsData;
    /// <summary>
    /// Upper bound of the count and the full scale of the slider, which shows count / 99.
    /// </summary>
    const int MAX_BUYCOUNT = 99;

    /// <summary>
    /// Caches child widgets by path, mostly under Bg/itemInfoRoot; Start and InitBuyView use these
    /// references without further lookup.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        itemRoot = transform.Find("Bg/itemInfoRoot");
        item = itemRoot.Find("Item");
        sellPrice = Utils.FindObj<UILabel>(itemRoot, "SellPrice/Price");
        moneyType = Utils.FindObj<UISprite>(itemRoot, "SellPrice/MoneyType");
        sellButton = Utils.FindObj < FUIButton>(transform, "Bg/BtnSell");
        sellResult = Utils.FindObj<UILabel>(itemRoot, "SellResultBg/SellResult");
        sellCountResult = Utils.FindObj<UILabel>(itemRoot, "SellCountBg/SellCount");
        sellMoneyType = Utils.FindObj<UISprite>(itemRoot, "SellResultBg/SellMoneyType");
        addButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnAdd");
        subButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnSub");
        maxButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMax");
        minButton = Utils.FindObj<FUIButton>(itemRoot, "SellCountBg/BtnMin");
        mSlider = Utils.FindObj<UISlider>(itemRoot, "SellCountBg/Slider");
        haveCount = Utils.FindObj<UILabel>(itemRoot, "HaveCount");
        itemName = Utils.FindObj<UILabel>(itemRoot, "Name");
        mask = transform.Find("Mask").gameObject;

    }

    /// <summary>
    /// Slider changes feed OnSliderChange, and a tap on the mask closes the panel.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        EventDelegate.Add(mSlider.onChange, OnSliderChange);
        UIEventListener.Get(mask).onClick = delegate(GameObject _go) {
            OnClose();
        };
    }

    /// <summary>
    /// Refreshes the owned count, the count/99 label and the total cost. In the card store the
    /// owned count is the number of cards in RoleEquipCardModel whose Sid matches the goods
    /// template id; otherwise it is the bag count of the item being bought.
    /// </summary>
    private void InitView()
    {
        if (mStoreType == StoreType.CardStore)
            haveCount.text = RoleEquipCardModel.Inst.CardList.FindAll(c => c.Sid == goodsData.baseData.tId).Count.ToString();
        else
            haveCount.text = itemData.count.ToString();
        // Guard so the label and the total never show a count of zero.
        if (sellCountValue == 0)
            sellCountValue = 1;
        sellCountResult.text = sellCountValue + "/" + MAX_BUYCOUNT;
        sellResult.text = CaculteSellResult().ToString();
    }

    /// <summary>
    /// Set only by the ShopData branch of InitBuyView; CaculteSellResult and the buy button both
    /// take their score path when it is not null.
    /// </summary>
    ShopData shopData;
    /// <summary>
    /// Bag entry of the item being bought, or a new ItemData when the bag holds none, so InitView
    /// can always read a count.
    /// </summary>
    ItemData itemData;

    /// <summary>
    /// Assigned only in the card-store branch, so InitView and the card cap check can tell card
    /// purchases apart.
    /// </summary>
    StoreType mStoreType;
    /// <summary>
    /// One of the two branches runs: with no SpinParty the panel is built from goods and priced by
    /// priceType; with a SpinParty it is built from that shop entry and priced in score. After
    /// either, labels and slider are set and the handlers bound. call runs only when the player
    /// confirms the not-enough-currency message box.
    /// </summary>
    public void InitBuyView(StoreType storeType, GoodsData goods, CallBack call = null, ShopData SpinParty = null)
    {
        if (SpinParty == null)
        {
            goodsData = goods;
            // This local ItemConfig has the same name as the itemData field, so the field is
            // written through this. below.
            ItemConfig itemData = goods.itemData;
            itemInfo = BagModel.inst.GetItemBySid(goodsData.baseData.priceType.ToString());
            // Removes the previous item widget before adding a new one, so reopening the panel
            // does not stack icons.
            Utils.clearChild(item);
            this.itemData = BagModel.inst.GetItemBySid(goodsData.baseData.tId);
            if (this.itemData == null)
                this.itemData = new ItemData(goodsData.baseData.tId);
            if (itemInfo == null)
                itemInfo = new ItemData(goodsData.baseData.priceType.ToString());

            CommonItem onlyItem = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["Item"], item);
            // Card-store goods are shown as a card widget with an empty click handler; everything
            // else is shown as an item.
            if (storeType == StoreType.CardStore)
            {
                mStoreType = storeType;
                onlyItem.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(new RoleEquipCard.CardData(itemData.id, itemData.id, 0, 1).DB)
                {
                    C_IsClick = true
                }, 
                 delegate(GameObject go, CommonInfo ca)
                {
                });
            }
            else
            {
                onlyItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(itemData, 0, "", false));
            }

            sellPrice.text = goodsData.baseData.price.ToString();
            // The same currency icon is used for the unit price and the total.
            moneyType.spriteName = GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)goodsData.baseData.priceType);
            sellMoneyType.spriteName = GameUtils.GetIconNameByGoodsResType((Def.GoodsResType)goodsData.baseData.priceType);
            itemName.text = itemData.name;
        }

        if (SpinParty != null)
        {
            shopData = SpinParty;

            // The item shown and bought comes from propAward; the unit price comes from
            // scoreAward.mCount.
            ItemConfig config_ = SpinParty.award.propAward.mItemData.baseData;
            Utils.clearChild(item);
            CommonItem onlyItem = GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["CommonItem"], item);
            onlyItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(config_, 0, "", false) { C_IsClick = true});

            sellPrice.text = SpinParty.award.scoreAward.mCount.ToString();
            moneyType.spriteName = "score";
            sellMoneyType.spriteName = "score";
            itemName.text = config_.name;

            itemData = BagModel.inst.GetItemBySid(SpinParty.award.propAward.mItemData.baseData.id);
            if (itemData == null)
                itemData = new ItemData(SpinParty.award.propAward.mItemData.baseData.id);
        }
        // Labels and slider start from the current sellCountValue, which is not reset here, so a
        // count chosen earlier carries into the next opening.
        InitView();
        SetSliderShow();
        // WiatTime adjusts the slider thumb two frames later.
        StartCoroutine(WiatTime());

        maxButton.OnClickCallback = delegate(GameObject Go)
        {
            sellCountValue = MAX_BUYCOUNT;
            InitView();
            SetSliderShow();
        };
        minButton.OnClickCallback = delegate(GameObject Go)
        {
            sellCountValue = 1;
            InitView();
            SetSliderShow();
        };
        // Decrement stops at 1 and the add handler below stops at MAX_BUYCOUNT; each handler
        // refreshes the labels before the slider.
        subButton.OnClickCallback = delegate(GameObject Go)
        {
            if (sellCountValue <= 1)
            {
                sellCountValue = 1;
            }
            else
            {
                sellCountValue--;
            }
            InitView();
            SetSliderShow();
        };
        addButton.OnClickCallback = delegate(GameObject Go)
        {
            if (sellCountValue < MAX_BUYCOUNT)
            {
                sellCountValue++;
            }
            else
            {
                sellCountValue = MAX_BUYCOUNT;
            }
            InitView();
            SetSliderShow();
        };
        // Three purchase routes: a shop entry paid in score, the card store checked against the
        // card cap, and any other store checked against the bag currency.
        sellButton.OnClickCallback = delegate(GameObject Go)
        {
            if (shopData != null)
            {
                // Local balance check before the request; e.g. 30 score per unit and a count of 4
                // needs at least 120 ScoreCoin.
                if (shopData.award.scoreAward.mCount * sellCountValue > UserInfoModel.inst.ScoreCoin)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips21"));
                    return;
                }
                // The reply callback applies the purchase locally: deducts the score, adds the
                // items to the bag, raises buyCount, refreshes the shop list when that widget is
                // showing, shows the award tip and closes.
                GameNetBase.getNet<SpinPartyNet>().ShopBuy(shopData.id.ToInt(), sellCountValue, delegate
                {
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.ScoreCoin, -(shopData.award.scoreAward.mCount * sellCountValue));
                    // Bag gain is count times the per-entry quantity, e.g. 3 purchases of an entry
                    // giving 5 items adds 15.
                    BagModel.inst.AddItem(shopData.award.propAward.mItemData.baseData.id, sellCountValue * (int)shopData.award.propAward.mCount);
                    shopData.buyCount += sellCountValue;
                    BaseViewWidgets b = BaseView.getView<SpinPartyView>().GetShowedWidgets(typeof(SpinPartyShopView).Name);
                    if (b != null)
                    {
                        ((SpinPartyShopView)b).RefreshShopData();
                    }
                    GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { shopData.award.propAward.mItemData.baseData.id, sellCountValue * (int)shopData.award.propAward.mCount});
                    Close();
                });
                // Returns so the Close at the end of the store branch does not run for shop
                // entries; this route closes in its reply callback.
                return;
            }
            else
            {
                if (storeType == StoreType.CardStore)
                {
                    // The current card total is fetched first, and every other card-store check
                    // waits inside that callback.
                    GameNetBase.getNet<RoleEquipCardNet>().GetCardNum(delegate(int num) {
                        // e.g. 2490 cards held plus a count of 10 reaches 2500 and is refused with
                        // a tip.
                        if (num + sellCountValue >= maxCardNum && mStoreType == StoreType.CardStore)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips23"));
                        }
                        else
                        {
                            // Not enough of the bag currency shows a tip and stops before any
                            // request.
                            if (goodsData.baseData.price * sellCountValue > itemInfo.count)
                            {
                                if (storeType == StoreType.CardStore)
                                {
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_276"));
                                    return;
                                }
                            }
                            // The chosen count is passed as the last argument, so one request buys
                            // sellCountValue units.
                            GameNetBase.getNet<GameStoreNet>().StoreBuy(GameStoreModel.inst.CurrentStoreType, goodsData.goodsId, delegate(ErlKVMessage msg)
                            {
                                // The reply is read by the type of its msg value: a string is a
                                // result code, an array closes the panel, shows a tip and
                                // refreshes the store.
                                ErlType erlType = msg.getValue("msg");
                                if (erlType is ErlString)
                                {
                                    // Only cmd r_ok with msg ok counts as success; any other
                                    // string is shown as the localized store_ text for that code.
                                    if (msg.Cmd.Equals("r_ok") && (msg.getValue("msg") as ErlString).getValueString().Equals("ok"))
                                    {
                                        // One card is added per unit bought, each a new CardData
                                        // for the template id.
                                        for (int i = 0; i < sellCountValue; i++)
                                        {
                                            RoleEquipCardModel.Inst.AddCard(new RoleEquipCard.CardData(goodsData.baseData.tId, goodsData.baseData.tId, 0, 1));
                                        }
                                        // The cost removed from the bag currency item is count
                                        // times price, e.g. 5 units at 20 removes 100.
                                        BagModel.inst.RemoveItem(goodsData.baseData.priceType.ToString(), sellCountValue * goodsData.baseData.price);
                                        Facade.getModuleView<GameStoreController, GameStoreView>().RereshPanel(goodsData);
                                        GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { goodsData.baseData.tId, sellCountValue });
                                    }
                                    else
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("store_" + (msg.getValue("msg") as ErlString).getValueString()));
                                }
                                else if (erlType is ErlArray)
                                {
                                    Close();
                                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_278"));
                                    GlobalEvent.dispatch(eEventName.StoreRefresh);
                                }
                            }, sellCountValue);
                        }
                    });
                }
                else
                {
                    // Outside the card store a short balance opens a confirm box instead of a tip;
                    // OK runs the caller's callback, and no request is sent.
                    if (goodsData.baseData.price * sellCountValue > itemInfo.count)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                        {
                            title = Lang.get("ScriptLang_276"),
                            content = Lang.get("ScriptLang_277"),
                            maxDepth = true,
                            btns = Lang.get("cancelOrSureSpace"),
                            tag = "MessageBox",
                            zPos = -500,
                            callback = delegate(int type, object[] args)
                            {
                                if (type == MessageBoxType.OK)
                                {
                                    if (call != null)
                                        call();
                                }
                            }
                        }
                            );
                        return;
                    }
                    GameNetBase.getNet<GameStoreNet>().StoreBuy(GameStoreModel.inst.CurrentStoreType, goodsData.goodsId, delegate(ErlKVMessage msg)
                    {
                        ErlType erlType = msg.getValue("msg");
                        if (erlType is ErlString)
                        {
                            if (msg.Cmd.Equals("r_ok") && (msg.getValue("msg") as ErlString).getValueString().Equals("ok"))
                            {
                                BagModel.inst.RemoveItem(goodsData.baseData.priceType.ToString(), sellCountValue * goodsData.baseData.price);
                                BagModel.inst.AddItem(goodsData.baseData.tId, sellCountValue);
                                Facade.getModuleView<GameStoreController, GameStoreView>().RereshPanel(goodsData);
                                GlobalEvent.dispatch(eEventName.AwardTipsShow, Def.GoodsResType.item, new object[] { goodsData.baseData.tId, sellCountValue });
                            }
                            else
                                GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("store_" + (msg.getValue("msg") as ErlString).getValueString()));
                        }
                        else if (erlType is ErlArray)
                        {
                            Close();
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_278"));
                            GlobalEvent.dispatch(eEventName.StoreRefresh);
                        }
                    }, sellCountValue);
                }
                // Closes after the branch above has issued its card-count query or store request,
                // without waiting for the callback.
                Close();
            }
        };
    }

    /// <summary>
    /// Waits two frames, forces a slider update, keeps the thumb at local x of 20 or more, then
    /// turns the thumb off and on again.
    /// </summary>
    IEnumerator WiatTime()
    {
        yield return null;
        yield return null;
        mSlider.ForceUpdate();
        if (mSlider.thumb.transform.localPosition.x < 20)
        {
            mSlider.thumb.transform.localPosition = new Vector3(20, 0, 0);
        }
        mSlider.thumb.gameObject.SetActive(false);
        mSlider.thumb.gameObject.SetActive(true);
    }

    /// <summary>
    /// Maps the count to the 0..1 slider range, e.g. a count of 33 gives 33/99, about 0.333;
    /// ForceUpdate applies it at once.
    /// </summary>
    private void SetSliderShow()
    {
        mSlider.value = sellCountValue * 1.0f / MAX_BUYCOUNT;
        mSlider.ForceUpdate();
    }

    private void OnSliderChange()
    {
        // Rounds to the nearest count, so a slider value of 0.5 gives 50 out of 99, and a value near 0
        // gives 0, which is then lifted to 1 and the slider is snapped back.
        sellCountValue = Mathf.RoundToInt(MAX_BUYCOUNT * mSlider.value);
        if (sellCountValue == 0)
        {
            sellCountValue = 1;
            SetSliderShow();
        }
        InitView();
    }

    #region 逻辑执行函数

    /// <summary>
    /// Returns unit price times count and colors the total: Color.red when the cost exceeds the
    /// balance (ScoreCoin for shop entries, the bag currency count otherwise), a fixed RGB color
    /// when affordable. E.g. price 20, count 5 and a balance of 90 returns 100 in red.
    /// </summary>
    private int CaculteSellResult()
    {
        if (shopData != null)
        {
            if (shopData.award.scoreAward.mCount * sellCountValue > UserInfoModel.inst.ScoreCoin)
                sellResult.color = Color.red;
            else
                sellResult.color = new Color(0x76 / 255f, 0x44 / 255f, 0x31 / 255f);
            return (int)shopData.award.scoreAward.mCount * sellCountValue;
        }
        else
        {
            if (goodsData.baseData.price * sellCountValue > itemInfo.count)
                sellResult.color = Color.red;
            else
                sellResult.color = new Color(0x76 / 255f, 0x44 / 255f, 0x31 / 255f);
            return goodsData.baseData.price * sellCountValue;
        }
    }
    #endregion
}
