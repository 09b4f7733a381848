/*
 * Holds the client-side state of the crystal battle mode: schedule times, battle and personal
 * state, teams, chat lists per channel, marks, events, mission progress and fight awards. Map
 * lookups need SetMapInfo to be called first, because GetMatrixByRadius reads mapCol, mapRow and
 * mapRoot to collect the grid cells within a radius of a centre cell. Mission progress flows from
 * SetCsMissionValue, which accumulates values per type, into RefreshMissionRed, which caches the
 * result in missionRed. Chat messages are kept in one list per CrystalChatType, and these lists
 * are built in the constructor.
 */
using System.Collections.Generic;
using static Def;
using UnityEngine;
using System;

public class CrystalBattleModel : BaseModel, IIconTips
{
    public ConnectManager connectManager;
    public string CenterIp;
    public int CenterPort;
    public ErlString etype;
    public int Period = 0;//赛季
    public bool IsGameCenterLogined = true;
    public List<string> ServerNameList = new List<string>();
    public List<GfResultData> GuildInfoList = new List<GfResultData>();
    public Dictionary<string, string> GuildBanner = new Dictionary<string, string>();
    public Dictionary<string, string> CircleSpirtesDic = new Dictionary<string, string>();
    public Dictionary<string, string> HeadBgSpirtesDic = new Dictionary<string, string>();
    public string[] BannerSpirtes = new string[] {"Bbanner", "RBanner", "PBanner", "Ybanner"};
    public string[] CircleSpirtes = new string[] { "Circle_blue", "Circle_red", "Circle_purple", "Circle_yellow" };
    public string[] HeadBgSpirtes = new string[] { "headbg_blue", "Headbg_red", "headbg_purple", "headbg_yellow" };
    public eCsBattleState CurrentBattleState;
    public eCsMyState CurrentMyState;
    public long StartingTime = 0;
    public long EndTime = 0;
    public const string LEVEL_ID = "88888";
    public int mapCol;
    public int mapRow;
    /// <summary>
    /// Grid root set by SetMapInfo; its children are columns named by index, and each column holds
    /// cells named "column+row".
    /// </summary>
    Transform mapRoot;
    public int myArmyCenterRank;
    public string myArmyHonor;
    public int myArmyHonorLevel;
    public long myArmyHonorScore;
    public string myActivityValue;
    public int myAirTickets;
    public int airTickesBuyNum;
    public List<CsInspirationData> InspirationList = new List<CsInspirationData>();
    public bool m_IsReprtFight = false;
    public bool CurrentFightResult;
    public bool IsBoos;
    public PlayerInfo CurrentTargetLog;
    private static CrystalBattleModel inst;
    /// <summary>
    /// Every access fetches the model from Facade again and overwrites the static field, so the
    /// field only keeps the last value fetched.
    /// </summary>
    public static CrystalBattleModel Inst { get { return inst = Facade.getModuleModel<CrystalSignController, CrystalBattleModel>(); } }
    public List<GfChatData>[] CsChatMessageArr;
    public bool ChatViewShow = false;
    public CrystalChatType m_CurrentChatType = CrystalChatType.BattleGround;
    public const byte MaxBattleGroundChatCD = 10;
    public float BattleGroundChatCD
    {
        // Seconds left on the 10-second cooldown, which go negative once it has passed. If it was
        // set at 100 s and read at 103 s, it returns 7.
        get { return MaxBattleGroundChatCD - (Time.realtimeSinceStartup - mBattlegroundCd); }
        // The assigned value is ignored; any assignment restarts the cooldown from the current
        // real time.
        set { mBattlegroundCd = Time.realtimeSinceStartup; }
    }
    public const byte MaxArmyChatCD = 10;
    public float ArmyChatCD
    {
        // Same scheme as the battleground cooldown, timed from mGuildCdTime. Both timers start at
        // 0, so early in a session they read close to 10.
        get { return MaxArmyChatCD - (Time.realtimeSinceStartup - mGuildCdTime); }
        set { mGuildCdTime = Time.realtimeSinceStartup; }
    }
    public const int MaxCommandCount = 9;
    private float mBattlegroundCd = 0;
    private float mGuildCdTime = 0;
    public List<CsMark> MarkList = new List<CsMark>();
    public string CommanderID;
    public int TeamCount;
    public int myHurtRank;
    public long myHurtValue;
    /// <summary>
    /// Starts as an empty array so that loops over MyTeam.Length run zero times before any team
    /// data is assigned.
    /// </summary>
    public MyCsTeam[] MyTeam = new MyCsTeam[0];
    public Dictionary<string, CsOtherTeam> OtherPlayers = new Dictionary<string, CsOtherTeam>();
    public Dictionary<int, CsEvent> CsEventDic = new Dictionary<int, CsEvent>();
    public List<string> PortalList = new List<string>();
    public Dictionary<int, PlayerTeamInfo> EventGarrisonDic = new Dictionary<int, PlayerTeamInfo>();
    public int currentMyTeamId;//当前选中的队伍
    public int WalkCount;
    public CsOtherTeam[] ChangeTeams;
    public eCsEventType CurrentEventType;
    public int CurrentEventId;
    public CsMember[] CsMemeberArr;
    public double BossCurrentHp;
    public double BossMaxHp;
    public int crystalProduction;
    public long crystalProductTime;
    public PlayerTeamInfo m_CurrentFightPlayer;
    public Dictionary<string, float> MissionDic = new Dictionary<string, float>();
    public List<string> MissionId = new List<string>();
    public Dictionary<string, ConfigData> CsMissionCfg;
    public bool RefreshRedPoint = true;
    public bool missionRed;
    public List<AwardData> FightAwards = new List<AwardData>();
    public bool aStartMoving;
    public bool isCountPath;
    public int pathIndex;
    public bool OpenChildView;
    public bool LogRedPoint;
    public long FightBossHurtVal;
    public bool fighting;
    public eCsArrowType CurrentArrow;
    public CrystalBattleModel()
    {
        InitChatMessageArr();
        // Team ids are 1-based, matching the index + 1 that SetCurrentTeamId compares against.
        currentMyTeamId = 1;
    }

