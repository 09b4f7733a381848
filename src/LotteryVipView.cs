/*
 * Drives the VIP draw panel, which flips between a front summary and a back panel holding single
 * and ten-draw buttons. Awake caches the child widgets and shows the front side, and Start
 * subscribes to global events and wires the buttons. OnShow and OnEnable redraw the exchange-item
 * tip, the free-draw counts and the prices from LotteryModel, UserInfoModel and the bag. The draw
 * buttons advance LotteryModel.Inst.vipServerToltalCount locally and dispatch LotterySendToServer.
 * The LotteryRewardClose, UserRmbChange and RefreshMainUIRedPoint events then refresh the tip, the
 * prices and the descriptions.
 */
using UnityEngine;

public class LotteryVipView : BaseViewWidgets
{
    private Transform Tips;

    private Transform BackContent;
    private Transform FrontContent;
    private FUITexture ItemIcon;
    private FUILabel ItemNum;
    private FUIButton ItemExchange;
    private FUIButton FrontBtn;
    private Transform Point;
    private FUILabel Cost;
    private FUILabel Desc;

    private FUIButton BackBtn;
    private FUILabel FreeCount;
    private FUIButton LotteryOne;
    private FUILabel LotteryOneCost;
    private FUIButton LotteryTen;
    private FUILabel LotteryTenCost;
    private FUILabel LotteryTenDesc;

    private FUIButton mPreBtn;

    private FUILabel mSaleNeedMoney;


    protected override void Awake()
    {
        base.Awake();

        Tips = transform.Find("tips");

        BackContent = transform.Find("backContent");
        FrontContent = transform.Find("frontContent");

        // The panel starts on the front side, and OnFrontBtnClick and OnBackBtnClick swap only
        // these two active flags.
        FrontContent.gameObject.SetActive(true);
        BackContent.gameObject.SetActive(false);

        ItemIcon = find<FUITexture>(Tips, "item");
        ItemNum = find<FUILabel>(Tips, "num");
        ItemExchange = find<FUIButton>(Tips, "exchange");

        Point = FrontContent.Find("point");
        FrontBtn = find<FUIButton>(FrontContent, "btn");
        Cost = find<FUILabel>(FrontContent, "cost/val");
        Desc = find<FUILabel>(FrontContent, "desLabel");

        BackBtn = find<FUIButton>(BackContent, "returnBtn");
        FreeCount = find<FUILabel>(BackContent, "freeCount");
        LotteryOne = find<FUIButton>(BackContent, "oneInfo/onebtn");
        LotteryOneCost = find<FUILabel>(BackContent, "oneInfo/needMoney/Label");
        LotteryTen = find<FUIButton>(BackContent, "tenInfo/tenbtn");
        LotteryTenCost = find<FUILabel>(BackContent, "tenInfo/needMoney/Label");
        LotteryTenDesc = find<FUILabel>(BackContent, "tenInfo/countLabel");

        // Unlike the fields above, these two are fetched with Find plus GetComponent directly, so
        // a missing path throws here in Awake.
        mPreBtn = transform.Find("preBtn").GetComponent<FUIButton>();
        mSaleNeedMoney = transform.Find("backContent/tenInfo/saleMoney/Label").GetComponent<FUILabel>();
    }

    protected override void Start()
    {
        base.Start();

        // Three global listeners keep the labels current: a red-point refresh reruns RefreshDesc,
        // an RMB change recolours the prices, and closing the reward view reloads the tip's item
        // count.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RefreshMainUIRedPoint, OnMainRedRefresh);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.UserRmbChange, OnRefeshMoney);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.LotteryRewardClose, LoadTips);
        FrontBtn.OnClickCallback = OnFrontBtnClick;
        BackBtn.OnClickCallback = OnBackBtnClick;
        LotteryOne.OnClickCallback = LotteryOneHandler;
        LotteryTen.OnClickCallback = LotteryTenHandler;

        mPreBtn.OnClickCallback = LotteryPreClick;

        // Copying defaultColor into hover and pressed keeps the front button from changing tint
        // when it is hovered or pressed.
        FrontBtn.hover = FrontBtn.pressed = FrontBtn.defaultColor;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        RefreshDesc();
    }

    void OnFrontBtnClick(GameObject go)
    {
        FrontContent.gameObject.SetActive(false);
        BackContent.gameObject.SetActive(true);
    }
    void OnBackBtnClick(GameObject go)
    {
        FrontContent.gameObject.SetActive(true);
        BackContent.gameObject.SetActive(false);
    }

