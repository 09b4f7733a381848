/*
 * Holds the shared state of the real-time PVP mode and answers questions about it from config
 * tables. The state covers the player's record, rankings, awards, lottery boxes, the two users of
 * the current match and the network objects of the battle. The controller and the net layer fill
 * these fields, and the checks here read them back for time windows, attack counts, grade lookups
 * and the red-point badge. Grade lookups scan the grade config table on every call, and the time
 * checks compare the current time against values from config or the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleSystem;

/// <summary>
/// 竞技场
/// </summary>
public class GalaxyRTPVPModel : BaseModel
{
    /// <summary>
    /// Resolved through Facade from the controller/model pair, which works because
    /// GalaxyRTPVPController registers this model in its constructor.
    /// </summary>
    public static GalaxyRTPVPModel Inst
    {
        get
        {
            return Facade.getModuleModel<GalaxyRTPVPController, GalaxyRTPVPModel>();
        }
    }
    public int rankCount = 0;
    public List<GalaxyRTPVPRankData> rankList = new List<GalaxyRTPVPRankData>();
    public string BATTLE_SCENE_ID;  //战斗场景id
    public ConnectManager mPvPConnect; //战斗网络对象
    public GamePVPNetHandler mPvPConnectHandler; //战斗网络对象处理
    public Dictionary<Def.eChooseTeam, RoleData> SaveTeamRoles;
    /// <summary>
    /// Both are Unix times and are compared with STime.getNowUnixTime in IsInFightTime and
    /// CheckRTPVPTimeOver.
    /// </summary>
    public long FunOpenBeginTime = 0;//当前周日开始时间
    public long FunOpenEndTime = 0;
    public PVPServerData PvpServerData;
    public GalaxyRTPVPUserInfoData UserInfoData;
    public GalaxyRTPVPPlayTypeData PlayTypeData;
    public GalaxyRTPVPWeekAwardData WeekAward;
    public GalaxyRTPVPNoClearAwardData NoClearAward;
    public SmallLotteryData LotteryData;
    public bool IsMainReqServer = false;
    public bool GalaxyRTPVPOpen = false;
    public bool IsReconnectEnter = false; //是否重连进入战斗

    public string mVoiceUrl;         // 玩家最后一次保存的录音
    public int mVoiceTime;           // 玩家最后一次保存的录音时长
    public string mOppoentVoiceUrl;  // 对手最后一次保存的录音
    public int mOppoentVoiceTime;    // 对手最后一次保存的录音时长

    public TeamFightUser CurrentPlayer;
    public TeamFightUser CurrentOpponen;

    public GalaxyRTPVPModel()
    {
        // The battle scene id is the numeric value of config "6" stored as a string.
        BATTLE_SCENE_ID = GameConfig.get<GalaxyRTPVPConfig>("6").num.ToString();

        InitLotterCfgData();
    }

    public void ResetData()
    {
        //当前玩家
        CurrentPlayer = null;
        CurrentOpponen = null;
    }

    public void InitLotterCfgData()
    {
        // Each call replaces LotteryData and adds every lottery box config in the dictionary's
        // value order.
        LotteryData = new SmallLotteryData();
        Dictionary<string, ConfigData> cfg = Config.getConfig<GalaxyRTPVPLotteryBoxConfig>();
        if (cfg != null && cfg.Count > 0)
        {
            foreach (ConfigData config in cfg.Values)
            {
                LotteryData.BoxAwardList.Add((GalaxyRTPVPLotteryBoxConfig)config);
            }
        }
    }

    /// <summary>
    /// 对战结束时更新胜场
    /// </summary>
    public void OnTeamOver(string uid, int myWinNum, string opponentId, int opponentWinNum)
    {
        // Each uid/win-count pair goes to whichever of CurrentPlayer or CurrentOpponen has that
        // Uid; both must be set, because their Uid is read whenever an id is non-empty.
        if (!string.IsNullOrEmpty(uid))
        {
            if (CurrentPlayer.Uid.Equals(uid))
                CurrentPlayer.WinNum = myWinNum;
            else if (CurrentOpponen.Uid.Equals(uid))
                CurrentOpponen.WinNum = myWinNum;
        }

        if (!string.IsNullOrEmpty(opponentId))
        {
            if (CurrentPlayer.Uid.Equals(opponentId))
                CurrentPlayer.WinNum = opponentWinNum;
            else if (CurrentOpponen.Uid.Equals(opponentId))
                CurrentOpponen.WinNum = opponentWinNum;
        }
    }

    /// <summary>
    /// 设置积分
    /// </summary>
    /// <param name="integral"></param>
    public void SetIntegral(int integral)
    {
        UserInfoData.ChangeIntegral(integral);
    }

    /// <summary>
    /// 设置今日挑战次数
    /// </summary>
    /// <param name="num"></param>
    public void SetDayFightNum(int num)
    {
        UserInfoData.ChangeDayFightNum(num);
    }

    public bool CheckFightTime(bool isfalse = true)
    {
        int week = STime.OnGetDayOfWeek();
        long hour = STime.getNowDateTime().Hour;
        long minute = STime.getNowDateTime().Minute;
        string[] times = (GameConfig.get<GalaxyRTPVPConfig>("1").other).Split('|');
        for (int i = 0; i < times.Length; i++)
        {
            // Each window in config "1" is "startDay+endDay+startHour+endHour", all inclusive, and
            // the first window matching both day and hour decides the result; e.g. "1+5+20+22" on
            // day 3 at 22:15 gives false when isfalse is set, while 22:00 gives true.
            string[] t = times[i].Split('+');
            if (ClassStaticEx.ToInt(t[0]) <= week && ClassStaticEx.ToInt(t[1]) >= week && ClassStaticEx.ToInt(t[2]) <= hour && ClassStaticEx.ToInt(t[3]) >= hour)
            {
                if (isfalse && ClassStaticEx.ToInt(t[3]) == hour && minute > 0)
                    return false;
                else
                    return true;
            }
        }
        return false;
    }

    public bool CheckAttackNum()
    {
        // Config "2" is the daily limit; e.g. a limit of 5 allows fights while DayFightNum is 0 to
        // 4.
        return UserInfoData.DayFightNum < GameConfig.get<GalaxyRTPVPConfig>("2").num;
    }

    /// <summary>
    /// 检查是否已设置满队伍
    /// </summary>
    public bool CheckSetTeam()
    {
        // A team counts as set only with exactly three slots filled.
        return SaveTeamRoles != null && SaveTeamRoles.Count == 3;
    }

    public bool CheckRTPVPTimeOver()
    {
        // Besides reporting, this clears GalaxyRTPVPOpen once the end time has passed.
        if (this.FunOpenEndTime < STime.getNowUnixTime())
        {
            GalaxyRTPVPOpen = false;
            return true;
        }
        return false;
    }

    public int CheckGradeUpOrDown()
    {
        // An old integral of zero or less means there is nothing to compare, so 0 (no change) is
        // returned.
        if (UserInfoData.MyOldIntegral <= 0)
            return 0;

        GalaxyRTPVPGradeConfig current = GetGradeByIntegral(UserInfoData.MyIntegral, false);
        GalaxyRTPVPGradeConfig old = GetGradeByIntegral(UserInfoData.MyOldIntegral, false);
        // Grades are ranked by their numeric id, so a higher id means a higher grade.
        if (ClassStaticEx.ToInt(current.id) > ClassStaticEx.ToInt(old.id))
        {
            //升段
            return 1;
        }
        else if (ClassStaticEx.ToInt(current.id) < ClassStaticEx.ToInt(old.id))
        {
            //掉段
            return -1;
        }

        return 0;
    }

    #region 计算时间相关

    /// <summary>
    /// 得到显示开始时间格式mm:ss
    /// </summary>
    public string GetTimeStr(float nextTime)
    {
        if (nextTime <= 0)
        {
            return null;
        }

        // Fractions are truncated; e.g. 125.7 gives fz 2 and shengyu 5, so the result is "02:05".
        int shengyu = (int)nextTime % 60;
        int fz = (int)nextTime / 60;
        string timeDes = null;
        if (fz < 10)
        {
            timeDes = timeDes + "0" + fz + ":";
        }
        else
        {
            timeDes = timeDes + fz + ":";
        }
        timeDes += string.Format("{0:D2}", shengyu);
        return timeDes;
    }

    /// <summary>
    /// 战神周开始结束时间
    /// </summary>
    /// <returns></returns>
    public string GetStartEndTimeStr()
    {
        System.DateTime bgTime = Utils.UnixTimeToDateTime(this.FunOpenBeginTime);
        System.DateTime edTime = Utils.UnixTimeToDateTime(this.FunOpenEndTime);

        // Each side is month, day and HH:mm:ss time, with the month and day suffixes taken from
        // Lang.
        string timeDes = bgTime.Month + Lang.get("ScriptLang_77") + bgTime.Day + Lang.get("act_FB_week_0") + " " + string.Format("{0:HH:mm:ss}", bgTime);
        timeDes += " - ";
        timeDes += edTime.Month + Lang.get("ScriptLang_77") + edTime.Day + Lang.get("act_FB_week_0") + " " + string.Format("{0:HH:mm:ss}", edTime);
        return timeDes;
    }

    #endregion

    #region 段位相关

    /// <summary>
    /// 当前积分获取段位信息
    /// </summary>
    /// <param name="isGetMainGrade">true为获取主段位  false为获取带有stageId的段位</param>
    /// <returns></returns>
    public GalaxyRTPVPGradeConfig GetCurrentGrade(bool isGetMainGrade)
    {
        return GetGradeByIntegral(UserInfoData.MyIntegral, isGetMainGrade);
    }

    /// <summary>
    /// 下个段位需要的积分及段位名
    /// </summary>
    public GalaxyRTPVPGradeConfig GetCurrentNextGrade(bool isGetMainGrade)
    {
        return GetNextGradeByIntegral(UserInfoData.MyIntegral, isGetMainGrade);
    }

    /// <summary>
    /// 根据积分获取段位信息
    /// </summary>
    public GalaxyRTPVPGradeConfig GetGradeByIntegral(int integral, bool isGetMainGrade = false)
    {
        Dictionary<string, ConfigData> cfg = Config.getConfig<GalaxyRTPVPGradeConfig>();
        List<GalaxyRTPVPGradeConfig> list = new List<GalaxyRTPVPGradeConfig>();
        foreach (ConfigData config in cfg.Values)
        {
            GalaxyRTPVPGradeConfig temp = config as GalaxyRTPVPGradeConfig;
            list.Add(temp);
        }
        // Sorting by numeric id from highest to lowest makes the first row whose threshold is at
        // or below integral the highest grade reached.
        list = list.OrderByDescending(o => ClassStaticEx.ToInt(o.id)).ToList();
        foreach (GalaxyRTPVPGradeConfig grade in list)
        {
            // Main-grade mode only looks at rows with levels and uses gradeIntegral; the other
            // mode only looks at rows with a mainGrade and uses levelIntegral.
            if (isGetMainGrade)
            {
                if (grade.levels != null && grade.levels.Length > 0)
                {
                    if (grade.gradeIntegral <= integral)
                    {
                        return grade;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(grade.mainGrade))
                {
                    if (grade.levelIntegral <= integral)
                    {
                        return grade;
                    }
                }
            }
        }
        // If no row qualifies, the grade with id "1" is returned.
        GalaxyRTPVPGradeConfig tempGrad = GameConfig.get<GalaxyRTPVPGradeConfig>("1");
        return tempGrad;
    }

    public GalaxyRTPVPGradeConfig GetNextGradeByIntegral(int integral, bool isGetMainGrade)
    {
        // Rows are scanned in the order DicOrder gives, using the same row filters and thresholds
        // as GetGradeByIntegral.
        Dictionary<string, ConfigData> cfg = GameUtils.DicOrder<ConfigData>(Config.getConfig<GalaxyRTPVPGradeConfig>());

        GalaxyRTPVPGradeConfig returnlGrade = null;
        foreach (var item in cfg)
        {
            GalaxyRTPVPGradeConfig grade = (GalaxyRTPVPGradeConfig)item.Value;

            if (isGetMainGrade)
            {
                if (grade.levels != null && grade.levels.Length > 0)
                {
                    // Each qualifying row is remembered, so an integral past every threshold
                    // returns the last qualifying row rather than null.
                    returnlGrade = grade;
                    if (grade.gradeIntegral > integral)
                    {
                        return grade;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(grade.mainGrade))
                {
                    returnlGrade = grade;
                    if (grade.levelIntegral > integral)
                    {
                        return grade;
                    }
                }
            }
        }
        return returnlGrade;
    }
    #endregion

    public bool GetRedPoint()
    {
        if (GalaxyRTPVPOpen)
        {
            // The badge appears only while the mode is open and at least one holds: a lottery item
            // is owned, a fight is possible now, or an award is waiting.
            if (CheckCanLottery() || (CheckAttackNum() && CheckFightTime()) || NoClearAward != null || WeekAward != null)
                return true;
        }
        return false;
    }

    public bool CheckCanLottery()
    {
        bool isAdd = false;
        GalaxyRTPVPConfig cfg = GameConfig.get<GalaxyRTPVPConfig>("5");
        if (cfg != null)
        {
            // Config "5" gives the item sid, and owning at least one of that item allows a draw.
            ItemData itemdt = BagModel.inst.GetItemBySid(cfg.num.ToString());
            if (itemdt != null && itemdt.count > 0)
                isAdd = true;
        }
        return isAdd;
    }

    public bool IsInFightTime()
    {
        long now = STime.getNowUnixTime();
        // The window includes the begin time and excludes the end time.
        if (now >= FunOpenBeginTime && now < FunOpenEndTime)
        {
            return true;
        }
        return false;
    }
}