    #region IIconTips
    /// <summary>
    /// Returns 1 (show the tip) only when the first argument is a FunOpenData with Flag set, the
    /// battle is in SignUp, InMatch or InWar, and RefreshRedPoint is true. Every other case returns
    /// 0.
    /// </summary>
    public int GetIconShowTips(params object[] arg)
    {
        if (arg == null) return 0;
        FunOpenData data = arg[0] as FunOpenData;
        if (data == null) return 0;
        if (!data.Flag) return 0;
        if ((CurrentBattleState == eCsBattleState.SignUp || CurrentBattleState == eCsBattleState.InMatch ||
             CurrentBattleState == eCsBattleState.InWar) && RefreshRedPoint)
            return 1;
        return 0;
    }
    #endregion

    public bool IsVisible()
    {
        // Hidden only when both schedule times are unset or non-positive; one positive time is
        // enough to be visible.
        if (StartingTime <= 0 && EndTime <= 0) return false;
        return true;
    }

    public void SetMapInfo(int col, int row, Transform trans)
    {
        mapCol = col;
        mapRow = row;
        mapRoot = trans;
    }

    //得到范围内的区域.
    public List<Transform> GetMatrixByRadius(string itemName, int radius)
    {
        // The name must split on '+' into exactly two parts, or the method returns null. A part
        // that fails to parse becomes 0.
        var ss = itemName.Split('+');
        if (ss.Length != 2)
        {
            return null;
        }
        int x = 0, y = 0;
        int.TryParse(ss[0], out x);
        int.TryParse(ss[1], out y);
        // The column range is clamped to 0..mapCol-1 so that no column outside the map is looked
        // up.
        int xs = x - radius;
        if (xs < 0)
        {
            xs = 0;
        }
        int xe = x + radius;
        if (xe >= mapCol)
        {
            xe = mapCol - 1;
        }
        // The row range shrinks as columns move away from the centre, offset by the parity of the
        // centre column, as in a staggered grid. For x=2, y=5, radius=2: column 2 covers rows
        // 3..7, column 3 covers 3..6 and column 4 covers 4..6. An odd x moves the shrinking to the
        // other end.
        bool isOddValue = (x%2) !=0;
        var areaList = new List<Transform>();
        int ys = 0;
        int ye = 0;
        for (int w = xs; w <= xe; w++)
        {
            // Assumes a column child exists for every clamped index; only the cells inside a
            // column are null-checked.
            Transform trans = mapRoot.Find(w.ToString());
            int dis = Mathf.Abs(x - w);
            if (!isOddValue)
            {
                ys = y - radius + dis / 2;
                ye = y + radius - (dis + 1) / 2;
            }
            else
            {
                ys = y - radius + (dis + 1) / 2;
                ye = y + radius - dis / 2;
            }
            if (ys < 0)
            {
                ys = 0;
            }
            if (ye >= mapRow)
            {
                ye = mapRow - 1;
            }
            for (int c = ys; c <= ye; c++)
            {
                Transform temp = trans.Find(w + "+" + c);
                // Cells absent from the hierarchy are skipped, so the list holds only existing
                // cells and can be empty.
                if (temp == null) continue;
                areaList.Add(temp.transform);
            }
        }
        return areaList;
    }
    
