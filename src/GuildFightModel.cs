/*
 * Holds the client-side state of the guild battle: team lineups as lists of role ids, chat history
 * per channel with caps and unread flags, city data built from the stronghold config, rankings,
 * and the apply data used for countdowns and red points. The constructor reads the apply config
 * for the team limit and lineup size, then builds the team lists, chat lists and city dictionary,
 * so these exist before any other member runs. CheckOpen and GetNextOpenTime compute the opening
 * time from the online time's week. CheckOpen also sets mOpenHistory, which openHistory,
 * OpenGuildFight and IsVisible read. Several lookups match ArmyRankList entries against the
 * player's sociaty id.
 */
using System.Collections.Generic;
using System;

public class GuildFightModel : BaseModel,IIconTips {
    // 当前编队
    public List<string>[] BattleRoles;

    /// <summary>
    /// Unread flag per chat channel, indexed by the GFChatType value cast to int. InitChatMessage
    /// gives it the same length as mChatMessageArr.
    /// </summary>
    private List<bool> mHaveNewChat;
    /// <summary>
    /// Per-channel message caps (20, 50, 50), indexed by chat type in AddChat, so it covers channel
    /// indices 0 to 2.
    /// </summary>
    private readonly List<byte> mMaxChatNum;

    // 0 世界 1 联盟 2 战场
    private List<GfChatData>[] mChatMessageArr;

    /// <summary>
    /// Cooldown lengths in seconds, which the two CdTime getters count down from.
    /// </summary>
    public const byte MaxGuildCdTime = 10;
    public const byte MaxBattlegroundCdTime = 10;
    /// <summary>
    /// Holds the realtimeSinceStartup stamp taken when the matching CdTime setter last ran. It
    /// starts at 0 before any set.
    /// </summary>
    private float mBattlegroundCd;
    private float mGuildCdTime;
    /// <summary>
    /// Reassigned from the config job field every time CheckOpen or GetNextOpenTime runs.
    /// </summary>
    public SociatyPositionLevel needJob;    // 参加职位

    /// <summary>
    /// Only CheckOpen sets this, and only to true, once the current time reaches the computed open
    /// time. Nothing in this class sets it back to false after construction.
    /// </summary>
    private bool mOpenHistory;

    public GuildFightModel() {
        mOpenHistory = false;

        resultData = new List<GfResultData>();
        detailsList = new List<GfResultData>();

        //--配表读取
        var chatNums = new List<byte>();
        chatNums.Add(20);
        chatNums.Add(50);
        chatNums.Add(50);
        mMaxChatNum = chatNums;

        // MaxTeamCount is readonly, so it can only be assigned here. ManuallyAddTeam pads results
        // up to this count.
        MaxTeamCount = Config.get<GFApplyConfig>("0").maxTeam; 

        // InitBattleList also replaces GuardHeros with an array of lineup length, so the two
        // arrays stay the same size.
        InitBattleList();
        InitChatMessage();
        // Field initializers run before this body, so AllCityDataDic already exists when
        // CreateAllCity clears and fills it.
        CreateAllCity();
    }

    public static GuildFightModel inst {
        get { return Facade.getModuleModel<GuildFightController, GuildFightModel>(); }
    }
    #region LineUpRoles
    /// <summary>
    /// Serializes all teams as sids joined by ',' with teams joined by ';'. For example, teams
    /// [x,y] and [z], where y has the higher Fighting, give "y,x;z". It returns an empty string
    /// unless every team has at least one role. It also rewrites BattleRoles, so sids missing from
    /// the bag are dropped from the stored lineup.
    /// </summary>
    public string GetRolesStr() {
        if (!CheckTeamHaveRole(-1)) {
            return string.Empty;
        }
        var str = new System.Text.StringBuilder();
        // Writes back into BattleRoles, so the stored lineup takes the sorted, filtered order as
        // well as the returned string.
        for (int i = 0; i < BattleRoles.Length; i++)
            BattleRoles[i] = GetBattleRoleStr(BattleRoles[i]);

        for (int i = 0; i < BattleRoles.Length; i++) {
            if (i != 0)
                str.Append(";");
            for (int j = 0; j < BattleRoles[i].Count; j++) {
                str.Append(BattleRoles[i][j]);
                if (j != BattleRoles[i].Count - 1)
                    str.Append(",");
            }
        }
        return str.ToString();
    }

