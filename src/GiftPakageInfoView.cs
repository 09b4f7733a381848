/*
 * Shows the detail panel for one gift package (icon, name, price, condition, purchase limit,
 * remaining sale time and a scrolling list of award items) and runs its buy flow. InitView stores
 * the goods and fills every label. A one-second UpdateTime timer started in Init then keeps the
 * countdown current. UpdateTime reads goodsData without a null check, so InitView has to run
 * before the first tick. Buying goes through the ReChargeView confirm widget, then a server
 * condition check, then an SDK message. The panel closes when a BuyPakageSuccess or reconnect
 * event arrives.
 */
using System;
using UnityEngine;

public class GiftPakageInfoView : BaseViewWidgets
{

    [ViewComponentBind(AbsolutePath = @"Content/Icon")]
    public FUITexture UI_Icon;

    [ViewComponentBind(AbsolutePath = @"Content/Name")]
    public FUILabel UI_Name;
    [ViewComponentBind(AbsolutePath = @"Content/LimitCount")]
    public FUILabel UI_LimitCount;
    [ViewComponentBind(AbsolutePath = @"Content/RemainTime")]
    public FUILabel UI_RemainTime;
    [ViewComponentBind(AbsolutePath = @"Content/Condition")]
    public FUILabel UI_Condition;
    [ViewComponentBind(AbsolutePath = @"Content/Money")]
    public FUILabel UI_Money;

    [ViewComponentBind(AbsolutePath = @"Content/ScrollRoot/ScrollView")]
    public FUIScrollView UI_ScrollView;



    [ViewComponentBind(AbsolutePath = @"Content/CloseBtn")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath = @"Content/BuyBtn")]
    public FUIButton UI_BuyBtn;

    GiftPakageGoods goodsData;

    public override void Init()
    {
        base.Init();
        // InvokeRepeating finds the method by its string name, so renaming UpdateTime would
        // silently stop the countdown.
        InvokeRepeating("UpdateTime", 0, 1);
        UI_CloseBtn.OnClickCallback = OnClickClose;
        UI_BuyBtn.OnClickCallback = OnClickBuy;
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        UI_ScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
        GlobalEvent.add(eEventName.BuyPakageSuccess, OnBuyPakageSuccess);
        // A network reconnect is routed to the same handler, so it also closes the panel.
        GlobalEvent.add(eYKNetEvent.Reconnect, OnBuyPakageSuccess);
    }

    protected override void OnDestroy()
    {
        // Removes both subscriptions made in Init; otherwise global events would keep calling
        // Close on a destroyed widget.
        GlobalEvent.remove(eEventName.BuyPakageSuccess, OnBuyPakageSuccess);
        GlobalEvent.remove(eYKNetEvent.Reconnect, OnBuyPakageSuccess);
        base.OnDestroy();
    }

    public void InitView(GiftPakageGoods goodsData)
    {
        this.goodsData = goodsData;
        RefreshView();
    }

    void RefreshView()
    {
        UI_Icon.load(goodsData.baseData.icon);
        UI_Name.setText(goodsData.baseData.name);
        UI_Money.setText(goodsData.sdkData.amount);
        UI_Condition.setText(Lang.get("GiftPakageView_PakageInfo_ConditionDesc", goodsData.baseData.conditionDesc));
        UI_Condition.gameObject.SetActive(!string.IsNullOrEmpty(goodsData.baseData.conditionDesc));
        // A maxCount of -1 marks an unlimited package, which gets its own text instead of the
        // cur/max count.
        if (goodsData.serverData.maxCount != -1)
            UI_LimitCount.setText(Lang.get("GiftPakageView_LimitCount", goodsData.serverData.curCount, goodsData.serverData.maxCount));
        else
            UI_LimitCount.setText(Lang.get("GiftPakageView_LimitCount_Unlimit"));
        // An endTime of -1 means no sale deadline. Otherwise more than 86400 remaining seconds
        // uses the day format, so 90000 seconds shows days, and 3600 seconds uses the hour format.
        if (goodsData.serverData.endTime != -1)
        {
            var remainTime = STime.getRemainingTime(goodsData.serverData.endTime);
            if (remainTime > 60 * 60 * 24)
                UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeDay")));
            else
                UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeHour")));
        }
        else
        {
            UI_RemainTime.setText(Lang.get("GiftPakageView_RemainTime_Unlimit"));
        }
        // Reloads the scroll with one cell per award; the scroll view then raises Init or
        // UpdateItem for each index.
        UI_ScrollView.reLoad(goodsData.awardDatas.Count);
    }

    void InitItem(params object[] args)
    {
        int index = (int)args[0];
        AwardData item = goodsData.awardDatas[index];

        // New cells are built from the prefab registered under "CommonItem" and parented to the
        // scroll view.
        CommonItem com = RootView.GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], UI_ScrollView.transform);
        ItemUtils.LoadAwardItem(com, item, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (go, info) => 
            { 
            }
        );
        com.gameObject.SetActive(true);
        // Storing the object in nodeList at its index lets the scroll view hand it back later to
        // UpdateItem for reuse.
        UI_ScrollView.nodeList[index] = com.gameObject;
    }

    void UpdateItem(params object[] args)
    {
        int index = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);
        AwardData item = goodsData.awardDatas[index];
        CommonItem com = go.GetComponent<CommonItem>();
        // A recycled node without a CommonItem component gets a freshly created widget instead.
        if (com == null)
            com = RootView.GetWidgets<CommonItem>(ViewInfo.TransfDic["CommonItem"], UI_ScrollView.transform);

        ItemUtils.LoadAwardItem(com, item, new GeneralCommonInfo() { C_IsClick = true, C_Scroll = true }, (go1, info) => 
            {
            }
        );

    }

    void OnBuyPakageSuccess(params object[] args)
    {
        Close();
    }

    void OnClickClose(GameObject gameObj)
    {
        Close();
    }

    void OnClickBuy(GameObject gameObj)
    {
        var model = ReChargeModel.Inst;
        // Ignores the tap while m_CanBuyFlag is false, which TimeOutSetFlag keeps for
        // BUYPAKAGEINTERVAL seconds after each SDK request.
        if (goodsData == null || !model.m_CanBuyFlag)
            return;
        string hint = Lang.get("GiftPakageView_RechargeConfirm", goodsData.baseData.name);
        (RootView as ReChargeView).ShowConfirmWidget(hint, () =>
        {
            // The server condition check runs only after the player confirms, and the SDK request
            // is sent only from its callback.
            GameNetBase.getNet<ReChargeNet>().CheckBuyCondition(goodsData.goodsID, () =>
            {
                // Locks buying before the SDK call, so repeated taps within the interval are
                // ignored.
                model.TimeOutSetFlag();
                SDKHandler.inst.SendMsg("buy_pro", goodsData.sdkData.id, goodsData.goodsID);
            });

        });
    }

    void UpdateTime()
    {
        // Packages without an end time keep the text that RefreshView set.
        if (goodsData.serverData.endTime == -1)
            return;
        var remainTime = STime.getRemainingTime(goodsData.serverData.endTime);
        if (remainTime > 60 * 60 * 24)
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeDay")));
        else
            UI_RemainTime.setText(Utils.SecondFormat(remainTime, Lang.get("GiftPakageView_RemainTimeHour")));
    }
}
