/*
 * Turns the anniversary snowman activity payload into the shared AnniversarySnowmanModel
 * singleton, and sends the contribute, count, award, give-award and rank requests. ReadInfo clears
 * and rebuilds the progress stages, rank tiers and score awards, then sets the counts and marks
 * claimed entries; the marking relies on those lists being built first. InitRollTips subscribes to
 * a server push that either appends a roll tip or triggers a count refresh. Request callbacks run
 * only on an "r_ok" reply, and the item-use and give-award callbacks also require an "ok" body.
 */
using System;

using System.Collections.Generic;

using UnityEngine;


public class AnniversarySnowmanNet : GameNetBase
{
    /// <summary>
    /// There is no null check. arr.Value[0].Value[8] holds [snowball entry, stages, rank tiers,
    /// score awards], and arr.Value[1] holds [allCount, playerCount, claimed stage ids, claimed
    /// award ids].
    /// </summary>
    public void ReadInfo(ErlArray arr,ActivityData data)
    {
        var m = AnniversarySnowmanModel.inst;

        m.activeData = data;
        m.actSid = data.id;
        m.startTime = Utils.UnixTimeToDateTime(data.startTime);
        m.overTime = m.startTime.AddSeconds(data.operationTime);

        ErlArray value;
        ErlArray sub;
        ErlArray subChild;

        value = arr.Value[0] as ErlArray;
        value = value.Value[8] as ErlArray; //GlobalVar

        sub = value.Value[0] as ErlArray;
        m.SnowballSid = sub.Value[1].getValueString();

        // Clearing first keeps a repeated ReadInfo from piling stages on top of the old ones.
        m.ProgressClear();

        sub = value.Value[1] as ErlArray;//Config
        AnniversarySnowmanProData proData;
        MagicMirAwardData awardData;
        int temp, temp2;

        //bar
        for (int i = 0; i < sub.Value.Length; i++)
        {
            subChild = sub.Value[i] as ErlArray;
   
            // Each stage is built from its id and a 1-based position. Element [1] of the entry is
            // not read, and element [2] holds the awards.
            proData = new AnniversarySnowmanProData(subChild.Value[0].getValueString(),i+1);

            subChild = subChild.Value[2] as ErlArray;

            for (int j = 0; j < subChild.Value.Length; j++)
            {
                proData.awards.Add(new AwardData(subChild.Value[j] as ErlArray));
            }
            m.SetProgress(proData);
        }

        //rank
        sub = value.Value[2] as ErlArray;
        m.rankList.Clear();
        // temp holds the first rank not yet covered by an earlier tier.
        temp = 1;
        for (int i = 0; i < sub.Value.Length; i++)
        {
            subChild = sub.Value[i] as ErlArray;

            awardData = new MagicMirAwardData();
            temp2 = subChild.Value[0].getValueString().ToInt();

            // Each entry gives a tier's upper rank bound, and the tier starts right after the
            // previous bound. For example, bounds 1, 2, 5 produce "1" with rank 1, "2" with rank
            // 2, and "3~5" with rank -1, where -1 marks a range.
            if (temp2 - temp == 0)
            {
                awardData.show = temp2.ToString();
                awardData.rank = temp2;
            }
            else
            {
                awardData.rank = -1;
                awardData.show = string.Format("{0}~{1}", temp, temp2);
            }
            temp = temp2+1;

            subChild = subChild.Value[1] as ErlArray;

            for (int j = 0; j < subChild.Value.Length; j++)
            {
                awardData.awards.Add(new AwardData(subChild.Value[j] as ErlArray));
            }
            m.rankList.Add(awardData);
        }

        //score
        sub = value.Value[3] as ErlArray;
        m.awardList.Clear();
        for (int i = 0; i < sub.Value.Length; i++)
        {
            subChild = sub.Value[i] as ErlArray;
            awardData = new MagicMirAwardData();

            // rank is the 1-based list position. sid is the entry's first field, which GetAward
            // later converts to an int and sends as "score".
            awardData.rank = i + 1;
            awardData.sid = subChild.Value[0].getValueString();

            subChild = subChild.Value[1] as ErlArray;

            for (int j = 0; j < subChild.Value.Length; j++)
            {
                awardData.awards.Add(new AwardData(subChild.Value[j] as ErlArray));
            }

            m.awardList.Add(awardData);
        }

        //state
        value = arr.Value[1] as ErlArray;
        m.allCount = value.Value[0].getValueString().ToInt();
        m.playerCount = value.Value[1].getValueString().ToInt();

        //barGetState
        sub = value.Value[2] as ErlArray;
        // Marks stages the player already claimed. This works only because SetProgress has already
        // filled the stages above.
        for (int i = 0; i < sub.Value.Length; i++)
        {
            m.CheckProgressGet(sub.Value[i].getValueString());
        }

        // Marks score awards already claimed, checked against the awardList built above.
        sub = value.Value[3] as ErlArray;
        for (int i = 0; i < sub.Value.Length; i++)
        {
            m.CheckAwardGet(sub.Value[i].getValueString());
        }

        GlobalEvent.dispatch(eEventName.AnniversarySnowmanMainUiShow);
        GlobalEvent.dispatch(eEventName.AnniversaryMainRefresh);
    }