    /// <summary>
    /// Resolves each sid through the bag and skips sids with no RoleData. It then sorts by Fighting
    /// from high to low and returns the base sids, so the result can be shorter than the input.
    /// </summary>
    private List<string> GetBattleRoleStr(List<string> list) {

        List<RoleData> roleDatalist = new List<RoleData>();
        for (int i = 0; i < list.Count; i++) {
            RoleData rData = BagModel.inst.GetRoleDataBySid(list[i]);
            if (rData != null) roleDatalist.Add(rData);
        }
        roleDatalist.Sort(BattleRoleFightComp);

        List<string> strList = new List<string>();
        for (int i = 0; i < roleDatalist.Count; i++) {           
            strList.Add(roleDatalist[i].baseData.Sid);
        }

        return strList;
    }


    /// <summary>
    /// Sorts by Fighting from high to low. Equal power returns 0, and List.Sort is not stable, so
    /// tied roles have no fixed order.
    /// </summary>
    private int BattleRoleFightComp(RoleData a, RoleData b) {
        if (a.Fighting > b.Fighting)
            return -1;
        else if (a.Fighting < b.Fighting)
            return 1;
        else
            return 0;
    }

	//检查编队是否都保存，给配置使用
	public bool CheckSaveGuardTeam()
	{
		// A null array counts as not saved. An empty array passes, because the loop never finds an
		// empty team.
		if (BattleRoles == null)
			return false;
		bool ret = true;
		for (int i=0; i<BattleRoles.Length; ++i) 
		{
			if(BattleRoles[i] == null || BattleRoles[i].Count == 0)
			{
				ret = false;
				break;;
			}
		}
		return ret;
	}

