/*
 * Keeps the duplicate-activity records in a list, used for ordering and iteration, and in a
 * dictionary keyed by sid, used for lookup. It also decides from the current time whether each
 * activity is open, on its day, or shown at the entry. AddAct fills both collections and Clear
 * empties both. SortDataList orders the list in place for display. CheckIsShow adds server-age,
 * weekday and advance-time rules on top of CheckIsOpen, which in the weekly case relies on
 * DayIsRight. The challenge fields hold the activity and difficulty chosen by the view.
 */
using System;
using System.Collections.Generic;

public class ActDuplicateModel : BaseModel, IIconTips
{
    /// <summary>
    /// State strings compared in SortDataList; the display order is hot, then new, then any other
    /// state, then clear.
    /// </summary>
    public static string STATE_HOT = "hot";
    public static string STATE_NEW = "new";
    public static string STATE_CLEAR = "clear";

    public Dictionary<string, ActDuplicateData> dataDic = new Dictionary<string, ActDuplicateData>();
    public MyList<ActDuplicateData> dataList = new MyList<ActDuplicateData>();

    //记录打开的活动ID
    public long beginTime, endTime;
    public string currActId;
    public int currDifficulty;//当前要挑战的难度
    public bool currIsFirst;//当前挑战的难度是否首通
    public string entryImg;
    public static ActDuplicateModel inst
    {
        get { return Facade.getModuleModel<ActDuplicateController, ActDuplicateModel>(); }
    }

    /// <summary>
    /// Returns 1 as soon as one activity is open and still has attempts left, and 0 otherwise. A
    /// negative maxCount counts as unlimited. The loop breaks on the first match, so the result
    /// never exceeds 1.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        int currentShowIndex = 0;
        MyList<ActDuplicateData> mList = ActDuplicateModel.inst.dataList;
        int len = mList.size;

