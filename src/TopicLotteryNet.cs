/*
 * Sends the topic lottery requests and parses the replies into TopicLotteryModel. ReadInfo decodes
 * the activity tuple, fills the model and dispatches TopicLotteryGetInfo, which the controller
 * turns into a view refresh. TopicLottery performs draws, GetAward claims cumulative box rewards,
 * and LotteryLog fetches draw history. Each request reports its parsed lists through the caller's
 * callback on success.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopicLotteryNet:GameNetBase
{
    private TopicLotteryModel model = TopicLotteryModel.inst;

    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        // HeroId is reset before the null check, so null input leaves an empty hero list while all
        // other fields keep their old values.
        model.HeroId = new List<string>();
        if (activityArr == null || data == null)
            return;
        model.ActData = data;

        //配置累计时间
        ErlArray arr = (ErlArray)activityArr.Value[0];
        // activityArr[0][8] is the config tuple: [0] hero ids, [1] shown rewards, [2] box entries,
        // [3] costs.
        ErlArray arr1 = (ErlArray)arr.Value[8];

        //武将信息
        ErlArray arr11 = (ErlArray)arr1.Value[0];
        for(int i =0;i<arr11.Value.Length;i++)
        {
            model.HeroId.Add(arr11.Value[i].getValueString());
        }
        //抽卡排行信息
        ErlArray arr12 = (ErlArray)arr1.Value[1];
        model.ShowAward = new List<AwardData>();
        for(int i =0;i<arr12.Value.Length;i++)
        {
            ErlArray arrray11 = (ErlArray)arr12.Value[i];
            AwardData awardData = new AwardData(arrray11);
            model.ShowAward.Add(awardData);
        }
        //累计抽奖信息
        ErlArray arr13 = (ErlArray)arr1.Value[2];
        model.BoxAward = new List<List<AwardData>>();
        model.BoxCount = new List<int>();
        for(int i=0;i<arr13.Value.Length;i++)
        {
            // Each box entry is {threshold, rewards}; the rewards go into BoxAward and the
            // threshold into BoxCount at the same index.
            ErlArray arr131 = (ErlArray)arr13.Value[i];
            ErlArray arr132 = (ErlArray)arr131.Value[1];
            List<AwardData> awardList = new List<AwardData>();
            for(int j =0;j<arr132.Value.Length;j++)
            {
                ErlArray arr1321 = (ErlArray)arr132.Value[j];
                AwardData awardData = new AwardData(arr1321);
                awardList.Add(awardData);
            }
            model.BoxAward.Add(awardList);

            model.BoxCount.Add(arr131.Value[0].getValueString().ToInt());
        }
        //话题抽奖费用信息
        model.GetLotterCost(arr1.Value[3] as ErlArray);

        //额外信息
        ErlArray arr2 = (ErlArray)activityArr.Value[1];
        // activityArr[1] holds the player state: [0] free draws, [1] total draws, [2] current
        // draws, [3] claimed thresholds, [4] daily limit.
        model.FreeTime = arr2.Value[0].getValueString().ToInt();
        model.LotteryCount = arr2.Value[1].getValueString().ToInt();
        model.LotteryCountNow = arr2.Value[2].getValueString().ToInt();
        if (arr2.Value[4].getValueString() != null)
            model.Nowadayslimitnum = arr2.Value[4].getValueString().ToInt();
        else
        {
            Log.error("没有配置限制次数");
            // A missing daily limit is stored as -1.
            model.Nowadayslimitnum = -1;
        }

        ErlArray arr3 = (ErlArray)arr2.Value[3];
        model.GettedCount = new List<int>();
        for(int i =0;i<arr3.Value.Length;i++)
        {
            model.GettedCount.Add(arr3.Value[i].getValueString().ToInt());
        }

        GlobalEvent.dispatch(eEventName.TopicLotteryGetInfo);
    }

    public void TopicLottery(int id,int num, CallBack<List<LotteryRewardData>,List<AwardData>> call)
    {
        List<AwardData> awards = new List<AwardData>();
        List<LotteryRewardData> lotteryAward = new List<LotteryRewardData>();
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/lucky_draw");
        msg.addValue("active_sid", new ErlInt(id));
        msg.addValue("num", new ErlInt(num));
        Access(msg, kvmsg =>
        {
            // An "error_max_times" reply shows the limit tip and returns without calling the
            // callback.
            if(kvmsg.getValue("msg") is ErlString)
            {
                string rets = kvmsg.getValue("msg").getValueString();
                if(rets == "error_max_times")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TopicLottery_LimitNum"));
                    return;
                }
            }
            
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                ErlArray arr = (ErlArray)type;

                // A successful reply is [total draws, free draws, per-draw rewards, extra]. Each
                // draw is parsed both as LotteryRewardData and AwardData, and the first extra
                // entry is added to awards only.
                model.LotteryCount = arr.Value[0].getValueString().ToInt();
                model.FreeTime = arr.Value[1].getValueString().ToInt();
                ErlArray arr1 = (ErlArray)arr.Value[2];
                for(int i=0;i<arr1.Value.Length;i++)
                {
                    ErlArray arr11 = (ErlArray)arr1.Value[i];
                    LotteryRewardData lotteryReward = new LotteryRewardData();
                    lotteryReward.Analyze(arr11);
                    lotteryAward.Add(lotteryReward);

                    awards.Add(new AwardData(arr11));
                }
                ErlArray arr2 = (ErlArray)arr.Value[3];
                awards.Add(new AwardData((ErlArray)arr2.Value[0]));
            }
            // On any reply other than r_ok, the callback still runs, with both lists empty.
            if(call != null)
                call(lotteryAward, awards);
        });
    }

    // 领取累计抽奖奖励
    public void GetAward(int id,int score,CallBack<List<AwardData>> call)
    {
        List<AwardData> awards = new List<AwardData>();
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(id));
        msg.addValue("score", new ErlInt(score));
        Access(msg, kvmsg =>
        {
            if(kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // Each of these four status strings ends the handler without calling the callback.
                if (type.getValueString() == "no_awards")
                    return;
                if (type.getValueString() == "no_such_times")
                    return;
                if (type.getValueString() == "already_get")
                    return;
                if (type.getValueString() == "no_enough")
                    return;

                ErlArray arr = (ErlArray)type;
                for(int i =0;i<arr.Value.Length;i++)
                {
                    ErlArray arr1 = (ErlArray)arr.Value[i];
                    AwardData award = new AwardData(arr1);
                    awards.Add(award);
                }
                // The claimed rewards are added through ItemUtils only when the activity is no
                // longer open.
                if (!model.IsOpen)
                {
                    ItemUtils.AddAwards(awards);
                }
            }
            if (call != null)
                call(awards);
        });
    }

    // 抽奖历史信息接口
    public void LotteryLog(int id,CallBack<List<AwardLogInfo>> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
        // Type 0 is always sent; a "type_error" reply, or a reply that is not an array, never
        // reaches the callback.
        msg.addValue("type", new ErlInt(0));
        msg.addValue("active_sid", new ErlInt(id));
        Access(msg, kvmsg =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "type_error")
                    return;

                if (type is ErlArray)
                {
                    List<AwardLogInfo> infos = new List<AwardLogInfo>();

                    ErlArray arr = (ErlArray)type;
                    for (int i = 0; i < arr.Value.Length; i++)
                    {
                        ErlArray arr1 = (ErlArray)arr.Value[i];
                        AwardLogInfo info = new AwardLogInfo();
                        int beg = 0;
                        // Each log entry is read in order: Unix time, name, type, then a payload
                        // array whose meaning depends on the type.
                        info.time = Utils.UnixTimeToDateTime(arr1.Value[beg++].getValueString().ToLong());
                        info.name = arr1.Value[beg++].getValueString();
                        info.type = arr1.Value[beg++].getValueString().ToInt();
                        ErlArray arr11 = (ErlArray)arr1.Value[beg++];
                        // Type 1 fills arg1 and arg2 with the item name and count, type 2 with the
                        // entry's first value and the hero's name; other types leave them unset.
                        if(info.type == 1)
                        {
                            AwardData award = new AwardData(arr11);
                            info.arg1 = GameUtils.GetItemAndResourceName(award);
                            info.arg2 = award.mCount.ToString();
                        }
                        else if (info.type == 2)
                        {
                            info.arg1 = arr11.Value[0].getValueString();
                            info.arg2 = GameConfig.get<RoleConfig>(arr11.Value[1].getValueString()).name;
                        }
                        infos.Add(info);
                    }
                    if (call != null)
                        call(infos);
                }
                else
                    Log.error("type err");
            }
        });
    }
}
