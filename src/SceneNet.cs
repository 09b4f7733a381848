/*
 * Sends the client's scene and duplicate requests and parses the server replies that come back.
 * Each request method stores its callback in a field, builds a key-value message and calls Access.
 * Read then checks the pending callback fields in a fixed order, serves the first non-null one and
 * clears it, so each reply is handled by at most one callback. The parsing helpers turn nested
 * ErlArray tuples into chapter dictionaries, sweep records and award lists, and some of them also
 * update shared models such as UserInfoModel, GameStoreModel and LevelModel. InitData and
 * InitAwards parse data handed in by other code, without sending a request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneNet : GameNetBase
{
    public SceneNet()
    {
        // The duplicate-info path is the only entry placed in the base class's
        // ReconnectAutoAccessList set.
        ReconnectAutoAccessList = new HashSet<string>(){                                                                        
            "/sgame/duplicate/get_duplicate_info",
        };
    }

    /// <summary>
    /// Set by GetDuplicateInfo or InitData and cleared after one use. It receives the chapter
    /// dictionary and the parsed day value.
    /// </summary>
    private CallBack<Dictionary<string, ChapterData>, int> mmCallback;
    private object[] args;

    /// <summary>
    /// 获取副本信息
    /// </summary>
    /// <param name="callback"></param>
    public void GetDuplicateInfo(CallBack<Dictionary<string, ChapterData>, int> callback)
    {
        // The callback is stored before Access so that Read can find it when the reply arrives. A
        // second call made before that reply replaces the first callback.
        mmCallback = callback;
        ErlKVMessage message = new ErlKVMessage("/sgame/duplicate/get_duplicate_info");
        Access(message);
    }

    CallBack<SweepData> sweepCallBack;
    /// <summary>
    /// 场景扫荡
    /// </summary>
    public void Sweep(string sid, string num, CallBack<SweepData> callback)
    {
        sweepCallBack = callback;
        ErlKVMessage message = new ErlKVMessage("/sgame/duplicate/sweep");
        // The sid and number are both sent as ErlString values, not as integers.
        message.addValue("sid", new ErlString(sid));
        message.addValue("number", new ErlString(num));
        Access(message);
    }

    CallBack<ErlArray> enterCallback;
    CallBack<ErlKVMessage> resetCallback;
    /// <summary>
    /// 重置挑战次数
    /// </summary>
    public void AddNum(string sid, CallBack<ErlKVMessage> callback)
    {
        // Read hands this callback the raw reply message without parsing it.
        resetCallback = callback;
        ErlKVMessage message = new ErlKVMessage("/sgame/duplicate/reset_num");
        message.addValue("sid", new ErlString(sid));
        Access(message);
    }

    #region 时装副本

    CallBack<List<AwardData>> clothSweepCallBack;
    /// <summary>
    /// 扫荡
    /// </summary>
    /// <param name="sid">场景ID</param>
    /// <param name="diff">难度</param>
    /// <param name="num">次数</param>
    /// <param name="call"></param>
    public void ClothSweep(int sid, int diff, int num, CallBack<List<AwardData>> call)
    {
        clothSweepCallBack = call;
        // Unlike Sweep, this request sends its values as ErlInt under the keys sceneid, difficulty
        // and number.
        ErlKVMessage message = new ErlKVMessage("/sgame/cloth_challenge/sweep");
        message.addValue("sceneid", new ErlInt(sid));
        message.addValue("difficulty", new ErlInt(diff));
        message.addValue("number", new ErlInt(num));
        Access(message);
    }

    #endregion

    public override void Read(ErlKVMessage message)
    {
        // base.Read runs first, before any callback here is looked at.
        base.Read(message);
        // The else-if chain sets the priority: if a duplicate-info callback and a sweep callback
        // are both pending, the next reply goes to the duplicate-info one.
        if (mmCallback != null)
        {
            if (message.getValue("msg") is ErlArray)
            {
                // The day comes from a separate "day" key. int.Parse throws if that value is not
                // numeric.
                int day = int.Parse(message.getValue("day").getValueString());
                ErlArray msg = (ErlArray)message.getValue("msg");
                mmCallback(ResolveChapters(msg), day);
            }
            // The callback is cleared even when msg is not an array, so on such a reply it is
            // dropped without being called.
            mmCallback = null;
        }
        // 扫荡数据
        else if (sweepCallBack != null)
        {
            // ResolveSweepData returns null on error or empty data, and the callback is still
            // called with that null.
            sweepCallBack(ResolveSweepData(message));
            sweepCallBack = null;
        }
        else if (enterCallback != null)
        {
            if (message.getValue("msg") is ErlArray)
            {
                enterCallback((message.getValue("msg") as ErlArray));
            }
            else
            {
                // A condition_limit reply shows tip ScriptLang_729, and any other non-array reply
                // shows ScriptLang_691.
                if (message.getValue("msg").getValueString().Equals("condition_limit"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_729"),Vector3.zero);
                }
                else
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("ScriptLang_691"),Vector3.zero);
                }
            }
            enterCallback = null;
        }
        // 重置挑战次数
        else if (resetCallback != null)
        {
            // The whole message is passed on, so the caller reads its fields itself.
            resetCallback(message);
            resetCallback = null;
        }
        //时装副本-扫荡
        else if(clothSweepCallBack != null)
        {
            if (message.getValue("msg") is ErlArray)
            {
                // The callback runs only when msg is an array. Otherwise it is cleared without
                // being called.
                clothSweepCallBack(ReadAward(message.getValue("msg") as ErlArray));
            }            
            clothSweepCallBack = null;
        }
    }

    /// <summary>
    /// 初始化场景章节和每日开放状态
    /// </summary>
    /// <param name="msg"></param>
    public void InitData(ErlArray msg, CallBack<Dictionary<string, ChapterData>, int> callback)
    {
        // A null msg returns before the callback is stored, so mmCallback keeps its earlier value.
        if (msg == null)
            return;

        mmCallback = callback;
        if (mmCallback != null)
        {
            // The data is laid out as msg.Value[0], the chapter tuples, and msg.Value[1], the day.
            // The callback runs at once and is then cleared.
            int day = int.Parse(msg.Value[1].getValueString());
            mmCallback(ResolveChapters(msg.Value[0] as ErlArray), day);
            mmCallback = null;
        }
    }

    public void InitAwards(ErlArray msg)
    {
        if (msg == null)
            return;

        // The result is null when msg has no entries, and that case is skipped below.
        List<ChapterStarAwardsData> data = ResolveChapterStarAwardsDatas(msg);
        if (data != null && data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // This looks up the chapter in LevelModel.inst.ChapterDatas; the dictionary
                // indexer throws if the claimed chapter is not loaded. Every award in that chapter
                // with a matching Gear is marked as claimed.
                List<ChapterStarAwardsData> aDatas = LevelModel.inst.ChapterDatas[data[i].ChapterId].Awards;
                for (int j = 0; j < aDatas.Count; j++)
                {
                    if (aDatas[j].Gear.Equals(data[i].Gear))
                    {
                        aDatas[j].IsGet = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 已领取的章节星级奖励
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private List<ChapterStarAwardsData> ResolveChapterStarAwardsDatas(ErlArray msg)
    {
        // Each entry is a [chapterId, gear] tuple. The code returns null, not an empty list, when
        // there are no entries.
        ErlType[] types = msg.Value;
        if (types.Length == 0)
            return null;

        List<ChapterStarAwardsData> chapterAwardList = new List<ChapterStarAwardsData>();
        for (int i = 0; i < types.Length; i++)
        {
            ErlArray array = (ErlArray)types[i];
            // Every award config is scanned for every entry, matching on both the chapter id and
            // the gear string, so the cost grows with entries times configs.
            foreach (KeyValuePair<string, ConfigData> item in LevelModel.inst.AwardsConfig)
            {
                ChapterStarAwardsConfig config = item.Value as ChapterStarAwardsConfig;
                if (config.chapterId.Equals(array.Value[0].getValueString()) && config.gear.Equals(array.Value[1].getValueString()))
                {
                    chapterAwardList.Add(new ChapterStarAwardsData(config));
                }
            }
        }
        return chapterAwardList;
    }

    private Dictionary<string, ChapterData> ResolveChapters(ErlArray msg)
    {
        // Returns null for an empty array. Callers pass that null straight on to their callback.
        ErlType[] types = msg.Value;
        if (types.Length == 0)
            return null;

        Dictionary<string, ChapterData> chapters = new Dictionary<string, ChapterData>();
        for (int i = 0; i < types.Length; i++)
        {
            ErlArray array = (ErlArray)types[i];
            // Each non-empty tuple must hold at least seven values in this fixed order. A shorter
            // tuple throws an index error.
            if (array.Value.Length == 0)
                continue;

            string levelId = array.Value[0].getValueString();
            string getNum = array.Value[1].getValueString();   // time 领取次数
            string day = array.Value[2].getValueString();
            string times = array.Value[3].getValueString();  // runt
            string star = array.Value[4].getValueString();
            string resetTimes = array.Value[5].getValueString();
            string resetIndex = array.Value[6].getValueString();

            // A level is silently dropped when its id has no LevelConfig, or when its chapter is
            // missing from ChapterConfig.
            LevelConfig c_level = Config.get<LevelConfig>(levelId);
            if (c_level != null)
            {
                LevelData levelData = new LevelData(c_level);
                levelData.Day = int.Parse(day);
                levelData.Times = int.Parse(times);
                levelData.Star = int.Parse(star);
                levelData.ResetTimes = int.Parse(resetTimes);
                // The stored index is the received value plus one, so a 0 from the server becomes
                // 1.
                levelData.ResetIndex = int.Parse(resetIndex) + 1;
                ConfigData data = null;
                if (Config.getConfig("ChapterConfig").TryGetValue(levelData.ChapterId, out data))
                {
                    ChapterConfig config = (ChapterConfig)data;
                    // A new ChapterData is built for each level. It is kept only for the first
                    // level of its chapter, and later levels are appended to the chapter already
                    // stored.
                    ChapterData chapterData = new ChapterData(config);
                    if (chapters.ContainsKey(chapterData.Id))
                    {
                           chapters[chapterData.Id].Levels.Add(levelData);
                    }
                    else
                    {
                        chapterData.Levels.Add(levelData);
                        chapters.Add(chapterData.Id, chapterData);
                    }
                }
            }
        }
        // The dictionary is rebuilt with keys inserted in string order, so "10" comes before "2".
        chapters = chapters.OrderBy(r => r.Key).ToDictionary(r => r.Key, r => r.Value);
        return chapters;
    }

    private SweepData ResolveSweepData(ErlKVMessage message)
    {
        try
        {
            // The expected layout is [total runs, per-run awards, shop trigger, pve point value,
            // pve time]. A string in slot 0 signals an error instead.
            ErlType type = message.getValue("msg");

            if (type is ErlArray)
            {
                ErlArray arr = (ErlArray)message.getValue("msg");
                ErlType[] arrayType = arr.Value;
                if (arrayType.Length == 0)
                {
                    return null;
                }
                else
                {
                    if (arrayType[0] is ErlString && arrayType[0].getValueString().Equals("condition_limit"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_729"), Vector3.zero);
                        return null;
                    }
                    else if (arrayType[0] is ErlString && arrayType[0].getValueString().Equals("pve_err"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_729"), Vector3.zero);
                        return null;
                    }
                    else
                    {
                        ErlArray array = type as ErlArray;
                        SweepData swData = new SweepData();

                        // 扫荡总次数
                        int total = int.Parse(array.Value[0].getValueString());
                        swData.TotalTimes = total;

                        // 每次奖励主体    经验 铜钱    星云   物品
                        ErlArray allArray = (ErlArray)(array.Value[1]);
                        // The server reports the cumulative role exp after each run, so
                        // subtracting the running total gives that run's gain. For example, with
                        // current exp 1000 and runs reporting 1200 and then 1500, the gains are
                        // 200 and 300.
                        long roleExps = UserInfoModel.inst.Exp;
                        for (int i = 0; i < allArray.Value.Length; i++)
                        {
                            // 每次的奖励 
                            SweepData.SweepAward award = new SweepData.SweepAward();

                            // Run numbers start at 1.
                            award.bount = i + 1;
                            ErlArray awardArr = (ErlArray)allArray.Value[i];

                            for (int j = 0; j < awardArr.Value.Length; j++)
                            {
                                ErlArray countArray = (ErlArray)awardArr.Value[j];
                                if (countArray.Value[0].getValueString().Equals("role_exp"))
                                {
                                    award.roleExp = Utils.StrToLong(countArray.Value[1].getValueString()) - roleExps;
                                    roleExps += award.roleExp;
                                }
                                else if (countArray.Value[0].getValueString().Equals("role_money"))
                                {
                                    award.roleMoney = Utils.StrToInt(countArray.Value[1].getValueString());
                                }
                                else if (countArray.Value[0].getValueString().Equals("nebula"))
                                {
                                    award.nebula = Utils.StrToInt(countArray.Value[1].getValueString());
                                }
                                else if (countArray.Value[0].getValueString().Equals("prop"))
                                {
                                    // 物品
                                    string id = countArray.Value[1].getValueString();
                                    int count = int.Parse(countArray.Value[2].getValueString());
                                    if (award.prop == null)
                                        award.prop = new Dictionary<string, ItemData>();
                                    // Repeated entries for the same item id within one run are
                                    // added into one count.
                                    if (award.prop.ContainsKey(id))
                                    {
                                        award.prop[id].count = award.prop[id].count + count;
                                    }
                                    else
                                    {
                                        ItemData data = new ItemData(id);
                                        if (data != null)
                                        {
                                            data.count = count;
                                            award.prop.Add(id, data);
                                        }
                                        else
                                        {
                                            Log.l("扫荡奖励物品：" + countArray.Value[1].getValueString() + "找不到对应物品");
                                        }
                                    }
                                }
                            }
                            swData.Awards.Add(award);
                        }                        

                        // The flag becomes true only when slot 2 equals 1.
                        GameStoreModel.inst.SMShopIsTrigger = Utils.StrToInt(arrayType[2].getValueString()) == 1;

                        int sweepConsumPVEPoint = Utils.StrToInt(arrayType[3].getValueString());
                        long sverPveTime = Utils.StrToLong(arrayType[4].getValueString());
                        // The model values are updated before returning, and the change events are
                        // sent afterwards so that listeners read the new values.
                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, sweepConsumPVEPoint);
                        UserInfoModel.inst.SetInitPveTime(sverPveTime, sweepConsumPVEPoint);
                        GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);

                        return swData;
                    }
                }
            }
            else
            {
                Log.error("扫荡数据错误");
            }
        }
        catch (Exception ex)
        {
            // Any parsing exception is logged and null is returned. Model updates already made
            // before the exception stay in place.
            Log.error("客户端错误" + ex);
        }

        return null;
    }

    /// <summary>
    /// 获得奖励数据
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    private List<AwardData> ReadAward(ErlArray arr)
    {
        List<AwardData> awardsDate = new List<AwardData>();
        // The award entries are read from slot 2 of the array, as an ErlList.
        ErlList awardList = arr.Value[2] as ErlList;        
        for (int i = 0; i < awardList.Value.Length;i++ )
        {
            ErlArray awardArray = awardList.Value[i] as ErlArray;
            ErlAtom awardType = awardArray.Value[1] as ErlAtom;

            // The atom in slot 1 must exactly match an AwardType name; Enum.Parse is
            // case-sensitive here and throws on any unknown name.
            AwardType parseType = (AwardType)Enum.Parse(typeof(AwardType), awardType.Value);
            switch (parseType)
            {
                // Only prop awards are collected, each built from the [id, count] tuple in slot 2.
                // Every other award type is skipped.
                case AwardType.prop:
                    {
                        awardArray = awardArray.Value[2] as ErlArray;
                        string id = awardArray.Value[0].getValueString();
                        int count = ClassStaticEx.ToInt(awardArray.Value[1].getValueString());
                        awardsDate.Add(new AwardData(id, count, AwardType.prop));
                    }
                    break;
            }
        }
        return awardsDate;
    }
}
