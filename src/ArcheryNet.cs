/*
 * Parses the archery activity's server payload into the shared ArcheryModel singleton and wraps
 * the activity's server requests. ReadInfo fills the configuration (reward tiers, buy costs, level
 * limit, timing) and the player's progress, then calls InitScoreReward and raises ArcheryInitData
 * so views can draw. Each request method sends an ErlKVMessage keyed by the activity id that
 * ReadInfo stored, so ReadInfo has to run before any of them. Replies arrive in callbacks. A
 * no_active reply shows a fixed tip, and other non-ok string codes become localized tips. On
 * success the model's counters or lists are updated before the caller's callback runs.
 */
using System.Collections.Generic;

public class ArcheryNet : GameNetBase
{
    /// <summary>
    /// Taken from the model singleton when this object is built; every reply handler below writes
    /// its results through this reference.
    /// </summary>
    private ArcheryModel model = ArcheryModel.Inst;

    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        // If either argument is null the model is left untouched and no init event is dispatched.
        if (activityArr == null || data == null)
            return;

        model.m_ActivityData = data;

        // Remaining seconds are the end time minus now, floored at zero. For example, startTime
        // 1000 plus operationTime 500 with now at 1200 gives 300; with now at 1600 it gives 0.
        long endTime = data.startTime + data.operationTime;
        if (endTime > STime.getNowUnixTime())
        {
            model.m_ActivityTime = endTime - STime.getNowUnixTime();
        }
        else
        {
            model.m_ActivityTime = 0;
        }

        // Element 0 of the payload is the activity configuration tuple; element 1, read further
        // down, is this player's progress.
        var arr1 = (ErlArray)activityArr.Value[0];
        // Slot 8 lists score tiers, each shaped as {score, [award tuples]}.
        var arr2 = (ErlArray)arr1.Value[8];

        // The existing list is cleared and refilled rather than replaced, so anything already
        // holding a reference to it sees the new contents.
        if (model.m_ScoreRewardList != null)
        {
            model.m_ScoreRewardList.Clear();
        }
        else
        {
            model.m_ScoreRewardList = new List<ArcheryScoreRewardData>();
        }
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            ErlArray arr3 = arr2.Value[i] as ErlArray;

