/*
 * Handles main-line chapter star rewards and extra stage rewards over the network. Each public
 * request stores its callback in its own field. After the base read, Read checks every field in
 * turn, parses the reply's msg for any field that is set, calls that callback and clears it.
 * GetStarAward and GetGainStarAward clear each other's field, so only one of those two replies is
 * parsed. The parsing helpers turn reply arrays into dictionaries or lists, and
 * ResolveChapterStarAwardsDatas also matches entries against the level award config.
 */
using System.Collections.Generic;

/// <summary>
/// 主线副本net
/// </summary>
public class ChapterNet:GameNetBase{

    private CallBack<List<ChapterStarAwardsData>> starAwardsCallBack = null;
    private CallBack<List<AwardData>> getAwardsCallBack = null;
    private CallBack<Dictionary<string, StageExtraGiftData>> stageExtraGiftDataGetCall = null; //副本额外奖励
    private CallBack<List<AwardData>> stageExtraGiftDataGetGainCall = null; //副本额外奖励 领取回调

    public void GetStarAward(CallBack<List<ChapterStarAwardsData>> callback)
    {
        starAwardsCallBack = callback;
        // Clearing the claim callback keeps Read from also parsing this reply as a claim result.
        getAwardsCallBack = null;
        ErlKVMessage kv = new ErlKVMessage("/sgame/duplicate/get_star_award");
        Access(kv);
    }
    /// <summary>
    /// 获得副本额外奖励
    /// </summary>
    /// <param name="callback"></param>
    public void GetExtraAward(CallBack<Dictionary<string, StageExtraGiftData>> callback)
    {
        stageExtraGiftDataGetCall = callback;
        ErlKVMessage kv = new ErlKVMessage("/sgame/duplicate/get_nightmare_award");
        Access(kv);
    }
    /// <summary>
    /// 领取副本额外奖励
    /// </summary>
    /// <param name="callback"></param>
    public void GetGainExtraAward(int sid, int type, CallBack<List<AwardData>> callback)
    {
        stageExtraGiftDataGetGainCall = callback;
        ErlKVMessage kv = new ErlKVMessage("/sgame/duplicate/nightmare_award");
        kv.addValue("sid", new ErlInt(sid));
        kv.addValue("type", new ErlInt(type));
        Access(kv);
    }

    public void GetGainStarAward(string chapter, string index,CallBack<List<AwardData>> callback)
    {
        getAwardsCallBack = callback;
        starAwardsCallBack = null;
        ErlKVMessage kv = new ErlKVMessage("/sgame/duplicate/star_award");
        kv.addValue("chapter", new ErlString(chapter));
        kv.addValue("index", new ErlString(index));
        Access(kv);
    }

