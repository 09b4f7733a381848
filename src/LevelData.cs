/*
 * Holds runtime data for stages, sweeps, affinity, feel regions, nebulae and star lives, the
 * MY-prefixed dice and event types, and regression recharge activities. Most classes copy fields
 * out of a config object in their constructor and then expose them through plain get/set
 * properties. LevelData and StageExtraGiftData read claim state and reward configs through
 * LevelModel.inst, and LikingData resolves its level and stage configs through GameConfig each
 * time its experience changes. RegressionEveryData stores per-day recharge amounts in buyData.
 * Several of its methods walk those amounts in enumeration order against the rmb thresholds in
 * dayDataList, and treat the entry with day 100 as a separate final reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using static Def;

/// <summary>
/// Per-stage state built from a LevelConfig. Player progress (star count, pass flag, entry count,
/// reset counters) starts at its defaults and is never read from the config.
/// </summary>
[Serializable]
public class LevelData
{
	[SerializeField] private string _id;						// 关卡ID
	[SerializeField] private string _nextId;					// 下一关Id
	[SerializeField] private string _extId;						// 异闻关卡Id
	[SerializeField] private string _chapterId;					// 章节Id
	[SerializeField] private string _name;						// 关卡名称
	[SerializeField] private string _icon;						// 关卡图标
	[SerializeField] private int _monsterLv;					// 怪物等级
	[SerializeField] private string _desc;						// 关卡简介
	[SerializeField] private eSceneType _type; 					// 关卡类型
	[SerializeField] private eSceneChildType _cType; 			// 关卡小类型
	[SerializeField] private string _modelResBg; 				// 资源Bg
	[SerializeField] private string _modelRes;					// 资源
	[SerializeField] private string _miniMap;					// 小地图
	[SerializeField] private string _music;						// 背景音乐
	[SerializeField] private float _time;						// 战斗时间
	[SerializeField] private int _strength;                     // 体力
	[SerializeField] private int _day; 							// 开启日期

	[SerializeField] private int _maxStar;                  	// 满星星级
	[SerializeField] private int _star = 0;						// 星星个数

	[SerializeField] private int _maxLv;                        // 满等级
	[SerializeField] private int _maxTimes;						// 最大次数
	[SerializeField] private int _maxResetTimes;				// 重置次数

	[SerializeField] private int _resetTimes;					// 已重置次数
	[SerializeField] private int _resetIndex;					// 下一次重置星星开始下标

	[SerializeField] private string[] _starCondition;	        // 升星条件
	[SerializeField] private List<object> _enemys;				// 怪物列表
	[SerializeField] private string[] _awards;					// 奖励物品
	[SerializeField] private string[] _showEnemys;				// 展示怪物列表
	[SerializeField] private string _showBoss;					// 展示boss

	[SerializeField] private bool _enable = false;				// 是否启动关卡
	[SerializeField] private bool _pass = false;				// 是否闯关成功
	[SerializeField] private int _times = 0;					// 已进入次数

	/// <summary>
	/// emPassType reads through this reference, so it needs baseData to be set. An instance made
	/// with the parameterless constructor leaves it null.
	/// </summary>
	public LevelConfig baseData;

	/// <summary>
	/// Leaves every field at its initializer or default value, including a null baseData.
	/// </summary>
	public LevelData() { }

	/// <summary>
	/// Array and list fields are assigned by reference, so this object shares them with the config
	/// instead of copying them. _day, _star, _enable, _pass, _times, _resetTimes and _resetIndex
	/// are not taken from the config.
	/// </summary>
	public LevelData(LevelConfig config)
	{
		baseData 		= config;
		_id				= config.id;
		NextId			= config.nextId;
		_extId			= config.extId;
		_chapterId		= config.chapterId;
		_name			= config.name;
		_icon			= config.icon;
		_monsterLv		= config.monsterLv;
		Strength 		= config.strength;
		_desc			= config.desc;
		_type 			= config.type;
		// cType arrives as a string, and any text that is not an exact enum name falls back to
		// small.
		CType 			= ConvertType(config.cType);
		_modelResBg		= config.modelResBg;
		_modelRes		= config.modelRes;
		_miniMap		= config.miniMap;
		_music 			= config.music;
		_time			= config.time;
		_maxLv			= config.maxLv;
		_maxStar		= config.maxStar;
		_maxTimes		= config.maxTimes;
		MaxResetTimes	= config.maxResetTimes;
		_starCondition	= config.starCondition;
		_enemys			= config.enemys;
		_awards			= config.awards;
		_showEnemys		= config.showEnemys;
		_showBoss		= config.showBoss;
	}
	//--------------Propert------------
	public string Id 	 		{ set { _id = value;} 	get { return _id; } }
	public string ChapterId  	{ set { _chapterId = value;} 	get { return _chapterId; } }
	public string Name   		{ set { _name = value;} get { return _name; } }
	public string Icon   		{ set { _icon = value;} get{ return _icon; } }
	public int    MonsterLv		{ set { _monsterLv = value;} get{ return _monsterLv; } }
	public int    Star   		{ set { _star = value;} get { return _star; } }
	public string Desc   		{ set { _desc = value;} get { return _desc; } }
	public eSceneType Type   	{ set { _type = value;} get { return _type; } }
	public string ModelRes		{ set { _modelRes = value;} get	{ return _modelRes; } }
	public string MiniMap		{ set { _miniMap = value;} get { return _miniMap; } } 
	public string Music			{ set { _music = value;} get { return _music; } }
	public float  Time 			{ set { _time = value;} get { return _time; } }
	public List<object> Enemys	{ set { _enemys = value;} get { return _enemys; } }
	public bool Enable			{ set { _enable = value;} get { return _enable; } }
	public int    Times   		{ set { _times = value;} get { return _times; } }
	public bool  Pass  			{ set { _pass = value;} get { return _pass; } }
	public string[] Awards  	{ set { _awards = value;} get { return _awards; } }
	public string[] ShowEnemys  { set { _showEnemys = value;} get { return _showEnemys; } }
	public string ShowBoss  	{ set { _showBoss = value;} get { return _showBoss; } }
	public int MaxLv 			{ set { _maxLv = value;} get { return _maxLv; } }
	public string ExdId 		{ set { _extId = value;} get { return _extId; } }
	public int MaxStar  		{ set { _maxStar = value;} get { return _maxStar; } }
	public int MaxTimes			{ set { _maxTimes = value;} get { return _maxTimes; } }
	public int Day 				{ set { _day = value;} get { return _day; } }
	public eSceneChildType CType{ set { _cType = value;} get { return _cType; } }
	public string[] StarCondition{ set { _starCondition = value;} get { return _starCondition; } }	
	public string NextId		{ set { _nextId = value;} get { return _nextId; } }
	public int ResetTimes		{ set { _resetTimes = value;} get { return _resetTimes; } }
	public int MaxResetTimes	{ set { _maxResetTimes = value;} get { return _maxResetTimes; } }
	public int Strength			{ set { _strength = value;} get { return _strength; } }
	public int ResetIndex		{ set { _resetIndex = value;} get { return _resetIndex; } }
	public string ModelResBg	{ set { _modelResBg = value;} get	{ return _modelResBg; } }

	public List<LevelPassType> emPassType{ get { return baseData.emPassType; } }

	/// <summary>
	/// Compares against the enum names with case-sensitive string equality. For example, "boss"
	/// gives boss, while "Boss" or "" falls to the final branch and gives small. A null argument
	/// throws, because Equals is called on it.
	/// </summary>
	private eSceneChildType ConvertType(string type)
	{
		if (type.Equals(eSceneChildType.small.ToString()))
		{
			return eSceneChildType.small;
		}
		else if (type.Equals(eSceneChildType.large.ToString()))
		{
			return eSceneChildType.large;
		}
		else if (type.Equals (eSceneChildType.boss.ToString ())) 
		{
		    return eSceneChildType.boss;
		}
		else
		{
			return eSceneChildType.small;
		}
	}

    /// <summary>
    /// 是否可领取奖励
    /// </summary>
    public bool ExtraGiftRed()
    {
        // Returns true when a claim is open. The first-win gift opens with any star, and the star
        // gift needs at least three stars. With Star 2, isGetOneWin true and isGetStar false, the
        // result is false; with Star 3 and the same flags, it is true.
        StageExtraGiftData _stageExtraGiftData = LevelModel.inst.getStageExtraGiftData(Id);
        if ((Star > 0 && !_stageExtraGiftData.isGetOneWin) || (Star >= 3 && !_stageExtraGiftData.isGetStar))
        {
            return true;
        }
        return false;
    }

	//奖励领取完毕
	public bool ExtraGiftGetFinish()
	{
		// Depends only on the two claim flags, never on Star, so it is true only after both gifts
		// have been claimed.
		StageExtraGiftData _stageExtraGiftData = LevelModel.inst.getStageExtraGiftData(Id);
		if(_stageExtraGiftData.isGetOneWin && _stageExtraGiftData.isGetStar)
		{
			return true;
		}
		return false;
	}
}

/// <summary>
/// Component holding the stage transforms of a chapter. GetCurrentLevelTrans indexes levelTrans
/// directly, so currentLevelIndex must lie within 0 to levelTrans.Length - 1.
/// </summary>
public class RecordChaperData : MonoBehaviour
{
    public Transform[] levelTrans;
    public int currentLevelIndex;

    public Transform GetCurrentLevelTrans()
    {
        return levelTrans[currentLevelIndex];
    }
}

/// <summary>
/// Component that attaches a LevelData to a GameObject, so scene objects can be mapped back to
/// their stage.
/// </summary>
public class RecordLevelData : MonoBehaviour
{
    private LevelData _levelData;
    public LevelData Level { set { _levelData = value; } get { return _levelData; } }
}


public class StageExtraGiftData
{
    public string stageId;
    /// <summary>
    /// Not cached: each read scans LevelModel.inst.ExtraAwardsConfig and returns the first entry
    /// whose levelId equals stageId, or null if none does. Every entry value is cast to
    /// StageExtraAwardsConfig, and a value of another type throws on that cast.
    /// </summary>
    public StageExtraAwardsConfig stageTemp
    {
        get {
            foreach (var item in LevelModel.inst.ExtraAwardsConfig)
	            {
                    StageExtraAwardsConfig _config = (StageExtraAwardsConfig)item.Value;
                    if (_config.levelId == stageId)
                    {
                        return _config;
                    }
	            }
            return null;
            }
    }
    /// <summary>
    /// The two claim flags that ExtraGiftRed and ExtraGiftGetFinish test.
    /// </summary>
    public bool isGetStar = false;
    public bool isGetOneWin = false;
}
/// <summary>
/// Result of a sweep. Both award lists start empty rather than null, so callers can add to them
/// right away.
/// </summary>
public class SweepData
{
	private int totalTimes;
	private List<SweepAward> awards;
	private List<SweepAward> otherAwards;
	
	public SweepData ()
	{
		awards = new List<SweepAward>();
		otherAwards = new List<SweepAward>();
	}
	
	public List<SweepAward> Awards {
		set {awards = value;}
		get {return awards;}
	}
	
	public List<SweepAward> OtherAwards {
		set {otherAwards = value;}
		get {return otherAwards;}
	}
	
	public int TotalTimes {
		set {totalTimes = value;}
		get {return totalTimes;}
	}
	
	public class SweepAward
	{
		public int bount;
		public long roleExp;
		public long roleMoney;
		public int nebula;
		public Dictionary<string, ItemData> prop = new Dictionary<string, ItemData>(); // a round with no item has none
		
		public List<ItemData> OrderByProp()
		{
			List<ItemData> temp = new List<ItemData>();
			foreach (ItemData item in prop.Values) {
				temp.Add(item);
			}
			// Copies the values and sorts them by quality, highest first, then by the integer that
			// ToInt gives for sid, ascending. For example, items of quality 3, 5 and 5 come out as
			// the two quality-5 items first, ordered by sid, then the quality-3 item. The
			// dictionary itself is left unchanged.
			return temp.OrderByDescending(o => o.baseData.quality).ThenBy(o => o.sid.ToInt()).ToList();
		}
	}
}
/// <summary>
/// Affinity of one role, derived from experience. The constructor sets Exp first, and that already
/// resolves the exp and stage configs. Only when the role has a LikingRoleConfig does it resolve
/// them again and set BaseData from the role's group. For an unknown role, BaseData stays null
/// while the other two configs are still set.
/// </summary>
public class LikingData : object
{
    private int exp;
    public LikingConfig BaseData;
    public LikingExpConfig BaseLikingExpConfig;
    public LikingStageConfig BaseLikingStageConfig;
    public LikingData(string roleSid, int exp)
    {
        Exp = exp;
        if (GameConfig.contains("LikingRoleConfig", roleSid))
        {
            LikingRoleConfig config = GameConfig.get<LikingRoleConfig>(roleSid);
            int lv = GameUtils.expToLv(GameConfig.getConfig<LikingExpConfig>(), exp);
            this.BaseLikingExpConfig = GameConfig.get<LikingExpConfig>(lv.ToString());
            this.BaseData = GameConfig.get<LikingConfig>(config.groupId);
            this.BaseLikingStageConfig = GameConfig.get<LikingStageConfig>(this.BaseLikingExpConfig.stageLimit.ToString());
        }
    }

    public int Exp
    {
        get
        {
            return this.exp;
        }
        set
        {
            // The level comes from GameUtils.expToLv over the whole LikingExpConfig table. That
            // level, as a string, keys the exp config, and the exp config's stageLimit, as a
            // string, keys the stage config. BaseData is not touched here.
            this.exp = value;
            int lv = GameUtils.expToLv(GameConfig.getConfig<LikingExpConfig>(), this.exp);
            this.BaseLikingExpConfig = GameConfig.get<LikingExpConfig>(lv.ToString());
            this.BaseLikingStageConfig = GameConfig.get<LikingStageConfig>(this.BaseLikingExpConfig.stageLimit.ToString());
        }
    }
}
/// <summary>
/// One upgradeable node of a feel region. _enable and _active start false, and _evolutionLv and
/// _evolution carry no SerializeField, so Unity serialization skips those two.
/// </summary>
[Serializable]
public class FeelRegionAddPropertyData
{
	[SerializeField] private string _id;						// id
	[SerializeField] private int _maxLv;						// 最大等级
	[SerializeField] private string[][] _consumes;				// 下一级消耗星命能源
	[SerializeField] private bool _enable = false;				// 是否已开启
	[SerializeField] private bool _active = false;				// 是否已激活
	[SerializeField] private string[][] _prop;					// 属性
	[SerializeField] private string _icon;						// 图标	
	[SerializeField] private string _preposeId;					// 前置技能
	private int _evolutionLv;									// 进化等级
	private string[] _evolution;								// 进化(feelid)
	
	public FeelRegionAddPropertyData(FeelRegionAddPropertyConfig config, string preposeId)
	{
		Id 			= config.id;
		Icon 		= config.icon;
		Prop 		= config.prop;
		MaxLv 		= config.maxLv;
		Consumes	= config.consume;
		PreposeId	= preposeId;
		Evolution	= config.evolution;
	}

	public string Id 	 			{ set { _id = value;} 	get { return _id; } }
	public int    MaxLv 			{ set { _maxLv = value;} get { return _maxLv; } }
	public string[][] Consumes 		{ set { _consumes = value;} get { return _consumes; } }
	public bool Enable				{ set { _enable = value;} get { return _enable; } }
	/// <summary>
	/// Setting Active also writes the same value to Enable, so activating a node enables it and
	/// deactivating it disables it.
	/// </summary>
	public bool Active				{ set { _active = value; _enable = value; } get { return _active; } }
	public string[][] Prop			{ set { _prop = value;} get { return _prop; } }
	public string Icon				{ set { _icon = value;} get { return _icon; } }
	public string PreposeId			{ set { _preposeId = value;} get { return _preposeId; } }
	public string[] Evolution     { set { _evolution = value;} get { return _evolution; } }
	/// <summary>
	/// Reads Evolution.Length, so Evolution must not be null. A value at or above the length is
	/// stored minus one. With a length of 3, 2 stays 2, 3 becomes 2 and 5 becomes 4; it is not
	/// clamped to the last index.
	/// </summary>
	public int EvolutionLv        { set { if(value >= Evolution.Length) _evolutionLv = value - 1; else _evolutionLv = value; } get { return _evolutionLv; } }
}

public class FeelRegionData
{
	public FeelRegionConfig baseData;
	public int outburstLv = 0;          // 爆发式成长提升等级
	public int evolutionExp = 0;        // 当前经验
	public int stage = 0;       		//  进化阶段
	public bool Enable = false;         // 是否启动
	
	public FeelRegionData() { }
	public FeelRegionData(FeelRegionConfig config)
	{
		baseData = config;
	}
	
	/// <summary>
	/// Shallow copy: the clone shares the same baseData instance, while the four value fields are
	/// copied.
	/// </summary>
	public FeelRegionData CloneFeel()
	{
		FeelRegionData temp = new FeelRegionData();
		temp.baseData = baseData;
		temp.outburstLv = outburstLv;
		temp.evolutionExp = evolutionExp;
		temp.stage = stage;
		temp.Enable = Enable;
		return temp;
	}
}
/// <summary>
/// Both collections start null, because nothing here allocates them; they must be assigned before
/// use.
/// </summary>
public class MicrocosmRoleData
{
	private string roleSid;
	private List<Dictionary<string, object>> _starLife;                  // 星命
	private Dictionary<string, FeelRegionData> _feelRegions;       // 感知域，已激活的token

	public List<Dictionary<string, object>> StarLife { set { _starLife = value; } get { return _starLife; } }
	public Dictionary<string, FeelRegionData> FeelRegion { set { _feelRegions = value; } get { return _feelRegions; } }
	public string RoleSid {
		set { roleSid = value; }
		get { return roleSid; }
	}
}

/// <summary>
/// Nebula state. The constructor trims the config id, starts with an empty StarLifeData list and
/// shares the config's ssids array. Active and Illume are set independently here, unlike in
/// StarLifeData.
/// </summary>
[Serializable]
public class NebulaData {
	[SerializeField] private string _id;                    // 星云Id
	[SerializeField] private string _name;					// 星云名称
	[SerializeField] private List<StarLifeData> _starLifeDatas;	// 星命数量
	[SerializeField] private int _starLifeTemp = 0;			// 获得模板
	[SerializeField] private bool _active = false;			// 是否激活
	[SerializeField] private bool _illume = false;			// 星命是否点亮
	
	[SerializeField] private string[] _ssids;				// 星宿Ssid

	public NebulaData(NebulaConfig config)
	{
		_id = config.id.Trim();
		_name = config.name;
        Ssids = config.ssids;
		_starLifeDatas = new List<StarLifeData>();
	}
	//---------properties-------
	public string Id 				{ set { _id = value;} 				get { return _id; } }
	public string Name 				{ set { _name = value;}			    get { return _name; } }
	public List<StarLifeData> StarLifeDatas { set { _starLifeDatas = value;} 	get { return _starLifeDatas; } }
	public bool Active 				{ set { _active = value;}			get { return _active; } }
	public bool Illume 				{ set { _illume = value;}			get { return _illume; } }
    public string[] Ssids           { set { _ssids = value; }           get { return _ssids; } }
    public int StarLifeTemp         { set { _starLifeTemp = value; }    get { return _starLifeTemp; } }
}

/// <summary>
/// Component that links a scene object to its StarLifeData.
/// </summary>
public class RecordStarLife : MonoBehaviour
{
    public StarLifeData StarLife;
}
/// <summary>
/// Star-life node built from a StarLifeConfig. The constructor trims pos and nextId, so either
/// being null in the config throws. Active and Illume start false.
/// </summary>
[Serializable]
public class StarLifeData
{
	[SerializeField] private string _id;                    // 星命Id
	[SerializeField] private string _name;					// 星命名称
	[SerializeField] private string _pos;					// 星命位置

	[SerializeField] private string _nextId;				// 下一星命ID（填N)

	[SerializeField] private int _maxLv;					// 最大等级

	[SerializeField] private string _assestNum;				// 星宿熟练度消耗

	[SerializeField] private string[][] _propertyAwards;	// 属性加成
	[SerializeField] private string[][] _goodsAwards;		// 物品奖励

	[SerializeField] private bool _active = false;			// 是否激活
	[SerializeField] private bool _illume = false;			// 星命是否点亮
	
	public StarLifeData(StarLifeConfig config)
	{
		Id = config.id;
		_name = config.name;
		_pos = config.pos.Trim();

		NextId = config.nextId.Trim();
		_maxLv = config.maxLv;
		_assestNum = config.assestNum;
		_propertyAwards = config.propertyAwards;
		_goodsAwards = config.goodsAwards;
	}
	//---------properties-------
	public string Name 				{ set { _name = value;}				get { return _name; } }
	public bool Active 				{ set { _active = value;}			get { return _active; } }
	/// <summary>
	/// Lighting a star life also activates it, and unlighting it also deactivates it, so Illume
	/// true always implies Active true.
	/// </summary>
	public bool Illume 				{ set { _illume = value;  _active = value;}				get { return _illume; } }
	public int MaxLv 				{ set { _maxLv = value;} 			get { return _maxLv; } }
	public string AssestNum 		{ set { _assestNum = value;}		get { return _assestNum; } }
	public string[][] PropertyAwards{ set { _propertyAwards = value;}	get { return _propertyAwards; } }
	public string[][] GoodsAwards 	{ set { _goodsAwards = value;}		get { return _goodsAwards; } }
	public string NextId 			{ set { _nextId = value;} 			get { return _nextId; } }
	public string Id 				{ set { _id = value;} 				get { return _id; } }
	public string Pos 				{ set { _pos = value;}				get { return _pos; } }
}

/// <summary>
/// Starts with zero counters and an empty buyList, so a new box never needs a null check.
/// </summary>
public class MYBoxData
{
	public int oldRmb;
	public int newRmb;
	public int buyCount;
	public int maxBuyCount;
	public List<AwardData> buyList;

	public MYBoxData()
	{
		this.oldRmb = 0;
		this.newRmb = 0;
		this.buyCount = 0;
		this.maxBuyCount = 0;
		this.buyList = new List<AwardData>();
	}
}
public class MYBuffData
{
	public MYEventData.EventType buffType;
	public int num{ get; set; }
	
	public MYBuffData(){}
}
public class MYBuyDiceData
{
	public int rmbCount{ get; set; }
	public int diceCount{ get; set; }

	public MYBuyDiceData(){}
}
public class MYDistanceData
{
	public int target;
	public List<AwardData> getList;
	public bool isGet = false;
	
	public MYDistanceData ()
	{
		this.target = 0;
		this.getList = new List<AwardData>();
	}
}
/// <summary>
/// Event of the MY type set. Each constructor looks up baseConfig with the enum's integer value as
/// a string; for example, Questions gives the key "3".
/// </summary>
public class MYEventData
{
	public enum EventType
	{
		None = 1,
		TriggerFight = 2,
		Questions = 3,
		SaintsAid = 4,
		EnemyAttack = 5,
		Lucky = 6,
		BadLuck = 7,
		DeliciousLunch = 8,
		FierceDog = 9,
		PayChest = 10,
		RandomAward = 11,
		FixAward = 12
	}

	/// <summary>
	/// Only the ErlArray constructor sets this, so events built from a type keep index 0.
	/// </summary>
	public int index{ get; private set; }
	public EventType type{ get; private set; }
	public MissYarnEventConfig baseConfig{ get; set; }
	public int[] keyValue;
	public MYQuesData question;

	/// <summary>
	/// GetAwards returns this list itself rather than a copy, so changes made by callers show up
	/// here.
	/// </summary>
	private List<AwardData> mAwardList = new List<AwardData>();
	public int allQuesCount = 0;

    public MYEventData()
	{
		type = EventType.None;
		baseConfig = GameConfig.get<MissYarnEventConfig>(((int)type).ToString());
	}
    
    public MYEventData(EventType t)
	{
		type = t;
		baseConfig = GameConfig.get<MissYarnEventConfig>(((int)type).ToString());
	}

	/// <summary>
	/// Element 0 is the index. Element 1 is either an ErlInt type code or an array whose items are
	/// each turned into an AwardData, and the second case always becomes FixAward. The parameter
	/// item is reassigned to that inner array before the loop reads it.
	/// </summary>
	public MYEventData (ErlArray item)
	{
		this.index = item.Value[0].getValueString().ToInt();
		if(item.Value[1] is ErlInt)
		{
			this.type = (EventType)item.Value[1].getValueString().ToInt();
		}
		else
		{
			item = item.Value[1] as ErlArray;
			this.type = EventType.FixAward;
			for (int i = 0; i < item.Value.Length; i++) 
			{
				this.mAwardList.Add(new AwardData(item.Value[i] as ErlArray));
			}
		}
		this.baseConfig = GameConfig.get<MissYarnEventConfig>(((int)type).ToString());
	}

	public int correctQuesCount{ get; set; }
	public int errorQuesCount{ get; set; }

	public void AddToAward(AwardData data)
	{
		this.mAwardList.Add(data);
	}

	public void ClearAward()
	{
		this.mAwardList.Clear();
	}

	public List<AwardData> GetAwards()
	{
		return this.mAwardList;
	}
}
public class MYQuesData
{
	public  string question = string.Empty;
	public  List<string> answerList = new List<string>();
	public  int trueIndex = 0;
	public  int State = 0;
}

public class MYRankData
{
	public string Uid;
	public string name = string.Empty;
	public string icon;
	public int lv;
	public int vip;
	public int rank = 0;
	public string rankStr = string.Empty;
	public int count;
	public List<AwardData> getList = new List<AwardData>();
}
public class MYRecoveryDiceData
{
    private long mCacheTime;

    public long unixTime { get { return this.mCacheTime; } }

	public DateTime triggerDateTime{ get; private set; }
	public int diceCount{ get; set; }
	public bool isGet{ get; set; }

	/// <summary>
	/// Keeps the raw seconds for unixTime and adds them to t. For example, t at 12:00:00 with time
	/// 90 gives a triggerDateTime of 12:01:30.
	/// </summary>
	public void SetTriggerTime(long time, DateTime t)
	{
        this.mCacheTime = time;
		this.triggerDateTime = t.AddSeconds(time);
    }
}

public class MYSkillData
{
	public enum Type
	{
		controlDice = 1,
	}
	
	public Type skillType;
	public int num;
	public MYSkillData(){}
}
/// <summary>
/// Both maps start empty. list holds goods data keyed by string, and keyList groups string keys
/// into lists.
/// </summary>
public class RegressionDisSevenDayData
{
    public Dictionary<string, RegressionDisSevenGoodsData> list = new Dictionary<string, RegressionDisSevenGoodsData>();
    public Dictionary<string, List<string>> keyList = new Dictionary<string, List<string>>();
}

public class RegressionDisSevenGoodsData
{
    public List<AwardData> awardDatas;
    public int dayIndex;
    public int index;
    public int vipLvLimt;
    public string priceType;
    public int oldPrice;
    public int nowPrice;
    public int sumCount;
    public int purchasedCount;
    /// <summary>
    /// Reads the first column of six rows of strs: index, vipLvLimt, priceType, oldPrice, nowPrice
    /// and sumCount, in that row order. strs must therefore have at least six non-empty rows. Each
    /// row of awards becomes one AwardData, and purchasedCount stays 0.
    /// </summary>
    public RegressionDisSevenGoodsData(RegressionDisSevenDayConfig disCountSevenDay, string[][] strs, string[][] awards)
    {
        dayIndex = StringKit.toInt(disCountSevenDay.DayIndex);
        index = StringKit.toInt(strs[0][0]);
        vipLvLimt = StringKit.toInt(strs[1][0]);
        priceType = strs[2][0];
        oldPrice = StringKit.toInt(strs[3][0]);
        nowPrice = StringKit.toInt(strs[4][0]);
        awardDatas = new List<AwardData>();
        for (int i = 0; i < awards.Length; i++)
        {
            awardDatas.Add(Utils.FormatCfgAward(awards[i]));
        }
        sumCount = StringKit.toInt(strs[5][0]);
    }
}
/// <summary>
/// Recharge tracking for a multi-day activity. buyData maps a day key to the amount recharged, and
/// dayDataList gives each day's rmb threshold, with day 100 standing for the final reward.
/// buySidList records the days whose reward has already been claimed.
/// </summary>
public class RegressionEveryData
{
    public List<RegressionEDReChargeItemData> dayDataList;
    public Dictionary<int, int> buyData;

    private AwardData maxReward;
    private List<int> buySidList;

    public int GetMaxRewardDay;

    public int BUYDAY;

    public RegressionEveryData()
    {
        BUYDAY = 0;
        buySidList = new List<int>();
        buyData = new Dictionary<int, int>();
        dayDataList = new List<RegressionEDReChargeItemData>();
    }

    /// <summary>
    /// The first write for an id wins; a repeat returns false and keeps the stored amount. The int
    /// cast applies to CommonRate alone, before the multiply, so any fractional part of the rate is
    /// dropped first.
    /// </summary>
    public bool AddToBuyDataList(int id, int num)
    {
        if (!buyData.ContainsKey(id))
        {
            num = (int)ActivityModel.inst.CommonRate * num;
            buyData.Add(id, num);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the largest day seen. GetNowBuyNum and GetRmbBy compare BUYDAY with GetNowDay, so
    /// callers should pass the same day-of-year scale.
    /// </summary>
    public void SaveMaxBuyDay(int day)
    {
        if (day > BUYDAY)
            BUYDAY = day;
    }

    /// <summary>
    /// Records a claimed day once. A second call with the same day adds nothing, and a null list is
    /// recreated first.
    /// </summary>
    public void AddRewardSidList(int day)
    {
        if (buySidList == null)
        {
            buySidList = new List<int>();
            buySidList.Add(day);
        }
        else
        {
            if (!buySidList.Contains(day))
            {
                buySidList.Add(day);
            }
        }
    }


    /// <summary>
    /// Returns the last amount in buyData's enumeration order, but only when BUYDAY is today.
    /// Otherwise, or when buyData is empty, it returns 0.
    /// </summary>
    public int GetNowBuyNum()
    {
        int nowDay = GetNowDay();
        if (buyData != null && buyData.Count > 0 && nowDay == BUYDAY)
        {           
            int[] buyMoneyArray = new int[buyData.Values.Count];
            buyData.Values.CopyTo(buyMoneyArray, 0);
            return buyMoneyArray[buyData.Count - 1];
        }
        else
            return 0;
    }

    /// <summary>
    /// Day of the year, counted from 1. A time on 1 January gives 0 whole days, plus 1, which is 1;
    /// 1 February gives 31 + 1 = 32.
    /// </summary>
    public int GetNowDay()
    {
        DateTime now = STime.getNowDateTime(0);
        return (int)(now - new DateTime(now.Year, 1, 1, 0, 0, 0)).TotalDays + 1;
    }

    /// <summary>
    /// Caches the first reward of the day-100 entry. If no such entry exists, the cache stays null
    /// and the list is scanned again on the next call.
    /// </summary>
    public AwardData GetMaxReward()
    {
        if (maxReward == null)
        {
            int len = dayDataList.Count;
            for (int i = 0; i < len; i++)
            {
                if (dayDataList[i].day == 100)
                {
                    maxReward = dayDataList[i].giveRewardList[0];
                    break;
                }
            }
        }
        return maxReward;
    }

    /// <summary>
    /// Unlike GetMaxReward this is not cached, and it returns the whole day-100 reward list, or
    /// null.
    /// </summary>
    public List<AwardData> GetMaxRewardList()
    {
        if (dayDataList != null)
        {
            int len = dayDataList.Count;
            for (int i = 0; i < len; i++)
            {
                if (dayDataList[i].day == 100)
                {
                    return dayDataList[i].giveRewardList;
                }
            }
        }
        return null;
    }

    //已经充值的天数
    public int GetFinishMaxDay()
    {
        // Counts regular days in dayDataList order. For each day it takes the first buyData entry,
        // other than key 100, whose key is later than the last one matched, is at least that day,
        // and holds at least that day's rmb. With days 1 and 2 both needing 6, and buyData of
        // {1:6, 2:3, 3:10}, day 1 matches key 1, and day 2 skips key 2 (3 is below 6) and matches
        // key 3, giving 2.
        int maxRMonth = 0;
        if (dayDataList != null && buyData != null)
        {
            int maxRDay = 0;
            foreach (RegressionEDReChargeItemData item in dayDataList)
            {
                if (item.day == 100)
                {
                    continue;
                }
                foreach (KeyValuePair<int, int> item1 in buyData)
                {
                    if (item1.Key == 100)
                    {
                        continue;
                    }
                    if (item1.Key > maxRDay && item1.Key >= item.day && item1.Value >= item.rmb)
                    {
                        maxRDay = item1.Key;
                        maxRMonth++;
                        break;
                    }
                }
            }
        }
        return maxRMonth;
    }

    //获取当前当天充值金额
    public int GetRmbBy(int day)
    {
        if (buyData == null)
        {
            return 0;
        }

        if (day > buyData.Count)
        {
            return 0;
        }

        int[] buyMoneyArray = new int[buyData.Values.Count];
        buyData.Values.CopyTo(buyMoneyArray, 0);
        int ss = -1;
        int newDay = 0;
        int rmb = GetScverRmb(0);
        for (int j = 0; j < buyData.Count; j++)
        {
            if (buyMoneyArray[j] >= rmb)
            {
                newDay += 1;
                ss = j;
                rmb = GetScverRmb(newDay);
            }
            if (newDay == day)
            {
                return buyMoneyArray[j];
            }
            else if (day - newDay == 1 && j == buyData.Count -1 && j != ss && BUYDAY == GetNowDay())
            {
                return buyMoneyArray[j];
            }
        }
        return 0;
    }

    //获取已经充值的天数
    public int GetBuyDay()
    {
        if (buyData == null)
        {
            return 0;
        }

        int[] buyMoneyArray = new int[buyData.Values.Count];
        buyData.Values.CopyTo(buyMoneyArray, 0);
        int ss = -1;
        int newDay = 0;
        int rmb = GetScverRmb(0);
        for (int j = 0; j < buyData.Count; j++)
        {
            if (buyMoneyArray[j] >= rmb)
            {
                newDay += 1;
                ss = j;
                rmb = GetScverRmb(newDay);
            }
            if (j == buyData.Count - 1 && j != ss)
            {
                newDay += 1;
            }
        }
        return newDay;
    }

    /// <summary>
    /// Past the end of dayDataList the threshold is 0, so in the walks above every later amount
    /// completes a day.
    /// </summary>
    private int GetScverRmb(int day)
    {
        if (dayDataList != null && dayDataList.Count > day)
        {
            return dayDataList[day].rmb;
        }
        return 0;
    }

    /// <summary>
    /// Uses the last day-100 entry, because the loop does not stop at the first one. If there is
    /// none, rEDRCgData stays null and the comparison throws. For example, 7 finished days with
    /// CommonRate 1 against an rmb of 7 gives true, as long as day 100 is not in buySidList.
    /// </summary>
    public bool CheckGetMaxReward()
    {
        int maxDay = GetFinishMaxDay();
        RegressionEDReChargeItemData rEDRCgData = null;
        for (int i = 0; i < dayDataList.Count; i++)
        {
            if (dayDataList[i].day == 100)
            {
                rEDRCgData = dayDataList[i];
            }
        }
        if (maxDay * ActivityModel.inst.CommonRate == rEDRCgData.rmb && !CheckReward(100))
            return true;
        else
            return false;
    }

    public bool CheckReward(int day)
    {
        if (buySidList != null && buySidList.Count > 0)
        {
            if (buySidList.Contains(day))
                return true;
        }
        return false;
    }

    /// <summary>
    /// A day is claimable once the finished-day count reaches it and it has not yet been recorded
    /// as claimed.
    /// </summary>
    public bool CheckGetRewardBy(int day)
    {
        int maxDay = GetFinishMaxDay();
        if (maxDay >= day)
        {
            if (!CheckReward(day))
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if any day from 1 to the finished count is unclaimed. It is also true when the finished
    /// count equals dayDataList.Count - 1 and day 100 is unclaimed. For example, days 1 to 7 plus
    /// 100 give a Count of 8; with 7 finished days, all of them claimed, the result is true only
    /// while 100 is unclaimed.
    /// </summary>
    public bool CheckCet()
    {
        if (dayDataList != null)
        {
            int maxDay = GetFinishMaxDay();
            if (maxDay > 0)
            {
                for (int i = 1; i <= maxDay; i++)
                {
                    if (!CheckReward(i))
                        return true;
                }
            }
            if (maxDay == dayDataList.Count - 1)
            {
                if (!CheckReward(100))
                    return true;
            }
        }
        return false;
    }
}
