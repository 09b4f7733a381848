/*
 * Talks to the fishing activity's server endpoints and writes the replies into FishingModel.
 * ReadInfo decodes the activity's nested Erlang-style arrays into award tiers, counters and
 * claimed scores. Each request method stores its callback in a field and sends a key-value message
 * with the activity id through Access. The matching parse method then decodes the reply and calls
 * that stored callback. An error comes back as a string in the msg value: most parsers then return
 * without calling back, and some first show a tip. Each request kind has a single callback field,
 * so a second request sent before the first reply replaces the earlier callback.
 */
using System.Collections.Generic;
using System;
using Lorbebex;
using UnityEngine;


public class FishingNet : GameNetBase
{
    /// <summary>
    /// Taken once when this net object is created, and every parser writes through this reference.
    /// </summary>
    FishingModel model = FishingModel.inst;

    #region=========== 解析==========

    public void ReadInfo(ErlArray activityArr, ActivityData activtiyData)
    {
        // Nothing changes when either input is null. Otherwise the indices below assume the
        // server's fixed array layout.
        if (activityArr == null || activtiyData == null)
            return;
        // The first element holds the activity node: index 0 is its UID and index 8 is the config
        // array read below.
        ErlArray nodeArr = activityArr.Value[0] as ErlArray;
        model.ActivityUID = nodeArr.Value[0].getValueString().ToLong();
        model.startTime = Utils.UnixTimeToDateTime(activtiyData.startTime);
        // The end time is the start plus the operation length in seconds. For example, a start at
        // 10:00 with operationTime 7200 ends at 12:00.
        model.endTime = model.startTime.AddSeconds(activtiyData.operationTime); 
        model.activityData = activtiyData;
        // Config array layout: 0 free plays, 1 buy count, 2 score tiers, 3 rank tiers, 4 luck
        // tiers.
        ErlArray infoArr = (ErlArray)nodeArr.Value[8];
        model.freeCount = infoArr.Value[0].getValueString().ToInt();
        model.BuyCount = infoArr.Value[1].getValueString().ToInt();

        // 3 累积积分奖励
        ErlArray scoreAwardArr = (ErlArray)infoArr.Value[2];
        List<SFAwardData> awardScoreList = new List<SFAwardData>();
        for (int i = 0; i < scoreAwardArr.Value.Length; i++)
        {
            // Each score tier is [score, items], and AwardData parses each entry of items.
            ErlArray subAwardScoreArr = (ErlArray)scoreAwardArr.Value[i];
            SFAwardData subAwardScoreData = new SFAwardData();
            subAwardScoreData.score = subAwardScoreArr.Value[0].getValueString().ToInt();

            ErlArray itemArr = (ErlArray)subAwardScoreArr.Value[1];

            List<AwardData> itemList = new List<AwardData>();
            for (int j = 0; j < itemArr.Value.Length; j++)
            {
                AwardData ad = new AwardData(itemArr.Value[j] as ErlArray);
                itemList.Add(ad);
            }
            subAwardScoreData.datas = itemList;
            awardScoreList.Add(subAwardScoreData);
        }
        // Every list here is newly built and then assigned, so code that still holds the model's
        // previous list reference keeps the old contents.
        model.SAwardList = awardScoreList;

        //4 排行奖励
        ErlArray rankAwardArr = (ErlArray)infoArr.Value[3];
        List<FWAwardRankData> awardRankList = new List<FWAwardRankData>();
        for (int i = 0; i < rankAwardArr.Value.Length; i++)
        {
            // Each rank tier is [lowest rank, highest rank, items], and the luck tiers below use
            // the same shape.
            ErlArray subAwardRankArr = (ErlArray)rankAwardArr.Value[i];
            FWAwardRankData subAwardRankData = new FWAwardRankData()
            {
                rankmin = subAwardRankArr.Value[0].getValueString().ToInt(),
                rankmax = subAwardRankArr.Value[1].getValueString().ToInt(),
                giveItems = new List<AwardData>(),
            };
            ErlArray itemArr = (ErlArray)subAwardRankArr.Value[2];
            for (int j = 0; j < itemArr.Value.Length; j++)
            {
                AwardData ad = new AwardData(itemArr.Value[j] as ErlArray);
                subAwardRankData.giveItems.Add(ad);
            }
            awardRankList.Add(subAwardRankData);
        }
        model.fwAwardRankData = awardRankList;

        //5
        ErlArray LuckAwardArr = (ErlArray)infoArr.Value[4];
        List<FWAwardRankData> awardLuckList = new List<FWAwardRankData>();
        for (int i = 0; i < LuckAwardArr.Value.Length; i++)
        {
            ErlArray subAwardRankArr = (ErlArray)LuckAwardArr.Value[i];
            FWAwardRankData subAwardRankData = new FWAwardRankData()
            {
                rankmin = subAwardRankArr.Value[0].getValueString().ToInt(),
                rankmax = subAwardRankArr.Value[1].getValueString().ToInt(),
                giveItems = new List<AwardData>(),
            };
            ErlArray itemArr = (ErlArray)subAwardRankArr.Value[2];
            for (int j = 0; j < itemArr.Value.Length; j++)
            {
                AwardData ad = new AwardData(itemArr.Value[j] as ErlArray);
                subAwardRankData.giveItems.Add(ad);
            }
            awardLuckList.Add(subAwardRankData);
        }
        model.fwAwardLuckData = awardLuckList;
        //6 领取的数组
        ErlArray others = activityArr.Value[1] as ErlArray;
        ErlArray ErlAward = (ErlArray)others.Value[0];
        List<string> tmpGetList = new List<string>();
        for (int i = 0; i < ErlAward.Value.Length; i++)
        {
            // Claimed scores are stored as strings, and IsGet converts them when it checks.
            tmpGetList.Add(ErlAward.Value[i].getValueString());
        }
        model.DrawList = tmpGetList;
        model.intergralWeight = others.Value[1].getValueString().ToFloat();
        ErlArray MaxFish = (ErlArray)others.Value[2];
        model.MaxFishType = MaxFish.Value[0].getValueString().ToInt();
        model.MaxWeight = MaxFish.Value[1].getValueString().ToFloat();
        model.integralCount = others.Value[3].getValueString().ToInt();
        model.playtodayCount = others.Value[4].getValueString().ToInt();
        model.haveBuyCount = others.Value[5].getValueString().ToInt();
        model.mRank = others.Value[6].getValueString().ToInt();
        model.mLuck = others.Value[7].getValueString().ToInt();
        model.buyMoney = others.Value[8].getValueString().ToInt();
        model.LV = others.Value[9].getValueString().ToInt();
    }