    /// <summary>
    /// Same neighbourhood calculation as the string overload, taking the centre coordinates
    /// directly with no parsing and no null return.
    /// </summary>
    public List<Transform> GetMatrixByRadius(int x, int y, int radius)
    {
        int xs = x - radius;
        if (xs < 0)
        {
            xs = 0;
        }
        int xe = x + radius;
        if (xe >= mapCol)
        {
            xe = mapCol - 1;
        }
        bool isOddValue = (x % 2) != 0;
        var areaList = new List<Transform>();
        int ys = 0;
        int ye = 0;
        for (int w = xs; w <= xe; w++)
        {
            Transform trans = mapRoot.Find(w.ToString());
            int dis = Mathf.Abs(x - w);
            if (!isOddValue)
            {
                ys = y - radius + dis / 2;
                ye = y + radius - (dis + 1) / 2;
            }
            else
            {
                ys = y - radius + (dis + 1) / 2;
                ye = y + radius - dis / 2;
            }
            if (ys < 0)
            {
                ys = 0;
            }
            if (ye >= mapRow)
            {
                ye = mapRow - 1;
            }
            for (int c = ys; c <= ye; c++)
            {
                Transform temp = trans.Find(w + "+" + c);
                if (temp == null) continue;
                areaList.Add(temp.transform);
            }
        }
        return areaList;
    }

    public void AddFightAwardsToBag()
    {
        ItemUtils.AddAwards(FightAwards, null);
    }

    private void InitChatMessageArr()
    {
        // MaxVal is the number of channels (3), so there is one list for each of BattleGround,
        // Army and Command.
        CsChatMessageArr = new List<GfChatData>[(int)CrystalChatType.MaxVal];
        for (int i = 0; i < (int)CrystalChatType.MaxVal; i++)
        {
            CsChatMessageArr[i] = new List<GfChatData>();
        }
        ChatViewShow = false;
        m_CurrentChatType = CrystalChatType.BattleGround;
    }
    public void ClearCurrentChat()
    {
        // Only the list of the currently selected channel is emptied.
        CsChatMessageArr[(int)m_CurrentChatType].Clear();
    }
    public void AddChat(GfChatData chat, int type)
    {
        // Types 0 and 1 set the message's chatType; other values leave it as it is. The type must
        // still be below MaxVal, because it indexes the array.
        if (type == 0)
        {
            chat.chatType = GFChatType.Battleground;
        }
        else if (type == 1)
        {
            chat.chatType = GFChatType.Guild;
        }
        CsChatMessageArr[type].Add(chat);
    }
    public void InsertChat(GfChatData chat, int type,int index)
    {
        if (type == 0)
        {
            chat.chatType = GFChatType.Battleground;
        }
        else if (type == 1)
        {
            chat.chatType = GFChatType.Guild;
        }
        // An empty list takes the message by appending and ignores index. Otherwise index must lie
        // between 0 and Count.
        if (CsChatMessageArr[type].Count <= 0)
        {
            CsChatMessageArr[type].Add(chat);
        }
        else
        {
            CsChatMessageArr[type].Insert(index, chat);
        }
    }

