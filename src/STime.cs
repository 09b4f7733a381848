/*
 * Keeps a client clock made from loginServerTime plus Unity's realtimeSinceStartup, minus
 * deviationTime. The now-based helpers build on getNowUnixTime and turn seconds into a DateTime by
 * adding them as 100-ns ticks to FUtils.UnifyTimestampZero. The static fields are shared state and
 * default to 0 until assigned. Day counters are 1-based from onlineTime or a given start. Weekdays
 * come from DayOfWeek, where Sunday is 0.
 */
using System;
using UnityEngine;


public class STime
{
    /// <summary>
    /// Start stamp from which NowDay and GetUnixTime count days.
    /// </summary>
    public static long onlineTime;
    public static long loginServerTime;
    public static long deviationTime;
    public static int LoginDayOfWeek;    //登录是星期几

    public static long getNowUnixTime()
    {
        // realtimeSinceStartup is truncated to whole seconds. Example: loginServerTime 1000, 50.7
        // s since start and deviationTime 20 give 1030.
        return STime.loginServerTime + (long)Time.realtimeSinceStartup - STime.deviationTime;
    }
    public static long getOffsetNowUnixTime(long _offset)
    {
        return _offset + STime.loginServerTime + (long)Time.realtimeSinceStartup - STime.deviationTime;
    }

    public static DateTime getNowDateTime(int offset = 0)
    {
        // Multiplying by 10,000,000 turns seconds into TimeSpan ticks. offset is in seconds, so
        // 3600 gives the time one hour ahead.
        return FUtils.UnifyTimestampZero.Add(new TimeSpan((STime.getNowUnixTime() + offset) * 10000000L));
    }

    public static int getNowDateTotalSeconds()
    {
        DateTime nowDate = STime.getNowDateTime();
        // Seconds since midnight of the current date: 13:05:09 gives 46800 + 300 + 9 = 47109.
        return int.Parse(nowDate.Hour.ToString()) * 60 * 60 + int.Parse(nowDate.Minute.ToString()) * 60 + int.Parse(nowDate.Second.ToString());
    }

    public static DateTime getOffsetNowDateTime(long _offset)
    {
        return FUtils.UnifyTimestampZero.Add(new TimeSpan((STime.getOffsetNowUnixTime(_offset) * 10000000L)));
    }

    /// <summary>
    /// 获取剩余时间
    /// </summary>
    /// <returns>The remaining time.</returns>
    /// <param name="targetTime">Target time.</param>
    /// <param name="minValue">Minimum value.</param>
    public static int getRemainingTime(long targetTime, int minValue = int.MinValue)
    {
        // The difference is cast to int before clamping. With the default int.MinValue there is no
        // floor, so past targets give negative values unless a minValue such as 0 is passed.
        return Mathf.Max((int)(targetTime - STime.getNowUnixTime()), minValue);
    }

    /// <summary>
    /// 获取现在是第几天
    /// </summary>
    /// <value>The now day.</value>
    public static int NowDay
    {
        get
        {
            // Counts whole SECS_DAY periods since onlineTime, floors the result at 0 and adds 1,
            // so the first period is day 1.
            int nowDay = (int)((STime.getNowUnixTime() - STime.onlineTime) / SysDefine.SECS_DAY);
            if (nowDay < 0)
                nowDay = 0;
            return nowDay + 1;
        }
    }

    /// <summary>
    /// 获取今天走过的时间
    /// </summary>
    /// <returns>The hours.</returns>
    public static long getHours()
    {
        DateTime nowDate = STime.getNowDateTime();
        // Same seconds-since-midnight value as getNowDateTotalSeconds, returned as long.
        return int.Parse(nowDate.Hour.ToString()) * 60 * 60 + int.Parse(nowDate.Minute.ToString()) * 60 + int.Parse(nowDate.Second.ToString());
    }

    /// <summary>
    /// 获取星期几，星期一 对应的 1
    /// </summary>
    /// <returns>The day of week.</returns>
    public static int OnGetDayOfWeek()
    {
        // An enum's GetHashCode gives its int value here, so Sunday is 0, Monday 1 and Saturday 6.
        int thisDayOfWeel = int.Parse(STime.getNowDateTime().DayOfWeek.GetHashCode().ToString());
        return thisDayOfWeel;
    }
    /// <summary>
    ///     重置时间是星期一为1
    /// </summary>
    public static int OnGetDayOfWeekFormatSeven()
    {
        int thisDayOfWeel = int.Parse(STime.getNowDateTime().DayOfWeek.GetHashCode().ToString());
        // Sunday's 0 becomes 7, giving Monday 1 through Sunday 7.
        thisDayOfWeel = thisDayOfWeel == 0 ? 7 : thisDayOfWeel;
        return thisDayOfWeel;
    }
    public static int OnGetOffsetDayOfWeek(long _offset = -5 * 60 * 60)
    {
        // The default offset moves now back five hours, so the weekday changes at 05:00. At 03:00
        // on a Tuesday the result is 1 (Monday).
        int thisDayOfWeel = int.Parse(STime.getOffsetNowDateTime(_offset).DayOfWeek.GetHashCode().ToString());
        return thisDayOfWeel;
    }