    void LotteryOneHandler(GameObject go)
    {
        // The point marker is hidden as soon as a single draw is requested.
        Point.gameObject.SetActive(false);
        // The local counter is advanced before the request is sent, so RefreshDesc's countdown to
        // the next multiple of ten moves at once. The ten-draw handler adds 10, which leaves the
        // remainder used there unchanged.
        LotteryModel.Inst.vipServerToltalCount++;
        GlobalEvent.dispatch(eEventName.LotterySendToServer, LotteryType.special, LotteryCountType.one, LotteryCostType.stoneSpeical);
    }
    void LotteryTenHandler(GameObject go)
    {
        LotteryModel.Inst.vipServerToltalCount += 10;

        GlobalEvent.dispatch(eEventName.LotterySendToServer, LotteryType.special, LotteryCountType.ten, LotteryCostType.stoneSpeical);
    }

    private void LotteryPreClick(GameObject go)
    {
        // The preview is hosted by the main LotteryView, and nothing happens when that view is not
        // open.
        LotteryView v = Facade.getModuleView<LotteryController, LotteryView>();
        if (v == null)
            return;

        // The preview widget is built from the prefab registered as LotteryRolePreview in the main
        // view's ViewInfo and is parented to its mContent. SetData then receives the shared
        // CommonItem template.
        LotteryRolePreview view = RootView.GetWidgets<LotteryRolePreview>(v.ViewInfo.DicGet("LotteryRolePreview"), v.mContent);
        GameObject viewGo = view.gameObject;
        viewGo.SetActive(true);

        view.SetData(LotteryType.special, v.ViewInfo.DicGet("CommonItem").gameObject);
    }

    void OnMainRedRefresh(params object[] args)
    {
        RefreshDesc();
    }

    void OnRefeshMoney(params object[] args)
    {
        SetCostMoney(false);
    }

    void LoadTips(params object[] args)
    {
        // Reads exchange config "3", resolves its item, loads the icon and shows how many the bag
        // holds, falling back to "0" when the bag has none.
        var exchangeCfg = GameConfig.get<LotteryExpItemConfig>("3");
        var itemCfg = GameConfig.get<ItemConfig>(exchangeCfg.itemId);
        ItemIcon.load(itemCfg.icon, null);
        ItemData data = BagModel.inst.GetItemBySid(itemCfg.id);
        ItemNum.setText(data == null ? "0" : data.count.ToString());

        // Assignment replaces any earlier callback, so repeated LoadTips calls still leave one
        // handler.
        ItemExchange.OnClickCallback = ShowActivity;
    }

