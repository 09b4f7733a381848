/*
 * Holds client-side state for a multi-team arena mode: challenge, refresh and purchase counters,
 * defense and challenge lineups, opponent, rank and record lists, and the keys of claimed awards.
 * From that state it derives remaining counts, purchase costs, season timing and a red-dot value.
 * Most values read configuration through GameConfig, using the duationTime string as the key of
 * the active ArenaMoreOpenConfig and the player's VIP level for purchase limits. Several getters
 * also write fields as a side effect: freeFreshTimes, RefreshBuyMaxTimes, freeAttackTimes, index
 * and ArenaMoreFighting. GetLeftTimeOnly sets index, which GetMultiInfo and so LeftChallenge read;
 * until it runs, the initial "0" is used.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IIconTips through GetIconShowTips and IsVisible; the shared instance is reached
/// through Inst.
/// </summary>
public class ArenaMoreModel : BaseModel, IIconTips
{
    public enum AwardType
    {
        attackAward,
        pointsAward,
    }
    public Dictionary<string, string> npcName = new Dictionary<string, string>();
    public Dictionary<string, string> npcIcon = new Dictionary<string, string>();
    public bool IsOpen = false;
    /// <summary>
    /// Kept as a string and parsed with ClassStaticEx.ToInt in CheckPointsAward before comparing
    /// against point thresholds.
    /// </summary>
    public string ArenaMorePoints = "0";
    public string ArenaDailyPoints = "0";
    /// <summary>
    /// Stage number as a string, written by GetLeftTimeOnly and read by GetMultiInfo, which treats
    /// any value of 4 or more as 4.
    /// </summary>
    public string index = "0";
    /// <summary>
    /// Unix seconds as a string; GetEndTimes and GetCalculateTime parse it with long.Parse,
    /// CheckCanGetData with StringKit.toLong.
    /// </summary>
    public string startTime = "0";
    /// <summary>
    /// Serves twice: as a day count multiplied by 86400 for the season end, and as the key passed
    /// to GameConfig in GetCurrentOpenConfig.
    /// </summary>
    public string duationTime = "4";
    /// <summary>
    /// Overwritten by LeftChallenge with the current stage's freeTime each time that property is
    /// read.
    /// </summary>
    public string freeAttackTimes = "0";
    /// <summary>
    /// Overwritten from stage 1's freeRefreshTime by RefreshCanBuyTimes, GetFreeRefreshTimes and
    /// LeftRefresh.
    /// </summary>
    public string freeFreshTimes = "0";
    public int HaveChallengeTimes = 0;//已挑战次数
    public int ArenaMoreWinTimes = 0;//胜利次数
    public int ArenaMoreFailTimes = 0;//失败次数
    public int ArenaMoreFightPoint = 0;//参与积分
    public int ArenaMoreRank = 0;//排名
    public long ArenaMoreFighting = 0;//战力
    public bool ArenaStart = false;// 是否已经开始
    public bool IsOver = false;//是否已经结算
    public ArenaMoreOpponentInfo ArenaOpponent;
    public List<ArenaMoreOpponentInfo> CurrentArenaMoreOpponentInfos;
    public List<ArenaMoreRankInfo> CurrentRankDataList;
    public List<ArenaMoreRankInfo> DailyRankDataList;
    public List<ArenaMoreRankInfo> OldRankDataList;
    public List<ArenaMoreRecordInfo> RecordList;
    /// <summary>
    /// Keys of ArenaPointsConfig entries already claimed; CheckPointsAward skips any entry whose
    /// key appears here.
    /// </summary>
    public List<string> GetAwardInfoOfPoints = new List<string>();
    /// <summary>
    /// Keys of ArenaAttackConfig entries already claimed; CheckAttakAward skips any entry whose key
    /// appears here.
    /// </summary>
    public List<string> GetAwardInfoOfAttackTimes = new List<string>();
    public ArenaMoreOpponentInfo CurrentInfo;
    public ArenaMoreOpponentInfo CurrentSearchInfo;
    public string mOldRankDataStr = "";
    /// <summary>
    /// Refreshes used so far; LeftRefresh subtracts it from the free allowance, RefreshCanBuyTimes
    /// from free plus VIP purchases.
    /// </summary>
    public int RefreshedTimes = 0;//已刷新次数
    public bool isRefreshTarget = false;
    //阵形数据
    public List<string> DefenseFirstTeam = new List<string>();//第一防守队伍
    public List<string> DefenseSubTeam = new List<string>();//第二防守队伍
    public List<string> ChallengeFirstTeam = new List<string>();//第一出战队伍
    public List<string> ChallengeSubTeam = new List<string>();//第二出战队伍
    public ArenaMoreOpenConfig CurrentMoreOpenConfig = null;
    /// <summary>
    /// Absolute Unix timestamp; NextChanllengeTiem converts it to seconds remaining.
    /// </summary>
    private long NextChallengeTime = 0;//下一次挑战时间戳
    public int ChallengeBuyTimes = 0;//今日已购买挑战次数
    public int ChanllengeCanBuyMaxTimes = 0;//今日可用购买挑战次数
    private ArenaMoreOtherCconfig _otherConfig;
    //购买刷新次数基本数据
    public string multiArenaId = "35050";
    public int RefreshBoughtTimes = 0;//今日已刷新次数
    public int RefreshBuyMaxTimes = 0;//可购买刷新最大次数
    //战斗数据
    public bool IsFightOver = false;//判断战斗结束
    /// <summary>
    /// This counter, not HaveChallengeTimes, is the one read by LeftChallenge and CheckAttakAward.
    /// </summary>
    public int ChallengedTimes = 0;//已挑战次数
    public int LeftRefreshTimes = 0;//剩余刷新次数
    public int LastRefreshTimes = -1;
    //奖励数据
    public List<AwardData> TempAwardDatas = new List<AwardData>();
    public List<ShowRoleEx> list = new List<ShowRoleEx>();
    public enum RankType
    {
        DailyRank,
        CurrentRank,
        OldRank
    }
    public enum TeamType
    {
        ChallengeTeam,
        DefenseTeam
    }
    public enum RoleType
    {
        FirstCamp,
        SubCamp
    }

    /// <summary>
    /// 获取对手信息
    /// </summary>
    /// <returns>The rank role info.</returns>
    /// <param name="amriList">Rank info list.</param>
    /// <param name="uid">Uid.</param>
    public ArenaMoreRankInfo GetRankRoleInfo(List<ArenaMoreRankInfo> amriList, string uid)
    {
        // Linear scan that returns the first entry whose uid equals the argument, or null when
        // none matches; each entry's uid must be non-null, since Equals is called on it.
        ArenaMoreRankInfo amri = null;
        for (int i = 0, max = amriList.Count; i < max; i++)
        {
            if (amriList[i].uid.Equals(uid))
            {
                amri = amriList[i];
                break;
            }
        }
        return amri;
    }

    /// <summary>
    /// 获取已购买刷新次数
    /// </summary>
    /// <value>The refresh buy times.</value>
    public int RefreshBuyTimes
    {
        // Equals RefreshedTimes minus the free allowance, i.e. refreshes beyond the free ones.
        // Example: VIP max 5, free 2, used 3 gives RefreshCanBuyTimes 5+2-3=4 and a result of
        // 5-4=1. It is negative while fewer refreshes than the free allowance have been used.
        get
        {
            GetRefreshTimes();
            return RefreshBuyMaxTimes - RefreshCanBuyTimes;
        }
    }

    /// <summary>
    /// 今日还可购买的刷新次数
    /// </summary>
    /// <value>The refresh can buy times.</value>
    public int RefreshCanBuyTimes
    {
        // Free refreshes come from stage 1 regardless of index. Example: VIP max 5, free 2, used 1
        // gives 5+2-1=6.
        get
        {
            freeFreshTimes = (GetCurrentOpenConfig().getMultiInfo(1).freeRefreshTime).ToString();
            GetRefreshTimes();
            return RefreshBuyMaxTimes + int.Parse(freeFreshTimes) - RefreshedTimes;
        }
    }

    public string GetFreeRefreshTimes()
    {
        // Always reads stage 1 (getMultiInfo(1)), not the stage stored in index.
        freeFreshTimes = (GetCurrentOpenConfig().getMultiInfo(1).freeRefreshTime).ToString();
        return freeFreshTimes;
    }

    public ArenaMoreOtherCconfig GetOtherConfig
    {
        get
        {
            // Lazily loads config key "1" and caches it; a null result is fetched again on the
            // next access.
            if (_otherConfig == null)
            {
                _otherConfig = GameConfig.get<ArenaMoreOtherCconfig>("1");
            }
            return _otherConfig;
        }
    }

    /// <summary>
    /// 下次挑战冷却时间
    /// </summary>
    /// <value>The next chanllenge tiem.</value>
    public long NextChanllengeTiem
    {
        get
        {
            // Positive while cooling down, zero or negative once the stored time has passed.
            // Example: stored 1000, now 940 gives 60. The setter takes an absolute timestamp, not
            // a duration.
            return NextChallengeTime - STime.getNowUnixTime();
        }
        set
        {
            NextChallengeTime = value;
        }
    }

    /// <summary>
    /// 剩余刷新次数
    /// </summary>
    /// <value>The left refresh.</value>
    public int LeftRefresh
    {
        get
        {
            freeFreshTimes = GetFreeRefreshTimes();

            // Only free refreshes count here, clamped at zero. Example: free 3, used 5 gives 0
            // rather than -2; purchased refreshes are reported by RefreshCanBuyTimes instead.
            return (int.Parse(freeFreshTimes) - RefreshedTimes) <= 0 ? 0 : (int.Parse(freeFreshTimes) - RefreshedTimes);
        }
    }

    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    /// <value>The left challenge.</value>
    public int LeftChallenge
    {
        get
        {
            // Uses the current stage's freeTime through GetMultiInfo, so index must already be
            // set. Example: free 5, bought 2, used 4 gives 3. The result is not clamped and can go
            // negative.
            freeAttackTimes = GetMultiInfo().freeTime.ToString();
            return (int.Parse(freeAttackTimes) + ChallengeBuyTimes - ChallengedTimes);
        }
    }

    public static ArenaMoreModel Inst
    { get { return Facade.getModuleModel<ArenaMoreController, ArenaMoreModel>(); } }


    /// <summary>
    /// 红点计算
    /// </summary>
    /// <returns>The icon show tips.</returns>
    /// <param name="args">Arguments.</param>
    public int GetIconShowTips(params object[] args)
    {
        // Returns 1 or 0 and ignores args. Closed or not started gives 0; otherwise a finished
        // cooldown with challenges left, or any claimable award, gives 1.
        if (!IsOpen || !ArenaStart) return 0;

        if (NextChanllengeTiem <= 0 && LeftChallenge > 0)
        {
            return 1;
        }
        if (CheckAwardsCanGet())
            return 1;

        return 0;
    }

    /// <summary>
    /// 可见性计算
    /// </summary>
    /// <returns><c>true</c>, if visible was ised, <c>false</c> otherwise.</returns>
    public bool IsVisible()
    {
        return false;
    }

    /// <summary>
    /// 获取挑战队伍战力
    /// </summary>
    /// <returns>The chanllenge team fighting.</returns>
    public long GetChallengTeamFighting()
    {
        long Fighting = 0;
        // Even with both lists null, ArenaMoreFighting is reset to 0.
        if (ChallengeFirstTeam == null && ChallengeSubTeam == null)
        {
            ArenaMoreFighting = Fighting;
            return Fighting;
        }

        if (ChallengeFirstTeam != null)
        {
            // Sums Fighting of every sid that BagModel resolves; sids with no RoleData add
            // nothing.
            for (int i = 0; i < ChallengeFirstTeam.Count; i++)
            {
                RoleData rd = BagModel.inst.GetRoleDataBySid(ChallengeFirstTeam[i]);
                if (rd != null)
                    Fighting += rd.Fighting;
            }
        }

        if (ChallengeSubTeam != null)
        {
            for (int i = 0; i < ChallengeSubTeam.Count; i++)
            {
                RoleData rd = BagModel.inst.GetRoleDataBySid(ChallengeSubTeam[i]);
                if (rd != null)
                    Fighting += rd.Fighting;
            }
        }

        // GetDefenseTeamFighting writes the same field, so ArenaMoreFighting holds whichever team
        // was summed last.
        ArenaMoreFighting = Fighting;
        return Fighting;
    }

    /// <summary>
    /// 获取防守队伍战力
    /// </summary>
    /// <returns>The defense team fighting.</returns>
    public long GetDefenseTeamFighting()
    {
        long Fighting = 0;
        // Mirrors GetChallengTeamFighting for the defense lineups, writing the same
        // ArenaMoreFighting field.
        if (DefenseSubTeam == null && DefenseFirstTeam == null)
        {
            ArenaMoreFighting = Fighting;
            return Fighting;
        }

        if (DefenseFirstTeam != null)
        {
            for (int i = 0; i < DefenseFirstTeam.Count; i++)
            {
                RoleData rd = BagModel.inst.GetRoleDataBySid(DefenseFirstTeam[i]);
                if (rd != null)
                    Fighting += rd.Fighting;
            }
        }

        if (DefenseSubTeam != null)
        {
            for (int i = 0; i < DefenseSubTeam.Count; i++)
            {
                RoleData rd = BagModel.inst.GetRoleDataBySid(DefenseSubTeam[i]);
                if (rd != null)
                    Fighting += rd.Fighting;
            }
        }

        ArenaMoreFighting = Fighting;
        return Fighting;
    }

    public int GetRefreshTimes()
    {
        // The VIP config is keyed by the player's VIP level as a string; its refresh purchase
        // limit is stored in RefreshBuyMaxTimes.
        VipConfig vc = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        RefreshBuyMaxTimes = vc.ArenaMoreBuyRefreshTimes;
        return RefreshBuyMaxTimes;
    }

    /// <summary>
    /// 当前购买刷新消费
    /// </summary>
    /// <returns>The refresh current cost.</returns>
    public int GetRefreshCurrentCost()
    {
        ArenaMoreAllTimesConfig amatc = GameConfig.get<ArenaMoreAllTimesConfig>("2");
        // The price is indexed by RefreshBuyTimes, the number of refreshes beyond the free
        // allowance.
        int cosNum = amatc.GetCostByBuyTimes(RefreshBuyTimes);
        return cosNum;
    }


    public int GetMoreAwardCost()
    {
        ArenaMoreAllTimesConfig amatc = GameConfig.get<ArenaMoreAllTimesConfig>("5");
        // Takes only the first entry of the Cost list.
        int cosNum = amatc.Cost[0];
        return cosNum;
    }

    /// <summary>
    /// 获取提示 依据icon显隐提示
    /// </summary>
    /// <returns>The tips.</returns>
    public string tips()
    {
        // Returns the first unmet opening condition as a message, in this order: player level,
        // guide stages, level requirement. An empty string means none applied.
        FunOpenConfig funCfg = GameConfig.get<FunOpenConfig>("52");
        int userLv = funCfg.userLv;
        if (userLv > UserInfoModel.inst.Lv)
            return Lang.get("Arena_userLvOpen", userLv.ToString());

        //检查新手引导配置
        string[][] guide = funCfg.guideID;
        if (guide.Length > 0)
        {
            string curContent;
            for (int i = 0; i < guide.Length; i++)
            {
                for (int j = 0; j < guide[i].Length; j++)
                {
                    // Guide stages are checked only while GuideModel.RUN_GUIDE is set, row by row;
                    // the first stage missing from PassGuideStage is reported.
                    if (GuideModel.RUN_GUIDE && !GuideModel.inst.PassGuideStage.Contains(guide[i][j]))
                    {
                        curContent = Lang.get("Arena_NeedPassGuide", guide[i][j]);
                        return curContent;
                    }
                }
            }
        }

        //检查关卡是否通关配置
        string pveID = funCfg.pveID;
        // Any non-empty pveID returns the level message with that level's name.
        if (!ClassStaticEx.IsNullOrEmpty(pveID))
        {
            LevelConfig config = GameConfig.get<LevelConfig>(pveID);
            return Lang.get("Arena_NeedPassLevel", config.name);
        }

        return "";
    }

    public string CheckMainShowTips(out string tip2)
    {
        // Returns the main tip and sets tip2. While started it also updates ArenaStart and IsOver
        // from the clock.
        string tip1Str = "";
        tip2 = "";
        if (ArenaStart)
        {
            // At or after the season end both flags reset and both tips stay empty.
            if (STime.getNowUnixTime() >= GetEndTimes())
            {
                IsOver = false;
                ArenaStart = false;
            }
            else if (STime.getNowUnixTime() >= GetCalculateTime() && STime.getNowUnixTime() < GetEndTimes())
            {
                // Between the calculate time and the end the result is marked as settling and no
                // tip is shown.
                IsOver = true;
            }
            else
            {
                tip1Str = Lang.get("Arena_IsJoined", LeftChallenge.ToString());
                tip2 = Lang.get("act_FB_remainCount") + LeftChallenge;
            }
        }
        else
        {
            // Not joined: once the calculate time has passed there is nothing to invite to, so
            // both tips stay empty.
            if (STime.getNowUnixTime() > GetCalculateTime())
            {
                tip1Str = "";
            }
            else
            {
                tip1Str = Lang.get("Arena_IWantToJoin");
                tip2 = Lang.get("ArenaMore_tips2");
            }
        }
        return tip1Str;
    }
    #region icon显隐处理

    /// <summary>
    /// 检查是否可以获取靠谱数据显示
    /// </summary>
    /// <returns><c>true</c>, if can get data was checked, <c>false</c> otherwise.</returns>
    public bool CheckCanGetData()
    {
        // True for the first 60 seconds from startTime, or the last 60 seconds up to and including
        // the end. Example: startTime 1000 gives true for now 1000 through 1059.
        if ((STime.getNowUnixTime() >= StringKit.toLong(startTime) && STime.getNowUnixTime() < StringKit.toLong(startTime) + 60) || (STime.getNowUnixTime() > GetEndTimes() - 60 && STime.getNowUnixTime() <= GetEndTimes()))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 检查是否有奖励可以领取
    /// </summary>
    /// <returns><c>true</c>, if awards can get was checked, <c>false</c> otherwise.</returns>
    public bool CheckAwardsCanGet()
    {
        bool awardCanGet = false;

        // Attack-count awards are checked first; points awards are checked only when none is
        // claimable.
        awardCanGet = CheckAttakAward();

        if (awardCanGet)
            return true;
        awardCanGet = CheckPointsAward();
        return awardCanGet;
    }

    /// <summary>
    /// 挑战次数是否可以领取
    /// </summary>
    /// <returns><c>true</c>, if attak award was checked, <c>false</c> otherwise.</returns>
    public bool CheckAttakAward()
    {
        // The points field of each attack entry is compared against ChallengedTimes. Any unclaimed
        // entry whose threshold is reached makes the result true.
        Dictionary<string, ConfigData> totalAttackCfgDatas = Config.getConfig<ArenaAttackConfig>();

        List<ArenaAttackConfig> attackCfgDatas = new List<ArenaAttackConfig>();
        foreach (KeyValuePair<string, ConfigData> de in totalAttackCfgDatas)
        {
            if (!GetAwardInfoOfAttackTimes.Contains(de.Key))
            {
                attackCfgDatas.Add(de.Value as ArenaAttackConfig);
            }
        }

        for (int i = 0; i < attackCfgDatas.Count; i++)
        {
            if (ChallengedTimes >= attackCfgDatas[i].points)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 积分是否可以领取
    /// </summary>
    /// <returns><c>true</c>, if points award was checked, <c>false</c> otherwise.</returns>
    public bool CheckPointsAward()
    {
        Dictionary<string, ConfigData> totalPointCfgDatas = Config.getConfig<ArenaPointsConfig>();
        List<ArenaPointsConfig> pointsCfgDatas = new List<ArenaPointsConfig>();
        foreach (KeyValuePair<string, ConfigData> de in totalPointCfgDatas)
        {
            if (!GetAwardInfoOfPoints.Contains(de.Key))
            {
                pointsCfgDatas.Add(de.Value as ArenaPointsConfig);
            }
        }
        // Points are parsed from the ArenaMorePoints string and compared with each unclaimed
        // entry's threshold.
        int cur = ClassStaticEx.ToInt(ArenaMorePoints);

        for (int i = 0; i < pointsCfgDatas.Count; i++)
        {
            if (cur >= pointsCfgDatas[i].points)
                return true;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// 获取剩余可购买挑战次数
    /// </summary>
    /// <returns>The buy times.</returns>
    public int GetBuyTimes()
    {
        // Stores the VIP purchase limit, then subtracts purchases already made. Example: limit 3,
        // bought 1 gives 2.
        VipConfig vc = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        ChanllengeCanBuyMaxTimes = vc.ArenaMoreBuyChallengeTimes;
        int cosNum = ChanllengeCanBuyMaxTimes - ChallengeBuyTimes;
        return cosNum;
    }
    /// <summary>
    /// 获取当前购买挑战次数消费
    /// </summary>
    /// <returns>The buy times cost.</returns>
    public int GetBuyTimesCost()
    {
        ArenaMoreAllTimesConfig amatc = GameConfig.get<ArenaMoreAllTimesConfig>("1");
        // Prices the next purchase by the number already bought today.
        int cosNum = amatc.GetCostByBuyTimes(ChallengeBuyTimes);
        return cosNum;
    }

    /// <summary>
    /// 设置icon
    /// </summary>
    /// <param name="style">Style.</param>
    /// <param name="icon">Icon.</param>
    public void SetIcon(int style, FUITexture icon)
    {
        // Resolves an image path from the style number and loads it into the given texture.
        string style_url = GameUtils.GetUserIcon(style.ToString());
        icon.load(style_url, null, true);
    }
    public ArenaMoreOpenConfig GetCurrentOpenConfig()
    {
        // The duationTime string doubles as the config key here.
        return GameConfig.get<ArenaMoreOpenConfig>(duationTime);
    }

    public long GetLeftTimeOnly()
    {
        FunOpenConfig funCfg = GameConfig.get<FunOpenConfig>("51");

        // Seconds elapsed since stage 1's start time, whose seconds value is passed to
        // STime.GetUnixTime as whole hours.
        long timer = STime.getNowUnixTime() - STime.GetUnixTime(8, GetCurrentOpenConfig().getMultiInfo(1).startTime / 3600);

        // timer / 86400 is long division, so the value is already truncated before Math.Ceiling;
        // day counts whole days elapsed. Example: 90000 seconds gives 1.
        int day = (int)Math.Ceiling((decimal)(timer / 86400));
        MultiArenaInfo oneConfig = GetCurrentOpenConfig().getMultiInfo(1);
        MultiArenaInfo twoConfig = GetCurrentOpenConfig().getMultiInfo(2);
        MultiArenaInfo threeConfig = GetCurrentOpenConfig().getMultiInfo(3);

        // Example with stage lengths 2, 3 and 2 days: days 0-1 are stage 1, 2-4 stage 2, 5-6 stage
        // 3, and day 7 onward uses 7-day blocks. Each branch sets index and returns the seconds
        // left in that stage.
        if (day < oneConfig.continuousDays)
        {
            index = "1";
            return STime.GetUnixTime(8, 5) + oneConfig.continuousDays * 86400 - STime.getNowUnixTime() - 28800;
        }
        else if (day >= oneConfig.continuousDays && day < (oneConfig.continuousDays + twoConfig.continuousDays))
        {
            index = "2";
            return STime.GetUnixTime(8 + oneConfig.continuousDays, 5) + twoConfig.continuousDays * 86400 - STime.getNowUnixTime() - 28800;
        }
        else if (day >= (oneConfig.continuousDays + twoConfig.continuousDays) && day < (oneConfig.continuousDays + threeConfig.continuousDays + twoConfig.continuousDays))
        {
            index = "3";
            return STime.GetUnixTime(8 + oneConfig.continuousDays + twoConfig.continuousDays, 5) + threeConfig.continuousDays * 86400 - STime.getNowUnixTime() - 28800;
        }
        else if (day >= (threeConfig.continuousDays + twoConfig.continuousDays + oneConfig.continuousDays))
        {
            // Example with the 7-day total above: day 16 gives offset 9, remainder 2 and quotient
            // 1, so index is "4" then "5". Day 14 gives remainder 0 and index "4"; day 7 gives
            // index "3".
            int temDays2 = (day - (oneConfig.continuousDays + threeConfig.continuousDays + twoConfig.continuousDays)) % 7;
            int temDays3 = (day - (oneConfig.continuousDays + threeConfig.continuousDays + twoConfig.continuousDays)) / 7;
            index = (temDays3 + 3).ToString();

            if (temDays2 > 0)
                index = (temDays3 + 4).ToString();

            // Moves back to the first day of the current 7-day block before building the block's
            // start time.
            int dayj = day - temDays2 + 8;

            long zero = STime.GetUnixTime(dayj, 5);
            return zero + 7 * 86400 - STime.getNowUnixTime() - 28800;
        }
        else return day;
    }

    /// <summary>
    /// 当前活动信息
    /// </summary>
    /// <returns>The multi info.</returns>
    public MultiArenaInfo GetMultiInfo()
    {
        CurrentMoreOpenConfig = GetCurrentOpenConfig();
        // Every weekly stage from 4 up shares stage 4's config. This also refreshes
        // CurrentMoreOpenConfig, and int.Parse throws on non-numeric index.
        int day = int.Parse(index) >= 4 ? 4 : int.Parse(index);
        return CurrentMoreOpenConfig.getMultiInfo(day);
    }

    /// <summary>
    /// 获取刷新时间
    /// </summary>
    /// <value>The refresh time.</value>
    public int refreshTime
    {
        get
        {
            ArenaMoreOpenConfig amoc = GetCurrentOpenConfig();
            // Taken from stage 1's endTime.
            return amoc.getMultiInfo(1).endTime;
        }
    }

    /// <summary>
    /// True on the first timer tick past mark: the last tick (-1 before the first) was at or
    /// before it and this one is after it, so a delayed or skipped tick still counts once.
    /// </summary>
    public static bool TickPassed(int lastSeconds, int nowSeconds, long mark)
    {
        // Example with mark 100: last 99 and now 101 gives true; last 100 and now 100 gives false;
        // last -1 gives false whatever now is.
        return lastSeconds >= 0 && lastSeconds <= mark && nowSeconds > mark;
    }

    /// <summary>
    /// 获取结束时间
    /// </summary>
    /// <returns>The end times.</returns>
    public long GetEndTimes()
    {
        // Example: startTime "1000" and duationTime "4" give 1000 + 4*86400 = 346600.
        return long.Parse(startTime) + long.Parse(duationTime) * 86400;
    }

    /// <summary>
    /// 获取停止战斗时间
    /// </summary>
    /// <returns>The calculate time.</returns>
    public long GetCalculateTime()
    {
       // The season end minus (86400 - dailyCaculatTime + startTime) of stage 1. Example:
       // dailyCaculatTime 79200 and startTime 18000 subtract 25200 seconds from the end.
       return long.Parse(startTime) + long.Parse(duationTime) * 86400 - (86400 - GetCurrentOpenConfig().getMultiInfo(1).dailyCaculatTime + GetCurrentOpenConfig().getMultiInfo(1).startTime);
    }

    /// <summary>
    /// 获取上阵侍魔灵
    /// </summary>
    /// <returns>The team string.</returns>
    public string[] getTeamString()
    {
        // Returns the first and sub defense teams as comma-joined sids, each ordered by
        // ArenaCustomComparer, or null when DefenseFirstTeam is null. Sids with no RoleConfig are
        // dropped. Example: "12" and "3" of equal position type give "3,12".
        string[] teamString = new string[2];
        StringBuilder sb = new StringBuilder();
        if (DefenseFirstTeam == null)
            return null;

        //出战
        string teamSettingFirst = "";
        if (DefenseFirstTeam.Count > 0)
        {
            List<RoleConfig> listR = new List<RoleConfig>();
            listR.Clear();
            for (int i = 0; i < DefenseFirstTeam.Count; i++)
            {
                RoleConfig rc = GameConfig.get<RoleConfig>(DefenseFirstTeam[i]);
                if (rc != null)
                    listR.Add(rc);
            }
            RoleConfig[] temRs = listR.ToArray();

            Array.Sort(temRs, new ArenaCustomComparer());
            listR = new List<RoleConfig>(temRs);

            for (int j = 0; j < listR.Count; j++)
            {
                sb.Append(listR[j].Sid).Append(",");
            }
            // Drops the trailing comma; a team with no resolvable roles yields "".
            teamSettingFirst = sb.Length > 0 ? sb.ToString().Substring(0, sb.Length - 1) : "";
        }

        teamString[0] = teamSettingFirst;

        StringBuilder sb2 = new StringBuilder();

        string teamSettingSub = "";
        if (DefenseSubTeam.Count > 0)
        {
            List<RoleConfig> listR = new List<RoleConfig>();
            listR.Clear();
            for (int i = 0; i < DefenseSubTeam.Count; i++)
            {
                RoleConfig rc = GameConfig.get<RoleConfig>(DefenseSubTeam[i]);
                if (rc != null)
                    listR.Add(rc);
            }
            RoleConfig[] temRs = listR.ToArray();
            Array.Sort(temRs, new ArenaCustomComparer());
            listR = new List<RoleConfig>(temRs);
            for (int j = 0; j < listR.Count; j++)
            {
                sb2.Append(listR[j].Sid).Append(",");
            }
            teamSettingSub = sb2.Length > 0 ? sb2.ToString().Substring(0, sb2.Length - 1) : "";
        }
        teamString[1] = teamSettingSub;
        return teamString;
    }


    /// <summary>
    /// 排序sid排序
    /// </summary>
    /// <returns>The role.</returns>
    /// <param name="roles">Roles.</param>
    public List<string> OrderByRole(List<string> roles)
    {
        // Applies the same filtering and ordering as getTeamString but returns the sids as a list;
        // entries without a RoleConfig are dropped.
        List<RoleConfig> listR = new List<RoleConfig>();
        listR.Clear();
        for (int i = 0; i < roles.Count; i++)
        {
            RoleConfig rc = GameConfig.get<RoleConfig>(roles[i]);
            if (rc != null)
                listR.Add(rc);
        }
        RoleConfig[] temRs = listR.ToArray();

        Array.Sort(temRs, new ArenaCustomComparer());
        listR = new List<RoleConfig>(temRs);

        List<string> _roles = new List<string>();
        for (int j = 0; j < listR.Count; j++)
        {
            _roles.Add(listR[j].Sid);
        }

        return _roles;
    }

    /// <summary>
    /// 停止战斗时间
    /// </summary>
    /// <returns>The tiems.</returns>
    public long GetTiems()
    {
        // Seconds left before fighting stops; negative once the calculate time has passed.
        return GetCalculateTime() - STime.getNowUnixTime();
    }

    public void ClearData()
    {

    }

    public string GetCurrentOpponentRoleInfo()
    {
        // Joins each role info's toString with "|", first row then sub row. A separator goes
        // between the rows only when the sub row is non-empty. Example: first [A,B], sub [C] gives
        // "A|B|C"; with an empty first row the result starts with "|". Null CurrentInfo gives "".
        string tem = string.Empty;
        if (CurrentInfo != null)
        {
            List<ArenaMoreOpponentRoleInfo> temInfo = CurrentInfo.oppoentFirstRoleInfos;
            for (int i = 0; i < temInfo.Count; i++)
            {
                tem += temInfo[i].toString();
                if (i != temInfo.Count - 1)
                    tem += "|";
            }
            temInfo = CurrentInfo.oppoentSubRoleInfos;
            if (temInfo.Count > 0)
            {
                tem += "|";
            }
            for (int i = 0; i < temInfo.Count; i++)
            {
                tem += temInfo[i].toString();
                if (i != temInfo.Count - 1)
                    tem += "|";
            }
        }
        return tem;
    }


    /// <summary>
    /// 是否有跳过战斗权限
    /// </summary>
    /// <returns><c>true</c>, if can skip fight was checked, <c>false</c> otherwise.</returns>
    public bool CheckCanSkipFight()
    {
        OpenConditionsConfig config = GameConfig.get<OpenConditionsConfig>("8");
        // True when the player level reaches the first value of the first condition row of config
        // "8".
        if (UserInfoModel.inst.Lv >= ClassStaticEx.ToInt(config.conditions[0][0]))
            return true;
        return false;
    }
}

/// <summary>
/// One row of a ranking list; GetRankRoleInfo finds these by uid.
/// </summary>
public class ArenaMoreRankInfo
{
    public string uid;
    public string name;
    public string iconId;
    public int level;
    public string rank;
    public string fightWinInfo;
    public string fightFailInfo;
    public string points;
    public string unionName;
    public string power;//战力指数
    public bool isFriend;
    public bool isBlack;
    public List<ArenaMoreOpponentRoleInfo> oppoentFirstRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
    public List<ArenaMoreOpponentRoleInfo> oppoentSubRoleInfos = new List<ArenaMoreOpponentRoleInfo>();

    public int applyFriendState = -1;//同意(0)拒绝(1)申请(2)
}
public class ArenaMoreRecordInfo
{
    public string uid;
    public string fightTime;
    public string name;
    public string iconId;
    public string level;
    public string fightWinInfo;
    public string fightFailInfo;
    public string points;
    public bool win;
    public string mPoints;
    public bool isRecord = false;
    public string index;
    public string sever;
    public string fightValue;
    public ArenaMoreRecordInfo() { }
    /// <summary>
    /// Fills every field from indexx with fixed prefixes, for example uid "11111111_" + indexx, and
    /// marks the entry as a record.
    /// </summary>
    public ArenaMoreRecordInfo(int indexx)
    {
        uid = "11111111_" + indexx;
        fightTime = "14897897878";
        name = Lang.get("TimeSpecial_pointRankNameLabel") + indexx;
        iconId = "100" + indexx;
        level = indexx.ToString();
        fightWinInfo = indexx.ToString();
        fightFailInfo = indexx.ToString();
        points = indexx.ToString();
        win = true;
        mPoints = indexx.ToString();
        isRecord = true;
        index = indexx.ToString();
        sever = Lang.get("ScriptLang_132");
    }
}

/// <summary>
/// Opponent data; GetCurrentOpponentRoleInfo serializes its two role lists.
/// </summary>
public class ArenaMoreOpponentInfo
{
    public string index;
    public int type;
    public string uid;
    public string sever;
    public string name;
    public string iconId;
    public string level;
    public string fighting;
    public string rank;
    public string likingNum;

    public List<ArenaMoreOpponentRoleInfo> oppoentFirstRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
    public List<ArenaMoreOpponentRoleInfo> oppoentSubRoleInfos = new List<ArenaMoreOpponentRoleInfo>();
}

public class ArenaMoreOpponentRoleInfo : ArenaOpponentRoleInfo
{
    //0第一排1第二排
    public int sub;
}

/// <summary>
/// Orders RoleConfig entries for Array.Sort by RolePosType ascending, then by numeric Sid
/// ascending. Callers in this file add only non-null entries.
/// </summary>
public class ArenaCustomComparer : IComparer
{
    public int Compare(object x, object y)
    {
        RoleConfig a = x as RoleConfig;
        RoleConfig b = y as RoleConfig;
        if (a == null && b == null)
            return 0;
        if (a == null)
            return 1;
        if (b == null)
            return 2;

        int char3 = (int)a.RolePosType;
        int char4 = (int)b.RolePosType;
        if (char3 < char4)
            return -1;
        if (char4 < char3)
            return 1;

        // Sids are compared as integers through StringKit.toInt, so "3" sorts before "12".
        int t1 = StringKit.toInt(a.Sid);
        int t2 = StringKit.toInt(b.Sid);
        if (t1 < t2)
            return -1;
        if (t2 < t1)
            return 1;
        return 0;
    }
}



/// <summary>
/// Orders RoleData by Fighting descending; ties go by numeric base Sid ascending. Example: fighting
/// 500 sorts before 300, and two at 300 with sids "7" and "20" give "7" first.
/// </summary>
public class ArenaMoreRoleComparerByFight : IComparer
{
    public int Compare(object objx, object objy)
    {
        RoleData x = objx as RoleData;
        RoleData y = objy as RoleData;

        if (x.Fighting > y.Fighting)
            return -1;

        if (x.Fighting < y.Fighting)
            return 1;

        if (Utils.StrToInt(x.baseData.Sid) > Utils.StrToInt(y.baseData.Sid))
            return 1;

        if (Utils.StrToInt(x.baseData.Sid) < Utils.StrToInt(y.baseData.Sid))
            return -1;

        return 0;
    }
}
