/*
 * Talks to the server for the happy-buy activity and writes the results into HappyBuyModel.inst
 * and the user's BuyCoin balance. ReadInfo parses the activity payload into gifts and input
 * counts, recomputes the current gift, and dispatches HappyBuyGetInfo. Buy, Refresh, Log, Shop and
 * ShopBuy each send one request and handle the reply in a callback. Known error strings either
 * show a tip or are dropped, and in every case the caller's callback is skipped. A pushed
 * send_active_happy_buy message updates the coin balance at any time. ReadInfo has to run first,
 * because every request reads ActData.id and Buy and Refresh also use CurBuyData.
 */
using System.Collections.Generic;

public class HappybuyNet : GameNetBase
{
    /// <summary>
    /// The model is taken once at construction, so this object keeps working on that instance.
    /// </summary>
    private HappyBuyModel model = HappyBuyModel.inst;

    public HappybuyNet()
    {
        GlobalNet.addEvent("send_active_happy_buy", UpdateIntegral, false);
    }

    public void ReadInfo(ErlArray activityArr, ActivityData actData)
    {
        if (activityArr == null || actData == null)
            return;
        model.ActData = actData;
        // Payload layout: element 1 of the activity array holds the info, in which element 0 is
        // the gift list, 1 the coin balance and 2 the input pairs.
        ErlArray info = (ErlArray)activityArr.Value[1];
        model.BuyData = new List<HappyBuyData>();
        ErlArray giftArr = (ErlArray)info.Value[0];
        for (int i = 0; i < giftArr.Value.Length; ++i)
        {
            // Gift tuple positions: 0 id, 1 award list, 2 cost, 3 part, 4 and 5 start and end
            // offsets, 6 name, 7 box.
            ErlArray gift = (ErlArray)giftArr.Value[i];
            ErlArray awardArr = (ErlArray)gift.Value[1];
            var awardList = new List<AwardData>();
            for (int j = 0; j < awardArr.Value.Length; j++)
            {
                var award = new AwardData((ErlArray)awardArr.Value[j]);
                awardList.Add(award);
            }
            var buyData = new HappyBuyData()
            {
                Id = gift.Value[0].getValueString(),
                Award = awardList,
                Cost = gift.Value[2].getValueString().ToInt(),
                Part = gift.Value[3].getValueString().ToInt(),
                StartTime = gift.Value[4].getValueString().ToLong() + actData.startTime,
                EndTime = gift.Value[5].getValueString().ToLong() + actData.startTime,
                Name = gift.Value[6].getValueString(),
                Box = gift.Value[7].getValueString(),
                Sum = gift.Value[2].getValueString().ToInt() *  gift.Value[3].getValueString().ToInt()
            };
            model.BuyData.Add(buyData);
        }
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.BuyCoin, info.Value[1].getValueString().ToLong());

        model.InputDic = new Dictionary<string, int>();
        ErlArray inputArr = (ErlArray)info.Value[2];
        for (int i = 0; i < inputArr.Value.Length; ++i)
        {
            var input = (ErlArray)inputArr.Value[i];
            // Dictionary.Add throws ArgumentException if the payload repeats a key.
            model.InputDic.Add(input.Value[0].getValueString(), input.Value[1].getValueString().ToInt());
        }

