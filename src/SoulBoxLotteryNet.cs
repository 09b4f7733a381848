/*
 * Sends lucky-draw and draw-log requests for an activity and turns the server replies into model
 * data and callbacks. A draw stores its callback in mCallBack. Its reply arrives through the Read
 * override, which parses the award list into SoulBoxLotteryModel.inst.rewards before calling that
 * callback. A reply without an array raises SoulTimesNotEnough instead. The log request passes its
 * own lambda to Access, so its result goes straight to the caller and shares no state with draws.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoulBoxLotteryNet : GameNetBase
{
    /// <summary>
    /// Callback of the most recent draw. A second draw sent before the first reply replaces it, and
    /// Read calls it only after the model has been refilled.
    /// </summary>
    CallBack mCallBack;

    public void SoulBoxLottery(int actID,int num,CallBack callback)
    {
        this.mCallBack = callback;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/lucky_draw");
        _msg.addValue("active_sid", new ErlInt(actID));
        _msg.addValue("num", new ErlInt(num));
        this.Access(_msg);
    }

    //记录
    public void LotteryLog(int auid , CallBack<List<AwardLogInfo>> call)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
        _msg.addValue("active_sid", new ErlInt(auid));
        _msg.addValue("type", new ErlInt(0));
        // Only "r_ok" replies are handled; any other command ends without calling the callback.
        // Each log entry is an array of unix time, name, type and an argument array.
        Access(_msg, (ErlKVMessage kvmsg) => {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType erlType = kvmsg.getValue("msg");
                if (erlType is ErlArray)
                {
                    List<AwardLogInfo> res = new List<AwardLogInfo>();
                    ErlArray list = (ErlArray)erlType;
                    for (int i = 0; i < list.Value.Length; i++)
                    {
                        ErlArray data = (ErlArray)list.Value[i];
                        AwardLogInfo info = new AwardLogInfo();
                        // s walks the entry's fields in order, so the reads below must keep the
                        // server's field order.
                        int s = 0;
                        info.time = Utils.UnixTimeToDateTime(data.Value[s++].getValueString().ToLong());
                        info.name = data.Value[s++].getValueString();
                        info.type = (data.Value[s++].getValueString()).ToInt();
                        ErlArray arg = (ErlArray)data.Value[s++];
                        // Type 1 carries an award tuple, shown as item name and count. Type 2
                        // carries a value and a RoleConfig key, whose configured name is shown.
                        // Any other type still adds the entry, with arg1 and arg2 left unset.
                        if (info.type == 1)
                        {
                            AwardData ad = new AwardData(arg);
                            info.arg1 = GameUtils.GetItemAndResourceName(ad);
                            info.arg2 = ad.mCount.ToString();
                        }
                        else if (info.type == 2)
                        {

                            info.arg1 = arg.Value[0].getValueString();
                            info.arg2 = GameConfig.get<RoleConfig>(arg.Value[1].getValueString()).name;
                        }
                        res.Add(info);
                    }
                    if (call != null) 
                        call(res);
                }
                else
                {
                    Log.error("type err");
                }
            }
        });
    }

    private void ParseLottery(ErlArray arr)
    {
        // Element 1 of the reply array holds the award list; element 0 is not read here.
        ErlArray content = arr.Value[1] as ErlArray;
        this.SetAwards(content);
    }


    private void SetAwards(ErlArray arr)
    {
        SoulBoxLotteryModel.inst.rewards.Clear();
        LotteryRewardData ad;
        // Rewards sharing a GoodResID are merged into the first one seen by summing RewardAmount.
        // For example, the same resource returned with amounts 3 and 2 becomes one entry of 5.
        Dictionary<string, LotteryRewardData> gottenRewardDic = new Dictionary<string, LotteryRewardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray adarr = arr.Value[i] as ErlArray;
            ad = new LotteryRewardData();
            ad.Analyze(adarr);
            if (gottenRewardDic.ContainsKey(ad.GoodResID))
            {
                gottenRewardDic[ad.GoodResID].RewardAmount += ad.RewardAmount;
            }
            else
            {
                gottenRewardDic.Add(ad.GoodResID, ad);
            }
        }

        foreach (var item in gottenRewardDic.Values)
        {
            SoulBoxLotteryModel.inst.rewards.Add(item);
        }

        // The model list is refilled in the order returned here, with hero rewards first.
        List<LotteryRewardData> sorted = this.SetAwards(SoulBoxLotteryModel.inst.rewards);
        SoulBoxLotteryModel.inst.rewards.Clear();
        SoulBoxLotteryModel.inst.rewards.AddRange(sorted);
    }

    /// <summary>
    /// Partitions the rewards into heroes and the rest, keeping the relative order inside each
    /// group. When there is no hero, the non-hero list is returned as is.
    /// </summary>
    private List<LotteryRewardData> SetAwards(List<LotteryRewardData> ads)
    {
        List<LotteryRewardData> soulArr = new List<LotteryRewardData>();
        List<LotteryRewardData> goodArr = new List<LotteryRewardData>();
        for (int i = 0; i < ads.Count; i++)
        {
            if (ads[i].IsHero) soulArr.Add(ads[i]);
            else goodArr.Add(ads[i]);
        }

        if (soulArr.Count == 0) return goodArr;

        for (int i = 0; i < goodArr.Count; i++)
        {
            soulArr.Add(goodArr[i]);
        }

        return soulArr;
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);

        // An array under "msg" means the draw succeeded; anything else, such as a string reply, is
        // treated as not enough draw times.
        ErlArray array = msg.getValue("msg") as ErlArray;

        if (array != null)
        {
            this.ParseLottery(array);

            if (this.mCallBack != null) this.mCallBack();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SoulTimesNotEnough);
        }
    }
}
