/*
 * Drives the recharge screen by binding ReChargeView and ReChargeModel and subscribing to platform
 * SDK results. On game data init it fetches the VIP gifts already bought, subscribes to the
 * diamond-shortage prompt and registers the cash_buy_goods_ok server handler. That handler grants
 * package awards locally and rebroadcasts BuyPakageSuccess, which closes the gift detail panel.
 * Showing the screen is gated by the Recharge function-open check, and CallReCharge is listened to
 * only between show and close. DispatchRecharge wraps its arguments in a SyncUiEvent, which
 * onPreShow unwraps before passing them on.
 */
using System;
using UnityEngine;

public class ReChargeController : BaseController
{
    public ReChargeController()
        : base(typeof(ReChargeView), eEventName.ReChargeShow, eEventName.ReChargeClose)
    {
        SetModel<ReChargeModel>();
        /// 监听进入游戏
        GlobalEvent.add(eEventName.InitData, OnInitData, true);
        // Q-point events are subscribed only on the Qzone platform, while the L events below are
        // subscribed on every platform.
        if (Main.inst.Plantform == ePlantform.Qzone)
        {
            GlobalEvent.add(eSDKEvent.BuyTencentQSuccess, OnBuyTencentQSuccess);
            GlobalEvent.add(eSDKEvent.GetTencentQSuccess, OnGetTencentQSuccess);
        }

        GlobalEvent.add(eSDKEvent.BuyLSuccess, OnBuyLSuccess);
        GlobalEvent.add(eSDKEvent.GetLSuccess, OnGetLSuccess);
    }

    void OnInitData(object[] args)
    {
        // Subscribed only after game data init rather than in the constructor; Dispose removes it.
        GlobalEvent.add(eEventName.DiamondUnEnough, OnDiamondUnEnough);

        getNet<VipNet>().GetVipGiftBuy((msg) =>
        {
            // Only an r_ok reply carries the list, but the main UI's VIP gift bag is refreshed in
            // either case when that view is shown.
            if (msg.Cmd.Equals("r_ok"))
            {
                ErlArray vips = (ErlArray)msg.getValue("msg");
                for (int i = 0; i < vips.Value.Length; i++)
                {
                    VipModel.Inst.AddBuyVipGift(vips.Value[i].getValueString());
                }
            }
            if (BaseView.isShow<MainUIView>())
                BaseView.getView<MainUIView>().ChangeVipGiftBag();
        });

        GlobalNet.addEvent("cash_buy_goods_ok", OnBuyPakageSuccess);

    }

    void OnBuyTencentQSuccess(params object[] args)
    {
        Log.l(Lang.get("ScriptLang_425"));
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_425"));
        SDKHandler.inst.SendMsg("selectMoney");
    }

    void OnGetTencentQSuccess(params object[] args)
    {
        Log.l("获取Q点成功");
        // Missing or empty arguments are ignored; otherwise args[0] is a numeric string that
        // StrToLong turns into the platform balance.
        if (args == null || (args != null && args.Length == 0))
            return;
        string count = (string)args[0];
        UserInfoModel.inst.SetPlatResource(ePlantform.Qzone, Utils.StrToLong(count));
    }

    void OnBuyLSuccess(params object[] args)
    {
        Log.l(Lang.get("LRmb_leftBuySuccess"));
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("LRmb_leftBuySuccess"));
    }

    void OnGetLSuccess(params object[] args)
    {
        Log.l("获取Q点成功");
        if (args == null || (args != null && args.Length == 0))
            return;
        string count = (string)args[0];
        UserInfoModel.inst.SetPlatResource(ePlantform.Leyuan, Utils.StrToLong(count));
    }
    void OnDiamondUnEnough(object[] args)
    {
        // args[0] is the event that closes the view that raised the shortage; it is dispatched
        // just before the recharge screen opens.
        eEventName closeEvent = (eEventName)args[0];

        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
            {
                btns = Lang.get("cancelOrRecharge"),
                content = Lang.get("Lottery_GoldTip"),
                callback = (type, arg) =>
                {
                    // Only button type 1 leads on to recharge; any other choice just dismisses the
                    // box.
                    if (type == 1)
                    {
                        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                        }
                        else
                        {
                            GlobalEvent.dispatch(closeEvent);
                            DispatchRecharge(eEventName.ReChargeShow);
                        }
                    }
                }
            });
    }

    void OnBuyPakageSuccess(ErlKVMessage erlKVMsg, Connect connect)
    {
        ErlType v = erlKVMsg.getValue("msg");
        string msg = v.getValueString();
        // Awards are added only when the id matches a known package, but BuyPakageSuccess is
        // dispatched for every reply.
        GiftPakageGoods goods = ReChargeModel.Inst.GetGoodsWithID(msg);
        if (goods != null)
            ItemUtils.AddAwards(goods.awardDatas);
        GlobalEvent.dispatch(eEventName.BuyPakageSuccess, msg);
    }

    protected override void onPreShow(params object[] args)
    {
        // When recharge is not open yet, base.onPreShow is never called, so the screen does not
        // open and only a tip appears.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GameNetBase.getNet<ReChargeNet>().GetRechargeLimit();
            object[] temp = null;
            // A SyncUiEvent from DispatchRecharge is unwrapped so the base class gets the original
            // arguments; plain calls pass args through unchanged.
            SyncUiEvent e = SyncUiEvent.Get(args);
            if (e != null)
            {
                temp = e.Args;
                var task = e.Combiner;
                task.AddCompletionCall(delegate()
                {
                });
            }
            else
            {
                temp = args;
            }

            base.onPreShow(temp);
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
        }
    }


    protected override void onShow(params object[] args)
    {
        GlobalEvent.add(eEventName.CallReCharge, OnCallReCharge);
        
        base.onShow(args);
    }

    void OnCallReCharge(object[] args)
    {
        // args[0] is the order id and args[1] the charge point; int.Parse throws if args[1] is not
        // an integer string.
        string orderId = args[0].ToString();
        int chargePoint = int.Parse(args[1].ToString());
        getNet<ReChargeNet>().CallReCharge( orderId,chargePoint, delegate()
        {
            getNet<ReChargeNet>().GetReChargeCount();
            // Month card orders also refresh the activity with id 1004 using the card data the
            // server returns.
            if (GameConfig.contains<MonthCardConfig>(orderId))
            {
                GameNetBase.getNet<MonthCardNet>().GetCard((data) => 
                {
                    ActivityModel.inst.RefreshActDataById(1004.ToString(), data);
                });
            }
        });
    }


    protected override void onClose(params object[] args)
    {
        GlobalEvent.remove(eEventName.CallReCharge, OnCallReCharge);
        base.onClose(args);
    }

    public override void Dispose()
    {
        GlobalEvent.remove(eEventName.DiamondUnEnough, OnDiamondUnEnough);
        base.Dispose();
    }

    public static void DispatchRecharge(System.Enum type, params object[] args)
    {
        SyncUiEvent arg = new SyncUiEvent(args);

        GlobalEvent.inst.DispatchEvent(type, arg);

        // TryFinish is called once DispatchEvent has returned.
        arg.TryFinish();
    }
}