            long score = ClassStaticEx.ToLong(arr3.Value[0].getValueString());
            List<AwardData> rewardList = new List<AwardData>();
            ErlArray arr4 = arr3.Value[1] as ErlArray;
            for (int j = 0; j < arr4.Value.Length; j++)
            {
                var arr5 = arr4.Value[j] as ErlArray;
                AwardData award = new AwardData(arr5);
                rewardList.Add(award);
            }
            ArcheryScoreRewardData scoreReward = new ArcheryScoreRewardData
            {
                score = score,
                rewardList = rewardList
            };
            model.m_ScoreRewardList.Add(scoreReward);
        }

        // Slot 9 lists rank bands shaped as {minRank, maxRank, [award tuples]}.
        arr2 = (ErlArray)arr1.Value[9];

        if (model.m_RankRewardlist != null)
        {
            model.m_RankRewardlist.Clear();
        }
        else
        {
            model.m_RankRewardlist = new List<ArcheryRankRewardData>();
        }
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            ErlArray arr3 = arr2.Value[i] as ErlArray;

            int minRank = ClassStaticEx.ToInt(arr3.Value[0].getValueString());
            int maxRank = ClassStaticEx.ToInt(arr3.Value[1].getValueString());
            List<AwardData> rewardList = new List<AwardData>();
            ErlArray arr4 = arr3.Value[2] as ErlArray;
            for (int j = 0; j < arr4.Value.Length; j++)
            {
                var arr5 = arr4.Value[j] as ErlArray;
                AwardData award = new AwardData(arr5);
                rewardList.Add(award);
            }
            ArcheryRankRewardData rankReward = new ArcheryRankRewardData()
            {
                minRank = minRank,
                maxRank = maxRank,
                rewardList = rewardList
            };
            model.m_RankRewardlist.Add(rankReward);
        }

        // Slot 10 pairs a purchase count with its price.
        arr2 = (ErlArray)arr1.Value[10];

        if (model.m_CostList != null)
        {
            model.m_CostList.Clear();
        }
        else
        {
            model.m_CostList = new List<ArcheryBuyCountCost>();
        }
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            ErlArray arr3 = arr2.Value[i] as ErlArray;

            ArcheryBuyCountCost cost = new ArcheryBuyCountCost()
            {
                times = ClassStaticEx.ToInt(arr3.Value[0].getValueString()),
                price = ClassStaticEx.ToLong(arr3.Value[1].getValueString()),
            };
            model.m_CostList.Add(cost);
        }

        // Slot 11 holds key/value limit pairs. Only the first pair is examined, and it is applied
        // only when its key is "level"; otherwise m_LimitUserLv keeps its previous value.
        arr2 = (ErlArray)arr1.Value[11];
        if (arr2.Value.Length != 0)
        {
            ErlArray arr3 = arr2.Value[0] as ErlArray;
            if (arr3.Value[0].getValueString().Equals("level"))
                model.m_LimitUserLv = ClassStaticEx.ToInt(arr3.Value[1].getValueString());
        }

        // Slots 12 to 15 are plain scalars: round duration, arrow count, balloon count and the
        // purchase cap.
        model.m_TotalTime = ClassStaticEx.ToFloat(arr1.Value[12].getValueString());
        model.m_CurrentArrowCount = ClassStaticEx.ToInt(arr1.Value[13].getValueString());
        model.m_BalloonCount= ClassStaticEx.ToInt(arr1.Value[14].getValueString());
        model.m_MaxBuyCount = ClassStaticEx.ToInt(arr1.Value[15].getValueString());

        arr1 = activityArr.Value[1] as ErlArray;

        // Any non-zero value marks the explanation as already seen.
        model.m_ExplainFlag = ClassStaticEx.ToInt(arr1.Value[0].getValueString()) != 0;
        model.m_SurplusTimes = ClassStaticEx.ToInt(arr1.Value[1].getValueString());
        model.m_HighestScore = ClassStaticEx.ToLong(arr1.Value[2].getValueString());
        model.m_TotalScore = ClassStaticEx.ToLong(arr1.Value[3].getValueString());
        model.m_RemainBuyCount = ClassStaticEx.ToInt(arr1.Value[4].getValueString());

        // Slot 5 of the progress tuple lists the score thresholds whose rewards have already been
        // claimed.
        arr2 = arr1.Value[5] as ErlArray;
        if (model.m_AlreadyGetList != null)
        {
            model.m_AlreadyGetList.Clear();
            
        }
        else
        {
            model.m_AlreadyGetList = new List<long>();
        }
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            model.m_AlreadyGetList.Add(ClassStaticEx.ToLong(arr2.Value[i].getValueString()));
        }

        // This is called only once every list and counter above is filled, and the ArcheryInitData
        // event follows it.
        model.InitScoreReward();

        GlobalEvent.dispatch(eEventName.ArcheryInitData);
    }

    /// <summary>
    /// 射箭活动开始
    /// </summary>
    /// <param name="type">0:射箭 1:讲解</param>
    public void BattleStart(int type, CallBack call = null)
    {
        // Type 0 starts a round, and type 1 is what the main view sends when the explanation is
        // first opened. Both go to this same endpoint.
        var kv = new ErlKVMessage("/sgame/active_port/active_archery_start");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        kv.addValue("type", new ErlInt(type));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            // Only r_ok replies are handled; any other command leaves the callback uncalled.
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                // no_active gets a fixed tip. Any other non-ok code is looked up as "Archery_"
                // plus the code string.
                if (msg.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
                string str = msg.getValueString();
                if (str != "ok")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_" + str));
                    return;
                }
                // The callback runs only when the reply is a literal ok.
                call?.Invoke();
            }
        });
    }

    /// <summary>
    /// 射箭活动结束
    /// </summary>
    /// <param name="balloonCount">消耗气球个数</param>
    /// <param name="time">时间</param>
    /// <param name="score">分数</param>
    public void BattleEnd(int balloonCount, float time, long score, CallBack call = null)
    {
        var kv = new ErlKVMessage("/sgame/active_port/archery");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        kv.addValue("consume_balls", new ErlInt(balloonCount));
        // Time is truncated toward zero before sending, so 12.7 seconds is sent as 12; the score
        // is likewise narrowed to int.
        kv.addValue("consume_time", new ErlInt((int)time));
        kv.addValue("score", new ErlInt((int)score));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                if (msg.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
                string str = msg.getValueString();
                if (str != "ok")
                {
                    // Running out of balloons still consumes one play locally, and it opens the
                    // dedicated error view instead of a tip.
                    if (str.Equals("active_archery_balls_no_enough"))
                    {
                        model.m_SurplusTimes--;
                        GlobalEvent.dispatch(eEventName.ArcheryErrorShow);
                    }
                    else
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_" + str));
                    return;
                }
                // A successful round uses one remaining play. The model is updated before the
                // callback so the caller reads the new count.
                model.m_SurplusTimes--;
                call?.Invoke();
            }
        });
    }

    /// <summary>
    /// 验证连接
    /// </summary>
    /// <param name="callBack">剩余时间</param>
    public void VerifyConnect(CallBack<float> callBack)
    {
        var kv = new ErlKVMessage("/sgame/active_port/get_start_end_time");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                if (msg.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
                // An ok-path reply carries the remaining activity time as a numeric string, which
                // is parsed to float and passed on. A no_active reply never reaches the callback.
                float leftTime = ClassStaticEx.ToFloat(msg.getValueString());
                callBack?.Invoke(leftTime);
            }
        });
    }

    /// <summary>
    /// 领取射箭积分奖励
    /// </summary>
    public void GetScoreReward(long score, CallBack<List<AwardData>> call = null)
    {
        // A new list is created for each call and filled only on success, so every callback
        // receives its own list.
        var awards = new List<AwardData>();
        var kv = new ErlKVMessage("/sgame/active_port/get_archery_score_award");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        kv.addValue("score", new ErlInt((int)score));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                // A string reply is an error code shown as a tip; an array reply carries the
                // granted items.
                if (msg is ErlString)
                {
                    string valueStr = msg.getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_" + valueStr));
                }
                else
                {
                    ErlArray data = (ErlArray)msg;
                    // Items are taken from the second element of the reply. Within that element,
                    // entries are read from index 1 onward, and each one becomes an AwardData.
                    var arr = data.Value[1] as ErlArray;
                    for (int i = 1; i < arr.Value.Length; i++)
                    {
                        ErlArray itemInfo = (ErlArray)arr.Value[i];
                        AwardData award = new AwardData(itemInfo);
                        awards.Add(award);
                    }
                    call?.Invoke(awards);
                }
            }
        });
    }

    public void BuyPlayCount(int times, CallBack call = null)
    {
        var kv = new ErlKVMessage("/sgame/active_port/buy_archery_times");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        kv.addValue("times", new ErlInt(times));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                if (msg.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
                string str = msg.getValueString();
                if (str != "ok")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_" + str));
                    return;
                }
                // On each successful reply the local counters move by one: one more play and one
                // fewer remaining purchase.
                model.m_SurplusTimes += 1;
                model.m_RemainBuyCount -= 1;
                call?.Invoke();
            }
        });
    }

    public void GetScoreRank(CallBack call = null)
    {
        var kv = new ErlKVMessage("/sgame/active_port/get_rank");
        kv.addValue("active_sid", new ErlInt(model.m_ActivityData.id));
        Access(kv, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var msg = kvmsg.getValue("msg");
                if (msg is ErlString)
                {
                    string valueStr = msg.getValueString();                    
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Archery_" + valueStr));
                }
                else
                {
                    var rankInfo = (ErlArray)msg;

                    // The reply layout is {ownRank, ownHighestScore, [entries]}. The main view
                    // shows a rank of 0 or less as unranked.
                    model.m_RankLevel = ClassStaticEx.ToInt(rankInfo.Value[0].getValueString());
                    model.m_HighestScore = ClassStaticEx.ToLong(rankInfo.Value[1].getValueString());

                    if (model.m_RankList != null)
                    {
                        model.m_RankList.Clear();
                    }
                    else
                    {
                        model.m_RankList = new List<RankData>();
                    }

                    var arr = (ErlArray)rankInfo.Value[2];
                    // Rank numbers come from list position, so the server's order is taken as the
                    // ranking: entry 0 becomes rank 1. Entry columns are id, name, icon, level and
                    // score, and the score is stored in hurt.
                    for (int i = 0; i < arr.Value.Length; i++)
                    {
                        ErlArray arr1 = (ErlArray)arr.Value[i];
                        RankData rankData = new RankData()
                        {
                            rank = i + 1,
                            userId = arr1.Value[0].getValueString(),
                            userName = arr1.Value[1].getValueString(),
                            userIcon = ClassStaticEx.ToInt(arr1.Value[2].getValueString()),
                            userLv = ClassStaticEx.ToInt(arr1.Value[3].getValueString()),
                            hurt = ClassStaticEx.ToLong(arr1.Value[4].getValueString()),
                        };
                        model.m_RankList.Add(rankData);
                    }

                    call?.Invoke();
                }
            }
        });
    }
}
