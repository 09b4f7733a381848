/*
 * Defines the record for one configured activity and the core of SaintiaActivityModel. The model's
 * constructor fills m_AllActivityData with the enabled SaintiaAllActivityConfig entries. The model
 * also builds a lazy index map of main advert configs. It answers open-state, main-view and
 * red-dot queries. The Vote and Login parts of the same partial class add further activity state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaintiaActivityData
{
    public SaintiaAllActivityConfig baseData;  // 固有属性
    public long startTime;  // 开始时间
    public long endTime; // 结束时间
    public long operationTime; // 持续时间
    public long getTime; // 能领取奖励时间
    public int activityID; // 活动id
    public SaintiaActivityData(SaintiaAllActivityConfig config)
    {
        // Only the config is set here; the time fields and the id keep their defaults until set
        // elsewhere.
        baseData = config;
    }
}

public partial class SaintiaActivityModel : BaseModel
{
	public SaintiaActivityModel()
	{
        // Building the activity data at construction means m_AllActivityData is never null once
        // the model exists.
        InitBaseData();
	}

    Dictionary<int, SaintiaMainAdvConfig> saintiaAdvConfig;
    public Dictionary<int, SaintiaMainAdvConfig> m_SaintiaAdvConfig
    {
        get
        {
            // Built from config on first access and cached afterwards, so later config changes are
            // not picked up. Dictionary.Add throws if two entries share an index.
            if (saintiaAdvConfig != null)
                return saintiaAdvConfig;
            else
            {
                saintiaAdvConfig = new Dictionary<int, SaintiaMainAdvConfig>();
                Dictionary<string, ConfigData> dict = Config.getConfig<SaintiaMainAdvConfig>();
                foreach (ConfigData data in dict.Values)
                {
                    SaintiaMainAdvConfig value = data as SaintiaMainAdvConfig;
                    saintiaAdvConfig.Add(value.index, value);
                }
                return saintiaAdvConfig;
            }
        }
    }

    public static SaintiaActivityModel Inst
    {
        get { return Facade.getModuleModel<SaintiaActivityController, SaintiaActivityModel>(); }
    }
    /// <summary>
    /// 流言活动数据
    /// </summary>
    public ActivityData m_ActivityData;
    /// <summary>
    /// 所有活动数据
    /// </summary>
    public Dictionary<string, SaintiaActivityData> m_AllActivityData;
    public List<AchieveSmallData> nowTitleList = new List<AchieveSmallData>();

    public void setAchieveType()
    {
        for (var i = 0; i < nowTitleList.Count; i++)
        {
            // Each title's state is refreshed from AchievementModel using its con value.
            nowTitleList[i].state = AchievementModel.inst.GetOneAchieveState(nowTitleList[i].con);

        }
    }

    public bool getTitileRed()
    {
        // States are refreshed first, so the answer reflects current achievements. A state of 1
        // marks a red dot.
        setAchieveType();
        for (var i = 0; i < nowTitleList.Count; i++)
        {
            if (nowTitleList[i].state == 1)
            {
                return true;
            }
        }
        return false; 
    }

    /// <summary>
    /// 活动是否开启
    /// </summary>
    public bool IsOpen
    {
        get {
            if (m_ActivityData == null)
                return false;
            else
            {
                long nowTime = STime.getNowUnixTime();
                // The start is inclusive and the end is exclusive. With start 1000 and an
                // operation time of 3600, the activity is open from 1000 to 4599.
                if (m_ActivityData.startTime <= nowTime && m_ActivityData.startTime + m_ActivityData.operationTime > nowTime)
                    return true;
                else
                    return false;
            }
        }
    }

    public SaintiaActivityData GetActivityDataWithIndex(int index)
    {
        // Returns the first enabled entry with that index in enumeration order, or null.
        foreach (SaintiaActivityData d in m_AllActivityData.Values)
        {
            if (!d.baseData.isOpen)
                continue;
            if (d.baseData.index == index)
                return d;
        }
        return null;
    }

    public bool CheckShowInMainView(SaintiaActivtyType type)
    {
        if (m_AllActivityData == null)
            return false;
        foreach (SaintiaActivityData d in m_AllActivityData.Values)
        {
            // Uses the first entry of the given type and ignores any later ones; returns false
            // when no entry has that type.
            if (d.baseData.ActivityType == type)
                return d.baseData.isShowMainView;
        }
        return false;
    }

    /// <summary>
    /// 初始化所有已开启的活动数据
    /// </summary>
    public void InitBaseData()
    {
        // Existing data is cleared first, so the method can be called again to rebuild. Disabled
        // configs are skipped, and a duplicate key makes Add throw.
        if (m_AllActivityData == null)
            m_AllActivityData = new Dictionary<string, SaintiaActivityData>();
        else
            m_AllActivityData.Clear();
        Dictionary<string, ConfigData> dict = Config.getConfig<SaintiaAllActivityConfig>();
        foreach (ConfigData data in dict.Values)
        {
            SaintiaAllActivityConfig config = (SaintiaAllActivityConfig)data;
            if (!config.isOpen)
                continue;
            SaintiaActivityData activityData = new SaintiaActivityData(config);
            m_AllActivityData.Add(config.key, activityData);
        }
    }

    public bool CheckRed()
    {
        if (SaintiaLotteryModel.Inst.CheckRed() || SaintiaCopyModel.Inst.CheckRed())
            return true;
        else
            return false;
    }

}
