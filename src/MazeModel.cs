using System.Collections.Generic;

/// <summary>
/// Maze state: today's maze types (filled by MazeNet), the one being played, passed levels per type
/// and the day check that makes the maze view start over after the daily reset.
/// </summary>
public class MazeModel : BaseModel
{
    public static MazeModel s_instance
    {
        get { return Facade.getModuleModel<MazeController, MazeModel>(); }
    }

    // The daily reset is at 5 o'clock, so days are counted with a 5 hour offset.
    const long DayOffset = -5 * 60 * 60;

    public Dictionary<string, MazeBaseInfo> m_TodayMazeInfoDic = new Dictionary<string, MazeBaseInfo>();
    public MazeBaseInfo m_CurrentMazeBaseInfo;
    /// <summary>One-shot listeners keyed "MazeItem" + type sid, called when that type's info arrives.</summary>
    public Dictionary<string, CallBack<MazeBaseInfo>> MazeBaseInfoDic = new Dictionary<string, CallBack<MazeBaseInfo>>();
    public Dictionary<string, List<string>> mTypePassLevel = new Dictionary<string, List<string>>();
    public List<AwardData> SweepData;
    public bool MazeMonsterFightViewShow;

    int mLoginDayOfWeek = -1;

    /// <summary>Resets left over all of today's maze types.</summary>
    public int m_allResetCount
    {
        get
        {
            int count = 0;
            foreach (MazeBaseInfo info in m_TodayMazeInfoDic.Values)
                count += info.m_remainResetCount;
            return count;
        }
    }

    /// <summary>Diamonds the next reset purchase costs for the current type (the last price repeats).</summary>
    public int BuyResetCost
    {
        get
        {
            if (m_CurrentMazeBaseInfo == null || m_CurrentMazeBaseInfo.m_currentMazeTypeConfig == null) return 0;
            int[] costs = m_CurrentMazeBaseInfo.m_currentMazeTypeConfig.BuyResetCost;
            if (costs == null || costs.Length == 0) return 0;
            int i = m_CurrentMazeBaseInfo.m_BuyResetCount;
            if (i < 0) i = 0;
            if (i >= costs.Length) i = costs.Length - 1;
            return costs[i];
        }
    }

    public void OnSetLoginDayOfWeek()
    {
        mLoginDayOfWeek = STime.OnGetOffsetDayOfWeek(DayOffset);
    }

    public bool OnIsAnotherDay()
    {
        return mLoginDayOfWeek != -1 && mLoginDayOfWeek != STime.OnGetOffsetDayOfWeek(DayOffset);
    }

    /// <summary>After the daily reset the list of today's mazes is asked for again.</summary>
    public void OnDoAnotherDayNow()
    {
        OnSetLoginDayOfWeek();
        GameNetBase.getNet<MazeNet>().OnGMGetTodayMaze();
    }

    public bool OnIsThisMazeTypeOpenToday(string typeSid)
    {
        MazeTypeConfig cfg = GameConfig.get<MazeTypeConfig>(typeSid);
        if (cfg == null || cfg.OpenTimeCheck == null) return false;
        int today = STime.OnGetOffsetDayOfWeek(DayOffset);
        for (int i = 0; i < cfg.OpenTimeCheck.Length; i++)
        {
            if (cfg.OpenTimeCheck[i] == today) return true;
        }
        return false;
    }

    /// <summary>Sids of the maze types open today, comma separated.</summary>
    public string GetGetTodayMazeType()
    {
        List<string> open = new List<string>();
        foreach (KeyValuePair<string, ConfigData> item in Config.getConfig<MazeTypeConfig>())
        {
            MazeTypeConfig cfg = item.Value as MazeTypeConfig;
            if (cfg != null && OnIsThisMazeTypeOpenToday(cfg.SID)) open.Add(cfg.SID);
        }
        return string.Join(",", open.ToArray());
    }

    public bool OnIsMonster(MazeEventInfo info)
    {
        if (info == null || info.m_MazeEventConfig == null) return false;
        int type = info.m_MazeEventConfig.Type;
        return type == (int)MazeEventType.Boss || type == (int)MazeEventType.LittleMonster || type == (int)MazeEventType.BigMonster;
    }

    public bool OnIsBox(MazeEventInfo info)
    {
        if (info == null || info.m_MazeEventConfig == null) return false;
        int type = info.m_MazeEventConfig.Type;
        return type == (int)MazeEventType.Box || type == (int)MazeEventType.MagicBox;
    }

    public bool OnIsMonsterOrBox(MazeEventInfo info)
    {
        return OnIsMonster(info) || OnIsBox(info);
    }

    /// <summary>Marks a pending event of the current maze done and counts it into the progress.</summary>
    public void OnReMoveEventInfo(MazeEventInfo info)
    {
        MazeBaseInfo baseInfo = m_CurrentMazeBaseInfo;
        if (info == null || baseInfo == null) return;
        if (!baseInfo.m_ReimainMazeEventInfoList.Remove(info)) return;
        info.m_state = 0;
        baseInfo.m_CookedMazeEventInfoList.Add(info);
        if (OnIsMonsterOrBox(info))
        {
            baseInfo.m_currentProgress++;
            if (OnIsBox(info)) baseInfo.m_BoxProgress++;
            if (OnIsMonster(info)) baseInfo.m_MonsterProgress++;
        }
    }

    /// <summary>Done when the last floor is reached and no monster or box is left on it.</summary>
    public bool OnIsMazeComplete(MazeBaseInfo info)
    {
        if (info == null || info.m_currentMazeConfig == null || info.m_firstTimeToday) return false;
        if (info.m_currentMazeLayer < info.m_currentMazeConfig.AllLayer - 1) return false;
        for (int i = 0; i < info.m_ReimainMazeEventInfoList.Count; i++)
        {
            if (OnIsMonsterOrBox(info.m_ReimainMazeEventInfoList[i])) return false;
        }
        return true;
    }

    /// <summary>True while some maze of today was entered and is not finished.</summary>
    public bool OnIsProgressing()
    {
        foreach (MazeBaseInfo info in m_TodayMazeInfoDic.Values)
        {
            if (!info.m_firstTimeToday && info.m_currentMazeConfig != null && !OnIsMazeComplete(info)) return true;
        }
        return false;
    }
}
