/*
 * Parses the anniversary red-gift activity from server arrays into the shared AnniversaryGiftModel
 * and sends its requests. The requests cover count awards, the log, the contribution rank, sending
 * guild or friend gifts, and claiming system, guild, friend or all gifts. ReadInfo fills the model
 * from the activity snapshot, including actSid, which every request reads. Handlers work only on
 * "r_ok", apart from the replied hook in GetSystemyGift. In a reply, a string msg is a result code
 * shown as a tip or logged, and an array msg is parsed and passed on. The constructor also
 * registers a listener for server broadcasts.
 */
using System;
using System.Collections.Generic;
internal class AnniversaryGiftNet : GameNetBase
{
    //读取活动信息
    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        // A null array or null activity data leaves the model as it was and dispatches no events.
        if (activityArr == null || data == null)
            return;
        AnniversaryGiftModel m = AnniversaryGiftModel.inst;
        m.actSid = data.id;
        m.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end time is the start plus operationTime seconds. For example, a start of 12:00 with
        // 3600 gives 13:00.
        m.overTime = m.startTime.AddSeconds(data.operationTime);
        m.activityData = data;

        // activityArr has two parts. Index 0 is global data, whose element 8 is the config block.
        // Index 1 is this player's own state.
        ErlArray globalArr = (ErlArray)activityArr.Value[0];

        // cfgArr layout: 0 holds the count award tables, 1 the system gifts, 2 and 3 the guild and
        // friend stage limits, 4 the explain text, 5 the hint, and 6 and 7 the award and rank
        // button windows.
        ErlArray cfgArr = (ErlArray)globalArr.Value[8];
        ErlArray countArr = (ErlArray)cfgArr.Value[0];
        ErlArray yGSendCountArr = (ErlArray)countArr.Value[0];
        ErlArray yGGetCountArr = (ErlArray)countArr.Value[1];
        // The second argument tags each entry as send (1) or get (2), so both lists can share one
        // type.
        AnniversaryGiftModel.inst.mSendCfg = ParseCountAwardCfgData(yGSendCountArr,1);
        AnniversaryGiftModel.inst.mGetCfg = ParseCountAwardCfgData(yGGetCountArr,2);

        ErlArray systemGiftArr = (ErlArray)cfgArr.Value[1];
        AnniversaryGiftModel.inst.systemGiftCfg = ParseSystemGift(systemGiftArr);

        ErlArray armyLimitArr = (ErlArray)cfgArr.Value[2];
        ErlArray buddyLimitArr = (ErlArray)cfgArr.Value[3];
        // Guild and friend stages share one parser and layout and differ only by the array they
        // come from.
        AnniversaryGiftModel.inst.armyLimitCfgs = ParseGiftLimitCfg(armyLimitArr);
        AnniversaryGiftModel.inst.buddyLimitCfgs = ParseGiftLimitCfg(buddyLimitArr);
        AnniversaryGiftModel.inst.explain = cfgArr.Value[4].getValueString();
        AnniversaryGiftModel.inst.hint = cfgArr.Value[5].getValueString();
        // The button windows reuse AGModuleLimitCfg but fill only id, startTime and time.
        AnniversaryGiftModel.inst.AwardBtnLimitCfgs = ParseDate((ErlArray)cfgArr.Value[6]);
        AnniversaryGiftModel.inst.RankBtnLimitCfgs = ParseDate((ErlArray)cfgArr.Value[7]);

        ErlArray inGameArr = (ErlArray)activityArr.Value[1];
        // a walks inGameArr in order: sent count, got count, own send ids, own get ids, guild
        // gifts, friend gifts. Adding a field in the middle means moving every later read.
        int a = 0;
        AnniversaryGiftModel.inst.haveSendCount = inGameArr.Value[a++].getValueString().ToInt();
        AnniversaryGiftModel.inst.haveGetCount = inGameArr.Value[a++].getValueString().ToInt();

