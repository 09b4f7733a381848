/*
 * Keeps the client-side state of a guild territory battle mode. It holds city data built from
 * stronghold configs, chat channels with per-channel caps and unread flags, army rankings with
 * support counts, and the phase and timing data used for red-point checks. Outside code fills the
 * public fields, and these methods read or update them. ArmyRankList is shared by the point, rank
 * and support lookups, and StorSupportRank writes supportRank back into it by list position. Both
 * red-point checks call ReadFiveClockValue before CheckFiveClockRedPoint, so the stored claim day
 * is loaded before it is compared. CheckTimeIsRefreshTime may also schedule a timeout that
 * dispatches a main-UI refresh event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuildDefinitelyModel : BaseModel {
	/// <summary>
	/// Each access performs the Facade lookup keyed by the controller and model types; this
	/// property caches nothing itself.
	/// </summary>
	public static GuildDefinitelyModel inst
	{
		get {
			return Facade.getModuleModel<GuildDefinitelyController,GuildDefinitelyModel>();;
		}
	}
	/// <summary>
	/// CheckTimeIsRefreshTime compares against this: a refresh moment that has already passed today
	/// and is later than this value lights the red point.
	/// </summary>
	public System.DateTime checkMainRedPointDateTime;

	GuildDefinitelyConfig _guildBaseConfig;

	public ConnectManager ConnectManager;
	public PVPServerData PvpServerData;
	public GuildDefinitelyNetHandle GuildDefinitelyNetHandle;

	//聊天相关
	private List<bool> mHaveNewChat;
	/// <summary>
	/// Message cap per chat type, indexed by the type's numeric value: 20, 50 and 50 for values 0,
	/// 1 and 2; assigned once in the constructor.
	/// </summary>
	private readonly List<byte> mMaxChatNum;
	/// <summary>
	/// One list per GFChatType value, created by InitChatMessage; every chat accessor indexes it by
	/// casting the type to int.
	/// </summary>
	private List<GfChatData>[] mChatMessageArr;
	public const byte MaxGuildCdTime = 10,MaxBattlegroundCdTime = 10;
	/// <summary>
	/// Hold Time.realtimeSinceStartup at the moment each cooldown was started by the property
	/// setters below.
	/// </summary>
	private float mBattlegroundCd,mGuildCdTime;
	/// <summary>
	/// The setter ignores the assigned value and only stamps the current time. The getter returns
	/// the seconds left, e.g. set at 100.0, read at 103.0 gives 10 - 3 = 7, and it goes negative
	/// once the cooldown has passed.
	/// </summary>
	public float BattlegroundCdTime
	{
		get { return MaxBattlegroundCdTime - (Time.realtimeSinceStartup - mBattlegroundCd); }
		set { mBattlegroundCd = Time.realtimeSinceStartup; }
	}
	/// <summary>
	/// Same scheme as BattlegroundCdTime: any assignment restarts the 10-second cooldown, and the
	/// getter returns the remaining seconds, which can be negative.
	/// </summary>
	public float GuildCdTime
	{
		get {  return MaxGuildCdTime - (Time.realtimeSinceStartup - mGuildCdTime); }
		set { mGuildCdTime = Time.realtimeSinceStartup; }
	}
	
	/// <summary>
	/// Two hero id slots; ClearGuardHero resets both to empty strings.
	/// </summary>
	public string[] GuardHeros = new string[2];

	//个人
	public GDArmyData LastWinnerArmy;//上一次获得战场MVP的部落；  
	public int MyHurtRank = 0;	//我的伤害排行
	public long MyHurt = 0;		//我对敌方总伤害
	public int ArmyLevelPoint = 0;
	public long FightEndTime;
	public string OccupyCityId;			//战斗胜利的领土ID
	public ErlArray FightAward;
	public string OtherPlayerIcon;  //未加入部落需要展示的Icon
	public string OtherPlayerName;  //未加入部落需要展示的name
	public int OtherPlayerLv;   //未加入部落需要展示的lv
	public int severPid;
	public int severSid;
	public bool IsGameCenterLogined = false;

	public const string FightLevelId = "37002";


	/// <summary>
	/// Field initializers run before this body, so AllCityDataDic and the other lists already exist
	/// when CreateAllCity fills the dictionary. mMaxChatNum must be set before any AddChat call,
	/// because AddChat reads caps from it.
	/// </summary>
	public GuildDefinitelyModel() 
	{
		CreateAllCity ();
		List<byte> l = new List<byte>();
		l.Add(20); l.Add(50); l.Add(50);
		mMaxChatNum = l;
		InitChatMessage ();
	}

	/// <summary>
	/// True as soon as at least one discount entry exists.
	/// </summary>
	public bool IsSale
	{
		get { return SaleDic.Count > 0;  }
	}
	
	/// <summary>
	/// Loads config "1" on first access and reuses it afterwards; if the lookup returns null, the
	/// next access tries again.
	/// </summary>
	public GuildDefinitelyConfig GuildBaseConfig{
		get{
			if (_guildBaseConfig == null)
				_guildBaseConfig = GameConfig.get<GuildDefinitelyConfig>("1");
				return _guildBaseConfig;
		}
	}


	//主界面战场入口是否开启（本周是开战状态、休战状态）
	public int isMainUiRedPoint = -1;

	/// <summary>
	/// 上周匹配部落数据
	/// </summary>
	public List<GDArmyData> MatchResultList = new List<GDArmyData>();

	/// <summary>
	/// 自己是否编队(每次发送订阅消息之后 初始化重置一次)
	/// </summary>
	public bool IsSetTeam = false;

	public List<GDArmyData> FirstBattleArmys = new List<GDArmyData>();
	public Dictionary<string,GDArmyData> SecondBattleArmys = new Dictionary<string, GDArmyData>();
	//我的英雄Id 分为增益英雄列表(0) 守城(1)
	public List<string>[] MyHeros = { new List<string>(), new List<string>() };

	public List<GdDiscountData> SaleDic = new List<GdDiscountData>();

	public GDStateData StateData = new GDStateData();

	public GDState LastGDState = GDState.none; //限制结束 ——》状态发生变化  ，限制开启——》状态发生变化
	public GDLimitState LastLimitState = GDLimitState.notOpen;

	public bool IsReconnectEnter = false;

	/// <summary>
	/// Treats the none, wait, getData and end phases as resting; every other phase counts as
	/// active.
	/// </summary>
	public bool IsRest()
	{
		if(StateData.state == GDState.none || StateData.state == GDState.wait || StateData.state == GDState.getData || StateData.state == GDState.end)
			return true;
		return false;
	}

	/// <summary>
	/// 是否拉取过聊天数据
	/// </summary>
	public bool HasGetChatData = false;

	#region 聊天相关
	public GFChatType chatType = GFChatType.BattlefieldReport;

	/// <summary>
	/// Sizes the message arrays and unread flags by the number of GFChatType names, so each type
	/// has a slot and starts with no unread messages.
	/// </summary>
	void InitChatMessage()
	{
		int typeCount = Enum.GetNames(typeof(GFChatType)).Length;
		mChatMessageArr = new List<GfChatData>[typeCount];
		mHaveNewChat = new List<bool>();
		for (int i = 0; i < typeCount; i++)
		{
			mHaveNewChat.Add(false);
			mChatMessageArr[i] = new List<GfChatData>();
		}
	}

	/// <summary>
	/// 获取指定频道最新一条聊天
	/// </summary>
	public GfChatData GetNewChatBy(GFChatType type)
	{
		// Newest here means last in the list; an empty channel gives -1 and returns null.
		int lastIndex = mChatMessageArr[(int)type].Count - 1;
		if (lastIndex >= 0)
			return GetStrMessageBy(type, lastIndex);
		return null;
	}

	/// <summary>
	/// Returns null instead of throwing for a negative or too large index.
	/// </summary>
	public GfChatData GetStrMessageBy(GFChatType type, int index)
	{
		List<GfChatData> list = mChatMessageArr[(int)type];
		if (index >= 0 && list.Count > index)
			return list[index];
		return null;
	}

	public int GetCount(GFChatType type)
	{
		return mChatMessageArr[(int)type].Count;
	}

	public void ClearMessage(GFChatType type)
	{
		int index = (int)type;
		// Unlike ClearChat, this skips type values beyond the array instead of indexing out of
		// range.
		if (index < mChatMessageArr.Length)
			mChatMessageArr[index].Clear();
	}

	/// <summary>
	/// 添加聊天，超过上限时移除最后一条
	/// </summary>
	public void AddChat(GfChatData data, bool refreshRed = false)
	{
		// The channel's slot is chosen by the numeric value of data.chatType.
		int index = (int)data.chatType;
		int count = mChatMessageArr[index].Count;
		// When the channel is full, the last element is dropped before the new one is added. For
		// example, with a cap of 20 and 20 stored messages, element 19 goes and the count stays at
		// 20.
		if (count >= mMaxChatNum[index])
			mChatMessageArr[index].RemoveAt(count - 1);

		// Only a battlefield report that also requests a red-point refresh goes to the front;
		// every other message is appended at the end.
		if (data.chatType == GFChatType.BattlefieldReport && refreshRed)
			mChatMessageArr[index].Insert(0, data);
		else
			mChatMessageArr[index].Add(data);

		// The unread flag is set only for refreshing messages from another user; the event below
		// fires for every added message regardless.
		if (refreshRed && !UserInfoModel.inst.Uid.Equals(data.Uid))
			mHaveNewChat[index] = true;
		GlobalEvent.dispatch(eEventName.GDNewChat, data);
	}

	/// <summary>
	/// Indexes without a bounds check, unlike ClearMessage.
	/// </summary>
	public void ClearChat(GFChatType chat)
	{
		int index = (int)chat;
		if (mChatMessageArr[index].Count > 0)
			mChatMessageArr[index].Clear();
	}

	/// <summary>
	/// 按发送时间从新到旧排序，index无效时排序除第一个外的所有频道
	/// </summary>
	public void SortChat(int index)
	{
		// Sorts by descending sendTime so the newest message comes first, e.g. times 5, 9, 7
		// become 9, 7, 5.
		if (index > -1 && index < mChatMessageArr.Length)
		{
			mChatMessageArr[index].Sort(delegate (GfChatData x, GfChatData y)
			{
				return y.sendTime.CompareTo(x.sendTime);
			});
		}
		else
		{
			// Starts at 1, so the channel with value 0 keeps its current order.
			for (int i = 1; i < mChatMessageArr.Length; i++)
			{
				mChatMessageArr[i].Sort(delegate (GfChatData x, GfChatData y)
				{
					return y.sendTime.CompareTo(x.sendTime);
				});
			}
		}
	}

	public bool HaveNewChatMessage()
	{
		// True while any channel still has its unread flag set; LookNewChatMessage clears one flag
		// at a time.
		return mHaveNewChat.Contains(true);
	}

	public void LookNewChatMessage(GFChatType t)
	{
		int index = (int)t;
		if (index >= 0 && index < mHaveNewChat.Count)
			mHaveNewChat[index] = false;
	}

	public bool NewMessageBy(int index)
	{
		if (index >= 0 && index < mHaveNewChat.Count)
			return mHaveNewChat[index];
		return false;
	}

	public void SendAudioMsg(string url, int time, CallBack call)
	{
		// Only the Guild and Battleground channels send, using channel codes 2 and 4 respectively;
		// with any other chatType nothing is sent and the callback is not invoked here.
		if (chatType == GFChatType.Guild)
			GameNetBase.getNet<GuildFightNet>().SendChat(call, 2, 1, url, UserInfoModel.inst.Uid, time);
		else if (chatType == GFChatType.Battleground)
			GameNetBase.getNet<GuildFightNet>().SendChat(call, 4, 1, url, UserInfoModel.inst.Uid, time);
	}
#endregion
	/**GuildFight**************************************************************************************************/
	/// <summary>
	/// 服务器列表
	/// </summary>
	public List<string> ServerList = new List<string>();
	/// <summary>
	/// 我的队伍列表 - 根据派遣或换防的城池id来区分我的队伍
	/// </summary>
	public List<GfMyTeamData> MyTeamDataList= new List<GfMyTeamData>();

	/// <summary>
	/// <城池id, 城池数据>
	/// </summary>
	public Dictionary<string,GDCityData> AllCityDataDic = new Dictionary<string, GDCityData>();

	/// <summary>
	/// 当前选中的城池id 
	/// </summary>
	public string CurSelectCity = "";

	public GfCityPlayerInfo CityPlayerInfo =new  GfCityPlayerInfo();

	/// <summary>
	/// 部落排行榜信息
	/// </summary>
	public List<GfArmyRankData> ArmyRankList = new List<GfArmyRankData>();

	/// <summary>
	/// 部落道具伤害排行榜信息
	/// </summary>
	public List<GfHurtRankData> HurtRankList = new List<GfHurtRankData>();

	public List<GDArmyData> LastArmyRankList = new List<GDArmyData>();
	public Dictionary<string,GDArmyData> LastRankSecondBattleArmys = new Dictionary<string, GDArmyData>();
	public Dictionary<string, string> ArmyFlagDic = new Dictionary<string, string>();
	public int RankType = 0;	
	public string ArmyLevel = "1";			//当前玩家部落的等级 1是表里的部落id  默认是1
	public  int  IsWin = 0;					//当前玩家部落是否获胜，0-失败，1-获胜
	public  bool IsOccupy = false;			//是否攻占了土地 和 城主
	public long FightHurt = 0;				//战场输出伤害值
	
	//3种领地战奖励
	public Dictionary<string,int> HadGetAwardIdDic = new Dictionary<string, int>();

	/// <summary>
	/// 根据配置创建所有城池数据
	/// </summary>
	void CreateAllCity()
	{
		// Rebuilds one GDCityData per stronghold config entry, keyed by config id, with no army
		// data filled in yet.
		AllCityDataDic.Clear();
		Dictionary<string, ConfigData> configs = Config.getConfig<GDStrongholdsConfig>();
		foreach (GDStrongholdsConfig config in configs.Values)
		{
			GDCityData cityData = new GDCityData();
			cityData.baseConfig = config;
			// On a repeated id the first config wins and later ones are ignored.
			if (!AllCityDataDic.ContainsKey(config.id))
				AllCityDataDic.Add(config.id, cityData);
		}
	}


