/*
 * Holds the Klotski activity state that the views share: the current map and its occupancy grid,
 * step counters, level, flags, rank lists and awards. The times are derived from ActivityData.
 * InitMap builds CurMapData from map and item configs, marking each item's cells as 1 in a grid
 * indexed [x, y]. Changes to CurSteps are broadcast as KlotskiStepsChange.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion


/**
 *  @file   KlotskiModel.cs
 *  @brief  活动 华容道 模型
 */

/// @{
/// @addtogroup ActivityModel
/// @{
/// @addtogroup KlotskiModel
/// @{

/** @class KlotskiModel
 *  @brief 华容道模型
 */
public class KlotskiModel : BaseModel
{
    #region 属性
    public static KlotskiModel inst
    {
        get
        {
            // Resolved through Facade on every access, not cached in this class.
            return Facade.getModuleModel<KlotskiController, KlotskiModel>();
        }
    }

    public ActivityData ActivityData = new ActivityData();

    public KlotSkiMapData CurMapData;
    public KlotSkiMapData LastMapData;

    public List<KlotskiRankInfo> _KlotskiRankInfo = new List<KlotskiRankInfo>();
    /// <summary>
    /// Backing field for CurSteps; it is written only through the property, so every change raises
    /// the step event.
    /// </summary>
    private int _CurSteps = 0;
    public int LastSteps;
    public int CurAllSteps;
    public int CurLevel;

    /// <summary>
    /// Set by the fight view's day timer and cleared when that view is destroyed; blocks stop a
    /// drag while it is set.
    /// </summary>
    public bool IsTwelve = false;
    public bool IsAllPass = false;

    public Dictionary<string, short> HadGetAwardId = new Dictionary<string, short>();
    public List<AwardData> FightAwardList = new List<AwardData>();

    public List<KlotsRnak> m_KlotsRnak = new List<KlotsRnak>();

    public List<KlotskiRankInfo> klotskiRankInfo = new List<KlotskiRankInfo>();

    public int Urank;
    public int Ugrade;

    #region Activty Time
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public long StartTime
    {
        get
        {
            return ActivityData.startTime + ActivityData.getTime;
        }
    }
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public long EndTime
    {
        get
        {
            return ActivityData.startTime + ActivityData.operationTime;
        }
    }
    /// <summary>
    /// 活动关闭时间
    /// </summary>
    public long CloseTime
    {
        // The later of EndTime and StartTime + getResultTime. For example, startTime 1000, getTime
        // 0, operationTime 500 and getResultTime 800 give EndTime 1500 and close 1800, so the
        // result is 1800.
        get
        {
            long close = StartTime + ActivityData.getResultTime;
            return EndTime > close ? EndTime : close;
        }
    }
    /// <summary>
    ///  是否在活动开启中
    /// </summary>
    public bool IsInOpen
    {
        // Both ends are inclusive: being exactly at StartTime or exactly at CloseTime counts as
        // open.
        get
        {
            bool b = false;
            long myTime = STime.getNowUnixTime();
            if (myTime >= StartTime && myTime <= CloseTime)
                b = true;
            return b;
        }
    }
    /// <summary>
    /// 是否第一次进入活动
    /// </summary>
    public bool IsFirstInActive
    {
        // Reading this also writes: it stores the current startTime under a key built from the
        // user id, the activity id and "Klotski". Only the first read for a given start time
        // returns true.
        get
        {
            string str = PlayerPrefs.GetString(UserInfoModel.inst.Uid + ActivityData.id + "Klotski");
            long oldTime = 0;
            if (!string.IsNullOrEmpty(str))
                oldTime = str.ToLong();

            if (oldTime != ActivityData.startTime)
            {
                PlayerPrefs.SetString(UserInfoModel.inst.Uid + ActivityData.id + "Klotski", ActivityData.startTime.ToString());
                return true;
            }
            return false;
        }
    }
    #endregion

    // 当前步数
    public int CurSteps
    {
        get
        {
            return _CurSteps;
        }
        set
        {
            _CurSteps = value;
            GlobalEvent.dispatch(eEventName.KlotskiStepsChange);
        }
    }
    #endregion

    #region 方法
    /// <summary>
    /// If the map config is missing, CurMapData keeps only its id and has no config or grid.
    /// </summary>
    public void InitMap(string id, List<KlotskiItemData> itemdata)
    {
        CurMapData = new KlotSkiMapData();
        CurMapData.id = id;
        KlotskiMapConfig con = GameConfig.get<KlotskiMapConfig>(id);

        if (null == con)
            return;

        CurMapData.con = con;
        // The grid's first dimension is the width (mapSize[0]) and its second is the height,
        // matching the [x, y] indexing used by the item views.
        CurMapData.mapStateData = new int[con.mapSize[0], con.mapSize[1]];
        CurMapData.itemList.Clear();
        for (int i = 0; i < itemdata.Count; i++)
        {
            KlotskiItemData newData = InitMapItem(itemdata[i], CurMapData.mapStateData);
            CurMapData.itemList.Add(newData);
        }
    }

    /// <summary>
    /// Attaches the item config to data, then marks len cells as 1 from the item's origin, along x
    /// for a horizontal item or along y for a vertical one.
    /// </summary>
    private KlotskiItemData InitMapItem(KlotskiItemData data, int[,] mapdata)
    {
        KlotskiMapItemConfig con = GameConfig.get<KlotskiMapItemConfig>(data.id);
        data.con = con;
        for (int i = 0; i < con.len; i++)
        {
            if (con.directionType == KlotskiDirType.horizontal)
                mapdata[data.xPos + i, data.yPos] = 1;
            else if (con.directionType == KlotskiDirType.vertically)
                mapdata[data.xPos, data.yPos + i] = 1;
        }
        return data;
    }
    #endregion
}
