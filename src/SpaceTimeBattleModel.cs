/*
 * Holds the client state of the space-time battle event: phase, match schedule, team choices,
 * bets, winners and the match being viewed. Team editing works on AllTeamLocalData and
 * TeamGuardLocalData, keyed by zero-based team index, while CurrentTeamNum is one-based.
 * OneKeyCount fills the local teams, the two List-string methods serialize them, and the Exchange
 * methods turn them into loading-screen data. Replays go through GetRecordRole, which converts
 * parsed PlayerData with GetTeamData and GetTeamGuardData. CountDateTime must run before
 * CanChangeRoles or IsCurrentRound, since both index the schedule it builds.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class SpaceTimeBattleModel : BaseModel, IIconTips
{
    private static SpaceTimeBattleModel inst;
    public static SpaceTimeBattleModel Inst
    {
        get
        {
            // Every access fetches the model again from Facade and stores it in the static field.
            return inst = Facade.getModuleModel<SpaceTimeBattleController, SpaceTimeBattleModel>();
        }
    }

    public int MaxTeamCount;                    //队伍数量
    public int CanInBattleRoleCount;            //每队最多人数
    public int CurrentTeamNum;                  //当前选择队伍
    public Dictionary<int, List<string>> AllTeamLocalData = new Dictionary<int, List<string>>();   //当前使用英雄
    public Dictionary<int, List<string>> AllTeamNetData = new Dictionary<int, List<string>>();     //服务器队伍中英雄
    public Dictionary<int, List<string>> TeamGuardLocalData = new Dictionary<int, List<string>>(); //队伍中守护英雄
    public Dictionary<int, List<string>> TeamGuardNetData = new Dictionary<int, List<string>>();   //服务器队伍中守护英雄

    /// <summary>
    /// The outer key is the day cycle and the inner key is the round number, both counted from 1 by
    /// CountDateTime.
    /// </summary>
    public Dictionary<int, Dictionary<int, RoundTime>> MatchTimeList = new Dictionary<int, Dictionary<int, RoundTime>>();        //比赛时间点

    public int VideoDay = -1;
    public List<AwardData> award = new List<AwardData>();
    public List<SingleMatchData> DayMatchDataList = new List<SingleMatchData>();
    public List<MatchPlayerData> PromotionList = new List<MatchPlayerData>();
    

    public eSpaceTimeBattleType CurrentType;
    public eSpaceTBMatchState CurrentMatchState;
    public long StartingTime;                   //当前活动开启时间
    public long EndTime;                        //当前活动结束时间
    public int CurrentRound;
    public long NextMatchTime;
    public long LastTime;                       //上传数据倒计时总时间
    public bool CountMatch;
    public bool CountFight;
    public long CurrentFightTime;
    public bool IsOut;
    public bool OutFlag;
    public long OutTime;
    public int OutLine;
    public int PromotionLine;
    public string time;
    public string number;

    public List<SpaceTBBetting> BettingLsit = new List<SpaceTBBetting>();
    public long BettingStartTime;
    public long BettingEndTime;
    /// <summary>
    /// Used as a set of bet ids: key and value are always the same string.
    /// </summary>
    public Dictionary<string, string> UidDic = new Dictionary<string, string>();
    public int WinNum;

    public PlayerData CurrentEnemy;       //当前正在对战的对手
    public MatchTarget CurrentTarget;     //当前查看赛事组合
    public SpaceTBWinner CurrentOpponentRole;
    public bool IsChangeDirection;        //回放录像时需要改变英雄显示的方向

    public List<string> WinList = new List<string>();
    public List<SpaceTBWinner> SpceTBWinerList = new List<SpaceTBWinner>();

    public const string STBKFORF_SCENE_ID = "87001";

    /// <summary>
    /// Gives the badge value for the function icon, with 0 meaning none. args[0] must be a
    /// FunOpenData whose Flag is set. In sign-up, the SignUp state returns 1, and Prepare and the
    /// other states fall through to 0. Preliminary returns the parsed time string. Knockout, Finals
    /// and FinalsOverShow defer to TimeDisplay once betting has started.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (args == null)
            return 0;
        FunOpenData param1 = (args[0] as FunOpenData);
        if (param1 == null || !param1.Flag)
            return 0;

        if (CurrentType == eSpaceTimeBattleType.SignUp && CurrentMatchState == eSpaceTBMatchState.Prepare)
        {
            return 0;
        }
        else if (CurrentType == eSpaceTimeBattleType.SignUp && CurrentMatchState == eSpaceTBMatchState.SignUp)
        {
            return 1;
        }

        switch (CurrentType)
        {
            case eSpaceTimeBattleType.SignUp:
                break;
            case eSpaceTimeBattleType.Preliminary:
                int currenttime;
                // TryParse leaves currenttime at 0 when time is null or not a number.
                int.TryParse(time, out currenttime);
                return currenttime;
            case eSpaceTimeBattleType.Knockout:
            case eSpaceTimeBattleType.Finals:
            case eSpaceTimeBattleType.FinalsOverShow:
                if (STime.getNowUnixTime() > BettingStartTime)
                {
                    return TimeDisplay();
                }
                break;
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 before betting opens, 1 when a bet can still be placed or a reward is unclaimed,
    /// and 0 otherwise. It first records the ids of up to the first three bets in UidDic, skipping
    /// "0" and ids already present. For example, with two bets before BettingEndTime the count is
    /// 2, below 3, so the result is 1; with three bets it is 0. When the current time equals
    /// BettingEndTime exactly, neither branch matches and the result is 0.
    /// </summary>
    public int TimeDisplay()
    {
        int isFlag = -1;
        for (int i = 0; i < 3; i++)
        {
            if (i< BettingLsit.Count)
            {
                if (!Inst.UidDic.ContainsValue(BettingLsit[i].BettingId) && BettingLsit[i].BettingId != 0.ToString())
                    Inst.UidDic.Add(BettingLsit[i].BettingId, BettingLsit[i].BettingId);
            }
        }

        if (STime.getNowUnixTime() < BettingStartTime)
        {
            isFlag = -1;
        }
        else
        {
            isFlag = 0;
            //极点1： 如果：下注后，不过截止时间，不到三个时
            if (UidDic.Count < 3 && STime.getNowUnixTime() < BettingEndTime)
            {
                isFlag = 1;
            }
            //极点2： 如果：下注后，超过截止时间，不足三个时，当还有一个目标的奖励未领取时
            else if (STime.getNowUnixTime() > BettingEndTime && UidDic.Count > 0 && Inst.BettingLsit[0].GetState != 1)
            {
                isFlag = 1;
            }
           else
            {
                isFlag = 0;
            }
        }
        return isFlag;
    }

    /// <summary>
    /// CurrentType must be set before calling, because MaxTeamCount depends on it: 6 teams in
    /// sign-up and preliminary, 3 otherwise. The guard dictionaries and the bet list are not
    /// cleared here.
    /// </summary>
    public void Clear()
    {
        CurrentMatchState = eSpaceTBMatchState.None;
        OutFlag = false;
        IsOut = false;
        CountFight = false;
        DayMatchDataList.Clear();
        AllTeamLocalData.Clear();
        AllTeamNetData.Clear();
        UidDic.Clear();
        WinList.Clear();
        MaxTeamCount = CurrentType == eSpaceTimeBattleType.SignUp || CurrentType == eSpaceTimeBattleType.Preliminary ? 6 : 3;
    }

    //判断当前活动界面是否开启
    public bool IsVisible()
    {
        // Once the matches are over, the view stays visible whatever the type and times.
        if (CurrentMatchState == eSpaceTBMatchState.MatchOver)
            return true;
        else if (CurrentType == eSpaceTimeBattleType.NotOpen)
            return false;
        else if (StartingTime <= 0 && EndTime <= 0)
            return false;

        return true;
    }

    public string[] GetCacheRoles()
    {
        // CurrentTeamNum is one-based, so team 1 is key 0. Returns null when that team has no
        // entry.
        if (AllTeamLocalData.ContainsKey(CurrentTeamNum - 1))
            return AllTeamLocalData[CurrentTeamNum - 1].ToArray();
        else
            return null;
    }
    
    /// <summary>
    /// Lists the bag heroes the current team may still pick. Heroes used as members or guards by
    /// any other team are excluded, but the current team's own heroes stay available. Only team
    /// keys 0 to MaxTeamCount-1 are considered.
    /// </summary>
    public Dictionary<string, RoleData> GetHasChooseRoleDic()
    {
        Dictionary<string, RoleData> dic = new Dictionary<string, RoleData>();

        List<string> haschooselist = new List<string>();
        for (int i = 0; i < MaxTeamCount; i++)
        {
            if (AllTeamLocalData.ContainsKey(i))
            {
                for (int j = 0; j < AllTeamLocalData[i].Count; j++)
                {
                    if (i != CurrentTeamNum - 1)
                        haschooselist.Add(AllTeamLocalData[i][j]);
                }
            }
        }
        for (int m = 0; m < MaxTeamCount; m++)
        {
            if (TeamGuardLocalData.ContainsKey(m))
            {
                for (int n = 0; n < TeamGuardLocalData[m].Count; n++)
                {
                    if (m != CurrentTeamNum - 1)
                        haschooselist.Add(TeamGuardLocalData[m][n]);
                }
            }
        }

        foreach (RoleData hero in BagModel.inst.RoleDataSidDic.Values)
        {
            if (!haschooselist.Contains(hero.Sid))
            {
                dic.Add(hero.Sid, hero);
            }
        }
        return dic;
    }
    //配置队伍
    public void OneKeyCount()
    {
        List<RoleData> RoleDataList = BagModel.inst.RoleDataList;
        RoleData[] RoleDataArray = RoleDataList.ToArray();
        Array.Sort(RoleDataArray, new ArenaMoreRoleComparerByFight());  //战力排序
        RoleDataList = new List<RoleData>(RoleDataArray);

        List<RoleData> list = new List<RoleData>();
        Dictionary<int, List<int>> tempdic = new Dictionary<int, List<int>>();

        // The per-team cap on heroes sharing one position type: 1 in sign-up and preliminary, 3 in
        // later phases.
        int needRoleType = CurrentType == eSpaceTimeBattleType.SignUp || CurrentType == eSpaceTimeBattleType.Preliminary ? 1 : 3;

        int count = 0;
        AllTeamLocalData.Clear();
        for (int i = 0; i < RoleDataList.Count; i++)
        {
            if (i < MaxTeamCount)
            {
                AllTeamLocalData.Add(i, new List<string>());
                AllTeamLocalData[i].Add(RoleDataList[i].baseData.Sid);

                // Mirrors each team as indexes into the sorted RoleDataList, so position types can
                // be looked up without searching by Sid.
                tempdic.Add(i, new List<int>());  //该队伍中所拥有的英雄列表
                tempdic[i].Add(i);
                count++;
            }
            else
            {
                for (int j = 0; j < MaxTeamCount; j++)
                {
                    if (AllTeamLocalData[j].Count < CanInBattleRoleCount)
                    {
                        int rolecount = 0;
                        for (int n = 0; n < AllTeamLocalData[j].Count; n++)
                        {
                            if (RoleDataList[tempdic[j][n]].baseData.RolePosType == RoleDataList[i].baseData.RolePosType)
                                rolecount++;
                        }
                        if (rolecount < needRoleType)
                        {
                            AllTeamLocalData[j].Add(RoleDataList[i].baseData.Sid);
                            tempdic[j].Add(i);
                            count++;
                            break;
                        }
                    }
                }
            }
            // Stops once every slot is filled: MaxTeamCount × CanInBattleRoleCount heroes placed.
            if(count >= MaxTeamCount * CanInBattleRoleCount)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Teams are separated by ';' and hero Sids within a team by ','. A missing team gives an empty
    /// segment, and the trailing ';' is cut off. For example, with MaxTeamCount 3 and teams
    /// {0:[a,b], 2:[c]}, the result is "a,b;;c".
    /// </summary>
    public string GetTeamListString()
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < MaxTeamCount; i++)
        {
            if (AllTeamLocalData.ContainsKey(i))
            {
                int count = AllTeamLocalData[i].Count;
                for (int j = 0; j < count; j++)
                {
                    sb.Append(AllTeamLocalData[i][j]);
                    if (j < count - 1)
                        sb.Append(",");
                }
            }
            sb.Append(";");
        }

        string list = sb.ToString().Substring(0, sb.Length - 1);
        return list;
    }

    /// <summary>
    /// Uses ',' for everything, writing 0 for a missing team, an empty list or a null or empty
    /// guard. For example, with MaxTeamCount 3 and {0:["x"], 1:[]}, the result is "x,0,0". A team
    /// with several guard entries adds several values, so positions are not fixed per team.
    /// </summary>
    public string GetGuardListString()
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < MaxTeamCount; i++)
        {
            if (TeamGuardLocalData.ContainsKey(i))
            {
                int count = TeamGuardLocalData[i].Count;
                if (count > 0)
                {
                    for (int j = 0; j < count; j++)
                    {
                        if (string.IsNullOrEmpty(TeamGuardLocalData[i][j]))
                            sb.Append(0);
                        else
                        {
                            sb.Append(TeamGuardLocalData[i][j]);
                        }
                        if (j < count - 1)
                            sb.Append(",");
                    }
                }
                else
                    sb.Append(0);
            }
            else
                sb.Append(0);
            sb.Append(",");
        }

        string list = sb.ToString().Substring(0, sb.Length - 1);
        return list;
    }

    public bool IsPromotion()
    {
        for (int i = 0; i < PromotionList.Count; i++)
        {
            if (PromotionList[i].strId == UserInfoModel.inst.Uid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps 1 to 10 to Chinese numerals. Any other value logs an error and returns its digits.
    /// </summary>
    public string NumToChineseNum(int num)
    {
        switch (num)
        {
            case 1: return "一";
            case 2: return "二";
            case 3: return "三";
            case 4: return "四";
            case 5: return "五";
            case 6: return "六";
            case 7: return "七";
            case 8: return "八";
            case 9: return "九";
            case 10: return "十";
            default:
                Log.error("数字转化中文数字超出界限:10");
                return num.ToString();
        }
    }

    /// <summary>
    /// Builds replay loading info with the attacker as Owner and the defender as Enemy. The head
    /// string serves as both model and icon. IsChangeDirection is set when the local player was the
    /// defender, so the replay flips hero facing.
    /// </summary>
    public TeamFightLoadingInfo GetRecordRole(SingleMatchData data)
    {
        TeamFightLoadingInfo Info = new TeamFightLoadingInfo();

        TeamFightUser AttackInfo = new TeamFightUser();
        AttackInfo.Model = data.AttackData.playerHead;
        AttackInfo.Icon = data.AttackData.playerHead;
        AttackInfo.Lv = data.AttackData.playerEx;
        AttackInfo.Name = data.AttackData.playerName;
        AttackInfo.Server = data.AttackData.serverName;
        AttackInfo.Teams = GetTeamData(data.AttackData.AttackTeams);
        AttackInfo.GuardHero = GetTeamGuardData(data.AttackData.GuardTeams);

        TeamFightUser DefineseInfo = new TeamFightUser();
        DefineseInfo.Model = data.DefensiveData.playerHead;
        DefineseInfo.Icon = data.DefensiveData.playerHead;
        DefineseInfo.Lv = data.DefensiveData.playerEx;
        DefineseInfo.Name = data.DefensiveData.playerName;
        DefineseInfo.Server = data.DefensiveData.serverName;
        DefineseInfo.Teams = GetTeamData(data.DefensiveData.AttackTeams);
        DefineseInfo.GuardHero = GetTeamGuardData(data.DefensiveData.GuardTeams);

        IsChangeDirection = data.DefensiveData.strId == UserInfoModel.inst.Uid;

        Info.Owner = AttackInfo;
        Info.Enemy = DefineseInfo;
        return Info;
    }

    /// <summary>
    /// The same conversion as the overload above, applied to a betting record's two players.
    /// </summary>
    public TeamFightLoadingInfo GetRecordRole(SpaceTBBetting data)
    {
        TeamFightLoadingInfo Info = new TeamFightLoadingInfo();

        TeamFightUser AttackInfo = new TeamFightUser();
        AttackInfo.Model = data.AttackData.playerHead;
        AttackInfo.Icon = data.AttackData.playerHead;
        AttackInfo.Lv = data.AttackData.playerEx;
        AttackInfo.Name = data.AttackData.playerName;
        AttackInfo.Server = data.AttackData.serverName;
        AttackInfo.Teams = GetTeamData(data.AttackData.AttackTeams);
        AttackInfo.GuardHero = GetTeamGuardData(data.AttackData.GuardTeams);

        TeamFightUser DefineseInfo = new TeamFightUser();
        DefineseInfo.Model = data.DefensiveData.playerHead;
        DefineseInfo.Icon = data.DefensiveData.playerHead;
        DefineseInfo.Lv = data.DefensiveData.playerEx;
        DefineseInfo.Name = data.DefensiveData.playerName;
        DefineseInfo.Server = data.DefensiveData.serverName;
        DefineseInfo.Teams = GetTeamData(data.DefensiveData.AttackTeams);
        DefineseInfo.GuardHero = GetTeamGuardData(data.DefensiveData.GuardTeams);

        IsChangeDirection = data.DefensiveData.strId == UserInfoModel.inst.Uid;

        Info.Owner = AttackInfo;
        Info.Enemy = DefineseInfo;
        return Info;
    }

    //转换当前队伍
    public List<TeamFightRole>[] ExchangeTeamRole()
    {
        RoleSkinModel roleSkinModel = RoleSkinModel.inst;
        List<TeamFightRole>[] lists = new List<TeamFightRole>[3];
        for (int i = 0; i < 3; i++)
        {
            lists[i] = new List<TeamFightRole>();
            for (int j = 0; j < AllTeamLocalData[i].Count; j++)
            {
                string uid = AllTeamLocalData[i][j];
                RoleData role = BagModel.inst.GetRoleDataBySid(uid);
                TeamFightRole fightRole = new TeamFightRole();
                roleSkinModel.DataAnalysisBy(roleSkinModel.GetMySkinByRoleSid(uid), ref fightRole);
                fightRole.icon = role.baseData.icon;
                fightRole.level = role.Lv.ToString();
                fightRole.stage = role.Stage;
                fightRole.star = role.Star;
                lists[i].Add(fightRole);
            }
        }
        return lists;
    }

    /// <summary>
    /// Flattens the guard slots of teams 0 to 2 into one list, adding null for an empty id, an id
    /// of "0" or a missing team. Entries follow the same order as GetGuardListString.
    /// </summary>
    public List<TeamFightGuardData> ExchangeGuardRole()
    {
        RoleSkinModel roleSkinModel = RoleSkinModel.inst;
        List<TeamFightGuardData> lists = new List<TeamFightGuardData>();
        for (int i = 0; i < 3; i++)
        {
            if (TeamGuardLocalData.ContainsKey(i))
            {
                for (int j = 0; j < TeamGuardLocalData[i].Count; j++)
                {
                    string uid = TeamGuardLocalData[i][j];
                    if (!string.IsNullOrEmpty(uid) && uid != "0")
                    {
                        RoleData role = BagModel.inst.GetRoleDataBySid(uid);
                        TeamFightGuardData fightRole = new TeamFightGuardData();
                        roleSkinModel.DataAnalysisBy(roleSkinModel.GetMySkinByRoleSid(uid), ref fightRole);
                        fightRole.HeroSid = uid;
                        lists.Add(fightRole);
                    }
                    else
                    {
                        lists.Add(null);
                    }
                }
            }
            else
            {
                lists.Add(null);
            }
        }
        return lists;
    }

    /// <summary>
    /// Creates one array element per parsed team. skilID fills both SkinSid and icon, and the level
    /// is derived from the raw heroEx through RoleExpConfig.
    /// </summary>
    public List<TeamFightRole>[] GetTeamData(List<List<HeroData>> AttackTeams)
    {
        List<TeamFightRole>[] lists = new List<TeamFightRole>[AttackTeams.Count];
        for (int i = 0; i < AttackTeams.Count; i++)
        {
            List<TeamFightRole> list = new List<TeamFightRole>();
            for (int j = 0; j < AttackTeams[i].Count; j++)
            {
                HeroData hero = AttackTeams[i][j];
                TeamFightRole fightRole = new TeamFightRole
                {
                    SkinSid = hero.skilID,
                    id = hero.strId,
                    icon = hero.skilID,
                    level = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), hero.heroEx).ToString(),
                    stage = hero.stage,
                    star = hero.star,
                    fightVal = hero.heroPower
                };
                list.Add(fightRole);
            }
            lists[i] = list;
        }
        return lists;
    }

    /// <summary>
    /// Always returns three slots in key order 0 to 2, with null for a missing key or an empty or
    /// "0" id. For example, {1: hero} gives [null, guard, null]. Only HeroSid and SkinSid are set.
    /// </summary>
    public List<TeamFightGuardData> GetTeamGuardData(Dictionary<int, HeroData> guardlist)
    {
        List<TeamFightGuardData> list = new List<TeamFightGuardData>();
        for (int i = 0; i < 3; i++)
        {
            if (guardlist.ContainsKey(i))
            {
                HeroData hero = guardlist[i];
                if (!string.IsNullOrEmpty(hero.strId) && hero.strId != "0")
                {
                    TeamFightGuardData fightRole = new TeamFightGuardData();
                    fightRole.HeroSid = hero.strId;
                    fightRole.SkinSid = hero.skilID;
                    list.Add(fightRole);
                }
                else
                {
                    list.Add(null);
                }
            }
            else
            {
                list.Add(null);
            }
        }
        return list;
    }

    /// <summary>
    /// The same as the overload above, but slots come from list position, and entries after the
    /// third are ignored.
    /// </summary>
    public List<TeamFightGuardData> GetTeamGuardData(List<HeroData> guardlist)
    {
        List<TeamFightGuardData> list = new List<TeamFightGuardData>();
        for (int i = 0; i < 3; i++)
        {
            if (i < guardlist.Count)
            {
                HeroData hero = guardlist[i];
                if (!string.IsNullOrEmpty(hero.strId) && hero.strId != "0")
                {
                    TeamFightGuardData fightRole = new TeamFightGuardData();
                    fightRole.HeroSid = hero.strId;
                    fightRole.SkinSid = hero.skilID;
                    list.Add(fightRole);
                }
                else
                {
                    list.Add(null);
                }
            }
            else
            {
                list.Add(null);
            }
        }
        return list;
    }

    public void CheckMatchTime()
    {
        // A zero NextMatchTime means no upcoming match, which turns the countdown off.
        if (NextMatchTime != 0)
            CountMatch = true;
        else
            CountMatch = false;
    }

    public string GetNextMatchTime()
    {
        int spaceTime = STime.getRemainingTime(NextMatchTime);
        string s = Utils.SecondFormat(spaceTime, "h:m:s");
        return s;
    }

    /// <summary>
    /// Returns false when now falls inside any round window dated today, from 300 seconds before
    /// its start through its end, both ends included. Dates are compared by day of month only. It
    /// expects cycles keyed 1..Count and rounds 1..n, as CountDateTime builds them.
    /// </summary>
    public bool CanChangeRoles(int id)
    {
        DateTime time = STime.getNowDateTime();
        long lTime = STime.getNowUnixTime();
        for (int i = 0; i < MatchTimeList.Count; i++)
        {
            for (int j = 0; j < MatchTimeList[i + 1].Count; j++)
            {
                RoundTime rt = MatchTimeList[i + 1][j + 1];
                if (rt.date.Day == time.Day)
                {
                    if (lTime >= rt.begintime - 300 && lTime <= rt.endtime)
                        return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Adds each config entry's begin and end offsets to a base time: EndTime during sign-up,
    /// otherwise StartingTime. Entries are taken in dictionary enumeration order, and a new cycle
    /// starts whenever a begin time's day of month differs from the previous entry's. For example,
    /// if the first two begin times fall on one date and the third on the next, the result is
    /// {1:{1,2}, 2:{1}}.
    /// </summary>
    public void CountDateTime()
    {
        long StartTime = CurrentType == eSpaceTimeBattleType.SignUp ? EndTime : StartingTime;
        MatchTimeList.Clear();
        Dictionary<string, ConfigData> cdMap = Config.getConfig<SpaceTimeBattleHelpCfg>();
        int day = 0;
        int cycle = 0;
        int index = 1;

        foreach (KeyValuePair<string, ConfigData> kv in cdMap)
        {
            SpaceTimeBattleHelpCfg cfg = kv.Value as SpaceTimeBattleHelpCfg;
            RoundTime roundTime = new RoundTime();
            roundTime.begintime = StartTime + cfg.begintime;
            roundTime.endtime = StartTime + cfg.endtime;
            roundTime.date = STime.ConvertLongDateTime(roundTime.begintime);
            if (day != roundTime.date.Day)
            {
                cycle += 1;
                day = roundTime.date.Day;
            }
            if (!MatchTimeList.ContainsKey(cycle))
            {
                MatchTimeList.Add(cycle, new Dictionary<int, RoundTime>());
                index = 1;
                MatchTimeList[cycle].Add(index, roundTime);
            }
            else
            {
                index += 1;
                MatchTimeList[cycle].Add(index, roundTime);
            }
        }
    }

    /// <summary>
    /// currentCenterNum is a zero-based day index and CurrentRound a one-based round. The window
    /// starts at the previous round's end and ends at this round's end, excluding the end itself.
    /// For the first round, it starts at the previous day's last round end, or at StartingTime on
    /// the first day (0 during sign-up). For example, round 2 of day index 0 runs from round 1's
    /// end to round 2's end.
    /// </summary>
    public bool IsCurrentRound(int currentCenterNum)
    {
        long end = MatchTimeList[currentCenterNum + 1][CurrentRound].endtime;
        long begin = 0;        
        if (CurrentRound == 1)
        {
            if (currentCenterNum == 0)
                begin = CurrentType == eSpaceTimeBattleType.SignUp ? 0 : StartingTime;
            else
                begin = MatchTimeList[currentCenterNum][MatchTimeList[currentCenterNum].Count].endtime;        //上一场的最后一个时间点
        }
        else
            begin = MatchTimeList[currentCenterNum + 1][CurrentRound - 1].endtime;

        long now = STime.getNowUnixTime();
        if( now >= begin && now < end)
        {
            return true;
        }
        return false;
    }

    public enum eSpaceTBMatchState
    {
        None,
        Forecast,           //预告
        SignUp,             //报名中
        Prepare,            //准备之前
        InTheGame,          //选择最强三队完毕之后（过了准备期，参加比赛前）
        RiseShow,           //上升赛展示（目前没有上升赛）
        EliminationShow,    //淘汰赛展示
        MatchOver,          //比赛结束
        TurnEmpty,          //今天没有比赛
        MissSignUp          //错过报名
    }
}
