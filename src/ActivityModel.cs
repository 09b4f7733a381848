/*
 * Holds the client's view of in-game activities and answers questions about it: which activities
 * exist, which have something to claim, when they end, and whether the player can pay a cost.
 * InitFixationAct seeds activityHash from the activity config. Each entry's obj holds a payload
 * whose shape depends on its type string. RefreshData changes that payload after an action, and
 * RefreshActivityDataGet then recomputes every entry's isGet flag and raises ActivityRefresh. The
 * listing calls prune expired entries, so they change activityHash as a side effect. Separate
 * parts keep capped lottery announcement queues in PlayerPrefs and turn configured jump strings
 * into UI event dispatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Def;
using UnityEngine;

/// <summary>
/// Implements IIconTips through GetIconShowTips and IsVisible, so the main-screen icon reads its
/// badge count from this model.
/// </summary>
public class ActivityModel : BaseModel,IIconTips
{

    public static int ACT_WISHING_ID = int.MinValue;

    /// <summary>
    /// Resolved through Facade from the ActivityController module on every access; this class keeps
    /// no static reference of its own.
    /// </summary>
    public static ActivityModel inst
    {
        get
        {
            return Facade.getModuleModel<ActivityController, ActivityModel>();
        }
    }

    private float _CommonRata = 0f;
    public float CommonRate
    {

        get
        {
            // 0 doubles as the not-yet-loaded marker. The rate is cached after the first non-zero
            // read. A zero rate, or the Obnorio and Forum editions, leave it at 0 and repeat the
            // check on every read.
            if (!this._CommonRata.Equals(0f))
            {
                return this._CommonRata;
            }
            if (!Main.inst.Edition.Equals(eEdition.Obnorio) && !Main.inst.Edition.Equals(eEdition.Forum))
            {
                // The config row is keyed by the edition's integer value as text; an edition whose
                // enum value is 3 reads the row "3".
                var config = GameConfig.get<CurrencyExchangeRateConfig>(((int)Main.inst.Edition).ToString());
                this._CommonRata = config.rateForDiamond;
            }
            return this._CommonRata;
        }
    }

    /// <summary>
    /// Set by JumpFun to the id the activity view was showing when it jumped away; stays empty
    /// until the first jump with an open view.
    /// </summary>
    public string RebackShowId = string.Empty;


    //活动数据表

    /// <summary>
    /// icon 主界面活动
    /// </summary>
    public List<MainActivityShow> MainShows;
    /// <summary>
    /// Keyed by the numeric activity id. DetectionActivityPastDue and CheckFoundationOpne remove
    /// entries, and the lookups here go by key or by the type string.
    /// </summary>
    public Dictionary<int, ActivityData> activityHash;
    /// <summary>
    /// Keyed by type string rather than id; the code here only ever looks up
    /// "active_welfare_growth", which feeds the fund (1003) red point and pruning.
    /// </summary>
    public Dictionary<string, ActivityData> auxiliaryActHash;
    public int ShareGiftCount;

    //抽奖活动公告数据
    public Dictionary<int, BetterList<RollingTipData>> LotteryDictionary = new Dictionary<int, BetterList<RollingTipData>>();
    /// <summary>
    /// Global announcement queue with the same 30-entry, newest-first cap as the per-activity
    /// queues; unlike them it is never written to PlayerPrefs.
    /// </summary>
    public BetterList<RollingTipData> LotteryMsgList = new BetterList<RollingTipData>();

    /// <summary>
    /// Only the presence of an activity id (as text) matters to CheckActIsGetOver; the int values
    /// are not read in this class.
    /// </summary>
    public Dictionary<string, int> ActicityGetHideDic = new Dictionary<string, int>();

    /// <summary>
    /// Read by the "active_festival_fall" case so an empty exchange list still shows a red point
    /// while this stays true.
    /// </summary>
    public bool isFirstShowRedPoint = true;

    //temp
    private MainUIView mainUI;
    #region 神秘王国
    /// <summary>
    /// 抽奖券兑换的数量
    /// </summary>
    public Dictionary<int, int> LotteryTicketsDictionary = new Dictionary<int, int>();
    /// <summary>
    /// 我的抽奖券数量
    /// </summary>
    public float myTicket = 0f;
    #endregion

    //双倍
    public DoubleDropData DoubleDrop;

    /// <summary>
    /// Building the model reads the activity config at once, so that config must be loaded before
    /// the model is first requested.
    /// </summary>
    public ActivityModel()
    {
        InitFixationAct();
    }

    /// 初始化固定活动信息
    public void InitFixationAct()
    {
        // All three collections are replaced, so a second call drops every payload, every
        // auxiliary entry and every pruned-or-added activity, and starts again from config.
        MainShows = new List<MainActivityShow>();
        activityHash = new Dictionary<int, ActivityData>();
        auxiliaryActHash = new Dictionary<string, ActivityData>();
        Dictionary<string, ConfigData> configHash = GameConfig.getConfig("ActivityConfig");
        // The values are copied to an array first because the loop indexes them.
        ConfigData[] configs = new ConfigData[configHash.Count];
        configHash.Values.CopyTo(configs, 0);
        for (int i = 0; i < configs.Length; i++)
        {
            ActivityData _data = new ActivityData();
            ActivityConfig _cfg = configs[i] as ActivityConfig;
            // The numeric id is the dictionary key while type keeps the raw config id, so fixed
            // activities are later told apart by strings such as "1001" in the type switches.
            _data.id = Utils.StrToInt(_cfg.id);
            _data.type = _cfg.id;
            _data.name = _cfg.headStr;
            _data.desc = _cfg.desc;
            _data.headIcon = _cfg.headIcon;
            _data.tipIcon = _cfg.tipIcon;
            _data.sort = _cfg.sort;
            _data.baseData = _cfg;
            // Starts with no red point; RefreshActivityDataGet is what turns it on.
            _data.isGet = false;

            // Only rows whose config type is "1" become activities here; DetectionActivityPastDue
            // never removes entries of that type, so these stay for the session.
            if (_cfg.type != null && _cfg.type.Equals("1"))
            {
                // Dictionary.Add throws if two config ids parse to the same number.
                activityHash.Add(_data.id, _data);
            }
        }
    }

    /// <summary>
    /// Returns seconds until the next blessing window opens, or -1 when there is no blessing
    /// payload or no case below applies. Slots are walked in list order. For the first unclaimed
    /// slot that starts later today, the gap to its start is returned: at 10:00 with an unclaimed
    /// "12:00~14:00" slot the result is 7200. Past that, only the last slot decides, by comparing
    /// hours against the last window and the first slot's start.
    /// </summary>
    public double GetNextBlessingTime()
    {
        ActivityData blessing = null;
        // The blessing activity is the fixed id 1001; its obj must be a BetterList<BlessingData>,
        // as the cast below requires.
        activityHash.TryGetValue(1001, out blessing);
        if (blessing == null || blessing.obj == null)
        {
            return -1d;
        }
        DateTime now = STime.getNowDateTime();
        BetterList<BlessingData> list = (BetterList<BlessingData>)blessing.obj;
        for (int i = 0; i < list.size; i++)
        {
            if (!list[i].stage)
            {
                // A slot's time is "start~end", each part "hours:minutes", parsed against today's
                // date.
                string[] times = list[i].baseData.time.Split('~');
                DateTime start = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + times[0]);
                if (now < start)
                {
                    // now is before start here, so the raw difference is negative; Duration turns
                    // it into the positive wait.
                    return now.Subtract(start).Duration().TotalSeconds;
                }
            }
            if (i == list.size - 1)
            {
                string[] lastTimes = list[i].baseData.time.Split('~');
                DateTime lastStart = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + lastTimes[0]);
                DateTime lastEnd = DateTime.Parse(now.ToString("yyyy-MM-dd") + " " + lastTimes[1]);
                string[] firstStart = list[0].baseData.time.Split('~')[0].Split(':');
                // Within the hour span of the last window the wait runs to the first slot
                // tomorrow. With the first slot at 12:00 and now 20:30:00, that is 43200 + 0 +
                // 86400 − 72000 − 1800 − 0 = 55800 seconds.
                if (now.Hour >= lastStart.Hour && now.Hour <= lastEnd.Hour)
                {
                    return Utils.StrToLong(firstStart[0]) * 3600L + Utils.StrToLong(firstStart[1]) * 60L + 86400L - now.Hour * 3600 - now.Minute * 60 - now.Second;
                }
                // Before the first slot's hour the wait is to the first slot today: with the first
                // slot at 12:00 and now 09:15:00, that is 43200 − 32400 − 900 = 9900 seconds.
                if (now.Hour >= 0 && now.Hour < Utils.StrToInt(firstStart[0]))
                {
                    return Utils.StrToLong(firstStart[0]) * 3600L + Utils.StrToLong(firstStart[1]) * 60L - now.Hour * 3600 - now.Minute * 60 - now.Second;
                }
            }
        }
        return -1d;
    }

    /// <summary>
    /// Restores a stored announcement queue for one activity, but only when none is in memory yet,
    /// so an existing queue is never overwritten. The key is the user's Uid, the activity id and
    /// "LOTTERYROLLING" joined as text, the same key SaveLotteryRollingMsgToLocal writes.
    /// </summary>
    public void LoadLotteryRollingMsgFromLocal(int ActId)
    {
        if(!LotteryDictionary.ContainsKey(ActId) && PlayerPrefs.HasKey(UserInfoModel.inst.Uid + ActId + "LOTTERYROLLING"))
        {
            //获取
            var s = PlayerPrefs.GetString(UserInfoModel.inst.Uid + ActId + "LOTTERYROLLING");
            // An empty stored string adds no entry, so the next call reads PlayerPrefs again.
            if (s.IsNullOrEmpty()) return;
            BetterList<RollingTipData> back = new BetterList<RollingTipData>();
            // Records are split on '^' and fields on '#' in the order time, tip, type, so
            // "120#hello#2" becomes time 120, tip "hello", type 2.
            string[] datas = s.Split('^');
            for(int i = 0;i < datas.Length;i++)
            {
                string[] c = datas[i].Split('#');
                RollingTipData data = new RollingTipData(StringKit.toLong(c[0]), c[1], StringKit.toInt(c[2]));
                back.Add(data);
            }
            LotteryDictionary.Add(ActId,back);
        }
    }
    /// <summary>
    /// Puts a message at the front of one activity's queue and persists it; ids not in activityHash
    /// and null messages are ignored without an event.
    /// </summary>
    public void AddLotteryMsg(int actId, RollingTipData _data)
    {
        if (_data != null && activityHash.ContainsKey(actId))
        {
            if (LotteryDictionary.ContainsKey(actId))
            {
                // The queue is capped at 30: below the cap the message is simply inserted, at the
                // cap the oldest (last) entry is removed first so the size stays 30.
                if (LotteryDictionary[actId].size < 30)
                {
                    LotteryDictionary[actId].Insert(0, _data);
                }
                else
                {
                    LotteryDictionary[actId].RemoveAt(LotteryDictionary[actId].size - 1);
                    LotteryDictionary[actId].Insert(0, _data);
                }
            }
            else
            {
                BetterList<RollingTipData> list = new BetterList<RollingTipData>();
                list.Insert(0, _data);
                LotteryDictionary.Add(actId, list);
            }

            // Listeners are told before the save, and the whole queue is rewritten each time.
            GlobalEvent.dispatch(eEventName.LotteryAddRollingMsg);
            SaveLotteryRollingMsgToLocal(actId);
        }
    }
    //缓存抽奖活动公告到本地
    //时间#tips#公告类型"
    //^分割不同的公告
    //#分割公告数据
    private void SaveLotteryRollingMsgToLocal(int ActId)
    {
        // Writes the queue as "time#tip#type" records joined by '^', front first, so
        // LoadLotteryRollingMsgFromLocal rebuilds the same order.
        var s = "";
        BetterList<RollingTipData> msgs = new BetterList<RollingTipData>();
        // TryGetValue overwrites msgs, with null when the activity has no queue, so the new list
        // above is never what gets saved.
        LotteryDictionary.TryGetValue(ActId,out msgs);
        // Nothing is written for a missing or empty queue, so an earlier stored string stays as it
        // was.
        if (msgs != null && msgs.size > 0)
        {
            for(int i = 0; i < msgs.size;i++)
            {
                RollingTipData data = msgs[i];
                var onemsg = data.time + "#" + data.tipstr + "#" + data.type;
                if (i == 0)
                {
                    s += onemsg;
                }
                else
                {
                    s += "^" + onemsg;
                }
            }
            PlayerPrefs.SetString(UserInfoModel.inst.Uid + ActId + "LOTTERYROLLING", s);
        }
    }
    /// <summary>
    /// Appends at the tail instead of the front, with the same 30-entry cap and the same event and
    /// save.
    /// </summary>
    public void AddLotteryMsgToLast(int actId, RollingTipData _data)
    {
        if (_data != null && activityHash.ContainsKey(actId))
        {
            if (LotteryDictionary.ContainsKey(actId))
            {
                if (LotteryDictionary[actId].size < 30)
                {
                    LotteryDictionary[actId].Add(_data);
                }
                else
                {
                    // At the cap the current last entry is dropped before the append, so the front
                    // of the queue stays the same and only the tail changes.
                    LotteryDictionary[actId].RemoveAt(LotteryDictionary[actId].size - 1);
                    LotteryDictionary[actId].Add(_data);
                }
            }
            else
            {
                // For a new queue, inserting at 0 on an empty list gives the same one-entry list
                // an append would.
                BetterList<RollingTipData> list = new BetterList<RollingTipData>();
                list.Insert(0, _data);
                LotteryDictionary.Add(actId, list);
            }
            GlobalEvent.dispatch(eEventName.LotteryAddRollingMsg);
            SaveLotteryRollingMsgToLocal(actId);
        }
    }
    /// <summary>
    /// Peek half of a peek/remove pair: returns the front message or null when the activity has no
    /// queue or an empty one.
    /// </summary>
    public RollingTipData GetLotteryMsgFirstByActId(int actId)
    {
        if (LotteryDictionary.ContainsKey(actId))
        {
            if (LotteryDictionary[actId].size > 0)
            {
                return LotteryDictionary[actId][0];
            }
        }
        return null;
    }
    /// <summary>
    /// Pops the front message in memory only; there is no event and no save, so the stored copy
    /// keeps it until the next add rewrites the queue.
    /// </summary>
    public void RemoveLotteryMsgFirstByActId(int actId)
    {
        if (LotteryDictionary.ContainsKey(actId))
        {
            if (LotteryDictionary[actId].size > 0)
            {
                LotteryDictionary[actId].RemoveAt(0);
            }
        }
    }
    /// <summary>
    /// Global overload: no activity check and no persistence, only the 30-entry newest-first cap
    /// and the event.
    /// </summary>
    public void AddLotteryMsg(RollingTipData _data)
    {
        if (_data != null)
        {
            if (LotteryMsgList.size < 30)
            {
                LotteryMsgList.Insert(0, _data);
            }
            else
            {
                LotteryMsgList.RemoveAt(LotteryMsgList.size - 1);
                LotteryMsgList.Insert(0, _data);
            }
            GlobalEvent.dispatch(eEventName.LotteryAddRollingMsg);
        }
    }

    /// <summary>
    /// Returns the front of the global queue, or null when it is empty.
    /// </summary>
    public RollingTipData GetLotteryMsgFirst()
    {
        if (LotteryMsgList.size > 0)
        {
            return LotteryMsgList[0];
        }
        return null;
    }

    public void RemoveLotteryMsgFirst()
    {
        if (LotteryMsgList.size > 0)
        {
            LotteryMsgList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Tells the server about spending a prop, but only when some running activity tracks it. Two
    /// passes can match: a running "active_collect" with a consume_prop condition on this sid, or a
    /// running "active_collect_rank" whose CollectPropId equals it. Null or empty ids and counts of
    /// zero or less return at once.
    /// </summary>
    public void ConsumeActProp(string id, int num)
    {
        if (string.IsNullOrEmpty(id) || !(num > 0))
            return;
        DateTime now = STime.getNowDateTime();
        bool isSend = false;
        foreach (KeyValuePair<int, ActivityData> pair in activityHash)
        {
            if (pair.Value.type.Equals("active_collect"))
            {
                // The running window is startTime + getTime through startTime + operationTime,
                // both ends included: with start 1000, getTime 100 and operationTime 5000 the
                // window is 1100 to 6000.
                DateTime startTime = Utils.UnixTimeToDateTime(pair.Value.startTime + pair.Value.getTime);
                DateTime endTime = Utils.UnixTimeToDateTime(pair.Value.startTime + pair.Value.operationTime);
                if (startTime <= now && endTime >= now)
                {
                    //在活动时间内
                    BetterList<CollectActivityData> dataList = pair.Value.obj as BetterList<CollectActivityData>;
                    for (int i = 0; i < dataList.size; i++)
                    {
                        for (int j = 0; j < dataList[i].condition.Count; j++)
                        {
                            string conName = (dataList[i].condition[j].type);
                            // A condition type may carry extra comma-separated parts; only the
                            // first part is compared, so "consume_prop,x" counts as consume_prop.
                            string[] conNames = conName.Split(',');
                            if (conNames.Length > 1)
                            {
                                conName = (conNames[0]);
                            }
                            if (!string.IsNullOrEmpty(conName) && conName.Equals("consume_prop"))
                            {
                                //misc里只包含一个值：要消耗的道具的sid
                                string sid = dataList[i].condition[j].cons[0];
                                if (id.Equals(sid))
                                {
                                    isSend = true;
                                    // This break leaves only the inner condition loop; the outer
                                    // loops keep running, but isSend stays true once set.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // The rank pass compares raw unix seconds instead of DateTime values, with the same window
        // ends.
        long nowTime = STime.getNowUnixTime();
        foreach (KeyValuePair<int, ActivityData> pair in activityHash)
        {
            if (pair.Value.type.Equals("active_collect_rank"))
            {
                long startTime = pair.Value.startTime + pair.Value.getTime;
                long lastTime = pair.Value.startTime + pair.Value.operationTime;

                if (startTime <= nowTime && nowTime <= lastTime)
                {
                    //在活动时间内
                    if (pair.Value.obj == null)
                        continue;

                    ActRankDataInfo data = (ActRankDataInfo)pair.Value.obj;
                    if (data == null || string.IsNullOrEmpty(data.CollectPropId))
                        continue;

                    if (data.CollectPropId == id)
                    {
                        isSend = true;
                        break;
                    }
                }
            }
        }

        if (isSend)
        {
            // At most one request is sent, however many activities matched, with the id parsed to
            // an int.
            GameNetBase.getNet<CollectNet>().ConsumeProp(Utils.StrToInt(id), num);
        }
    }

    /// <summary>
    /// Same pattern as ConsumeActProp for gaining a prop: only running "active_collect" entries
    /// with a collect_prop condition on this sid cause a CollectNet request. There is no check on
    /// num here.
    /// </summary>
    public void CollectActProp(string sid, int num)
    {
        if (string.IsNullOrEmpty(sid))
            return;
        bool isSend = false;
        DateTime now = STime.getNowDateTime();
        foreach (KeyValuePair<int, ActivityData> pair in activityHash)
        {
            if (pair.Value.type.Equals("active_collect"))
            {
                DateTime startTime = Utils.UnixTimeToDateTime(pair.Value.startTime + pair.Value.getTime);
                DateTime endTime = Utils.UnixTimeToDateTime(pair.Value.startTime + pair.Value.operationTime);
                if (startTime <= now && endTime >= now)
                {
                    //在活动时间内
                    BetterList<CollectActivityData> dataList = (BetterList<CollectActivityData>)pair.Value.obj;
                    for (int i = 0; i < dataList.size; i++)
                    {
                        for (int j = 0; j < dataList[i].condition.Count; j++)
                        {
                            string conName = dataList[i].condition[j].type;
                            string[] conNames = conName.Split(',');
                            if (conNames.Length > 1)
                            {
                                conName = conNames[0];
                            }
                            if (!string.IsNullOrEmpty(conName) && conName.Equals("collect_prop"))
                            {
                                string propSid = dataList[i].condition[j].cons[0];
                                if (sid.Equals(propSid))
                                {
                                    isSend = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        if (isSend)
        {
            GameNetBase.getNet<CollectNet>().CollectProp(Utils.StrToInt(sid), num);
        }
    }

    public bool CheckActHave(int actId)
    {
        if (activityHash.ContainsKey(actId))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans every activity for an exact type match; an empty hash gives false.
    /// </summary>
    public bool ContainActiveByType(string type)
    {
        foreach (ActivityData _data in activityHash.Values)
        {
            if (_data.type.Equals(type))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns whichever matching activity the dictionary enumerates first, or null when no entry
    /// has that type.
    /// </summary>
    public ActivityData OnGetActivityDataByType(string type)
    {
        foreach (ActivityData _data in activityHash.Values)
        {
            if (_data.type.Equals(type))
            {
                return _data;
            }
        }
        return null;
    }
    /// <summary>
    /// Replaces the payload only for ids "1001", "1003" and "1004" that are already present; null
    /// data and other ids change nothing. The switch compares the raw string, so text that parses
    /// to 1001 but is not exactly "1001" passes the lookup yet matches no case.
    /// </summary>
    public void RefreshActDataById(string id, object data)
    {
        if (data != null)
        {
            if (activityHash.ContainsKey(Utils.StrToInt(id)))
            {
                switch (id)
                {
                    case "1001":
                    case "1003":
                    case "1004":
                        if (activityHash.ContainsKey(Utils.StrToInt(id)))
                        {
                            activityHash[Utils.StrToInt(id)].obj = data;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Prunes first, then returns a new dictionary built in ascending sort order; activityHash
    /// itself is left in its own order.
    /// </summary>
    public Dictionary<int, ActivityData> OrderActivityList()
    {
        DetectionActivityPastDue();
        CheckFoundationOpne();

        return activityHash.OrderBy(s => s.Value.sort)
            .ToDictionary(o => o.Key, p => p.Value);
    }
    /// <summary>
    /// Keeps only the shows whose id parses to an activity still in activityHash and stores that
    /// list back into MainShows, so a dropped show does not come back on later calls.
    /// </summary>
    public List<MainActivityShow> GetMainShows()
    {
        DetectionActivityPastDue();
        CheckFoundationOpne();
        List<MainActivityShow> result = new List<MainActivityShow>();
        for (int i = 0; i < MainShows.Count; i++)
        {
            if (activityHash.ContainsKey(Utils.StrToInt(MainShows[i].id)))
            {
                result.Add(MainShows[i]);
            }
        }
        MainShows = result;
        return MainShows;
    }

    //刷新辅助型活动
    public ActivityData RefreshAuxiliaryData(string type, int sid = -1, params object[] args)
    {
        // The indexer throws KeyNotFoundException when the type was never registered in
        // auxiliaryActHash.
        ActivityData _data = auxiliaryActHash[type];
        switch (_data.type)
        {
            // Marks the welfare-growth entries whose id equals sid as claimed; other types only
            // trigger the flag refresh below.
            case "active_welfare_growth":
                List<WelfareData> _elist = (List<WelfareData>)_data.obj;
                for (int i = 0; i < _elist.Count; i++)
                {
                    if (_elist[i].id.Equals(sid))
                    {
                        _elist[i].SetStage();
                    }
                }
                break;
        }
        RefreshActivityDataGet();
        return _data;
    }

    /// <summary>
    /// Applies the result of an action to one activity's payload, then recomputes every red point.
    /// The sid "-1" skips the update and only refreshes. Otherwise the entry whose id matches sid
    /// is updated, and args carry extra values for some types. An aid missing from activityHash
    /// throws at the indexer.
    /// </summary>
    public ActivityData RefreshData(int aid, string sid = "-1", params object[] args)
    {
        ActivityData _data = activityHash[aid];
        if (sid.Equals("-1"))
        {
            RefreshActivityDataGet();
            return _data;
        }

        switch (_data.type)
        {
            case "1001":
                BetterList<BlessingData> _blist = (BetterList<BlessingData>)_data.obj;
                for (int i = 0; i < _blist.size; i++)
                {
                    if (_blist[i].baseData.id.Equals(sid))
                    {
                        _blist[i].SetStage();
                    }
                }
                break;
            case "1002":
                break;
            case "1003":
                FoundationData foundationData = (FoundationData)_data.obj;
                // ItemList is keyed by the item's sid text; an unknown sid throws at the indexer.
                foundationData.ItemList[sid].isGet = true;
                break;
            case "1004":
                BetterList<MonthCardData> _mlist = (BetterList<MonthCardData>)_data.obj;
                for (int i = 0; i < _mlist.size; i++)
                {
                    if (_mlist[i].baseData.id.Equals(sid))
                    {
                        _mlist[i].SetStage();
                    }
                }
                break;

            case "active_one_cash_double":
            case "active_first_cash_double":
            case "active_one_cash":
                break;

            case "active_consume_buy":
                BetterList<ConsumeBuyData> _clist = (BetterList<ConsumeBuyData>)_data.obj;
                for (int i = 0; i < _clist.size; i++)
                {
                    if (_clist[i].id == Utils.StrToInt(sid))
                    {
                        _clist[i].SetStage();
                    }
                }
                break;
            case "active_total_consume":
                List<TotalConsumeData> TClist = (List<TotalConsumeData>)_data.obj;
                for (int i = 0; i < TClist.Count; i++)
                {
                    if (TClist[i].id == Utils.StrToInt(sid))
                    {
                        TClist[i].SetStage();
                    }
                }
                break;
            case "active_total_cash":
                List<TotalCashData> TCClist = (List<TotalCashData>)_data.obj;
                for (int i = 0; i < TCClist.Count; i++)
                {
                    if (TCClist[i].id == Utils.StrToInt(sid))
                    {
                        TCClist[i].SetStage();
                    }
                }
                break;
            case "active_cash_times":
                List<TotalCashRateData> TCTClist = ((TotalCashRate)_data.obj).rateList;
                for (int i = 0; i < TCTClist.Count; i++)
                {
                    if (TCTClist[i].id == Utils.StrToInt(sid))
                    {
                        TCTClist[i].SetStage();
                    }
                }
                break;
            case "active_exchange":
                BetterList<ActivityExChangeData> ECClist = (BetterList<ActivityExChangeData>)_data.obj;
                // args[0] must be a boxed int, because unboxing any other type throws
                // InvalidCastException.
                int count = (int)args[0];
                for (int i = 0; i < ECClist.size; i++)
                {
                    if (ECClist[i].id == Utils.StrToInt(sid))
                    {
                        ECClist[i].ConsumeExChangeCount(count);
                    }
                }
                break;

            case "active_collect":
                BetterList<CollectActivityData> CTClist = (BetterList<CollectActivityData>)_data.obj;
                for (int i = 0; i < CTClist.size; i++)
                {
                    if (CTClist[i].id == Utils.StrToInt(sid))
                    {
                        CTClist[i].SetStage();
                    }
                }
                break;
            case "active_vip_exchange":
                BetterList<VipChangeData> VIPClist = (BetterList<VipChangeData>)_data.obj;
                for (int i = 0; i < VIPClist.size; i++)
                {
                    if (VIPClist[i].id == Utils.StrToInt(sid))
                    {
                        VIPClist[i].ConsumeTimes();
                    }
                }
                break;
            case "active_super_draw":
                LotteryActivityData _SuperDatA = (LotteryActivityData)_data.obj;
                int go_type = 0;
                bool tip = true;
                int num = 1;
                // Two or more args mean (go_type, tip), parsed from text with one unit consumed.
                // Exactly one arg means the boxed count, and none keeps the defaults 0, true and
                // 1. For example, args ("2", "false") gives go_type 2 and tip false with num 1.
                if (args.Length > 1)
                {
                    go_type = Utils.StrToInt(args[0].ToString());
                    tip = bool.Parse(args[1].ToString());
                }
                else if (args.Length == 1)
                    num = (int)args[0];
                for (int i = 0; i < _SuperDatA.ExChangeDatas.size; i++)
                {
                    if (_SuperDatA.ExChangeDatas[i].id == Utils.StrToInt(sid))
                    {
                        _SuperDatA.ExChangeDatas[i].ConsumeExChangeCount(num);
                    }
                }
                // The lottery payload refreshes itself after the count is taken off, with the
                // go_type and tip chosen above.
                _SuperDatA.Refresh(go_type, tip);
                break;
            case "active_super_draw_exchange":
                BetterList<ActivityExChangeData> SupderList = (BetterList<ActivityExChangeData>)_data.obj;
                for (int i = 0; i < SupderList.size; i++)
                {
                    if (SupderList[i].id == Utils.StrToInt(sid))
                    {
                        SupderList[i].ConsumeExChangeCount((int)args[0]);
                    }
                }
                break;

            case "active_festival_fall":
                FestivalExChangeData DayReExchangeD = (FestivalExChangeData)_data.obj;
                var dataList = DayReExchangeD.dataList;
                for (int i = 0; i < dataList.size; i++)
                {
                    if (dataList[i].id == Utils.StrToInt(sid))
                    {
                        dataList[i].ConsumeExChangeCount((int)args[0]);
                    }
                }
                break;
            case "active_rank_power":
                break;
            default:
                break;
        }
        // Every update, even of a type with no case, ends by recomputing every flag and raising
        // ActivityRefresh.
        RefreshActivityDataGet();
        return _data;
    }

    /// 刷新活动数据是否领取过的状态(是否可领取过暂时不考虑)
    public void RefreshActivityDataGet(bool disEvent = true)
    {
        // Recomputes isGet (the red point) for every activity from its current payload. A type
        // with no case, or an empty case, ends with false. Iterating a copy of the values means
        // assigning flags cannot disturb the dictionary's enumeration. Pass false to skip the
        // ActivityRefresh event.
        ActivityData[] activitys = new ActivityData[activityHash.Count];
        activityHash.Values.CopyTo(activitys, 0);
        for (int i = 0; i < activitys.Length; i++)
        {
            bool flage = false;
            ActivityData _data = activitys[i];
            switch (_data.type)
            {
                case "1001":
                    BetterList<BlessingData> blist = (BetterList<BlessingData>)_data.obj;
                    //当天的祝福天数，status 1已领取 0未领取
                    if (blist != null)
                    {
                        for (int j = 0; j < blist.size; j++)
                        {
                            if (!blist[j].stage)
                            {
                                // A blessing counts only when an unclaimed slot's window contains
                                // the current time today.
                                if (CompareDateBlessingData(blist[j].baseData))
                                {
                                    flage = true;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case "1002":

                    break;
                case "1003":
                    FoundationData fdata = (FoundationData)_data.obj;
                    if (fdata != null)
                    {
                        var itemList = new FoundationDataItem[fdata.ItemList.Count];
                        fdata.ItemList.Values.CopyTo(itemList, 0);
                        for (int j = 0; j < itemList.Length; j++)
                        {
                            // A fund item counts when the fund is bought, the item is unclaimed
                            // and the player's level has reached the item's level.
                            if (fdata.isBuy && !itemList[j].isGet && itemList[j].baseData.lv <= UserInfoModel.inst.Lv)
                            {
                                flage = true;
                                break;
                            }
                        }
                        if (auxiliaryActHash.ContainsKey("active_welfare_growth"))
                        {
                            ActivityData elementdata = auxiliaryActHash["active_welfare_growth"];
                            if (CheckActOpen(elementdata))
                            {
                                List<WelfareData> WelfareLIst = (List<WelfareData>)elementdata.obj;
                                for (int addi = 0; addi < WelfareLIst.Count; addi++)
                                {
                                    // A welfare-growth reward counts once the fund's purchase
                                    // count reaches its condition: condition 50 with buyCount "80"
                                    // and the reward unclaimed turns the fund's red point on.
                                    if (WelfareLIst[addi].condition <= Utils.StrToInt(fdata.buyCount) && !WelfareLIst[addi].isGet)
                                    {
                                        elementdata.isGet = true;
                                        flage = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "1004":
                    BetterList<MonthCardData> mdata = (BetterList<MonthCardData>)_data.obj;
                    if (mdata != null)
                    {
                        for (int j = 0; j < mdata.size; j++)
                        {
                            if (mdata[j].isBuy && !mdata[j].isGet)
                            {
                                flage = true;
                                break;
                            }
                        }
                    }
                    break;
                case "active_one_cash_double":
                    break;
                case "active_first_cash_double":
                    break;
                case "active_one_cash":
                    break;
                case "active_consume_buy":
                    BetterList<ConsumeBuyData> clist = (BetterList<ConsumeBuyData>)_data.obj;
                    if (clist != null)
                    {
                        for (int k = 0; k < clist.size; k++)
                        {
                            // A consume-buy entry counts when its state is 2 and the player can
                            // pay its current cost; CheckBuy is called without a tip.
                            if (clist[k].state == 2 && CheckBuy(clist[k].nowCost, false))
                            {
                                flage = true;
                                break;
                            }
                        }
                    }
                    break;
                case "active_total_consume":
                    List<TotalConsumeData> TClist = (List<TotalConsumeData>)_data.obj;
                    for (int k = 0; k < TClist.Count; k++)
                    {
                        if (TClist[k].currentConsume >= TClist[k].consume && !TClist[k].isGet)
                        {
                            flage = true;
                            break;
                        }
                    }
                    break;
                case "active_total_cash":
                    List<TotalCashData> TCClist = (List<TotalCashData>)_data.obj;
                    for (int k = 0; k < TCClist.Count; k++)
                    {
                        if (TCClist[k].currentCash >= TCClist[k].cash && !TCClist[k].isGet)
                        {
                            flage = true;
                            break;
                        }
                    }
                    break;
                case "active_cash_times":
                    TotalCashRate TCRlist = (TotalCashRate)_data.obj;
                    for (int k = 0; k < TCRlist.rateList.Count; k++)
                    {
                        // Integer division gives how many payouts the cash so far earns:
                        // currentCash 250 with cash 100 gives 2, which counts when gettedCount is
                        // 1 and isGet is false.
                        int value = TCRlist.rateList[k].currentCash / TCRlist.rateList[k].cash;
                        if (value > TCRlist.rateList[k].gettedCount && !TCRlist.rateList[k].isGet)
                        {
                            flage = true;
                            break;
                        }
                    }
                    break;
                case "active_checkin":
                    break;
                case "active_exchange":
                    // The exchange red point is the opposite of CheckFirstRedPoint, so it stays
                    // lit until SaveFirstRedPoint stores the marker for this run.
                    flage = !CheckFirstRedPoint(_data.id);
                    break;
                case "active_collect":
                    BetterList<CollectActivityData> CTlist = (BetterList<CollectActivityData>)_data.obj;
                    if (CTlist != null)
                    {
                        for (int k = 0; k < CTlist.size; k++)
                        {
                            // A collect entry counts when it is unclaimed and every one of its
                            // conditions passes CheckConditions.
                            if (!CTlist[k].isGet && CheckConditions(CTlist[k].condition))
                            {
                                flage = true;
                                break;
                            }
                        }
                    }
                    break;
                case "active_vip_exchange":
                    BetterList<VipChangeData> VIPlist = (BetterList<VipChangeData>)_data.obj;
                    if (VIPlist != null)
                    {
                        for (int k = 0; k < VIPlist.size; k++)
                        {
                            // A VIP exchange counts when purchases are under the limit, the
                            // player's VIP level is high enough and the cost can be paid.
                            if (VIPlist[k].buyTimes < VIPlist[k].times && UserInfoModel.inst.vip >= VIPlist[k].vip)
                            {
                                if (CheckBuy(VIPlist[k].cost, false))
                                {
                                    flage = true;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case "active_super_draw":
                    LotteryActivityData _SuperDatA = (LotteryActivityData)_data.obj;
                    // Remaining draws light the point by themselves; otherwise the lottery
                    // payload's own check decides.
                    if (_SuperDatA.lotteryNum > 0) flage = true;
                    if (!flage)
                    {
                        flage = _SuperDatA.IsHasRedPoint();
                    }
                    break;
                case "active_super_draw_exchange":
                    BetterList<ActivityExChangeData> SupderList = (BetterList<ActivityExChangeData>)_data.obj;
                    if (SupderList != null)
                    {
                        for (int k = 0; k < SupderList.size; k++)
                        {
                            // An exchange counts when some stock remains and CheckNeedOk passes
                            // without showing tips.
                            if (SupderList[k].surplusCount > 0 && CheckNeedOk(SupderList[k].need, false))
                            {
                                flage = true;
                                break;
                            }
                        }
                    }
                    break;
                case "active_day_cash":
                    var SEvery_DayCash = _data.obj as SEveryDayRecharge;
                    flage = SEvery_DayCash.CheckCet();
                    break;
                case "active_wishing":
                    var SWishData = _data.obj as WishingData;
                    if (SWishData != null)
                        flage = SWishData.isCanGet;
                    break;
                case "active_festival_fall":
                    FestivalExChangeData DayReExchangeD = (FestivalExChangeData)_data.obj;
                    var dataList = DayReExchangeD.dataList;
                    for (int k = 0; k < dataList.size; k++)
                    {
                        if (dataList[k].surplusCount > 0 && CheckNeedOk(dataList[k].need, false))
                        {
                            flage = true;
                            break;
                        }
                    }
                    //没有数据就显示小红点
                    if (dataList.size <= 0 && isFirstShowRedPoint)
                        flage = true;

                    break;
                case "active_seven_day_discount":
                    // Both the seven-day discount and the discount bag entry use the same
                    // day-unlock check.
                    flage = CheckDiscountSevendayRedPoint(_data);
                    break;
                case "discount_bag_port":
                    flage = CheckDiscountSevendayRedPoint(_data);
                    break;
                case "active_rank_power":
                    flage = CheckGet((List<FightValueRewardData>)_data.obj);
                    break;
                case "sns_port":
                    flage = UserInfoModel.inst.GetBindingFaceBookAward();
                    break;
                case "active_single_cash":
                    flage = ((OnceRecharge)_data.obj).CheckGetAll();
                    break;
            }
            // Every activity's flag is overwritten on each pass, so a flag that was true is
            // cleared once nothing is claimable.
            _data.isGet = flage;
        }
        if (disEvent)
        {
            GlobalEvent.dispatch(eEventName.ActivityRefresh);
        }
    }

    /// <summary>
    /// True when any unclaimed threshold is at or below the player's total power, which is read
    /// once: with power 12000, an unclaimed 10000 threshold gives true. A null list gives false.
    /// </summary>
    public bool CheckGet(List<FightValueRewardData> list)
    {
        if (list == null)
            return false;
        int r = BagModel.inst.GetAllFighing(false);
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].get && list[i].fightValue <= r)
                return true;
        }
        return false;
    }

    //验证活动消耗是否足够
    public bool CheckBuy(AwardData award, bool showTip = false)
    {
        // Only rmb and role_money costs are checked; any other award type returns false. The
        // shortage tip is shown only when showTip is true.
        bool result = false;
        switch (award.mAwardType)
        {
            case AwardType.rmb://社区币消耗
                if (UserInfoModel.inst.RMB >= award.m_money)
                {
                    result = true;
                }
                else
                {
                     if (showTip)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                }
                break;

            case AwardType.role_money://金币消耗
                if (UserInfoModel.inst.Gold >= award.m_gold)
                {
                    result = true;
                }
                else
                {
                    if (showTip)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
                }
                break;

        }
        return result;
    }

    //购买消耗
    public void BuyConsume(AwardData award)
    {
        // Deducts an rmb or role_money cost without checking the balance; CheckBuy is the matching
        // check. Other award types take nothing.
        switch (award.mAwardType)
        {
            //社区币消耗
            case AwardType.rmb:
                UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, award.m_money);
                break;

            //金币消耗
            case AwardType.role_money:
                UserInfoModel.inst.UseMoneyByType(GoodsResType.money, award.m_gold);
                break;
        }
    }


    public string getActivityEndTimeStr(ActivityData _data)
    {
        // The localized prefix is put before the same range getActivityEndTimeStrings builds.
        string timeStr = Lang.get("ScriptLang_75");
        timeStr += getActivityEndTimeStrings(_data);
        return timeStr;
    }

    public string getActivityEndTimeStrings(ActivityData _data,bool showWord=true)
    {
        string timeStr = "";
        // The range runs from startTime + getTime to startTime + operationTime, the same window
        // ConsumeActProp treats as running.
        DateTime d1 = Utils.UnixTimeToDateTime(_data.startTime + _data.getTime);
        DateTime d2 = Utils.UnixTimeToDateTime(_data.startTime + _data.operationTime);
        if (showWord)
        {
            timeStr = timeStr + d1.Year + Lang.get("ScriptLang_76") + d1.Month + Lang.get("ScriptLang_77") + d1.Day + Lang.get("act_FB_week_0");
            timeStr = timeStr + " - ";
            timeStr = timeStr + d2.Year + Lang.get("ScriptLang_76") + d2.Month + Lang.get("ScriptLang_77") + d2.Day + Lang.get("act_FB_week_0");
        }
        else
        {
            // Without words, each date is written as year.month.day with a trailing dot, with no
            // zero padding.
            timeStr = timeStr + d1.Year + "." + d1.Month + "." + d1.Day + ".";
            timeStr = timeStr + " - ";
            timeStr = timeStr + d2.Year + "." + d2.Month + "." + d2.Day + ".";
        }
        return timeStr;
    }
    public string getRealEndTimeStr(ActivityData _data, bool showWord = true)
    {
        string timeStr = "";
        DateTime d1 = Utils.UnixTimeToDateTime(_data.startTime + _data.getTime);
        // The end includes the getResultTime phase only when both getTime and getResultTime are
        // non-zero, the same rule CheckActivityTimeOver uses.
        DateTime d2 = _data.getTime != 0 && _data.getResultTime != 0 ? Utils.UnixTimeToDateTime(_data.startTime + _data.getTime + _data.getResultTime):Utils.UnixTimeToDateTime(_data.startTime + _data.operationTime);
        if (showWord)
        {
            timeStr = timeStr + d1.Year + Lang.get("ScriptLang_76") + d1.Month + Lang.get("ScriptLang_77") + d1.Day + Lang.get("act_FB_week_0");
            timeStr = timeStr + " - ";
            timeStr = timeStr + d2.Year + Lang.get("ScriptLang_76") + d2.Month + Lang.get("ScriptLang_77") + d2.Day + Lang.get("act_FB_week_0");
        }
        else
        {
            timeStr = timeStr + d1.Year + "." + d1.Month + "." + d1.Day + ".";
            timeStr = timeStr + " - ";
            timeStr = timeStr + d2.Year + "." + d2.Month + "." + d2.Day + ".";
        }
        return timeStr;
    }

    //检测过期活动
    public void DetectionActivityPastDue()
    {
        // Removes activities whose end time has passed, except rows whose config type is "1" and
        // entries without a baseData or config type, which are always kept. A copy of the values
        // is iterated so removing from the dictionary mid-loop is allowed.
        ActivityData[] activities = new ActivityData[activityHash.Count];
        activityHash.Values.CopyTo(activities, 0);
        for (int i = 0; i < activities.Length; i++)
        {
            if (activities[i].baseData != null && activities[i].baseData.type != null && !activities[i].baseData.type.Equals("1"))
            {
                if (CheckActivityTimeOver(activities[i]))
                {
                    activityHash.Remove(activities[i].id);
                }
            }
        }
    }

    /// <summary>
    /// Removes the first "1003" fund once it is bought and nothing is left to claim. An open
    /// welfare-growth activity with an unclaimed reward also keeps it. An unbought fund is always
    /// kept.
    /// </summary>
    private void CheckFoundationOpne()
    {
        ActivityData fund = null;
        ActivityData[] activities = new ActivityData[activityHash.Count];
        activityHash.Values.CopyTo(activities, 0);
        for (int i = 0; i < activities.Length; i++)
        {
            if (activities[i].type.Equals("1003"))
            {
                fund = activities[i];
                break;
            }
        }
        if (fund == null)
            return;
        FoundationData fundata = (FoundationData)fund.obj;
        if (!fundata.isBuy)
            return;
        bool flage = false;
        var itemArray = new FoundationDataItem[fundata.ItemList.Count];
        fundata.ItemList.Values.CopyTo(itemArray, 0);
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (!itemArray[i].isGet)
            {
                flage = true;
                break;
            }
        }
        if (!flage)
        {
            if (auxiliaryActHash.ContainsKey("active_welfare_growth"))
            {
                ActivityData elementdata = auxiliaryActHash["active_welfare_growth"];
                if (CheckActOpen(elementdata))
                {
                    List<WelfareData> WelfareLIst = (List<WelfareData>)elementdata.obj;
                    for (int addi = 0; addi < WelfareLIst.Count; addi++)
                    {
                        if (!WelfareLIst[addi].isGet)
                        {
                            flage = true;
                            break;
                        }
                    }
                }
            }
        }
        if (!flage)
        {
            activityHash.Remove(fund.id);
        }
    }

    public bool CheckActivityTimeOver(ActivityData _data)
    {

        // A startTime of 0 means no schedule, so such an activity never counts as over.
        long endTime = 0;
        if (_data.startTime == 0)
        {
            return false;
        }
        // With start 1000, getTime 200 and getResultTime 300 the end is 1500; with either of the
        // last two at 0 the end is start + operationTime. The activity is over only once now is
        // strictly past the end.
        if (_data.getResultTime != 0 && _data.getTime != 0)
        {
            endTime = _data.startTime + _data.getTime + _data.getResultTime;
        }
        else
        {
            endTime = _data.startTime + _data.operationTime;
        }
        if (STime.getNowUnixTime() > endTime)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same end formula as CheckActivityTimeOver and returns 0 for an id that is not in
    /// activityHash.
    /// </summary>
    public long GetActivityOverTime(string id)
    {
        ActivityData _data = null;
        long endTime = 0;
        if (activityHash.TryGetValue(Utils.StrToInt(id), out _data))
        {
            if (_data.getResultTime != 0 && _data.getTime != 0)
            {
                endTime = _data.startTime + _data.getTime + _data.getResultTime;
            }
            else
            {
                endTime = _data.startTime + _data.operationTime;
            }
        }
        return endTime;
    }


    //Common条件验证
    public bool CheckNeedOk(AwardData[] needs, bool showTips = true,LotteryActivityData actdata = null)
    {
        // Every need must be covered. With showTips, the first shortage shows its tip and returns
        // false at once; without it, the loop stops at the first shortage. Award types with no
        // case count as covered, and an empty array gives true.
        bool flage = true;
        for (int i = 0; i < needs.Length; i++)
        {
            AwardData needItem = needs[i];
            switch (needItem.mAwardType)
            {
                case AwardType.role_money://金币消耗
                    if (UserInfoModel.inst.Gold < needItem.m_gold)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"));
                            return false;
						}
                    }

                    break;
                case AwardType.rmb:
                    if (UserInfoModel.inst.RMB < needItem.m_money)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
                            return false;
						}
                    }
                    break;
                case AwardType.prop:
                    ItemData pitem = BagModel.inst.GetItemBySid(needItem.mItemData.sid);
                    if (pitem == null || pitem.count < needItem.mItemData.count)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("risesStarPropError"));
                            return false;
						}

                    }
                    break;
                case AwardType.securities:
                    // Plain securities are checked against the model's myTicket field, not against
                    // the activity's tickets.
                    if (myTicket < needItem.m_ticket)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_83"));
                            return false;
						}
                    }
                    break;
                case AwardType.active_securities:
                    // Activity tickets come from the given lottery payload, so a null actdata
                    // counts as 0 tickets.
                    int conticket = actdata == null ? 0 : actdata.MyTicket;
                    if (conticket < needItem.activity_ticket)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_83"));
                            return false;
						}
                    }
                    break;
                case AwardType.stone:
                    ItemData item = BagModel.inst.GetItemBySid(needItem.m_stoneInfo.sid);
                    if (item == null || item.count < needItem.m_stoneInfo.count)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_84"));
                            return false;
						}

                    }
                    break;
                case AwardType.guard_money:
                    if (UserInfoModel.inst.CoinAthena < needItem.m_guard_money)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_85"));
                            return false;
						}
                    }
                    break;
                case AwardType.army_money:
                    if (UserInfoModel.inst.CoinSociaty < needItem.m_armyMoney)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_armyNotEnough"));
                            return false;
						}
                    }
                    break;

                case AwardType.arena_money:
                    if (UserInfoModel.inst.CoinArena < needItem.m_arena_money)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_coinArenaNotEnough"));
                            return false;
						}
                    }
                    break;

                case AwardType.arena_some_money:
                    if (UserInfoModel.inst.CoinArenaMore < needItem.m_arenaMore_money)
                    {
                        flage = false;
                        if (showTips)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_86"));
                            return false;
						}
                    }
                    break;
            }
            if (flage == false)
            {
                break;
            }
        }
        return flage;
    }

    //消耗道具
    public void ConsumeItem(AwardData[] consumes, int aid, LotteryActivityData actdata = null)
    {
        // Deducts gold, rmb and props directly. Activity tickets are taken from the lottery
        // payload stored in activityHash under aid, not from actdata itself, and only when actdata
        // is non-null and aid is present. Other award types, such as stone, guard_money,
        // army_money, arena_money, arena_some_money and plain securities, are not deducted here.
        for (int i = 0; i < consumes.Length; i++)
        {
            AwardData consume = consumes[i];
            switch (consume.mAwardType)
            {
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(GoodsResType.money, consume.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, consume.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(consume.mItemData.sid, consume.mItemData.count);
                    break;
                case AwardType.active_securities:
                    if (actdata != null)
                    {
                        ActivityData _data = null;
                        activityHash.TryGetValue(aid, out _data);
                        if (_data != null)
                        {
                            LotteryActivityData _SuperDatA = (LotteryActivityData)_data.obj;
                            _SuperDatA.MyTicket -= consume.activity_ticket;
                        }
                    }
                    break;
            }
        }
    }
    //是否购买月卡
    public bool CheckBuyMonthCard(List<MonthCardData> monthCards = null)
    {
        // Without a list the fixed month-card activity 1004 is read; a missing 1004 entry throws
        // at the indexer. An empty list gives false, otherwise true when any card is bought.
        if (monthCards == null)
        {
            BetterList<MonthCardData> cardList = (BetterList<MonthCardData>)activityHash[1004].obj;
            if (cardList != null)
                monthCards = new List<MonthCardData>(cardList.ToArray());
        }
        if (monthCards != null && monthCards.Count <= 0)
            return false;
        bool wasBuy = false;
        for (int k = 0; k < monthCards.Count; k++)
        {
            if (monthCards[k].isBuy)
            {
                wasBuy = true;
            }
        }
        return wasBuy;
    }
    //验证成就消耗是否充足
    public bool CheckConditions(List<CollectConditionData> condition)
    {
        // All conditions must pass; an empty list passes.
        bool re = true;
        for (int j = 0; j < condition.Count; j++)
        {
            if (!CheckCon(condition[j]))
            {
                re = false;
                break;
            }
        }
        return re;
    }
    //验证成就消耗是否充足
    public bool CheckCon(CollectConditionData conditionData)
    {
        // Only the first comma-separated part of the type picks the check, and unknown types give
        // false. In most cases cons[0] is the target and currentCons[0] the progress, and when
        // progress is missing the result stays false. For example, cons ["5"] with currentCons
        // ["7"] passes a count check.
        bool re = false;
        string type = (conditionData.type);
        string[] types = type.Split(',');
        if (types.Length > 1)
        {
            type = types[0];
        }
        switch (type)
        {
            case "role_level"://角色等级
                re = UserInfoModel.inst.Lv >= Utils.StrToInt(conditionData.cons[0]) ? true : false;
                break;
            case "vip_level"://角色vip等级
                re = UserInfoModel.inst.vip >= Utils.StrToInt(conditionData.cons[0]) ? true : false;
                break;
            case "fb_pass"://已解锁关卡
                re = LevelModel.inst.CheckLevelPass(conditionData.cons[0]);
                break;
            case "cloth_size"://披风激活数量
                re = ClothModel.Inst.GetActiveCount() >= Utils.StrToInt(conditionData.cons[0]);
                break;
            case "universe_realm_quality"://编制宇宙角色数量
                int starnum = Utils.StrToInt(conditionData.cons[0]);
                int stage = Utils.StrToInt(conditionData.cons[1]);
                re = MicrocosmModel.inst.CheckHeroFeelUpstageCount(starnum, stage);
                break;
            case "hero_star"://角色等级数量
                re = HeroRoleModel.inst.CheckHeroStarCount(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "hero_quality"://角色阶数数量
                re = HeroRoleModel.inst.CheckHeroStageCount(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "alchemys"://每日炼金今日次数
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "consume_arena_times"://每日竞技挑战次数
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "arena_win"://每日竞技胜利次数
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "arena_ranking_max"://每日竞技场最高排名
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) >= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "total_consume_pve":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "guard_section":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;

            case "draw_special":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;

            case "draw_rmb"://每日通过元素祭坛抽奖次数
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;

            case "draw_money"://每日通过千层钟抽奖次数
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;

            case "nebula_consume":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;

            case "boss_times":  //一天完成N次世界boss
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "arena_integral":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "collect_prop":
                // For prop conditions cons[0] is the prop's sid (as ConsumeActProp reads it), so
                // the amounts are compared at index 1.
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[1]) <= Utils.StrToInt(conditionData.currentCons[1]);
                break;
            case "collect_hero":
                re = Utils.StrToInt(conditionData.cons[0]) <= BagModel.inst.RoleDataList.Count;
                break;
            case "hero_storage":
                // Every sid listed in cons must be owned: three listed and two owned fails.
                int ownedCount = 0;
                for (int j = 0; j < conditionData.cons.Count; j++)
                {
                    if (BagModel.inst.GetRoleDataBySid(conditionData.cons[j]) != null)
                    {
                        ownedCount++;
                    }
                }
                re = conditionData.cons.Count <= ownedCount;
                break;
            case "1":
                re = HeroRoleModel.inst.CheckHeroStageCount(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "cloth_parts_quality":
                re = ClothModel.Inst.GetIsStolePieceToStage(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "cloth_star"://披风升级N次
                re = ClothModel.Inst.GetStoleStarsIsEnough(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "arena_some_fight"://进行n次竟技场战斗
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "arena_some_win"://获得n次竞技场胜利
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "sacrifice_statue":
                int haveStatues = FeteGodModel.inst.GetCurrentUserHasActivedFeteStatueNum();
                re = haveStatues >= Utils.StrToInt(conditionData.cons[0]);
                break;
            case "impression_close":
                re = HeroLikingModel.Inst.GetIsRoleCloseToNum(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "impression":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[0]) <= Utils.StrToInt(conditionData.currentCons[0]);
                break;
            case "impression_level":
                re = HeroLikingModel.Inst.GetIsRoleImpressionLevelToNum(Utils.StrToInt(conditionData.cons[0]), Utils.StrToInt(conditionData.cons[1]));
                break;
            case "rank_power":
                re = BagModel.inst.GetAllFighing(false) >= Utils.StrToInt(conditionData.cons[0]);
                break;
            case "total_fb_pass":
            case "total_fb_pass1":
            case "total_fb_pass2":
            case "cloth_challenge_fight":
            case "astrogeddon_fight":
            case "army_boss_fight":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = conditionData.currentCons[0].ToInt() >= conditionData.cons[0].ToInt();
                break;
            case "consume_ok":
            case "consume_money":
            case "consume_arena_money":
            case "consume_single_cross_money":
            case "consume_single_cross_pvp_money":
            case "consume_single_cross_choice_fight_money":
            case "consume_guard_money":
            case "consume_nebula":
            case "consume_army_money":
            case "consume_arena_some_money":
            case "consume_honor_medal":
            case "collect_money":
            case "collect_arena_money":
            case "collect_guard_money":
            case "collect_nebula":
            case "collect_army_money":
            case "collect_single_cross_money":
            case "collect_single_cross_pvp_money":
            case "collect_single_cross_choice_fight_money":
            case "collect_arena_some_money":
            case "collect_honor_medal":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = conditionData.currentCons[0].ToInt() >= conditionData.cons[0].ToInt();
                break;
            case "consume_prop":
                if (conditionData.currentCons != null && conditionData.currentCons.Count > 0)
                    re = Utils.StrToInt(conditionData.cons[1]) <= Utils.StrToInt(conditionData.currentCons[1]);
                break;
        }
        return re;
    }

    //验证时间
    public bool CompareDateBlessingData(BlessingConfig cfg)
    {
        // Builds today's window from the slot's "start~end" text and includes both ends: for
        // "12:00~14:00", 14:00:00 passes and 14:00:01 does not.
        DateTime dtn = STime.getNowDateTime();
        string[] temp = cfg.time.Split('~');
        string s1 = dtn.ToString("yyyy-MM-dd") + " " + temp[0];
        string s2 = dtn.ToString("yyyy-MM-dd") + " " + temp[1];
        DateTime dt1 = DateTime.Parse(s1);
        DateTime dt2 = DateTime.Parse(s2);
        if (dtn >= dt1 && dtn <= dt2)
        {
            return true;
        }


        return false;
    }

    /// <summary>
    /// 主界面小红点(需要的显示小红点的活动在这修改)
    /// </summary>
    /// <returns></returns>
    public int GetIconShowTips(params object[] args)
    {
        // Counts the activities whose red point is on, and args are ignored. While scanning it
        // also syncs the seven-day discount button's "point" child with that activity's flag, when
        // the main UI and the button are both active.
        int tipCount = 0;
        foreach (KeyValuePair<int, ActivityData> activityData in activityHash)
        {
            if (activityData.Value.isGet)
                tipCount++;
            //活动按钮 七日折扣红点
            if (activityData.Value.type == "discount_bag_port")
            {
                // The main view is looked up once and reused on later calls.
                if (mainUI == null) mainUI = Facade.getModuleView<MainUIController, MainUIView>();
                if (mainUI.gameObject.activeSelf && mainUI.GetDiscountSevenBtn().activeSelf)
                    mainUI.GetDiscountSevenBtn().transform.Find("point").gameObject.SetActive(activityData.Value.isGet);
            }
        }

        return tipCount;
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Reflects only the in-memory value set through SetIsSkipCostTips; nothing in this class reads
    /// the stored key back.
    /// </summary>
    public bool IsSkipCostTips { get { return _isSkipCostTips; } }

    private bool _isSkipCostTips = false;
    /// <summary>
    /// Persisted as 1 or 0 under a key that combines "super_lottery_skip_cost", the given time text
    /// and the user's Uid.
    /// </summary>
    public void SetIsSkipCostTips(bool b, string time)
    {
        _isSkipCostTips = b;
        int number = _isSkipCostTips ? 1 : 0;
        PlayerPrefs.SetInt("super_lottery_skip_cost" + time + UserInfoModel.inst.Uid, number);
    }

    //跳转功能
    public bool JumpFun(string jumpStr)
    {
        // An empty string or "none" logs an error and returns false without jumping. Otherwise the
        // current activity view id is saved to RebackShowId, and the string is sent to
        // ExecuteEvent. A '+' separates the event name from one argument: "LevelShow+PT" becomes
        // ExecuteEvent("LevelShow", "PT"), and any further '+' parts are ignored. True is returned
        // once the dispatch runs, whether or not a view opens.
        if (!string.IsNullOrEmpty(jumpStr) && !jumpStr.Equals("none"))
        {
            ActivityView view = BaseView.getView<ActivityView>();
            if (view)
                RebackShowId = view.GetCurrentId();
            if (jumpStr.Contains("+"))
            {
                string[] splits = jumpStr.Split('+');
                if (splits.Length >= 1)
                {
                    ExecuteEvent(splits[0], splits[1]);
                }
                else
                {
                    ExecuteEvent(splits[0]);
                }
            }
            else
            {
                ExecuteEvent(jumpStr);
            }
            return true;
        }
        else
        {
            Log.error("GM工具未配置活动条目跳转");
            return false;
        }
    }
    // FunOpen检查
    public static void ExecuteEvent(string eName, params object[] args)
    {
        // Enum.Parse throws ArgumentException for a name that is not an eEventName. Because args
        // is params, a call with no extra arguments gets an empty array rather than null, so the
        // branch below runs for it. The null branch further down is reached only when null is
        // passed explicitly.
        eEventName e = (eEventName)Enum.Parse(typeof(eEventName), eName);
        if (args != null)
        {
            if (e == eEventName.LevelShow || e == eEventName.LevelDescShow)
            {

                //跳转到关卡
                LevelShowInfo info = new LevelShowInfo();
                int levelId = 0;
                // Arguments may come in any order: "PT" or "JY" sets the style, and any positive
                // integer becomes the level id. For example, ("JY", "10203") gives style JY and
                // level "10203".
                for (int k = 0; k < args.Length; k++)
                {
                    if (args[k].Equals(LevelStyle.PT.ToString()))
                    {
                        info.style = LevelStyle.PT;
                    }
                    else if (args[k].Equals(LevelStyle.JY.ToString()))
                    {
                        info.style = LevelStyle.JY;
                    }
                    else if (int.TryParse(args[k].ToString(), out levelId) && levelId > 0)
                    {
                        info.levelId = args[k].ToString();

                    }
                }

                if (string.IsNullOrEmpty(info.levelId))
                {
                    // With no level id, a PT style is always allowed, while a JY style also needs
                    // CheckJYChaper to pass.
                    if (info.style == LevelStyle.PT || (info.style == LevelStyle.JY
                        && LevelModel.inst.CheckJYChaper()))
                    {
                        var evt = new SyncUiEvent(info);
                        GlobalEvent.dispatch(e, evt);
                        // The level view event goes out first, then the activity panel is told to
                        // close with the same SyncUiEvent, and TryFinish runs last.
                        GlobalEvent.dispatch(eEventName.ActivityClose, evt);
                        evt.TryFinish();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_87"));
                    }
                }
                else
                {
                    if (LevelModel.inst.CheckLevelEnable(info.levelId))
                    {
                        var evt = new SyncUiEvent(info);
                        GlobalEvent.dispatch(e, evt);
                        GlobalEvent.dispatch(eEventName.ActivityClose, evt);
                        evt.TryFinish();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_87"));
                    }
                }
            }
            else if (e == eEventName.ArenaViewShow
                  || e == eEventName.BossFightViewShow
                  || e == eEventName.LotteryShow
                  || e == eEventName.HeroBgShow
                  || e == eEventName.GuardAthenaIn
                  || e == eEventName.TaskSystemShow
                  || e == eEventName.ClothTrialShow
                  || e == eEventName.FeteGodViewShow)
            {
                //如果FunOpen为开启，则不进行Dispatch,依然保留活动面板的状态
                if (!FunOpenManager.GetInstance().CheckOpenBy(e, true))
                    return;
                // A lottery jump whose first argument is "3" also needs the VIP lottery to be
                // open; otherwise CheckVipLotteryOpen shows its tip and nothing is dispatched.
                if (e == eEventName.LotteryShow && args != null && args.Length > 0)
                {
                    if (args[0].ToString() == "3")
                    {
                        bool b = CheckVipLotteryOpen();
                        if (!b) return;
                    }
                }
                var evt = new SyncUiEvent(args);
                float time = 0;
                if (e != eEventName.BossFightViewShow && e != eEventName.ArenaViewShow)//boss界面打开时间太短会造成buff消失现象
                {
                    time = 0.4f;
                }
                // Here the activity panel closes when the target view's SyncUiEvent completes, not
                // at once.
                evt.Combiner.AddCompletionCall(() =>
                {
                    GlobalEvent.dispatch(eEventName.ActivityClose);
                });
                GlobalEvent.dispatch(e, evt);
                evt.TryFinish();
            }
            //军团boss特殊处理
            else if (e == eEventName.ArmyBossViewShow)
            {
                CheckArmyBoss(args);
            }
            else if (e == eEventName.GalaxyBattleShow)
            {
                CheckGalaxyBattle(args);
            }
            else
            {
                var evt = new SyncUiEvent(args);
                GlobalEvent.dispatch(e, evt);
                evt.TryFinish();
            }
        }
        else
        {
            if (e == eEventName.ArenaViewShow
              || e == eEventName.BossFightViewShow
              || e == eEventName.LotteryShow
              || e == eEventName.HeroBgShow
              || e == eEventName.GuardAthenaIn
              || e == eEventName.FeteGodViewShow)
            {
                //如果FunOpen为开启，则不进行Dispatch,依然保留活动面板的状态
                if (!FunOpenManager.GetInstance().CheckOpenBy(e, true))
                    return;
                float time = 0;
                if (e != eEventName.BossFightViewShow
                    && e != eEventName.ArenaViewShow)//boss界面打开时间太短会造成buff消失现象
                {
                    time = 0.4f;
                }
                var evt = new SyncUiEvent(args);
                evt.Combiner.AddCompletionCall(() =>
                {
                    // Without args the close is delayed: 0.4 seconds for most views and no delay
                    // for the boss and arena views.
                    SetTimeout.add(time, () => {
                        GlobalEvent.dispatch(eEventName.ActivityClose);
                    }, true, true);
                });
                GlobalEvent.dispatch(e, evt);
                evt.TryFinish();
            }
            else
            {
                var evt = new SyncUiEvent();
                GlobalEvent.dispatch(e, evt);
                evt.TryFinish();
            }
        }
    }

    /// <summary>
    /// Without a guild name and with a guild state other than 1, only the no-team tip is shown.
    /// Otherwise every "armyBoss" row in SociatyActivityConfig is checked against the guild level:
    /// a row above it shows the required level, and a row at or below it opens the boss view and
    /// closes the panel when that view completes.
    /// </summary>
    private static void CheckArmyBoss(params object[] args)
    {
        if (string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && SociatySystemModel.s_instance.m_sociatyState != 1)
        {
            CallBack callBack = () =>
            {
                GlobalEvent.dispatch(eEventName.JoinSociatyViewShow);
            };
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("noTeam"));//军团系统开启就弹窗
        }
        else
        {
            Dictionary<string, ConfigData> cfgDic = GameConfig.getConfig("SociatyActivityConfig");
            foreach (ConfigData id in cfgDic.Values)
            {
                SociatyActivityConfig armyCfg = id as SociatyActivityConfig;
                if (armyCfg != null && armyCfg.keyName.Equals("armyBoss"))
                {
                    if (armyCfg.lv > SociatySystemModel.s_instance.SociatyLv)
                    {
                        string tipText = Lang.get("Army_Boss_open_con", armyCfg.lv.ToString());
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, tipText);
                    }
                    else
                    {
                        var evt = new SyncUiEvent(args);
                        evt.Combiner.AddCompletionCall(() =>
                        {
                            GlobalEvent.dispatch(eEventName.ActivityClose);
                        });
                        GlobalEvent.dispatch(eEventName.ArmyBossViewShow, evt);
                        evt.TryFinish();
                    }
                }

            }
        }
    }

    /// <summary>
    /// Opens the galaxy battle view only when the function is unlocked and the model reports the
    /// battle open. Otherwise the tip shows the user level from the function's config.
    /// </summary>
    private static void CheckGalaxyBattle(params object[] args)
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GalaxyBattle)
            && GalaxyBattleModel.inst.GalaxyBattleOpen)
        {
            var evt = new SyncUiEvent(args);
            evt.Combiner.AddCompletionCall(() =>
            {
                GlobalEvent.dispatch(eEventName.ActivityClose);
            });
            GlobalEvent.dispatch(eEventName.GalaxyBattleShow, evt);
            evt.TryFinish();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openNeedLevelDesc", FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.GalaxyBattle).userLv.ToString()));
        }
    }

    /// <summary>
    /// 检查活动是否已经开始
    /// </summary>
    /// <returns></returns>
    public bool CheckActOpen(ActivityData act)
    {
        // A null activity is closed. Otherwise the activity is open for startTime < now <=
        // startTime + operationTime when getTime lies inside that span. With start 1000, getTime
        // 100 and operationTime 500, now 1050 and now 1300 are open, but 1000 and 1600 are not.
        if (act == null)
            return false;
        bool re = false;
        long startTime = act.startTime + act.getTime;
        long endTime = act.startTime + act.operationTime;
        if (startTime >= STime.getNowUnixTime() && STime.getNowUnixTime() > act.startTime)
        {
            re = true;
        }
        else if (STime.getNowUnixTime() > startTime && STime.getNowUnixTime() <= endTime)
        {
            re = true;
        }
        return re;
    }

    /// <summary>
    /// 返回月卡是否购买
    /// </summary>
    /// <param name="sid">月卡sid</param>
    /// <returns></returns>
    public bool CheckMonthBuy(string sid)
    {
        // A sid with no MonthCardConfig row counts as bought. Otherwise a bought card from
        // activity 1004 matches by equal cost, not by id, and a missing 1004 entry gives false.
        bool re = false;
        MonthCardConfig config = GameConfig.get<MonthCardConfig>(sid);
        if (config == null)
            return true;
        if (activityHash.ContainsKey(1004))
        {
            BetterList<MonthCardData> monthCardDataList = (BetterList<MonthCardData>)activityHash[1004].obj;
            for (int i = 0; i < monthCardDataList.size; i++)
            {
                if (monthCardDataList[i].baseData.cost == config.cost && monthCardDataList[i].isBuy == true)
                {
                    re = true;
                    break;
                }
            }
        }
        return re;
    }

    /// <summary>
    /// 双倍掉落：返回是否开启双倍掉落的物品是否在开放时间内
    /// SDrop.PathType type 掉落的方式
    /// </summary>
    /// <returns></returns>
    public bool DoubleDropCheckItem(ItemConfig cfg, SDrop.PathType type)
    {
        // True only when double drop data exists, its activity is open, and the item id with this
        // drop path is listed.
        if (DoubleDrop != null && DoubleDrop.OpenActivity())
        {
            if (DoubleDrop.CheckItem(cfg.id, type))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Missing function data counts as open; a data entry with Flag false shows its tip string and
    /// blocks the jump.
    /// </summary>
    private static bool CheckVipLotteryOpen()
    {
        FunOpenData newdata = FunOpenManager.GetInstance().GetFunOpenData(eFunOpenType.VipLottery);
        if (newdata != null && !newdata.Flag)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, newdata.TipStr, Vector3.zero);
            return false;
        }
        return true;
    }

    /// <summary>
    /// How many times the exchange can be made now: the smallest count over all needs, capped at
    /// the remaining stock. With 1000 gold against a 300 gold need (3) and 5 props against a need
    /// of 2 (2), the minimum is 2, and a surplusCount of 1 lowers it to 1. Min throws on an empty
    /// need array, so entries with stock must list at least one need.
    /// </summary>
    public int GetExchangeCanExchangeCount(ActivityExChangeData data, LotteryActivityData lottery = null)
    {
        int count = 0;
        if (data.surplusCount > 0)
        {
            int[] counts = new int[data.need.Length];
            for (int i = 0; i < data.need.Length; i++)
            {
                counts[i] = GetAwardCanExchangeCount(data.need[i], lottery);
            }
            count = counts.Min();
            count = count > data.surplusCount ? data.surplusCount : count;
        }
        return count;
    }
    /// <summary>
    /// Each resource is integer-divided by the per-exchange amount, so leftovers are dropped. Award
    /// types with no case give 0, which makes the whole exchange count 0. Both ticket kinds are
    /// read from the lottery payload's MyTicket, and a null lottery gives 0.
    /// </summary>
    private int GetAwardCanExchangeCount(AwardData need, LotteryActivityData lottery)
    {
        int count = 0;
        ItemData bagItem = null;
        switch (need.mAwardType)
        {
            case AwardType.role_money://金币消耗
                count = (int)(UserInfoModel.inst.Gold / need.m_gold);
                break;
            case AwardType.rmb:
                count = (int)(UserInfoModel.inst.RMB / need.m_money);
                break;
            case AwardType.stone:
                bagItem = BagModel.inst.GetItemBySid(need.m_stoneInfo.sid);
                if (bagItem != null)
                    count = bagItem.count / need.m_stoneInfo.count;
                break;
            case AwardType.guard_money:
                count = UserInfoModel.inst.CoinAthena / need.m_guard_money;
                break;
            case AwardType.arena_money:
                count = (UserInfoModel.inst.CoinArena / need.m_arena_money);
                break;
            case AwardType.army_money:
                count = (int)(UserInfoModel.inst.CoinSociaty / need.m_armyMoney);
                break;
            case AwardType.arena_some_money:
                count = (UserInfoModel.inst.CoinArenaMore / need.m_arenaMore_money);
                break;
            case AwardType.securities:
                if (lottery != null)
                    count = lottery.MyTicket / need.m_ticket;
                break;
            case AwardType.active_securities:
                if (lottery != null)
                    count = lottery.MyTicket / need.activity_ticket;
                break;
            case AwardType.prop:
                bagItem = BagModel.inst.GetItemBySid(need.mItemData.sid);
                if (bagItem != null)
                    count = bagItem.count / need.mItemData.count;
                break;
        }
        return count;
    }
    /// <summary>
    /// 检查活动是否已经完成（活动页面活动条目隐藏用）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckActIsGetOver(int id)
    {
        // Only ids registered in ActicityGetHideDic can be hidden. Exchanges hide when every item
        // is out of stock, collect activities when every entry is claimed, and other types never
        // hide.
        if (!ActicityGetHideDic.ContainsKey(id.ToString()))
            return false;


        bool canhide = false;
        ActivityData data = null;
        if (activityHash.ContainsKey(id))
            data = activityHash[id];
        else
            return false;
        switch (data.type)
        {
            case "active_exchange":
                canhide = CheckExchangeGetOver(data.obj);
                break;
            case "active_collect":
                canhide = CheckCollectGetOver(data.obj);
                break;
        }
        return canhide;
    }
    /// <summary>
    /// A null list stays visible, while an empty one counts as fully claimed.
    /// </summary>
    private bool CheckCollectGetOver(object obj)
    {
        BetterList<CollectActivityData> list = (BetterList<CollectActivityData>)obj;
        if (list == null)
            return false;
        int count = list.size;
        for (int i = 0; i < count; i++)
        {
            CollectActivityData cdata = list[i];
            if (!cdata.isGet)
                return false;
        }
        return true;
    }
    /// <summary>
    /// A null list stays visible, while an empty one counts as used up.
    /// </summary>
    private bool CheckExchangeGetOver(object obj)
    {
        BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)obj;
        if (list == null)
            return false;
        int count = list.size;
        for (int i = 0; i < count; i++)
        {
            ActivityExChangeData edata = list[i];
            if (edata.surplusCount > 0)
                return false;
        }
        return true;
    }

    //返回这个ID是否一初始化就需要红点提示
    public bool CheckFirstRedPoint(int id)
    {
        // The key joins the Uid, the client version, the activity id, the type and a fixed suffix,
        // so a new version or user starts with no marker. With restTime above 0, the stored value
        // is a DateTime, and the check holds while now is earlier than it. Unparsable text is
        // logged and deleted, giving false. Otherwise the check holds only when the stored text
        // equals this run's startTime.
        ActivityData data = activityHash[id];
        string key = UserInfoModel.inst.Uid + Main.inst.Version + data.id + data.type + "_activity_first_red_";
        if (data.restTime > 0)
        {
            bool needadd = false;
            if (PlayerPrefs.HasKey(key))
            {
                try
                {
                    needadd = STime.getNowDateTime() < DateTime.Parse(PlayerPrefs.GetString(key));
                }
                catch (Exception ex)
                {
                    Log.error("活动出错", ex);
                    PlayerPrefs.DeleteKey(key);
                }
            }
            return needadd;
        }
        else
        {
            return PlayerPrefs.GetString(key) == data.startTime.ToString();
        }
    }

    //保存该活动不需要红点标记
    public void SaveFirstRedPoint(int id)
    {
        // Stores the marker CheckFirstRedPoint expects. With restTime above 0 that is restDateTime
        // plus 3 seconds, otherwise the startTime. A marker saved for startTime 5000 no longer
        // matches a later run starting at 9000, so the red point returns.
        ActivityData data = activityHash[id];
        var key = UserInfoModel.inst.Uid + Main.inst.Version + data.id + data.type + "_activity_first_red_";
        if (data.restTime > 0)
        {
            PlayerPrefs.SetString(key, data.restDateTime.AddSeconds(3).ToString());
        }
        else PlayerPrefs.SetString(key, data.startTime.ToString());
    }


    /// <summary>
    /// The day offset since startTime unlocks items up to that day index; the point shows when any
    /// unlocked item still has stock. With offset 2, an item for day 1 with sumCount 3 and
    /// purchasedCount 1 gives true.
    /// </summary>
    public bool CheckDiscountSevendayRedPoint(ActivityData ad)
    {
        int offset = STime.GetNowOffestDay(ad.startTime);
        var dd = ad.obj as DiscountSevenDayData;
        foreach (var item in dd.list)
        {
            if (item.Value.dayIndex <= offset && item.Value.sumCount > item.Value.purchasedCount)
                return true;
        }
        return false;
    }
}