    public void SetCurrentTeamId(string id)
    {
        for (int i = 0; i < MyTeam.Length; i++)
        {
            int index = i + 1;
            // A team id is the user's Uid followed by the 1-based team number; for Uid "u7", "u72"
            // selects team 2. When nothing matches, currentMyTeamId stays unchanged.
            if (id == UserInfoModel.inst.Uid + index)
            {
                currentMyTeamId = index;
                return;               
            }
        }
    }

    public string GetCurrentHonorName(int level)
    {
        string name = string.Empty;
        // Only levels 1 to 5 have a localized name; anything else yields an empty string.
        if (level > 5 || level < 1)
        {
            return name;
        }
        name = Lang.get(string.Format("Crystal_Battle_RankLevel_{0}", level));
        return name;
    }
    public int GetCurrentHonorLevel(int score)
    {
        Dictionary<string, ConfigData> CsRankRewardCfg = new Dictionary<string, ConfigData>();
        CsRankRewardCfg = Config.getConfig<CrystalRankRewardConfig>();
        // Returns the rankLevel of the first config row, in dictionary order, whose
        // minScore..maxScore range contains the score. A score in no range falls back to level 1.
        foreach (var item in CsRankRewardCfg.Values)
        {
            CrystalRankRewardConfig cfg = item as CrystalRankRewardConfig;
            if (cfg.minScore <= score && cfg.maxScore >= score)
            {
                return cfg.rankLevel;
            }
        }
        return 1;
    }
    public long GetCurrentHonorScore(int level)
    {
        Dictionary<string, ConfigData> CsRankRewardCfg = new Dictionary<string, ConfigData>();
        CsRankRewardCfg = Config.getConfig<CrystalRankRewardConfig>();
        foreach (var item in CsRankRewardCfg.Values)
        {
            CrystalRankRewardConfig cfg = item as CrystalRankRewardConfig;
            // The score threshold of a level is that level's minScore; an unknown level gives 0.
            if (cfg.rankLevel == level)
            {
                return cfg.minScore;
            }
        }
        return 0;
    }
    public PlayerTeamInfo GetSimilarTeamInfo(List<PlayerTeamInfo> fightPower, int myPower)
    {
        PlayerTeamInfo similarTeams = null;
        int minDis = int.MaxValue;
        // Chooses the team whose ToInt-converted fightPower is closest to myPower. On a tie the
        // earlier team stays, and an empty list returns null. With powers 900 and 1200 and myPower
        // 1000, the distances are 100 and 200, so 900 is chosen.
        for (int i = 0; i < fightPower.Count; ++i)
        {
            int d = Mathf.Abs(fightPower[i].fightPower.ToInt() - myPower);
            if (d < minDis)
            {
                minDis = d;
                similarTeams = fightPower[i];
            }
        }            
        return similarTeams;
    }
    public bool SetCsMissionValue(string type, float vaule)
    {
        // Progress adds up over calls; the first value for a type creates its entry.
        if (MissionDic.ContainsKey(type))
            MissionDic[type] += vaule;
        else
            MissionDic.Add(type, vaule);
        // Once the red point is set, the config is not scanned again; the flag is cleared only by
        // a later RefreshMissionRed.
        if (missionRed) return true;
        return RefreshMissionRed(type);
    }

    public bool RefreshMissionRed(string type = null)
    {
        // The mission config is loaded the first time it is needed and cached for later calls.
        if (null == CsMissionCfg)
            CsMissionCfg = Config.getConfig<CrystalMissionCfg>();
        // With a type, only configs of that type are checked, and MissionDic must already contain
        // the type because it is indexed directly; SetCsMissionValue adds it first. With no type,
        // every config is checked and types with no progress are skipped.
        if (null != type)
        {
            foreach (var item in CsMissionCfg.Values)
            {
                CrystalMissionCfg cfg = item as CrystalMissionCfg;
                if (cfg.type == type)
                {
                    // A mission turns on the red point when its accumulated value reaches MaxValue
                    // and its id is not listed in MissionId.
                    if (MissionDic[type] >= cfg.MaxValue && !MissionId.Contains(cfg.id))
                    {
                        missionRed = true;
                        return true;
                    }
                }
            }
        }
        else
        {
            foreach (var item in CsMissionCfg.Values)
            {
                CrystalMissionCfg cfg = item as CrystalMissionCfg;
                if (MissionDic.ContainsKey(cfg.type) && MissionDic[cfg.type] >= cfg.MaxValue && !MissionId.Contains(cfg.id))
                {
                    missionRed = true;
                    return true;
                }
            }
        }

        // When no mission qualifies, the red point is cleared.
        missionRed = false;
        return false;
    }

