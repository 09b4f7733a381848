/*
 * Main screen of the buy event. Awake loads the current round and saves its Id in PlayerPrefs
 * under the Uid plus "red". Start checks that the event is open, subscribes to events, wires
 * buttons and asks the server for a refresh before the first InitView. RefreshView rebuilds the
 * current awards and the other rounds, and RefreshCurBuyData updates the box, count, progress,
 * countdown and buy button. Update polls the server every refreshTime seconds and reloads when the
 * model reports a new round.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 满花岛购活动界面
/// </summary>
public class HappyBuyView : BaseView
{
    [ViewComponentBind(AbsolutePath = "UserTitle")]
    public Transform UserTitle;
    /// <summary>
    /// Seconds since the last periodic refresh; it is public so HappyBuyBoxItem can zero it after a
    /// purchase.
    /// </summary>
    public float time = 0;
    float refreshTime = 10;
    /// <summary>
    /// True when the round countdown should be started. SetBuySurplusTime clears it after starting
    /// mOver2, and the finish paths set it again.
    /// </summary>
    bool timeChange = true;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Close;
    [ViewComponentBind(ParentPath = "Content/")]
    public FUIButton UI_Help;
    /// <summary>活动倒计时</summary>
    [ViewComponentBind(ParentPath = "Content/TimeBG/")]
    public FUILabel UI_Time1;
    /// <summary>购买倒计时</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public FUILabel UI_Time2;
    /// <summary>购买按钮</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public FUIButton UI_BuyBtn;
    /// <summary>已投入数量</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public FUILabel UI_InputNum;
    /// <summary>当期木箱</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public FUITexture UI_Box;
    /// <summary>当期木箱名称</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/Box/")]
    public FUILabel UI_Name;
    /// <summary>当期进度</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public FUILabel UI_Tips;
    /// <summary>奖励容器</summary>
    [ViewComponentBind(ParentPath = "Content/Buying/")]
    public Transform UI_AwardView;
    /// <summary>往期容器</summary>
    [ViewComponentBind(ParentPath = "Content/BuyNotice/")]
    public Transform UI_BuyView;
    /// <summary>积分商店按钮</summary>
    [ViewComponentBind(ParentPath = "Content/Coin/")]
    public FUIButton UI_Shop;
    /// <summary>开奖记录按钮</summary>
    [ViewComponentBind(ParentPath = "Content/Coin/")]
    public FUIButton UI_Log;
    /// <summary>拥有的积分</summary>
    [ViewComponentBind(ParentPath = "Content/Coin/")]
    public FUILabel UI_CoinNum;
    /// <summary>活动提示</summary>
    [ViewComponentBind(ParentPath = "Content/Coin/")]
    public FUILabel UI_Desc;
    HappyBuyModel model;
    /// <summary>
    /// mOver1 counts down the whole event in UI_Time1 and mOver2 the current round in UI_Time2;
    /// each is added once and then reused.
    /// </summary>
    MissYarnRestTime mOver1;
    MissYarnRestTime mOver2;
    protected override void Awake()
    {
        base.Awake();
        model = HappyBuyModel.inst;
        //获取当前的购买数据
        model.GetCurBuyData();
        PlayerPrefs.SetString(UserInfoModel.inst.Uid + "red", model.CurBuyData.Id);
    }
    protected override void Start()
    {
        base.Start();
        CheckIsOpen();
        // The push and integral listeners are both registered through AddEventListenerTarget.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HappyBuyPush, RefreshBuyData);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.HappyBuyIntegralChange, InterGralChange);
        UI_BuyBtn.OnClickCallback = ClickBuyBtn;
        UI_Log.OnClickCallback = ClickLog;
        UI_Shop.OnClickCallback = ClickShop;
        UI_Close.OnClickCallback = go => { CloseAndDispatchFullView();};
        UI_Help.OnClickCallback = go =>
            {
              CommonRuleWidget ruleWidget = GetWidgets<CommonRuleWidget>(ViewInfo.DicGet("Help"), transform);
                Dictionary<string, ConfigData> dict = Config.getConfig<HappyBuyHelpCfg>();
              ruleWidget.SetData(dict);  
            };
        CommonUserTittle commonUserTittle = GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], UserTitle);
        commonUserTittle.OnSetLabelType(Def.GoodsResType.rmb, Def.GoodsResType.money, Def.GoodsResType.BuyCoin);
        GameNetBase.getNet<HappybuyNet>().Refresh(() =>
        {
            InitView();
        });
    }

    /// <summary>
    /// 刷新购买数据
    /// </summary>
    private void RefreshBuyData(params object[] args)
    {
        // Only pushes whose ActivityData id matches this event update the coin label.
        if (args.Length == 0) return;
        ActivityData data = (ActivityData)args[0];
        if (data.id == model.ActData.id)
        {
            UI_CoinNum.text = ": " + UserInfoModel.inst.BuyCoin;
        }
    }
    /// <summary>
    /// 实时刷新数据
    /// </summary>
    protected override void Update()
    {
        base.Update();
        time += Time.deltaTime;
        // Every refreshTime (10) seconds a server refresh is sent. While model.refresh is set,
        // which ClickShop does, time is held at the threshold so the check repeats each frame
        // without sending.
        if (time >= refreshTime)
        {
            if (model.refresh)
            {
                time = refreshTime;
                return;
            }
            GameNetBase.getNet<HappybuyNet>().Refresh(() =>
            {
                //刷新当前购买木箱所显示的信息
                RefreshCurBuyData();
            });
            time = 0;
        }
        // Checked every frame apart from the timer; a new round reloads CurBuyData and rebuilds
        // the whole view.
        if(model.CheckNewBuyOpen())
        {
            model.GetCurBuyData();
            RefreshView();
        }
    }

    private void InitView()
    {
        UI_Desc.text = GameConfig.get<HappyBuyOtherDescCfg>("1").Desc;
        RefreshView();
    }
	/// <summary>
	/// 刷新界面
	/// </summary>
    public void RefreshView()
    {
        #region
        // Both containers are emptied first so a rebuild does not duplicate award or round
        // widgets.
        GameUtils.TransfClearChilds(UI_BuyView);
        GameUtils.TransfClearChilds(UI_AwardView);

        RefreshCurBuyData();
        UI_CoinNum.text = ": " + UserInfoModel.inst.BuyCoin;
        //添加当期奖励
        for (int i = 0; i < model.CurBuyData.Award.Count; i++)
        {
            CommonItem commonItem = GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem").transform, UI_AwardView);
            ItemUtils.LoadAwardItem(commonItem, model.CurBuyData.Award[i], new GeneralCommonInfo { C_Size = 0.8f, C_IsClick = true, C_Scroll = true }, (go, info) => { });
        }
        //刷新期数列表
        for (int i = 0; i < model.ShowList.Count; i++)
        {
            // The current round is skipped because the Buying panel already shows it.
            if (model.ShowList[i].Id == model.CurBuyData.Id) continue;
            HappyBuyAwardItem awardItem = GetWidgets<HappyBuyAwardItem>(ViewInfo.DicGet("Award").transform, UI_BuyView);
            awardItem.InitData(model.ShowList[i]);
        }
        UI_BuyView.GetComponent<UIGrid>().repositionNow = true;
#endregion
    }
    /// <summary>
    /// 刷新当期木箱信息
    /// </summary>
    public void RefreshCurBuyData()
    {
        int buyNum = 0;
        UI_Box.load(model.CurBuyData.Box, null, true);
        UI_Name.text = model.CurBuyData.Name;
        // TryGetValue leaves buyNum at 0 when the player has not bought into this round.
        model.InputDic.TryGetValue(model.CurBuyData.Id, out buyNum);
        UI_InputNum.text = Lang.get("HappyBuyTips19", buyNum); //投入数量：100
        UI_Tips.text = Lang.get("HappyBuyTips3", model.CurBuyData.Part, model.CurBuyData.Num, model.CurBuyData.Sum);

        // An open round starts the countdown. A finished one stops any existing countdown, re-arms
        // timeChange and shows HappyBuyTips5.
        if (model.CurBuyData != null && !model.CurBuyData.IsOver)
            SetBuySurplusTime();
        else
        {
            if (UI_Time2.GetComponent<MissYarnRestTime>() != null) UI_Time2.GetComponent<MissYarnRestTime>().Stop();
            timeChange = true;
            UI_Time2.text = Lang.get("HappyBuyTips5");  //投入完成
        }
        // Any nonzero CheckIsBuy result, finished or already bought, disables the button.
        if (CheckIsBuy() > 0) UI_BuyBtn.SetButtonState(UIButtonColor.State.Disabled, false);
        else UI_BuyBtn.SetButtonState(UIButtonColor.State.Normal, false);
        UI_AwardView.GetComponent<UIGrid>().repositionNow = true;
    }
	/// <summary>
	/// 点击购买木箱
	/// </summary>
	/// <param name="arg0"></param>
    private void ClickBuyBtn(GameObject arg0)
    {
        // CheckIsBuy codes: 1 is a finished round, 2 is already bought, and 0 opens the
        // HappyBuyBoxItem popup for the current round.
        if (CheckIsBuy() == 1)
        {
            //1.已经开启的宝箱
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips16"));
        }
        else if (CheckIsBuy() == 2)
        {
            //2.已经购买过一次
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips17"));
        }
        else
        {
            HappyBuyBoxItem item = GetWidgets<HappyBuyBoxItem>(ViewInfo.DicGet("Box").transform, transform);
            item.InitData(model.CurBuyData);
        }
    }
	/// <summary>
	/// 点击进入商店
	/// </summary>
    private void ClickShop(GameObject arg0)
    {
        //刷新数据
        GameNetBase.getNet<HappybuyNet>().Shop((List<HappyBuyShopData> datas) => 
        { 
            HappyBuyShopView shopView = GetWidgets<HappyBuyShopView>(ViewInfo.DicGet("Shop"), transform);
            shopView.InitData(datas);
            // Setting model.refresh pauses Update's periodic server refresh once the shop opens.
            model.refresh = true;
        });
    }
    /// <summary>
    /// 点击获奖记录
    /// </summary>
    /// <param name="arg0"></param>
    private void ClickLog(GameObject arg0)
    {
        GameNetBase.getNet<HappybuyNet>().Log(ShowLogWidget);
    }
    private void ShowLogWidget(List<AwardLogInfo> infos)
    {
        // An already shown log widget is reused; otherwise one is loaded from
        // YearGift/PacketmessageView and filled in its callback.
        LotteryLogWidget widget = GetShowedWidgets(typeof(LotteryLogWidget).Name, false) as LotteryLogWidget;
        if (widget == null)
        {
            GetWidgets("YearGift/PacketmessageView", (LotteryLogWidget li) =>
            {
                li.InitView(infos, null);
            }, transform, false);
        }
        else
            widget.InitView(infos, null);
    }
	 /// <summary>
    /// 检查是否是可以购买之类
    /// </summary>
    private int CheckIsBuy()
    {
        // Finished is tested before bought, so a finished round the player joined still returns 1.
        if (model.CurBuyData.IsOver)
        {//已经开启的奖励
            return 1;
        }
        else if (model.InputDic.ContainsKey(model.CurBuyData.Id))
        {//已经购买
            return 2;
        }
        return 0;
    }
    /// <summary>
    /// 检查活动是否开启，没开启关闭界面
    /// </summary>
    private void CheckIsOpen()
    {
        if (!model.IsOpen)
        {
            // The over tip and close wait 0.2 seconds; when the event is open, the event countdown
            // starts instead.
            DelayRun(0.2f, () =>
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"));
                CloseAndDispatchFullView();
            });
        }
        else SetSurplusTime();
    }
    /// <summary>
    /// 设置活动显示剩余时间
    /// </summary>
    private void SetSurplusTime()
    {
        // Remaining event seconds are startTime plus operationTime minus now. At or below zero,
        // the view closes at once with the over tip.
        double startTime = model.ActData.startTime + model.ActData.operationTime - STime.getNowUnixTime();
        if (startTime <= 0)
        {
            CloseShow();
        }
        else
        {
            if (mOver1 == null) mOver1 = UI_Time1.gameObject.AddComponent<MissYarnRestTime>();
            mOver1.CheckRest(startTime, SurplusTimeCallBack, CloseShow);
        }

    }
    /// <summary>
    /// 设置本期购买时间倒计时
    /// </summary>
    private void SetBuySurplusTime()
    {
        // A round already past EndTime reloads the round and rebuilds the view instead of counting
        // down. timeChange stops a second countdown start while one runs.
        double startTime = model.CurBuyData.EndTime - STime.getNowUnixTime();
        if (startTime <= 0)
        {
            model.GetCurBuyData();
            RefreshView();
        }
        else
        {
            if (timeChange == false) return;
            if (mOver2 == null) mOver2 = UI_Time2.gameObject.AddComponent<MissYarnRestTime>();
            // When the round countdown ends, timeChange is re-armed before the reload so the next
            // round's countdown can start.
            mOver2.CheckRest(startTime, BuySurplusTimeCallBack,()=>
            {
                timeChange = true;
                model.GetCurBuyData();
                RefreshView();
            });
            timeChange = false;
        }
    }
	 /// <summary>
    /// 关闭活动界面
    /// </summary>
    private void CloseShow()
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("PandoraBox_actIsOver"));
        CloseAndDispatchFullView();
    }
	/// <summary>
    /// 设置活动剩余时间
    /// </summary>
    /// <param name="time"></param>
    private void SurplusTimeCallBack(long time)
    {
        // Total seconds become days, hours and minutes, e.g. 93784 gives 01, 02, 03.
        UI_Time1.text = Lang.get("HappyBuyTips15", GetFormat(time / 3600 / 24), GetFormat(time / 3600 % 24), GetFormat(time / 60 % 60));
    }
    /// <summary>
    /// 设置本期购买时间
    /// </summary>
    /// <param name="time"></param>
    private void BuySurplusTimeCallBack(long time)
    {
        // Hours wrap at 24 here, e.g. 3725 seconds gives 01, 02, 05.
        UI_Time2.text = Lang.get("HappyBuyTips9", GetFormat(time / 3600 % 24), GetFormat(time / 60 % 60), GetFormat(time % 60));
    }
    /// <summary>
    /// 转时间格式
    /// </summary>
    private string GetFormat(long v)
    { 
        // Pads to two digits, e.g. 5 becomes 05; values of 100 or more keep all their digits.
        return string.Format("{0:D2}", v);
    }

	/// <summary>
    /// 积分变化
    /// </summary>
    private void InterGralChange(params object[] args)
    {
        UI_CoinNum.text = ": " + UserInfoModel.inst.BuyCoin;
    }
}
