/*
 * One lottery card widget for either the coin or the rmb draw, with a front face and a back face.
 * initData sets the card type and its tip line, then OnRefesh picks how the single draw is paid
 * (free draw, owned item or currency) from LotteryModel state and stores that in mCostType.
 * OnRefesh ends with OnRefeshMoney, which colours the price labels against the player's balance;
 * gold and rmb change events also re-run it. The draw buttons dispatch LotterySendToServer with
 * type, count and cost type, and a one-second SetTimeout counts the cooldown down until CDTime
 * calls OnRefesh again.
 */
using UnityEngine;
using BattleSystem;

public class LotteryItemView : BaseViewWidgets
{
	public Transform mTransform;
    public FUIButton lotteryOneBtn;
    public FUIButton lotteryTenBtn;
    public UISprite lotteryItemSprite;
    public FUILabel oneCountLabel;
    public FUILabel tenCountLabel;
    public FUILabel oneSpendLabel;
    public FUILabel tenSpendLabel;
    FUILabel mSaleNeedMoney;
    FUILabel desLabel;
    public FUITexture itemIcon;
    FUIButton mPreBtn;

    public GameObject info;
    GameObject m_frontContent;
    GameObject m_backContent;
    FUIButton m_btnReturn;
    FUIButton m_btnFront;
    FUILabel m_costCount;
    UISprite m_costtype;
    GameObject m_redPoint;
    FUILabel m_tips;
    FUITexture m_tipsExpItem;
    /// <summary>
    /// Read only by CloseSelfItem, which acts only when this is true.
    /// </summary>
    bool isShow = false;
    LotteryType type;
    /// <summary>
    /// Chosen by OnRefesh and sent by the single-draw button; the ten-draw button works out its own
    /// cost type.
    /// </summary>
    LotteryCostType mCostType;
    /// <summary>
    /// Every child widget is resolved by a fixed hierarchy path, so a renamed or moved node makes
    /// Find return null and the GetComponent call throws here; info and m_backContent both point at
    /// backContent.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        info = mTransform.Find("backContent").gameObject;
        lotteryOneBtn = mTransform.Find("backContent/oneInfo/onebtn").GetComponent<FUIButton>();
        lotteryTenBtn = mTransform.Find("backContent/tenInfo/tenbtn").GetComponent<FUIButton>();
        lotteryItemSprite = mTransform.Find("backContent/oneInfo/needMoney/goldSprite").GetComponent<UISprite>();
        oneCountLabel = mTransform.Find("backContent/freeCount").GetComponent<FUILabel>();
        tenCountLabel = mTransform.Find("backContent/tenInfo/countLabel").GetComponent<FUILabel>();
        oneSpendLabel = mTransform.Find("backContent/oneInfo/needMoney/Label").GetComponent<FUILabel>();
        tenSpendLabel = mTransform.Find("backContent/tenInfo/needMoney/Label").GetComponent<FUILabel>();
        mSaleNeedMoney = mTransform.Find("backContent/tenInfo/saleMoney/Label").GetComponent<FUILabel>();
        itemIcon = mTransform.Find("backContent/oneInfo/needMoney/itemIcon").GetComponent<FUITexture>();
        desLabel = mTransform.Find("frontContent/desLabel").GetComponent<FUILabel>();
        m_btnReturn = mTransform.Find("backContent/returnBtn").GetComponent<FUIButton>();
        m_btnFront = mTransform.Find("frontContent/btn").GetComponent<FUIButton>();
        m_frontContent = mTransform.Find("frontContent").gameObject;
        m_backContent = mTransform.Find("backContent").gameObject;
        m_costCount = mTransform.Find("frontContent/icon/count").GetComponent<FUILabel>();
        m_costtype = find<UISprite>(mTransform, "frontContent/icon");
        m_redPoint = mTransform.Find("frontContent/point").gameObject;
        m_tips = mTransform.Find("tips").GetComponent<FUILabel>();
        m_tipsExpItem = mTransform.Find("tips/expItem").GetComponent<FUITexture>();
        mPreBtn = this.mTransform.Find("preBtn").GetComponent<FUIButton>();
    }
    /// <summary>
    /// Both currency events go to OnRefeshMoney, which takes params arguments and ignores them, so
    /// any payload works.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        initEvent();
        GlobalEvent.add(eEventName.UserGoldCoinChange, OnRefeshMoney);
        GlobalEvent.add(eEventName.UserRmbChange, OnRefeshMoney);
    }
    /// <summary>
    /// Removes the same handlers and the cooldown timer, so CDTime can no longer run against this
    /// destroyed widget.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserGoldCoinChange, OnRefeshMoney);
        GlobalEvent.remove(eEventName.UserRmbChange, OnRefeshMoney);
        SetTimeout.remove(CDTime);
    }
    private void initEvent()
    {
        // The front button flips to the back face and the return button flips back, which makes
        // the two faces mutually exclusive.
        m_btnFront.OnClickCallback = lotteryCliclkHandler;
        m_btnReturn.OnClickCallback = OnBackToFront;
        lotteryOneBtn.OnClickCallback = lotteryOneClickHandler;
        lotteryTenBtn.OnClickCallback = lotteryTenClickHandler;
        mPreBtn.OnClickCallback = LotteryPreClick;
    }
    #region lottery
    /// <summary>
    /// 抽奖初始界面点击按钮
    /// </summary>
    void lotteryCliclkHandler(GameObject go)
    {
        // Hides the front face, shows the back face and reports guide step 1 for
        // GuideEnum.LotteryBtn to the guide module.
        m_frontContent.SetActive(false);
        m_backContent.SetActive(true);
        GuideDoSomething();

    }
    /// <summary>
    /// 可能要触发新手引导
    /// </summary>
    void GuideDoSomething() 
    {
        GuideModel.inst.OnModulesLoadComplete(GuideEnum.LotteryBtn, 1);
    }
    /// <summary>
    /// When isShow is true this shows the back face through the same handler the front button uses.
    /// </summary>
    public void CloseSelfItem()
    {
        if(isShow)
            lotteryCliclkHandler(gameObject);
    }
    /// <summary>
    /// 抽奖单抽按钮
    /// </summary>
    void lotteryOneClickHandler(GameObject go)
    {
        // The coin card records "1" and the rmb card "2"; the rmb card also adds one to
        // rmbServerToltalCount before sending, so the ten-draw tip advances locally.
        if (type == LotteryType.coin)
        {
            LotteryModel.Inst.CurLotteryType = "1";
        }
        else if (type == LotteryType.rmb)
        {
            LotteryModel.Inst.rmbServerToltalCount++;
            LotteryModel.Inst.CurLotteryType = "2";

        }
        // Sends whatever cost type the last OnRefesh chose, so OnRefesh must have run since the
        // free count, cooldown or bag last changed.
        GlobalEvent.dispatch(eEventName.LotterySendToServer, type, LotteryCountType.one,mCostType);
    }

    /// <summary>
    /// 抽奖十抽按钮
    /// </summary>
    
    void lotteryTenClickHandler(GameObject go)
    {
        if (type == LotteryType.coin)
        {
            LotteryModel.Inst.CurLotteryType = "1";
        }
        else if (type == LotteryType.rmb)
        {
            // Ten draws advance the rmb counter by 10, which leaves its remainder modulo 10, and
            // so the tip number, unchanged.
            LotteryModel.Inst.rmbServerToltalCount += 10;
            LotteryModel.Inst.CurLotteryType = "2";
        }
        // Ten draws never use free counts or items: the coin card always pays coin and any other
        // card pays stone.
        var costtype = type == LotteryType.coin ? LotteryCostType.coin : LotteryCostType.stone;
        GlobalEvent.dispatch(eEventName.LotterySendToServer, type, LotteryCountType.ten, costtype);
    }
    /// <summary>
    /// 奖励预览
    /// </summary>
    void LotteryPreClick(GameObject go)
    {
        // Does nothing when the LotteryView module view is not open.
        var view = Facade.getModuleView<LotteryController, LotteryView>();
        if (view == null)
            return;
        // Gets the preview widget registered as "LotteryRolePreview" inside the view's content,
        // shows it, and passes it this card's type and the "CommonItem" template object.
        LotteryRolePreview prev = view.ViewInfo.DicGet("LotteryRolePreview").GetWidgets<LotteryRolePreview>(view.mContent);
        GameObject GP = prev.gameObject;
        GP.SetActive(true);
        prev.SetData(type, view.ViewInfo.DicGet("CommonItem").gameObject);
    }
    #endregion
    /// <summary>
    /// The type must be stored before OnRefesh runs, since every branch there reads it; id "1" or
    /// "2" also selects the LotteryExpItemConfig entry.
    /// </summary>
    public void initData(LotteryType _type)
    {
        type = _type;
        string id = "1";
        if (_type == LotteryType.coin)
        {
            id = "1";

            tenCountLabel.setText(Lang.get("LotteryGetCoinTenAwardTips"));
        }
        else if (_type == LotteryType.rmb)
        {
            id = "2";
            // Draws left until the next multiple of ten, e.g. a total of 23 gives 23 % 10 = 3 and
            // numToGet = 7; a total of 30 gives 10.
            int numToGet = 10 - (LotteryModel.Inst.rmbServerToltalCount % 10);
            if (numToGet > 0)
                tenCountLabel.setText(Lang.get("LotteryGetRmbTenAwardTips", numToGet.ToString()));
            else
                tenCountLabel.setText(Lang.get("LotteryGetRmbMustGetAwardTip"));
        }
        // With an entry for this id, the tip shows its item icon and text; otherwise the tip falls
        // back to tips_buySpItem and the icon of item "3503".
        LotteryExpItemConfig expDiamond = GameConfig.get<LotteryExpItemConfig>(id);
        if (expDiamond != null)
        {
            ItemConfig item = GameConfig.get<ItemConfig>(expDiamond.itemId);
            m_tipsExpItem.load(item.icon);
            m_tips.text = expDiamond.tips;
        }
        else
        {
            m_tips.text = Lang.get("tips_buySpItem");
            ItemConfig item = GameConfig.get<ItemConfig>("3503");
            m_tipsExpItem.load(item.icon);
        }
        OnRefesh();
    }
    /// <summary>
    /// Same effect as pressing the front button.
    /// </summary>
    public void OpenBack()
    {
        lotteryCliclkHandler(m_btnFront.gameObject);
    }
	/// <summary>
	/// Recomputes the rmb tip with the initData formula, because rmbServerToltalCount changes on
	/// each draw click.
	/// </summary>
	private void RefreshDesc()
    {
        if (type == LotteryType.rmb)
        {
            int numToGet = 10 - (LotteryModel.Inst.rmbServerToltalCount % 10);
            if (numToGet > 0)
                tenCountLabel.setText(Lang.get("LotteryGetRmbTenAwardTips", numToGet.ToString()));
            else
                tenCountLabel.setText(Lang.get("LotteryGetRmbMustGetAwardTip"));
        }
    }
    /// <summary>
    /// Decides the single-draw payment and fills both faces. The coin card checks free draws left,
    /// then the cooldown, then whether the item is owned. The rmb card checks rmbFreeCount, then
    /// the item, and falls back to stone.
    /// </summary>
    public void OnRefesh()
    {
        RefreshDesc();
        bool isHaveItem;
        if (type == LotteryType.coin)
        {   
            LotteryConfig costConfig = LotteryModel.goldLotteryConfig;
            // The free count comes from the config, using the table entry when goldLotteryConfig
            // is null. The default of 5 is used only when neither config exists.
            int freeCount = 5;
            if (costConfig == null)
            {
                costConfig = GameConfig.get<LotteryConfig>(LotteryModel.lotteryCoinId.ToString());
            }
            if (costConfig != null)
                freeCount = costConfig.freeCount;
            // Free draws left today, e.g. freeCount 5 with coinFreeUseCount 2 gives 3; zero or
            // less means none are left.
            int Count = freeCount - LotteryModel.Inst.coinFreeUseCount;
            itemIcon.load(GameConfig.get<ItemConfig>(costConfig.itemId.ToString()).icon);
            // Whether the bag holds enough coin draw items decides between paying coinItem and
            // paying coin.
            isHaveItem = LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.coinItem);
            mSaleNeedMoney.text = costConfig.originalCost.ToString();
            if (Count <= 0)
            {
                desLabel.fontSize = 20;
                oneCountLabel.fontSize = 18;
                oneCountLabel.text = Lang.get("tips_lottery_cz");
                desLabel.text = Lang.get("tips_lottery_cz");
                mCostType = LotteryCostType.coin;
                if (isHaveItem)
                {
                    mCostType = LotteryCostType.coinItem;
                    lotteryItemSprite.gameObject.SetActive(false);
                    itemIcon.gameObject.SetActive(true);
                    // The spend label shows how many of the item are owned; SetCostCount reads
                    // that number back with ToInt and shows the item's icon on the front face.
                    oneSpendLabel.text = BagModel.inst.GetItemBySid(costConfig.itemId.ToString()).count.ToString();
                    SetCostCount(false, oneSpendLabel.text.ToInt(), isHaveItem, GameConfig.get<ItemConfig>(costConfig.itemId.ToString()).icon);
                }
                else
                {
                    mCostType = LotteryCostType.coin;
                    lotteryItemSprite.gameObject.SetActive(true);
                    itemIcon.gameObject.SetActive(false);
                    SetCostCount(false, costConfig.onceCost, false);
                }
            }
            else
            {
                oneCountLabel.text = Lang.get("tips_todayFreeCount", Count.ToString(), freeCount.ToString());
                desLabel.text = Lang.get("tips_free_count", Count.ToString(), freeCount.ToString());
                // Free draws remain, but one is offered only when the coin cooldown has reached
                // zero.
                if (LotteryModel.Inst.coinCDtime <= 0)
                {
                    SetCostCount(true, costConfig.onceCost,false);
                    oneSpendLabel.setText(Lang.get("tips_free"));
                    mCostType = LotteryCostType.coinFreeCount;
                    itemIcon.gameObject.SetActive(false);
                    lotteryItemSprite.gameObject.SetActive(true);
                }
                else
                {
                    SetCostCount(false, costConfig.onceCost, false);
                    // StartCDTime adds the timer only when the cooldown is positive and no timer
                    // is queued, so repeated refreshes do not stack timers.
                    StartCDTime();
                    mCostType = LotteryCostType.coin;
                    // These labels are replaced each second by CDTime with the remaining time.
                    oneCountLabel.text = Lang.get("tips_lottery_cz");
                    desLabel.text = Lang.get("tips_lottery_cz");
                    if (isHaveItem)
                    {
                        mCostType = LotteryCostType.coinItem;
                        lotteryItemSprite.gameObject.SetActive(false);
                        itemIcon.gameObject.SetActive(true);
                        oneSpendLabel.text = BagModel.inst.GetItemBySid(costConfig.itemId.ToString()).count.ToString();
                        SetCostCount(false, oneSpendLabel.text.ToInt(), isHaveItem, GameConfig.get<ItemConfig>(costConfig.itemId.ToString()).icon);
                    }
                    else
                    {
                        // Here oneSpendLabel is left for OnRefeshMoney to fill with the coin
                        // price.
                        mCostType = LotteryCostType.coin;
                        lotteryItemSprite.gameObject.SetActive(true);
                        itemIcon.gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (type == LotteryType.rmb)
        {
            // The item icon and ownership check come from LotteryModel.rmbLotteryConfig, while the
            // price comes from the table entry for lotteryStoneId.
            itemIcon.load(GameConfig.get<ItemConfig>(LotteryModel.rmbLotteryConfig.itemId.ToString()).icon);
            isHaveItem = LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.rmbItem);
            LotteryConfig costConfig = GameConfig.get<LotteryConfig>(LotteryModel.lotteryStoneId.ToString());
            // A missing config leaves the single-draw price at 0.
            int cost = 0;
            if (costConfig != null)
                cost = costConfig.onceCost;
            mSaleNeedMoney.text = costConfig.originalCost.ToString();
            if (LotteryModel.Inst.rmbFreeCount > 0)
            {
                SetCostCount(true,cost);
                oneCountLabel.gameObject.SetActive(true);
               oneCountLabel.text = Lang.get("tips_free_count", "1", "1");
               oneSpendLabel.text = Lang.get("tips_free");
               desLabel.text = Lang.get("tips_getHeroForFree");
               mCostType = LotteryCostType.stoneFreeCount;
               lotteryItemSprite.gameObject.SetActive(true);
               itemIcon.gameObject.SetActive(false);
            }
            else
            {
                // For the rmb card StartCDTime reads stoneCDTime.
                StartCDTime();
                desLabel.fontSize = 20;
                oneCountLabel.fontSize = 18;
                oneCountLabel.text = Lang.get("tips_lottery_cz");
                desLabel.text = Lang.get("tips_lottery_cz");
                
                if (isHaveItem)
                {
                    mCostType = LotteryCostType.rmbItem;
                    lotteryItemSprite.gameObject.SetActive(false);
                    itemIcon.gameObject.SetActive(true);
                    oneSpendLabel.text = BagModel.inst.GetItemBySid(LotteryModel.rmbLotteryConfig.itemId.ToString()).count.ToString();
                    SetCostCount(false, oneSpendLabel.text.ToInt(), isHaveItem,GameConfig.get<ItemConfig>(LotteryModel.rmbLotteryConfig.itemId.ToString()).icon);

                }
                else
                {
                    mCostType = LotteryCostType.stone;
                    lotteryItemSprite.gameObject.SetActive(true);
                    itemIcon.gameObject.SetActive(false);
                    SetCostCount(false, cost,isHaveItem);
                }
            }
        }
        // Must run last so the coloured price labels overwrite the plain values set above.
        OnRefeshMoney();
    }
    /// <summary>
    /// For the coin card, the free text appears under the same condition OnRefesh uses: free draws
    /// left and cooldown over. When an item is owned, the single label keeps the item count written
    /// by OnRefesh. Prices are wrapped in NGUI colour tags, e.g. a cost of 200 with 150 gold
    /// becomes "[FF0000]200[-]", shown in red.
    /// </summary>
    public void OnRefeshMoney(params object[] _args)
    {
        int cost;
        int cost_10;
        if (type == LotteryType.coin)
        {
            // Uses the model's gold config, or the table entry for lotteryCoinId when that is
            // null.
            LotteryConfig goldConfig = LotteryModel.goldLotteryConfig ?? GameConfig.get<LotteryConfig>(LotteryModel.lotteryCoinId.ToString());
            cost = goldConfig.onceCost;
            cost_10 = goldConfig.tenCost;
            int Count = goldConfig.freeCount - LotteryModel.Inst.coinFreeUseCount;
            if (Count>0 && LotteryModel.Inst.coinCDtime <= 0)
            {
                oneSpendLabel.setText(Lang.get("tips_free"));
            }
            else
            {
                if (!LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.coinItem))
                {
                    var saveOnece = cost.ToString();
                    if (cost > UserInfoModel.inst.Gold)
                    {
                        saveOnece = "[FF0000]" + cost + "[-]";
                    }
                    oneSpendLabel.setText(saveOnece);
                }
            }
            var savacost_10 = cost_10.ToString();
            if (cost_10 > UserInfoModel.inst.Gold)
            {
                savacost_10 = "[FF0000]" + cost_10 + "[-]";
            }
            else
            {
                // The ten-draw price is tagged white explicitly when affordable.
                savacost_10 = "[FFFFFF]" + cost_10 + "[-]";
            }
            tenSpendLabel.setText(savacost_10);
        }
        else if (type == LotteryType.rmb)
        {
            cost = LotteryModel.rmbLotteryConfig.onceCost;

            cost_10 = LotteryModel.rmbLotteryConfig.tenCost;

            var saveOnece = "";
            // A free rmb draw or an owned item leaves the single-draw price untouched; otherwise
            // it is compared with UserInfoModel.inst.RMB.
            if (LotteryModel.Inst.rmbFreeCount > 0)
                oneSpendLabel.text = Lang.get("tips_free");
            else if (!LotteryModel.Inst.GetItemIsEnoughByType(LotteryCostType.rmbItem))
            {
                saveOnece = "[FF0000]" + cost + "[-]";
                oneSpendLabel.setText(cost <= UserInfoModel.inst.RMB ? cost.ToString() : saveOnece);
            }
            saveOnece = "[FF0000]" + cost_10 + "[-]";
            tenSpendLabel.setText(cost_10 <= UserInfoModel.inst.RMB ? cost_10.ToString() : saveOnece);
        }
    }

    /// <summary>
    /// Counts the card's free-draw cooldown down once a second while it runs; OnDestroy stops it.
    /// </summary>
    private void StartCDTime()
    {
        // Selects the coin cooldown for the coin card and the stone cooldown otherwise.
        float restTime = type == LotteryType.coin ? LotteryModel.Inst.coinCDtime : LotteryModel.Inst.stoneCDTime;
        if (restTime > 0 && !SetTimeout.contains(CDTime))
            SetTimeout.add(1.0f, CDTime, false, true);
    }

    /// <summary>
    /// Takes a second off the model's cooldown and shows the time left; at 0 the card is refreshed,
    /// which offers the free draw again.
    /// </summary>
    void CDTime()
    {
        // The pre-decrement writes the new value back into LotteryModel, so the cooldown lives in
        // the model rather than in this widget, e.g. coinCDtime 3601 becomes 3600 and is formatted
        // as h:m:s.
        float restTime = type == LotteryType.coin ? --LotteryModel.Inst.coinCDtime : --LotteryModel.Inst.stoneCDTime;
        if (restTime > 0)
        {
            string time = Utils.SecondFormatTohhmmss(restTime, "h:m:s");
            oneCountLabel.text = "[FF0000]" + time + Lang.get("ScriptLang_369");
            desLabel.text = time + Lang.get("ScriptLang_370");
        }
        else
        {
            // Removes the repeating timer before refreshing; OnRefesh only queues a new one while
            // the cooldown is still positive.
            SetTimeout.remove(CDTime);
            OnRefesh();
        }
    }
    void OnBackToFront(GameObject go)
    {
        m_backContent.SetActive(false);
        m_frontContent.SetActive(true);
    }
    /// <summary>
    /// Updates the front-face cost display and shows the red point only for a free draw. An owned
    /// item shows its texture on the same object as the sprite, with the sprite hidden. Otherwise
    /// the sprite is shown and the count turns red when the balance is below it. The free and item
    /// cases leave the other visuals as they were.
    /// </summary>
    void SetCostCount(bool isfree, int count, bool isHaveItem = false, string icon = null)
    {
        m_redPoint.SetActive(isfree);
        var normalColor = new Color(0.96862745f, 0.9372549f, 0.84705883f);
        if (isfree)
        {
            m_costCount.text = Lang.get("tips_free");
            m_costCount.color = normalColor;
        }
        else
        {
            if (isHaveItem) 
            {
                m_costtype.enabled = false;
                m_costtype.GetComponent<FUITexture>().load(icon);
                m_costtype.GetComponent<FUITexture>().enabled = true;
            }
            else
            {
                m_costtype.enabled = true;
                m_costtype.GetComponent<FUITexture>().enabled = false;
                if (type == LotteryType.coin)
                {
                    if (UserInfoModel.inst.Gold >= count)
                        m_costCount.color = normalColor;
                    else
                        m_costCount.color = new Color(1, 0, 0);
                }
                else
                {
                    // The rmb card's balance comes from GetMoneyByType with Def.GoodsResType.rmb
                    // rather than the RMB property.
                    if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb) >= count)
                        m_costCount.color = normalColor;
                    else
                        m_costCount.color = new Color(1, 0, 0);
                }
            }
            m_costCount.text = count.ToString();
        }
    }

}
