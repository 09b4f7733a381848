/*
 * Sends the return-player activity's claim and purchase requests, and parses the activity snapshot
 * the caller passes in into RegressionModel.inst. Each request method records the request kind in
 * mType and the callback in getAwardCallBack before calling Access. Read hands an array reply to
 * that callback, or shows a localized tip built from the request kind and the reply string, and
 * then clears both callbacks. ReadRegressionData is the snapshot entry point: it fills the model's
 * global times and counters and calls InitModelData. It then passes sub-arrays to helper readers,
 * each updating one entry of RegressionModel.inst.RegressionDatas found by a fixed type key.
 */
using System;
using System.Collections.Generic;
using Lorbebex;

public class RegressionNet : GameNetBase
{
    /// <summary>
    /// Callback for the pending request. It receives the reply array only on success and is cleared
    /// after every reply.
    /// </summary>
    private CallBack<ErlArray> getAwardCallBack;
    private CallBack mCallback;
    /// <summary>
    /// Kind of the pending request; Read switches on it to pick the success path and the tip
    /// prefix.
    /// </summary>
    private MessgeType mType;

    /// <summary>
    /// 停服领取活动期间的背包和网站奖励
    /// </summary>
    /// <param name="call"></param>
    public void GetBackGift(CallBack<ErlArray> call)
    {
        mType = MessgeType.GetBackGift;
        getAwardCallBack = call;
        // Only the path is sent; success is an array reply passed to the callback.
        ErlKVMessage msg = new ErlKVMessage("/sgame/reback/box");
        Access(msg);
    }

    /// <summary>
    /// 七天登陆奖励
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="dayIndex"></param>
    /// <param name="call"></param>
    public void SevenDayGet(string type, string sid, string dayIndex, CallBack<ErlArray> call)
    {
        mType = MessgeType.ActivityGet;
        getAwardCallBack = call;
        // Shares the path and the ActivityGet kind with RegressionActGetNoNumber, so both replies
        // reach the same Read branch. sid and dayIndex are converted to integers before sending.
        ErlKVMessage msg = new ErlKVMessage("/sgame/reback/active");
        msg.addValue("type", new ErlString(type));
        msg.addValue("item_id", new ErlInt(StringKit.toInt(sid)));
        msg.addValue("day", new ErlInt(StringKit.toInt(dayIndex)));
        Access(msg);
    }

    /// <summary>
    /// 累计消费 领取奖励
    /// </summary>
    /// <param name="type"></param>
    /// <param name="sid"></param>
    /// <param name="chooseAward"></param>
    /// <param name="call"></param>
	public void RegressionActGetNoNumber(string type, string sid, string chooseAward, CallBack<ErlArray> call)
    {
        mType = MessgeType.ActivityGet;
        getAwardCallBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/reback/active");
        msg.addValue("type", new ErlString(type));
        msg.addValue("item_id", new ErlInt(StringKit.toInt(sid)));
        // choose_award is sent only when a choice is given; null or empty leaves the key out of
        // the message.
        if (!string.IsNullOrEmpty(chooseAward))
            msg.addValue("choose_award", new ErlString(chooseAward));
        Access(msg);
    }

	public void Buy(string sid, int number, CallBack<ErlArray> call)
    {
        mType = MessgeType.Buy;
        getAwardCallBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/reback/buy");
        msg.addValue("sid", new ErlInt(StringKit.toInt(sid)));
        msg.addValue("number ", new ErlInt(number));
        Access(msg);
    }