#region 5点领取奖励红点
	
	/// <summary>
	/// Day number of the last claim, counted from DateTime.MinValue; 0 means nothing has been
	/// stored yet.
	/// </summary>
	public int fiveClockValue{get;private set;} //上次领取奖励时候的日期（按天计数）
	public bool readfiveClockValue = false;
	/// <summary>
	/// The uid prefix gives each logged-in user their own stored day.
	/// </summary>
	string saveKey{
		get{ return UserInfoModel.inst.Uid + "guildDefinitely_red"; }
	}
	public string PRE_TIME_KEY = "pre_click_time";
	/// <summary>
	/// 读取了就不再读了
	/// </summary>
	void  ReadFiveClockValue(){
		// Reads PlayerPrefs only once per model instance; after that, ChangeFiveClockValue keeps
		// the field in step.
		if(readfiveClockValue) return;
		
		readfiveClockValue = true;
		if(PlayerPrefs.HasKey(saveKey))
			fiveClockValue = PlayerPrefs.GetInt(saveKey);
		else
			fiveClockValue = 0;
	}

	/// <summary>
	/// 如果有寄存的时间，那么判断时间是否相等，不相等储存新时间（比如当天没有领奖励）
	/// 如果没有寄存的时间，储存时间
	/// </summary>
	public void ChangeFiveClockValue(){
		// The day number is the whole days from DateTime.MinValue to today's date. Storage is
		// written only when the day differs, and PlayerPrefs.Save is not called here.
		DateTime dateTime = STime.getNowDateTime(0);
		int newvalue = (int)(dateTime.Date - DateTime.MinValue).TotalDays;
		if(fiveClockValue!=newvalue){
			PlayerPrefs.SetInt(saveKey,newvalue);
			fiveClockValue = newvalue;
		}
	}

	/// <summary>
	/// 当天时间满足大于五点并且没有领取奖励（或者隔天了领取奖励都是有红点）
	/// </summary>
	/// <returns></returns>
	public bool CheckFiveClockRedPoint(){
		// Example with a stored day of 100: day 101 at 06:00 gives true, day 101 at 04:00 gives
		// false, and day 103 gives true at any hour. A stored day of 0 gives a large gap, so it
		// shows true.
		DateTime nowTime = STime.getNowDateTime(0);
		int nowTimeValue = (int)(nowTime.Date - DateTime.MinValue).TotalDays;
		if(fiveClockValue != nowTimeValue){
			if(nowTimeValue-fiveClockValue == 1 && nowTime.Hour >= 5)          //隔天
				return true;
			else if(nowTimeValue-fiveClockValue > 1)   //隔数天 ，只要时间到了五点不管现在00:01还是10：00
				return true;
		}
		return false;
	}

	/// <summary>
	/// 主界面的五点奖励开关
	/// </summary>
	/// <returns></returns>
	public bool MainUiCheckFiveClockRedPoint(){
		// The main-UI version requires the Sociaty function to be open, the player to have a guild
		// name, and limitState to be ok before checking the five-o'clock claim.
		bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty,null,null);
		if(isOpen && !string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && StateData.limitState == GDLimitState.ok)
		{
			ReadFiveClockValue();
			return CheckFiveClockRedPoint();
		}
		return false;
	}

	#endregion


	#region 节点时间


	//距离下次比赛结束的时间
	public long TimeToNextMatchResult()
	{
		// Uses the enum values as indices into GuildBaseConfig.times and adds phase durations to
		// the current phase's end time, working toward the getData phase. When the current phase
		// equals getData, endTime is returned unchanged.
		int a = StateData.state.GetHashCode();
		int b = GDState.getData.GetHashCode();
		long nextEndTime = StateData.endTime;
		// Before getData, this adds the durations of phases a through b-1. For example, with a = 1
		// and b = 3 it adds times[1] and times[2].
		if(a<b)
		{
			for(int i=a; i<GuildBaseConfig.times.Length;i++)
			{
				if(i<b)
					nextEndTime += GuildBaseConfig.times[i];
				else 
					break;
			}
		}
		else if(a>b)
		{
			// After getData, this adds every duration except indices b through a-1. For example,
			// with b = 2, a = 4 and six entries it adds times[0], times[1], times[4] and times[5].
			for(int i=0; i<GuildBaseConfig.times.Length;i++)
			{
				if(i>=b && i<a)
					continue;
				nextEndTime += GuildBaseConfig.times[i]; 
			}
		}
		return nextEndTime;
	}

	/// <summary>
	/// 获得本周比赛结算时间
	/// </summary>
	/// <returns>The matcht.</returns>
	public long GetTheMatchTime()
	{
		// Returns StateData.endTime only when limitState is ok and the phase is later than
		// getData; otherwise it returns 0.
		if(StateData.limitState == GDLimitState.ok && StateData.state.GetHashCode() > GDState.getData.GetHashCode())
		{
			int a = StateData.state.GetHashCode();
			int b = GDState.getData.GetHashCode();
			long nextEndTime = StateData.endTime;
			if(a<b)
			{
				for(int i=b; i<GuildBaseConfig.times.Length;i++)
				{
					if(i<a)
						nextEndTime -= GuildBaseConfig.times[i];
					else 
						break;
				}
			}
			return nextEndTime;
		}
		return 0;
	}
	#endregion
	
	#region 公共方法
	//按经验转等级
	public string LevelExpToLv(long exp)
	{

		// Finds the largest config id whose needPoint does not exceed exp; the lv < config test
		// makes the result independent of dictionary order. For example, ids 1, 2 and 3 needing 0,
		// 100 and 300 give "2" for exp 150.
		Dictionary<string, ConfigData> sib = Config.getConfig<GFLevelConfig>();
		GFLevelConfig[] configData = new GFLevelConfig[sib.Count];
		sib.Values.CopyTo(configData,0);

		int lv = 0;
		int config = 0;
		//服务器给的经验与配置对比
		for (int i = configData.Length - 1; i >=0; i--)
		{
			config = (configData[i].id).ToInt();
			//从大到小对比
			if (exp >= configData[i].needPoint && lv < config)
			{
				lv = config;
			}
		}
		// If no entry qualifies, the level falls back to 2.
		if(lv == 0)
		lv = 2;     //默认是 2级

		return lv.ToString();
	}
	
	#endregion
	
	#region 城池相关
	/// <summary>
	/// 获取派遣次数  
	/// </summary>
	public int GetAttackCount()
	{
		// Adds up the remaining dispatches for every team, e.g. teams at 3/1 and 2/2 (max/used)
		// give 2 + 0 = 2.
		int len = MyTeamDataList.Count;
		int result = 0;
		for(int i=0;i<len;i++)
		{
			result += MyTeamDataList[i].maxFightCount - MyTeamDataList[i].hasFightCount;//派遣次数
		}
		return result;
	}
	/// <summary>
	/// 获取换防次数  
	/// </summary>
	public int GetGuardCount()
	{
		// Same total as GetAttackCount, but using the relief (guard swap) counters.
		int len = MyTeamDataList.Count;
		int result = 0;
		for(int i=0;i<len;i++)
		{
			result += MyTeamDataList[i].maxRelifeCount - MyTeamDataList[i].hasRelifeCount;//换防次数
		}
		return result;
	}
	
	/// <summary>
	/// 我是否已经在该城池里 
	/// </summary>
	/// <returns><c>true</c>, if my team is in city was ised, <c>false</c> otherwise.</returns>
	public bool CheckMyTeamIsInCity(string cityid)
	{
		// Matches on each team's cityId; an empty team list gives false.
		for(int i=0,len = MyTeamDataList.Count; i<len;i++)
		{
			if(MyTeamDataList[i].cityId == cityid)
				return true;
		}
		return false;
	}

	/// <summary>
	/// 当前选中的城池 是否是 我部落占领城池的邻接城池
	/// </summary>
	public bool CheckCityIsNeighbour(string cityId)
	{
		// Looks through the configured neighbours of cityId for any city whose armyId equals the
		// player's guild id. An unknown city, or one with no neighbour list, gives false.
		string armyid = SociatySystemModel.s_instance.m_sociatyID;
		if(this.AllCityDataDic.ContainsKey(cityId))
		{
			GDCityData cityData = this.AllCityDataDic[cityId];
			if(cityData.baseConfig.neighbouring != null)
			{
				for(int i=0;i<cityData.baseConfig.neighbouring.Length;i++)
				{
					string curId = cityData.baseConfig.neighbouring[i];
					if(AllCityDataDic.ContainsKey(curId))
					{
						GDCityData curCityData = this.AllCityDataDic[curId];
						if(curCityData.armyId == armyid)
							return true;
					}
				}
			}
		}
		return false;
	}
	#endregion
	
	#region 部落排行榜相关
	/// <summary>
	/// 获取自己部落的积分 
	/// </summary>
	/// <returns>The my point.</returns>
	public int GetMyPoint()
	{
		// Linear search of ArmyRankList by the player's guild id; returns 0 when the guild is not
		// listed.
		string uid = SociatySystemModel.s_instance.m_sociatyID;
		int icount = ArmyRankList.Count;
		for(int i=0;i<icount;i++)
		{
			if(ArmyRankList[i].uid == uid)
			{
				return ArmyRankList[i].point;
			}
		}
		return 0;
	}
	/// <summary>
	/// 获取自己部落的排名 
	/// </summary>
	/// <returns>The my point.</returns>
	public int GetMyRank()
	{
		// Same search as GetMyPoint; 0 means not ranked.
		string uid = SociatySystemModel.s_instance.m_sociatyID;
		int icount = ArmyRankList.Count;
		for(int i=0;i<icount;i++)
		{
			if(ArmyRankList[i].uid == uid)
			{
				return ArmyRankList[i].rank;
			}
		}
		return 0;
	}

	/// <summary>
	/// 获取Server
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
	public string GetArmyServer(string uid)
	{
		// Returns the server of the first ranking entry with this uid, or an empty string.
		int icount = ArmyRankList.Count;
		for (int i = 0; i < icount; i++)
		{
			if (ArmyRankList[i].uid == uid)
			{
				return ArmyRankList[i].server;
			}
		}
		return "";
	}
	public string GetArmyFlag(string armyUid)
	{
		string tem = "";
		// If the uid is missing, TryGetValue overwrites tem with null, so callers get null rather
		// than the empty initial value.
		if (ArmyFlagDic.TryGetValue(armyUid, out tem))
		{
		}
		return tem;
	}
	public string GetMyBirthCityId()
	{
		// birthCity is converted with ToString; an empty string means the player's guild is not in
		// the ranking.
		string uid = SociatySystemModel.s_instance.m_sociatyID;
		int icount = ArmyRankList.Count;
		for(int i=0;i<icount;i++)
		{
			if(ArmyRankList[i].uid == uid)
				return ArmyRankList[i].birthCity.ToString();
		}
		return "";
	}
