/*
 * Checks times against a weekly schedule. week lists the open day numbers, and each time row holds
 * pairs of second offsets from midnight. The time methods rebuild that day's midnight from the
 * given DateTime, scan the pairs in table order and return at the first match.
 */
using System;

/// <summary>
/// 三界战时间表
/// LineID : 124
/// </summary>
public class ThreeWorldTimeConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:125
    /// </summary>
    public string id;
    /// <summary>
    /// 开启的星期
    /// Line:126
    /// </summary>
    public int[] week;
    /// <summary>
    /// 开始结束时间[start,end]
    /// Line:127
    /// </summary>
    public int[][] time;

    public bool WeekIsOk( int num)
    {
        for (int i = 0; i < week.Length; i++)
        {
            // Compares the raw number, so callers must use the table's day numbering.
            if (week[i].Equals(num))
                return true;
        }
        return false;
    }

    public bool TimeIsOk(DateTime hour)
    {

        DateTime time1 = new DateTime(hour.Year, hour.Month, hour.Day, 0, 0, 0);
        for (int i = 0; i < time.Length; i++)
        {
            for (int j = 0; j < time[i].Length; j+=2)
            {
                // Start is inclusive and end exclusive; the pair [36000, 39600] matches 10:00 up
                // to, but not including, 11:00.
                if (hour >= time1.AddSeconds(time[i][j]) && hour < time1.AddSeconds(time[i][j+1]))
                    return true;
            }
        }
        return false;
    }

    public int GetNextTime(DateTime hour)
    {

        DateTime time1 = new DateTime(hour.Year, hour.Month, hour.Day, 0, 0, 0);
        for (int i = 0; i < time.Length; i++)
        {
            for (int j = 0; j < time[i].Length; j += 2)
            {
                    // Returns the first start after the given time in table order, or -1 when none
                    // remain that day.
                    if (hour < time1.AddSeconds(time[i][j]))
                        return time[i][j];
            }
        }
        return -1;
    }
    public int GetNowEnd(DateTime hour)
    {
        

        DateTime time1 = new DateTime(hour.Year, hour.Month, hour.Day, 0, 0, 0);
        for (int i = 0; i < time.Length; i++)
        {
            for (int j = 0; j < time[i].Length; j += 2)
            {
                // Returns the end offset of the pair that contains the given time, or -1 when it
                // falls outside every window.
                if (hour >= time1.AddSeconds(time[i][j]) && hour < time1.AddSeconds(time[i][j + 1]))
                    return time[i][j+1];
            }
        }
        return -1;
    }
}