    /// <summary>
    /// 0登登陆奖励
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="call"></param>
	public void LoginAwardGet(string sid, CallBack<ErlArray> call, string awardIndex = "")
    {
        mType = MessgeType.LoginAwardGet;
        getAwardCallBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/reback/checkin");
        msg.addValue("sid", new ErlInt(StringKit.toInt(sid)));
        // award_index defaults to empty, and an empty value is omitted from the request.
        if (!string.IsNullOrEmpty(awardIndex))
        {
            msg.addValue("award_index", new ErlString(awardIndex));
        }
        Access(msg);
    }

    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);
        // Every branch reads this same value: an ErlArray means success, and anything else is
        // treated as an error code.
        var msg = _msg.getValue("msg");
        switch (mType)
        {
            case MessgeType.Buy:
                if (msg is ErlArray)
                {
                    if (getAwardCallBack != null)
                        getAwardCallBack(msg as ErlArray);
                }
                else
                {
                    // The reply string is appended to a per-request prefix to form the Lang key;
                    // for Buy, a reply s looks up "RegressionBuy_" + s.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RegressionBuy_" + msg.getValueString()));
                }
                break;
            case MessgeType.LoginAwardGet:
                if (msg is ErlArray)
                {
                    if (getAwardCallBack != null)
                    {
                        getAwardCallBack(msg as ErlArray);
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RegressionLoginGet_" + msg.getValueString()));
                }
                break;
            case MessgeType.GetBackGift:
                if (msg is ErlArray)
                {
                    if (getAwardCallBack != null)
                    {
                        getAwardCallBack(msg as ErlArray);
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RegressionBackGiftGet_" + msg.getValueString()));
                }
                break;
            case MessgeType.ActivityGet:
                if (msg is ErlArray)
                {
                    if (getAwardCallBack != null)
                    {
                        getAwardCallBack(msg as ErlArray);
                    }
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RegressionActivityGet_" + msg.getValueString()));
                }
                break;
        }
        // Both callbacks are cleared after any reply, including one for an unmatched mType. A
        // callback therefore fires at most once, and a later reply finds nothing to call.
        mCallback = null;
        getAwardCallBack = null;
    }

    public void ReadRegressionData(ErlArray erlArray)
    {
        // An empty snapshot returns before ActOpenOrNot is set, leaving the model as it was.
        if (erlArray.Value.Length == 0)
            return;

        //1活动开启时间	
        RegressionModel.inst.StartTime = StringKit.toLong(erlArray.Value[0].getValueString());
        // The activity is marked open as soon as a non-empty snapshot arrives; element 0 is its
        // start time.
        RegressionModel.inst.ActOpenOrNot = true;
        //2被删除时玩家的等级
        RegressionModel.inst.OffineLevel = StringKit.toInt(erlArray.Value[1].getValueString());
        //3被删除时玩家的离线时间
        RegressionModel.inst.OfflineTime = StringKit.toLong(erlArray.Value[2].getValueString());

        //4物品领取状态
        RegressionModel.inst.GetBackGift = erlArray.Value[3].getValueString().Equals("1");

        //5活动总时长
        var conversionTime = STime.ConvertLongDateTime(RegressionModel.inst.StartTime);
        //一天开始算，5点
        long todayStartDuring = (conversionTime.Hour < 5) ? ((19 + conversionTime.Hour) * 3600 + conversionTime.Minute * 60 + conversionTime.Second) :
          ((conversionTime.Hour - 5) * 3600 + conversionTime.Minute * 60 + conversionTime.Second);

        // todayStartDuring is the number of seconds since the most recent 05:00 before the start;
        // hours before 05:00 count from 05:00 of the previous day. Subtracting it from days ×
        // 86400 makes the activity end on a 05:00 boundary. A 14:00 start gives 32400, so 7 days
        // yield 604800 − 32400 = 572400 s. A 03:30 start gives (19 + 3) × 3600 + 1800 = 81000.
        RegressionModel.inst.RunningTime = StringKit.toLong(erlArray.Value[4].getValueString()) * 24 * 3600 - todayStartDuring;
        //6登陆天数
        RegressionModel.inst.LoginDays = StringKit.toInt(erlArray.Value[5].getValueString());

        // Runs after RunningTime and LoginDays are set and before the readers below, which fetch
        // their entries from RegressionDatas and copy RunningTime into them.
        RegressionModel.inst.InitModelData();

        //7归来更好礼
        ErlArray loginAwardArray = erlArray.Value[6] as ErlArray;
        ReedLoginAwardInfo(loginAwardArray);
        ErlArray chargeArray = erlArray.Value[7] as ErlArray;
        // Element 7 holds the charge records and element 8 the activity list; the daily and
        // cumulative recharge readers share the charge records.
        ReadRegressionActInfo(erlArray.Value[8] as ErlArray, chargeArray);
        //9特惠归来
        ErlArray preferentialArray = erlArray.Value[9] as ErlArray;
        ReedPreferentialInfo(preferentialArray);
        //10 特权归来
        ErlArray privilegeArray = erlArray.Value[10] as ErlArray;
        ReedPrivilegeInfo(privilegeArray);
        // Called last, once every entry has been filled.
        RegressionModel.inst.RefreshRegressionDataGet(false);
    }

    private void ReedPrivilegeInfo(ErlArray erlArray)
    {
        // Missing or empty privilege data leaves the Privilege entry untouched.
        if (erlArray == null || erlArray.Value.Length == 0)
            return;

        var prilegeList = erlArray.Value[0] as ErlArray;

        //suc_技能信息格式如右：	[[ShakaEnabled,AthenaEnabled], 有效天数]	
        string typeStr = "Privilege";
        RegressionData data = null;
        RegressionModel.inst.RegressionDatas.TryGetValue(typeStr, out data);
        if (data != null)
        {
            data.StartTime = RegressionModel.inst.StartTime;
            data.OpenOrNot = true;
            // Element 1 is a number of days, turned into seconds without the 05:00 alignment the
            // other entries use.
            data.DurationTime = StringKit.toLong(erlArray.Value[1].getValueString()) * 3600 * 24;
            var obj = data.Obj as RegressionPrivilegeInfo;
            for (int i = 0; i < prilegeList.Value.Length; i++)
            {
                // Only the two known names set a flag; unknown names are ignored, and no flag is
                // cleared here.
                switch (prilegeList.Value[i].getValueString())
                {
                    case "shaka_insight":
                        obj.ShakaEnabel = true;
                        break;
                    case "guard_sweep":
                        obj.AthenaEnabel = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Elements are plain sids. Only items of Type "1" are reset to state 0, and the group layout
    /// is rebuilt afterwards.
    /// </summary>
    private void ReedLoginAwardInfo(ErlArray erlArray)
    {
        string type = "day_gift";
        RegressionData data = null;
        RegressionModel.inst.RegressionDatas.TryGetValue(type, out data);
        if (data != null)
        {
            data.OpenOrNot = true;
            data.StartTime = RegressionModel.inst.StartTime;
            // Uses RunningTime, so ReadRegressionData must compute it before calling this reader.
            data.DurationTime = RegressionModel.inst.RunningTime;
            RegressionInfo info = data.Obj as RegressionInfo;
            RegressionItemData itemData = null;

            for (int index = 0; index < erlArray.Value.Length; index++)
            {
                string sid = erlArray.Value[index].getValueString();
                info.regressionDatas.TryGetValue(sid, out itemData);
                if (itemData.Type == "1")
                {
                    itemData.State = 0;
                }
            }
            //按组放置
            info.GroupDatasByType(type);
        }
    }

    /// <summary>
    /// 特惠归来
    /// </summary>
    /// <param name="erlArray"></param>
    private void ReedPreferentialInfo(ErlArray erlArray)
    {
        string type = "preferential";
        RegressionData data = null;
        RegressionModel.inst.RegressionDatas.TryGetValue(type, out data);
        if (data != null)
        {
            data.OpenOrNot = true;
            data.StartTime = RegressionModel.inst.StartTime;
            data.DurationTime = RegressionModel.inst.RunningTime;
            RegressionInfo info = data.Obj as RegressionInfo;
            RegressionItemData itemData = null;

            for (int index = 0; index < erlArray.Value.Length; index++)
            {
                // Each element is [sid, count]. Type "1" items get state 0, Type "2" items take
                // count as their bought times, and other types are unchanged.
                ErlArray arr = erlArray.Value[index] as ErlArray;
                string sid = arr.Value[0].getValueString();
                info.regressionDatas.TryGetValue(sid, out itemData);
                if (itemData.Type == "1")
                {
                    itemData.State = 0;
                }
                else if (itemData.Type == "2")
                {
                    itemData.BoughtTimes = StringKit.toInt(arr.Value[1].getValueString());
                }
            }
            //按组放置
            info.GroupDatasByType(type);
        }
    }

    /// <summary>
    /// 归来活动
    /// </summary>
    /// <param name="array"></param>
    /// <param name="chargeInfo"></param>
    private void ReadRegressionActInfo(ErlArray array, ErlArray chargeInfo)
    {
        // Each entry is [type, days, records]. Only the three known types are handled, and each is
        // skipped if its RegressionData is absent.
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray arr = array.Value[i] as ErlArray;
            string type = arr.Value[0].getValueString();
            ErlArray recordInfo = arr.Value[2] as ErlArray;
            switch (type)
            {
                case "active_day_cash":
                    RegressionData dayCash = null;
                    RegressionModel.inst.RegressionDatas.TryGetValue(type, out dayCash);
                    if (dayCash != null)
                    {
                        dayCash.OpenOrNot = true;
                        dayCash.StartTime = RegressionModel.inst.StartTime;
                        DateTime conversionTime = STime.ConvertLongDateTime(RegressionModel.inst.StartTime);
                        long todayStartDuring = 0;
                        // Same 05:00 alignment as RunningTime in ReadRegressionData, applied to
                        // this entry's own day count.
                        if (conversionTime.Hour < 5)
                            todayStartDuring = (19 + conversionTime.Hour) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        else
                            todayStartDuring = (conversionTime.Hour - 5) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        dayCash.DurationTime = StringKit.toInt(arr.Value[1].getValueString()) * 24 * 3600 - todayStartDuring;
                        ReadDayCashData(recordInfo, chargeInfo, dayCash);
                    }
                    break;
                case "active_total_cash":
                    RegressionData totalCash = null;
                    RegressionModel.inst.RegressionDatas.TryGetValue(type, out totalCash);
                    if (totalCash != null)
                    {
                        totalCash.OpenOrNot = true;
                        totalCash.StartTime = RegressionModel.inst.StartTime;
                        var conversionTime = STime.ConvertLongDateTime(RegressionModel.inst.StartTime);
                        long todayStartDuring = 0;
                        if (conversionTime.Hour >= 5)
                            todayStartDuring = (conversionTime.Hour - 5) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        else
                            todayStartDuring = (19 + conversionTime.Hour) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        totalCash.DurationTime = StringKit.toInt(arr.Value[1].getValueString()) * 24 * 3600 - todayStartDuring;
                        ReadTotalCashData(recordInfo, chargeInfo, totalCash);
                    }
                    break;

                case "active_seven_day_discount":
                    RegressionData DisSeven = null;
                    RegressionModel.inst.RegressionDatas.TryGetValue(type, out DisSeven);
                    if (DisSeven != null)
                    {
                        DisSeven.OpenOrNot = true;
                        DisSeven.StartTime = RegressionModel.inst.StartTime;
                        var conversionTime = STime.ConvertLongDateTime(RegressionModel.inst.StartTime);
                        long todayStartDuring = 0;
                        if (conversionTime.Hour >= 5)
                            todayStartDuring = (conversionTime.Hour - 5) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        else
                            todayStartDuring = (19 + conversionTime.Hour) * 3600 + conversionTime.Minute * 60 + conversionTime.Second;
                        DisSeven.DurationTime = StringKit.toInt(arr.Value[1].getValueString()) * 24 * 3600 - todayStartDuring;
                        ReadDiscountSeven(recordInfo, DisSeven);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Fills the daily-recharge entry from the shared list of [day, amount] pairs and from the
    /// claimed reward sids, then broadcasts it with RegressionRechargeUpdate.
    /// </summary>
    private void ReadDayCashData(ErlArray array, ErlArray chargeInfo, RegressionData data)
    {
        RegressionEveryData h = data.Obj as RegressionEveryData;

        //每日充值
        for (int i = 0; i < chargeInfo.Value.Length;)
        {
            ErlArray arr = chargeInfo.Value[i] as ErlArray;

            // The explicit ErlInt casts throw InvalidCastException if the values arrive as another
            // Erl type, unlike the string parsing used elsewhere.
            int day = ((ErlInt)arr.Value[0]).Value;
            int count = ((ErlInt)arr.Value[1]).Value;
            // i advances only when AddToBuyDataList accepts slot i + 1; otherwise the same pair is
            // offered again on the next pass. SaveMaxBuyDay receives the pair's day on every pass.
            if (h.AddToBuyDataList(i + 1, count))
                ++i;

            h.SaveMaxBuyDay(day);
        }
        //奖励领取sid据
        //regressRecord[21,20]
        for (int i = 0; i < array.Value.Length; i++)
        {
            h.AddRewardSidList(StringKit.toInt(array.Value[i].getValueString()));
        }
        GlobalEvent.dispatch(eEventName.RegressionRechargeUpdate, h);
    }

    /// <summary>
    /// Marks cumulative-recharge tiers. The records are claimed tier ids, and every tier gets the
    /// sum of all charge amounts as its current cash.
    /// </summary>
    private void ReadTotalCashData(ErlArray array, ErlArray chargeInfo, RegressionData data)
    {
        RegressionTotalCashData h = data.Obj as RegressionTotalCashData;
        int count = h.TotalCashDatas.Count;
        List<int> indexList = new List<int>();
        for (int i = 0; i < array.Value.Length; i++)
        {
            indexList.Add(StringKit.toInt(array.Value[i].getValueString()));
        }

        //累计
        int totalCount = 0;
        // Sums element 1 of each pair across all days; for example, [[1,100],[2,50]] gives 150 for
        // every tier.
        for (int i = 0; i < chargeInfo.Value.Length; i++)
        {
            ErlArray arr = chargeInfo.Value[i] as ErlArray;
            totalCount += StringKit.toInt(arr.Value[1].getValueString());
        }

        for (int i = 0; i < count; i++)
        {
            // isReward is only ever set to true here, never back to false.
            if (indexList.Contains(h.TotalCashDatas[i].Id))
            {
                h.TotalCashDatas[i].isReward = true;
            }
            h.TotalCashDatas[i].currentCash = totalCount;
        }


    }

    /// <summary>
    /// Entries are [[itemId, itemCount], purchased], matched against dis_Seven.list by a string key
    /// built from the two numbers.
    /// </summary>
    private void ReadDiscountSeven(ErlArray array, RegressionData data)
    {
        RegressionDisSevenDayData dis_Seven = data.Obj as RegressionDisSevenDayData;

        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray arr = array.Value[i] as ErlArray;

            ErlArray keyInfo = arr.Value[0] as ErlArray;

            int KeyItemId = Utils.StrToInt(keyInfo.Value[0].getValueString());

            int KeyItemCount = Utils.StrToInt(keyInfo.Value[1].getValueString());

            int PurchasedCount = Utils.StrToInt(arr.Value[1].getValueString());

            // The key joins the numbers with no separator, so item 1001 with count 5 becomes
            // "10015"; a key missing from list throws KeyNotFoundException. The stored count only
            // rises: local 2 and server 3 give 3, while local 4 and server 3 keep 4.
            string keyStr = string.Concat(KeyItemId, KeyItemCount);

            // 已经购买的数量
            if (dis_Seven.list[keyStr].purchasedCount <= PurchasedCount)
                dis_Seven.list[keyStr].purchasedCount = PurchasedCount;

        }

    }

}
