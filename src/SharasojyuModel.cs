/*
 * Client-side state for the Sharasojyu feature: ten production points and the heroes stationed on
 * them, the looted opponent, battle reports, daily counters and rank lists. Callers reach the
 * shared instance through s_instance. The constructor prepares one hero list per point slot and
 * registers Countdown with SetTimeout. OnRefreshProductionPointsInfo then rebuilds the point
 * slots, hero lists and selected-hero dictionary together. IsCanGet, HasResouceIdle,
 * HasGarrisonNum and Countdown all read that point list. The remaining methods convert hero
 * line-ups to and from delimited strings, pick NPC level, star and stage values, and format
 * elapsed times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SharasojyuModel : BaseModel, IIconTips
{
	/// <summary>
	/// Raw point record as received. m_productionSpeed is an int here, while ProductionPointInfo
	/// stores it as a float scaled down by m_rate.
	/// </summary>
	public class ProductionPointInfoFromServer	//客户端从服务器端收到的产出点信息原始格式类
	{
        public string m_uid = "";
        public string m_sid = "";
        public int m_fight = 0;
        public int m_productionSpeed = 0;
        public float m_cdLeftTimeToGain = 0;
        public float m_cdChangeTeamTime = 0;
		public int m_getCount = 0;
		public string m_type;
        public string m_itemSid;
        public List<string> m_heroUIDList=new List<string>();   //英雄列表，列表为空表示没有被抢占
    }

	/// <summary>
	/// The hero SID, level, star and stage lists run in parallel by index;
	/// GetCurrentOpponentRoleInfo reads m_heroLvList and m_heroStarsList at each index of
	/// m_heroSIDList, so they must be at least as long as it.
	/// </summary>
	public class LootInfoFromServer //客户端点击了可资源点后收到的目标对手的信息原始格式类
	{
        public string m_flag = "";
        public string m_playerUID = "";
        public string m_resourceUID = "";
		public string m_resourceSID = "";
        public string m_resourceType = "";
        public string m_resourceItemSID = "";
		public int m_lootResourceCount = 0;
		public string m_playerIcon = "";
        public string m_playerLevel = ""; 
        public string m_playerName = "";
        public string m_serverName = "";
		public string m_likingNum = "";
		public int m_fight = 0;
		public List<string> heroSkinList = new List<string>();
        public List<string> m_heroSIDList = new List<string>();
        public List<int> m_heroLvList = new List<int>();
        public List<int> m_heroStarsList = new List<int>();
		public List<int> m_heroStageList = new List<int>();
		public int m_canFlag = 0;
        public string m_npcSID = "";	//玩家的npc sid，如果所有string为空，表示已经死了
	}

	/// <summary>
	/// Only Production points are counted by Countdown, IsCanGet and HasGarrisonNum; HasResouceIdle
	/// also inspects Idle and Locked.
	/// </summary>
	public enum ProductionState			//产出点的状态
	{
		Idle,				//空闲
		Production,			//生产状态
		Locked,				//锁定状态（等级不够解锁）
		end
	}

	public enum SharasojyuUIType	//沙罗双树windows状态
	{
		Main,							//沙罗双树主界面
		SelectRolePanel,				//占领选择角色界面
		LootPointPanel,					//掠夺点面板
		MainFight,						//沙罗双树战斗界面
		BattlefieldReportPanel,			//战报面板
		CheckTeamPanel,					//查看队伍面板
		OfferARewardPanel,				//悬赏面板
		RankListPanel,					//排行榜面板
		end
	}

	/// <summary>
	/// 战斗记录信息
	/// </summary>
	public class FightInfo
	{
		public string m_lastFightTime;
		public string m_resourceType;
		public int m_lootCount;
		public int m_flag;
		public string m_fightDetail;
		public int m_state;
	}

	/// <summary>
	/// 数值计算时放大系数，前端除以这个数显示
	/// </summary>
	public static int m_rate = 100000;

	/// <summary>
	/// Each access asks Facade for the model again rather than caching it in a static field.
	/// </summary>
	public static SharasojyuModel s_instance
	{
		get
		{
			return Facade.getModuleModel<SharasojyuController, SharasojyuModel>();
		}
	}

	public GameOverData GameOverData;

	/// <summary>
	/// 战斗场景ID
	/// </summary>
	public const string m_fightSceneID = "1012";

	/// <summary>
	/// 当前产出点UID
	/// </summary>
	public string m_currentPointUID;

	/// <summary>
	/// 当前产出点SID
	/// </summary>
	public string m_currentPointSID;

	/// <summary>
	/// 排行榜最大条数
	/// </summary>
	public const int m_rankListMaxCount = 50;

	/// <summary>
	/// 如果发战斗就是1，SharasojyuMainNPCFightProcedure； 发送2 SharasojyuAllLootTotalFightProcedure 1 SharasojyuHangUpDefendFightProcedure 
	/// </summary>
	public SharasojyuFightEntrance entrance = SharasojyuFightEntrance.NONE;

	public bool m_isTips = false;//是否从红点探知，标记之


	public int m_getTargetType = 2;	//第二个参数传2，代表客户端只请求玩家之间的所有状况

	/// <summary>
	/// 产出点的信息
	/// </summary>
	public List<ProductionPointInfo> m_ProductionPointInfoList=new List<ProductionPointInfo>();
	/// <summary>
	/// Slot-level point state; OnRefreshProductionPointsInfo places one of these at index sid-1 in
	/// m_ProductionPointInfoList and fills unused slots with default instances.
	/// </summary>
	public class ProductionPointInfo 
	{
        public string m_uid = "";
        public string m_sid = "";
		public int m_fight = 0;
		private float _m_productionSpeed=0.0f;
        public float m_cdLeftTimeToGain = 0;
        public float m_cdChangeTeamTime = 0;
		public int m_getCount = 0;
		public string m_type;		
		public string m_itemSid;
		public int m_level;

        /// <summary>
        /// The setter takes the server's scaled integer and divides by m_rate, so the getter
        /// returns a different value than was assigned: assigning 250000 reads back as 2.5.
        /// </summary>
        public float m_productionSpeed {		//每秒产量，客户端自己算，为了平滑
			set{
				// The value is already a float here, so the division is floating-point and keeps
				// fractions below 1.
				float temp=0f;
				temp=value;
				_m_productionSpeed = temp /SharasojyuModel.m_rate;
			}
			get{
				return _m_productionSpeed;
			}
		}

		public int GetExp = 0;
        public List<HeroItemInfo> m_choosenHeroesList = new List<HeroItemInfo>();   //当前选择的英雄列表，列表为空表示没有被抢占

        /// <summary>
        /// A freshly constructed slot starts Locked, so placeholder slots added during a refresh
        /// count as locked unless replaced.
        /// </summary>
        public SharasojyuModel.ProductionState m_ProductionState = ProductionState.Locked;	//当前产出点状态，初始为锁定状态
		public int m_canGet = 1;  //0--不可以收获；1--可以收获
    }
	
	/// <summary>
	/// Counts config entries whose isShow equals 1; HasResouceIdle subtracts it from the point
	/// count so that many trailing slots are skipped.
	/// </summary>
	public int Hide_Count = 0;	//要隐藏的据点数量

	/// <summary>
	/// 当前搜索到的点面板数据，用于显示（提交掠夺发送的第三个参数为服务器keyString）
	/// </summary>
	public LootPointPanelView.LootPointPanelInfo m_searchedLootObjectInfo=new LootPointPanelView.LootPointPanelInfo();

/// <summary>
/// 占领据点面板选择的据点
/// </summary>
	public string m_ChooseLootProductionPoint="0";
	/// <summary>
	/// 英雄信息，用于显示在英雄面板上
	/// </summary>
	public class HeroItemInfo : Skin
	{
        public string m_SID;
        public string m_icon;
        public int m_level;
        public int m_star;
        public int m_stage;
		public int m_fighting;
		public bool isNpc = true;
	}


	public class PlayerInfo
	{		
		public string m_playerUID;
		public string m_playerName;
		public string m_playerIcon;
		public string m_level;
		public string m_serverID;
		public string m_serverName = "";	//服务器名称
		public int rank;
		public string unionName;
		public string power;	//战力
		public int applyFriendState = -1; //好友之前申请死亡状态： 0--不是好友；1--对方申请队伍
		public bool isFriend;
		public bool isBlack;
	}



	/// <summary>
	/// 保存客户端从服务器接收到的掠夺点信息原始顺序列表.
	/// </summary>
    public List<LootInfoFromServer> m_LootInfoFromServerList = new List<LootInfoFromServer>();

	/// <summary>
	/// 1：产出点面板；2：复仇板面板 ；3：战报面板；4:道具选择面板
	/// </summary>
	public int selectedRoleType=1;
	public bool isOpenLootPanel=false;

	public LootInfoFromServer m_currentOpponentInfo = new LootInfoFromServer();      //当前对手信息集合
	
	/// <summary>
	/// 当前掠夺的自愿类型
	/// </summary>
	public int m_lootResourceType=-1;
	/// <summary>
	/// 当前掠夺的资源ID
	/// </summary>
	public string m_lootResourceSID="101";

	/// <summary>
	/// 掠夺资源类型字典
	/// </summary>
	public Dictionary<string, ResourceTypeItem> m_ResourceTypeItemList = new Dictionary<string, ResourceTypeItem>();

	public Def.eFightType m_fightType = Def.eFightType.SharasojyuLootFight;

	/// <summary>
	/// Rebuilds the four role lists from the bag, then sorts each by Sid. The _callBack parameter
	/// is not used.
	/// </summary>
	public void OnInitHeroData(CallBack _callBack = null) //初始化所有的武将数据
	{
		List<RoleData> listAll = BagModel.inst.GetAllRoleDataInBag(0);
		// All four lists are cleared first so repeated calls do not accumulate duplicates.
		m_allRoleList.Clear();
		m_frontRoleList.Clear();
		m_middleRoleList.Clear();
		m_backRoleList.Clear();
		foreach (RoleData roleData in listAll)
		{
			m_allRoleList.Add(roleData);
			// A role whose position type is none of Near, Middle or Far still lands in
			// m_allRoleList but in no positional list.
			if (roleData.baseData.RolePosType == DefRole.eRolePosType.Near)
			{
				m_frontRoleList.Add(roleData);
			}
			else if (roleData.baseData.RolePosType == DefRole.eRolePosType.Middle)
			{
				m_middleRoleList.Add(roleData);
			}
			else if (roleData.baseData.RolePosType == DefRole.eRolePosType.Far)
			{
				m_backRoleList.Add(roleData);
			}
		}
		// OrderBy with ToList assigns new list objects, so a reference taken to one of these lists
		// before the call keeps the old, unsorted contents.
		m_allRoleList=m_allRoleList.OrderBy(c=>c.baseData.Sid).ToList();
		m_frontRoleList=m_frontRoleList.OrderBy(c=>c.baseData.Sid).ToList();
		m_middleRoleList=m_middleRoleList.OrderBy(c=>c.baseData.Sid).ToList();
		m_backRoleList=m_backRoleList.OrderBy(c=>c.baseData.Sid).ToList();
	}

	/// <summary>
	/// Filled only by OnInitHeroData; empty until it runs.
	/// </summary>
	public List<RoleData> m_allRoleList = new List<RoleData>();
	public List<RoleData> m_frontRoleList = new List<RoleData>();
	public List<RoleData> m_middleRoleList = new List<RoleData>();
	public List<RoleData> m_backRoleList = new List<RoleData>();

	/// <summary>
	/// 每个产出点上阵的英雄列表的数组，可从这个表里读取是否上阵及上阵了哪些角色
	/// </summary>
	public List<List<RoleData>> m_choosenHeroesList=new List<List<RoleData>>();	//当前选择的英雄列表，列表为空表示没有被抢占

	/// <summary>
	/// 客户端本地用一个字典记录我选择的所有英雄,key---英雄sid;value---英雄相关信息
	/// </summary>
	public Dictionary<string, RoleData> m_selectedHeroInfoDic=new Dictionary<string, RoleData>();

	/// <summary>
	/// 挂机防守时候保存的战斗界面的英雄信息，因为战斗界面客户端会修改这个数据，与保留会有影响，所以拷贝一下使用
	/// </summary>
	public List<RoleData> m_fightHeroInfoList=new List<RoleData>();

	/// <summary>
	/// 当前选择的产出点的下标
	/// </summary>
	public int m_currentPointIndex=0;

	/// <summary>
	/// 悬赏红点标示
	/// </summary>
	public int m_newOfferARewardNoticeState = 0;//0未出现,1已出现，2有可领取奖励

	public List<OfferARewardPanelView.RewardInfo> m_rewardListInfo = new List<OfferARewardPanelView.RewardInfo>();	//每日悬赏奖励接收状态
	public List<OfferARewardPanelView.ReleaseRewardInfo> m_releaseRewardListInfo = new List<OfferARewardPanelView.ReleaseRewardInfo>();	//每日悬赏奖励发布状态

	/// <summary>
	/// 排行刷新时间
	/// </summary>
	public string m_nextRankListUpdateTime="";

	/// <summary>
	/// 40,50,60级数据和总积分
	/// </summary>
	public List<RankListPanelView.RankListPanelInfo> m_rankLootList = new List<RankListPanelView.RankListPanelInfo>();
	public List<RankListPanelView.RankListPanelInfo> m_rankRevengeList = new List<RankListPanelView.RankListPanelInfo>();
	public List<RankListPanelView.RankListPanelInfo> m_rankReleaseList = new List<RankListPanelView.RankListPanelInfo>();

	public const int m_limitLevel=15;

	/// <summary>
	/// True at level 15 or higher; level 14 returns false.
	/// </summary>
	public bool CheckLevelLimit()
	{
		if (UserInfoModel.inst.Lv < m_limitLevel)
		{
			return false;
		}
		return true;
	}

	public bool IsChangeTeam;
	public int GarrisonNum;
	/// <summary>
	/// Counts producing points that hold at least one hero or a positive fight value; Idle and
	/// Locked points are never counted.
	/// </summary>
	public int HasGarrisonNum
	{
		get
		{
			int result = 0;
			foreach (var item in m_ProductionPointInfoList)
			{
				if (item.m_ProductionState == ProductionState.Production)
				{
					if (item.m_choosenHeroesList.Count > 0 || item.m_fight > 0)
					{
						result++;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// 战报红点标示:0未出现,1已出现，2有可领取奖励
	/// </summary>
	public int m_newBattleFieldReportNoticeState = 0;

	/// <summary>
	/// 战报信息
	/// </summary>
	public class BattleReportPlayerInfo
	{
		public string BattleLogId;
		public string m_lastLootTime;
		public string m_lastLootTimeUnix;
		public int m_lootResult;
		public string m_lootResourceType;
		public string m_lootResourceItemID;
		public int m_lootNumber;
		public int m_isRevenge;// 0--不是复仇；1--是复仇
		public int m_isReward = 0;// 0--没有领取；1--已经领取(仅对复仇战报有效)
		public string m_attackPlayerUID;			//掠夺方玩家UID
		public string skinSid;
		public string m_attackPlayerIcon;			//掠夺方玩家头像sid
		public string m_attackPlayerName;			//掠夺方玩家名字
		public int m_attackPlayerLv;				//掠夺方玩家等级

		public string m_playerUID;					//被掠夺方玩家UID
		public string m_playerIcon;					//被掠夺方玩家头像sid
		public string m_playerName;					//被掠夺方玩家名字
		public int m_playerLv;						//被掠夺方玩家等级

		public string m_server;						//被掠夺方区服
		public int m_lootTimeIndex;					//战报掠夺次数
		public List<string> m_heroSIDList = new List<string>();
		public List<int> m_heroLvList = new List<int>();
		public List<int> m_heroStarsList = new List<int>();
		/// <summary>
		/// 设置武将信息到数据
		/// </summary>
		/// <param name="str">String.</param>
		public void SetHeroInfo(string str)
		{
			// Cleared first so a call with no data leaves all three lists empty rather than stale.
			m_heroSIDList.Clear();
			m_heroLvList.Clear();
			m_heroStarsList.Clear();

			// Null, empty or "-1" means no heroes and leaves the lists empty.
			if (string.IsNullOrEmpty(str) || str.Equals("-1"))
			{

			}
			else
			{
				// Expected format is "sid,lv,star|sid,lv,star"; each entry needs at least three
				// comma fields, and extra fields are ignored. For "101,30,5" the lists get "101",
				// 30 and 5.
				string[] fightHeroInfo = str.Split('|');
				for (int i = 0, length = fightHeroInfo.Length; i < length; i++)
				{
					string[] info = fightHeroInfo[i].Split(',');
					m_heroSIDList.Add(info[0]);
					m_heroLvList.Add(Utils.StrToInt(info[1]));
					m_heroStarsList.Add(Utils.StrToInt(info[2]));
				}
			}
		}
	}

	/// <summary>
	/// 存储客户端记录的战报信息
	/// </summary>
	public List<BattleReportPlayerInfo> m_battleFieldReportList=new List<BattleReportPlayerInfo>();

	/// <summary>
	/// 斗争记录酬报面板的值
	/// </summary>
	public List<RevengePanelView.RevengePanelInfo> m_RevengePanelList = new List<RevengePanelView.RevengePanelInfo>();

	/// <summary>
	/// 复仇英雄UID
	/// </summary>
	public string m_currentRevengerUID;

	/// <summary>
	/// 复仇英雄名字
	/// </summary>
	public string m_currentRevengerName;

	/// <summary>
	/// 复仇战报ID
	/// </summary>
	public string m_currentRevengeLogId;

	/// <summary>
	/// 复仇道具ID
	/// </summary>
	public string m_currentRevengeItemUID;

	/// <summary>
	/// 剩余的悬赏奖励领取次数
	/// </summary>
	public int m_remainAccepteRewardCount;
	/// <summary>
	/// These properties only forward to the matching fields declared below, so the field and
	/// property always hold the same value.
	/// </summary>
	public int AllAccepteRewardCount
	{
		get{return m_allAccepteRewardCount;}
		set{m_allAccepteRewardCount=value;}
	}

	/// <summary>
	/// 剩余的世界掠夺总次数
	/// </summary>
	public int m_remainLootCount;
	public int AllLootCount
	{
		get{return m_allLootCount;}
		set{m_allLootCount=value;}
	}

	/// <summary>
	/// 剩余的悬赏奖励发布次数
	/// </summary>
	public int m_remainReleaseRewardCount;
	public int AllReleaseRewardCount
	{
		get{return m_allReleaseRewardCount;}
		set{m_allReleaseRewardCount=value;}
	}

	/// <summary>
	/// 剩余的目标刷新总次数
	/// </summary>
	public int m_remainRefreshLootObjectCount;
	public int AllRefreshLootObjectCount
	{
		get{return m_allRefreshLootObjectCount;}
		set{m_allRefreshLootObjectCount=value;}
	}
	/// <summary>
	/// 今日可购买的搜索次数上限
	/// </summary>
	public int m_MaxBuyLootCount;
	public int MaxBuyLootCount
	{
		get{return m_MaxBuyLootCount;}
		set{m_MaxBuyLootCount=value;}
	}
	/// <summary>
	/// 今日可购买的刷新次数上限
	/// </summary>
	public int m_MaxBuyRefreshLootObjectCount;
	public int MaxBuyRefreshLootObjectCount
	{
		get{return m_MaxBuyRefreshLootObjectCount;}
		set{m_MaxBuyRefreshLootObjectCount=value;}
	}
	/// <summary>
	/// 剩余的掠夺购买次数
	/// </summary>
	public int m_remainLootBuyCount;
	
	/// <summary>
	/// 剩余的目标刷新购买次数
	/// </summary>
	public int m_remainRefreshLootObjectBuyCount;
	
	/// <summary>
	/// 剩余的主界面防守挂机次数
	/// </summary>
	public int m_remainDefendCount;
	
	/// <summary>
	/// 总世界掠夺次数上限
	/// </summary>
	public int m_allLootCount;
	
	/// <summary>
	/// 总悬赏奖励发布次数上限
	/// </summary>
	public int m_allReleaseRewardCount;
	
	/// <summary>
	/// 总悬赏奖励领取次数上限
	/// </summary>
	public int m_allAccepteRewardCount;
	
	/// <summary>
	/// 总目标刷新总次数上限
	/// </summary>
	public int m_allRefreshLootObjectCount;

	/// <summary>
	/// 防守挂机次数上限
	/// </summary>
	public int m_MaxDefendCount;

	public int MaxDefendCount
	{
		get{return m_MaxDefendCount;}
		set{m_MaxDefendCount=value;}
	}

	public List<HeroItemInfo> CurrentRevengeRoleList;	//复仇方主角武将列表

	/// <summary>
	/// Returns 1 for a tip when IsCanGet finds a matching producing point, otherwise 0; args are
	/// ignored.
	/// </summary>
	public int GetIconShowTips(params object[] args)
	{
		if (IsCanGet()) return 1;
		return 0;
	}

	public bool IsVisible()
	{
		return true;
	}

	/// <summary>
	/// Exactly ten inner lists are created because OnRefreshProductionPointsInfo indexes
	/// m_choosenHeroesList[0..9] without adding to it.
	/// </summary>
	public SharasojyuModel()
	{
		for (int i = 0; i < 10; i++)
		{
			List<RoleData> list=new List<RoleData>();
			m_choosenHeroesList.Add(list);
		}
		// Countdown decrements each producing point's timer by 1 per call, so the timer values are
		// treated as whole seconds only if this fires once per second.
		SetTimeout.add(1f,Countdown,false,true);	//倒计时功能
	}

	public void OnInitCountData()
	{
	}

	/// <summary>
	/// 将敌方和我方的武将数据转换成字符串，敌我之间用!分隔
	/// </summary>
	public string OnConvertDataToString(List<RoleData> _listMe, RoleData[][][] _enemyRoles)
	{
		// Output format is "icon,level,star,stage,SID,fighting" entries joined by "|", with the
		// enemy side, then "!", then our side; OnConvertStringToData reads the same layout.
		StringBuilder builder = new StringBuilder();
		List<RoleData> enemyList = new List<RoleData>();
		// Only the first group of the first wave of enemy roles is serialized; any other index of
		// the jagged array is ignored.
		foreach (RoleData role in _enemyRoles[0][0])
		{
			enemyList.Add(role);
		}
		RoleSkinModel skinModel = RoleSkinModel.inst;

		for (int i = 0; i < enemyList.Count; i++)
		{
			HeroItemInfo info = new HeroItemInfo();
			info.m_icon = enemyList[i].Sid;
			info.m_level = enemyList[i].Lv;
			info.m_star = enemyList[i].Star;
			info.m_stage = enemyList[i].Stage;
			// info is passed by ref so DataAnalysisBy can fill m_SID, which nothing else in this
			// method sets before it is appended.
			skinModel.DataAnalysisBy(enemyList[i].Sid, ref info);
			info.m_fighting = enemyList[i].Fighting;
			builder.Append(info.m_icon).Append(",").Append(info.m_level).Append(",").Append(info.m_star).Append(",")
				.Append(info.m_stage).Append(",").Append(info.m_SID).Append(",").Append(enemyList[i].Fighting);
			if (i != enemyList.Count - 1) builder.Append("|");
		}

		// The "!" separator is written even when either side is empty, so the string always splits
		// into at least two parts.
		builder.Append("!");

		for (int i = 0; i < _listMe.Count; i++)
		{
			HeroItemInfo info = new HeroItemInfo();
			info.m_icon = _listMe[i].Sid;
			info.m_level = _listMe[i].Lv;
			info.m_star = _listMe[i].Star;
			info.m_stage = _listMe[i].Stage;
			skinModel.DataAnalysisBy(_listMe[i].Sid, ref info);
			info.m_fighting = _listMe[i].Fighting;
			builder.Append(info.m_icon).Append(",").Append(info.m_level).Append(",").Append(info.m_star).Append(",")
				.Append(info.m_stage).Append(",").Append(info.m_SID).Append(",").Append(_listMe[i].Fighting);
			if (i != _listMe.Count - 1) builder.Append("|");
		}
		return builder.ToString();
	}

	/// <summary>
	/// 将字符串解析为敌方和我方的武将数据
	/// </summary>
	public void OnConvertStringToData(string _data, out List<HeroItemInfo> _enemyData, out List<HeroItemInfo> _myData)
	{
		// Inverse of OnConvertDataToString; the string must contain "!" and each side must hold at
		// least one entry with six comma fields, since fields[1] through fields[5] are read
		// unconditionally.
		List<HeroItemInfo> enemyList = new List<HeroItemInfo>();
		List<HeroItemInfo> myList = new List<HeroItemInfo>();
		// An empty side splits into a single empty entry, so an empty line-up cannot be
		// round-tripped through these two methods.
		string[] sides = _data.Split('!');
		string[] enemyInfos = sides[0].Split('|');
		string[] myInfos = sides[1].Split('|');
		RoleSkinModel skinModel = RoleSkinModel.inst;

		for (int i = 0; i < enemyInfos.Length; i++)
		{
			HeroItemInfo info = new HeroItemInfo();
			string[] fields = enemyInfos[i].Split(',');
			info.m_icon = fields[0];
			info.m_level = Utils.StrToInt(fields[1]);
			info.m_star = Utils.StrToInt(fields[2]);
			info.m_stage = Utils.StrToInt(fields[3]);
			// The fifth field, the SID written by OnConvertDataToString, goes to DataAnalysisBy
			// rather than straight into m_SID.
			skinModel.DataAnalysisBy(fields[4], ref info);
			info.m_fighting = Utils.StrToInt(fields[5]);
			enemyList.Add(info);
		}

		for (int i = 0; i < myInfos.Length; i++)
		{
			HeroItemInfo info = new HeroItemInfo();
			string[] fields = myInfos[i].Split(',');
			info.m_icon = fields[0];
			info.m_level = Utils.StrToInt(fields[1]);
			info.m_star = Utils.StrToInt(fields[2]);
			info.m_stage = Utils.StrToInt(fields[3]);
			skinModel.DataAnalysisBy(fields[4], ref info);
			info.m_fighting = Utils.StrToInt(fields[5]);
			myList.Add(info);
		}

		_enemyData = enemyList;
		_myData = myList;
	}

	public int GetNPCLv(int userLv)
	{
		// The int overload of Random.Range excludes its upper bound, so the offset is -3 to 0 and
		// the level never rises above userLv. For userLv 20 the result is 17 to 20.
		int lv  = Mathf.Abs((userLv + UnityEngine.Random.Range(-3,1))); //上下3级
		// Abs turns a negative sum positive; only an exact 0 falls back to userLv. For userLv 2:
		// offsets -3,-2,-1,0 give 1, 2 (via fallback), 1, 2.
		lv = lv>0?lv:userLv;
		return lv;
	}

	/// <summary>
	/// Lazily filled by GetNPCStage on first use and never refreshed afterwards.
	/// </summary>
	List<SharasojyuNpcStageConfig> mNpcStageConfigList = new List<SharasojyuNpcStageConfig>();

	/// <summary>
	/// Falls back to star 1 when no RoleConfig exists for the SID.
	/// </summary>
	public int GetNPCStar(string heroSid)
	{		
		RoleConfig heroConfig = GameConfig.get<RoleConfig>(heroSid);
		if (heroConfig == null) return 1;
		return heroConfig.originalStar;
	}

	public int GetNPCStage(int userLv)
	{
		// Entries are copied in the config dictionary's enumeration order, and the bracket search
		// below treats that order as ascending by Lv.
		if (mNpcStageConfigList.Count == 0)
		{
			var stageConfig = Config.getConfig<SharasojyuNpcStageConfig>();
			foreach (SharasojyuNpcStageConfig one in stageConfig.Values)
				mNpcStageConfigList.Add(one);
		}
		
		// Each entry i covers levels from its Lv up to, but not including, the next entry's Lv;
		// the last entry covers everything reached after that. With Lv 1, 20 and 40 mapping to
		// stages 1, 2 and 3, level 25 gives 2 and level 50 gives 3. A level below the first Lv
		// matches no bracket and gets the last stage, 3. An empty config returns 1.
		int COUNT = mNpcStageConfigList.Count;
		for (int i = 0; i < COUNT; ++i)
		{
			if (i == (COUNT-1)) { return mNpcStageConfigList[i].Stage; }
			if (userLv >= mNpcStageConfigList[i].Lv && userLv < mNpcStageConfigList[i+1].Lv) { return mNpcStageConfigList[i].Stage; }
		}
		return 1;
	}

	/// <summary>
	/// Builds "sid,lv,star" entries joined by "|" from the revenge list when isRevenge is true,
	/// otherwise from m_currentOpponentInfo; returns an empty string when the chosen source is null
	/// or empty.
	/// </summary>
	public string GetCurrentOpponentRoleInfo(bool isRevenge)
	{
		string result=string.Empty;
		if (isRevenge)	//复仇方
		{
			if (CurrentRevengeRoleList != null && CurrentRevengeRoleList.Count > 0)
			{
				for (int i = 0; i < CurrentRevengeRoleList.Count; i++)
				{
					result += CurrentRevengeRoleList[i].m_SID + "," + CurrentRevengeRoleList[i].m_level + "," + CurrentRevengeRoleList[i].m_star;
					if (i != (CurrentRevengeRoleList.Count - 1)) result += "|";
				}
			}
		}
		else	//非复仇方
		{
			if (m_currentOpponentInfo != null)
			{
				List<string> heroSIDList = m_currentOpponentInfo.m_heroSIDList;
				List<int> heroLvList = m_currentOpponentInfo.m_heroLvList;
				List<int> heroStarsList = m_currentOpponentInfo.m_heroStarsList;

				if (heroSIDList != null && heroSIDList.Count > 0)
				{
					for (int i = 0; i < heroSIDList.Count; i++)
					{
						// The level and star lists are indexed with the SID list's index, so they
						// must be at least as long.
						result += heroSIDList[i] + "," + heroLvList[i] + "," + heroStarsList[i];
						if (i != (heroSIDList.Count - 1)) result += "|";
					}
				}
			}
		}
		return result;
	}

	/// <summary>
    /// 通过传入的参数确定返回的信息
	/// </summary>
	/// <returns></returns>
	public bool IsCanGet()
	{
		// Returns true as soon as any producing point has m_canGet equal to 0; idle or locked
		// points are ignored regardless of m_canGet.
		for (int i = 0; i < m_ProductionPointInfoList.Count; i++)
		{
			if (m_ProductionPointInfoList[i].m_ProductionState == ProductionState.Production)
			{
				if (m_ProductionPointInfoList[i].m_canGet == 0) return true;	//0--不可以收获；1--可以收获
			}
		}
		return false;
	}

	public bool HasResouceIdle()
	{
		// The last Hide_Count slots are excluded from the scan; with ten slots and Hide_Count 2,
		// only indices 0 to 7 are checked.
		int index = m_ProductionPointInfoList.Count - Hide_Count;
		int roleCount = BagModel.inst.RoleDataList.Count;
		// If every role in the bag is already stationed, no point can be staffed, so the scan is
		// skipped.
		if (roleCount <=  m_selectedHeroInfoDic.Count) return false;
		int occupationCount = 0;
		string tempSID="";
        for (int j = 0; j < index; j++)
        {
			if (m_ProductionPointInfoList[j].m_ProductionState == ProductionState.Idle) return true;	//有空余位置	
			if (m_ProductionPointInfoList[j].m_ProductionState == ProductionState.Locked)	//没解锁的判断是否可以解锁
			{
				// A placeholder slot has an empty sid, so its config key falls back to its 1-based
				// position: index 4 looks up "5".
				if(m_ProductionPointInfoList[j].m_sid!="")
					tempSID = m_ProductionPointInfoList[j].m_sid;
				else 
					tempSID=(j+1).ToString();
				SharasojyuConfig config = Config.get<SharasojyuConfig>(tempSID);
				// The comparison is strict: a player exactly at config.Level does not count as
				// able to unlock.
				if (config != null && UserInfoModel.inst.Lv > config.Level)
				{
					return true;	//玩家等级达到要求，可以解锁
				}
			}
        }
		return false;
	}

	/// <summary>
	/// 倒计时功能
	/// </summary>
	private void Countdown()
	{
		// Only producing points tick down; other points keep their timer unchanged.
		for (int i = 0; i < m_ProductionPointInfoList.Count; i++)
		{
			if (m_ProductionPointInfoList[i].m_ProductionState == ProductionState.Production)
			{
				m_ProductionPointInfoList[i].m_cdLeftTimeToGain--;
				// The window (-1, 0] makes the red-point event fire on the tick where the timer
				// reaches zero and not on later ticks: 1 becomes 0 and fires, 0 becomes -1 and
				// does not. A fractional start like 0.5 fires at -0.5.
				if (m_ProductionPointInfoList[i].m_cdLeftTimeToGain <= 0 && m_ProductionPointInfoList[i].m_cdLeftTimeToGain > -1)
				{
					Log.l("沙罗双树可以收获了");
                    GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
				}
			}
		}
	}

	/// <summary>
	/// 刷新据点信息
	/// </summary>
	/// <param name="_list"></param>
	public void OnRefreshProductionPointsInfo(List<ProductionPointInfo> _list)
	{
		// All three collections are rebuilt together, so stationed heroes, selected-hero keys and
		// slot positions stay consistent after a refresh.
		m_ProductionPointInfoList.Clear();
		m_selectedHeroInfoDic.Clear();
		// Needs the ten inner lists created in the constructor; it clears them rather than
		// replacing them.
		for (int i = 0; i < 10; i++) 
		{
		 	m_ProductionPointInfoList.Add(new ProductionPointInfo());
			m_choosenHeroesList[i].Clear();
		}
		int index=0;
		for (int i = 0, COUNT = _list.Count; i < COUNT; i++)
		{
			// Points with an empty sid in the input are dropped, leaving that slot as a default
			// Locked placeholder.
			if (!_list[i].m_sid.Equals(string.Empty))
			{
				// The sid is 1-based and must parse to 1 through 10: sid "3" lands in slot 2.
				index= Utils.StrToInt(_list[i].m_sid)-1;
				m_ProductionPointInfoList[index] = _list[i];
				if (!_list[i].m_sid.Equals(string.Empty))
				{
					for (int j = 0, length = _list[i].m_choosenHeroesList.Count; j < length; j++)
					{
						m_choosenHeroesList[index].Add(BagModel.inst.GetRoleDataBySid(_list[i].m_choosenHeroesList[j].m_SID));
						// Dictionary.Add throws on a duplicate key, so each hero SID may appear
						// only once across all incoming points.
						m_selectedHeroInfoDic.Add(_list[i].m_choosenHeroesList[j].m_SID, BagModel.inst.GetRoleDataBySid(_list[i].m_choosenHeroesList[j].m_SID));
					}
				}
			}

		}
		// Recomputed on every refresh by checking config ids "1" up to the config count; each id
		// in that range must exist, since isShow is read without a null check.
		Hide_Count = 0;
		for (int i = 0; i < GameConfig.getCount<SharasojyuConfig>(); i++)
		{
			if (GameConfig.get<SharasojyuConfig>((i + 1).ToString()).isShow == 1)
				Hide_Count++;
		}
	}


	/// <summary>
	/// 将时间转化成相对于现在的格式
	/// </summary>
	/// <param name="_time"></param>
	/// <returns></returns>
	public string OnTimeFormat(string _time)
	{
		// The input is a Unix timestamp string; it is compared against the current Unix time.
		string result="";
		long beginYear=STime.getNowUnixTime();


		// The elapsed seconds are formatted as "h:m:s" and split, and the hour and minute fields
		// are then compared against "00".
		string formatTime = Utils.SecondFormat(beginYear - Utils.StrToLong(_time), "h:m:s");
		string[] formatArray=formatTime.Split(':');
		// Under one hour elapsed, the minute count is shown, or the one-minute text when the
		// minute field is also "00".
		if (formatArray[0].Equals("00"))	//小时为0，表示在nhour内
		{
			result=formatArray[1]+Lang.get("tips_minsBefore");
			if(formatArray[1].Equals("00")) result=Lang.get("tips_oneMinBefore");//分钟为0，表示在1分钟内
		}
		else
		{
			// At an hour or more, the calendar fields of now and the past time are subtracted
			// separately, not the elapsed total. For 10:05 on day 3 against 23:50 on day 2, the
			// day difference is 1, so the result reads as one day before.
			var dt=Utils.UnixTimeToDateTime(beginYear);
			var dt2=Utils.UnixTimeToDateTime(Utils.StrToLong(_time));
			int year=dt.Year-dt2.Year;
			int month=dt.Month-dt2.Month;
			int day=dt.Day-dt2.Day;
			int hour=dt.Hour-dt2.Hour;
			// Branches are checked from the smallest unit up; the first case prints the formatted
			// hour field, the others print the raw field difference.
			if(year<1&&month<1&&day<1&&hour<1)
			{
				result=formatArray[0]+Lang.get("tips_hoursBefore");
			}
			else if(year<1&&month<1&&day<1)
			{
				result=hour+Lang.get("tips_hoursBefore");
			}
			else if(year<1&&month<1)
			{
				result=day+Lang.get("tips_daysBefore");
			}
			else if(year<1)
			{
				result=month+Lang.get("tips_monthsBefore");
			}
			else 
			{
				result=year+Lang.get("tips_yearsBefore");
			}
		}
		return result;
	}
}
