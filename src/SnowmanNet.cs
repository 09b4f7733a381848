/*
 * Parses the snowman activity's configuration and player state into the shared SnowmanModel
 * singleton and wraps the activity's server requests. ReadInfo has to run first, because it sets
 * model.actSid, which each request sends as active_sid. Each request passes Access a lambda that
 * forwards the reply, together with the caller's callback, to a private handler. That handler
 * checks for an r_ok command before it updates the model or runs the callback. InitRollTips
 * registers a push listener that either adds a marquee entry or, on the value "-1", refetches the
 * server-wide count and then dispatches a success event.
 */
using System.Collections.Generic;
using System;
public class SnowmanNet : GameNetBase {
    /// <summary>
    /// Holds the last value received by the push listener and is read only inside that listener.
    /// </summary>
    private string mCacheValue;
    public void ReadInfo(ErlArray arr, ActivityData data)
    {
        
        SnowmanModel model = SnowmanModel.inst;
        model.actSid = data.id;
        model.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end is the start plus operationTime seconds; for example, an operationTime of 86400
        // ends the activity one day after it starts.
        model.overTime = model.startTime.AddSeconds(data.operationTime);

        ErlArray config = arr.Value[0] as ErlArray;
        // arr[0] holds the configuration, and its element at index 8 is an array of sections: [0]
        // common settings, [1] progress rewards, [2] rank rewards, [3] distribution rewards.
        config = config.Value[8] as ErlArray;
        ErlArray common = config.Value[0] as ErlArray;
        //雪球模型
        model.SnowballSid = common.Value[1].getValueString();
        //进度奖励
        model.ProgressClear();
        common = config.Value[1] as ErlArray;
        ErlArray element;
        SnowmanProData progressData;
        for (int i = 0; i < common.Value.Length; i++)
        {
            element = common.Value[i] as ErlArray;
            // Each progress entry is read as [id, unused, awards], and its 1-based position in the
            // array is passed to SnowmanProData.
            progressData = new SnowmanProData(element.Value[0].getValueString(), i + 1);
            element = element.Value[2] as ErlArray;
            for (int j = 0; j < element.Value.Length; j++)
            {
                progressData.awards.Add(new AwardData(element.Value[j] as ErlArray));
            }
            model.SetProgress(progressData);
        }
        //排行奖励
        common = config.Value[2] as ErlArray;
        model.rankList.Clear();
        MagicMirAwardData magicData;
        // tempStart is the first rank not yet covered, and each entry's first element is the last
        // rank of its band.
        int tempStart = 1;
        int tempEnd = 1;
        for (int i = 0; i < common.Value.Length; i++)
        {
            element = common.Value[i] as ErlArray;
            magicData = new MagicMirAwardData();
            tempEnd = ClassStaticEx.ToInt(element.Value[0].getValueString());
            // A one-rank band shows a single number and keeps that rank, while a wider band shows
            // a range and uses rank -1. Thresholds 1, 3, 10 give the bands "1", "2~3" and "4~10".
            if (tempEnd - tempStart == 0)
            {
                magicData.show = tempEnd.ToString();
                magicData.rank = tempEnd;
            }
            else {
                magicData.rank = -1;
                magicData.show = string.Format("{0}~{1}", tempStart, tempEnd);
            }
            tempStart = tempEnd + 1;
            element = element.Value[1] as ErlArray;
            for (int j = 0; j < element.Value.Length; j++)
            {
                magicData.awards.Add(new AwardData(element.Value[j] as ErlArray));
            }
            model.rankList.Add(magicData);
        }
        //发放奖励
        common = config.Value[3] as ErlArray;
        model.awardList.Clear();
        for (int i = 0; i < common.Value.Length; i++)
        {
            element = common.Value[i] as ErlArray;
            magicData = new MagicMirAwardData();
            // The rank is just the 1-based position, and the entry's first element is kept as a
            // string sid.
            magicData.rank = i + 1;
            magicData.sid = element.Value[0].getValueString();
            element = element.Value[1] as ErlArray;
            for (int j = 0; j < element.Value.Length; j++)
            {
                magicData.awards.Add(new AwardData(element.Value[j] as ErlArray));
            }
            model.awardList.Add(magicData);
        }
        //本人信息
        arr = arr.Value[1] as ErlArray;
        //全服数量
        model.allCount = ClassStaticEx.ToInt(arr.Value[0].getValueString());
        //个人数量
        model.playerCount = ClassStaticEx.ToInt(arr.Value[1].getValueString());
        //进度奖励领取
        common = arr.Value[2] as ErlArray;
        // arr now holds player state: [0] server-wide count, [1] player count, [2] claimed
        // progress ids, [3] claimed distribution ids. Each claimed id is handed to the model one
        // at a time.
        for (int i = 0; i < common.Value.Length; i++)
        {
            model.CheckProgressGet(common.Value[i].getValueString());
        }
       // 发放奖励领取
        common = arr.Value[3] as ErlArray;
        for (int i = 0; i < common.Value.Length; i++)
        {
            model.CheckAwardGet(common.Value[i].getValueString());
        }

        //发送通知，雪人节活动信息就绪
        GlobalEvent.dispatch(eEventName.SnowmanMainUiShow);
    }

