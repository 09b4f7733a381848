/*
 * Holds the client-side state for the cross-server war mode: current phase, own faction, the city
 * map, own teams, bosses, buffs, rewards, chat channels and battle logs. Other code fills the
 * state through the Add, Clear and Change methods and reads it back through getters, and several
 * getters return the live internal lists. Reachability checks walk each city's configured neighbor
 * list, following only cities whose type string equals the own faction number. Chat read-times,
 * viewed battle-log ids and cached hero selections persist in PlayerPrefs; the last two are keyed
 * by the player's uid. Some setters dispatch GlobalEvent events so that views can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class ServerWarModel : BaseModel
{
    /// <summary>
    /// Resolved on every access through Facade.getModuleModel, so callers get whatever model the
    /// facade holds for ServerWarController instead of a field stored here.
    /// </summary>
    public static ServerWarModel inst
    {
        get
        {
            return Facade.getModuleModel<ServerWarController, ServerWarModel>();
        }
    }

    /// <summary>
    /// 攻城需要国家众望值
    /// </summary>
    public const byte NEED_ATTACK_COUNT = 1;

    /// <summary>
    /// 合成需要众望值
    /// </summary>
    public const byte NEED_REBIRTH_COUNT = 1;

    /// <summary>
    /// 战场频道CD时间
    /// </summary>
    public const byte MAX_BATTLEGROUND_CD = 10;

    /// <summary>
    /// 国家频道CD时间
    /// </summary>
    public const byte MAX_SCHOOL_CD = 10;

    /// <summary>
    /// 通知服务报名开始提前时间
    /// </summary>
    public const byte SERVER_UPDATE_TIME = 35;

    /// <summary>
    /// 街道头顶
    /// </summary>
    public const string MARK_STR_FORMAT = "mark_{0}";

    public const string FIGHT_SCENE_ID = "940717";

    /// <summary>
    /// 阵容Icon路径
    /// </summary>
    public const string LINEUP_ICON_PATH_FORMAT = "ServerWar/Icon/{0}";

    /// <summary>
    /// 阵容旗帜
    /// </summary>
    public const string FLAG_TYPE_FORMAT = "flag_{0}";

    /// <summary>
    /// 城 进攻方
    /// </summary>
    public enum CliqueType
    {
        /// <summary>
        /// The values 1 to 4 are what hordeTypeInt, CheckIsMyCity and GetMyMainCitySid compare with
        /// city types, and IsMainCity accepts exactly this range, so renumbering these members
        /// breaks those matches.
        /// </summary>
        heaven = 1,//1仙界
        hell = 2,//2魔界
        sacred = 3,//3妖魔
        seaArea = 4,//4四海八荒
    }

    /// <summary>
    /// 聊天频道
    /// </summary>
    public enum ChatType
    {
        /// <summary>
        /// The numeric order matters: SortChat casts an int index to this enum, and
        /// HaveNewChatMessage loops from Report to School by value. InitMaxChatCount registers no
        /// cap, flag or list for Private.
        /// </summary>
        Report = 0,
        Battleground = 1,
        School = 2,
        Private = 3,
    }

    /// <summary>
    /// 网络连接用URL
    /// </summary>
    public class Url
    {
        /// <summary>
        /// Host string and port of a server connection; nothing in this class reads them.
        /// </summary>
        public string ip;
        public int port;
    }

    /// <summary>
    /// 阶段类型
    /// </summary>
    public enum StateType
    {
        /// <summary>
        /// currentState starts at none. IsOffSeasonTime counts only enterFor and makeWar as in
        /// season, and CheckRedPoint reacts to enterFor.
        /// </summary>
        none = 1,
        enterFor = 2,
        waitWar = 3,
        makeWar = 4,
    }

    /// <summary>
    /// A fixed two-slot array whose entries stay null until something assigns them.
    /// </summary>
    public string[] GuardHeros = new string[2];//驻守上阵

    public StateType currentState = StateType.none;

    public string EnemyGuardHero;//点击攻城后 对方攻击我们战士的id

    /// <summary>
    /// An enum field defaults to 0, which matches no CliqueType member. Until it is set,
    /// CheckIsMyCity compares city types against "0", and GetMyMainCitySid looks for a city with
    /// config type 0.
    /// </summary>
    public CliqueType hordeType;//本服所属国家
    /// <summary>
    /// Numeric form of hordeType, used to match config City.type and the type strings sent with
    /// boss kills.
    /// </summary>
    public int hordeTypeInt
    {
        get
        {
            return (int)hordeType;
        }
    }

    public int integralCount = 0;//本服众望值

    /// <summary>
    /// While this is false during the enterFor phase, CheckRedPoint reports a red point.
    /// </summary>
    public bool isMatchOk = false;

    public Url centerControllerUrl;//中心服连接

    public DateTime stateStart;//匹配开始时间 跨服状态

    /// <summary>
    /// MyCanMatch measures the time left until this moment.
    /// </summary>
    public DateTime stateOver;//匹配结束时间 跨服状态

    public DateTime statrDateTime;// 匹配开始  报名状态

    public DateTime overDateTime;   // 匹配结束  报名状态

    public DateTime bossStart;//boss战斗开始

    public DateTime bossOver;//boss战斗结束

    #region 频道相关
    #region 临时OKOK
    public bool isNetInitOk = false;
    #endregion

    #region 排行相关
    public int hurtRankCount = 0;//伤害排名
    #endregion

    #region 伤害值
    /// <summary>
    /// Backing store for hurtCount. Writing this field directly skips the ServerWarHurtValueChange
    /// event.
    /// </summary>
    private long mHurtCount = 0L;

    /// <summary>
    /// Every assignment dispatches ServerWarHurtValueChange, even when the value is unchanged. The
    /// hurt-award checks compare each award threshold against this value.
    /// </summary>
    public long hurtCount
    {
        get
        {
            return mHurtCount;
        }

        set
        {
            mHurtCount = value;
            GlobalEvent.dispatch(eEventName.ServerWarHurtValueChange);
        }
    }
    #endregion

    public long tempHurt;//当前伤害值 用作显示临时改变使用

    public GameOverData Over;//战斗结束数据显示

    /// <summary>
    /// Realtime stamps of the last School and Battleground send. They start at 0, so before the
    /// first reset the cooldown counts from app start: at realtime 3 s GetSchoolCd returns 7.
    /// </summary>
    private float mSchoolCd;
    private float mBattlegroundCd;

    public ConnectManager ConnectManager;
    public ServerWarNetHandle NetHandle;

    /// <summary>
    /// 当前频道
    /// </summary>
    public ChatType chatType = ChatType.Report;

    //首次进入要去拉取聊天消息
    public bool isGetChat = false;
    #endregion

    #region 对战相关
    /// <summary>
    /// 匹配服务器列表
    /// </summary>
    private List<string> mMatchServers = new List<string>();

    /// <summary>
    /// 匹配用户
    /// </summary>
    private List<ServerWarUser> mFightUsers = new List<ServerWarUser>();
    #endregion
    #region 我方队伍
    /// <summary>
    /// Own teams. SortMyTeam replaces this list with a new sorted one, while GetMyTeams sorts it in
    /// place. A list reference obtained from GetMyTeams before SortMyTeam runs therefore no longer
    /// reflects the model.
    /// </summary>
    private List<ServerWarTeamData> mTeams = new List<ServerWarTeamData>();
    #endregion

    #region 城市信息
    /// <summary>
    /// 城市缓存数据
    /// </summary>
    private Dictionary<string, ServerWarCityData> mCtiyDic = new Dictionary<string, ServerWarCityData>();
    #endregion
    #region Boss战相关
    /// <summary>
    /// 是否为boss战时间
    /// </summary>
    public bool isBossFight = false;
    /// <summary>
    /// 是否需要更新Boss信息
    /// </summary>
    public bool isUpdateBoss = false;

    /// <summary>
    /// GetBossBy looks bosses up by id, but KillBoss looks them up by cityId.
    /// </summary>
    private List<ServerWarBossData> mBossList = new List<ServerWarBossData>();
    #endregion

    #region 结盟奖励
    /// <summary>
    /// Built lazily once from config by GetRankAwards; nothing in this class clears it.
    /// </summary>
    private List<ServerWarRankData> mRankAwards = new List<ServerWarRankData>();
    #endregion

    #region 功勋奖励
    /// <summary>
    /// Rebuilt from ServerWarHurtAwardConfig in the constructor. Claim state lives in each entry's
    /// isGet flag, which ChangeHurtAwardGet sets.
    /// </summary>
    public List<SwHurtAwardData> hurtAwards = new List<SwHurtAwardData>();
    #endregion

    #region 各阵营排名
    public List<ServerWarRankData> forceRanks = new List<ServerWarRankData>();
    #endregion

    #region 伤害排名列表
    public List<ServerWarRankData> hurtRanks = new List<ServerWarRankData>();
    #endregion

    #region buff
    /// <summary>
    /// Filled from config by GetBuffs or RestBuff when empty, or one entry at a time by ChangeBuff.
    /// </summary>
    private List<ServerWarBuffData> mBuffs = new List<ServerWarBuffData>();
    #endregion

    #region 战报
    public bool IsInFight = false;

    public bool isGotoMainBattle = false;


    /// <summary>
    /// 是否显示领取奖励
    /// </summary>
    public bool ShowAwardGetBtn = true;
    #endregion

    #region 聊天
    /// <summary>
    /// Unread flag per channel. Only Report, School and Battleground are registered, by
    /// InitMaxChatCount.
    /// </summary>
    private Dictionary<ChatType, bool> mNewChat = new Dictionary<ChatType, bool>();

    /// <summary>
    /// Per-channel message cap that AddChat enforces.
    /// </summary>
    private Dictionary<ChatType, byte> mMaxChat = new Dictionary<ChatType, byte>();

    /// <summary>
    /// Messages per channel. Report entries added with refreshRed go to the front; all others are
    /// appended.
    /// </summary>
    private Dictionary<ChatType, List<ServerWarChatData>> mChatDatas = new Dictionary<ChatType, List<ServerWarChatData>>();
    #endregion

    #region 断线重连
    public bool IsReconnectEnter = false;
    #endregion

    #region 社区登录
    public bool IsGameCenterLogined = false;
    #endregion

    #region 一键攻城
    /// <summary>
    /// 攻下过城
    /// </summary>
    public bool occupyCity = false;
    #endregion

    #region 战斗相关
    public TeamFightUser Opponent;//对手玩家

    public List<ServerWarHeroData> FightMyHerosList = new List<ServerWarHeroData>();//我方上阵整理后战士数组

    public List<ServerWarHeroData> FightEnemyHerosList = new List<ServerWarHeroData>();//对方上阵整理后战士数组
    #endregion
    /// <summary>
    /// Hurt awards and chat tables are built here, so hurtAwards reflects the award config as it is
    /// when the model is created.
    /// </summary>
    public ServerWarModel()
    {
        InitHurtAwards();//初始化 伤害奖励信息
        InitMaxChatCount();//初始化最大聊天条数
    }

    public ServerWarLogData CurrentLog;//当前战报使用
    #region 战报相关
    /// <summary>
    /// While set, CheckBattleLogRedPoint reports a red point regardless of which logs were viewed.
    /// </summary>
    public bool NewLogMessage = false;

    private List<ServerWarLogData> mBattleLogList = new List<ServerWarLogData>();

    /// <summary>
    /// Ids of battle logs the player has opened. ReadFile loads them and SaveFile writes them back
    /// under PathName.
    /// </summary>
    private List<string> mFilePath = new List<string>();

    /// <summary>
    /// 记录出战英雄
    /// </summary>
    private Dictionary<string, List<string>> mCacheHeroDic = new Dictionary<string, List<string>>();
    #endregion
    #region 临时不知道的方法
    /// <summary>
    /// 小红点提示 南波湾是否开启 报名阶段是否尚未匹配 战报是否有未查看
    /// </summary>
    /// <returns></returns>
    public bool CheckRedPoint()
    {
        // Nothing is flagged while the war function is closed. When it is open, the signup phase
        // without a match, or any unviewed battle log, raises the red point.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ServerWar))
        {
            if (currentState == StateType.enterFor && !isMatchOk)
            {
                return true;
            }

            if (CheckBattleLogRedPoint())//战报
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 是否有战功奖励可领取
    /// </summary>
    /// <returns></returns>
    public bool CheckHurtAwardRedPoint()
    {
        // An award is claimable once hurtCount reaches its threshold and it is not yet taken. For
        // example, with thresholds 100 and 500, hurtCount 300 and the first award unclaimed, this
        // returns true.
        if (hurtAwards.Count > 0)
        {
            for (int i = 0; i < hurtAwards.Count; i++)
            {
                if (hurtCount >= hurtAwards[i].baseData.hurt && !hurtAwards[i].isGet)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获得 可领取的伤害奖励
    /// </summary>
    /// <returns></returns>
    public List<SwHurtAwardData> GetHurtAwards()
    {
        // Same claim test as CheckHurtAwardRedPoint, collected in hurtAwards order into a new
        // list.
        var list = new List<SwHurtAwardData>();
        for (int i = 0; i < hurtAwards.Count; i++)
        {
            if (hurtCount >= hurtAwards[i].baseData.hurt && !hurtAwards[i].isGet)
            {
                list.Add(hurtAwards[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// 协议发送使用的是否为有伤害奖励
    /// </summary>
    /// <returns></returns>
    public string GetHurtAwardNetStr()
    {
        // Joins the ids of claimable awards with commas: if ids 1 and 3 qualify the result is
        // "1,3". With no awards, or none claimable, it returns an empty string.
        if (hurtAwards.Count > 0)
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < hurtAwards.Count; i++)
            {
                if (hurtCount >= hurtAwards[i].baseData.hurt && !hurtAwards[i].isGet)
                {
                    str.Append(hurtAwards[i].id);
                    str.Append(",");
                }
            }

            // Strips the trailing comma only when at least one id was appended.
            if (str.Length > 0)
                str.Remove(str.Length - 1, 1);
            return str.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// 是否为南波湾停火时间
    /// </summary>
    /// <returns></returns>
    public bool IsArmisticeTime()
    {
        // Works in seconds since midnight of the server date. Config "3" arrayInt is read as
        // consecutive start/end pairs, so it needs an even length. Each pair is half-open: a pair
        // 43200, 46800 matches from 43200 s up to, but not including, 46800 s.
        DateTime serverTime = STime.getNowDateTime();
        //0点时间
        DateTime day = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 0, 0, 0);
        double daySecond = (serverTime - day).TotalSeconds;
        ServerWarConfig config = GameConfig.get<ServerWarConfig>("3");
        int self = config.arrayInt.Length;
        // Steps by two so that i indexes each start and i + 1 its end.
        for (int i = 0; i < self; i += 2)
        {
            if (config.arrayInt[i] <= daySecond && daySecond < config.arrayInt[i + 1])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 获得停火时间
    /// </summary>
    /// <returns></returns>
    public int GetArmisticeTime()
    {
        int time = 0;
        DateTime serverTime = STime.getNowDateTime();
        //0点时间
        DateTime day = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, 0, 0, 0);
        double daySecond = (serverTime - day).TotalSeconds;
        ServerWarConfig config = GameConfig.get<ServerWarConfig>("3");
        int self = config.arrayInt.Length;
        for (int i = 0; i < self; i += 2)
        {
            if (daySecond >= config.arrayInt[i] && config.arrayInt[i + 1] < daySecond)
            {
            }
        }
        return 0;
    }

    /// <summary>
    /// 通过string类型的int值 获得所属国家名字
    /// </summary>
    /// <param name="type">类型</param>
    /// <returns></returns>
    public string GetCliqueTypeName(string type)
    {
        // Builds the language key from the raw string, so "2" looks up "serverWar_type_2".
        return Lang.get(string.Format("serverWar_type_{0}", type));
    }

    /// <summary>
    /// 通过枚举 获得所属国家名字
    /// </summary>
    /// <param name="type">枚举</param>
    /// <returns></returns>
    public string GetCliqueTypeName(CliqueType type)
    {
        // Converts the enum to its number string, so both overloads resolve the same key.
        string str = ((int)type).ToString();
        return GetCliqueTypeName(str);
    }
    #region 匹配服务器

    /// <summary>
    /// 清空匹配服务器列表
    /// </summary>
    public void ClearMatchServers()
    {
        mMatchServers.Clear();
    }

    /// <summary>
    /// 获得匹配服务器列表
    /// </summary>
    /// <returns></returns>
    public List<string> GetMatchServers()
    {
        // Returns the live list, so changes made by callers alter the model.
        return mMatchServers;
    }

    /// <summary>
    /// 增加至匹配服务器表
    /// </summary>
    /// <param name="str"></param>
    public void AddToMatchServer(string str)
    {
        mMatchServers.Add(str);
    }

    /// <summary>
    /// 自己是否可以匹配
    /// </summary>
    /// <returns></returns>
    public bool MyCanMatch()
    {
        // True only while more than SERVER_UPDATE_TIME (35) seconds remain before stateOver. 36 s
        // left gives true, exactly 35 gives false, and any time after stateOver gives false.
        DateTime now = STime.getNowDateTime();
        if ((stateOver - now).TotalSeconds > SERVER_UPDATE_TIME)
            return true;
        return false;
    }
    #endregion

    /// <summary>
    /// 判断当前是否为休赛时间
    /// </summary>
    /// <returns></returns>
    public bool IsOffSeasonTime()
    {
        // Both none and waitWar count as off season.
        if (currentState.Equals(StateType.enterFor) || currentState.Equals(StateType.makeWar))
            return false;

        return true;
    }

    /// <summary>
    /// 增加至匹配玩家
    /// </summary>
    /// <param name="user"></param>
    public void AddToFightUser(ServerWarUser user)
    {
        mFightUsers.Add(user);
    }

    /// <summary>
    /// 测试用的 清空匹配玩家
    /// </summary>
    public void ClearFightUsers()
    {
        mFightUsers.Clear();
    }

    /// <summary>
    /// 根据type值 获得一批匹配玩家
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public List<ServerWarUser> GetFightUserBy(CliqueType type)
    {
        // FindAll returns a new list on each call, holding the matching users.
        List<ServerWarUser> list = mFightUsers.FindAll(k => k.type.Equals(type));
        return list;
    }
    #region 假玩家
    /// <summary>
    /// 获得假玩家数据
    /// </summary>
    /// <param name="npc"></param>
    /// <returns></returns>
    public List<ServerWarUser> GetNpcs(string[] npc)
    {
        // Builds one fake user per team id from GetTeams of each listed NPC config. Each heros row
        // is read as [team, skin, star, stage], and a row belongs to a team when its first
        // element, as a string, equals the team id. Level comes from the player's current level,
        // and uid is the fixed "npc".
        ServerWarNpcConfig config;
        RoleSkinModel skinModel = RoleSkinModel.inst;
        int lv = UserInfoModel.inst.Lv;
        int maxlv = UserInfoModel.inst.MaxLevel;
        List<ServerWarUser> list = new List<ServerWarUser>();
        for (int i = 0; i < npc.Length; i++)
        {
            config = GameConfig.get<ServerWarNpcConfig>(npc[i]);
            List<string> teams = config.GetTeams();
            for (int j = 0; j < teams.Count; j++)
            {
                ServerWarUser user = new ServerWarUser();
                user.uid = "npc";
                user.level = lv;
                user.iconStr = config.icon;
                user.nameStr = config.name;
                // The int overload of Random.Range excludes the upper bound, so values run from
                // 100000 to 199999.
                user.fightValue = UnityEngine.Random.Range(100000, 200000);
                for (int k = 0; k < config.heros.Length; k++)
                {
                    if (config.heros[k][0].ToString().Equals(teams[j]))
                    {
                        ServerWarHeroData data = new ServerWarHeroData();
                        data.teamId = teams[j];
                        data.SkinSid = config.heros[k][1].ToString();
                        data.star = config.heros[k][2];
                        data.stage = config.heros[k][3];
                        // Hero sid is resolved from the skin sid, and the hero's id reuses that
                        // sid.
                        data.HeroSid = skinModel.GetRoleSidBy(data.SkinSid);
                        data.id = data.HeroSid;
                        data.lv = lv;
                        data.isDead = false;
                        user.heroDatas.Add(data);
                    }
                }
                list.Add(user);
            }
        }
        return list;
    }

    /// <summary>
    /// npc 转 ServerWarTeamData
    /// </summary>
    /// <param name="cityId"></param>
    /// <param name="npc"></param>
    /// <returns></returns>
    public ServerWarTeamData ToNpcTeam(string cityId, ServerWarUser npc)
    {
        // Takes the team id from the first hero, so npc.heroDatas must not be empty. Blood 1000 is
        // full health on the per-mille scale used by ChangeAllTeamHp. The hero list is a new list,
        // but it holds the same hero objects as npc.
        ServerWarTeamData team = new ServerWarTeamData();
        team.teamId = npc.heroDatas[0].teamId;
        team.blood = 1000;
        team.cityId = cityId;
        team.heroDatas = new List<ServerWarHeroData>(npc.heroDatas.ToArray());
        return team;
    }
    #endregion    
    #endregion

    #region 我的队伍数据
    /// <summary>
    /// 整理我的队伍数据
    /// </summary>
    /// <param name="heroSids"></param>
    public void ConvertToMyTeam(List<string>[] heroSids)
    {
        // Replaces all teams, with one team per array entry even when the entry is empty. Team ids
        // and city ids are not assigned here.
        ClearMyTeams();
        RoleData roleData;
        BagModel bagModel = BagModel.inst;
        RoleSkinModel skinModel = RoleSkinModel.inst;
        for (int i = 0; i < heroSids.Length; i++)
        {
            //没有任何上阵英雄也会保存一个空队伍
            ServerWarTeamData team = new ServerWarTeamData();
            for (int j = 0; j < heroSids[i].Count; j++)
            {
                // The result is dereferenced directly, so every sid must resolve to a role in the
                // bag.
                roleData = bagModel.GetRoleDataBySid(heroSids[i][j]);
                ServerWarHeroData data = new ServerWarHeroData();
                data.id = roleData.Sid;
                data.HeroSid = roleData.Sid;
                // The skin is the player's own choice for that hero.
                data.SkinSid = skinModel.GetMySkinSidBy(roleData.Sid);
                data.lv = roleData.Lv;
                data.isDead = false;
                data.stage = roleData.Stage;
                data.star = roleData.Star;
                team.heroDatas.Add(data);
            }
            AddToMyTeams(team);
        }
    }

    /// <summary>
    /// 添加至我的队伍
    /// </summary>
    /// <param name="team"></param>
    public void AddToMyTeams(ServerWarTeamData team)
    {
        mTeams.Add(team);
    }

    /// <summary>
    /// 清空我的队伍数据
    /// </summary>
    public void ClearMyTeams()
    {
        mTeams.Clear();
    }

    /// <summary>
    /// 排序 按组队ID排序
    /// </summary>
    public void SortMyTeam()
    {
        // OrderBy on strings uses string comparison, not numeric order, so team "14" sorts before
        // "8". The field is reassigned to the new list.
        mTeams = mTeams.OrderBy(o => o.teamId).ToList();
    }

    /// <summary>
    /// 获得我的队伍 根据序位排序后获得
    /// </summary>
    /// <returns></returns>
    public List<ServerWarTeamData> GetMyTeams()
    {
        if (mTeams.Count > 0)
        {
            // Sorts in place by index on every call and returns the live list. List.Sort is not
            // stable, so teams with equal index may swap places.
            mTeams.Sort((x, y) =>
            {
                return x.index.CompareTo(y.index);
            });
        }
        return mTeams;
    }

    /// <summary>
    /// 获得自己队伍 根据组队ID
    /// </summary>
    /// <param name="id">组队ID（1,8,14，0是待命）</param>
    /// <returns></returns>
    public ServerWarTeamData GetTeamWithId(string id)
    {
        // Returns null for a null or empty id, and also when no team has that id.
        if (!string.IsNullOrEmpty(id))
        {
            ServerWarTeamData data = mTeams.Find(k => k.teamId.Equals(id));
            return data;
        }
        return null;
    }

    /// <summary>
    /// 改变我的队伍战士信息
    /// </summary>
    /// <param name="hero"></param>
    public void ChangeMyTeamHero(ServerWarHeroData hero)
    {
        // The team is found by the hero's teamId, so the update only lands when the hero already
        // belongs to that team.
        ServerWarTeamData team = GetTeamWithId(hero.teamId);
        ChangeTeamHeroData(hero, team);
    }

    /// <summary>
    /// 改变队伍战士信息
    /// </summary>
    /// <param name="hero"></param>
    /// <param name="team"></param>
    public void ChangeTeamHeroData(ServerWarHeroData hero, ServerWarTeamData team)
    {
        if (team != null)
        {
            // The hero is matched by HeroSid. When the team is null or the hero is absent, the
            // call does nothing.
            ServerWarHeroData heroData = team.heroDatas.Find(k => k.HeroSid.Equals(hero.HeroSid));
            if (heroData != null)
            {
                heroData.SkinSid = hero.SkinSid;
                heroData.isDead = hero.isDead;
                heroData.lv = hero.lv;
                heroData.stage = hero.stage;
                heroData.star = hero.star;
                heroData.teamId = hero.teamId;
                heroData.fightValue = hero.fightValue;
                heroData.hp = hero.hp;
            }
        }
    }

    /// <summary>
    /// Overwrites blood for every team from its heroes' current and maximum HP.
    /// </summary>
    public void ChangeAllTeamHp()
    {
        if (mTeams.Count > 0)
        {
            float current, max;
            for (int i = 0; i < mTeams.Count; i++)
            {
                current = mTeams[i].GetCurrentHeroHp();
                max = mTeams[i].GetAllHeroMaxHp();
                // Team blood is scaled to per-mille of max HP. For example 750 current out of 1000
                // max stores 750, and 1 out of 3 stores 333 because the cast truncates. A team
                // with no heroes has a max HP of 1 (GetAllHeroMaxHp), so it stores 0.
                mTeams[i].blood =(int)((float)current / max * 1000);
            }
        }
    }

    /// <summary>
    /// 整理我的队伍的Id 为发送中心服数据使用
    /// </summary>
    /// <returns></returns>
    public List<string>[] GetMyHeroSids()
    {
        // Produces one sid list per team in current mTeams order. With no teams it returns two
        // empty lists, so it never returns null.
        List<string>[] value = null;
        if (mTeams.Count > 0)
        {
            value = new List<string>[mTeams.Count];
            for (int i = 0; i < mTeams.Count; i++)
            {
                value[i] = new List<string>();
                for (int j = 0; j < mTeams[i].heroDatas.Count; j++)
                {
                    value[i].Add(mTeams[i].heroDatas[j].HeroSid);
                }
            }
        }
        else//优化待命 加入空队伍  待命队伍为1
        {
            value = new List<string>[2];
            value[0] = new List<string>();
            value[1] = new List<string>();
        }
        return value;
    }

    /// <summary>
    /// Separates teams with ";" and heroes with ",". Teams [a,b], [] and [c] give "a,b;;c". With no
    /// teams, GetMyHeroSids yields two empty lists, and the result is ";".
    /// </summary>
    public string GetMyTeamHeroStr()
    {
        StringBuilder sb = new StringBuilder();
        List<string>[] value = GetMyHeroSids();
        for (int i = 0; i < value.Length; i++)
        {
            for (int j = 0; j < value[i].Count; j++)
            {
                sb.Append(value[i][j]);
                sb.Append(",");
            }
            if (value[i].Count > 0)
                sb.Remove(sb.Length - 1, 1);
            sb.Append(";");
        }
        // GetMyHeroSids always returns at least one list, so at least one ";" exists to remove.
        sb.Remove(sb.Length - 1, 1);
        return sb.ToString();
    }

    /// <summary>
    /// Counts own teams whose cityId equals the city's id.
    /// </summary>
    public int GetMyGuardCountBy(ServerWarCityData data)
    {
        int count = 0;
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (mTeams[i].cityId.Equals(data.id))
                count++;
        }
        return count;
    }

    /// <summary>
    /// 我的队伍是否全部死亡
    /// </summary>
    /// <returns></returns>
    public bool MyTeamAllHeroDead()
    {
        // With no teams, the loop never runs and the method returns true.
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (!mTeams[i].AllHeroIsDead())
                return false;
        }
        return true;
    }
    #endregion
    /// <summary>
    /// Sums hasFightCount over all own teams.
    /// </summary>
    public int GetAttackCount()
    {
        int num = mTeams.Count;
        int count = 0;
        for (int i = 0; i < num; i++)
        {
            count += mTeams[i].hasFightCount;
        }
        return count;
    }

    /// <summary>
    /// 判断自己的队伍是否可以驻守
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public string CheckMyCanGuard(ServerWarCityData data)
    {
        // Returns "" when guarding is allowed, otherwise a localized reason. A city whose config
        // type equals the own faction number skips every check. Other cities are checked for
        // ownership, reachability and capacity, in that order. maxTeam 0 means no cap, and maxTeam
        // 2 with two own teams already there reports the city as full.
        if ((int)hordeType != data.City.type)
        {
            //目标不是自己城市
            if (!CheckIsMyCity(data))
            {
                return Lang.get("serverWar_tips_44");//"该城不属于你方阵营"
            }

            //自己队伍不能到达该城市
            if (!CheckMyCanGuardTo(data))
            {
                return Lang.get("serverWar_tips_45");//"没有部队能到达该城市"
            }

            //自己已经有队伍在驻守这个城市
            int count = GetMyGuardCountBy(data);
            if (count > 0)
            {
                if (data.City.maxTeam != 0 && data.City.maxTeam <= count)
                {
                    return Lang.get("GuildFight_hadGuardTip1");//"该城市守卫已满"
                }
            }
        }
        return "";
    }

    /// <summary>
    /// 忽略城市类型直接计算是否能驻守到目标城市
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CheckMyCanGuardTo(ServerWarCityData target)
    {
        // True as soon as any single team can reach the target.
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (CheckMyTeamGuardBy(mTeams[i], target))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据队伍判断 队伍是否能驻守到目标城市
    /// </summary>
    /// <param name="team"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CheckMyTeamGuardBy(ServerWarTeamData team, ServerWarCityData target)
    {
        // Breadth-first search from the team's city, following only own-faction neighbors. 'lie'
        // collects expanded cities so none is expanded twice. For a team in A with own cities
        // chained A–B–C and target C, the first frontier is {B}. Expanding B gives a frontier
        // containing C, so the search returns true. Because only own cities enter the frontier,
        // the target is reached only if it is own.
        if (team.cityId == target.id)
            return true;

        List<string> lie = new List<string>();
        List<string> list = new List<string>();
        GetNeighbourOurCity(team.cityId, lie, ref list);
        while (list.Count > 0)
        {
            if (list.Contains(target.id))
            {
                return true;
            }

            // Snapshots the frontier because the list is cleared and refilled while the snapshot
            // is expanded.
            string[] strArr = new string[list.Count];
            list.CopyTo(strArr);
            list.Clear();

            for (int i = 0; i < strArr.Length; i++)
            {
                GetNeighbourOurCity(strArr[i], lie, ref list);
                // Marks each city as expanded after its neighbors are collected.
                lie.Add(strArr[i]);
            }
        }
        return false;
    }

    /// <summary>
    /// 补充相邻可进入列表
    /// </summary>
    /// <param name="citySid"></param>
    /// <param name="old"></param>
    /// <param name="list"></param>
    private void GetNeighbourOurCity(string citySid, List<string> old, ref List<string> list)
    {
        // Adds each neighbor of citySid that belongs to the own faction and is in neither list nor
        // old. An unknown citySid adds nothing.
        string str;
        ServerWarCityData target = GetCity(citySid);
        if (target != null)
        {
            for (int i = 0; i < target.City.neighbor.Length; i++)
            {
                str = target.City.neighbor[i];
                if (CheckIsMyCity(str))
                {
                    if (!list.Contains(str) && !old.Contains(str))
                        list.Add(str);
                }
            }
        }
    }

    /// <summary>
    /// 自己城市都不能进入 计算自己队伍能否进攻
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CheckMyCanAttackTo(ServerWarCityData target)
    {
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (CheckMyTeamAttackBy(mTeams[i], target))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 根据队伍判断 队伍是否能进攻到目标城市
    /// </summary>
    /// <param name="team"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public bool CheckMyTeamAttackBy(ServerWarTeamData team, ServerWarCityData target)
    {
        // Looks one step only. The team must stand in an own city that the target lists as a
        // neighbor, and the target itself need not be own.
        List<string> list = new List<string>();
        GetNeighbourOurCity(target.id, new List<string>(), ref list);
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Equals(team.cityId))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 判断boss是否可以攻击
    /// </summary>
    /// <param name="neiborCityId"></param>
    /// <returns></returns>
    public bool CheckIsCanAttackBoss(string neiborCityId)
    {
        // True when any own team is stationed in the given city.
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (neiborCityId.Equals(mTeams[i].cityId))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 判断boss是否可以攻击 有合法的tid
    /// </summary>
    /// <param name="neiborCityId"></param>
    /// <returns></returns>
    public bool CheckIsCanAttackBoss(string neiborCityId, string teamid)
    {
        // Also requires the stationed team's id to equal teamid. String == compares values.
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (neiborCityId.Equals(mTeams[i].cityId) && teamid == mTeams[i].teamId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 获得我所参与的城列表 方便定位使用
    /// </summary>
    /// <returns></returns>
    public List<string> GetMyTeamCitys()
    {
        // Distinct city ids of own teams, in team order.
        List<string> list = new List<string>();
        for (int i = 0; i < mTeams.Count; i++)
        {
            if (!list.Contains(mTeams[i].cityId))
                list.Add(mTeams[i].cityId);
        }
        return list;
    }

    #region 城市

    /// <summary>
    /// 添加城数据
    /// </summary>
    /// <param name="city"></param>
    public void AddToCity(ServerWarCityData city)
    {
        // Dictionary.Add throws on a duplicate id, so ClearCitys must run before the cities are
        // loaded again.
        mCtiyDic.Add(city.id, city);
    }

    /// <summary>
    /// 获得城市数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ServerWarCityData GetCity(string id)
    {
        // Returns null for a null or empty id, and for an unknown id.
        if (HasCityBy(id))
            return mCtiyDic[id];
        return null;
    }

    /// <summary>
    /// 城市阵营改变
    /// </summary>
    /// <param name="id"></param>
    /// <param name="type"></param>
    public void ChangeCityPlayerType(string id, string type)
    {
        // An ownership change also drops the city's users and resets teamCount to 0. Unknown ids
        // are ignored.
        ServerWarCityData data = GetCity(id);
        if (data != null)
        {
            data.type = type;
            data.users.Clear();
            data.teamCount = 0;
        }
    }

    /// <summary>
    /// Must precede reloading cities through AddToCity.
    /// </summary>
    public void ClearCitys()
    {
        mCtiyDic.Clear();
    }

    /// <summary>
    /// 是否存在结构城市
    /// </summary>
    /// <param name="citySid"></param>
    /// <returns></returns>
    public bool HasCityBy(string citySid)
    {
        if (!string.IsNullOrEmpty(citySid))
        {
            return mCtiyDic.ContainsKey(citySid);
        }
        return false;
    }

    public List<ServerWarCityData> GetCitys()
    {
        // Returns a new list on each call, in the dictionary's enumeration order.
        return new List<ServerWarCityData>(mCtiyDic.Values);
    }

    /// <summary>
    /// 判断某一个城市是否属于自己族群
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckIsMyCity(ServerWarCityData data)
    {
        // Compares the city's type string with the faction number as a string, so hell matches
        // "2".
        string type = ((int)hordeType).ToString();
        if (data.type.Equals(type))
            return true;
        return false;
    }

    public bool CheckIsMyCity(string citySid)
    {
        ServerWarCityData data = GetCity(citySid);
        if (data != null)
        {
            return CheckIsMyCity(data);
        }
        return false;
    }

     /// <summary>
     /// Config types 1 to 4 are the CliqueType values; any other type, such as 0, is not a main
     /// city.
     /// </summary>
     public bool IsMainCity(ServerWarCityData data)
    {
        if (data.City.type > 0 && data.City.type < 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns an empty string when the id is empty or missing from the city config.
    /// </summary>
    public string GetCityName(string cityId)
    {
        if (!string.IsNullOrEmpty(cityId) && GameConfig.contains<ServerWarCityConfig>(cityId))
        {
            return GameConfig.get<ServerWarCityConfig>(cityId).name;
        }
        return string.Empty;
    }
    /// <summary>
    /// 获得本城族群主城id
    /// </summary>
    /// <returns></returns>
    public string GetMyMainCitySid()
    {
        // Returns the id of the first city, in dictionary order, whose config type equals the own
        // faction number, or an empty string when none matches.
        string sId = string.Empty;
        List<ServerWarCityData> list = GetCitys();
        int index = hordeTypeInt;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].City.type == index)
            {
                sId = list[i].id;
                break;
            }
        }
        return sId;
    }

    /// <summary>
    /// 所有城市检查 如果玩家数据在其他位置停留 则移除
    /// </summary>
    /// <param name="city"></param>
    /// <param name="user"></param>
    public void AllCityCheckOldUser(string city, ServerWarUser user)
    {

        // Skips the city given by `city` and stops after the first successful removal, so each
        // call clears at most one stale placement of the user's team.
        foreach (var c in mCtiyDic)
        {
            if (!c.Key.Equals(city) && c.Value.TryRemoveTeamBy(user.uid, user.teamId))
            {
                break;
            }
        }
    }

    #endregion

    #region boss相关方法
    public void AddToBoss(ServerWarBossData boss)
    {
        mBossList.Add(boss);
    }

    public void ClearBoss()
    {
        mBossList.Clear();
    }

    public ServerWarBossData GetBossBy(string id)
    {
        ServerWarBossData boss = mBossList.Find(k => k.id.Equals(id));
        return boss;
    }

    /// <summary>
    /// The first argument is matched against the boss's cityId, not its id. Killing sets
    /// hpPermillage to 0 and dispatches the change and killed events. The buff event fires only
    /// when type equals the own faction number string. If no boss sits in that city, nothing
    /// happens.
    /// </summary>
    public void KillBoss(string id, string type, string killerName)
    {
        ServerWarBossData boss = mBossList.Find(k => k.cityId.Equals(id));
        if (boss != null)
        {
            boss.hpPermillage = 0;
            GlobalEvent.dispatch(eEventName.ServerWarBossChange, boss.id);
            GlobalEvent.dispatch(eEventName.ServerWarBossKilled, boss, type, killerName);
            if (type.Equals(hordeTypeInt.ToString()))
            {
                GlobalEvent.dispatch(eEventName.ServerWarBuffEffect, boss, killerName);
            }
        }
    }

    public List<ServerWarBossData> GetBossList()
    {
        return mBossList;
    }
    #endregion

    #region 伤害奖励
    /// <summary>
    /// 初始化伤害奖励信息 显示在领取伤害界面
    /// </summary>
    private void InitHurtAwards()
    {
        // Clears the list and then rebuilds it in the config dictionary's enumeration order.
        hurtAwards.Clear();
        Dictionary<string, ConfigData> configs = Config.getConfig<ServerWarHurtAwardConfig>();
        foreach (var item in configs)
        {
            hurtAwards.Add(new SwHurtAwardData(item.Value as ServerWarHurtAwardConfig));
        }
    }

    /// <summary>
    /// Marks the first award with that id as taken; unknown ids are ignored.
    /// </summary>
    public void ChangeHurtAwardGet(string id)
    {
        if (hurtAwards.Count > 0)
        {
            SwHurtAwardData data = hurtAwards.Find(k => k.id.Equals(id));
            if (data != null)
                data.isGet = true;
        }
    }
    #endregion

    #region 结盟奖励 rankAward
    /// <summary>
    /// 获得南波湾排名奖励列表
    /// </summary>
    /// <returns></returns>
    public List<ServerWarRankData> GetRankAwards()
    {
        // Builds the list from config only while it is empty, then returns the same live list on
        // later calls.
        if (mRankAwards.Count == 0)
        {
            ServerWarRankAwardConfig data;
            Dictionary<string, ConfigData> dic = Config.getConfig<ServerWarRankAwardConfig>();
            foreach (var item in dic)
            {
                data = item.Value as ServerWarRankAwardConfig;
                ServerWarRankData time = new ServerWarRankData();
                time.rank = data.rank;
                time.rankStr = data.rankStr;
                time.getList = ItemUtils.ConvertToList(data.awards);
                mRankAwards.Add(time);
            }
        }
        return mRankAwards;
    }
    #endregion
    #region 战役Bufff
    public void ClearBuffs()
    {
        mBuffs.Clear();
    }

    /// <summary>
    /// Deactivates every buff but keeps its overTime and killerName. If no buffs exist yet, it
    /// loads the configured ones, all inactive.
    /// </summary>
    public void RestBuff()
    {
        if (mBuffs.Count > 0)
        {
            for (int i = 0; i < mBuffs.Count; i++)
            {
                mBuffs[i].isActive = false;
            }
        }
        else
        {
            InitBuffMessage();
        }
    }

    /// <summary>
    /// Appends without clearing, so it is only called while mBuffs is empty; otherwise entries
    /// would be duplicated.
    /// </summary>
    private void InitBuffMessage()
    {
        ServerWarBuffConfig config;
        Dictionary<string, ConfigData> dic = Config.getConfig<ServerWarBuffConfig>();
        foreach (var item in dic)
        {
            config = item.Value as ServerWarBuffConfig;
            ServerWarBuffData data = new ServerWarBuffData();
            data.sid = config.id;
            data.baseData = config;
            data.isActive = false;
            mBuffs.Add(data);
        }
    }

    /// <summary>
    /// Activates the buff with this sid, or adds a new entry if none exists. time is a Unix
    /// timestamp converted by Utils.UnixTimeToDateTime. An entry added while the list is empty
    /// makes it non-empty, so GetBuffs will no longer load the configured buffs after that.
    /// </summary>
    public void ChangeBuff(string buff, long time, string killerName)
    {
        if (mBuffs.Count > 0)
        {
            ServerWarBuffData data = mBuffs.Find(k => k.sid.Equals(buff));
            if (data != null)
            {
                data.overTime = Utils.UnixTimeToDateTime(time);
                data.isActive = true;
                data.killerName = killerName;
            }
            else
            {
                data = new ServerWarBuffData(buff);
                data.overTime = Utils.UnixTimeToDateTime(time);
                data.isActive = true;
                data.killerName = killerName;
                mBuffs.Add(data);
            }
        }
        else
        {
            ServerWarBuffData data = new ServerWarBuffData(buff);
            data.overTime = Utils.UnixTimeToDateTime(time);
            data.isActive = true;
            data.killerName = killerName;
            mBuffs.Add(data);
        }
    }

    /// <summary>
    /// Loads the configured buffs when the list is empty, then returns the live list.
    /// </summary>
    public List<ServerWarBuffData> GetBuffs()
    {
        if (mBuffs.Count <= 0)
            InitBuffMessage();
        return mBuffs;
    }

    /// <summary>
    /// Returns null when no buff has that sid.
    /// </summary>
    public ServerWarBuffData GetBuffBy(string id)
    {
        ServerWarBuffData data = mBuffs.Find(k => k.sid.Equals(id));
        return data;
    }
    #endregion

    #region 聊天
    /// <summary>
    /// 初始化聊天数量
    /// </summary>
    private void InitMaxChatCount()
    {
        // Registers only Report, School and Battleground. Any lookup that indexes mNewChat,
        // mMaxChat or mChatDatas directly with Private throws KeyNotFoundException.
        mMaxChat.Clear();
        mMaxChat.Add(ChatType.Report, 20);
        mMaxChat.Add(ChatType.School, 50);
        mMaxChat.Add(ChatType.Battleground, 50);

        mNewChat.Clear();
        mNewChat.Add(ChatType.Report, false);
        mNewChat.Add(ChatType.School, false);
        mNewChat.Add(ChatType.Battleground, false);

        mChatDatas.Clear();
        mChatDatas.Add(ChatType.Report, new List<ServerWarChatData>());
        mChatDatas.Add(ChatType.School, new List<ServerWarChatData>());
        mChatDatas.Add(ChatType.Battleground, new List<ServerWarChatData>());
    }

    /// <summary>
    /// 获得战场聊天倒数
    /// </summary>
    /// <returns></returns>
    public float GetBattlegroundCd()
    {
        // Remaining seconds of the 10 s cooldown: reset at 100.0 and read at 104.5 gives 5.5. The
        // value goes negative once the cooldown has passed.
        float time = MAX_BATTLEGROUND_CD - (Time.realtimeSinceStartup - mBattlegroundCd);
        return time;
    }

    /// <summary>
    /// 战场聊天重置CD时间
    /// </summary>
    public void RestBattlegroundCd()
    {
        // Stamps the current realtime, which GetBattlegroundCd subtracts from.
        mBattlegroundCd = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 获得国家聊天倒数
    /// </summary>
    /// <returns></returns>
    public float GetSchoolCd()
    {
        // Same calculation as GetBattlegroundCd, using the School stamp and MAX_SCHOOL_CD.
        float time = MAX_SCHOOL_CD - (Time.realtimeSinceStartup - mSchoolCd);
        return time;
    }

    /// <summary>
    /// 国家聊天重置CD时间
    /// </summary>
    public void RestSchoolCd()
    {
        // Stamps the current realtime for the School cooldown.
        mSchoolCd = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 获得最新一条消息
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ServerWarChatData GetNewChatBy(ServerWarModel.ChatType type)
    {
        // Returns the element at the end of the list. Report messages added with refreshRed go to
        // the front, so for that channel the end holds the oldest such message, not the latest one
        // added.
        if (mChatDatas.ContainsKey(type))
        {
            int a = mChatDatas[type].Count;
            if (a > 0)
                return mChatDatas[type][a - 1];
        }
        return null;
    }

    /// <summary>
    /// 获得特定索引聊天数据
    /// </summary>
    /// <param name="type"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public ServerWarChatData GetStrMessageBy(ServerWarModel.ChatType type, int index)
    {
        // Indexes from 0; any index at or past the count returns null, and the index must not be
        // negative.
        if (mChatDatas.ContainsKey(type))
        {
            int a = mChatDatas[type].Count;
            if (a > 0 && index < a)
                return mChatDatas[type][index];
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for channels that have no registered list.
    /// </summary>
    public int GetCount(ServerWarModel.ChatType type)
    {
        int count = 0;
        if (mChatDatas.ContainsKey(type))
        {
            count = mChatDatas[type].Count;
        }
        return count;
    }

    /// <summary>
    /// Only Report messages added with refreshRed go to the front; every other message is appended.
    /// </summary>
    public void AddChat(ServerWarChatData data, bool refreshRed = false, bool sendEvent = false)
    {
        ChatType type = data.chatType;
        int count = GetCount(type);
        bool toFront = data.chatType.Equals(ChatType.Report) & refreshRed;
        // At the cap the oldest element is dropped before the new one goes in: the last one when
        // the new message goes to the front, the first one otherwise. Report keeps 20
        // entries; Battleground and School keep 50. mMaxChat[type] throws for a ChatType that
        // InitMaxChatCount did not register.
        if (count >= mMaxChat[type])
        {
            if (toFront)
                mChatDatas[type].RemoveAt(count - 1);
            else
                mChatDatas[type].RemoveAt(0);
        }
        if (toFront)
            mChatDatas[type].Insert(0, data);
        else
            mChatDatas[type].Add(data);
        // A message raises the unread flag only if another user sent it, refreshRed is set and it
        // is newer than the stored read-time. The stored read-time then advances to this message's
        // send time.
        if (!UserInfoModel.inst.Uid.Equals(data.Uid) & refreshRed && IsNewMsg(data))
        {
            SaveLastMsgTime(data);
            mNewChat[type] = true;
            GlobalEvent.dispatch(eEventName.ServerWarNewChatRedPoint);
        }

        // The new-message event fires only on request, independently of the red-point logic.
        if (sendEvent)
            GlobalEvent.dispatch(eEventName.ServerWarNewChatMessage, data);
    }

    /// <summary>
    /// The PlayerPrefs key is the channel name, such as "School", shared by all users on the
    /// device. The stored time is written only when newer, so it never decreases.
    /// </summary>
    public void SaveLastMsgTime(ServerWarChatData data)
    {
        if (IsNewMsg(data))
        {
            PlayerPrefs.SetString(data.chatType.ToString(), data.sendTime.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns 0 when nothing is stored, so any positive sendTime counts as new.
    /// </summary>
    public long GetLastMsgTime(ServerWarModel.ChatType type)
    {
        string str = type.ToString();
        if (PlayerPrefs.HasKey(str))
            return PlayerPrefs.GetString(type.ToString()).ToLong();
        return 0L;
    }

    /// <summary>
    /// A message sent at exactly the stored time is not new.
    /// </summary>
    public bool IsNewMsg(ServerWarChatData data)
    {
        long time = GetLastMsgTime(data.chatType);
        if (data.sendTime > time)
            return true;
        return false;
    }

    /// <summary>
    /// Unknown channels and empty lists are left untouched.
    /// </summary>
    public void ClearChat(ServerWarModel.ChatType type)
    {
        if (mChatDatas.ContainsKey(type) && mChatDatas[type].Count > 0)
            mChatDatas[type].Clear();
    }

    /// <summary>
    /// Sorts newest first by sendTime. Index 0 sorts Report and index 1 sorts Battleground. Any
    /// other index, including 2, sorts both Battleground and School.
    /// </summary>
    public void SortChat(int index)
    {
        if (mChatDatas.Count > 0)
        {
            if (index >= 0 && index < 2)
            {
                ServerWarModel.ChatType type = (ServerWarModel.ChatType)index;
                mChatDatas[type].Sort((x, y) =>
                {
                    return y.sendTime.CompareTo(x.sendTime);
                });
            }
            else
            {
                for (ChatType i = ChatType.Battleground; i <= ChatType.School; i++)
                {
                    mChatDatas[i].Sort((x, y) =>
                    {
                        return y.sendTime.CompareTo(x.sendTime);
                    });
                }
            }
        }
    }

    /// <summary>
    /// 是否有新消息
    /// </summary>
    /// <returns></returns>
    public bool HaveNewChatMessage()
    {
        // Walks values 0 to 2, the three registered channels.
        for (ChatType i = ChatType.Report; i <= ChatType.School; i++)
        {
            if (mNewChat[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// 查看新消息
    /// </summary>
    /// <param name="type"></param>
    public void LookNewChatMessage(ChatType type)
    {
        // Clears the channel's flag. Report additionally dispatches ServerWarClearPMD, and every
        // call re-dispatches the red-point event.
        mNewChat[type] = false;

        if (type == ChatType.Report)
            GlobalEvent.dispatch(eEventName.ServerWarClearPMD);

        GlobalEvent.dispatch(eEventName.ServerWarNewChatRedPoint);
    }

    /// <summary>
    /// 是否有新消息类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool NewMessageBy(ChatType type)
    {
        // Throws for a channel with no registered flag, such as Private.
        return mNewChat[type];
    }

    /// <summary>
    /// 发送语音数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="time"></param>
    /// <param name="call"></param>
    public void SendAudioMsg(string url, int time, CallBack call)
    {
        // Nothing is sent while the current channel is Report. Otherwise the channel number, the
        // fixed 1, url, own uid and time go to SendChatToCenter together with the callback.
        if (chatType != ChatType.Report)
            GameNetBase.getNet<ServerWarNet>().SendChatToCenter(call, (int)chatType, 1, url, UserInfoModel.inst.Uid, time);
    }

    /// <summary>
    /// 是否可以跳过战报
    /// </summary>
    /// <returns></returns>
    public int CanSkip()
    {
        // Reads config "9": row 0 column 1 is the vip requirement and row 1 column 1 the level
        // requirement. When both are met, it returns row 2 column 1; otherwise it returns 0.
        OpenConditionsConfig config = GameConfig.get<OpenConditionsConfig>("9");
        if (UserInfoModel.inst.Lv >= config.conditions[1][1].ToInt()
             && UserInfoModel.inst.vip >= config.conditions[0][1].ToInt())
            return config.conditions[2][1].ToInt();

        return 0;
    }
    #endregion

    #region 战报相关

    /// <summary>
    /// 战报小红点提示
    /// </summary>
    /// <returns></returns>
    public bool CheckBattleLogRedPoint()
    {
        // True while NewLogMessage is set, or when any loaded log id is missing from the viewed
        // ids.
        if (NewLogMessage)
        {
            return true;
        }
        else
        {
            //至少有一条战报可以查看
            if (mBattleLogList.Count > 0)
            {
                for (int i = 0; i < mBattleLogList.Count; i++)
                {
                    if (CheckNewFile(mBattleLogList[i].logSid))
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the loaded logs. CheckOldFile, run during SaveFile, then drops every viewed id.
    /// </summary>
    public void ClearBattleLog()
    {
        mBattleLogList.Clear();
    }

    public void AddToBattleLog(ServerWarLogData data)
    {
        mBattleLogList.Add(data);
    }

    public List<ServerWarLogData> GetBattleLogs()
    {
        return mBattleLogList;
    }

    /// <summary>
    /// A per-user PlayerPrefs key for the viewed battle-log ids.
    /// </summary>
    private string PathName
    {
        get
        {
            return string.Format("serverWarZs_{0}", UserInfoModel.inst.Uid);
        }
    }

    /// <summary>
    /// Replaces the viewed ids with the comma-separated list stored in PlayerPrefs and drops empty
    /// entries.
    /// </summary>
    public void ReadFile()
    {
        mFilePath.Clear();
        if (PlayerPrefs.HasKey(PathName))
        {
            string str = PlayerPrefs.GetString(PathName);
            if (!string.IsNullOrEmpty(str))
            {
                string[] path = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (path.Length > 0)
                {
                    mFilePath.AddRange(path);
                }
            }
        }
    }

    /// <summary>
    /// Prunes viewed ids whose logs are no longer loaded, then stores the rest joined by commas. If
    /// the list is empty before pruning, nothing is written and the stored value stays as it was.
    /// </summary>
    public void SaveFile()
    {
        if (mFilePath.Count > 0)
        {
            CheckOldFile();
            string str = string.Empty;
            int coun = mFilePath.Count;
            for (int i = 0; i < coun; i++)
            {
                if (i < coun - 1)
                    str += mFilePath[i] + ",";
                else
                    str += mFilePath[i];
            }
            PlayerPrefs.SetString(PathName, str);
        }
    }

    /// <summary>
    /// True while the log has not been viewed.
    /// </summary>
    public bool CheckNewFile(string id)
    {
        if (mFilePath.Contains(id))
            return false;
        return true;
    }

    public bool IsLookLog(string id)
    {
        return mFilePath.Contains(id);
    }

    /// <summary>
    /// Adds an id at most once; the change persists only when SaveFile runs.
    /// </summary>
    public void LookFile(string id)
    {
        if (!mFilePath.Contains(id))
            mFilePath.Add(id);
    }

    /// <summary>
    /// 检查旧的战报 没有的话就移除
    /// </summary>
    public void CheckOldFile()
    {
        // i advances only when an entry is kept, because RemoveAt shifts the following items left.
        // With mBattleLogList empty, every id is removed.
        int i = 0;
        ServerWarLogData data;
        while (i < mFilePath.Count)
        {
            data = mBattleLogList.Find(k => k.logSid.Equals(mFilePath[i]));
            if (data == null)
                mFilePath.RemoveAt(i);
            else
                i++;
        }
    }

    #endregion

    #region 英雄选择缓存


    /// <summary>
    /// A per-user PlayerPrefs key for the cached hero selections.
    /// </summary>
    private string CacheMyHeroPath
    {
        get
        {
            return string.Format("ServerWar_Hero_{0}", UserInfoModel.inst.Uid);
        }
    }

    /// <summary>
    /// The stored format separates teams with "+" and heroes with ",". Keys are positions after
    /// empty segments are removed, so "a,b++c" yields "0"→[a,b] and "1"→[c], and the empty team
    /// drops out.
    /// </summary>
    public void ReadCacheHeros()
    {
        ClearDic();
        if (PlayerPrefs.HasKey(CacheMyHeroPath))
        {
            string str = PlayerPrefs.GetString(CacheMyHeroPath);
            if (!string.IsNullOrEmpty(str))
            {
                string[] paths = str.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                if (paths.Length > 0)
                {
                    for (int i = 0; i < paths.Length; i++)
                    {
                        string[] path = paths[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (path.Length > 0)
                            mCacheHeroDic.Add(i.ToString(), new List<string>(path));
                    }
                }
            }
        }
    }

    public List<string>[] GetCacheHeros()
    {
        // The slot count comes from config "0" dataInt. PlayerPrefs is read only when the
        // dictionary is empty, and slots with no cached entry become empty lists.
        int count = GameConfig.get<ServerWarConfig>("0").dataInt;
        List<string>[] lists = new List<string>[count];
        if (mCacheHeroDic.Count <= 0)
            ReadCacheHeros();
        for (int i = 0; i < count; i++)
        {
            lists[i] = GetCacheHero(i.ToString());
        }
        return lists;
    }

    public void ClearDic()
    {
        mCacheHeroDic.Clear();
    }

    /// <summary>
    /// Returns the stored list itself, or a new empty list when the index is absent.
    /// </summary>
    public List<string> GetCacheHero(string index)
    {
        if (mCacheHeroDic.ContainsKey(index))
            return mCacheHeroDic[index];
        return new List<string>();
    }

    /// <summary>
    /// Stores the caller's list by reference, so later changes to it show up in the cache.
    /// </summary>
    public void CacheHeroToDic(string index, List<string> list)
    {
        if (mCacheHeroDic.ContainsKey(index))
            mCacheHeroDic[index] = list;
        else
            mCacheHeroDic.Add(index, list);
    }

    /// <summary>
    /// Writes teams in dictionary enumeration order rather than key order, so {"0":[a,b], "1":[c]}
    /// saves as "a,b+c". Nothing is written while the dictionary is empty.
    /// </summary>
    public void SaveHeroCache()
    {
        if (mCacheHeroDic.Count > 0)
        {
            StringBuilder str = new StringBuilder();
            foreach (var item in mCacheHeroDic)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    str.Append(item.Value[i]);
                    str.Append(",");
                }
                // Drops the last "," of each team that is not empty and, after the loop, the last
                // "+".
                if (item.Value.Count > 0)
                    str.Remove(str.Length - 1, 1);
                str.Append("+");
            }
            str.Remove(str.Length - 1, 1);
            PlayerPrefs.SetString(CacheMyHeroPath, str.ToString());
        }
    }
    #endregion
}
