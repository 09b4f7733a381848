/*
 * Holds shared state for the time-limited summon screens: a lazily created singleton, references
 * to several summon view objects, and the list of timed summon entries. TimeLotteryOpen checks the
 * current time of day against a list of daily windows, which a preheat offset from LotteryConfig
 * can open earlier. Each NewTimeLotteryInfo stores an activity's phase boundaries as Unix seconds.
 * It answers which phase the activity is in by comparing them with STime.getNowUnixTime, and it
 * formats its start and end for display.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class NewLotteryModel
{
    private static NewLotteryModel _inst;

    /// <summary>
    /// Each key is a view GameObject and its value is the timed summon entry stored for it.
    /// </summary>
    public Dictionary<GameObject, NewTimeLotteryInfo> AllTimeSummonView = new Dictionary<GameObject, NewTimeLotteryInfo>();
    public List<NewTimeLotteryInfo> NewLotteryInfos = new List<NewTimeLotteryInfo>();

    public GameObject FriendSummonView;
    public GameObject DiamondsSummonView;
    public GameObject StatueSummonView;
    public GameObject ArtifactSummonView;

    public NewTimeLotteryInfo NowCheckInfo;

    public static NewLotteryModel inst
    {
        get
        {
            // The instance is created on first access and the same one is returned afterwards.
            if (_inst == null)
            {
                _inst = new NewLotteryModel();
            }
            return _inst;
        }
    }

    public bool TimeLotteryOpen(List<NewTimeLotteryTimeInfo> times, string sid = "", bool preheat = false)
    {
        if (times != null)
        {
            for (int i = 0; i < times.Count; i++)
            {
                // The clock is turned into seconds since midnight, so 10:30:15 gives 37815. It is
                // compared with each window's Start and End, which must be in the same unit.
                DateTime t = Utils.UnixTimeToDateTime(Utils.GetUnixTime());
                long nowtime = t.Hour * 60 * 60 + t.Minute * 60 + t.Second;
                long start = Utils.StrToLong(times[i].Start);
                // With preheat, the window opens earlier by the config's Preheat seconds: Start
                // 36000 with Preheat 1800 opens it at 34200. An unknown sid leaves Start
                // unchanged.
                if (preheat)
                {
                    var config = Config.get<LotteryConfig>(sid);
                    if (config != null)
                    {
                        start = start - Utils.StrToLong(config.Preheat);
                    }
                }
                // Windows are half-open, and the first window holding the current time returns
                // true. A null or empty list returns false.
                if (nowtime >= start && nowtime < Utils.StrToInt(times[i].End))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public NewLotteryModel()
    {
    }

    #region 限时召唤
    public class NewTimeLotteryInfo
    {
        /// <summary>
        /// 召唤活动唯一ID
        /// </summary>
        public string Sid;

        /// <summary>
        /// 召唤活动展示ICON
        /// </summary>
        public string Icon;

        /// <summary>
        /// 召唤活动展示横幅ICON
        /// </summary>
        public string BannerIcon;

        /// <summary>
        /// 召唤活动列表显示顺序
        /// </summary>
        public int Sort;

        /// <summary>
        /// 召唤活动名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 召唤活动描述
        /// </summary>
        public string Desc;

        /// <summary>
        /// 这个活动所配置的召唤种类
        /// </summary>
        public string Type;

        /// <summary>
        /// 召唤活动开放时间列表
        /// </summary>
        public List<NewTimeLotteryTimeInfo> Times;

        /// <summary>
        /// 限时召唤中限时卡牌的id：通过英雄ID来代表英雄卡牌ID
        /// </summary>
        public string HeroId;

        /// <summary>
        /// 限时召唤中限时卡牌的进阶等级
        /// </summary>
        public string HeroStar;

        /// <summary>
        /// 单抽消耗的资源
        /// </summary>
        public string OneCost;

        /// <summary>
        /// 十一连抽消耗的资源
        /// </summary>
        public string ElevenCost;

        /// <summary>
        /// 单抽消耗的资源类型
        /// </summary>
        public string OneCostType;

        /// <summary>
        /// 十一连抽消耗的资源类型
        /// </summary>
        public string ElevenCostType;

        /// <summary>
        /// 免费抽卡的次数
        /// </summary>
        public int FreeCount;

        /// <summary>
        /// 召唤活动跳转的地址
        /// </summary>
        public string Url;

        public string UseItemSid;
        //预热时间
        private long PreTime;
        //开始时间
        private long StartTime;
        //活动结束时间
        private long EndTime;
        //活动关闭时间
        private long CloseTime;
        //活动领奖时间
        private long GetTime;

        private double mLastTime;

        public bool IsInPreTime
        {
            // The pre-time check excludes both ends, so it is false at exactly PreTime or
            // StartTime. When the four boundaries increase in order, the four phase properties
            // together cover every moment after PreTime.
            get
            {
                long newtime = STime.getNowUnixTime();
                if (newtime > PreTime && newtime < StartTime) return true;
                return false;
            }
        }

        public bool IsInActiveTime
        {
            get
            {
                long newtime = STime.getNowUnixTime();
                if (newtime >= StartTime && newtime < EndTime) return true;
                return false;
            }
        }

        public bool IsActivityOver
        {
            get
            {
                long newtime = STime.getNowUnixTime();
                if (newtime >= EndTime && newtime < CloseTime) return true;
                return false;
            }
        }

        public bool IsCloseActive
        {
            get
            {
                long newtime = STime.getNowUnixTime();
                if (CloseTime <= newtime) return true;
                return false;
            }
        }

        /// <summary>
        /// Seconds left until each boundary. SetActiveTime fixes these at the time of the call, and
        /// each stays -1 until it runs.
        /// </summary>
        public double PreCDTime = -1;
        public double GetCDTime = -1;
        public double EndCDTime = -1;
        public double CloseCDTime = -1;
        public void InitActivityData(long pretime, long starttime, long endtime, long closetime)
        {
            SetActiveTime(pretime, starttime, endtime, closetime);
        }

        private void SetActiveTime(long pretime, long starttime, long endtime, long closetime)
        {
            long newtime = STime.getNowUnixTime();
            PreTime = pretime;
            StartTime = starttime;
            EndTime = endtime;
            CloseTime = closetime;
            GetTime = closetime;
            // Each countdown is the boundary minus now plus 2 seconds, so a StartTime 100 seconds
            // away gives PreCDTime 102. GetTime equals CloseTime, so GetCDTime always equals
            // CloseCDTime.
            PreCDTime = StartTime - newtime + 2;
            EndCDTime = EndTime - newtime + 2;
            CloseCDTime = CloseTime - newtime + 2;
            GetCDTime = GetTime - newtime + 2;
        }


        public string GetTimeLimit()
        {
            DateTime Start = FUtils.UnifyTimestampZero;
            // Appending seven zeros to the decimal seconds multiplies them by 10,000,000, which
            // turns them into TimeSpan ticks. For example, 90 becomes 900000000 ticks, or 90
            // seconds, which is then added to FUtils.UnifyTimestampZero.
            long ticksStart = long.Parse(StartTime + "0000000");
            TimeSpan toNowStart = new TimeSpan(ticksStart);
            Start = Start.Add(toNowStart);

            DateTime End = FUtils.UnifyTimestampZero;
            long ticksEnd = long.Parse(EndTime + "0000000");
            TimeSpan toNowEnd = new TimeSpan(ticksEnd);
            End = End.Add(toNowEnd);

            // Both ends are formatted with the other_tips100 pattern, from year through second,
            // and joined with a hyphen.
            return Lang.get("other_tips100", Start.Year.ToString(), Start.Month.ToString(), Start.Day.ToString(), Start.Hour.ToString(), Start.Minute.ToString(), Start.Second.ToString())
                + "-" + Lang.get("other_tips100", End.Year.ToString(), End.Month.ToString(), End.Day.ToString(), End.Hour.ToString(), End.Minute.ToString(), End.Second.ToString());
        }

        public string GetTimeMDH()
        {
            DateTime Start = FUtils.UnifyTimestampZero;
            long ticksStart = long.Parse(StartTime + "0000000");
            TimeSpan toNowStart = new TimeSpan(ticksStart);
            Start = Start.Add(toNowStart);

            DateTime End = FUtils.UnifyTimestampZero;
            long ticksEnd = long.Parse(EndTime + "0000000");
            TimeSpan toNowEnd = new TimeSpan(ticksEnd);
            End = End.Add(toNowEnd);

            // Uses the same tick conversion as GetTimeLimit, but only month, day and hour go into
            // the other_tips208 pattern.
            return Lang.get("other_tips208", Start.Month.ToString(), Start.Day.ToString(), Start.Hour.ToString())
                + "-" + Lang.get("other_tips208", End.Month.ToString(), End.Day.ToString(), End.Hour.ToString());
        }
    }

    /// <summary>
    /// One daily window stored as strings, which TimeLotteryOpen parses as seconds of the day.
    /// </summary>
    public struct NewTimeLotteryTimeInfo
    {
        public string Start;
        public string End;

        public NewTimeLotteryTimeInfo(string start, string end)
        {
            Start = start;
            End = end;
        }
    }
    #endregion
}
