/*
 * Confirmation popup for buying one day's offer in the seven-day activity. The caller sets data,
 * and OnShow fills the title, cost and reward icons from it. The open button checks the player's
 * RMB against the first consume entry and either offers recharge or sends the exchange request. On
 * success it deducts the cost locally, updates the model entry, shows the award popup under the
 * parent and refreshes the parent ExchangeSevenView's today button.
 */
using System;
using UnityEngine;

public class OpenBoxView: BaseViewWidgets
{
    private FUIButton cancel;
    private FUIButton open;
    private UIScrollView scroll;
    private UITable table;
    private UILabel cost;
    private UILabel mTitle;
    private Transform mAwardItem;
    /// <summary>
    /// Set by ExchangeSevenView. When it is null, OnShow leaves the labels unchanged and the open
    /// button does nothing.
    /// </summary>
    public ActivitySevenDayData data;
    private ActivitySevenDayEveryDayRewardConfig mActivitySevenDayEveryDayRewardConfig;

    protected override void Awake()
    {
        base.Awake();
        mTitle = Utils.FindObj<UILabel>(this.transform, "title");
        cancel = Utils.FindObj<FUIButton>(this.transform, "cancel");
        open = Utils.FindObj<FUIButton>(this.transform, "open");
        scroll = Utils.FindObj<UIScrollView>(this.transform, "Scroll");
        table = Utils.FindObj<UITable>(this.transform, "Scroll/Table");
        cost = Utils.FindObj<UILabel>(this.transform, "cost/val");
        mAwardItem = ViewInfo.TransfDic["item"];
    }

    protected override void Start()
    {
        base.Start();
        cancel.OnClickCallback = (obj) => Close();
        open.OnClickCallback = (obj) =>
        {
            if (data != null)
            {
                // The price is element [2] of the first consume entry; it is parsed once per click
                // and reused in the success callback for the local deduction.
                int costRmb = Utils.StrToInt(data.baseData.consume[0][2]);
                if (UserInfoModel.inst.RMB < costRmb)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow,
                                             new MessageBoxInfo
                                             {
                                                 btns = Lang.get("cancelOrSure") ,
                                                 content = Lang.get("activityNoRmb") ,
                                                 callback = (type, args) =>
                                                 {
                                                     // Only button type 1 acts on the dialog. If the
                                                     // recharge function is not open yet, a small tip is
                                                     // shown instead of the recharge screen.
                                                     if (type == 1)
                                                     {
                                                         if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                                         {
                                                             GlobalEvent.dispatch(eEventName.SmallTipsShow,
                                                                 Lang.get("openCharge"), Vector3.zero);
                                                         }
                                                         else
                                                             ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                                     }
                                                 }
                                             });
                }
                else
                {
                    GameNetBase.getNet<ActivitySevenDayNet>()
                               .OnExchangeSevenDay(data.id.ToInt(),
                                                   () =>
                                                   {
                                                       // Reduces the local balance by the same cost that
                                                       // was checked when the button was clicked.
                                                       UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb,costRmb );
                                                       Close();
                                                       // The parent is looked up because ExchangeSevenView
                                                       // creates this popup under its own transform; the
                                                       // null check covers any other parent.
                                                       ExchangeSevenView view =
                                                           this.transform.parent.GetComponent<ExchangeSevenView>();
                                                       // The model entry is updated before SetToDayShow
                                                       // reads it again below.
                                                       ActivitySevenDayModel.inst.RefreshData(data.id,1,2);
                                                       CommonGetAwardView getView = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GetAwardView"], this.transform.parent);
                                                       getView.ShowAwards(ActivitySevenDayModel.inst.Awards);
                                                       if (view) view.SetToDayShow();
                                                   });
                }
            }
        };
    }

    protected override void OnShow()
    {
        base.OnShow();
        if (data != null)
        {
            // The cost label shows the raw string, the same element the open button parses.
            cost.text = data.baseData.consume[0][2];
            InitAward(data.baseData.awards);
            // The title comes from the every-day reward config keyed by the entry's day.
            mActivitySevenDayEveryDayRewardConfig = GameConfig.get<ActivitySevenDayEveryDayRewardConfig>(data.baseData.day.ToString());
            mTitle.text = mActivitySevenDayEveryDayRewardConfig.name;
        }
    }

    private void InitAward(string[][] award)
    {
        for (int i = 0; i < award.Length; i++)
        {
            Def.GoodsResType type = (Def.GoodsResType) Enum.Parse(typeof(Def.GoodsResType), award[i][0]);       
            CommonItem cImage = GetWidgets<CommonItem>(mAwardItem, table.transform);
            // Icons load asynchronously, so each load callback requests another table layout, and
            // one more request follows the loop once all children are added.
            ItemUtils.LoadAwardItem(cImage, award[i], new GeneralCommonInfo{C_IsClick = true, C_ShowTips = true,}, (go,info) => table.repositionNow = true);
        }              
        table.repositionNow = true;
    }
}