    public override void Read(ErlKVMessage message)
    {
        base.Read(message);
        // The fields are checked in a fixed order, and each field that is set parses the same msg
        // value.
        if (starAwardsCallBack != null)
        {
            // An empty star list reaches the callback as null, not as an empty list.
            ErlArray arr = (ErlArray)message.getValue("msg");
            starAwardsCallBack(ResolveChapterStarAwardsDatas(arr));
            starAwardsCallBack = null;
        }

        if (getAwardsCallBack != null)
        {
            List<AwardData> awards = ResolveGetAwardsDatas(message);
            // Null means the server answered with an error string or parsing threw. The claim
            // callback is then skipped but still cleared.
            if (awards != null)
            {
                getAwardsCallBack(awards);
            }
            getAwardsCallBack = null;
        }

        if (stageExtraGiftDataGetCall != null)
        {
            ErlArray arr = (ErlArray)message.getValue("msg");
            stageExtraGiftDataGetCall(returnStageExtraGiftDataGet(arr));
            stageExtraGiftDataGetCall = null;
        }
      
        if (stageExtraGiftDataGetGainCall != null)
        {
            // A string reply is an error code, and an array reply is the list of granted rewards.
            ErlType arr = message.getValue("msg").As<ErlType>();
            if (arr is ErlString)
            {
                string temp = arr.getValueString();
                // Each known code shows a fixed tip and an unknown code shows nothing. A string
                // reply never reaches the callback.
                if (temp.Equals("nightmare_award_not_sid"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "没有该副本ID", UnityEngine.Vector3.zero);
                }
                else if (temp.Equals("not_duplicate_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "没有通关该副本", UnityEngine.Vector3.zero);
                }
                else if (temp.Equals("nightmare_award_run_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "已领取通关奖励", UnityEngine.Vector3.zero);
                }
                else if (temp.Equals("nightmare_award_star_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "已领取星级奖励", UnityEngine.Vector3.zero);
                }
                else if (temp.Equals("nightmare_award_star_check"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, "不满足3星", UnityEngine.Vector3.zero);
                }
               
            }
            else
            {
                stageExtraGiftDataGetGainCall(returnStageExtraGiftGetGain(arr as ErlArray));
            }
            // Cleared on both paths, so a later reply does not reuse this callback.
            stageExtraGiftDataGetGainCall = null;
        }
    }
    /// <summary>
    /// 解析副本额外奖励
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private Dictionary<string, StageExtraGiftData> returnStageExtraGiftDataGet(ErlArray msg)
    {
        ErlType[] infos = msg.Value;
        // No entries gives an empty dictionary rather than null.
        if (infos.Length == 0)
        {
            return new Dictionary<string, StageExtraGiftData>();
        }
        else
        {
            Dictionary<string, StageExtraGiftData> dic = new Dictionary<string, StageExtraGiftData>();
            for (int j = 0; j < infos.Length; j++)
            {
                //解析ErlArray
                ErlArray infoArr = (ErlArray)(infos[j]);
                //sid xing  winAward
                StageExtraGiftData data = new StageExtraGiftData();
                // Each entry is [stage id, star flag, win flag], and a flag is set only when it
                // parses to exactly 1. For example, ["101","1","0"] gives stage 101 with isGetStar
                // true and isGetOneWin false.
                data.stageId = infoArr.Value[0].getValueString();
                if (int.Parse(infoArr.Value[1].getValueString()) == 1)
                {
                    data.isGetStar = true;
                }
                if (int.Parse(infoArr.Value[2].getValueString()) == 1)
                {
                    data.isGetOneWin = true;
                }
                // Dictionary.Add throws if the same stage id arrives twice, which ends the whole
                // parse.
                dic.Add(data.stageId, data);
            }

            return dic;
        }
    }
    /// <summary>
    /// //解析  领取额外奖励后 返回
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private List<AwardData> returnStageExtraGiftGetGain(ErlArray msg)
    {
        List<AwardData> awards = new List<AwardData>();
        ErlType[] infos = msg.Value;
        // An empty reply gives an empty list.
        if (infos.Length == 0)
        {
            return awards;
        }
        else
        {
            for (int i = 0; i < infos.Length; i++)
            {
                // Each entry is an array that AwardData builds from directly, and entries keep the
                // server's order.
                ErlArray infoArr = (ErlArray)(infos[i]); //type Sum
                awards.Add(new AwardData(infoArr));
            }
            return awards;
        }
    }
    /// <summary>
    /// 解析章节3星奖励
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private List<ChapterStarAwardsData> ResolveChapterStarAwardsDatas(ErlArray msg)
    {
        ErlType[] infos = msg.Value;
        // Returns null on an empty reply, unlike the other parsers, which return empty
        // collections.
        if(infos.Length == 0)
        {
            return null;
        }
        else
        {
            List<ChapterStarAwardsData> list = new List<ChapterStarAwardsData>();
            for(int j = 0;j < infos.Length;j++)
            {
                ErlArray infoArr = (ErlArray)(infos[j]);

                // Every config whose chapterId and gear equal the entry's first two strings is
                // added, so one entry can add several configs or none.
                foreach (var item in LevelModel.inst.AwardsConfig)
                {
                    ChapterStarAwardsConfig config = item.Value as ChapterStarAwardsConfig;
                    if (config.chapterId.Equals(infoArr.Value[0].getValueString()) && config.gear.Equals(infoArr.Value[1].getValueString())) {
                        ChapterStarAwardsData cs = new ChapterStarAwardsData(config);
                        list.Add(cs);   
                    }
                }
            }
            return list;
        }
    }
    /// <summary>
    /// 解析领取奖励
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private List<AwardData> ResolveGetAwardsDatas(ErlKVMessage message)
    {
        List<AwardData> list = new List<AwardData>();
        try
        {
            ErlType
                msg = message.getValue("msg");
                
            // An array reply becomes awards, and a string reply is logged and returns null. Any
            // other type falls through and returns the empty list.
            if (msg is ErlArray)
            {
                ErlArray arr = (ErlArray)msg;
                ErlType[] infos = arr.Value;
                if (infos.Length == 0)
                {
                    return list;
                }
                for (int j = 0; j < infos.Length; j++)
                {
                    ErlArray infoArr = (ErlArray)(infos[j]);
                    list.Add(new AwardData(infoArr));
                }
            }
            else if (msg is ErlString)
            {
                Log.error(msg.getValueString());
                return null;
            }
        }
        catch (System.Exception ex)
        {
            // A failed cast or parse in the loop lands here: the exception text goes into a
            // localized tip and null is returned.
            Log.error("服务器错误");
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_28_two", ex.ToString()), UnityEngine.Vector3.zero);
            return null;
        }
        return list;
    }
}