    /// <summary>
    /// 初始化走马灯
    /// </summary>
    public void InitRollTips() {
        GlobalNet.addEvent("active_snowman", (ErlKVMessage k, Connect v) =>
        {
            // Only the first value of the pushed message is read, as a string.
            mCacheValue = ((ErlType)k.Value[0]).getValueString();
            //最终结果
            if (mCacheValue.Equals("-1"))
            {
                // The final result refetches the server-wide count before SnowmanDevoteSuccess is
                // dispatched, so listeners see the updated allCount.
                GetProgressCount(() =>
                {
                    GlobalEvent.dispatch(eEventName.SnowmanDevoteSuccess);
                });
            }
            else
            {
                // Any other value becomes a marquee entry, and listeners are then told to show it.
                SnowmanModel.inst.AddRoll(mCacheValue);
                GlobalEvent.dispatch(eEventName.SnowmanTipsMessage);
            }
        }, false);
    }

    /// <summary>
    /// 活动刷完进度，重新拉一次取值
    /// </summary>
    public void GetProgressCount(CallBack callback)
    {
        ErlKVMessage data = new ErlKVMessage("/sgame/active_port/get_active_info");
        data.addValue("active_sid", new ErlInt(SnowmanModel.inst.actSid));
        // The lambda binds the caller's callback so the handler can run it after storing the
        // count.
        Access(data, (ErlKVMessage kvm) => GetCountCallBack(kvm, callback));
    }
    private void GetCountCallBack(ErlKVMessage msg, CallBack callback)
    {
        // Replies other than r_ok are ignored, and the callback is not run.
        if (msg.Cmd.Equals("r_ok"))
        {
            // The reply's msg value is parsed as the new server-wide count.
            SnowmanModel.inst.allCount = ClassStaticEx.ToInt(msg.getValue("msg").getValueString());
           if (callback != null) callback();
        }
    }

    /// <summary>
    /// 使用按钮扣除道具
    /// </summary>
    public void UseItem(int num, CallBack callback)
    {
        ErlKVMessage data = new ErlKVMessage("/sgame/active_port/consume_snowman_prop");
        data.addValue("active_sid", new ErlInt(SnowmanModel.inst.actSid));
        data.addValue("num", new ErlInt(num));
        Access(data, (ErlKVMessage kvm) => UseItemCallBack(kvm, callback));
    }
    private void UseItemCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var temp = msg.getValue("msg");
            // Besides the r_ok command, the msg value has to be the string ok before the callback
            // runs.
            if (temp.getValueString().Equals("ok"))
            {
                if (callback != null) callback();
            }
        }
    }

    /// <summary>
    /// 领取达到分数奖励
    /// </summary>
    public void GetAward(string sid, CallBack callback)
    {
        ErlKVMessage data = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        data.addValue("active_sid", new ErlInt(SnowmanModel.inst.actSid));
        // The sid string is converted to an int and sent under the key score.
        data.addValue("score", new ErlInt(ClassStaticEx.ToInt(sid)));
        Access(data, (ErlKVMessage kvm) => GetAwardCallBack(kvm, callback));
    }
    private void GetAwardCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// 获得雪球排行
    /// </summary>
    public void GetRank(CallBack callback)
    {
        ErlKVMessage data = new ErlKVMessage("/sgame/active_port/get_rank");
        data.addValue("active_sid", new ErlInt(SnowmanModel.inst.actSid));
        Access(data, (ErlKVMessage kvm) => GetRankCallBack(kvm, callback));
    }

    private void GetRankCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var model = SnowmanModel.inst;
            // The list is cleared before parsing, so it holds only the latest reply. If element 1
            // is not an ErlList, the list stays empty, but rankCount is still set and the callback
            // still runs.
            model.rankUsers.Clear();
            var info = msg.Value[1] as ErlArray;
            // info[0] is the count, and info[1] lists entries of [uid, name, icon, level, vip,
            // count].
            model.rankCount = ClassStaticEx.ToInt(info.Value[0].getValueString());
            ErlArray arr;
            if (info.Value[1] is ErlList)
            {
                ErlList rankList = info.Value[1] as ErlList;
                MYRankData data;
                for (int i = 0; i < rankList.Value.Length; i++)
                {
                    data = new MYRankData();
                    arr = rankList.Value[i] as ErlArray;
                    // The rank comes from list order, starting at 1.
                    data.rank = i + 1;
                    data.Uid = arr.Value[0].getValueString();
                    data.name = arr.Value[1].getValueString();
                    data.icon = arr.Value[2].getValueString();
                    data.lv = StringKit.toInt(arr.Value[3].getValueString());
                    data.vip = StringKit.toInt(arr.Value[4].getValueString());
                    data.count = StringKit.toInt(arr.Value[5].getValueString());
                    model.rankUsers.Add(data);
                }
            }
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// 领取排行奖励
    /// </summary>
    public void GetGiveAward(string sid, CallBack callback)
    {
        ErlKVMessage data = new ErlKVMessage("/sgame/active_port/get_score_award");
        data.addValue("active_sid", new ErlInt(SnowmanModel.inst.actSid));
        // The sid string is converted to an int and sent under the key sid.
        data.addValue("sid", new ErlInt(ClassStaticEx.ToInt(sid)));
        Access(data, (ErlKVMessage kvm) => GiveAwardCallBack(kvm, callback));
    }
    private void GiveAwardCallBack(ErlKVMessage msg, CallBack callback)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var temp = msg.getValue("msg");
            // This uses the same two-step check as UseItemCallBack: r_ok first, then a msg value
            // of ok.
            if (temp.getValueString().Equals("ok"))
            {
                if (callback != null) callback();
            }
        }
    }
}