        // The current gift is worked out before the event, so listeners already see it.
        model.GetCurBuyData();
        GlobalEvent.dispatch(eEventName.HappyBuyGetInfo);
    }

    public void Buy(int num, string id, CallBack call)
    {

        // refresh stays true until a successful reply; every early return below leaves it set.
        model.refresh = true;

        var kvmsg = new ErlKVMessage("/sgame/active_port/active_happy_buy_gift_buy");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        kvmsg.addValue("gift_id", new ErlInt(id.ToInt()));
        kvmsg.addValue("rmb", new ErlInt(num));
        Access(kvmsg, (msg) =>
        {
            // Replies with any other Cmd are ignored, and the callback is not called.
            if (msg.Cmd == "r_ok")
            {
                ErlType value = msg.getValue("msg");
                if (value.getValueString() == "no_active")
                    return;
                if(value.getValueString() == "active_happy_buy_gift_type_error")
                    return;
                if (value.getValueString() == "active_happy_buy_gift_progress_error")
                    return;

                if (value.getValueString() == "active_happy_buy_gift_already_buy")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips17")); 
                    return;
                }
                if (value.getValueString() == "active_happy_buy_gift_time_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips1")); 
                    return;
                }

                if (value.getValueString() == "active_happy_buy_rmb_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                    return;
                }
                if (value.getValueString() == "max_num")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HappyBuyTips11"));
                    return;
                }
                // On success the message holds the new purchase count; IsOver can only change from
                // false to true here.
                model.CurBuyData.Num = value.getValueString().ToInt();
                if (!model.CurBuyData.IsOver) model.CurBuyData.IsOver = model.CurBuyData.Num >= model.CurBuyData.Sum;
                model.refresh = false;
                if (call != null)
                    call();
            }
        });
    }

    public void Refresh(CallBack call)
    {
        var kvmsg = new ErlKVMessage("/sgame/active_port/active_happy_buy_get_info");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        // Only the current gift's progress is requested.
        kvmsg.addValue("gift_id", new ErlInt(model.CurBuyData.Id.ToInt()));
        Access(kvmsg, (msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType value = msg.getValue("msg");
                if (value.getValueString() == "no_active")
                    return;
                if (value.getValueString() == "active_happy_buy_info_center_error")
                    return;

                var info = (ErlArray)value;

                var giftInfo = (ErlArray)info.Value[0];

                UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.BuyCoin, info.Value[1].getValueString().ToLong());

                // An empty gift tuple leaves Num as it was, but IsOver is still checked against
                // Sum.
                if (giftInfo.Value.Length != 0)
                    model.CurBuyData.Num = giftInfo.Value[1].getValueString().ToInt();
                if (!model.CurBuyData.IsOver) model.CurBuyData.IsOver = model.CurBuyData.Num >= model.CurBuyData.Sum;

                if (call != null)
                    call();
            }
        });
    }

    public void Log(CallBack<List<AwardLogInfo>> call)
    {
        var kvmsg = new ErlKVMessage("/sgame/active_port/active_happy_buy_get_log");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));

        Access(kvmsg, (msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType value = msg.getValue("msg");
                // A reply that is neither type_error nor an array is ignored without calling back.
                if (value.getValueString() == "type_error")
                    return;
                if (value is ErlArray)
                {
                    var info = new List<AwardLogInfo>();
                    var arr = (ErlArray)value;
                    for (int i = 0; i < arr.Value.Length; ++i)
                    {
                        var item = (ErlArray)arr.Value[i];
                        var log = new AwardLogInfo();
                        // index walks the tuple fields in order: time, name, eggs, arg1; type is
                        // always 6 for these entries.
                        int index = 0;
                        log.time = Utils.UnixTimeToDateTime(item.Value[index++].getValueString().ToLong());
                        log.name = item.Value[index++].getValueString();
                        log.type = 6;
                        log.eggs = item.Value[index++].getValueString();
                        log.arg1 = item.Value[index++].getValueString();
                        info.Add(log);
                    }
                    if (call != null)
                        call(info);
                }
            }
        });
    }

    public void Shop(CallBack<List<HappyBuyShopData>> call)
    {
        // A new list is made for each call and filled when the reply arrives.
        List<HappyBuyShopData> shopData = new List<HappyBuyShopData>();

        var kvmsg = new ErlKVMessage("/sgame/active_port/active_happy_buy_get_shop");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));

        Access(kvmsg, (msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType value = msg.getValue("msg");

                if (value.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }

                // Any reply other than no_active is treated as an array of shop tuples.
                var arr = (ErlArray)value;
                for (int i = 0; i < arr.Value.Length; ++i)
                {
                    var item = (ErlArray)arr.Value[i];
                    var data = new HappyBuyShopData();
                     // Shop tuple positions: 0 id, 1 goods, 2 cost, 3 bought count, 4 limit.
                     data.id = item.Value[0].getValueString();
                     data.goods = new AwardData((ErlArray)item.Value[1]);
                     data.cost = new AwardData((ErlArray)item.Value[2]);
                     data.buyNum = item.Value[3].getValueString().ToInt();
                     data.maxNum = item.Value[4].getValueString().ToInt();
                     shopData.Add(data);
                }
                if (call != null)
                    call(shopData);
            }
        });
    }

    public void ShopBuy(int id, int num, CallBack call)
    {

        var kvmsg = new ErlKVMessage("/sgame/active_port/active_happy_buy_shop_buy");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("num", new ErlInt(num));
        Access(kvmsg, (msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType value = msg.getValue("msg");
                if (value.getValueString() == "active_happy_buy_max_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_buyTimeIsMax"));
                    return;
                }
                if (value.getValueString() == "active_happy_buy_consume_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"));
                    return;
                }
                if (value.getValueString() == "active_happy_buy_not_goods")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips30"));
                    return;
                }

                // no_active returns without a tip.
                if (value.getValueString() == "no_active")
                    return;

                if (call != null)
                    call();
            }
        });
    }

    /// <summary>
    /// Handler for the pushed message: its msg value is the new BuyCoin balance, and
    /// HappyBuyIntegralChange tells listeners about it.
    /// </summary>
    private void UpdateIntegral(ErlKVMessage msg, Connect con)
    {
        var ret = msg.getValue("msg");
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.BuyCoin, ret.getValueString().ToLong());
        GlobalEvent.dispatch(eEventName.HappyBuyIntegralChange);
    }
}