#endregion
	
	#region 配置和状态相关
	/// <summary>
	/// 是否此报名
	/// </summary>
	/// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
	public bool IsOpen()
	{
		//未加入部落的玩家屏蔽
		if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty,null,null))
			return false;
		else if(StateData.limitState == GDLimitState.notOpen)
			return false;
		// Reached only when the Sociaty function is open and limitState is anything other than
		// notOpen.
		return true;
	}

	/// <summary>
	/// 是否存在未领取名次奖励 
	/// </summary>
	/// <returns><c>true</c> if this instance is show rank award red point; otherwise, <c>false</c>.</returns>
	public bool IsShowPointAwardRedPoint()
	{
		// True if any points-award config is within the guild's current points and its id is not
		// yet in HadGetAwardIdDic.
		int point = this.GetMyPoint();
		Dictionary<string, ConfigData> dic = Config.getConfig<GDPointAwardConfig>();
		foreach (GDPointAwardConfig item in dic.Values)
		{
			if (point >= item.point)
			{
				if (!this.HadGetAwardIdDic.ContainsKey(item.id))
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 获取本周是否开始报名
	/// </summary>
	/// <returns>The next open time.</returns>
	public System.DateTime GetNextOpenTime()
	{
		// Works out the day offset from the server's online time: days left until Sunday, plus 7
		// per extra week, plus the configured day. For example, on a Wednesday (3) with week 1 and
		// day 1, 7 - 3 + 0 + 1 = 5 lands on Monday, and then the configured hour is added.
		GFApplyConfig baseConfig = Config.get<GFApplyConfig>("0");
		int nextweek = baseConfig.week;//可报名周几
		System.DateTime serverDt = Utils.UnixTimeToDateTime(STime.onlineTime);

		System.DateTime nowDt = STime.getNowDateTime(0);

		//当前时间的天
		int dayOfWeek = serverDt.DayOfWeek == (int)System.DayOfWeek.Sunday ? 7 : (int)serverDt.DayOfWeek;
		//距离下子周的天数
		//1.必须加上几个星期
		dayOfWeek = 7 - dayOfWeek;//下个周的天数  7  6
		dayOfWeek += 7 * (nextweek - 1);//加上几个星期的天数  7

		dayOfWeek += baseConfig.day;//加星期几  1

		//根据确定下来的天数得到一个日期
		serverDt = serverDt.AddDays(dayOfWeek);
		//加上小时数
		serverDt = serverDt.AddHours(baseConfig.hour);	
		
		//服务器时间超过了开启时间怎么显示
		long diff = STime.DateTimeToStamp(nowDt) - STime.DateTimeToStamp(serverDt);
		// Treats the stamp difference as seconds, with 604800 per week. When "now" is past the
		// computed time, the date moves forward by whole weeks, rounding a partial week up.
		long diffweeks = diff / 604800L;
		if(diff % 604800L > 0)
		{
			diffweeks ++;
		}
		serverDt = serverDt.AddDays(diffweeks*7);

		// A further 5 hours is added to the result after the week adjustment.
		serverDt = serverDt.AddHours(5);
		return serverDt;
	}

	#endregion
	/// <summary>
	/// 获得我方增益服务器（返回服务器ID）
	/// </summary>
	/// <returns></returns>
	public string GetServerNameById(string id)
	{
		// Compares id with each uid in FirstBattleArmys and returns that army's server, or an
		// empty string.
		for(int i=0;i<this.FirstBattleArmys.Count;i++)
		{
			if (id.Equals(FirstBattleArmys[i].uid))
				return FirstBattleArmys[i].server;
		}
		return "";
	}


	/// <summary>
	/// 检测条件通过后，有未领取的五点奖励、开战期间未编队或战况刷新时就有红点
	/// </summary>
	public  bool CheckGuildFightRedPoint()
	{
		// While IsWatching is set nothing shows. Otherwise, once the guild conditions hold, the
		// checks run in order: the five-o'clock reward, being unteamed during either fight phase,
		// and then the isMainUiRedPoint flags.
		bool isOpen = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty,null,null);

		if (IsWatching)
		{
			return false;
		}
		if(isOpen && !string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName) && StateData.limitState == GDLimitState.ok)
		{
			ReadFiveClockValue();
			if(CheckFiveClockRedPoint()) return true;    //五点奖励红点
			
			if((StateData.state == GDState.oneFight || StateData.state == GDState.twoFight ) //开战期间
			   && !IsSetTeam) return true;  											 //且没有编队
			
			if(isMainUiRedPoint==1) return true;
			// Any positive flag other than 1 lights the point only when a refresh moment has
			// passed since checkMainRedPointDateTime; that check may also schedule the next
			// timeout.
			if(isMainUiRedPoint>0 && CheckTimeIsRefreshTime()) 	return true;    //部落战场的战况战报刷新时间   
		}
		return false;
	}

	//检查是否到了部落战场的战况战报刷新时间
	bool  CheckTimeIsRefreshTime(){
		
		// Builds today's midnight and returns true as soon as a passed refresh time is later than
		// checkMainRedPointDateTime. Future offsets only schedule a timeout.
		DateTime nowTime = STime.getNowDateTime(0);
		DateTime nowTimeClear = new DateTime(nowTime.Year,nowTime.Month,nowTime.Day);
		int count = GuildBaseConfig.restTimeArr.Length;
		float nearest = float.MaxValue;
		for(int i=0;i<count;i++){
			// restTimeArr holds second offsets from local midnight; one timer is kept for the
			// earliest future refresh seen.
			DateTime changeTime = nowTimeClear.AddSeconds(GuildBaseConfig.restTimeArr[i]);
			if(changeTime <= nowTime){ 
				if(checkMainRedPointDateTime < changeTime)   
					return true;
			}else{
				// Whenever an offset is nearer than any seen so far, the pending
				// CheckMainUiRedPoint timeout is replaced, so after the loop the one left is for
				// the nearest future offset checked.
				float remainTime = (float)(changeTime - nowTime).TotalSeconds;
				if(remainTime < nearest){
					nearest = remainTime;
					if(SetTimeout.contains(this.CheckMainUiRedPoint))
						SetTimeout.remove(this.CheckMainUiRedPoint, false);
					SetTimeout.add(remainTime,this.CheckMainUiRedPoint, true, true);
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Timeout target; it dispatches the main-UI battleground red-point update with argument 2.
	/// </summary>
	void CheckMainUiRedPoint(){
		GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint,2);
	}

	//记录时间
	public void RecordTime()
	{
		// Stores the current time as text under PRE_TIME_KEY and flushes PlayerPrefs straight
		// away.
		PlayerPrefs.SetString(PRE_TIME_KEY,STime.getNowDateTime(0).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 是否在观战
	/// </summary>
	public bool IsWatching = true;
	/// <summary>
	/// 当前查看的战场
	/// </summary>
	public string currentBattleSid = string.Empty;
	/// <summary>
	/// 自己部落所在的战场
	/// </summary>
	public string battlefrontSid = string.Empty;

	/// <summary>
	/// Per-battlefield support usage: fid is the battle sid and count is the number of supports
	/// used.
	/// </summary>
	private List<GDSupportData> mSupportList = new List<GDSupportData>();
	/// <summary>
	/// 战场列表
	/// </summary>
	public List<string> BattleSids = new List<string>();
	/// <summary>
	/// 清除战场单击支持次数
	/// </summary>
	public void SupportClear()
	{
		mSupportList.Clear();
	}
	/// <summary>
	/// 获取领取助威次数（领取成功后直接添加到数据中）
	/// </summary>
	/// <param name="arr">Arr.</param>
	public void AddToSupport(ErlArray arr)
	{
		// Element 0 of arr is the battle sid and element 1 is its count, parsed from a string;
		// duplicates are appended rather than merged.
		mSupportList.Add(new GDSupportData(arr.Value[0].getValueString(),arr.Value[1].getValueString().ToInt()));
	}

	/// <summary>
	/// 是否可以战场支持
	/// </summary>
	/// <returns><c>true</c>, if support was caned, <c>false</c> otherwise.</returns>
	public bool CanSupportBy(string battleSid)
	{
		if (!string.IsNullOrEmpty(battleSid))
		{
			GDSupportData l = mSupportList.Find(x=>x.fid.Equals(battleSid));
			// Support is allowed when no record exists or the used count is below maxSupport. For
			// example, with maxSupport 3, counts 0 to 2 allow it and 3 blocks it. An empty sid
			// always gives false.
			if (l == null || l != null && GuildBaseConfig.maxSupport > l.count )
				return true;
		}
		return false;
	}

	/// <summary>
	/// 增加指定战场的已支持次数
	/// </summary>
	/// <param name="battleSid"></param>
	public void UseSupportCountBy(string battleSid, int count = 1)
	{
		// Adds to the first matching record, or creates one that starts at count.
		GDSupportData hsD = mSupportList.Find(l => l.fid.Equals(battleSid));
		if (hsD != null )
			hsD.count+=count;
		else
			mSupportList.Add(new GDSupportData(battleSid,count));
	}

	public int GetGuildSupportCountBy(string guildSid)
	{
		//ArmyRankList 是领取部落支持数目的存储地
		if (!string.IsNullOrEmpty(guildSid) && ArmyRankList.Count > 0)
		{
			// Reads the supportCount stored on the ranking entry; returns 0 for an empty sid, an
			// empty ranking or an unknown guild.
			GfArmyRankData arD = ArmyRankList.Find(l => l.uid.Equals(guildSid));//部落
			if (arD != null)
				return arD.supportCount;//战场支持  - 部落
		}
		return 0;
	}

	/// <summary>
	/// 改变部落支持数据
	/// </summary>
	/// <param name="guildSid"></param>
	public void ChangeGuildSupportCountBy(string guildSid, int count = 1)
	{
		// Changes the count in place without re-ranking; SetOneArmySupportCount is the path that
		// refreshes supportRank.
		if (!string.IsNullOrEmpty(guildSid) && ArmyRankList.Count > 0)
		{
			GfArmyRankData arD = ArmyRankList.Find(l => l.uid.Equals(guildSid));
			if (arD != null)
				arD.supportCount+=count;
		}
	}

	/// <summary>
	/// 是否是观众
	/// </summary>
	/// <returns><c>true</c>, if audience was ised, <c>false</c> otherwise.</returns>
	/// <param name="battleSid">Battle sid.</param>
	public bool IsAudience(string battleSid)
	{
		// Counts as audience unless the player's own battlefield is known and equals battleSid.
		if (string.IsNullOrEmpty(battlefrontSid) || !battleSid.Equals(battlefrontSid))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 是否是观众
	/// </summary>
	/// <returns><c>true</c> if this instance is audience; otherwise, <c>false</c>.</returns>
	public bool IsAudience()
	{
		// Applies the same test to the battlefield currently being viewed.
		return IsAudience(currentBattleSid);
	}

	/// <summary>
	/// 是否可以在长老外前往观战
	/// </summary>
	/// <returns><c>true</c> if this instance can goto audience; otherwise, <c>false</c>.</returns>
	public bool CanGotoAudience()
	{
		//未加入部落的玩家屏蔽

		if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sociaty,null,null))
			return true;
		// True only when the Sociaty function is not open.
		return false;
	}

	/// <summary>
	/// 通过部落Sid 获取单个部落排名数据
	/// </summary>
	/// <returns>The soceity rank by sid.</returns>
	/// <param name="guildSid">Guild sid.</param>
	public GfArmyRankData GetArmyRankBySid(string guildSid)
	{
		// Returns the first ranking entry whose uid matches, or null.
		if (string.IsNullOrEmpty(guildSid)) return null;
		
		if (ArmyRankList.Count > 0)
		{
			GfArmyRankData arD = ArmyRankList.Find(l=>l.uid.Equals(guildSid));
			return arD;
		}
		return null;
	}


	
	public GDSpeciaBuffConfig GetMyGuildSupportBuffConfig()
	{
		// The buff config key is "s" followed by the guild's supportRank, e.g. rank 2 looks up
		// "s2"; it returns null when the guild is not ranked.
		if (ArmyRankList.Count > 0)
		{
			string uid = SociatySystemModel.s_instance.m_sociatyID;
			GfArmyRankData arD = ArmyRankList.Find(l=>l.uid.Equals(uid));
			if (arD != null)
				return GameConfig.get<GDSpeciaBuffConfig>(string.Format("s{0}", arD.supportRank));
		}
		return null;
	}

	/// <summary>
	/// 增加部落支持(领取所谓的部落支持次数 - 存储战场内支持次数)
	/// </summary>
	/// <param name="armyid"></param>
	/// <param name="count"></param>
	public void SetOneArmySupportCount(string armyid,int count)
	{
		// Overwrites the count and then re-ranks the whole list, even when armyid was not found.
		GfArmyRankData arD = ArmyRankList.Find(l=>l.uid.Equals(armyid));
		//部落信息中存储 剩余支持次数
		if (arD != null)
			arD.supportCount = count;

		StorSupportRank();
	}

	/// <summary>
	/// 存储的是可用 - 剩余支持次数 ，保存的是排名，并不增加
	/// </summary>
	public void StorSupportRank()
	{
		// Dense ranking by supportCount, highest first, with ties sharing a rank. For example,
		// counts 5, 9, 5, 2 sort to 2, 5, 5, 9, and walking from the end gives 9 rank 1, both 5s
		// rank 2 and 2 rank 3.
		List<GDSupportData> SupportArmys = new List<GDSupportData>();
		for(int i=0;i<ArmyRankList.Count;i++)
		{
			SupportArmys.Add(new GDSupportData(ArmyRankList[i].uid, ArmyRankList[i].supportCount, i));
		}
		SupportArmys.Sort(delegate (GDSupportData x, GDSupportData y)
		                  {
			return x.count.CompareTo(y.count);
		});
		int currentBuff = 1;
		//从小到大排序，所以越到后面的次数越多
		for (int i = SupportArmys.Count - 1; i >= 0; i--)
		{
			// The rank only goes up when the count differs from the next higher one, which is what
			// gives tied counts the same rank.
			if (i != SupportArmys.Count - 1 && SupportArmys[i].count != SupportArmys[i + 1].count)
			{
				currentBuff ++;
			}
			// index is the entry's original position in ArmyRankList, so the rank goes back to the
			// right entry after sorting.
			ArmyRankList[SupportArmys[i].index].supportRank = currentBuff;//支持次数的排名
		}
	}
	
	/// <summary>
	/// 获得战场列表
	/// </summary>
	/// <returns>The armys from last matchs.</returns>
	public List<GDArmyData> GetArmysByBattleSid(string battleSid)
	{
		// With an empty sid it takes up to the first three match results; otherwise it collects
		// every result whose battleSid matches.
		List<GDArmyData> armys = new List<GDArmyData>();
		//如果是空的时候获得战场（消息没有传递过来的时候获得战场）
		if(string.IsNullOrEmpty(battleSid))
		{
			//获得前三（避免为空导致的崩溃）
			int end = 3;
			if(end>MatchResultList.Count)
				end = MatchResultList.Count;
			for(int i=0;i< end;i++)
			{
				armys.Add(MatchResultList[i]);
			}
		}
		else 
		{
			//返回传递过来的战场
			for(int i=0;i<MatchResultList.Count;i++)
			{
				if(MatchResultList[i].battleSid.Equals(battleSid))
					armys.Add(MatchResultList[i]);
			}
		}
		// If nothing matched, it falls back to the first three results, or fewer if the list is
		// shorter.
		if(armys.Count==0)
		{
			int i = 3;
			if(i>MatchResultList.Count)
				i = MatchResultList.Count;
			for(int l=0;l<i;l++)
			{
				armys.Add(MatchResultList[l]);
			}
		}
		return armys;
	}
	
	/// <summary>
	/// 获得当前战场的位置
	/// </summary>
	/// <returns>The current battle ground sid index.</returns>
	public int GetCurrentBattleGroundSidIndex()
	{
		// Gives 0 when no battlefield is selected, and -1 from IndexOf when the selected sid is
		// not in BattleSids.
		int index = 0;
		//如果不是空的时候去求当前战场的位置
		if(!string.IsNullOrEmpty(currentBattleSid))
			index =  BattleSids.IndexOf(currentBattleSid);
		return index;
	}

	/// <summary>
	/// 没次打完或者串门，清除部落的英雄列表
	/// </summary>
	public void ClearGuardHero()
	{
		// Resets every slot to an empty string rather than null.
		for (int i = 0; i < GuardHeros.Length; i++)
			GuardHeros[i] = "";
	}

}