    public static int GetNowOffestDay(long starTime)
    {
        // Same 1-based count as NowDay, but measured from starTime.
        int nowDay = (int)((STime.getNowUnixTime() - starTime) / SysDefine.SECS_DAY);
        if (nowDay < 0)
            nowDay = 0;
        return  nowDay + 1;
    }

    //返回几天几小时的时间戳
    public static long GetUnixTime(int Days, int hours)
    {
        //转换成时间戳
        long createTimeStamp = onlineTime;

        // Day 1 is onlineTime's own date, and each later day adds 86400 s before the time of day
        // is dropped.
        createTimeStamp = createTimeStamp + ((Days-1) * 24 * 60 * 60);
        DateTime time = STime.ConvertLongDateTime(createTimeStamp);

        int year = time.Year;
        int month = time.Month;
        int day = time.Day;

        // Rebuilding from year, month and day drops the time of day before hours are added.
        // Example: Days 2 and hours 5 give 05:00 on the day after onlineTime's date.
        DateTime tempTime = new DateTime(year, month, day);

        tempTime = tempTime.AddHours(hours);

        return STime.DateTimeToStamp(tempTime);
    }

    //时间格式转换
    public static string TimeFormatConversion(DateTime mtime, string Format = null)
    {
        if (Format == null)
            Format = "yyyy-MM-dd HH:mm";

        return mtime.ToString(Format);
    }
    /// <summary>
    /// 将指定时间转成时间戳
    /// </summary>
    /// <param name="time">
    /// DateTime时间格式
    /// </param>
    /// <returns>
    /// Unix时间戳格式
    /// </returns>
    public static long DateTimeToStamp(DateTime time)
    {
        return (long)(time - FUtils.UnifyTimestampZero).TotalSeconds;
    }

    /// <summary>
    /// 将Unix时间戳转换为DateTime类型时间
    /// </summary>
    /// <param name="d">long 参数</param>
    /// <returns>
    /// </returns>
    public static DateTime ConvertLongDateTime(long d)
    {
        // Appending seven zeros to the decimal text multiplies by 10,000,000, turning seconds into
        // ticks. Negative stamps still parse.
        long dt = long.Parse(d.ToString() + "0000000");
        System.TimeSpan toNow = new System.TimeSpan(dt);
        DateTime dTime = FUtils.UnifyTimestampZero.Add(toNow);
        return dTime;
    }

    public static long UnixTimeTrimHoursSeconds(long now, int offset = 0)
    {
        DateTime nowTime = STime.ConvertLongDateTime(now);
        //取UNIX时间戳为long类型  
        DateTime createTimeStampDataTime = new DateTime(nowTime.Year, nowTime.Month, nowTime.Day);
        // Returns the stamp of 00:00 on the date that contains now.
        return STime.DateTimeToStamp(createTimeStampDataTime);
    }

    //从今天零点到指定星期几某个时间 转换成时间戳 默认是不管传的第几天直接返回星期几
    public static long GetTime2DayHourTimes(int day, long hour)
    {
        // Weekday as Monday 1 through Sunday 7, matching the range of day.
        int nowDay = OnGetDayOfWeek() == 0 ? 7 : OnGetDayOfWeek();

        long todayHours = getHours();

        long now = STime.getNowUnixTime();

        if (day <= nowDay)
        {
            // hour is added after todayHours seconds are subtracted, so it counts seconds after
            // midnight. Example: Wednesday 10:00 with day 1 and hour 3600 gives now − 2 days −
            // 36000 + 3600, which is Monday 01:00 of this week.
            now = now - ((nowDay - day) * 24 * 60 * 60) - todayHours + hour;
        }
        else {
            // A later weekday falls in the remaining days of the same Monday-to-Sunday week.
            now = now + ((day - nowDay) * 24 * 60 * 60) - todayHours + hour;
        }
        return now;
    }
}