    void ShowActivity(GameObject go)
    {
        // With a FinishHandle the store request joins that handle's Combiner; otherwise it gets a
        // Combiner of its own. In both cases the LotteryClose completion call is registered before
        // StoreNormalShow is dispatched and TryFinish is called.
        if (FinishHandle != null)
        {
            SyncUiEvent sync = new SyncUiEvent(FinishHandle.Combiner, StoreType.ZhaoHuan);
            sync.Combiner.AddCompletionCall(() => {
                GlobalEvent.dispatch(eEventName.LotteryClose);
            });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, sync);
            sync.TryFinish();
        }
        else
        {
            SyncUiEvent sync = new SyncUiEvent(StoreType.ZhaoHuan);
            sync.Combiner.AddCompletionCall(() => {
                GlobalEvent.dispatch(eEventName.LotteryClose);
            });
            GlobalEvent.dispatch(eEventName.StoreNormalShow, sync);
            sync.TryFinish();
        }
    }

    

    protected override void OnShow()
    {
        base.OnShow();
        // LoadTips takes params arguments, so it can also be called directly with none.
        LoadTips();
        LoadVipLottery();
    }

    /// <summary>
    /// Lets callers open the panel straight on the back side. It passes null because the click
    /// handler ignores its argument.
    /// </summary>
    public void OpenBack()
    {
        OnFrontBtnClick(null);
    }

    void SetCostMoney(bool isFree = false)
    {
        // The sale label under the ten-draw info always shows originalCost.
        mSaleNeedMoney.text = LotteryModel.vipLotteryConfig.originalCost.ToString();

        string cost = string.Empty;

        // When a free draw is available, the single-draw labels are left alone so the free text
        // written by LoadVipLottery survives. Otherwise the cost is wrapped in [ff0000]...[-]
        // colour tags when it exceeds the player's RMB; for example, onceCost 300 with RMB 200
        // shows a red 300.
        if (!isFree)
        {
            cost = LotteryModel.vipLotteryConfig.onceCost.ToString();
            if (LotteryModel.vipLotteryConfig.onceCost > UserInfoModel.inst.RMB)
            {
                Cost.text = "[ff0000]" + cost + "[-]";
                LotteryOneCost.text = "[ff0000]" + cost + "[-]";
            }
            else
            {
                Cost.text = cost;
                LotteryOneCost.text = cost;
            }
        }
        // The ten-draw price is checked against RMB the same way regardless of isFree.
        cost = LotteryModel.vipLotteryConfig.tenCost.ToString();
        if (LotteryModel.vipLotteryConfig.tenCost > UserInfoModel.inst.RMB)
            LotteryTenCost.text = "[ff0000]" + cost + "[-]";
        else
            LotteryTenCost.text = cost;
    }

    void RefreshDesc()
    {
        // Counts the draws left until the counter reaches the next multiple of ten. A total of 23
        // gives 10 - 3 = 7, and a total of 20 gives 10.
        int count = 10 - LotteryModel.Inst.vipServerToltalCount % 10;
        if (count > 0)
            LotteryTenDesc.setText(Lang.get("LotteryVipAwardTips", count.ToString()));
        else
            LotteryTenDesc.setText(Lang.get("LotteryVipMustGetAwardTips"));

        // Every description refresh also reloads the free-count and price labels.
        LoadVipLottery();
    }

    void LoadVipLottery()
    {
        // When no config exists for LotteryModel.lotteryVipId, nothing on the panel is touched.
        var lotteryCfg = GameConfig.get<LotteryConfig>(LotteryModel.lotteryVipId.ToString());
        if (lotteryCfg == null)
            return;

        int count = LotteryModel.Inst.specialFreeCount;

        // Prices are redrawn first so that the free branch below can then overwrite the
        // single-draw cost with the free label.
        SetCostMoney(LotteryModel.Inst.specialFreeCount > 0);

        if (LotteryModel.Inst.specialFreeCount > 0)
        {
            LotteryOneCost.text = Lang.get("tips_free");
            // The labels show the free draws left today out of the configured daily total.
            FreeCount.text = Lang.get("tips_free_count", count.ToString(), lotteryCfg.freeCount.ToString());
            Desc.text = Lang.get("tips_todayFreeCount", count.ToString(), lotteryCfg.freeCount.ToString());
        }
        else
        {
            // When no free draws are left, the point marker is hidden and both count labels switch
            // to the tips_lottery_cz text at reduced font sizes.
            Point.gameObject.SetActive(false);
            FreeCount.fontSize = 20;
            Desc.fontSize = 18;
            FreeCount.text = Lang.get("tips_lottery_cz");
            Desc.text = Lang.get("tips_lottery_cz");
        }
    }

    /// <summary>
    /// CDTime sets this once the countdown reaches zero so the panel reloads only once per expiry,
    /// and it is cleared again while time remains.
    /// </summary>
    bool isRefresh = false;
    void StartCDTime()
    {
        SetTimeout.add(1.0f, CDTime, false, true);
    }

    void CDTime()
    {
        // Unity's overloaded bool check is false once the object is destroyed, and the callback
        // then unregisters itself instead of touching dead widgets.
        if (!this)
        {
            SetTimeout.remove(CDTime);
            return;
        }

        float restTime = LotteryModel.Inst.vipCDTime;
        // On the first tick at or below zero, the point marker returns and LoadVipLottery redraws
        // the free state.
        if (restTime <= 0 && !isRefresh)
        {
            Point.gameObject.SetActive(true);
            isRefresh = true;
            LoadVipLottery();
        }

        // While time remains, both labels show the formatted countdown and the prices are redrawn
        // as non-free.
        if (restTime > 0)
        {
            if (isRefresh)
                isRefresh = false;
            string time = Utils.SecondFormatTohhmmss(restTime, "h:m:s");
            FreeCount.text = "[FF0000]" + time + Lang.get("ScriptLang_369");
            Desc.text = time + Lang.get("ScriptLang_370");
            SetCostMoney();
        }
    }

}