    /// <summary>
    /// A length difference or any changed pair of teams counts as a change. A null array on either
    /// side counts as no change.
    /// </summary>
    public bool CheckTeamIsExchange(List<string>[] oldArr, List<string>[] newArr) {
        if (oldArr != null && newArr != null) {
            if (oldArr.Length != newArr.Length) return true;
            bool isChange = false;
            for (int i = 0; i < oldArr.Length; i++) {
                // Both paired lists must be non-null, because CheckTeamChange reads Count on each.
                isChange = CheckTeamChange(oldArr[i], newArr[i]);
                if (isChange) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares by count and membership only, so order is ignored: [a,b] against [b,a] gives false.
    /// Duplicates can hide a change: now [a,a] against old [a,b] has equal counts, and a is in old
    /// both times, so it returns false.
    /// </summary>
    public bool CheckTeamChange(List<string> old, List<string> now) {
        if (now.Count != old.Count) {
            return true;
        }
        else {
            for (int i = 0; i < now.Count; i++) {
                if (!old.Contains(now[i])) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// An in-range index returns the live list, so the caller's edits change BattleRoles. An
    /// out-of-range index returns a new empty list that is not stored.
    /// </summary>
    public List<string> GetTeamDataWithIndex(int index) {
        if (BattleRoles.Length > index && index >= 0)
            return BattleRoles[index];
        else
            return new List<string>();
    }

    /// <summary>
    /// An in-range index checks only that team. Any other index, such as the -1 passed by
    /// GetRolesStr, requires every team to be non-empty.
    /// </summary>
    public bool CheckTeamHaveRole(int index) {
        if (index >= 0 && index < BattleRoles.Length) {
            if (BattleRoles[index].Count <= 0) return false;
        }
        else {
            for (int i = 0; i < BattleRoles.Length; i++) {
                if (BattleRoles[i].Count <= 0) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 该方法用于编辑部队界面Tips逻辑检测
    /// </summary>
    public bool HaveEveryTeamHaveRole() {
        // Returns true as soon as any single team has a role, and false only when all teams are
        // empty.
        for (int i = 0; i < BattleRoles.Length; i++) {
            if (BattleRoles[i].Count > 0)
                return true;
        }
        return false;
    }

    public bool CheckOtherTeamHaveRole(int index) {
        // Checks every team except the one at index. The team at index may be empty, and an
        // out-of-range index gives false.
        if (index >= 0 && index < BattleRoles.Length) {
            bool minute = true;
            for (int i = 0; i < BattleRoles.Length; i++) {
                if (index != i) {
                    if (!CheckTeamHaveRole(i)) {
                        minute = false;
                        break;
                    }
                }
            }
            return minute;
        }
        else return false;
    }

    public void ClearBattleRoles() {
        if (BattleRoles != null) {
            for (int i = 0; i < BattleRoles.Length; i++) {
                // Clears in place, so any list handed out earlier by GetTeamDataWithIndex is
                // emptied too.
                BattleRoles[i].Clear();
            }
        }
    }

    public void SaveToBattleList(int index, List<string> newList) {
        if (index >= 0 && index < BattleRoles.Length) {
            // Stores the caller's list by reference, so later edits to newList change the lineup.
            // An out-of-range index is ignored.
            BattleRoles[index] = newList;
        }
    }

    private void InitBattleList() {
        int lineup = Config.get<GFApplyConfig>("0").lineup;
        // The team count comes from the apply config's lineup value; each team has one guard slot.
        BattleRoles = new List<string>[lineup];
        GuardHeros = new string[lineup];
        for (int i = 0; i < lineup; i++) {
            BattleRoles[i] = new List<string>();
        }
    }

    public bool EveryTeamRoleComplete() {
        // The choose conditions are set up for the GuildFight type first, so the completeness
        // check below uses those conditions.
        GalaxyBattleModel.inst.InitChooseConditionConfig(Def.eChooseType.GuildFight);
        return GalaxyBattleModel.inst.CheckAllTeamChooseComplete(Def.eChooseType.GuildFight);
    }
    #endregion
    #region 聊天

    public float BattlegroundCdTime {
        // Remaining cooldown: 10 minus the seconds since the setter ran, going negative once it
        // has run out. For example, set at 100 s and read at 104 s gives 6. The setter ignores its
        // value and only stamps the current time.
        get { return MaxBattlegroundCdTime - (UnityEngine.Time.realtimeSinceStartup - mBattlegroundCd); }
        set { mBattlegroundCd = UnityEngine.Time.realtimeSinceStartup; }
    }

    public float GuildCdTime {
        // Works like BattlegroundCdTime, with its own stamp and cooldown.
        get { return MaxGuildCdTime - (UnityEngine.Time.realtimeSinceStartup - mGuildCdTime); }
        set { mGuildCdTime = UnityEngine.Time.realtimeSinceStartup; }
    }

    private void InitChatMessage() {
        // Sized by the number of enum names. Indexing by (int)type elsewhere relies on the enum
        // values running from 0 to count-1.
        int typeCount = Enum.GetNames(typeof(GFChatType)).Length;
        mChatMessageArr = new List<GfChatData>[typeCount];

        mHaveNewChat = new List<bool>();
        for (int i = 0; i < typeCount; i++) {
            mHaveNewChat.Add(false);
            mChatMessageArr[i] = new List<GfChatData>();
        }
    }

    public GfChatData GetNewChatBy(GFChatType type) {
        int index = (int)type;
        // Takes the last element. Report messages added with refreshRed go to the front, and
        // SortChat reorders lists, so the last element is not always the newest.
        int newMsg = mChatMessageArr[index].Count - 1;
        if (newMsg >= 0)
            return GetStrMessageBy(type, newMsg);
        else return null;
    }

    public GfChatData GetStrMessageBy(GFChatType type, int index) {
        int key = (int)type;
        if (index >= 0 && mChatMessageArr[key].Count > index)
            return mChatMessageArr[key][index];
        return null;
    }

    public int GetCount(GFChatType type) {
        int key = (int)type;
        return mChatMessageArr[key].Count;
    }

    /// <summary>
    /// When a channel is at its cap, the last element is removed before the new one is added. For
    /// example, a channel with a cap of 50 that already holds 50 loses index 49 first. Battlefield
    /// reports with refreshRed go to the front, and everything else is appended. The event is
    /// dispatched on every call.
    /// </summary>
    public void AddChat(GfChatData data, bool refreshRed = false) {
        int key = (int)data.chatType;
        int max = mChatMessageArr[key].Count;

        // 最大条数
        if (max >= mMaxChatNum[key]) {
            mChatMessageArr[key].RemoveAt(max - 1);
        }

        if (data.chatType.Equals(GFChatType.BattlefieldReport) & refreshRed) mChatMessageArr[key].Insert(0, data);
        else mChatMessageArr[key].Add(data);

        // The unread flag is set only with refreshRed and only for messages whose Uid is not the
        // player's own.
        if (!UserInfoModel.inst.Uid.Equals(data.Uid) & refreshRed) mHaveNewChat[key] = true;

        //刷新通知
        GlobalEvent.dispatch(eEventName.GuildFightNewChat, data);
    }

    public void ClearChat(GFChatType chat) {
        int key = (int)chat;
        // Leaves that channel's unread flag as it is.
        if (mChatMessageArr[key].Count > 0) mChatMessageArr[key].Clear();
    }
    public string GetFightNickName(int t) {
        // The argument is not used, and every call returns the same localized string.
        return Lang.get("ScriptLang_583");
    }

    /// <summary>
    /// Sorts newest first by sendTime. A valid index sorts that channel only. Any other index sorts
    /// channels from 1 upward and leaves channel 0 in its current order.
    /// </summary>
    public void SortChat(int index) {
        if (index > -1 && index < mChatMessageArr.Length) {
            mChatMessageArr[index].Sort((x, y) => (y.sendTime).CompareTo(x.sendTime));
        }
        else {
            for (int i = 1; i < mChatMessageArr.Length; i++) {
                mChatMessageArr[i].Sort((x, y) => (y.sendTime).CompareTo(x.sendTime));
            }
        }
    }

    public bool HaveNewChatMessage() {
        // List.Find returns false when no element matches, so this is true only when some
        // channel's flag is set.
        if (mHaveNewChat.Find(k => k)) return true;
        return false;
    }

    public void LookNewChatMessage(GFChatType t) {
        int key = (int)t;
        if (key >= 0 && key < mHaveNewChat.Count) {
            mHaveNewChat[key] = false;
        }
    }

    public bool NewMessageBy(int index) {
        if (index >= 0 && index < mHaveNewChat.Count) {
            return mHaveNewChat[index];
        }
        return false;
    }

    /// <summary>
    /// Chooses the channel from the model's chatType field, not from a parameter. For any type
    /// other than Guild or Battleground, nothing is sent and call is never invoked.
    /// </summary>
    public void SendAudioMsg(string url, int time, CallBack call) {
        if (chatType == GFChatType.Guild)
            GameNetBase.getNet<GuildFightNet>().SendChat(call, 2, 1, url, UserInfoModel.inst.Uid, time);
        else if (chatType == GFChatType.Battleground)
            GameNetBase.getNet<GuildFightNet>().SendChat(call, 4, 1, url, UserInfoModel.inst.Uid, time);
    }

    #endregion
    public bool openHistory {
        get { return mOpenHistory; }
    }

    public bool OpenGuildFight() {
        // Needs both the apply data from the server and a previous CheckOpen that reached the open
        // time.
        return (applyData != null) && mOpenHistory;
    }
    // 返回-1 到开启还有多少秒
    public float CheckOpen() {
        // Sets needJob as a side effect, then finds the open time. From the online time's date it
        // moves to the coming Sunday, adds week-1 whole weeks, then the config day and hour. For
        // example, online on a Wednesday (3) with week 1 and day 2 gives 7-3+0+2 = 6 days later, a
        // Tuesday. It returns seconds from now, which go negative once the time has passed.
        GFApplyConfig applyConfig = Config.get<GFApplyConfig>("0");
        var week = applyConfig.week;

        needJob = (SociatyPositionLevel)applyConfig.job;
        // 转换为datetime 格式
        DateTime dt = Utils.UnixTimeToDateTime(STime.onlineTime);
        DateTime now = STime.getNowDateTime();

        // .NET numbers Sunday as 0. Mapping it to 7 makes 7-day zero, so an online time on Sunday
        // stays on that Sunday.
        int day = dt.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;
        day = 7 - day;
        day += 7 * (week - 1);
        day += applyConfig.day;
        dt = dt.AddDays(day);
        // The hour is added to whatever time of day the converted online time already carries.
        dt = dt.AddHours(applyConfig.hour);

        if (now >= dt) {
            mOpenHistory = true;
        }
        float second = (float)(dt - now).TotalSeconds;
        return second;
    }

    // 手动添加队伍
    public List<GfResultData> ManuallyAddTeam() {
        // Returns a new list that shares its entries with resultData, padded up to MaxTeamCount.
        // Each placeholder gets the hint name, icon -1, and the first lineup type from
        // saintWarrior to constellation_4 not yet present in the growing list, so placeholders
        // take distinct types. If every type is taken, lineupType keeps its default. More results
        // than MaxTeamCount gives a negative fill count and no padding.
        List<GfResultData> resultdata = new List<GfResultData>();

        GfResultData[] resultArray = new GfResultData[resultData.Count];
        resultData.CopyTo(resultArray);
        resultdata.AddRange(resultArray);

        var noDisplay = Lang.get("GuildFight_Apply_Hint25");

        int fillCount = MaxTeamCount - resultData.Count;
        for (int i = 0; i < fillCount; i++) {
            GfResultData temp = new GfResultData();
            temp.guildName = noDisplay;
            temp.guildIcon = -1;
            for (GFLineupType j = GFLineupType.saintWarrior; j <= GFLineupType.constellation_4; j++) {
                GfResultData data = resultdata.Find(node => node.lineupType.Equals(j));
                if (data == null) {
                    temp.lineupType = j;
                    break;
                }
            }
            resultdata.Add(temp);
        }
        return resultdata;
    }

    private void CreateAllCity() {
        AllCityDataDic.Clear();
        var dic = Config.getConfig<StrongholdsConfig>();
        // Keyed by config id. A repeated id keeps the first config.
        foreach (StrongholdsConfig config in dic.Values) {
            GfCityData cityData = new GfCityData();
            cityData.baseConfig = config;
            if (!AllCityDataDic.ContainsKey(config.id)) AllCityDataDic.Add(config.id, cityData);
        }
    }

    // 申请数据
    public GfApplyData applyData;
    // 过了报名时间是战争开启时间，过了战争开启时间是结算时间
    public List<GfResultData> resultData;
    public List<GfResultData> detailsList;

    public readonly int MaxTeamCount;

    public List<GfMyTeamData> MyTeamDataList = new List<GfMyTeamData>();
    //当前所有的城池数据
    public Dictionary<string, GfCityData> AllCityDataDic = new Dictionary<string, GfCityData>();
    public string CurSelectCity = "";

    public GfCityPlayerInfo CityPlayerInfo = new GfCityPlayerInfo();
    public List<GfArmyRankData> ArmyRankList= new List<GfArmyRankData>();
    public List<GfHurtRankData> HurtRankList = new List<GfHurtRankData>();

    public Dictionary<string,string> ArmyFlagDic = new Dictionary<string, string>();
    public int RankType = 0;
    public int MyHurtRank;
    public long MyHurt;
    public string ArmyLevel = "1";
    public int ArmyLevelPoint;
    public long FightEndTime;
    public string OccupyCityId;
    public ErlArray FightAward;
    public int IsWin = 0;
    public bool IsOccupy = false;
    public long FightHurt = 0;

    //上阵的守将
    public string[] GuardHeros = new string[2];

    /// <summary>
    /// Keys are ids of point awards already claimed. IsShowPointAwardRedPoint checks only whether a
    /// key is present.
    /// </summary>
    public Dictionary<string, int> HadGetAwardIdDic = new Dictionary<string, int>();

    public const string FightLevelId = "37001";
    public bool HasGetChatData = false;
    /// <summary>
    /// Picks the channel used by SendAudioMsg.
    /// </summary>
    public GFChatType chatType = GFChatType.BattlefieldReport;


    //inspector上查看其他玩家军队详情存储数据
    public string OtherPlayerIcon;
    public string OtherPlayerName;
    public int OtherPlayerLv;

    /// <summary>
    /// PlayerPrefs key for the last click time, written by RecordTime and read by
    /// CheckGuildFightRedPoint.
    /// </summary>
    public string PRE_TIME_KEY = "pre_click_time";

    //记录检查主界面入口红点的运行时间，保证每次进入游戏只判断一次
    public DateTime checkMainRedPointDateTime;

    /// <summary>
    /// Must be true before IsRegisterState or IsFightingState can report true.
    /// </summary>
    public bool InitNetOk = false;
    /// <summary>
    /// 是否开启联盟战     联盟大厅的显示问题
    /// </summary>
    public bool isOpenGuildFight=false;

    public BattleGroundData battleGround = new BattleGroundData();

    //检测图标红点显示的参数类型
    public int IsShowRedPoint = 0;

    /// <summary>
    /// Returns 1 only when IsVisible passes and apply data exists, in one of three cases. In the
    /// apply state, now must be in [beginDataTime, applyDateTime). In prepare, now must have
    /// reached matchStartDateTime. makeWar always counts. Otherwise it returns 0. Through IsVisible
    /// it also runs CheckOpen.
    /// </summary>
    public int GetIconShowTips(params object[] args) {
        if (IsVisible() && applyData != null) {
            DateTime dateTime = STime.getNowDateTime();
            if (applyData.state == GFStateType.apply) {
                if (dateTime >= applyData.beginDataTime && dateTime < applyData.applyDateTime) {
                    return 1;
                }
            }
            else if (applyData.state == GFStateType.prepare) {
                if (dateTime >= applyData.matchStartDateTime) {
                    return 1;
                }
            }
            else if (applyData.state == GFStateType.makeWar) {
                return 1;
            }
        }
        return 0;
    }
    //与排行榜界面相关
    public bool IsVisible() {
        // Requires the Sociaty function to be open, then calls CheckOpen for its side effect on
        // mOpenHistory and needJob.
        var button = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty);
        if (!button) return false;
        CheckOpen();
        return mOpenHistory;
    }

    //根据文明阅历得到玩家的军队等级
    public int LevelExpToLv(long exp) {
        // Returns the highest config id whose needPoint is at most exp, with ids converted by
        // ToInt, so the loop direction does not matter. For example, with ids 1/2/3 needing
        // 0/100/300, an exp of 150 gives 2. When no config matches, it falls back to 2.
        var dic = Config.getConfig<GFLevelConfig>();
        GFLevelConfig[] configs = new GFLevelConfig[dic.Count];
        dic.Values.CopyTo(configs, 0);
        int lv = 0;
        int id = 0;
        for (int i = configs.Length - 1; i >= 0; i--) {
            id = configs[i].id.ToInt();
            if (exp >= configs[i].needPoint && lv < id) {
                lv = id;
            }
        }
        if (lv == 0) lv = 2;
        return lv;
    }

    public int GetAttackCount() {
        int length = MyTeamDataList.Count;
        int count = 0;
        for (int i = 0; i < length; i++) {
            // Sums the attacks left across all my teams. For example, teams at 3-1 and 3-3 give 2.
            count += MyTeamDataList[i].maxFightCount - MyTeamDataList[i].hasFightCount;
        }
        return count;
    }

    public int GetGuardCount() {
        int length = MyTeamDataList.Count;
        int count = 0;
        for (int i = 0; i < length; i++) {
            // Sums the revives left, the same way as GetAttackCount.
            count += MyTeamDataList[i].maxRelifeCount - MyTeamDataList[i].hasRelifeCount;
        }
        return count;
    }

    public bool CheckMyTeamIsInCity(string cityid) {
        for (int i = 0; i < MyTeamDataList.Count; i++) {
            if (MyTeamDataList[i].cityId == cityid) return true;
        }
        return false;
    }

    /// <summary>
    /// 根据城市ID 检查是否存在我盟的相邻城市
    /// </summary>
    public bool CheckCityIsNeighbour(string cityId) {
        // True when some neighbour of cityId is in the dictionary and held by the player's
        // sociaty. The city's own owner is not checked, and an unknown cityId gives false.
        string m_sociatyID = SociatySystemModel.s_instance.m_sociatyID;
        if (AllCityDataDic.ContainsKey(cityId)) {
            var cityData = AllCityDataDic[cityId];
            if (cityData.baseConfig.neighbouring != null) {
                for (int i = 0; i < cityData.baseConfig.neighbouring.Length; i++) {
                    var id = cityData.baseConfig.neighbouring[i];
                    if (AllCityDataDic.ContainsKey(id)) {
                        var tempcity = AllCityDataDic[id];
                        if (tempcity.armyId == m_sociatyID)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    public int GetMyPoint() {
        // Uses the first ranking entry for the player's sociaty. When there is none, it returns 0,
        // which matches a real score of 0.
        string m_sociatyID = SociatySystemModel.s_instance.m_sociatyID;
        int length = ArmyRankList.Count;
        for (int i = 0; i < length; i++) {
            if (ArmyRankList[i].uid == m_sociatyID) {
                return ArmyRankList[i].point;
            }
        }
        return 0;
    }

    public int GetMyRank() {
        string m_sociatyID = SociatySystemModel.s_instance.m_sociatyID;
        int length = ArmyRankList.Count;
        for (int i = 0; i < length; i++) {
            if (ArmyRankList[i].uid == m_sociatyID) {
                return ArmyRankList[i].rank;
            }
        }
        return 0;
    }

    public string GetArmyFlag(string armyUid) {
        string value = "";
        // TryGetValue sets value to null when the key is missing, so an unknown army uid returns
        // null rather than "".
        if (ArmyFlagDic.TryGetValue(armyUid, out value)) {
        }
        return value;
    }

    public string GetMyBirthCityId() {
        // Returns "" when the player's sociaty has no ranking entry.
        string m_sociatyID = SociatySystemModel.s_instance.m_sociatyID;
        int len = ArmyRankList.Count;
        for (int i = 0; i < len; i++) {
            if (ArmyRankList[i].uid == m_sociatyID)
                return ArmyRankList[i].birthCity.ToString();
        }
        return "";
    }

    public bool IsShowPointAwardRedPoint() {
        // True when the current point reaches any award tier whose id is not yet in
        // HadGetAwardIdDic.
        int point = GetMyPoint();
        var dic = Config.getConfig<GFPointAwardConfig>();
        foreach (GFPointAwardConfig v in dic.Values) {
            if (point >= v.point && !HadGetAwardIdDic.ContainsKey(v.id))
                return true;
        }
        return false;
    }

    //检测下次征战开始的时间
    public DateTime GetNextOpenTime() {
        // Starts from the same open time as CheckOpen, then moves it by whole weeks to the first
        // weekly repeat at or after now, and finally adds 5 hours. Stamps are treated as seconds.
        // For example, an open time 10 days before now gives 864000/604800 = 1 with a remainder,
        // so 2 weeks are added and it lands 4 days after now. An open time 10 days ahead gives -1
        // week, so it lands 3 days ahead.
        GFApplyConfig applyConfig = Config.get<GFApplyConfig>("0");
        var week = applyConfig.week;

        needJob = (SociatyPositionLevel)applyConfig.job;
        // 转换为datetime 格式
        DateTime dt = Utils.UnixTimeToDateTime(STime.onlineTime);
        DateTime now = STime.getNowDateTime();

        int day = dt.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;
        day = 7 - day;
        day += 7 * (week - 1);
        day += applyConfig.day;
        dt = dt.AddDays(day);
        dt = dt.AddHours(applyConfig.hour);

        long s = STime.DateTimeToStamp(now) - STime.DateTimeToStamp(dt);
        long sevenExceed = s / (7 * 86400L);
        if (s % (7 * 86400L) > 0) {
            sevenExceed += 1;
        }
        dt = dt.AddDays(sevenExceed * 7);
        dt = dt.AddHours(5);
        return dt;
    }
    //用于主界面的倒计时阶段
    public long GetChangeStateTime() {
        // Gives the seconds left until the next stage. Most cases are clamped at 0. It returns 0
        // with no apply data or for states that are not listed.
        long timePoint = 0;
        long now = STime.getNowUnixTime();       
        if (applyData == null) {
            return timePoint;
        }
        switch (applyData.state) {
            case GFStateType.apply:
                if (applyData.trueState == GFStateType.makeWar || applyData.trueState == GFStateType.clearing) {
                    timePoint = STime.DateTimeToStamp(GetNextOpenTime()) - now;
                }
                else {
                    if (now < STime.DateTimeToStamp(applyData.beginDataTime)) {
                        // Before registration begins this is negative, minus the seconds left. The
                        // sign separates it from the clamped countdowns below, which never go
                        // below 0.
                        timePoint = now - STime.DateTimeToStamp(applyData.beginDataTime);
                    }
                    else {
                        // During registration it counts down to endDateTime. During matching,
                        // prepare, makeWar and clearing it counts down to matchDateTime,
                        // matchStartDateTime, FightEndTime and clearingDateTime.
                        timePoint = STime.DateTimeToStamp(applyData.endDateTime) - now <= 0 ? 0 : STime.DateTimeToStamp(applyData.endDateTime) - now;
                    }
                }
                break;
            case GFStateType.matching:
                timePoint = STime.DateTimeToStamp(applyData.matchDateTime) - now <= 0 ? 0 : STime.DateTimeToStamp(applyData.matchDateTime) - now;
                break;
            case GFStateType.prepare:
                timePoint = STime.DateTimeToStamp(applyData.matchStartDateTime) - now <= 0 ? 0 : STime.DateTimeToStamp(applyData.matchStartDateTime) - now;
                break;
            case GFStateType.makeWar:
                timePoint = FightEndTime - now <= 0 ? 0 : FightEndTime - now;
                break;
            case GFStateType.clearing:
                timePoint = STime.DateTimeToStamp(applyData.clearingDateTime) - now <= 0 ? 0 : STime.DateTimeToStamp(applyData.clearingDateTime) - now;
                break;
        }
        return timePoint;
    }

    /// <summary>
    /// Picks a localized key by state. In the apply state after begin time, trueState makeWar or
    /// clearing overrides the signup text.
    /// </summary>
    public string GetStateDesc() {
        String descStr = "";
        if (applyData == null) {
            return Lang.get("GuildFight_Apply_Hint18");
        }
        switch (applyData.state) {
            case GFStateType.apply:
                if (applyData.beginDataTime > STime.getNowDateTime()) {
                    descStr = Lang.get("GuildFight_openDesc");
                }
                else {
                    descStr = Lang.get("GuildFight_signupStart");
                    if (applyData.trueState == GFStateType.makeWar) {
                        descStr = Lang.get("GuildFight_fighting");
                    }
                    else if (applyData.trueState == GFStateType.clearing) {
                        descStr = Lang.get("GuildFight_result");
                    }
                }
                break;
            case GFStateType.matching:
                descStr = Lang.get("GuildFight_signupStart");
                break;
            case GFStateType.prepare:
                if (STime.getNowDateTime() >= applyData.matchStartDateTime) {
                    descStr = Lang.get("GuildFight_fighting");
                }
                else {
                    descStr = Lang.get("GuildFight_signupEnd");
                }
                break;
            case GFStateType.makeWar:
                descStr = Lang.get("GuildFight_fighting");
                break;
            case GFStateType.clearing:
                descStr = Lang.get("GuildFight_result");
                break;
        }
        return descStr;
    }

    //检测战争红点是否存在
    public bool CheckGuildFightRedPoint() {
        // IsShowRedPoint 0 never shows and 1 always shows. 2 shows once per calendar day: with no
        // stored click, or when the stored click date differs from today. Any other value gives
        // false.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty)) {
            if (IsShowRedPoint == 0) return false;
            if (IsShowRedPoint == 1) return true;
            if (IsShowRedPoint == 2) {
                System.DateTime now = STime.getNowDateTime();
                string time = UnityEngine.PlayerPrefs.GetString(PRE_TIME_KEY);
                if (!time.IsNullOrEmpty()) {
                    // The string comes from DateTime.ToString in RecordTime, and DateTime.Parse
                    // reads it back with the same current culture.
                    DateTime oldtime = DateTime.Parse(time);
                    if (now.Date != oldtime.Date) return true;
                    return false;
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 记录时间
    /// </summary>
    public void RecordTime() {
        // Saves right away, so the click date survives a restart.
        UnityEngine.PlayerPrefs.SetString(PRE_TIME_KEY, STime.getNowDateTime().ToString());
        UnityEngine.PlayerPrefs.Save();
    }

    public bool IsRegisterState() {
        // Registration counts only when the network init is done, the battleground type is 1, and
        // its time window accepts now.
        if (InitNetOk
            && battleGround.type.Equals(1)
            && battleGround.CheckTimeIsOk(STime.getNowDateTime()))
            return true;
        return false;
    }

    public bool IsFightingState() {
        // Fighting counts only when the network init is done, the battleground type is 2, and its
        // time window accepts now.
        if (InitNetOk
            && battleGround.type == 2
            && battleGround.CheckTimeIsOk(STime.getNowDateTime()))
            return true;
        return false;
    }

	//en:Check in the portal entrance red
	private void CheckMainUiRedPoint()
	{
		//通知请看门口状态
		GlobalEvent.dispatch (eEventName.UpdateMainUiBattleGroundRedPoint, 1);
	}

    //从报名状态转成战斗状态的时候，发现红点还没有显示，再判断一次
    public void IsChangeMainUiRedPoint() {
        if (battleGround.type.Equals(2) && battleGround.isStateOk) {
            checkMainRedPointDateTime = STime.getNowDateTime();//表示再check一次
        }
    }

    /// <summary>
    /// 清空模型里面 上阵守将的数据，用在退出模型的时候
    /// </summary>
    public void ClearGuardHero() {
        // Sets slots to empty strings, not null. The team view treats both "" and "0" as having no
        // guard.
        for (int i = 0; i < GuardHeros.Length; i++) GuardHeros[i] = "";
    }
}