        DateTime now = STime.getNowDateTime(0);
        for (int i = 0; i < len; i++)
        {
            ActDuplicateData data = mList[i];
            if (!CheckIsOpen(now, data))
                continue;
            if (data.maxCount < 0 || data.UsedCount < data.maxCount)
            {
                currentShowIndex += 1;
                break;
            }
        }
        return currentShowIndex;
    }


    /// <summary>
    /// 入口是否显示
    /// </summary>
    /// <returns></returns>
    public bool IsVisible()
    {
        // True when at least one activity passes CheckIsShow at the current time; an empty list
        // gives false.
        MyList<ActDuplicateData> list = dataList;
        int count = list.size;
        DateTime now = STime.getNowDateTime(0);
        for (int index = 0; index < count; index++)
        {
            ActDuplicateData data = list[index];
            if (!CheckIsShow(now, data))
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The two duplicate checks are separate. An item already in the list is not added again. A
    /// different item with an existing sid still goes into the list, but the dictionary keeps the
    /// first item for that sid.
    /// </summary>
    public void AddAct(ActDuplicateData _data)
    {
        if (!dataList.Contains(_data))
            dataList.Add(_data);
        if (!dataDic.ContainsKey(_data.sid))
            dataDic.Add(_data.sid, _data);
    }

    public void Clear()
    {
        dataList.Clear();
        dataDic.Clear();
    }

    public void SetPass(string _aid, int _diff)
    {
        ActDuplicateData data = null;
        // An unknown activity id is ignored. For a known one, the difficulty's completion count
        // rises by one and the difficulty is recorded only once in completeDiffList.
        if (dataDic.TryGetValue(_aid, out data))
        {
            data.completeCountDic[_diff]++;
            if (!data.completeDiffList.Contains(_diff))
            {
                data.completeDiffList.Add(_diff);
            }
        }
    }

    /// <summary>
    /// 活动排序
    /// </summary>
    public void SortDataList()
    {
        if (dataList.size > 0)
        {
            // Example: states hot, clear, "", new sort as hot, new, "", clear. Two new items go by
            // earlier BeginTime. Every other tie falls back to comparing sid, so items with equal
            // states get a fixed order.
            dataList.Sort(delegate(ActDuplicateData x, ActDuplicateData y)
            {
                if (x.State == ActDuplicateModel.STATE_HOT && y.State != ActDuplicateModel.STATE_HOT)
                    return -1;
                else if (x.State != ActDuplicateModel.STATE_HOT && y.State == ActDuplicateModel.STATE_HOT)
                    return 1;
                else if (x.State == ActDuplicateModel.STATE_NEW && y.State != ActDuplicateModel.STATE_NEW)
                    return -1;
                else if (x.State != ActDuplicateModel.STATE_NEW && y.State == ActDuplicateModel.STATE_NEW)
                    return 1;
                else if (x.State != ActDuplicateModel.STATE_CLEAR && y.State == ActDuplicateModel.STATE_CLEAR)
                    return -1;
                else if (x.State == ActDuplicateModel.STATE_CLEAR && y.State != ActDuplicateModel.STATE_CLEAR)
                    return 1;
                else
                {
                    if (x.State == ActDuplicateModel.STATE_NEW && y.State == ActDuplicateModel.STATE_NEW) {
                        DateTime beginX = x.BeginTime;
                        DateTime beginY = y.BeginTime;
                        if (beginX < beginY)
                            return -1;
                        if (beginX > beginY)
                            return 1;
                    }
                    return x.sid.CompareTo(y.sid);
                }
            });
        }
    }

    /// <summary>
    /// 判断是否开放
    /// 1.时间,周几必须符合要求
    /// </summary>
    /// <param name="now"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckIsOpen(DateTime now, ActDuplicateData data)
    {
        // Absolute-time activities must fall inside [beginAbsoluteTime, endAbsoluteTime) and
        // strictly between BeginTime and EndTime. Weekly ones need a listed weekday and BeginTime
        // <= now < EndTime, once DayIsRight and the check below are combined. So a weekly activity
        // is open at exactly BeginTime and an absolute one is not.
        if (data.isAbsoluteTime)
        {
            DateTime absoluteBT = STime.ConvertLongDateTime(data.beginAbsoluteTime);
            DateTime absoluteET = STime.ConvertLongDateTime(data.endAbsoluteTime);
            if (now >= absoluteBT && now < absoluteET)
            {
                if (now > data.BeginTime && now < data.EndTime)
                    return true;
            }
            return false;
        }
        else
        {
            bool isRightDay = DayIsRight(now, data);
            if (!isRightDay)
                return false;
            if (now < data.BeginTime || now > data.EndTime)
                return false;
            return true;
        }
    }

    //判断今日是否对活动开放
    public bool DayIsRight(DateTime now, ActDuplicateData data)
    {
        if (data.isAbsoluteTime)
        {
            DateTime absoluteBT = STime.ConvertLongDateTime(data.beginAbsoluteTime);
            DateTime absoluteET = STime.ConvertLongDateTime(data.endAbsoluteTime);
            if (now >= absoluteBT && now < absoluteET)
                return true;
            else
                return false;
        }
        else
        {
            if (data.openDayArr.Length != 0)
            {
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, so openDayArr entries use that
                // numbering. An empty array never matches, and a matching day still needs
                // BeginTime <= now < EndTime.
                int dayOfWeek = (int)now.DayOfWeek;
                for (int index = 0; index < data.openDayArr.Length; index++)
                {
                    if (data.openDayArr[index] == dayOfWeek)
                    {
                        if (data.EndTime > now && data.BeginTime <= now)
                            return true;
                    }
                }
            }
            return false;
        }
    }

    public bool IsOpenDay(DateTime now, ActDuplicateData data)
    {
        // Unlike DayIsRight, an empty openDayArr counts as every day, and no time window is
        // checked.
        if (data.openDayArr.Length != 0)
        {
            bool flag = false;
            int dayOfWeek = (int)now.DayOfWeek;
            for (int i = 0; i < data.openDayArr.Length; i++)
            {
                if (data.openDayArr[i] == dayOfWeek)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 入口展示时间
    /// 1.首次上线显示处理
    /// 2.开服时间
    /// 3.是否在开放之前一定时间显示
    /// 4.周几显示必须符合
    /// </summary>
    /// <param name="now"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckIsShow(DateTime now, ActDuplicateData data)
    {
        if (STime.onlineTime + data.showTimeLimit > STime.getNowUnixTime()) // 距离开服时间小于showTimeLimit的活动不展示
            return false;
        // A weekly activity only needs the weekday here, so the AdvanceTime check below can pass
        // before BeginTime.
        if (data.isAbsoluteTime ? !DayIsRight(now, data) : (data.openDayArr.Length == 0 || !IsOpenDay(now, data)))
            return false;
        // Once past the server-age and day checks, an activity shows while it is open, or from
        // AdvanceTime up to EndTime. This lets it be listed ahead of BeginTime.
        if (CheckIsOpen(now, data))
            return true;
        if (now >= data.AdvanceTime && now < data.EndTime)
            return true;
        return false;
    }

    public bool CheckIsShow(ActDuplicateData data)
    {
        // Overload that evaluates at the current server time.
        return CheckIsShow(STime.getNowDateTime(0), data);
    }
}