        ErlArray ownSendCountArr = (ErlArray)inGameArr.Value[a++];
        ErlArray ownGetCountArr = (ErlArray)inGameArr.Value[a++];
        AnniversaryGiftModel.inst.ownSendCfgIds = ParseOwnCountCfg(ownSendCountArr);
        AnniversaryGiftModel.inst.ownGetCfgIds = ParseOwnCountCfg(ownGetCountArr);

        ErlArray armyRedGiftArr = (ErlArray)inGameArr.Value[a++];
        ErlArray buddyRedGiftArr = (ErlArray)inGameArr.Value[a++];
        AnniversaryGiftModel.inst.armyRedGifts = ParseRedGiftDatas(armyRedGiftArr);
        AnniversaryGiftModel.inst.buddyRedGifts = ParseRedGiftDatas(buddyRedGiftArr);

        // Both events fire only after every model field is set, so listeners see a complete
        // snapshot.
        GlobalEvent.dispatch(eEventName.AnniversaryGiftGetInfo);
        GlobalEvent.dispatch(eEventName.AnniversaryMainRefresh);
    }

    //活动按钮开启时间限制Model
    public List<AGModuleLimitCfg> ParseDate(ErlArray arr)
    {
        // Each entry is [id, startTime, time], parsed as int, long and long. An empty array gives
        // an empty list.
        List<AGModuleLimitCfg> list = new List<AGModuleLimitCfg>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray data = (ErlArray)arr.Value[i];
            AGModuleLimitCfg cfg = new AGModuleLimitCfg();
            cfg.id = data.Value[0].getValueString().ToInt();
            cfg.startTime = data.Value[1].getValueString().ToLong();
            cfg.time = data.Value[2].getValueString().ToLong();

            list.Add(cfg);
        }
        return list;
    }
    //解析 赠送数量、领取数量 奖励配置
    public List<YGCountAwardCfgData> ParseCountAwardCfgData(ErlArray countCfg,int type)
    {
        // Each entry is [cfgId, needCount, awards]. For example, [3, 10, [...]] with type 2
        // becomes a get entry with cfgId 3 and needCount 10.
        List<YGCountAwardCfgData> datas = new List<YGCountAwardCfgData>();
        for (int i = 0; i < countCfg.Value.Length; i++)
        {
            ErlArray data = (ErlArray)countCfg.Value[i];
            YGCountAwardCfgData sData = new YGCountAwardCfgData();
            sData.cfgId = data.Value[0].getValueString().ToInt();
            sData.needCount = data.Value[1].getValueString().ToInt();
            ErlArray awardArr = (ErlArray)data.Value[2];
            sData.awards = ParseAwards(awardArr);
            sData.type = type;
            datas.Add(sData);
        }
        return datas;
    }
    //解析 道具
    public List<AwardData> ParseAwards(ErlArray awards)
    {
        // Each element is a whole award array given to the AwardData constructor. The list keeps
        // the server's order.
        List<AwardData> datas = new List<AwardData>();
        for (int i = 0; i < awards.Value.Length; i++)
        {
            ErlArray data = (ErlArray)awards.Value[i];
            AwardData aData = new AwardData(data);
            datas.Add(aData);
        }
        return datas;
    }
    //解析 系统红包配置
    public List<YGSystemRedGiftCfgData> ParseSystemGift(ErlArray cfgArr)
    {
        // Entries are [id, startTime, time]. Unlike the stage configs, the two times are parsed as
        // doubles.
        List<YGSystemRedGiftCfgData> datas = new List<YGSystemRedGiftCfgData>();
        for (int i = 0; i < cfgArr.Value.Length; i++)
        {
            ErlArray data = (ErlArray)cfgArr.Value[i];
            YGSystemRedGiftCfgData sData = new YGSystemRedGiftCfgData();
            sData.id = data.Value[0].getValueString().ToInt();
            sData.startTime = data.Value[1].getValueString().ToDouble();
            sData.time = data.Value[2].getValueString().ToDouble();
            datas.Add(sData);
        }
        return datas;
    }
    //解析 家族or好友 领红包配置(实际是活动奖励阶段配置)
    public List<AGModuleLimitCfg> ParseGiftLimitCfg(ErlArray temp)
    {
        List<AGModuleLimitCfg> list = new List<AGModuleLimitCfg>();
        for (int i = 0; i < temp.Value.Length; i++)
        {
            // idx starts again at 0 for each entry.
            int idx = 0;
            AGModuleLimitCfg cfgData = new AGModuleLimitCfg();
            ErlArray data = (ErlArray)temp.Value[i];

            // Each entry must have at least eight fields in this order: id, startTime, time,
            // perLimit, canGetCountLimit, haveSendCount, haveGetCount and consume items.
            cfgData.id = data.Value[idx++].getValueString().ToInt();
            cfgData.startTime = data.Value[idx++].getValueString().ToLong();
            cfgData.time = data.Value[idx++].getValueString().ToLong();
            cfgData.perLimit = data.Value[idx++].getValueString().ToInt();
            cfgData.canGetCountLimit = data.Value[idx++].getValueString().ToInt();
            cfgData.haveSendCount = data.Value[idx++].getValueString().ToInt();
            cfgData.haveGetCount = data.Value[idx++].getValueString().ToInt();
            // The per-gift consume items use the same layout as awards, so ParseAwards reads them.
            cfgData.perGiftConsumeProps = ParseAwards((ErlArray)data.Value[idx++]);

            list.Add(cfgData);
        }
        return list;
    }
    //解析 红包
    public List<RedGiftData> ParseRedGiftDatas(ErlArray giftArr)
    {
        // The result keeps the server's order. An empty array gives an empty list.
        List<RedGiftData> datas = new List<RedGiftData>();
        for (int i = 0; i < giftArr.Value.Length; i++)
        {
            ErlArray perGift = (ErlArray)giftArr.Value[i];//一个红包
            datas.Add(ParseRedGiftData(perGift));//解析一个红包
        }
        return datas;
    }
    public RedGiftData ParseRedGiftData(ErlArray perGift)
    {
        // A gift array is [id, uid, nickName, count], with uid and nickName kept as strings.
        // ReadInfo and the guild and friend broadcasts use this same layout.
        RedGiftData data = new RedGiftData();
        data.id = perGift.Value[0].getValueString().ToInt();
        data.uid = perGift.Value[1].getValueString();
        data.nickName = perGift.Value[2].getValueString();
        data.count = perGift.Value[3].getValueString().ToInt();
        return data;
    }
    //解析 已赠送、领取 红包id
    public List<int> ParseOwnCountCfg(ErlArray arr)
    {
        // The elements are plain values, not arrays. Each one is read as text and converted to
        // int.
        List<int> ids = new List<int>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ids.Add(arr.Value[i].getValueString().ToInt());
        }
        return ids;
    }
    //解析 领取记录
    public List<YGLogInfo> ParseLog(ErlArray arr)
    {
        List<YGLogInfo> list = new List<YGLogInfo>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            // Each log entry is [type, nickName, count, time], with time kept as an int.
            ErlArray perLogArr = (ErlArray)arr.Value[i];
            YGLogInfo log = new YGLogInfo();
            log.type = perLogArr.Value[0].getValueString().ToInt();
            log.nickName = perLogArr.Value[1].getValueString();
            log.count = perLogArr.Value[2].getValueString().ToInt();
            log.time = perLogArr.Value[3].getValueString().ToInt();
            list.Add(log);
        }
        return list;
    }
    //解析 贡献榜
    public List<YGRankInfo> ParseRank(ErlArray arr)
    {
        // Element 0 of the reply is stored in the model as the player's own rank before the list
        // is built from element 1.
        AnniversaryGiftModel.inst.rank = arr.Value[0].getValueString().ToInt();
        ErlArray rankArr = (ErlArray)arr.Value[1];
        List<YGRankInfo> list = new List<YGRankInfo>();
        for (int i = 0; i < rankArr.Value.Length; i++)
        {
            ErlArray perRank = (ErlArray)rankArr.Value[i];
            YGRankInfo ygRankInfo = new YGRankInfo();
            int idx = 0;
            // Each rank row has seven fields read in order. All but titleId stay strings.
            ygRankInfo.uid = perRank.Value[idx++].getValueString();
            ygRankInfo.nickName = perRank.Value[idx++].getValueString();
            ygRankInfo.icon = perRank.Value[idx++].getValueString();
            ygRankInfo.lv = perRank.Value[idx++].getValueString();
            ygRankInfo.sendCount = perRank.Value[idx++].getValueString();
            ygRankInfo.vip = perRank.Value[idx++].getValueString();
            ygRankInfo.titleId = perRank.Value[idx++].getValueString().ToInt();
            list.Add(ygRankInfo);
        }
        return list;
    }

    //解析发送、领取红包错误信息
    public void ParseError(string result)
    {
        // Each known code maps to one localized tip key. The missing-id code and any unknown code
        // only go to the error log.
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
            //红包信息超过限制时间，请刷新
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

    //获取 赠送、领取数量奖励
    public void GetCountAward(int id, int type, CallBack<List<AwardData>> call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_year_fight_get_award");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        kv.addValue("id", new ErlInt(id));
        // type is the same 1 or 2 tag that ParseCountAwardCfgData puts on the send and get
        // entries.
        kv.addValue("type", new ErlInt(type));// 1送2领
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            // Replies other than "r_ok" are dropped without a log, and call never runs.
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType et = kvmsg.getValue("msg");
                // A string msg is a refusal code turned into a tip or log line. An array msg is
                // the granted award list for call. This handler does not change the model's counts
                // or configs.
                if (et is ErlString)
                {
                    string result =  et.getValueString();
                    //  处理服务器返回结果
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
                    return;
                }
                else if (et is ErlArray)
                {
                    ErlArray arr = (ErlArray)et;
                    // call receives the awards in the server's order. A null call only parses
                    // them.
                    List<AwardData> awardList = ParseAwards(arr);
                    if (call != null)
                        call(awardList);
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //获取 领取记录
    public void GetLog(CallBack<List<YGLogInfo>> call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_year_fight_get_log");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                // Any string msg is just logged. Only an array reaches ParseLog and the callback.
                ErlType giftInfo = kvmsg.getValue("msg");
                if (giftInfo is ErlString)
                {
                    string result = giftInfo.getValueString();
                    Log.error(result);
                }
                else if (giftInfo is ErlArray)
                {
                    // ParseLog runs only when a callback was given.
                    if (call != null) call(ParseLog((ErlArray)giftInfo));
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //获取 贡献榜
    public void GetRank(CallBack<List<YGRankInfo>> call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/get_rank");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                // A string msg is only logged.
                ErlType rankInfo = kvmsg.getValue("msg");
                if (rankInfo is ErlString)
                {
                    string result = rankInfo.getValueString();
                    Log.error(result);
                }
                else if (rankInfo is ErlArray)
                {
                   // ParseRank sits inside the null check, so the model's rank is updated only
                   // when a callback was given.
                   if (call != null)call(ParseRank((ErlArray)rankInfo));
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //赠送 家族红包
    public void SendArmyGift(int num, string blessing,  int stageId, CallBack call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_send_gift");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        // num is the amount sent in this request. The ok branch adds the same value to
        // haveSendCount.
        kv.addValue("num", new ErlInt(num));
        kv.addValue("type", new ErlInt((int)AGType.Army));//1公会2好友
        // If blessing is null or empty, the blessing key is left out of the message altogether.
        if (!blessing.IsNullOrEmpty())
            kv.addValue("blessing", new ErlString(blessing));//祝福语
        // period is the stage id, the same kind of value GetArmyGift and GetBuddyGift send as
        // cfg.id.
        kv.addValue("period", new ErlInt(stageId));
        // The count is stored before the request is sent; the success branch adds this request's
        // own count to the send total.
        AnniversaryGiftModel.inst.CurSendGiftCount = num;//记录本次赠送数量
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    // Only the exact code "ok" counts as success. It adds num to haveSendCount,
                    // may raise the award red-dot event, and then runs call. Each known failure
                    // code shows a tip, and any other code is logged. In all these cases the model
                    // is not changed.
                    string v = result.getValueString();
                    //处理服务器返回结果
                    if (v.Equals("active_year_gift_send_not_army"))
                    {
                        //自己没有军团信息
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift7"));
                    }
                    else if (v.Equals("active_year_gift_send_max"))
                    {
                        //皇品庆典周年红包每日赠送次数上限
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift8"));
                    }
                    else if (v.Equals("active_year_gift_send_not_consume"))
                    {
                        //物资不足
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift9"));
                    }
                    else if (v.Equals("ok"))
                    {
                        //成功
                        AnniversaryGiftModel.inst.haveSendCount += num;
                        //刷新红点
                        if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                        if (call != null) call();
                    }
                    else
                    {
                        Log.error(v);
                    }
                }
                else
                {
                    // An array or any other msg type is logged as a wrong reply type, and call
                    // does not run.
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //赠送 好友红包
    public void SendBuddyGift(int num, string uid,  string blessing, int stageId,CallBack call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_send_gift");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        kv.addValue("num", new ErlInt(num));
        kv.addValue("type", new ErlInt((int)AGType.Buddy));//1公会2好友
        // uid names the receiving friend. Apart from this and the type, the request is built like
        // the guild send.
        kv.addValue("uid", new ErlString(uid));
        if (!blessing.IsNullOrEmpty())
            kv.addValue("blessing", new ErlString(blessing));//祝福语
        kv.addValue("period", new ErlInt(stageId));
        // This works like the guild send: this request's count is added to the send total only
        // when the reply is ok.
        AnniversaryGiftModel.inst.CurSendGiftCount = num;//记录本次赠送数量
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    // The string codes follow the guild send, with the guild code replaced by a
                    // not-friend code.
                    string v = result.getValueString();
                    //处理服务器返回结果
                    if (v.Equals("active_year_gift_send_not_friend"))
                    {
                        //不是好友
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift10"));
                    }
                    else if (v.Equals("active_year_gift_send_max"))
                    {
                        //皇品庆典周年红包每日赠送次数上限
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift8"));
                    }
                    else if (v.Equals("active_year_gift_send_not_consume"))
                    {
                        //物资不足
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift9"));
                    }
                    else if (v.Equals("ok"))
                    {
                        //成功
                        AnniversaryGiftModel.inst.haveSendCount += num;
                        //刷新红点
                        if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                        if (call != null) call();
                    }
                    else
                    {
                        Log.error(v);
                    }
                }
                else if (result is ErlArray)
                {
                    // An array reply is understood only as ["not_max", n], where n fills the tip.
                    // For example, ["not_max", 2] shows the tip with 2. Any other array is logged.
                    ErlArray arr = (ErlArray)result;
                    string errNotMAx = arr.Value[0].getValueString();
                    if (errNotMAx.Equals("not_max"))
                    {
                        //皇品庆典周年红包 赠送次数不足
                        int friendCanTake = arr.Value[1].getValueString().ToInt();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("YearGift11",friendCanTake.ToString()));
                    }
                    else
                    {
                        Log.error("接口返回类型错误");
                        return;
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //领取 系统红包
    public void GetSystemyGift(int id, CallBack<int,string, List<AwardData>> call, CallBack replied = null)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_get_gift");
        // No period is sent here, unlike the guild and friend claims.
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        kv.addValue("id", new ErlInt(id));
        kv.addValue("type", new ErlInt((int)AGType.System));//0系统1家族2好友3全部
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            // replied runs for every reply, before the "r_ok" check and before any parsing.
            if (replied != null)
                replied();
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    string v = result.getValueString();
                    //处理服务器返回结果
                    ParseError(v);
                }
                else if (result is ErlArray)
                {
                    if (call != null)
                    {
                        // The reply is [count, packetSid, awards]. The count is added to
                        // haveGetCount inside this call check, so with a null call the model is
                        // left unchanged.
                        ErlArray arr = (ErlArray)result;
                        int getCount = arr.Value[0].getValueString().ToInt();
                        AnniversaryGiftModel.inst.haveGetCount += getCount;
                        //刷新红点
                        if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                        string packetSid = arr.Value[1].getValueString();//领取的红包sid
                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(getCount, packetSid, awards);
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //领取 军团红包
    public void GetArmyGift(int id,AGModuleLimitCfg stage, CallBack<int,string, List<AwardData>> call)
    {
        // The request is sent only when the player's guild name is set. Otherwise a tip is shown
        // and nothing is sent.
        if (!SociatySystemModel.s_instance.m_sociatyName.IsNullOrEmpty())
        {
            //使用方法（使用回调）
            ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_get_gift");
            kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
            kv.addValue("id", new ErlInt(id));
            // period is the id of the stage object passed in, which the success branch also
            // updates.
            kv.addValue("period", new ErlInt(stage.id));
            kv.addValue("type", new ErlInt((int)AGType.Army));//0系统1家族2好友3全部
            Access(kv, delegate(ErlKVMessage kvmsg)
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    ErlType result = kvmsg.getValue("msg");
                    if (result is ErlString)
                    {
                        string v = result.getValueString();
                        //处理服务器返回结果
                        ParseError(v);
                    }
                    else if (result is ErlArray)
                    {
                        if (call != null)
                        {
                            ErlArray arr = (ErlArray)result;
                            int getCount = arr.Value[0].getValueString().ToInt();
                            string packetSid = arr.Value[1].getValueString();//领取的红包sid
                            AnniversaryGiftModel.inst.haveGetCount += getCount;
                            // Only this guild path also raises the passed stage's own haveGetCount
                            // by the same count. GetBuddyGift leaves its cfg untouched.
                            stage.haveGetCount += getCount;
                            //刷新红点
                            if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                                GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                            List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                            call(getCount, packetSid, awards);
                        }
                    }
                    else
                    {
                        Log.error("接口返回类型错误");
                        return;
                    }
                }
            });
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("anniversary_need_army"));
        }
    }
    //领取 好友红包
    public void GetBuddyGift(int id, AGModuleLimitCfg cfg, CallBack<int, string, List<AwardData>> call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_get_gift");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        kv.addValue("id", new ErlInt(id));
        // Only cfg.id is sent, and cfg itself is not changed on success.
        kv.addValue("period", new ErlInt(cfg.id));
        kv.addValue("type", new ErlInt((int)AGType.Buddy));//0系统1家族2好友3全部
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    string v = result.getValueString();
                    //处理服务器返回结果
                    ParseError(v);
                }
                else if (result is ErlArray)
                {
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)result;
                        int getCount = arr.Value[0].getValueString().ToInt();
                        // The model's total grows only when a callback is given, the same as in
                        // the system claim.
                        AnniversaryGiftModel.inst.haveGetCount += getCount;
                        //刷新红点
                        if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                        string packetSid = arr.Value[1].getValueString();//领取的红包sid
                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(getCount, packetSid, awards);
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }
    //一键领取 好友红包
    public void OneGetBuddyGift(int stageId,  CallBack<int, List<AwardData>> call)
    {
        //使用方法（使用回调）
        ErlKVMessage kv = new ErlKVMessage("/sgame/active_port/active_anniversary_fight_get_gift");
        kv.addValue("active_sid", new ErlInt(AnniversaryGiftModel.inst.actSid));
        kv.addValue("period", new ErlInt(stageId));
        // No gift id is sent, only the stage and the all type.
        kv.addValue("type", new ErlInt((int)AGType.All));//0系统1家族2好友3全部
        Access(kv, delegate(ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    string v = result.getValueString();
                    //处理服务器返回结果
                    ParseError(v);
                }
                else if (result is ErlArray)
                {
                    if (call != null)
                    {
                        ErlArray arr = (ErlArray)result;
                        int getCount = arr.Value[0].getValueString().ToInt();
                        AnniversaryGiftModel.inst.haveGetCount += getCount;
                        //刷新红点
                        if (AnniversaryGiftModel.inst.CheckAwardCanGet())
                            GlobalEvent.dispatch(eEventName.AnniversaryGiftRefreshAwardRed);//刷新贡献度奖励红点
                        // Element 1 of the reply is skipped. Only the count at 0 and the awards at
                        // 2 are used, so call gets no packet sid.
                        List<AwardData> awards = ParseAwards((ErlArray)arr.Value[2]);
                        call(getCount, awards);
                    }
                }
                else
                {
                    Log.error("接口返回类型错误");
                    return;
                }
            }
        });
    }

    #region 系统广播

    /// <summary>
    /// The broadcast listener is registered when an instance is built, so broadcasts are handled
    /// only once one exists.
    /// </summary>
    public AnniversaryGiftNet()
    {
        //在网络监听上注册方法
        GlobalNet.addEvent("send_active_anniversary_gift_msg", OnReceiveMessage, false);
    }
    //处理系统广播
    private void OnReceiveMessage(ErlKVMessage kvmsg, Connect connect)
    {
        ErlArray result = (ErlArray)kvmsg.getValue("msg");
        // The message must hold an msg array and more than one entry in kvmsg.Value. The array's
        // first element names the broadcast kind, and the rest is its payload.
        if (result != null && kvmsg.Value.Count > 1)
        {
            // Kinds other than the four below are ignored without a log.
            string type = result.Value[0].getValueString();
            //如果是收到事件通知的话
            if (type.Equals("army_gift"))
            {
                //收到家族红包
                ErlArray temp = (ErlArray)result.Value[1];
                RedGiftData data = ParseRedGiftData(temp);
                // The guild and friend kinds carry the same gift array and differ only in the
                // YGMsgType sent along.
                GlobalEvent.dispatch(eEventName.AnniversaryGiftReceiveMsg, YGMsgType.ReceiveArmyGift, data);
            }
            else if (type.Equals("friend_gift"))
            {
                //收到好友红包
                ErlArray temp = (ErlArray)result.Value[1];
                RedGiftData data = ParseRedGiftData(temp);
                GlobalEvent.dispatch(eEventName.AnniversaryGiftReceiveMsg, YGMsgType.ReceiveBuddyGift, data);
            }
            else if (type.Equals("delete_army_gift"))
            {
                //军团红包领取结束
                int id = result.Value[1].getValueString().ToInt();
                // Here the payload is a bare gift id, not a gift array.
                GlobalEvent.dispatch(eEventName.AnniversaryGiftReceiveMsg, YGMsgType.ArmyGiftOver, id);
            }
            else if (type.Equals("sys_gift_broadcast"))
            {
                //红包广播
                string name = result.Value[1].getValueString();
                List<AwardData> list = ParseAwards((ErlArray)result.Value[2]);
                // This kind carries [kind, name, awards]. All four kinds go out under the one
                // AnniversaryGiftReceiveMsg event, told apart by their YGMsgType.
                GlobalEvent.dispatch(eEventName.AnniversaryGiftReceiveMsg, YGMsgType.RollingTips, name, list);
            }
        }
    }
    //消息类型
    public enum YGMsgType
    {
        /// <summary>
        /// Listeners read the payload according to this value: a RedGiftData for the two receive
        /// kinds, an int id for ArmyGiftOver, and a name plus an award list for RollingTips.
        /// </summary>
        ReceiveArmyGift,
        ReceiveBuddyGift,
        ArmyGiftOver,
        RollingTips,
    }
    #endregion
}