    #endregion
    #region========= 开始钓鱼 /sgame/active_port/active_fishing_start ==========
    /// <summary>
    /// Holds the caller's callback until the start reply arrives.
    /// </summary>
    private CallBack<long, float> callStart;
    public void FishingStart(int sid, CallBack<long, float> call)
    {
        callStart = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/active_fishing_start");
        kvMsg.addValue("active_sid", new ErlInt(sid));
        Access(kvMsg, PareseFishingStart);
    }

    private void PareseFishingStart(ErlKVMessage msg)
    {
        ErlType error = msg.getValue("msg");
        if (error is ErlString)
        {
            // Only the times-limit error shows a tip. Any other string reply fails the ErlArray
            // cast below and returns with no callback.
            if (error.getValueString().Equals("active_fishing_times_limit"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RemianFishingCountNot"));
                return;
            }
        }
        ErlArray flys = msg.getValue("msg") as ErlArray;
        if (flys == null)
            return;
        // The UID is parsed as an int and then widened to long.
        long fly_uid = flys.Value[0].getValueString().ToInt();
        // The server value is in tenths of a second, so for example 25 becomes 2.5.
        float fly_wait_time = flys.Value[1].getValueString().ToFloat()/10f;
        //刷新
        if (callStart != null)
        {
            callStart(fly_uid, fly_wait_time);
        }
    }
    #endregion
    #region
    //(开始钓鱼)参数：integer()活动id 类型：1
    //参数：integer()返回鱼咬钩的时间冰秒小数点前减一 类型：1
    //结果推送钓鱼信息 /sgame/active_port/active_fishing_result <类型,时间 (钓鱼成功的结果是一个key-value的结构,具体请见结果推送)>
    #endregion
    #region========== 钓鱼 ==========
    private CallBack<int, FishFinishInfo> callFish;
    public void FishingFish(int sid, CallBack<int, FishFinishInfo> call, int type, int time)
    {
        callFish = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/active_fishing_result");
        kvMsg.addValue("active_sid", new ErlInt(sid));
        // type and time are sent as given, and the reply's first element is a result type that the
        // parser branches on.
        kvMsg.addValue("type", new ErlInt(type));
        kvMsg.addValue("time", new ErlInt(time));
        Access(kvMsg, PareseFishingFish);
    }

    private void PareseFishingFish(ErlKVMessage msg)
    {
        ErlType error = msg.getValue("msg");
        if (error is ErlString)
        {
            return;
        }
        ErlArray flys = msg.getValue("msg") as ErlArray;
        if (flys == null)
            return;
        int type = flys.Value[0].getValueString().ToInt();

        // Fields not filled below, including state and name, keep their defaults when this object
        // is passed to the callback.
        FishFinishInfo info = new FishFinishInfo();

        //type为1时有下列参数
        if (type == 1)
        {

            // For result 1, element 1 is [fish array, new score], and the fish array holds the
            // type at index 1 and the weight at index 2. For result 0, element 1 is the new score
            // alone. Any other result leaves the score unchanged and passes an empty info.
            ErlArray tmp = (ErlArray)flys.Value[1];
            ErlArray tmp1 = (ErlArray)tmp.Value[0];

            info.mFishtype = tmp1.Value[1].getValueString().ToInt();
            info.mFishWeight = tmp1.Value[2].getValueString().ToFloat();
            model.integralCount = tmp.Value[1].getValueString().ToInt();
        }
        else if (type == 0)
        {
            model.integralCount = flys.Value[1].getValueString().ToInt();
        }

        if (callFish != null)
        {
            callFish(type, info);
        }
    }

    #endregion
    #region//兑换积分奖励活动 /sgame/active_port/active_fishing_award_by_score <积分>
//（领取积分奖励）参数：integer()积分数量
//结果推送奖励信息 <List<AwardData>>
    #endregion
    #region========领取领取积分说好于发送登记=============
    private CallBack<List<AwardData>> callAward;

    public void FishingAward(int sid, int score, CallBack<List<AwardData>> call)
    {
        callAward = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/active_fishing_award_by_score");
        kvMsg.addValue("active_sid", new ErlInt(sid));
        // score selects which tier to claim, and the reply is the list of items granted.
        kvMsg.addValue("score", new ErlInt(score));
        Access(kvMsg, PareseFishingAward);
    }

    private void PareseFishingAward(ErlKVMessage msg)
    {
        ErlType error = msg.getValue("msg");
        // An error string ends the exchange here without calling back.
        if (error is ErlString)
        {
            return;
        }
        ErlArray flys = msg.getValue("msg") as ErlArray;
        if (flys == null)
            return;
        List<AwardData> flyAward = new List<AwardData>();
        for (int i = 0; i < flys.Value.Length; i++)
        {
            AwardData ad = new AwardData(flys.Value[i] as ErlArray);
            flyAward.Add(ad);
        }
        if (callAward != null)
        {
            callAward(flyAward);
        }
    }
    #endregion
    #region=========== 购买次数 =============
    private CallBack callBuyTime;

    public void FishingBuyTime(int sid, CallBack call)
    {
        callBuyTime = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/active_fishing_buy_time");
        kvMsg.addValue("active_sid", new ErlInt(sid));
        Access(kvMsg, PareseBuyTime);
    }

    private void PareseBuyTime(ErlKVMessage msg)
    {
        ErlType error = msg.getValue("msg");
        // A plain ok string counts as success and falls through to the callback, and so does any
        // reply that is not a string.
        if (error is ErlString && error.getValueString() != "ok")
        {

            // Two known errors show a tip. Any other error string returns with no tip and no
            // callback.
            if (error.getValueString().Equals("active_fishing_times_over"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Fishing_But_num"));
                return;
            }
            else if (error.getValueString().Equals("active_fishing_rmb_no_enough"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_active_archery_rmb_no_enough"));
                return;
            }
            return;
        }
        if (callBuyTime != null)
        {
            callBuyTime();
        }
    }
    #endregion
    #region//请求积分榜活动 /sgame/active_port/get_rank
//返回 <积分榜 [<UID(binary()),名字(binary()),头像(binary()),等级(integer()),鱼总重量（integer),总次数(integer)>],不在排名则排名积分为每一例 :{UID(binary()),名字(binary()),头像(binary()),等级(integer()),积分（integer}
//<积分榜[<UID(binary()),名字(binary()),头像(binary()),等级(integer()),积分（integer)>] 不在排名则排名为开多少次
    #endregion
    #region
    //向服务端请求当前排行列表数据和保存自己的排名数据
    public void FishingRank( int sid, CallBack call)
    {
        callRank = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/get_rank");
        kvMsg.addValue("active_sid", new ErlInt(sid));
        Access(kvMsg, PareseRank);
    }

    CallBack callRank;
    private void PareseRank(ErlKVMessage msg)
    {
        ErlType error = msg.getValue("msg");
        if (error is ErlString)
        {
            return;
        }
        ErlArray datas = msg.getValue("msg") as ErlArray;
        if (datas == null)
            return;

        // Reply element 0 is [own rank, players] for the catch-count board, and element 1 has the
        // same shape for the heaviest-fish board.
        ErlArray tmp = (ErlArray)datas.Value[0];
        //自己的排名，没进入排行榜为0
        model.mRank = tmp.Value[0].getValueString().ToInt();

        ErlArray playerInfo = (ErlArray)tmp.Value[1];
        List<FishingRankInfo> players = new List<FishingRankInfo>();
        for (int i = 0; i < playerInfo.Value.Length; i++)
        {
            ErlArray player = (ErlArray)playerInfo.Value[i];

            FishingRankInfo info = new FishingRankInfo();
            info.mUID = player.Value[0].getValueString();
            info.mName = player.Value[1].getValueString();
            info.mIcon = player.Value[2].getValueString();
            info.mLv = player.Value[3].getValueString().ToInt();
            // Rank comes from list position, so the server's order is the ranking and the first
            // player gets 1.
            info.mRank = i + 1;
            // Element 4 is parsed as an int and stored in the float count field.
            info.mGetFishCount = player.Value[4].getValueString().ToInt();
            players.Add(info);
        }
        model.RankInfos = players;
        ErlArray everyShit = (ErlArray)datas.Value[1];
        //自己的排名，没进入排行榜为0
        model.mLuck = everyShit.Value[0].getValueString().ToInt();
        ErlArray playerInfo1 = (ErlArray)everyShit.Value[1];
        List<FishingRankInfo> players1 = new List<FishingRankInfo>();
        for (int i = 0; i < playerInfo1.Value.Length; i++)
        {
            ErlArray player = (ErlArray)playerInfo1.Value[i];

            FishingRankInfo info = new FishingRankInfo();
            info.mUID = player.Value[0].getValueString();
            info.mName = player.Value[1].getValueString();
            info.mIcon = player.Value[2].getValueString();
            info.mLv = player.Value[3].getValueString().ToInt();
            info.mRank = i + 1;

            // Entries here carry the heaviest fish: the weight at index 4, parsed as an int and
            // stored as a float, and the fish type at index 5.
            info.mMaxFishWeight = player.Value[4].getValueString().ToInt();
            info.mMaxFishType = player.Value[5].getValueString().ToInt();
            players1.Add(info);
        }
        model.LuckInfos = players1;
        // The callback runs only after both boards and both own ranks have been stored.
        if (callRank != null)
        {
            callRank();
        }
    }
    #endregion
}