    /// <summary>
    /// Holds the value from the most recent push.
    /// </summary>
    string mCacheValue;
    public void InitRollTips()
    {
        // The push's first value "-1" triggers a refresh of the total count and then a
        // devote-success event. Any other value is added to the model as a roll tip.
        GlobalNet.addEvent("active_anniversary_cake", (k, v) =>
        {
            mCacheValue = ((ErlType)k.Value[0]).getValueString();
            if (mCacheValue.Equals("-1"))
            {
                GetProgressCount(() => { GlobalEvent.dispatch(eEventName.AnniversarySnowmanDevoteSuccess); });
            }
            else
            {
                AnniversarySnowmanModel.inst.AddRoll(mCacheValue);
                GlobalEvent.dispatch(eEventName.AnniversarySnowmanTipsMessage);
            }
        },false);
    }

    //Get-a-request
    public void GetProgressCount(CallBack callback)
    {
        // Fetches the total contribution count. callback runs after allCount is updated.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_active_info");
        msg.addValue("active_sid", new ErlInt(AnniversarySnowmanModel.inst.actSid));
        Access(msg, kvm => GetCountCallBack(kvm, callback));
    }

    void GetCountCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // The reply body is a single number read as a string.
            AnniversarySnowmanModel.inst.allCount = msg.getValue("msg").getValueString().ToInt();
            if (callback != null) callback();
        }
    }

    public void UseItem(int num,CallBack callback)
    {
        // Contributes num items. callback runs only when the reply body is "ok", and the model is
        // not changed here.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/anniversary_cake");
        msg.addValue("active_sid", new ErlInt(AnniversarySnowmanModel.inst.actSid));
        msg.addValue("num", new ErlInt(num));
        Access(msg, kvm => UseItemCallBack(kvm,callback));
    }

    void UseItemCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType res = msg.getValue("msg");

            if (res.getValueString().Equals("ok"))
            {
                if (callback != null) callback();
            }
        }
    }

    //get-gift
    public void GetAward(string sid, CallBack callback)
    {
        // The string sid is converted to an int and sent as "score".
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(AnniversarySnowmanModel.inst.actSid));
        msg.addValue("score", new ErlInt(sid.ToInt()));
        Access(msg, kvm => GetAwardCallBack(kvm, callback));
    }

    void GetAwardCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // Runs on any "r_ok" reply, without checking the body.
            if (callback != null) callback();
        }
    }

    //rank
    public void GetRank(CallBack callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(AnniversarySnowmanModel.inst.actSid));
        Access(msg, kvm => GetRankCallBack(kvm,callback));
    }

    /// <summary>
    /// The reply's Value[1] is [rankCount, list]. rankUsers is cleared first, so old entries go
    /// away even if the list is missing. Each user's rank is its list position plus one. callback
    /// runs on "r_ok" whether or not a list came back.
    /// </summary>
    void GetRankCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var m = AnniversarySnowmanModel.inst;
            m.rankUsers.Clear();

            ErlArray value;
            ErlArray rank;
            value = msg.Value[1] as ErlArray;
            m.rankCount = value.Value[0].getValueString().ToInt();
            if (value.Value[1] is ErlList)
            {
                MYRankData data;
                ErlList list = value.Value[1] as ErlList;
                for (int i = 0; i < list.Value.Length; i++)
                {
                    data = new MYRankData();
                    rank = list.Value[i] as ErlArray;
                    data.rank = i + 1;

                    data.Uid = rank.Value[0].getValueString();
                    data.name = rank.Value[1].getValueString();
                    data.icon = rank.Value[2].getValueString();
                    data.lv = rank.Value[3].getValueString().toInt();
                    data.vip = rank.Value[4].getValueString().toInt();
                    data.count = rank.Value[5].getValueString().toInt();

                    m.rankUsers.Add(data);
                }
            }
            if (callback != null) callback();

        }
    }

    //give
    public void GetGiveAward(string sid, CallBack callback)
    {
        // Sends the sid as an int under "sid". callback runs only when the reply body is "ok".
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_score_award");
        msg.addValue("active_sid", new ErlInt(AnniversarySnowmanModel.inst.actSid));
        msg.addValue("sid", new ErlInt(sid.ToInt()));
        Access(msg, kvm => GiveAwardCallBack(kvm, callback));
    }

    void GiveAwardCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType res = msg.getValue("msg");

            if (res.getValueString().Equals("ok"))
            {
                if (callback != null) callback();
            }
        }
    }
}
