/*
 * Holds the client state of the regression activities: RegressionDatas maps each activity TypeKey
 * to a RegressionData whose Obj carries a type-specific payload. InitModelData builds these from
 * RegressionActConfig, and the level-stage id from CurLevelStageId, derived from OffineLevel,
 * selects the RegressionConfig and RegressionPrivilegeConfig used, so OffineLevel should be set
 * first. Views report a claim or purchase through RefreshRegressionData, which updates the payload
 * and then RefreshRegressionDataGet recomputes every entry's IsGet flag and dispatches
 * RegressionActRefresh. GetIconShowTips turns those flags into the icon badge value, and
 * DetectionActivityPastDue removes closed or ended entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegressionModel : BaseModel,IIconTips
{
    public int    LoginDays = 0;
    public bool   ActOpenOrNot = false;
    public long   StartTime;
    public long   RunningTime;
    public long   OfflineTime;
    /// <summary>
    /// Keyed by activity TypeKey; null until InitModelData runs.
    /// </summary>
    public Dictionary<string, RegressionData> RegressionDatas;

    public bool ShowNewFunOpenView = false;

    /// <summary>
    /// Resolved through Facade on every access rather than cached here.
    /// </summary>
    public static RegressionModel inst
    {
        get { return Facade.getModuleModel<RegressionController, RegressionModel>(); }
    }
    
    /// <summary>
    /// 离线战斗相关
    /// </summary>
    public int OffineExp;
    public int OffineLevel;
    /// <summary>
    /// Walks the stage configs in dictionary order and returns the first whose LevelStage range
    /// contains the level, bounds inclusive; with stages [1,10] and [11,20], level 15 gives the
    /// second id and level 50 falls through to the last config's id.
    /// </summary>
    public string CurLevelStageId
    {
        get
        {
            int level = OffineLevel;
            Dictionary<string, ConfigData> configs = Config.getConfig<RegressionLevelStageConfig>();
            string Default = "1";
            int index = 0;
            foreach (var val in configs)
            {
                index++;
                RegressionLevelStageConfig config = val.Value as RegressionLevelStageConfig;
                if (config != null)
                {
                    int[] stages = config.LevelStage;
                    if (level >= stages[0] && level <= stages[1])
                    {
                        return config.Id;
                    }

                    // The last config's id is the fallback for levels outside every range; "1" is
                    // returned only when there are no configs or the last one is not a
                    // RegressionLevelStageConfig.
                    if (index >= configs.Count)
                    {
                        return config.Id;
                    }
                }
            }
            return Default;
        }
    }

    public int BackDays
    {
        get
        {
            long startTime = STime.UnixTimeTrimHoursSeconds(StartTime);
            // Counts the start day as day 1: 1.5 days after the trimmed start gives floor(1.5) + 1
            // = 2.
            return Mathf.FloorToInt((STime.getNowUnixTime() - startTime) / 86400f) + 1;
        }
    }
    public string RebackShowType;//界面显示类型
    public bool GetBackGift;

    #region 装入数据||读取数据
    /// <summary>
    ///     装配数据，检测哪些活动过期
    /// </summary>
    public Dictionary<string, RegressionData> OrderRegressionActList()
    {
        // Removes closed and ended activities before returning the same dictionary.
        DetectionActivityPastDue();
        return RegressionDatas;
    }

    /// <summary>
    ///     刷新回归数据
    /// </summary>
    /// <param name="type">活动类型</param>
    /// <param name="sid">礼包或档位id</param>
    /// <param name="args">附加参数（如已购买次数）</param>
    public RegressionData RefreshRegressionData(string type, string sid, params object[] args)
    {
        // type must already be a key of RegressionDatas, otherwise the lookup throws.
        RegressionData regreData = RegressionDatas[type];
        switch (type)
        {
            case "active_day_cash"://每日充值返利
                RegressionEveryData everyDayData = regreData.Obj as RegressionEveryData;
                break;
                
            case "active_total_cash"://累充返利
                RegressionTotalCashData totalCashData = regreData.Obj as RegressionTotalCashData;
                if (totalCashData != null)
                {
                    for (int i = 0; i < totalCashData.TotalCashDatas.Count; i++)
                    {
                        if (StringKit.toInt(sid) == totalCashData.TotalCashDatas[i].Id)
                        {
                            // Marks the cumulative-charge tier whose numeric Id equals sid as
                            // rewarded.
                            totalCashData.TotalCashDatas[i].isReward = true;
                        }
                    }
                }

                break; 
            
            case "Privilege"://贵族特权
                RegressionPrivilegeInfo privilegeInfo = regreData.Obj as RegressionPrivilegeInfo;
                break;
            
            case "preferential"://高性价比礼包
            case "day_gift":
                RegressionInfo preferentialInfo = regreData.Obj as RegressionInfo;
                if (preferentialInfo != null)
                {
                    // The item config gives the tab key whose list holds the item with Id sid.
                    RegressionItemConfig config = GameConfig.get<RegressionItemConfig>(sid);
                    if (config != null)
                    {
                        List<RegressionItemData> lists = null;
                        preferentialInfo.AllRegressionDatas.TryGetValue(config.RegressionType, out lists);
                        for (int i = 0; i < lists.Count; i++)
                        {
                            if (lists[i].Id == sid)
                            {
                                //领取礼包相同逻辑，礼包购买，只进行购买，不领取物品
                                if (lists[i].Type == "1")
                                {//领取礼包
                                    lists[i].State = 0;
                                }
                                else
                                {//礼包购买
                                    // Purchases pass the new bought count as args[0]; a missing
                                    // argument throws here.
                                    lists[i].BoughtTimes = (int) args[0];
                                }
                            }
                        }
                    }
                }

                break;
            
            case "active_seven_day_discount"://直购每日福利->每日限购七日抄底
                RegressionDisSevenDayData actList = (regreData.Obj as RegressionDisSevenDayData);
                RegressionDisSevenGoodsData data;
                // sid is the goods key built in InitModelData, day index followed by goods index,
                // and args[0] is the new purchased count.
                actList.list.TryGetValue(sid, out data);
                data.purchasedCount = (int)args[0];
                break;
        }

        // Recomputes every IsGet flag and dispatches the refresh event after the payload change.
        RefreshRegressionDataGet();

        return regreData;
    }
    #endregion

    public void RefreshDataBySeverData(string type, params object[] args)
    {
    }

    /// <summary>
    ///     初始化数据
    /// </summary>
    public void InitModelData()
    {
        // Rebuilds the dictionary from scratch, dropping any previous state; a config whose
        // TypeKey matches no case is still added with a null Obj, and a duplicate TypeKey makes
        // Add throw.
        RegressionDatas = new Dictionary<string, RegressionData>();
        Dictionary<string, ConfigData> configs = Config.getConfig<RegressionActConfig>();
        foreach (var data in configs)
        {
            RegressionActConfig config = data.Value as RegressionActConfig;
            RegressionData regressionData = new RegressionData(config);
            switch (config.TypeKey)
            {
                case "preferential": //性价比超高
                case "day_gift":
                    RegressionConfig preferentialConfig = GameConfig.get<RegressionConfig>(CurLevelStageId);
                    regressionData.Obj = new RegressionInfo(preferentialConfig, config.TypeKey);
                    break;
                case "Privilege"://贵族特权
                    RegressionPrivilegeConfig privilegeConfig = GameConfig.get<RegressionPrivilegeConfig>(CurLevelStageId);
                    RegressionPrivilegeInfo privilegeInfo = new RegressionPrivilegeInfo(privilegeConfig);
                    regressionData.Obj = privilegeInfo;
                    break;
                case "active_day_cash"://每日充值返利
                    Dictionary<string, ConfigData> everyDayConfigs = Config.getConfig<RegressionEveryDayChargeConfig>();
                    RegressionEveryData everyDayData = new RegressionEveryData();
                    foreach (var everyDayValue in everyDayConfigs)
                    {
                        RegressionEveryDayChargeConfig config1 = everyDayValue.Value as RegressionEveryDayChargeConfig;
                        everyDayData.dayDataList.Add(new RegressionEDReChargeItemData(config1));
                    }
                    regressionData.Obj = everyDayData;
                    break;

                case "active_total_cash"://累充返利
                    Dictionary<string, ConfigData> totalCashConfigs = Config.getConfig<RegressionChargeConfig>();
                    RegressionTotalCashData totalCashDatas = new RegressionTotalCashData();
                    foreach (var totalCashValue in totalCashConfigs)
                    {
                        RegressionChargeConfig config1 = totalCashValue.Value as RegressionChargeConfig;
                        totalCashDatas.TotalCashDatas.Add(new RegressionTotalChargeItemData(config1));
                    }

                    regressionData.Obj = totalCashDatas;
                    break;

                case "active_seven_day_discount"://每日限购七日抄底
                    Dictionary<string, ConfigData> disSevenConfigs = Config.getConfig<RegressionDisSevenDayConfig>();
                    RegressionDisSevenDayData sevenDayData = new RegressionDisSevenDayData();
                    foreach (var val in disSevenConfigs)
                    {
                        RegressionDisSevenDayConfig cfg = val.Value as RegressionDisSevenDayConfig;
                        
                        //第一个商品
                        var firstGoods = new RegressionDisSevenGoodsData(cfg, cfg.FirstGoodsInfo, cfg.FirstGoods);
                        // Goods keys join day index and goods index as strings, e.g. day 3 goods 2
                        // gives "32"; a repeated key throws in Add.
                        sevenDayData.list.Add(firstGoods.dayIndex + "" + firstGoods.index, firstGoods);
                        
                        //第二个商品
                        var secondGoods = new RegressionDisSevenGoodsData(cfg, cfg.SecondGoodsInfo, cfg.SecondGoods);
                        sevenDayData.list.Add(secondGoods.dayIndex + "" + secondGoods.index, secondGoods);
                        
                        //记录
                        var temp = new List<string>();
                        temp.Add(firstGoods.index.ToString());
                        temp.Add(secondGoods.index.ToString());
                        // keyList maps each day to the index strings of its two goods.
                        sevenDayData.keyList.Add(cfg.DayIndex, temp);
                    }

                    regressionData.Obj = sevenDayData;
                    break;
            }

            RegressionDatas.Add(regressionData.TypeKey, regressionData);
        }
    }

    /// <summary>
    ///     遍历所有回归数据，检测数据中所需要移除的活动
    /// </summary>
    public void DetectionActivityPastDue()
    {
        // Copies the values first because removing from a dictionary while enumerating it would
        // invalidate the enumerator.
        RegressionData[] copyArray = new RegressionData[RegressionDatas.Count];
        RegressionDatas.Values.CopyTo(copyArray, 0);
        for (int i = 0; i < copyArray.Length; i++)
        {
            if (CheckRegressionActTimeOver(copyArray[i]))
                RegressionDatas.Remove(copyArray[i].TypeKey);
        }
    }

    /// <summary>
    ///     根据后端活动开始时间检测活动是否已结束
    /// </summary>
    /// <returns></returns>
    public bool CheckRegressionActTimeOver(RegressionData _data)
    {
        // A closed activity counts as over; a StartTime of 0 is never treated as over.
        if (!_data.OpenOrNot)
            return true;
        long startTime = 0;
        if (_data.StartTime == 0)
            return false;
        startTime = _data.StartTime + _data.DurationTime;
        // Over only strictly after start plus duration: start 1000, duration 500 is over at 1501
        // but not at 1500.
        if (STime.getNowUnixTime() > startTime)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    ///     检测是否有奖励可领取
    /// </summary>
    /// <returns></returns>
    public int GetIconShowTips(params object[] args)
    {
        // Returns 1 when the activities are open and any entry has IsGet set, else 0.
        int value = 0;
        if (ActOpenOrNot && RegressionDatas != null)
            foreach (KeyValuePair<string, RegressionData> pair in RegressionDatas)
                //外部检测是否有可领取的购买的等东西
                if (pair.Value.IsGet)
                {
                    value = 1;
                    break;
                }

        return value;
    }

    /// <summary>
    /// 检测是否存在对应回归数据
    /// </summary>
    /// <param name="actType"></param>
    /// <returns></returns>
    public bool CheckRegressionActHave(string actType)
    {
        return RegressionDatas.ContainsKey(actType);
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    ///     刷新回归数据是否有可领取
    /// </summary>
    public void RefreshRegressionDataGet(bool disEvent = true)
    {
        // Does nothing before InitModelData has created the dictionary; a copy of the values is
        // walked.
        if(RegressionDatas == null)
            return;
        RegressionData[] regressionDataClone = new RegressionData[RegressionDatas.Count];
        RegressionDatas.Values.CopyTo(regressionDataClone, 0);
        for (int i = 0; i < regressionDataClone.Length; i++)
        {
            bool value = false;
            RegressionData item = regressionDataClone[i];
            switch (item.TypeKey)
            {
                case "preferential"://性价比超高
                case "day_gift":
                    RegressionInfo info = item.Obj as RegressionInfo;
                    if(info == null)
                        break;
                    Dictionary<string, List<RegressionItemData>>  allData = info.AllRegressionDatas;
                    foreach (KeyValuePair<string, List<RegressionItemData>> getPair in allData)
                    {
                        // Only tabs whose open config equals 1 count toward the flag, matching the
                        // tabs the award view shows.
                        RegressionTypeOpenConfig config = GameConfig.get<RegressionTypeOpenConfig>(getPair.Key);
                        if (config.open.Equals(1))
                        {
                            List<RegressionItemData> getData = getPair.Value;
                            int getCount = getData.Count;
                            for (int getIndex = 0; getIndex < getCount; getIndex++)
                            {
                                RegressionItemData data = getData[getIndex];
                                if (data.CanGetOrBuy)
                                {
                                    value = true;
                                    break;
                                }
                            }
                            if (value)
                                break; 
                        }
                    }
                    break;
                
                case "Privilege"://贵族特权
                    break;
                
                case "active_seven_day_discount"://每日限购七日抄底
                    // A goods item counts once its day has arrived relative to the activity start
                    // and fewer than sumCount have been bought.
                    int serverTime = STime.GetNowOffestDay(item.StartTime);
                    var sevenDayData = item.Obj as RegressionDisSevenDayData;
                    foreach (var pair in sevenDayData.list)
                    {
                        if (pair.Value.dayIndex <= serverTime && pair.Value.sumCount > pair.Value.purchasedCount)
                        {
                            value = true;
                            break;
                        }
                    }
                    break;

                case "active_day_cash"://每日充值返利
                    RegressionEveryData everyData = item.Obj as RegressionEveryData;
                    value = everyData.CheckCet();

                    break;

                case "active_total_cash"://累充返利
                    RegressionTotalCashData totalCashData = item.Obj as RegressionTotalCashData;
                    int count = totalCashData.TotalCashDatas.Count;
                    for (int j = 0; j < count; j++)
                    {
                        // A tier counts when the charged amount reaches its threshold and it is
                        // not yet rewarded.
                        if (totalCashData.TotalCashDatas[j].currentCash >= totalCashData.TotalCashDatas[j].rmb &&
                            !totalCashData.TotalCashDatas[j].isReward)
                        {
                            value = true;
                            break;
                        }
                    }

                    break;
                
            }

            // Privilege entries and any TypeKey not listed always end with IsGet false.
            item.IsGet = value;

            // The event fires once per entry, not once per call, so five entries mean five
            // RegressionActRefresh dispatches and five runs of each listener.
            if (disEvent)
                GlobalEvent.dispatch(eEventName.RegressionActRefresh);
        }
    }
}
