/*
 * Turns the year gift activity's nested Erlang arrays into model data and sends requests to the
 * server's red gift routes. ReadInfo fills the shared YearGiftModel singleton from the activity
 * snapshot, using the Parse helpers for each sub-array, then raises YearGiftGetInfo. Every request
 * tags its message with the model's actSid, so ReadInfo must run first. A string reply becomes a
 * tip through ParseError or a local map, while an array reply is parsed and handed to the
 * callback; send and claim successes also update the model's daily counters and may raise the
 * award red-dot event. The constructor subscribes to server pushes, which are forwarded as
 * YearGiftReceiveMsg events tagged with YGMsgType.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Declares no fields; everything parsed is either written to YearGiftModel.inst or returned to the
/// caller.
/// </summary>
class YearGiftNet : GameNetBase
{
    /// <summary>
    /// Reads the activity snapshot by fixed positions, and leaves the model untouched if either
    /// argument is null. activityArr[0] holds shared params, whose slot 8 carries the static
    /// config; activityArr[1] holds the live counters and gift lists.
    /// </summary>
    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        if (activityArr == null || data == null)
            return;

        YearGiftModel model = YearGiftModel.inst;
        model.actSid = data.id;
        model.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end time is the start plus operationTime seconds; for example, a start of 10:00 with
        // operationTime 86400 ends at 10:00 the next day.
        model.overTime = model.startTime.AddSeconds(data.operationTime);
        model.activityData = data;

        //params公共参数
        ErlArray paramsArr = (ErlArray)activityArr.Value[0];

        // Static config layout: [0] count-award tiers as a pair (send, get), [1] system gifts, [2]
        // army limits, [3] buddy limits, [4] rules text, [5] blessing hint.
        ErlArray staticConfigsArr = (ErlArray)paramsArr.Value[8];

        ErlArray giftConfigsArr = (ErlArray)staticConfigsArr.Value[0];

        ErlArray sendCountCfgArr = (ErlArray)giftConfigsArr.Value[0];
        ErlArray getCountCfgArr = (ErlArray)giftConfigsArr.Value[1];

        // The second argument tags each tier: 1 marks send-count tiers and 2 marks receive-count
        // tiers, and the tag is copied into every parsed entry.
        YearGiftModel.inst.mSendCfg = ParseCountAwardCfgData(sendCountCfgArr, 1);
        YearGiftModel.inst.mGetCfg = ParseCountAwardCfgData(getCountCfgArr, 2);

        //sysGiftConfig系统红包配置
        ErlArray sysGiftArr = (ErlArray)staticConfigsArr.Value[1];

        // System gifts arrive as a list of timed entries, parsed by ParseSystemGift.
        YearGiftModel.inst.systemGiftCfg = ParseSystemGift(sysGiftArr);

        //armyConfig军团红包配置
        ErlArray armyGiftConfigArr = (ErlArray)staticConfigsArr.Value[2];
        //buddyConfig好友红包配置
        ErlArray buddyGiftConfigArr = (ErlArray)staticConfigsArr.Value[3];

        // Army and buddy limits share one three-slot layout, so the same parser reads both.
        YearGiftModel.inst.armyLimitCfg = ParseGiftLimitCfg(armyGiftConfigArr);
        YearGiftModel.inst.buddyLimitCfg = ParseGiftLimitCfg(buddyGiftConfigArr);

        //explain玩法说明
        YearGiftModel.inst.explain = staticConfigsArr.Value[4].getValueString();
        //hint祝福语提示
        YearGiftModel.inst.hint = staticConfigsArr.Value[5].getValueString();

        //show 动态显示数据
        ErlArray showArr = (ErlArray)activityArr.Value[1];

        // curIndex walks the show array in a fixed order of eight entries; inserting, removing or
        // moving any read shifts every field after it.
        int curIndex = 0;
        //haveSendCount今日已赠送
        YearGiftModel.inst.haveSendCount = showArr.Value[curIndex++].getValueString().ToInt();
        //haveGetCount今日已领取
        YearGiftModel.inst.haveGetCount = showArr.Value[curIndex++].getValueString().ToInt();
        //haveGetArmyCount今日已领取军团红包
        YearGiftModel.inst.haveGetArmyCount = showArr.Value[curIndex++].getValueString().ToInt();
        //haveGetBuddyCount今日已领取好友红包
        YearGiftModel.inst.haveGetBuddyCount = showArr.Value[curIndex++].getValueString().ToInt();
        //ownSendCfgIds已兑换赠送奖励cfgid
        ErlArray ownSendCfgArr = (ErlArray)showArr.Value[curIndex++];
        //ownGetCfgIds已兑换领取奖励cfgid
        ErlArray ownGetCfgArr = (ErlArray)showArr.Value[curIndex++];

        //armyRedGifts军团红包
        ErlArray armyRedGiftArr = (ErlArray)showArr.Value[curIndex++];
        //buddyRedGifts好友红包
        ErlArray buddyRedGiftArr = (ErlArray)showArr.Value[curIndex++];

        // The sub-arrays are parsed only after all positions are read, so the reads above depend
        // on nothing but curIndex order.
        YearGiftModel.inst.ownSendCfgIds = ParseOwnCountCfg(ownSendCfgArr);
        YearGiftModel.inst.ownGetCfgIds = ParseOwnCountCfg(ownGetCfgArr);

        // Current army and buddy gifts share the RedGiftData layout.
        YearGiftModel.inst.armyRedGifts = ParseRedGiftDatas(armyRedGiftArr);
        YearGiftModel.inst.buddyRedGifts = ParseRedGiftDatas(buddyRedGiftArr);

        // Raised only after every model field is written, so listeners always see a complete
        // snapshot.
        GlobalEvent.dispatch(eEventName.YearGiftGetInfo);
    }

    /// <summary>
    /// Each entry is [cfgId, needCount, awards]; for example, [3, 10, [...]] with type 1 gives a
    /// send tier with cfgId 3 that needs a count of 10. An empty countCfg gives an empty list.
    /// </summary>
    public List<YGCountAwardCfgData> ParseCountAwardCfgData(ErlArray countCfg, int type)
    {
        List<YGCountAwardCfgData> dataList = new List<YGCountAwardCfgData>();

        for (int i = 0; i < countCfg.Value.Length; ++i)
        {
            ErlArray cfgArr = (ErlArray)countCfg.Value[i];
            YGCountAwardCfgData data = new YGCountAwardCfgData();

            data.cfgId = cfgArr.Value[0].getValueString().ToInt();
            data.needCount = cfgArr.Value[1].getValueString().ToInt();
            ErlArray awardArr = (ErlArray)cfgArr.Value[2];
            data.awards = ParseAwards(awardArr);
            data.type = type;
            dataList.Add(data);
        }
        return dataList;
    }

    /// <summary>
    /// Each element must be an ErlArray and is passed whole to the AwardData constructor; the
    /// server's order is kept, and an empty array gives an empty list.
    /// </summary>
    public List<AwardData> ParseAwards(ErlArray awards)
    {
        List<AwardData> awardDatas = new List<AwardData>();

        for (int i = 0; i < awards.Value.Length; ++i)
        {
            ErlArray perAward = (ErlArray)awards.Value[i];
            awardDatas.Add(new AwardData(perAward));
        }

        return awardDatas;
    }

    /// <summary>
    /// Each entry is [id, startTime, time]; both times are read from their text form as doubles.
    /// </summary>
    public List<YGSystemRedGiftCfgData> ParseSystemGift(ErlArray cfgArr)
    {
        List<YGSystemRedGiftCfgData> cfgDatas = new List<YGSystemRedGiftCfgData>();
        for (int i = 0; i < cfgArr.Value.Length; ++i)
        {
            ErlArray perData = (ErlArray)cfgArr.Value[i];
            YGSystemRedGiftCfgData data = new YGSystemRedGiftCfgData();
            data.id = perData.Value[0].getValueString().ToInt();
            data.startTime = perData.Value[1].getValueString().ToDouble();
            data.time = perData.Value[2].getValueString().ToDouble();
            cfgDatas.Add(data);
        }
        return cfgDatas;
    }

    /// <summary>
    /// Expects [countLimit, canGetCountLimit, props consumed per gift] at positions 0 to 2; the
    /// length is not checked.
    /// </summary>
    public YGRedGiftLimitCfg ParseGiftLimitCfg(ErlArray cfgArr)
    {
        YGRedGiftLimitCfg limitCfg = new YGRedGiftLimitCfg();
        limitCfg.countLimit = cfgArr.Value[0].getValueString().ToInt();
        limitCfg.canGetCountLimit = cfgArr.Value[1].getValueString().ToInt();
        ErlArray giftPropsArr = (ErlArray)cfgArr.Value[2];
        limitCfg.perGiftConsumeProps = ParseAwards(giftPropsArr);
        return limitCfg;
    }


    /// <summary>
    /// Keeps the server order, and each element goes through ParseRedGiftData.
    /// </summary>
    public List<RedGiftData> ParseRedGiftDatas(ErlArray giftArr)
    {
        List<RedGiftData> giftDatas = new List<RedGiftData>();

        for (int i = 0; i < giftArr.Value.Length; ++i)
        {
            ErlArray perGift = (ErlArray)giftArr.Value[i];
            giftDatas.Add(ParseRedGiftData(perGift));
        }
        return giftDatas;
    }

    /// <summary>
    /// Gift layout is [id, uid, nickName, count], and uid and nickName stay strings.
    /// OnReceiveMessage also uses this parser for pushed army and friend gifts.
    /// </summary>
    public RedGiftData ParseRedGiftData(ErlArray perGift)
    {
        RedGiftData data = new RedGiftData();
        data.id = perGift.Value[0].getValueString().ToInt();
        data.uid = perGift.Value[1].getValueString();
        data.nickName = perGift.Value[2].getValueString();
        data.count = perGift.Value[3].getValueString().ToInt();
        return data;
    }

    /// <summary>
    /// Reads a flat list of config ids that have already been redeemed, each taken through its
    /// string form.
    /// </summary>
    public List<int> ParseOwnCountCfg(ErlArray arr)
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < arr.Value.Length; ++i)
        {
            ids.Add(arr.Value[i].getValueString().ToInt());
        }
        return ids;
    }

    /// <summary>
    /// Each log entry is [type, nickName, count, time], with time read as an int.
    /// </summary>
    public List<YGLogInfo> ParseLog(ErlArray arr)
    {
        List<YGLogInfo> infos = new List<YGLogInfo>();
        for (int i = 0; i < arr.Value.Length; ++i)
        {
            ErlArray perArr = (ErlArray)arr.Value[i];
            YGLogInfo info = new YGLogInfo();
            info.type = perArr.Value[0].getValueString().ToInt();
            info.nickName = perArr.Value[1].getValueString();
            info.count = perArr.Value[2].getValueString().ToInt();
            info.time = perArr.Value[3].getValueString().ToInt();
            infos.Add(info);
        }
        return infos;
    }

    /// <summary>
    /// Besides returning the list, writes the player's own rank from arr[0] into the model. arr[1]
    /// holds the entries, each with seven fields in a fixed order; every field except titleId stays
    /// a string.
    /// </summary>
    public List<YGRankInfo> ParseRank(ErlArray arr)
    {
        YearGiftModel.inst.rank = arr.Value[0].getValueString().ToInt();

        ErlArray rankArr = (ErlArray)arr.Value[1];
        List<YGRankInfo> ranks = new List<YGRankInfo>();
        for (int i = 0; i < rankArr.Value.Length; ++i)
        {
            ErlArray perArr = (ErlArray)rankArr.Value[i];
            YGRankInfo info = new YGRankInfo();
            int curIndex = 0;
            info.uid = perArr.Value[curIndex++].getValueString();
            info.nickName = perArr.Value[curIndex++].getValueString();
            info.icon = perArr.Value[curIndex++].getValueString();
            info.lv = perArr.Value[curIndex++].getValueString();
            info.sendCount = perArr.Value[curIndex++].getValueString();
            info.vip = perArr.Value[curIndex++].getValueString();
            info.titleId = perArr.Value[curIndex++].getValueString().ToInt();
            ranks.Add(info);
        }

        return ranks;
    }

    /// <summary>
    /// Maps a claim failure code to a localized tip. The unknown-id code goes only to the error
    /// log, and any code not listed here is logged as it is.
    /// </summary>
    public void ParseError(string result)
    {
        if (result.Equals("active_year_gift_get_not_id"))
        {
            Log.error("配置没有这个红包id");
        }
        else if (result.Equals("active_year_gift_get_not_time"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift13"));
        }
        else if (result.Equals("active_year_gift_get_not_army"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift7"));
        }
        else if (result.Equals("active_year_gift_get_sysnot"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift14"));
        }
        else if (result.Equals("active_year_gift_get_not"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift15"));
        }
        else if (result.Equals("active_year_gift_get_id"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift16"));
        }
        else if (result.Equals("active_year_gift_get_daytimes"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift17"));
        }
        else if (result.Equals("active_year_gift_not_my"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift18"));
        }
        else
        {
            Log.error(result);
        }
    }

    #region 接口

    /// <summary>
    /// Claims count-award tier id of the given type. A string reply is a code that is shown as a
    /// tip or logged; an array reply is the award list passed to call. A reply whose Cmd is not
    /// r_ok is dropped without notice and call is not invoked.
    /// </summary>
    public void GetCountAward(int id, int type, CallBack<List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_award");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("type", new ErlInt(type));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType reply = ret.getValue("msg");
                if (reply is ErlString)
                {
                    string result = reply.getValueString();
                    if (result.Equals("active_year_gift_id_get"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift5"));
                    }
                    else if (result.Equals("active_year_gift_id_times"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift6"));
                    }
                    else
                    {
                        Log.error(result);
                    }
                }
                else if (reply is ErlArray)
                {
                    List<AwardData> datas = ParseAwards((ErlArray)reply);
                    if (call != null)
                        call(datas);

                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }


    /// <summary>
    /// Fetches the gift log. Only an array reply reaches call, after ParseLog; a string reply is
    /// logged.
    /// </summary>
    public void GetLog(CallBack<List<YGLogInfo>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_log");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                // msg carries either a failure string or the data array, the same pattern every
                // request in this class checks.
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    string result = type.getValueString();
                    Log.error(result);
                }
                else if (type is ErlArray)
                {
                    if (call != null)
                        call(ParseLog((ErlArray)type));
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }


    /// <summary>
    /// Fetches the ranking. ParseRank updates the model's own rank before call runs.
    /// </summary>
    public void GetRank(CallBack<List<YGRankInfo>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/get_rank");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    string result = type.getValueString();
                    Log.error(result);
                }
                else if (type is ErlArray)
                {
                    if (call != null)
                        call(ParseRank((ErlArray)type));
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Sends num army gifts (type 1); the blessing key is left out when blessing is null or empty.
    /// Only a string reply is expected here, and any other type is logged.
    /// </summary>
    public void SendArmyGift(int num, string blessing, CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_send_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("num", new ErlInt(num));
        kvmsg.addValue("type", new ErlInt(1));
        if (!string.IsNullOrEmpty(blessing))
            kvmsg.addValue("blessing", new ErlString(blessing));
        // The reply does not carry the count, so the success branch adds this request's own num to
        // the send total.
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    string result = type.getValueString();
                    if (result.Equals("active_year_gift_send_not_army"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift7"));
                    }
                    else if (result.Equals("active_year_gift_send_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift8"));
                    }
                    else if (result.Equals("active_year_gift_send_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift9"));
                    }
                    else if (result.Equals("ok"))
                    {
                        // The send total grows by num before the red-dot check, so
                        // CheckAwardCanGet sees the new count; call runs after both.
                        YearGiftModel.inst.haveSendCount += num;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        if (call != null)
                            call();
                    }
                    else
                    {
                        Log.error(result);
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                }

            }
        });
    }

    /// <summary>
    /// Uses the same route as SendArmyGift, with type 2 and the target uid. Besides string codes,
    /// it accepts an array reply ["not_max", max] that shows the cap; for example, max 5 is
    /// inserted into the YearGift11 text.
    /// </summary>
    public void SendBuddyGift(int num, string uid, string blessing, CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_send_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("num", new ErlInt(num));
        kvmsg.addValue("type", new ErlInt(2));
        kvmsg.addValue("uid", new ErlString(uid));
        if (!string.IsNullOrEmpty(blessing))
            kvmsg.addValue("blessing", new ErlString(blessing));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    string result = type.getValueString();
                    if (result.Equals("active_year_gift_send_not_friend"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift10"));
                    }
                    else if (result.Equals("active_year_gift_send_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift8"));
                    }
                    else if (result.Equals("active_year_gift_send_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift9"));
                    }
                    else if (result.Equals("ok"))
                    {
                        // As in the army send, the model total grows by this request's num,
                        // because the reply carries no count.
                        YearGiftModel.inst.haveSendCount += num;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        if (call != null)
                            call();
                    }
                    else
                    {
                        Log.error(result);
                    }
                }
                else if (type is ErlArray)
                {
                    // Any array whose first entry is not not_max is logged as an unexpected reply.
                    ErlArray arr = (ErlArray)type;
                    string result = arr.Value[0].getValueString();
                    if (result.Equals("not_max"))
                    {
                        int max = arr.Value[1].getValueString().ToInt();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift11", max.ToString()));
                    }
                    else
                    {
                        Log.error("接口返回类型错误");
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                }

            }
        });
    }

    /// <summary>
    /// Claims system gift id (type 0). replied runs first on every reply, whatever its Cmd, so a
    /// caller can react to the answer even when the claim fails. The reply array is [count,
    /// blessing, awards].
    /// </summary>
    public void GetSystemyGift(int id, CallBack<int, string, List<AwardData>> call, CallBack replied = null)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("type", new ErlInt(0));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (replied != null)
                replied();
            // A reply that is not r_ok falls through silently, after replied has already run.
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    ParseError(type.getValueString());
                }
                else if (type is ErlArray)
                {
                    // haveGetCount is raised and the red-dot check made only when call is
                    // non-null, so passing null leaves the model unchanged.
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)type;
                        //type 领取类型
                        //0 系统红包
                        //1 军团红包
                        //2 好友红包
                        //代表此次领取了多少个红包
                        int count = arr.Value[0].getValueString().ToInt();
                        // Adds the number claimed in this reply before the red-dot check; for
                        // example, count 2 raises haveGetCount from 3 to 5.
                        YearGiftModel.inst.haveGetCount += count;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        // The blessing text is passed on as read, with no "[]" replacement as in
                        // the army and buddy claims.
                        string blessing = arr.Value[1].getValueString();

                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(count, blessing, awards);
                    }

                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Claims army gift id (type 1). The reply layout is the same as in GetSystemyGift, but there
    /// is no replied callback.
    /// </summary>
    public void GetArmyGift(int id, CallBack<int, string, List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("type", new ErlInt(1));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    ParseError(type.getValueString());
                }
                else if (type is ErlArray)
                {
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)type;
                        int count = arr.Value[0].getValueString().ToInt();
                        string blessing = arr.Value[1].getValueString();
                        // A blessing that reads "[]" is passed to call as an empty string.
                        if (blessing == "[]")
                            blessing = "";
                        //type 领取类型
                        //0 系统红包
                        //1 军团红包
                        //2 好友红包
                        //代表此次领取了多少个红包
                        YearGiftModel.inst.haveGetCount += count;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(count, blessing, awards);
                    }

                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Claims buddy gift id (type 2). The count is added to the model before the blessing is read,
    /// the reverse of the army claim's order, with the same outcome.
    /// </summary>
    public void GetBuddyGift(int id, CallBack<int, string, List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("type", new ErlInt(2));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    ParseError(type.getValueString());
                }
                else if (type is ErlArray)
                {
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)type;
                        //type 领取类型
                        //0 系统红包
                        //1 军团红包
                        //2 好友红包
                        //代表此次领取了多少个红包
                        int count = arr.Value[0].getValueString().ToInt();
                        YearGiftModel.inst.haveGetCount += count;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        string blessing = arr.Value[1].getValueString();
                        // The same "[]" to empty-string replacement as in the army claim.
                        if (blessing == "[]")
                            blessing = "";
                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(count, blessing, awards);
                    }

                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    /// <summary>
    /// Claims all buddy gifts at once (type 3, no id). The reply keeps the three-slot layout, but
    /// slot 1 is never read, so call receives only the count and the awards.
    /// </summary>
    public void OneGetBuddyGift( CallBack<int, List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_year_fight_get_gift");
        kvmsg.addValue("active_sid", new ErlInt(YearGiftModel.inst.actSid));
        kvmsg.addValue("type", new ErlInt(3));
        Access(kvmsg, (ErlKVMessage ret) =>
        {
            if (ret.Cmd == "r_ok")
            {
                ErlType type = ret.getValue("msg");
                if (type is ErlString)
                {
                    ParseError(type.getValueString());
                }
                else if (type is ErlArray)
                {
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)type;
                        //type 领取类型
                        //0 系统红包
                        //1 军团红包
                        //2 好友红包
                        //代表此次领取了多少个红包
                        int count = arr.Value[0].getValueString().ToInt();
                        // One-click claims add to the same daily received total as single claims.
                        YearGiftModel.inst.haveGetCount += count;
                        if (YearGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.YearGiftRefreshAwardRed);

                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(count,awards);
                    }

                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }
    #endregion


    /// <summary>
    /// Each instance registers OnReceiveMessage for server pushes under send_active_year_gift_msg.
    /// </summary>
    public YearGiftNet()
    {
        GlobalNet.addEvent("send_active_year_gift_msg",OnReceiveMessage, false);
    }

    /// <summary>
    /// The push payload msg is [tag, ...]. Handling needs msg to be present and the message to hold
    /// more than one value; tags not listed below are ignored.
    /// </summary>
    void OnReceiveMessage(ErlKVMessage arg0, Connect arg1)
    {
        ErlArray tipsArr = (ErlArray)arg0.getValue("msg");

        if (tipsArr != null && arg0.Value.Count > 1)
        {
            string type = tipsArr.Value[0].getValueString();
            if (type.Equals("army_gift"))
            {
                // For army_gift and friend_gift, slot 1 uses the same layout that ParseRedGiftData
                // reads.
                ErlArray dataArr = (ErlArray)tipsArr.Value[1];
                RedGiftData data = ParseRedGiftData(dataArr);
                GlobalEvent.dispatch(eEventName.YearGiftReceiveMsg, YGMsgType.ReceiveArmyGift, data);
            }
            else if (type.Equals("friend_gift"))
            {
                ErlArray dataArr = (ErlArray)tipsArr.Value[1];
                RedGiftData data = ParseRedGiftData(dataArr);
                GlobalEvent.dispatch(eEventName.YearGiftReceiveMsg, YGMsgType.ReceiveBuddyGift, data);
            }
            else if (type.Equals("delete_army_gift"))
            {
                // delete_army_gift carries only the removed gift's id, which is dispatched as
                // ArmyGiftOver.
                int sid = tipsArr.Value[1].getValueString().ToInt();
                GlobalEvent.dispatch(eEventName.YearGiftReceiveMsg, YGMsgType.ArmyGiftOver, sid);
            }
            else if (type.Equals("sys_gift_broadcast"))
            {
                // sys_gift_broadcast carries the claimer's nickname and award list, and both are
                // dispatched together as RollingTips.
                string nickName = tipsArr.Value[1].getValueString();
                List<AwardData> awards = ParseAwards((ErlArray)tipsArr.Value[2]);
                GlobalEvent.dispatch(eEventName.YearGiftReceiveMsg, YGMsgType.RollingTips, nickName,awards);
            }

        }
    }

    /// <summary>
    /// Tags the payload of YearGiftReceiveMsg: a RedGiftData for the two receive types, an int id
    /// for ArmyGiftOver, and a nickname plus an award list for RollingTips.
    /// </summary>
    public enum YGMsgType
    {
        //有人发送了军团红包
        ReceiveArmyGift, 
        //有人发送了好友红包 
        ReceiveBuddyGift,
        //军团红包过期消失
        ArmyGiftOver,
        //系统红包奖励广播
        RollingTips
    }

}