    public void ClearModelMemory() {
        ServerNameList.Clear();
        GuildInfoList.Clear();
        InspirationList.Clear();
        MissionId.Clear();
        GuildBanner.Clear();
        CircleSpirtesDic.Clear();
        HeadBgSpirtesDic.Clear();
        // MyTeam becomes null rather than an empty array, so it must be assigned again before
        // anything reads MyTeam.Length, such as SetCurrentTeamId.
        MyTeam = null;
        OtherPlayers.Clear();
        CsEventDic.Clear();
    }
}

public class CsEventInfo
{
    public int id;
    public int type;
    public float posx;
    public float posy;
    public string icon;
    public GameObject obj;
    public List<string> areaIds = new List<string>();
    /// <summary>
    /// 点亮区域
    /// </summary>
    public List<string> lightArea = new List<string>();
    /// <summary>
    /// 需要重新着色的区域
    /// </summary>
    public List<string> reArea = new List<string>();
}

public class CsEvent
{
    public int id;
    public string armyId;
    public long startTime;
    /// <summary>
    /// 距离开始事件的时间
    /// </summary>
    public  long cd;
}

public class PlayerInfo
{
    public string uid;
    public string playerName;
    public string severName;
    public string icon;
    public int lv;
    public int vipLv;
}

public class CsPlayerRank : PlayerInfo
{
    public string hurtValue;
}

public class PlayerTeamInfo
{
    public PlayerInfo player;
    public List<TeamFightRole> teamFightList;
    public List<TeamFightRole> teamGuardList;
    public int teamId;
    /// <summary>
    /// Kept as a string; GetSimilarTeamInfo converts it with ToInt before comparing.
    /// </summary>
    public string fightPower;
    public long hp;
    public long maxHp;
}

public class CSBattleLogInfo
{
    public string logId;
    public string version;
    public bool isAttack;
    public bool win;           
    public PlayerTeamInfo Attacker;
    public PlayerTeamInfo defend;
    public long fightTime;
}

public class MyCsTeam : PlayerTeamInfo
{
    public int x;
    public int y;
    public string eventPos;
    public int walkValue = 0;
    public long lastRefreshTime = 0;      //上次刷新队伍状态时间
    /// <summary>
    /// Stays 0 when no boss fight has started.
    /// </summary>
    public long fightBossTime = 0;      //开始打Boss的时间,如果Boss正在战斗中
    public CsRoleMotion roleMotion;
    public Vector3 mapV3;             //在地图上面的坐标
    public List<CsBuffData> BuffData = new List<CsBuffData>();
}

public class CsPlayer
{
    public string uid;
    public string armyId;
    public int teamId;
    public int x;
    public int y;
    public string firstHeroId;
    public string fightPower;
}

public class CsOtherTeam : CsPlayer
{
    public Vector3 csMapPos;
}

public class CsArmyRank : GfResultData
{
    public string crystalValue;
}

public class CrystalWalkInfo
{
    public int maxValue;
    public int uintValue;
}

public class MissionData
{
    public int state = 1;
    public string type;
    public float Value;
    public float MaxValue;
    public string id;
    public string MissionExplain;
    public List<AwardData> list;
}

/// <summary>
/// The order sets the array index: BattleGround is 0 and Army is 1, matching the type numbers in
/// AddChat. MaxVal must stay last, because it gives the channel count.
/// </summary>
public enum CrystalChatType
{
    BattleGround,
    Army,
    Command,
    MaxVal,
}
