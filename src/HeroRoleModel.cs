/*
 * Holds the shared state and rules behind the hero screens, reached through inst. It keeps the
 * selection that HeroRoleController.onShow fills and the widgets read. It answers red-point
 * questions by chaining star, stage, equip, skill, JiBan, AdamWar and other module checks. It
 * works out where each equipment slot can be filled from, using a recursive composite check over
 * member scratch dictionaries. It batches skill-up and grade-up input into comma strings for
 * RoleInfoNet. It also caches per-role property bonuses in dictionaries keyed by Sid: the Update
 * methods rebuild them and the Get methods read them, returning 0 for missing keys. Several paths
 * clear and reuse member collections, so their results depend on call order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HeroRoleModel : BaseModel, IIconTips
{
	/// <summary>
	/// These values select a tab of the hero screen. HeroRoleController defaults to XIAOYUZHOU_3
	/// when no hero sid is given.
	/// </summary>
	public enum HeroRoleIndex
	{
		HEROROLE_INDEX_JINJIE_0,
		HEROROLE_INDEX_JINENG_1,
		HEROROLE_INDEX_SHENGYI_2,
		HEROROLE_INDEX_XIAOYUZHOU_3,
		HEROROLE_INDEX_JB_4,
		HEROROLE_INDEX_LIKING_5,
		HEROROLE_AUQLIFICATION_6,
		HEROROLE_GUARD_7
	}

    /// <summary>
    /// The model is found through Facade by controller type and model type; no instance is stored
    /// here.
    /// </summary>
    public static HeroRoleModel inst
    {
        get
        {
            return Facade.getModuleModel<HeroRoleController, HeroRoleModel>();
        }
    }

	public ClothModel clothModel;
	public HeroLikingModel heroLikingModel;

    /// <summary>
    /// Keyed by role Sid. CheckNewJiBanActive indexes it directly, so every Sid it checks must
    /// already have an entry from AddNewRoleToCacheForJiBan.
    /// </summary>
    public Dictionary<string, NewJiBanActiveInfo> NewJiBanActiveDic;

    public GetEquipSweepData EquipSweepData;

    /// <summary>
    /// These are scratch containers for the composite checks, which clear and fill them. Their
    /// content is only meaningful right after one check finishes.
    /// </summary>
    ComposeAddEquipData mOneKeyComposeAddEquipData;
    Dictionary<string, int> mOneKeyConsumeItemsListTemp;
    int mOneKeyComposeNeedGoldTemp;
    Dictionary<string, int> mComposeItemDataDic;

	public HeroRoleModel()
    {
		clothModel = new ClothModel();
		heroLikingModel = new HeroLikingModel();
        mFightRoleList = new List<RoleData>();
        mFightItemList = new List<ItemData>();
        mComposeItemDataDic = new Dictionary<string, int>();
        mOneKeyConsumeItemsListTemp = new Dictionary<string, int>();
        mOneKeyComposeAddEquipData = new ComposeAddEquipData();
        NewJiBanActiveDic = new Dictionary<string, NewJiBanActiveInfo>();
    }

    public int MAXSTARCOUNT
    {
        get
        {
            // Seven is the star cap that star displays, star-up checks and the info panel compare
            // against.
            return 7;
        }
    }

    //临时缓存选中的装备对象
    RoleEquipInfo mRoleEquipInfo;
    /// <summary>
    /// Created on first access and then reused, so every equip-info call writes into the same
    /// object.
    /// </summary>
    public RoleEquipInfo MRoleEquipInfo
    {
        get
        {
            if (mRoleEquipInfo == null)
                mRoleEquipInfo = new RoleEquipInfo();
            return mRoleEquipInfo;
        }
    }

    /// <summary>
    /// CheckRoleCanAwakening reads these to fill the equip info when an awakening cost is short.
    /// </summary>
    public string ComposeNeedItem_str = string.Empty;
    public int ComposeNeedItem_num = 0;

    RoleCoinInfo mCoinInfo;
    public RoleCoinInfo MCoinInfo
    {
        get
        {
            if (mCoinInfo == null)
                mCoinInfo = new RoleCoinInfo();
            return mCoinInfo;
        }
    }

    RoleData _roleData;
    /// <summary>
    /// The selected hero that the info widgets and CheckOneConditionOver read.
    /// </summary>
    public RoleData mRoleData { get { return _roleData; } set { _roleData = value; } }

    private int mRoleMaxLv = -1;
    /// <summary>
    /// -1 marks the value as not yet computed. On first read it becomes the row count of
    /// RoleExpConfig (100 rows give 100), and later reads reuse that number.
    /// </summary>
    public int RoleMaxLv
    {
        get
        {
            if (mRoleMaxLv == -1)
            {
                mRoleMaxLv = Config.getConfig<RoleExpConfig>().Count;
            }
            return mRoleMaxLv;
        }
    }

    private bool isShowRoleInfoBottom;
    public bool IsShowRoleInfoBottom
    {
        get
        {
            return isShowRoleInfoBottom;
        }
        set
        {
            isShowRoleInfoBottom = value;
        }
    }

    //是否第一次开启资质挑战, 第一次要先显示资质挑战面板
    public bool IsNewQualificationChallenge = false;
    //资质挑战
    public List<AwardData> QualificationsUpAwardList = new List<AwardData>();

    /// <summary>
	/// 获取装备能装备的英雄列表
	/// </summary>
	/// <param name="itemSid"></param>
	/// <returns></returns>
	public List<RoleData> GetItemSidIsCanBeEquipedRoleList(string itemSid)
	{
		// For each called hero, the item qualifies when the hero's level reaches the item's
		// limitLv, the current stage config lists the item, and the hero is not already wearing
		// it. have is reset per hero, and an item already worn flips it back to false.
		bool have = false;
		List<RoleData> roleList = new List<RoleData>();
		ItemConfig itemDB = GameConfig.get<ItemConfig>(itemSid);

		List<RoleConfig> roleIds = this.GetHasCalledHeros();
		foreach (RoleConfig t in roleIds)
		{
			have = false;
			RoleData role = BagModel.inst.GetRoleDataBySid(t.Sid);

			if (itemDB.limitLv <= role.Lv)
			{
				// Stage config keys are the Sid followed by the zero-filled stage number.
				RoleStageConfig config = GameConfig.get<RoleStageConfig>(t.Sid + Utils.getNumZeroFill(role.Stage));
				if (null != config.equips)
				{
					foreach (string id in config.equips)
					{
						if (itemSid == id)
						{
							have = true;
							if (null != role.equips && 0 != role.equips.Length)
							{
								foreach (string n in role.equips)
								{
									if (n == id)
									{
										have = false;
										break;
									}
								}
							}
							break;
						}
					}
				}
			}

			if (have)
			{
				roleList.Add(role);
			}
		}

		return roleList;
	}

    /// <summary>
	/// 该材料是否可以在某个已招募到的英雄身上当装备
	/// </summary>
	/// <param name="itemSid"></param>
	/// <returns></returns>
	public bool CheckItemSidIsCanBeEquiped(string itemSid)
	{
		// Same test as the method above, except that items already worn still count, and the
		// search stops at the first matching hero.
		bool have = false;
		ItemConfig itemDB = GameConfig.get<ItemConfig>(itemSid);

		List<RoleConfig> roleIds = GetHasCalledHeros();
		foreach (RoleConfig t in roleIds)
		{
			RoleData role = BagModel.inst.GetRoleDataBySid(t.Sid);

			if (itemDB.limitLv <= role.Lv)
			{
				RoleStageConfig config = GameConfig.get<RoleStageConfig>(t.Sid + Utils.getNumZeroFill(role.Stage));
				if (null != config.equips)
				{
					foreach (string id in config.equips)
					{
						if (itemSid == id)
						{
							have = true;
							break;
						}
					}
				}
			}

			if (have)
			{
				break;
			}
		}

		return have;
	}

	/// <summary>
	/// A chip is replaced by the first item it composes into before matching. Roles are sorted by
	/// aptitude descending, then fighting descending, then Sid ascending. Roles already wearing the
	/// item are still included.
	/// </summary>
	public List<RoleData> GetItemSidIsCanBeEquipedRoles(string itemSid)
	{
		List<RoleData> roleList = new List<RoleData>();
		ItemConfig itemDB = GameConfig.get<ItemConfig>(itemSid);
		//碎片取可以合成的装备配置
		if (itemDB.childType == ItemChildType.equipChip)
			itemDB = GameConfig.get<ItemConfig>(itemDB.composite[0]);
		List<RoleData> roles = BagModel.inst.RoleDataList;
		///排序 1.品质 2.战力 3.Sid
		roles = roles.OrderByDescending(h => Utils.StrToInt(h.baseData.Aptitude)).ThenByDescending(h => h.Fighting).ThenBy(h => Utils.StrToInt(h.Sid)).ToList();
		foreach (RoleData role in roles)
		{
			if (itemDB.limitLv <= role.Lv)
			{
				RoleStageConfig config = GameConfig.get<RoleStageConfig>(role.Sid + Utils.getNumZeroFill(role.Stage));
				if (null != config.equips && 0 != config.equips.Length)
				{
					if (config.equips.Contains(itemDB.id))
					{
						roleList.Add(role);
					}
				}
			}
		}
		return roleList;
	}

	/// <summary>
	/// 是否有足够数量的英雄
	/// </summary>
	/// <param name="num"></param>
	/// <param name="lv"></param>
	/// <returns></returns>
	public bool CheckHasEnughRoleByLevel(int num, int lv)
	{
		// Stops as soon as num roles at level lv or above are found. For example, num 3 and lv 30
		// become true on the third such role; with fewer, the result is false.
		bool isOk = false;
		int n = 0;
		List<RoleData> roles = BagModel.inst.RoleDataList;
		for (int i = 0; i < roles.Count; i++)
		{
			if (roles[i].Lv >= lv)
			{
				n++;
				if (n >= num)
				{
					isOk = true;
					break;
				}
			}
		}
		return isOk;
	}

    //只是要英雄ID的List，顶替之前的拿到配置表的操作
    /// <summary>
    /// 顺序1.等级 2.战力
    /// </summary>
    /// <returns></returns>
    public List<RoleConfig> GetHasCalledHeros()
    {
        // Builds a new list on each call, sorted by level descending and then fighting descending.
        // The controller's default hero and GetIndexInHasCalledHerosByRoleSid rely on this same
        // order.
        List<RoleConfig> roleConfigs = new List<RoleConfig>();
        List<RoleData> roles = BagModel.inst.RoleDataList;
        roles = roles.OrderByDescending(h => h.Lv).ThenByDescending(h => h.Fighting).ToList();
        foreach (RoleData r in roles) {
            RoleConfig roleConfig = r.baseData;
            roleConfigs.Add(roleConfig);
        }
        return roleConfigs;
    }

    //通过Key查询是否有此英雄，例如：Dictionary<"100001","100001">，查询方法：dic.ContainsKey("100001")
	public Dictionary<string,string> GetHasCallHerosIdDic()
	{
		Dictionary<string, string> _dic = new Dictionary<string, string>();
		List<RoleData> roles = BagModel.inst.RoleDataList;
		roles = roles.OrderByDescending(h => h.Lv).ThenByDescending(h => h.Fighting).ToList();
		foreach (RoleData r in roles)
		{
            // Add throws if two roles share a Sid.
            _dic.Add(r.baseData.Sid, r.baseData.Sid);
		}
		return _dic;
	}

	public Dictionary<string, string> GetNotCalledHerosDic()
	{
		Dictionary<string, string> _dic = new Dictionary<string, string>();
		// Candidate ids come from RoleNeedConfig row "1". The method returns null when that row is
		// missing; otherwise it returns the ids not yet owned.
		RoleNeedConfig config = GameConfig.get<RoleNeedConfig>("1");
		if (null == config) return null;
		Dictionary<string, string> calledDic = GetHasCallHerosIdDic();
		foreach (string _id in config.idArray)
		{
			if (!calledDic.ContainsKey(_id))
				_dic.Add(_id, _id);
		}
		return _dic;
	}

    List<RoleData> mFightRoleList;
    /// <summary>
    /// type selects the check: 1 equip or compose, 2 star-up, 3 level-up, 4 none, 5 nebula, 6 feel
    /// outburst or stage, 7 stole star, 8 stole strength. The first role in the given order that
    /// passes is chosen. Otherwise the highest-fighting role is used. args must hold at least two
    /// values: a "true" or other string, and a tab number.
    /// </summary>
    public void OpenHeroInfoView(int type, eEventName eEName, List<string> roles, params object[] args)
    {
        RoleData curRoleData = null;
        mFightRoleList.Clear();
        bool canUp = false;
        for (int i = 0; i < roles.Count; i++)
        {
            RoleData roleData = BagModel.inst.GetRoleDataBySid(roles[i]);
            if (null != roleData)
            {
                mFightRoleList.Add(roleData);
                switch (type)
                {
                    case 1:
                        canUp = CheckIsCanEquipedOrCanCompose(roleData);
                        break;
                    case 2:
                        canUp = CheckIsCanUpStar(roleData);
                        break;
                    case 3:
                        canUp = CheckIsCanUpLevel(roleData);
                        break;
                    case 4:
                        
                        break;
                    case 5:
                        canUp = MicrocosmModel.inst.CheckHeroNebulaCanIllume(roleData.Sid);
                        break;
                    case 6:
                        canUp = MicrocosmModel.inst.CheckFeelCanOutburst(roleData.Sid)|| MicrocosmModel.inst.ChechFeelCanUpStage(roleData.Sid);
                        break;
                    case 7:
                        canUp = ClothModel.Inst.CheckStoleIsCanUpStar(roleData.Sid);
                        break;
                    case 8:
                        canUp = ClothModel.Inst.CheckStoleIsCanStrength(roleData.Sid);
                        break;
                }
                if (canUp)
                {
                    curRoleData = roleData;
                    // Breaking here means mFightRoleList holds only the roles up to and including
                    // the chosen one.
                    break;
                }
            }
        }
        if (mFightRoleList.Count > 0)
        {
            mFightRoleList = mFightRoleList.OrderByDescending(fo => fo.Fighting).ToList();

            if (null == curRoleData)
            {
                curRoleData = mFightRoleList[0];
            }
            // Dispatches in the layout HeroRoleController.onShow reads: sid, bottom flag, tab,
            // index in the called list, and the called list.
            GlobalEvent.dispatch(eEName, curRoleData.Sid, args[0].Equals("true") ? true : false
                , args[1].ToString().ToInt(), GetIndexInHasCalledHerosByRoleSid(curRoleData.Sid),
                GetHasCalledHeros());

        }
    }

    List<ItemData> mFightItemList;
	/// <summary>
	/// Skill-up batch state, filled elsewhere and serialized and reset by SkillUpListToStr.
	/// </summary>
	public int SkillUpDicCount = 0;
	public List<SkillUpData> mSkillUpList = new List<SkillUpData>();
	public int mCurSkillUpIndex = 0;
	public string mCurSkillId = "";
	public string mCurHeroId = "";


    /// <summary>
    /// Grade-up batch state. AddPropToList appends or merges into it, and InitUpgrade resets it.
    /// </summary>
    public List<UpGradeData> mUpgradeList = new List<UpGradeData>();
	public int mUpgradeCount = 0;
	public int mCurGradeUpIndex = 0;
	public string mCurPropId = "";//玩家当前选择的材料id
	public string mCurHeroId2 = "";//当前玩家选择的hero
    public bool IsShowDetail = true;

    /// <summary>
    /// True as soon as any owned role is red; null entries are skipped.
    /// </summary>
    public bool CheckRolesIsRed()
    {
        bool isTrue = false;
        List<RoleData> roleList = BagModel.inst.RoleDataList;
        for (int i = 0, lenth = roleList.Count; i < lenth; i++)
        {
            RoleData roleDatas = roleList[i];
            if (roleDatas != null)
            {
                isTrue = CheckIsShowRedByRoleData(roleDatas);
                if (isTrue)
                {
                    break;
                }
            }
        }
        return isTrue;
    }

    public bool CheckIsShowRedByRoleData(RoleData r)
    {
        // The checks run in order and stop at the first true, so later and costlier module checks
        // run only when the earlier ones fail.
        bool _bool = CheckJinJieIsRed(r);
        if (!_bool)
            _bool = CheckOneHeroSkillCanUp(r);
        if (!_bool)
            _bool = heroLikingModel.CheckIsCanUpRoleLiking(r.Sid);
        if (!_bool)
            _bool = CheckNewJiBanActive(r.Sid);
        if (!_bool)
            _bool = MicrocosmModel.inst.CheckMicrocosmsIsRed(r.Sid);
        if (!_bool)
            _bool = ClothModel.Inst.CheckStolesIsRed(r.Sid);
        if (!_bool)
            _bool = CheckRoleAdamWarRedPoint(r);
        if (!_bool)
            _bool = RoleTalentModel.inst.CheckRoleTalentRedPoint(r.Sid);
        return _bool;
    }

	public bool CheckJinJieIsRed(RoleData r)
	{
		// Stage-related red points: star-up, then stage-up, then equip or compose.
		bool _bool = CheckIsCanUpStar(r);
		if (!_bool)
			_bool = CheckIsCanJinjie(r);
		if (!_bool)
			_bool = CheckIsCanEquipedOrCanCompose(r);
		return _bool;
	}

    public bool CheckIsCanJinjie(RoleData r)
    {
        bool can = false;

		// A missing stage config means there is no next stage, so the result is false.
		string stageSid = r.Sid + Utils.getNumZeroFill(r.Stage);
		if (!GameConfig.contains<RoleStageConfig> (stageSid))
			return false;

		RoleStageConfig csd = GameConfig.get<RoleStageConfig> (stageSid);
        // Stage-up needs as many equipped items as the stage lists, a stage below 17, and gold of
        // at least needGold. For example, with 6 slots all filled, Stage 10 and needGold 5000, the
        // result is true only if gold is 5000 or more.
        int needEquipLength = csd.equips.Length;
        if (r.GetHasEquiped().Count >= needEquipLength)
        {
            if (r.Stage < 17)
            {
                can = true;
            }
            else
            {
                can = false;
            }
        }
        if (can)
        {
            can = UserInfoModel.inst.Gold >= csd.needGold;
        }
        return can;
    }

    /// <summary>
    /// Returns the first passing index. index stays 0 when none passes, so callers must check the
    /// return value.
    /// </summary>
    public bool CheckIsCanJinjie(List<RoleData> data, out int index)
    {
        int count = data.Count;
        index = 0;
        for (int i = 0; i < count; i++)
        {
            if (CheckIsCanJinjie(data[i]))
            {
                index = i;
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// 检查是否可以升级：英雄可升级的条件只要有：1.背包里面有经验道具    2.英雄没到顶级
	/// </summary>
	/// <param name="r"></param>
	/// <returns></returns>
    public bool CheckIsCanUpLevel(RoleData r)
    {
        // The bag's exp-liquid items are fetched and entries whose count is not positive are
        // removed while scanning.
        bool isCanUpStage = false;
        mFightItemList.Clear();
        mFightItemList = BagModel.inst.GetItemsByType(ItemType.Consume, ItemChildType.ExpLiquid);
        for (int i = 0; i < mFightItemList.Count; i++)
        {
            if (!(mFightItemList[i].count > 0))
            {
                mFightItemList.RemoveAt(i);
                i = 0;
            }
        }
        if (!(mFightItemList.Count > 0))
        {
            isCanUpStage = false;
        }
        else
        {
            // GetLvNeedExp(MaxLv) is the exp at the hero's cap. For example, with need 5000 and
            // Exp 4999, 4999 + 1 ≥ 5000 gives false. A hero already at MaxLv also gives false.
            int needEXP = r.GetLvNeedExp(r.MaxLv);
            //现在可以升级的条件就是，拥有经验药水并且没到顶级
            if (r.Lv >= r.MaxLv || r.Exp + 1 >= needEXP)
            {
                isCanUpStage = false;
            }
            else
            {
                isCanUpStage = true;
            }
        }
        return isCanUpStage;
    }

	/// <summary>
	/// 检查是否能升星：英雄可升星的条件除了食材要够以外，还有一个(（也是重的）)英雄碎片要够
	/// </summary>
	/// <param name="r"></param>
	/// <returns></returns>
    public bool CheckIsCanUpStar(RoleData r)
    {
        // The star config key is Sid plus the star number. When universal shards are usable, their
        // item id is picked by AddQualifications.
        bool canUp = false;
        RoleStarConfig sxd = GameConfig.get<RoleStarConfig>(r.baseData.Sid + r.Star);
        RoleUniversalDebrisConfig ss = Config.get<RoleUniversalDebrisConfig>(r.baseData.Sid);
        if (sxd != null && ss != null)
        {
            ItemData theRoleNeedItemData = BagModel.inst.GetItemBySid(sxd.tId);
            ItemData theUniversalItemData = null;
            if (ss.isCanUse)
            {
                theUniversalItemData = BagModel.inst.GetItemBySid(ss.itemID[r.AddQualifications]);
            }
            //配置那个升星消耗碎片并且消耗金币，如果金币不够，就算别的条件满足，也返回false
            if (sxd.goldCount > UserInfoModel.inst.Gold)
            {
                return false;
            }
            int sxdc = sxd.count;
            int sscount = 0;
            // With a required count of 0, no shards are counted and the check below fails on
            // sscount being 0. For example, count 30 with 20 own and 15 universal shards passes.
            if (sxdc != 0)
            {
                if (theRoleNeedItemData != null)
                {
                    sscount = theRoleNeedItemData.count;
                }
                if (theUniversalItemData != null)
                {
                    sscount += theUniversalItemData.count;
                }
            }
            if (sscount >= sxdc)
            {
                sscount = sxdc;
                // Star-up also needs the star below MAXSTARCOUNT.
                if (r.Star < MAXSTARCOUNT && sscount != 0)
                {
                    canUp = true;
                }
                else
                {
                    canUp = false;
                }
            }
            else
            {
                canUp = false;
            }
        }
        return canUp;
    }

    /// <summary>
    /// 是否有背包中已有、可直接穿戴的装备
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public bool CheckIsCanEquiped(RoleData r)
    {
        // The shared one-key container is cleared first, because CheckHasAvailableEquip can add to
        // it through CheckCompositeItem.
        mOneKeyComposeAddEquipData.Clear();     //一键合成时判定合成项的装备数据容器
        bool canEquiped = false;
        int equipType = HeroEquipFormation.mEquipTypeArr[0];
        RoleStageConfig csd = GameConfig.get<RoleStageConfig>(r.Sid + Utils.getNumZeroFill(r.Stage));
        if (null != csd && null != csd.equips && 0 != csd.equips.Length)
        {
            for (int i = 0; i < csd.equips.Length; i++)
            {
                string id = csd.equips[i];
                string rolehasSid = "";
                if (null != r.equips && 0 != r.equips.Length)
                {
                    for (int j = 0; j < r.equips.Length; j++)
                    {
                        // A slot counts as filled only when the role's item at the same position
                        // equals the stage's required id.
                        if (id.Equals(r.equips[j]) && i == j)
                        {
                            rolehasSid = r.equips[j];
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(rolehasSid) || rolehasSid.Equals(""))
                {
                    RoleConfig config = GameConfig.get<RoleConfig>(r.Sid);
                    equipType = CheckHasAvailableEquip(i, config);
                    // True on the first empty slot whose item sits in the bag and meets the level
                    // requirement.
                    if (equipType == HeroEquipFormation.mEquipTypeArr[1])
                    {
                        canEquiped = true;
                        break;
                    }
                }
            }
        }
        return canEquiped;
    }

    /// <summary>
    /// 获取装备是否可以穿
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public bool CheckIsCanEquipedOrCanCompose(RoleData r)
    {
        mOneKeyComposeAddEquipData.Clear();     //一键合成时判定合成项的装备数据容器
        bool canEquiped = false;
        int equipType = HeroEquipFormation.mEquipTypeArr[0];

        string stageSid = r.Sid + Utils.getNumZeroFill(r.Stage);
        // A missing stage config returns false before any slot is checked.
        if (!GameConfig.contains<RoleStageConfig>(stageSid))
            return false;

        RoleStageConfig csd = GameConfig.get<RoleStageConfig>(stageSid);

        if (null != csd && null != csd.equips && 0 != csd.equips.Length)
        {
            for (int i = 0; i < csd.equips.Length; i++)
            {
                string id = csd.equips[i];
                string rolehasSid = "";
                if (null != r.equips && 0 != r.equips.Length)
                {
                    for (int j = 0; j < r.equips.Length; j++)
                    {
                        if (id.Equals(r.equips[j]) && i == j)
                        {
                            rolehasSid = r.equips[j];
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(rolehasSid) || rolehasSid.Equals(""))
                {
                    RoleConfig config = GameConfig.get<RoleConfig>(r.Sid);
                    equipType = CheckHasAvailableEquip(i, config);
                    // Unlike CheckIsCanEquiped, a slot that can be composed also makes the result
                    // true.
                    if (equipType == HeroEquipFormation.mEquipTypeArr[1] || equipType == HeroEquipFormation.mEquipTypeArr[4])
                    {
                        //HeroEquipFormation.mEquipTypeArr[1]背包已有，可穿 / HeroEquipFormation.mEquipTypeArr[4]能合成  
                        canEquiped = true;
                        break;
                    }
                }
            }
        }
        return canEquiped;
    }


    /// <summary>
    /// Counts equipId in target minus its count in current; zero means the role holds it as often
    /// as the stage needs. For example, "A" once in target and not in current gives 1, so the
    /// result is false.
    /// </summary>
    bool CheckEquipOk(string equipId, string[] target, string[] current)
    {
        int ret = 0;
        for (int i = 0; i < target.Length; ++i)
        {
            if (equipId.Equals(target[i]))
            {
                ret++;
            }
        }
        for (int i = 0; i < current.Length; ++i)
        {
            if (equipId.Equals(current[i]))
            {
                ret--;
            }
        }
        return ret == 0;
    }
    /// <summary>
    /// 一键合成
    /// </summary>
    /// <param name="r"></param>
    /// <returns></returns>
    public ComposeAddEquipData CheckIsCanCompose(RoleData r)
    {
        // Each slot whose item counts differ is checked, and Flag is set when any of them can be
        // composed.
        mOneKeyComposeAddEquipData.Clear();     //一键合成时判定合成项的装备数据容器
        int equipType = HeroEquipFormation.mEquipTypeArr[0];
        RoleStageConfig csd = GameConfig.get<RoleStageConfig>(r.Sid + Utils.getNumZeroFill(r.Stage));
        if (null != csd && null != csd.equips && 0 != csd.equips.Length)
        {
            for (int i = 0; i < csd.equips.Length; i++)
            {
                string id = csd.equips[i];

                if (!CheckEquipOk(id, csd.equips, r.equips)) {
					RoleConfig config = GameConfig.get<RoleConfig>(r.Sid);
					equipType = CheckHasAvailableEquip(i, config);
					if (equipType == HeroEquipFormation.mEquipTypeArr[4]) {
						mOneKeyComposeAddEquipData.Flag = true;
					}
                }
            }
        }
        // The result comes from CopyData on the shared container, which the next check clears.
        return mOneKeyComposeAddEquipData.CopyData();
    }

    /// <summary>
    /// 获取英雄在已招募英雄列表中的下标
    /// </summary>
    /// <param name="sid"></param>
    /// <returns></returns>
    public int GetIndexInHasCalledHerosByRoleSid(string sid)
    {
        // Returns 0 when the sid is not found, which is the same value as the first hero.
        int index = 0;
        List<RoleConfig> roles = GetHasCalledHeros();
        for (int i = 0; i < roles.Count; i++)
        {
            if (roles[i].Sid == sid)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public int GetIndexInHasCalledHerosByRoleSid(string sid,List<RoleConfig> roleConfigList)
    {
        int index = 0;
        for (int i = 0; i < roleConfigList.Count; i++)
        {
            if (roleConfigList[i].Sid == sid)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Returns one of the HeroEquipFormation.mEquipTypeArr codes. [2] means the role is not owned.
    /// [0] means the slot is already filled. [1] or [3] mean the item is in the bag, at or below
    /// the level requirement. For items not in the bag, a composite result is returned, or
    /// otherwise [6] or [7] when a synthesis path exists and [2] when none does. _sid overrides the
    /// stage's item id for the slot.
    /// </summary>
    public int CheckHasAvailableEquip(int index, RoleConfig roleConfig, string _sid = "")
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
        if (roleData == null)
        {
            return HeroEquipFormation.mEquipTypeArr[2];
        }

        int equipType = HeroEquipFormation.mEquipTypeArr[0];
        // index must be inside the role's equips array.
        string rolehasSid = roleData.equips[index];
        if (string.IsNullOrEmpty(rolehasSid))
        {
            string stageSid = roleData.Sid + Utils.getNumZeroFill(roleData.Stage);
            RoleStageConfig csdData = GameConfig.get<RoleStageConfig>(stageSid);
            // A missing stage config, or an index past its equips, falls through to the get-path
            // test on the slot's current entry.
            if (csdData != null && index < csdData.equips.Length)
            {
                string sid;
                if (!_sid.Equals(""))
                {
                    sid = _sid;
                }
                else
                {
                    sid = csdData.equips[index];
                }
                ItemData item = BagModel.inst.GetItemBySid(sid);
                if (item != null && item.count >= 1)
                {
                    if (roleData.Lv >= item.baseData.limitLv)
                    {
                        equipType = HeroEquipFormation.mEquipTypeArr[1];
                    }
                    else
                    {
                        equipType = HeroEquipFormation.mEquipTypeArr[3];
                    }
                }
                else
                {
                    if (GameConfig.contains<ItemCompositeConfig>(sid))
                    {
						equipType = CheckCompositeItem(roleConfig.Sid, sid).EquipType;
					}
                    else
                    {
                        bool haveGetPath = EquipHaveGetPath(sid);
                        if (haveGetPath)
                        {
                            ItemConfig itemdb = GameConfig.get<ItemConfig>(sid);
                            if (roleData.Lv >= itemdb.limitLv)
                                equipType = HeroEquipFormation.mEquipTypeArr[6];
                            else
                                equipType = HeroEquipFormation.mEquipTypeArr[7];
                        }
                        else
                            equipType = HeroEquipFormation.mEquipTypeArr[2];
                    }
                }
            }
            else
            {
                bool haveGetPath = EquipHaveGetPath(rolehasSid);
                if (haveGetPath)
                {
                    ItemConfig itemdb = GameConfig.get<ItemConfig>(rolehasSid);
                    if (roleData.Lv >= itemdb.limitLv)
                        equipType = HeroEquipFormation.mEquipTypeArr[6];
                    else
                        equipType = HeroEquipFormation.mEquipTypeArr[7];
                }
                else
                    equipType = HeroEquipFormation.mEquipTypeArr[2];
            }
        }
        return equipType;
    }

    /// <summary>
    /// Tests whether itemID can be composed from the bag, recursing into parts that can themselves
    /// be composed. The scratch dictionaries are cleared here, so each call starts fresh. The
    /// returned data carries the gold and consumed items, and its EquipType is [4] (composable),
    /// [5] (composable but level too low), or a get-path code.
    /// </summary>
    public CompseConsumeData CheckCompositeItem(string roleID, string itemID)
    {
        CompseConsumeData compseData = new CompseConsumeData();
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleID);
        ItemCompositeConfig icf = GameConfig.get<ItemCompositeConfig>(itemID);
        int equipType = HeroEquipFormation.mEquipTypeArr[1];
        bool isCanCom = true;
        mComposeItemDataDic.Clear();
        mOneKeyConsumeItemsListTemp.Clear();
        mOneKeyComposeNeedGoldTemp = 0;
        int needCount = -1;

        // partsLength is the last index, not the count.
        int partsLength = icf.parts.Length - 1;
        //加载配备数量
        for (int i = 0; i <= partsLength; i++)
        {
            ItemData itemData = BagModel.inst.GetItemBySid(icf.parts[i]);
            if (null != itemData)
            {
                if (mComposeItemDataDic.ContainsKey(itemData.sid))
                {
                    // Tracks what is left of each part after this recipe takes its share. For
                    // example, 5 in the bag with 2 needed leaves 3. A part listed twice has its
                    // leftover added a second time.
                    mComposeItemDataDic[itemData.sid] += itemData.count - icf.partsCount[i];
				} else {
					mComposeItemDataDic.Add(itemData.sid, itemData.count - icf.partsCount[i]);
				}
            }
			// Totals how much of each part the recipe consumes.
			if (mOneKeyConsumeItemsListTemp.ContainsKey(icf.parts[i])) {
				mOneKeyConsumeItemsListTemp[icf.parts[i]] += icf.partsCount[i];
			}
			else {
				mOneKeyConsumeItemsListTemp.Add(icf.parts[i], icf.partsCount[i]);
			}
        }
        // needCount starts at -1 and rises once per satisfied part, so all parts are satisfied
        // when it reaches partsLength. For example, 3 parts all satisfied take it from -1 to 2.
        for (int i = 0; i <= partsLength; i++)
        {
            ItemData itemData = BagModel.inst.GetItemBySid(icf.parts[i]);
            if (null != itemData)
            {
                if (itemData.count >= icf.partsCount[i])
                {
                    needCount++;
                }
                else
                {
                    // For a short part, only the missing amount has to come from composing that
                    // part.
                    isCanCom = CheckIsCanComposite(icf.parts[i], icf.partsCount[i], icf.partsCount[i] - itemData.count,compseData);
                    if (isCanCom)
                    {
                        needCount++;
                    }
                }
            }
            else
            {
                isCanCom = CheckIsCanComposite(icf.parts[i], icf.partsCount[i], icf.partsCount[i],compseData);
                if (isCanCom)
                {
                    needCount++;
                }
            }
        }

        compseData.ConsumeGold += icf.gold;

        compseData.AddConsumeItemList(mOneKeyConsumeItemsListTemp);

        if (needCount == partsLength)
        {
            equipType = HeroEquipFormation.mEquipTypeArr[4];
            ItemConfig config = GameConfig.get<ItemConfig>(itemID);

            if (roleData.Lv < config.limitLv)
            {
                equipType = HeroEquipFormation.mEquipTypeArr[5];
            }
            else
            {
                // Only a composable item the role can wear is added to the one-key list. Its
                // consumed items overwrite any earlier counts for the same keys, and its gold adds
                // to the running total.
                mOneKeyComposeAddEquipData.OneKeyEquipedSidList.Add(itemID);
                mOneKeyComposeNeedGoldTemp += icf.gold;
                foreach (KeyValuePair<string, int> pair in mOneKeyConsumeItemsListTemp)
                {
                    if (mOneKeyComposeAddEquipData.OneKeyConsumeItemsList.ContainsKey(pair.Key))
                    {
                        mOneKeyComposeAddEquipData.OneKeyConsumeItemsList[pair.Key] = pair.Value;
                    }
                    else
                    {
                        mOneKeyComposeAddEquipData.OneKeyConsumeItemsList.Add(pair.Key, pair.Value);
                    }
                }
                mOneKeyComposeAddEquipData.OneKeyComposeNeedGold += mOneKeyComposeNeedGoldTemp;
            }
        } 
        else
        {
			// When the item cannot be composed, the get-path test decides between [6], [7] and
			// [2].
			bool haveGetPath = EquipHaveGetPath(itemID);
			if (haveGetPath)
			{
				ItemConfig itemdb = GameConfig.get<ItemConfig>(itemID);
				if (roleData.Lv >= itemdb.limitLv)
					equipType = HeroEquipFormation.mEquipTypeArr[6];
				else
					equipType = HeroEquipFormation.mEquipTypeArr[7];
			}
			else
				equipType = HeroEquipFormation.mEquipTypeArr[2];
        }
        compseData.EquipType = equipType;
        return compseData;
    }

    public bool EquipHaveGetPath(string itemId)
    {
		return EquipHaveGetPath_new(itemId);
    }

	/// <summary>
	/// True only when the item is in the synthesis list and that entry reports it can be
	/// synthesized.
	/// </summary>
	private bool EquipHaveGetPath_new(string id) {
		List<MaterialsSynthesis> ms = AllItemSynthesis();
		if (null == ms) return false;
		foreach (MaterialsSynthesis materialSynthesisInfo in ms)
		{
			if (materialSynthesisInfo.Id == id && materialSynthesisInfo.IsCanSysnesis)
				return true;
		}
		return false;
	}

    private List<MaterialsSynthesis> allItemSynthesis;
    private Dictionary<string, bool> equipHavePath;
    /// <summary>
    /// 获取所有可能需要合成的材料MaterialsSynthesis组
    /// </summary>
    /// <returns></returns>
    public List<MaterialsSynthesis> AllItemSynthesis()
    {
        // Built once from every ItemConfig row whose type is role equip or equip chip, then cached
        // for the lifetime of the model.
        if (null == allItemSynthesis)
        {
            allItemSynthesis = new List<MaterialsSynthesis>();
            Dictionary<string, ConfigData> dicDatas = GameConfig.getConfig<ItemConfig>();
            foreach (KeyValuePair<string, ConfigData> data in dicDatas)
            {
                ItemConfig item = data.Value as ItemConfig;
                if (null != item && (item.childType == ItemChildType.RoleEquipItem || item.childType == ItemChildType.equipChip))
                {
                    allItemSynthesis.Add(new MaterialsSynthesis(item.id));
                }
            }

        }
        return allItemSynthesis;
    }

    private List<ItemConfig> allCompositeItem;
    /// <summary>
    /// Cached after the first call: every ItemConfig row with a non-empty composite list.
    /// </summary>
    public List<ItemConfig> getAllHaveCompositeItem()
    {
        if (null != allCompositeItem)
            return allCompositeItem;
        Dictionary<string, ConfigData> datas = GameConfig.getConfig<ItemConfig>();
        allCompositeItem = new List<ItemConfig>();
        foreach (KeyValuePair<string, ConfigData> data in datas)
        {
            ItemConfig c = data.Value as ItemConfig;
            if (null != c.composite && 0 != c.composite.Length)
            {
                allCompositeItem.Add(c);
            }
        }
        return allCompositeItem;
    }

    /// <summary>
    /// Uses the leftover from mComposeItemDataDic when present, otherwise the bag count minus
    /// count. A leftover of zero or more succeeds at once.
    /// </summary>
    private bool CheckIsCanComposite(string partID, int count, int needCount,CompseConsumeData compseData)
    {
        bool _bool = false;
        int _num = 0;
        ItemData itemData = BagModel.inst.GetItemBySid(partID);
        int havingNum = -1;
        if (mComposeItemDataDic.ContainsKey(partID))
        {
            havingNum = mComposeItemDataDic[partID];
        }
        else
        {
            if (null != itemData) { 
                havingNum = itemData.count - count;
            }
        }
        if (havingNum >= 0)
        {
            _bool = true;
        }
        else
        {
            // A part that can itself be composed is removed from the consumed-item totals, because
            // its own parts are counted instead. Each of the needCount attempts deducts a full
            // recipe from the shared leftovers, so success needs every attempt to pass. For
            // example, needCount 2 needs two successful recipe runs.
            if (Config.contains("ItemCompositeConfig", partID))
            {
                compseData.IsCanUseAllCompse = true;
                if (mOneKeyConsumeItemsListTemp.ContainsKey(partID))
                {
                    mOneKeyConsumeItemsListTemp.Remove(partID);
                }
                for (int i = 0; i < needCount; i++)
                {
                    _bool = IsCanComposite(partID,compseData);
                    if (_bool)
                    {
                        _num++;
                    }
                }
                if (_num >= needCount)
                {
                    _bool = true;
                }
                else
                {
                    _bool = false;
                }
            }
        }
        return _bool;
    }

    /// <summary>
    /// Runs one recipe for partID: its parts are added to the consumed totals and deducted from the
    /// leftovers, then each part is checked. Short parts recurse through CheckIsCanComposite, and
    /// the recursion ends at parts with no recipe.
    /// </summary>
    private bool IsCanComposite(string partID,CompseConsumeData compseData)
    {
        ItemCompositeConfig icf = GameConfig.get<ItemCompositeConfig>(partID);
        bool _bool = true;
        int _num = -1;

        int partsLength = icf.parts.Length-1;
        for (int i = 0; i <= partsLength; i++)
        {
            ItemData itemData = BagModel.inst.GetItemBySid(icf.parts[i]);
            if (mOneKeyConsumeItemsListTemp.ContainsKey(icf.parts[i]))
            {
                mOneKeyConsumeItemsListTemp[icf.parts[i]] += icf.partsCount[i];
            }
            else
            {
                mOneKeyConsumeItemsListTemp.Add(icf.parts[i], icf.partsCount[i]);
            }
            if (null != itemData)
            {
                if (mComposeItemDataDic.ContainsKey(itemData.sid))
                {
                    mComposeItemDataDic[itemData.sid] = mComposeItemDataDic[itemData.sid] - icf.partsCount[i];
				} else {
					mComposeItemDataDic.Add(itemData.sid, itemData.count - icf.partsCount[i]);
				} 
            }
        }
        for (int i = 0; i <= partsLength; i++)
        {
            ItemData itemData = BagModel.inst.GetItemBySid(icf.parts[i]);
            if (null != itemData)
            {
                int havingNum = -1;
                if (mComposeItemDataDic.ContainsKey(itemData.sid))
                {
                    havingNum = mComposeItemDataDic[itemData.sid];
                }
                else
                {
                    havingNum = itemData.count - icf.partsCount[i];
                }
                if (havingNum >= 0)
                {
                    _num++;
                }
                else
                {
                    // -havingNum is the shortfall. For example, a leftover of -2 asks for 2 more
                    // of that part.
                    _bool = CheckIsCanComposite(icf.parts[i], icf.partsCount[i], -havingNum, compseData);
                    if (_bool)
                    {
                        _num++;
                    }
                }
            } else {
				_bool = CheckIsCanComposite (icf.parts [i], icf.partsCount [i], icf.partsCount [i], compseData);
				if (_bool) {
					_num++;
				}
			}
        }

        // Gold is added to compseData whether or not the recipe succeeds. The one-key gold total
        // grows only on success.
        compseData.ConsumeGold += icf.gold;

        // As in CheckCompositeItem, _num starts at -1, so all parts are satisfied when it reaches
        // partsLength.
        if (_num == partsLength)
        {
            _bool = true;
            mOneKeyComposeNeedGoldTemp += icf.gold;
        }
        else
        {
            _bool = false;
        }
        return _bool;
    }

	public int GetIconShowTips(params object[] args)
	{
		// The icon tip value is 1 when any hero is red and 0 otherwise.
		return CheckRolesIsRed()? 1: 0;
	}

	public bool IsVisible ()
	{
		return true;  //默认打开
	}

    //将技能列表转为string
    public string SkillUpListToStr()
    {
        // Joins entries as flat triples. For example, two entries give "s1,t1,2,s2,t2,1". The
        // skill batch state is cleared as a side effect, so a second call returns "".
        string str = "";
        for (int i = mSkillUpList.Count, j = 0; j < i; j++)
        {
            if (j == 0)
                str = mSkillUpList[j].skillID + "," + mSkillUpList[j].skillType + "," + mSkillUpList[j].skillUpCount;
            else
                str += "," + mSkillUpList[j].skillID + "," + mSkillUpList[j].skillType + "," + mSkillUpList[j].skillUpCount;
        }
        mSkillUpList.Clear();
        mCurSkillId = "";
        mCurSkillUpIndex = 0;
        SkillUpDicCount = 0;
        return str;
    }
    /// <summary>
    /// Both the batch and mCurHeroId are used up by this call, and a request is sent only when both
    /// are non-empty.
    /// </summary>
    public void SendSkillUp()
    {
        string skillUpListStr = SkillUpListToStr();
        string heroId = mCurHeroId;
        mCurHeroId = "";
        if (!heroId.Equals("") && !skillUpListStr.Equals(""))
        {
            GameNetBase.getNet<RoleInfoNet>().UserInfoSkillUpgrade(null, heroId, skillUpListStr);
        }
    }

    //添加材料到列表
    public void AddPropToList(string heroid, string propid, int count, CallBack call = null)
    {
        // Consecutive adds for the same hero and prop merge into the last entry, and a different
        // pair appends a new one. mUpgradeCount counts calls, and the tenth call sends the batch.
        // For example, 4 clicks on A, 2 on B and 4 on A make three entries sent on the tenth
        // click.
        if (heroid != mCurHeroId2 || propid != mCurPropId)
        {
            UpGradeData upData = new UpGradeData();
            upData.heroid = heroid;
            upData.propid = propid;
            upData.num = count;
            mUpgradeList.Add(upData);
            mCurGradeUpIndex = mUpgradeList.Count - 1;
            mCurHeroId2 = heroid;
            mCurPropId = propid;
        }
        else
        {
            int i = mCurGradeUpIndex;
            if (i < mUpgradeList.Count)
                mUpgradeList[i].num += count;
        }
        mUpgradeCount++;
        if (mUpgradeCount >= 10)
        {
            SendGradeUp(call);
        }
    }

    //发送升级请求
    public void SendGradeUp(CallBack call = null)
    {
        // Serializing also stores the first entry's prop id and count in mpropid and mnum, which
        // are sent with the string. An empty batch sends nothing.
        string str = GradeUpListToStr();

        if (!str.Equals(""))
        {
            GameNetBase.getNet<RoleInfoNet>().UserInfoRoleUpGrade(call, mpropid, mnum, str);
        }
    }

    //将材料列表转化为请求接口可用的string
    public string GradeUpListToStr()
    {

        // Builds heroid,propid,num triples, then resets the batch through InitUpgrade.
        string str = "";
        for (int i = mUpgradeList.Count, j = 0; j < i; j++)
        {
            if (j == 0)
            {
                mpropid = Utils.StrToInt(mUpgradeList[j].propid);
                mnum = mUpgradeList[j].num;
                str = mUpgradeList[j].heroid + "," + mUpgradeList[j].propid + "," + mUpgradeList[j].num;
            }
            else
                str += "," + mUpgradeList[j].heroid + "," + mUpgradeList[j].propid + "," + mUpgradeList[j].num;
        }
        InitUpgrade();

        return str;
    }

    //将升级数据初始化，也就是清零
    private void InitUpgrade()
    {
        // Clearing the current hero and prop ids makes the next AddPropToList start a new entry.
        mUpgradeList.Clear();
        mUpgradeCount = 0;
        mCurGradeUpIndex = 0;
        mCurHeroId2 = "";
        mCurPropId = "";
    }

    /// <summary>
    /// Set from the first entry of the last serialized batch.
    /// </summary>
    int mpropid;
    int mnum;

    /// <summary>
    /// HeroRoleController.onShow writes these selection fields; m_lastRoleConfig holds the config
    /// that was current before the last show.
    /// </summary>
    public RoleConfig m_lastRoleConfig;
    public RoleConfig m_currentRoleConfig;
    public List<RoleConfig> mRoleList;
    public int mIndex;
    public int mRoleConfigSid;
    public bool mIsRefresh = false;
    public bool IsShowUnCallRole = true;

    public void SetEquipFormType(RoleConfig roleConfig, ItemConfig itemConfig,int index=-1)
    {
        // Chooses where the item for a slot comes from. From is used when the role is not owned or
        // no slot is given. Equip is used when the slot is out of range or filled, or when the
        // item is in the bag. Compse is used when the item can be composed, and From otherwise.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
        if (roleData == null || -1 == index)
        {
            MRoleEquipInfo.equipFromType = EquipFromType.From;
        }
        else
        {
            bool hasEquiped = true;
            if (-1 != index)
            {
                // hasEquiped is true when the slot is empty.
                if (index > -1 && index < roleData.equips.Length && string.IsNullOrEmpty(roleData.equips[index]))
                {
                    hasEquiped = true;
                }
                else
                {
                    hasEquiped = false;
                }
            }
            if (!hasEquiped)
            {
                MRoleEquipInfo.equipFromType = EquipFromType.Equip;
            }
            else
            {
                ItemData item = BagModel.inst.GetItemBySid(itemConfig.id);
                if (item == null || (item != null && item.count <= 0))
                {
                    if (Config.contains("ItemCompositeConfig", itemConfig.id))
                    {
                        MRoleEquipInfo.equipFromType = EquipFromType.Compse;
                    }
                    else
                    {
                        MRoleEquipInfo.equipFromType = EquipFromType.From;
                    }
                }
                else
                {
                    MRoleEquipInfo.equipFromType = EquipFromType.Equip;
                }
            }
        }
    }
    /// <summary>
    /// 缓存一下item的数值。伏魔圣殿碎片 ,needNum材料数量，roleConifg传过来的英雄数据，比如气血，攻击力等等
    /// </summary>
    /// <param name="itemSid"></param>
    /// <param name="itemNeedNum"></param>
    /// <param name="roleConfig"></param>
    public void SetMRoleEquipInfo(string itemSid, int itemNeedNum, RoleConfig roleConfig, 
		bool isEquip = false, int index = -1,object[] args = null, bool showHaveCountAndNeedCount = true)
    {
        // itemSid must exist in ItemConfig. After the fields are copied, ResetMRoleEquipInfo
        // derives the button label, type and source. The composite list is then reset to a single
        // entry at key 0 asking for one of the item.
        ItemConfig itemConfig = GameConfig.get<ItemConfig>(itemSid);
        MRoleEquipInfo.itemNeedNum = itemNeedNum;
        // MRoleEquipInfo was already created by the line above, so the backing field is not null
        // here.
        mRoleEquipInfo.isEquip = isEquip;
        MRoleEquipInfo.index = index;
        MRoleEquipInfo.roleConfig = roleConfig;
        MRoleEquipInfo.itemDB = itemConfig;
        MRoleEquipInfo.itemId = itemConfig.id;
        MRoleEquipInfo.name = itemConfig.name;
        MRoleEquipInfo.word = itemConfig.desc;
        MRoleEquipInfo.args = args;
        MRoleEquipInfo.showHaveCountAndNeedCount = showHaveCountAndNeedCount;
        ResetMRoleEquipInfo(itemSid,roleConfig,index);
		MRoleEquipInfo.CompseItemSidDic.Clear ();
		MRoleEquipInfo.CompseItemSidDic.Add (0, new CompseData("") {itemSid = itemSid, needNum = 1});
    }

    public void SetMRoleCoinInfo(int index = -1 , object[] args = null)
    {
        MCoinInfo.index = index;
        MCoinInfo.args = args;
    }

    /// <summary>
    /// Resets only these fields; the other equip-info fields keep their values.
    /// </summary>
    public void ClearMRoleEquipInfo()
    {
        MRoleEquipInfo.itemId = "";
        MRoleEquipInfo.itemDB = null;
        MRoleEquipInfo.roleConfig = null;
        MRoleEquipInfo.index = 0;
        MRoleEquipInfo.itemNeedNum = 0;
        MRoleEquipInfo.name = "";
    }

    /// <summary>
    /// 重置材料相关，计算下需要显示的按钮字符串，获取材料规则字符串，是否可以合成等等
    /// </summary>
    /// <param name="itemSid">材料的sid</param>
    /// <param name="roleConfig">英雄的配置</param>
    /// <param name="index">装备位下标</param>
    public void ResetMRoleEquipInfo(string itemSid, RoleConfig roleConfig,int index=-1)
    {
        // The button label is always recomputed. The equip type and description only change when a
        // slot index is given.
        ItemConfig itemDB = GameConfig.get<ItemConfig>(itemSid);
        MRoleEquipInfo.btnLabel = SetBtnValue(itemDB,roleConfig,index);
        if (-1 != index)
        {
            MRoleEquipInfo.equipType = CheckHasAvailableEquip(index, roleConfig);
            MRoleEquipInfo.desc = IsEquipedWithRole(itemDB,MRoleEquipInfo.equipType);
        }
        SetEquipFormType(roleConfig,itemDB,index);
    }

    /// <summary>
    /// 设置按钮文字的方法
    /// </summary>
    /// <param name="itemData">所传进来的Item数据</param>
    /// <param name="roleConfig">Role材料配置文件，用来获取英雄信息数据</param>
    /// <param name="index">装备位下标</param>
    /// <returns></returns>
    private string SetBtnValue(ItemConfig itemData, RoleConfig roleConfig, int index=-1)
    {
        // Label rules: "getWay" when the role is not owned; for an empty in-range slot, "equip" if
        // the bag holds the item, "compsite" if a recipe exists, otherwise "getWay"; "sure" in
        // every other case.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleConfig.Sid);
        if (roleData == null)
        {
            return Lang.get("getWay");
        }
        else
        {
            if (index > -1 && index < roleData.equips.Length && string.IsNullOrEmpty(roleData.equips[index]))
            {
                ItemData item = BagModel.inst.GetItemBySid(itemData.id);
                if (item == null || (item != null && item.count <= 0))
                {
                    if (Config.contains("ItemCompositeConfig", itemData.id))
                    {
                        return Lang.get("compsite");
                    }
                    else
                    {
                        return Lang.get("getWay");
                    }
                }
                else
                {
                    return Lang.get("equip");
                }
            }
            else
            {
                return Lang.get("sure");
            }
        }
    }

    /// <summary>
    /// 根据装备状态获取描述文字
    /// </summary>
    /// <param name="itemDB">传进来的Item数据</param>
    /// <returns></returns>
    private string IsEquipedWithRole(ItemConfig itemDB, int equipType)
    {
        // Maps raw type values 0 to 4 to localized text, and any other value gives an empty
        // string. Value 3 fills in the item's limitLv.
        string s = "";
        switch (equipType)
        {
            case 0://有People
                s = Lang.get("isEquipedWithRole");
                break;
            case 1:    //HeroEquipFormation.mEquipTypeArr[1]可装备/HeroEquipFormation.mEquipTypeArr[2]不可合成
            case 2:
                s = Lang.get("notEquipedWithRole");
                break;
            case 3:
                s = Lang.get("equipedNeedLv", itemDB.limitLv.ToString());
                break;
            case 4:
                s = Lang.get("needCompsite");
                break;
        }
        return s;
    }


    //共有方法 x个hero x星
    public bool CheckHeroStarCount(int hCount, int star)
    {
        // True when at least hCount owned heroes have star or higher; an hCount of 0 or less is
        // always true.
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData roleData = BagModel.inst.RoleDataList[i];
            if (roleData.Star >= star)
            {
                count++;
            }
        }
        return count >= hCount;
    }

    //共有方法 x个hero x进阶
    public bool CheckHeroStageCount(int hCount, int stage)
    {
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData roleData = BagModel.inst.RoleDataList[i];
            if (roleData.Stage >= stage)
            {
                count++;
            }
        }
        return count >= hCount;
    }

    /// <summary>
    /// Counts owned heroes at or above the given star.
    /// </summary>
    public int GetAllHeroStarCount(int star)
    {
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData roleData = BagModel.inst.RoleDataList[i];
            if (roleData.Star >= star)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts owned heroes at or above the given stage.
    /// </summary>
    public int GetAllHeroStageCount(int stage)
    {
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData roleData = BagModel.inst.RoleDataList[i];
            if (roleData.Stage >= stage)
            {
                count++;
            }
        }
        return count;
    }

    public bool CheckOneHeroSkillCanUp(RoleData data)
    {
		// Needs a positive skill point count and the skill page open before any skill is checked.
		if (!(UserInfoModel.inst.SkillPoint > 0)) return false;
		if (!FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.SkillPage)) return false;
        int length = data.skillDatas.Length;
        SkillUpConfig suc;
        int limitLv = 0;
        int limitLevel = 0;
        int gold = 0;
        for (int i = 0; i < length; i++)
        {

		    // Skills of this use type are skipped and never make a hero red.
		    if(data.skillDatas[i].baseData.useType == eSkillUseType.AtkSkill) continue; // 大招

            suc = GameConfig.get<SkillUpConfig>(data.skillDatas[i].baseData.id);
            // A skill whose level is past the lvLimit table is treated as maxed and skipped.
            if (data.skillDatas[i].Lv > suc.lvLimit.Length) continue;
            // The table row is level minus one, or 0 at level 0. For example, level 3 reads row 2.
            // The skill can upgrade when the hero's level reaches that limit and gold covers that
            // cost.
            limitLevel = data.skillDatas[i].Lv > 0 ? data.skillDatas[i].Lv - 1 : 0;
            limitLv = suc.lvLimit[limitLevel];
            gold = suc.consumeGold[limitLevel];
            if (limitLv <= data.Lv && gold <= UserInfoModel.inst.Gold)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first hero in the list that can upgrade a skill. Both outputs stay empty when
    /// none can.
    /// </summary>
    public bool CheckHerosSkillCanUp(List<RoleData> rolelist, out string heroid, out string heroname)
    {
        int length = rolelist.Count;
        heroid = "";
        heroname = "";
		if (!(UserInfoModel.inst.SkillPoint > 0)) return false;

        for (int i = 0; i < length; i++)
        {
            if (CheckOneHeroSkillCanUp(rolelist[i]))
            {
                heroid = rolelist[i].Sid;
                heroname = rolelist[i].baseData.name;
                return true;
            }
        }
        return false;
    }

    //检查羁绊头像是否可点击
    public bool CheckHeroSingleJiBanOver(RoleJiBanItemConfig cfg)
    {
        // True only when every hero in the JiBan item is owned; an empty hero list is true.
        for (int i = 0; i < cfg.heros.Length; i++)
        {
            RoleData r = BagModel.inst.GetRoleDataBySid(cfg.heros[i]);
            if (r == null)
            {
                return false;
            }
        }
        return true;
    }

    public bool CheckRoleIsUpToLvByRoleSid(string roleSid, int toLv)
    {
        bool beUpTo = false;
        RoleData r = BagModel.inst.GetRoleDataBySid(roleSid);
        if (null != r && r.Lv >= toLv)
            beUpTo = true;
        return beUpTo;
    }

    /// <summary>
    /// False when the Sid has no JiBan config, when its entry is already shown, or when nothing is
    /// pending. Otherwise true if any fully owned JiBan item includes a newly added Sid.
    /// </summary>
    public bool CheckNewJiBanActive(string sid)
    {
        if (!GameConfig.contains<RoleJiBanConfig>(sid))
        {
            Log.warning(sid, "羁绊未配置");
            return false;
        }
        if (NewJiBanActiveDic[sid].Show || NewJiBanActiveDic[sid].NewJiBanActive == null)
            return false;
        RoleJiBanConfig roleConfig = GameConfig.get<RoleJiBanConfig>(sid);
        bool NewActive = false;
        List<string> newIds = NewJiBanActiveDic[sid].NewJiBanActive;
        for (int i = 0; i < roleConfig.items.Length; i++)
        {
            if (GameConfig.contains<RoleJiBanItemConfig>(roleConfig.items[i]))
            {
                RoleJiBanItemConfig item = GameConfig.get<RoleJiBanItemConfig>(roleConfig.items[i]);
                if (CheckHeroSingleJiBanOver(item))
                {
                    for (int j = 0; j < newIds.Count; j++)
                    {
                        string newId = newIds[j];
                        if (System.Array.IndexOf(item.heros, newId) > -1)
                        {
                            NewActive = true;
                            break;
                        }
                    }
                }
            }
        }
        return NewActive;
    }

    /// <summary>
    /// 获取该羁绊的关联英雄，不管羁绊有没有达成
    /// </summary>
    /// <param name="_sid"></param>
    /// <returns></returns>
    public List<string> OnGetFetterRelationship(string _sid)
    {
        // Returns the config's effectHeroes, or an empty list when the Sid has no JiBan config.
        List<string> mRelationshipRoleSidList = new List<string>();
        Dictionary<string, ConfigData> relationshipRoleDic = GameConfig.getConfig<RoleJiBanConfig>();
        ConfigData configData = null;
        RoleJiBanConfig rolejibanconfig = null;
        if (relationshipRoleDic.TryGetValue(_sid, out configData ))
        {
            rolejibanconfig = configData as RoleJiBanConfig;
            for (int i = 0; i < rolejibanconfig.effectHeroes.Length; i++)
            {
                mRelationshipRoleSidList.Add(rolejibanconfig.effectHeroes[i]);
            }
        }
        return mRelationshipRoleSidList;
    }

	public bool CheckRoleAwakenEnable(string sid)
	{
		// A missing config or an Enable value of "0" means awakening is off.
		RoleAwakeningSkillConfig config = GameConfig.get<RoleAwakeningSkillConfig>(sid);
		if (null == config || config.Enable == "0")
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// Costs are parsed and checked first. When showTips is set and a cost is short, the equip info
    /// is filled from ComposeNeedItem_str and ComposeNeedItem_num for the selected hero (not sid),
    /// the composite view is opened, and the method returns false.
    /// </summary>
    public bool CheckRoleCanAwakening(string sid, bool showTips)
    {
        bool _bool = false;
        RoleData r = BagModel.inst.GetRoleDataBySid(sid);
        RoleAwakeningSkillConfig csd = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        List<AwardData> needDatas = new List<AwardData>();
        for (int i = 0; i < csd.AwakeCost.Length; i++)
        {
            AwardData _ad = Utils.FormatCfgAward(csd.AwakeCost[i]);
            needDatas.Add(_ad);
        }
        _bool = CheckCostNeedOk(needDatas, showTips);
        if(showTips && !_bool)
        {
            RoleConfig roleConfig = Config.get<RoleConfig>(HeroRoleModel.inst.mRoleData.Sid);
            HeroRoleModel.inst.SetMRoleEquipInfo(ComposeNeedItem_str, ComposeNeedItem_num, roleConfig);
            GlobalEvent.dispatch (eEventName.CompositeAndEquipmentViewShow); 
            return false;
        }
            
        // Each prerequisite row is [type, value]. The first unmet row shows a tip when asked and
        // returns false.
        for (int i = 0; i < csd.Prerequisite.Length; i++)
        {
            string _type = csd.Prerequisite[i][0];
            int _value = StringKit.toInt(csd.Prerequisite[i][1]);
            if (!CheckCondition(_type, _value, r))
            {
                if (showTips)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_ConditionLimit"));
                }
                return false;
            }
        }
        return _bool;
    }

    public bool CheckCostNeedOk(List<AwardData> needDatas, bool showTip)
    {
        // Stops at the first unmet cost. Award types not handled here keep the previous result.
        bool _bool = true;
        for (int i = 0; i < needDatas.Count; i++)
        {
            AwardData ad = needDatas[i];

            switch (ad.mAwardType)
            {
                case AwardType.arena_money:
                    _bool = UserInfoModel.inst.CoinArena >= ad.m_arena_money;
                    break;
                case AwardType.army_money:
                    _bool = UserInfoModel.inst.CoinSociaty >= ad.m_armyMoney;
                    break;
                case AwardType.guard_money:
                    _bool = UserInfoModel.inst.CoinAthena >= ad.m_guard_money;
                    break;
                case AwardType.role_money:
                    _bool = UserInfoModel.inst.Gold >= ad.m_gold;
                    if (showTip && !_bool)
                    {
                        GameUtils.ShowCoinGetPath(true);
                    }
                    break;
                case AwardType.rmb:
                    _bool = UserInfoModel.inst.RMB >= ad.m_money;
                    if (showTip && !_bool)
                    {
                        // Confirming the box (type 1) opens recharge only if the recharge feature
                        // is open; otherwise a tip is shown.
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                        {
                            btns = Lang.get("cancelOrRecharge"),
                            content = Lang.get("Lottery_GoldTip"),
                            callback = (type, args) =>
                            {
                                if (type == 1)
                                {
                                    // 是否达到充值等级
                                    if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
                                    {
                                        GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("openCharge"), Vector3.zero);
                                    }
                                    else
                                    ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                                }
                            }
                        });
                    }
                    break;
                case AwardType.prop:
                    ItemData itemData = BagModel.inst.GetItemBySid(ad.mItemData.sid);
                    _bool = (itemData != null && itemData.count >= ad.mItemData.count);
                    if (showTip && !_bool)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_ItemNotEnough", ad.mItemData.baseData.name));
                    }
                    break;
                case AwardType.stone:
                    ItemData stoneData = BagModel.inst.GetItemBySid(ad.m_stoneInfo.sid);
                    _bool = (stoneData != null && stoneData.count >= ad.m_stoneInfo.count);
                    if (showTip && !_bool)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Awakening_Effect_ItemNotEnough", ad.m_stoneInfo.baseData.name));
                    }
                    break;
            }
            if (!_bool)
            {
                return false;
            }
        }
        return _bool;
    }

    public bool CheckCondition(string type, int value ,RoleData roleData)
    {
        // Maps condition codes "1" to "12" to player level, hero level, stage, star, stole totals,
        // feel totals, stole star and liking stage. Any other code is false. For example,
        // ["4","5"] needs star 5 or more.
        bool _bool = false;
        switch (type)
        {
            case "1":
                _bool = UserInfoModel.inst.Lv >= value;
                break;
            case "2":
                _bool = roleData.Lv >= value;
                break;
            case "3":
                _bool = roleData.Stage >= value;
                break;
            case "4":
                _bool = roleData.Star >= value;
                break;
            case "5":
                _bool = ClothModel.Inst.GetClothPieceAllStrengthLevel(roleData.Sid) >= value;
                break;
            case "6":
                _bool = ClothModel.Inst.GetClothPieceAllStageLevel(roleData.Sid) >= value;
                break;
            case "7":
                _bool = ClothModel.Inst.GetClothPieceAllStarLevel(roleData.Sid) >= value;
                break;
            case "8":
                _bool = MicrocosmModel.inst.GetAllFeelStrengthLevel(roleData.Sid) >= value;
                break;
            case "9":
                _bool = MicrocosmModel.inst.GetAllFeelStageLevel(roleData.Sid) >= value;
                break;
            case "10":
                _bool = MicrocosmModel.inst.GetAllFeelStarLevel(roleData.Sid) >= value;
                break;
            case "11":
                _bool = ClothModel.Inst.GetRoleStoleData(roleData.Sid).CurrentStar >= value;
                break;
            case "12":
                _bool = roleData.LikingData.BaseLikingExpConfig.stageLv >= value;
                break;
        }
        return _bool;
    }

    public List<string[]> GetNoReachConditions(string sid)
    {
        // Returns the prerequisite rows the role does not meet yet.
        List<string[]> reses = new List<string[]>();
        RoleData r = BagModel.inst.GetRoleDataBySid(sid);
        RoleAwakeningSkillConfig csd = GameConfig.get<RoleAwakeningSkillConfig>(sid);
        for (int i = 0; i < csd.Prerequisite.Length; i++)
        {
            string _type = csd.Prerequisite[i][0];
            int _value = StringKit.toInt(csd.Prerequisite[i][1]);
            if (!CheckCondition(_type, _value, r))
            {
                reses.Add(csd.Prerequisite[i]);
            }
        }
        return reses;
    }

    public bool RoleCanShowAwakenOrNot(string sid)
    {
        // Awakening is shown only for an owned role with RoleAwakenOrNot set whose prerequisites
        // are all met.
        RoleData r = BagModel.inst.GetRoleDataBySid(sid);
        if(r!= null && r.RoleAwakenOrNot)
        {
            List<string[]> reses = GetNoReachConditions(sid);
            if (reses != null && reses.Count <= 0)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// On init the Sid gets a fresh entry, replacing any old one. Otherwise every existing entry is
    /// marked unshown and gets the new Sid appended to its pending list, and then the Sid gets an
    /// entry if it had none. For example, adding "B" when "A" exists gives A a pending list ["B"]
    /// and creates an empty entry for B.
    /// </summary>
    public void AddNewRoleToCacheForJiBan(string sid,bool isInit)
    {
        if (isInit)
        {
            if(NewJiBanActiveDic.ContainsKey(sid))
            {
                NewJiBanActiveDic.Remove(sid);
            }
            NewJiBanActiveDic.Add(sid,new NewJiBanActiveInfo());
        }
        else
        {
            foreach(KeyValuePair<string, NewJiBanActiveInfo> data in NewJiBanActiveDic)
            {
                data.Value.Show = false;
                if(data.Value.NewJiBanActive != null)
                {
                    data.Value.NewJiBanActive.Add(sid);
                }
                else
                {
                    data.Value.NewJiBanActive = new List<string>() { sid };
                }
            }
            if (!NewJiBanActiveDic.ContainsKey(sid))
            {
                NewJiBanActiveDic.Add(sid, new NewJiBanActiveInfo());
            }
        }
    }

    public void RemoveNewJiBan(string sid)
    {
        // Marks the entry as seen and clears its pending list, so CheckNewJiBanActive returns
        // false for it until a new hero is added.
        if (NewJiBanActiveDic.ContainsKey(sid))
        {
            NewJiBanActiveDic[sid].Show = true;
			if (null != NewJiBanActiveDic [sid].NewJiBanActive)
				NewJiBanActiveDic[sid].NewJiBanActive.Clear();
        }
    }

    /// <summary>
    /// Returns the live shared container, which the next equip check clears.
    /// </summary>
    public ComposeAddEquipData GetComposeAddEquipData
    {
        get { return mOneKeyComposeAddEquipData;}
    }



    public HeroRoleIndex mHeroRoleIndex = HeroRoleIndex.HEROROLE_INDEX_JINJIE_0;
    public HeroRoleIndex MHeroRoleIndex
    {
        get
        {
            return mHeroRoleIndex;
        }
        set 
        {
            mHeroRoleIndex = value;
        }
    }

    public RoleBuyExpConfig GetBuyExpCfg(string expItemID)
    {
        // Scans the rows in order and returns the first whose id matches, or null when none does.
        Dictionary<string, ConfigData> configs = GameConfig.getConfig<RoleBuyExpConfig>();
        if (null == configs) Log.l("购买经验药水售价配置为NULL");
        foreach (KeyValuePair<string, ConfigData> pair in configs)
        {
            RoleBuyExpConfig buyExp = (RoleBuyExpConfig)pair.Value;
            if (buyExp.id == expItemID)
            {
                return buyExp;
            }
        }
        return null;
    }

    private bool mShowUpStar = false;
    /// <summary>
    /// Reading a true flag returns true and resets it, so each request opens its panel only once.
    /// UpdateData reads both flags.
    /// </summary>
    public bool showUpStarPanel { get { var result = mShowUpStar; if (mShowUpStar) mShowUpStar = false; return result; } set { mShowUpStar = value; } }
    private bool mShowUpLevel = false;
    public bool showUpLevelPanel { get { var result = mShowUpLevel; if (mShowUpLevel) mShowUpLevel = false; return result; } set { mShowUpLevel = value; } }

    public bool CheckAdamWar()
    {
        bool _bool = FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AdamWar);
        return _bool;
    }

    /// <summary>
    /// Returns true at the first role that can upgrade an AdamWar entry.
    /// </summary>
    public bool CheckAllRoleAdamWar()
    {
        bool _result = CheckAdamWar();
        if (_result)
        {
            List<RoleData> rds = BagModel.inst.RoleDataList;
            if (null != rds)
            {
                for (int i = 0; i < rds.Count; i++)
                {
                    _result = CheckRoleUpgradeAdamWar(rds[i]);
                    if (_result)
                    {
                        return _result;
                    }
                }
            }
        }
        return _result;
    }

    /// <summary>
    /// A role's red point needs the feature open, the role opened for AdamWar, and an affordable
    /// upgrade.
    /// </summary>
    public bool CheckRoleAdamWarRedPoint(RoleData data)
    {
        bool _result = CheckAdamWar();
        if (_result)
        {
            _result = CheckRoleOpenAdamWar(data);
            if (_result)
            {
                _result = CheckRoleUpgradeAdamWar(data);
                if (_result)
                    return true;
            }
        }
        return false;
    }

    public bool CheckRoleOpenAdamWar(RoleData role)
    {
        bool _result = false;
        // A role opens AdamWar when its star equals the length of StarToStone. For example, a
        // length of 7 needs star 7.
        if (role != null && role.Star == role.baseData.StarToStone.Length)
            _result = true;
        return _result;
    }

    /// <summary>
    /// Creates the list if needed and adds each configured id not yet present at its config's
    /// minLv. Existing entries keep their levels.
    /// </summary>
    public void InitAdamWarBy(RoleData role)
    {
        if (null == role.adamWarList) role.adamWarList = new List<AdamWarData>();
        var idArr = role.baseData.adamWar;
        if(null != idArr) {
            for (int i = 0; i < idArr.Length; i++) {
                var waRoleHas = role.adamWarList.Find(k => k.id.Equals(idArr[i]));
                if (null == waRoleHas) {
                    var waroleNew = new AdamWarData(idArr[i], 0);
                    waroleNew.level = waroleNew.baseConfig.minLv;
                    role.adamWarList.Add(waroleNew);
                }
            }
        }
    }

    /// <summary>
    /// This calls InitAdamWarBy, so checking the red point can add entries to the role's list.
    /// </summary>
    public bool CheckRoleUpgradeAdamWar(RoleData role) {
        bool _result = false;
        _result = CheckRoleOpenAdamWar (role);
        if (_result) {
            InitAdamWarBy (role);
			List<AdamWarData> dads = role.adamWarList;
            for (int i = 0; i < dads.Count; i++) {
                _result = CanUpgradeAdamWar (dads [i]);
				if (_result) {
					break;
				}
            }
        }
        return _result;
    }

    /// <summary>
    /// False at max level, and also false as soon as any cost is unmet. Unknown cost types count as
    /// unmet, and an empty cost list gives true.
    /// </summary>
    public bool CanUpgradeAdamWar(AdamWarData data) {
        bool _result = true;
        if (false == data.isMaxLv)
        {
            bool _oneHas = true;
            ConfigItem ci;
            ItemData itemData;
            ConfigItem[] _expArr = AdamWarNeedExpBy(data);
            for (int i = 0; i < _expArr.Length; i++)
            {
                ci = _expArr[i];
                switch (ci.type)
                {
                    case Def.GoodsResType.item:
                        itemData = BagModel.inst.GetItemBySid(ci.itemID);
                        if (null == itemData || itemData.count < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.money:
                        if (UserInfoModel.inst.Gold < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.rmb:
                        if (UserInfoModel.inst.RMB < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.coinSociaty:
                        if (UserInfoModel.inst.CoinSociaty < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.coinArena:
                        if (UserInfoModel.inst.CoinArena < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.coinAthena:
                        if (UserInfoModel.inst.CoinAthena < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.starSoul:
                        if (UserInfoModel.inst.StarSoul < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.pvePoint:
                        if (UserInfoModel.inst.PvePoint < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.CoinArenaMore:
                        if (UserInfoModel.inst.CoinArenaMore < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    case Def.GoodsResType.GalaxyCoin:
                        if (UserInfoModel.inst.GalaxyCoin < ci.num)
                        {
                            _oneHas = false;
                        }
                        break;
                    default:
                        _oneHas = false;
                        break;
                }
                if (false == _oneHas)
                {
                    _result = false;
                    break;
                }
            }
        }
        else
        {
            _result = false;
        }
        return _result;
    }

    /// <summary>
    /// Costs are returned only for levels in [minLv, expArr.Length); otherwise the result is null.
    /// Each need row {t, id, n} becomes type t, item id as text and amount n.
    /// </summary>
    public ConfigItem[] AdamWarNeedExpBy(AdamWarData data)
    {
        int toLv = data.level;
        if (toLv >= data.baseConfig.minLv && toLv < data.baseConfig.expArr.Length)
        {
            AdamWarExpConfig _expConfig = data.GetCurrentExpConfig();
            if (null != _expConfig)
            {
                ConfigItem[] _needArr = new ConfigItem[_expConfig.needs.Length];
                for (int i = 0; i < _needArr.Length; i++)
                {
                    _needArr[i] = new ConfigItem();
                    _needArr[i].type = (Def.GoodsResType)_expConfig.needs[i][0];
                    _needArr[i].itemID = _expConfig.needs[i][1].ToString();
                    _needArr[i].num = _expConfig.needs[i][2];
                }
                return _needArr;
            }
        }
        return null;
    }

    private Dictionary<string, Dictionary<string, long>> m_propDic_star = new Dictionary<string, Dictionary<string, long>>();
    /// <summary>
    /// Rebuilds the star, skill, stage and equip bonus caches for the role, then its liking props.
    /// </summary>
    public void OnInitRoleProp(RoleData role)
    {
        UpdatePropByStar(role);
        UpdatePropBySkill(role);
        UpdatePropByStage(role);
        UpdateEquipsProp(role);
        HeroLikingModel.Inst.UpdateLikingProp(role);
    }
    public void UpdatePropByStar(RoleData role)
    {
        // Each role's dictionary is cleared or created before it is refilled, so old keys never
        // survive a rebuild.
        if (m_propDic_star.ContainsKey(role.Sid)) m_propDic_star[role.Sid].Clear();
        else m_propDic_star.Add(role.Sid, new Dictionary<string, long>());

        RoleStarConfig config = Config.get<RoleStarConfig>(role.baseData.Sid + role.Star);
        if (null == config) return;
        // The bonus row is chosen by AddQualifications. Each fixed value is multiplied by level
        // minus one and rounded to a long. For example, 12.5 at Lv 11 gives 125, and at level 1
        // the value is 0 and not stored.
        for (int i = 0; i < config.upProp[role.AddQualifications].Length; i++)
        {
            string key = config.upProp[role.AddQualifications][i][0];
            var constV = PropAddUtils.GetFixProp(config.upProp[role.AddQualifications][i]);
            constV *= (role.Lv - 1);
            long value = Utils.CeilAndFloorToLong(constV);
            if (m_propDic_star[role.Sid].ContainsKey(key))
            {
                m_propDic_star[role.Sid][key] = value;
            }
            else
            {
                if (value > 0) m_propDic_star[role.Sid].Add(key, value);
            }
        }
    }
    /// <summary>
    /// Returns 0 when the role or the prop is not cached.
    /// </summary>
    public long GetRoleStarAddFixProp(string sid, string prop)
    {
        if (m_propDic_star.ContainsKey(sid) && m_propDic_star[sid].ContainsKey(prop))
            return m_propDic_star[sid][prop];
        else return 0;
    }

    /// <summary>
    /// Per-role bonus caches keyed by Sid, then by prop name; the AdamWar pair stores fixed values
    /// and percents separately.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic_skill = new Dictionary<string, Dictionary<string, double>>();
    private Dictionary<string, Dictionary<string, double>> m_propDic_stage = new Dictionary<string, Dictionary<string, double>>();
    private Dictionary<string, Dictionary<string, double>> m_propDic_equips = new Dictionary<string, Dictionary<string, double>>();
    private Dictionary<string, Dictionary<string, double>> m_propDic_adamWar = new Dictionary<string, Dictionary<string, double>>();
    private Dictionary<string, Dictionary<string, double>> m_propDic_percent_adamWar = new Dictionary<string, Dictionary<string, double>>();
    public void UpdatePropBySkill(RoleData role)
    {
        // Roles without skills return before the cache is cleared, so earlier values stay.
        if (null == role.skillDatas) return;
        if (m_propDic_skill.ContainsKey(role.Sid)) m_propDic_skill[role.Sid].Clear();
        else m_propDic_skill.Add(role.Sid, new Dictionary<string, double>());

        for (int index = 0; index < role.skillDatas.Length; index++)
        {
            if (null == role.skillDatas[index]) continue;
            SkillConfig skillConfig = role.skillDatas[index].baseData;
            // Only passive prop skills whose skillOpenStage the role has reached contribute. A key
            // seen again replaces the earlier value rather than adding to it.
            if (null != skillConfig && skillConfig.type.Equals(eSkillType.PassivePropSkill) && role.Stage >= skillConfig.skillOpenStage)
            {
                for (int i = 0; i < skillConfig.hurt.Length; i++)
                {
                    string key = skillConfig.hurt[i][0];
                    var value = PropAddUtils.GetFixProp(skillConfig.hurt[i]);
                    if (m_propDic_skill[role.Sid].ContainsKey(key))
                    {
                        m_propDic_skill[role.Sid][key] = value;
                    }
                    else
                    {
                        if (value > 0) m_propDic_skill[role.Sid].Add(key, value);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns 0 when the role or the prop is not cached.
    /// </summary>
    public double GetRoleSkillAddFixProp(string sid, string prop)
    {
        if (m_propDic_skill.ContainsKey(sid) && m_propDic_skill[sid].ContainsKey(prop))
            return m_propDic_skill[sid][prop];
        else return 0;
    }

    public void UpdatePropByStage(RoleData role)
    {
        if (m_propDic_stage.ContainsKey(role.Sid)) m_propDic_stage[role.Sid].Clear();
        else m_propDic_stage.Add(role.Sid, new Dictionary<string, double>());

        string roleSid = role.Sid + Utils.getNumZeroFill(role.Stage);

        // A missing stage config leaves the role's stage cache empty.
        if (!GameConfig.contains<RoleStageConfig>(roleSid))
            return;

        var csd = Config.get<RoleStageConfig>(roleSid);
        var propV = csd.propValue;
        for (int i = 0; i < propV.Length; i++)
        {
            string key = propV[i][0];
            var value = PropAddUtils.GetFixProp(propV[i]);
            if (m_propDic_stage[role.Sid].ContainsKey(key))
            {
                m_propDic_stage[role.Sid][key] = value;
            }
            else
            {
                if (value > 0) m_propDic_stage[role.Sid].Add(key, value);
            }
        }
    }
    /// <summary>
    /// Fixed props of every worn item are summed by key; null slots are skipped.
    /// </summary>
    public void UpdateEquipsProp(RoleData role)
    {
        if (m_propDic_equips.ContainsKey(role.Sid)) m_propDic_equips[role.Sid].Clear();
        else m_propDic_equips.Add(role.Sid, new Dictionary<string, double>());

        if (role.equips != null)
        {
            for (int i = 0; i < role.equips.Length; i++)
            {
                if (null == role.equips[i]) continue;
                ItemConfig propInfo = Config.get<ItemConfig>(role.equips[i]);
                for (int j = 0; j < propInfo.propValue.Length; j++)
                {
                    string key = propInfo.propValue[j][0];
                    var value = PropAddUtils.GetFixProp(propInfo.propValue[j]);
                    if (m_propDic_equips[role.Sid].ContainsKey(key))
                    {
                        m_propDic_equips[role.Sid][key] += value;
                    }
                    else
                    {
                        if (value > 0)
                            m_propDic_equips[role.Sid].Add(key, value);
                    }
                }
            }
        }

        // 虚拟的装备props
        List<string> equiped = role.GetHasEquiped();
        RoleEquipAddProp _rbe = null;
        // Adds extra props for each stage from 1 up to the current one, using RoleEquipAddProp
        // rows only for heroes. Past stages add Prop(jj + 1) for every jj from 1 to Length. The
        // current stage adds only while jj is below the number of items equipped.
        for (int st = 1; st <= role.Stage; st++)
        {
            if (role.baseData.IsHero)
            {
                _rbe = Config.get<RoleEquipAddProp>(role.Sid + Utils.getNumZeroFill(st));
            }
            if (null != _rbe)
            {
                for (int jj = 1; jj <= _rbe.Length(); jj++)
                {
                    if (!st.Equals(role.Stage))
                    {
                        var _props = _rbe.Prop(jj + 1);
                        for (int n = 0; n < _props.Length; n++)
                        {
                            string key = _props[n][0];
                            var value = PropAddUtils.GetFixProp(_props[n]);
                            if (m_propDic_equips[role.Sid].ContainsKey(key))
                            {
                                m_propDic_equips[role.Sid][key] += value;
                            }
                            else
                            {
                                if (value > 0)
                                    m_propDic_equips[role.Sid].Add(key, value);
                            }
                        }
                    }
                    else
                    {
                        if (equiped.Count > 0 && jj < equiped.Count)
                        {
                            var _props = _rbe.Prop(jj + 1);
                            for (int n = 0; n < _props.Length; n++)
                            {
                                string key = _props[n][0];
                                var value = PropAddUtils.GetFixProp(_props[n]);
                                if (m_propDic_equips[role.Sid].ContainsKey(key))
                                {
                                    m_propDic_equips[role.Sid][key] += value;
                                }
                                else
                                {
                                    if (value > 0)
                                        m_propDic_equips[role.Sid].Add(key, value);
                                }
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Returns 0 when the role or the prop is not cached.
    /// </summary>
    public double GetRoleStageAddFixProp(string sid, string prop)
    {
        if (m_propDic_stage.ContainsKey(sid) && m_propDic_stage[sid].ContainsKey(prop))
            return m_propDic_stage[sid][prop];
        else return 0;
    }

    /// <summary>
    /// Returns 0 when the role or the prop is not cached.
    /// </summary>
    public double GetRoleStageEquipsAddFixProp(string sid, string prop)
    {
        if (m_propDic_equips.ContainsKey(sid) && m_propDic_equips[sid].ContainsKey(prop))
            return m_propDic_equips[sid][prop];
        else return 0;
    }

    /// <summary>
    /// 更新亚当军团符文加成，计算属性
    /// </summary>
    public void UpdateAdamWarProp(RoleData role)
    {
        // Both caches are cleared first, so a role that loses access ends with no AdamWar bonus.
        if (m_propDic_adamWar.ContainsKey(role.Sid)) m_propDic_adamWar[role.Sid].Clear();
        else m_propDic_adamWar.Add(role.Sid, new Dictionary<string, double>());
        if (m_propDic_percent_adamWar.ContainsKey(role.Sid)) m_propDic_percent_adamWar[role.Sid].Clear();
        else m_propDic_percent_adamWar.Add(role.Sid, new Dictionary<string, double>());

        if (CheckAdamWar() && CheckRoleOpenAdamWar(role))
        {
            List<AdamWarData> dads = role.adamWarList;
            if (null != dads && dads.Count > 0)
            {
                for (int i = 0; i < dads.Count; i++)
                {
                    // Only entries above level 0 contribute. Fixed values and percents from each
                    // entry's current add config are summed into separate caches.
                    if (dads[i].level > 0)
                    {
                        AdamWarAddConfig _raw = dads[i].GetCurrentAddConfig();
                        for (int j = 0; j < _raw.adds.Length; j++)
                        {
                            string _key = _raw.adds[j][0];
                            var value = PropAddUtils.GetFixProp(_raw.adds[j]);
                            var percent = PropAddUtils.GetPercentProp(_raw.adds[j]);
                            if (m_propDic_adamWar[role.Sid].ContainsKey(_key))
                            {
                                m_propDic_adamWar[role.Sid][_key] += value;
                            }
                            else
                            {
                                if (value > 0) m_propDic_adamWar[role.Sid].Add(_key, value);
                            }
                            
                            if (m_propDic_percent_adamWar[role.Sid].ContainsKey(_key))
                            {
                                m_propDic_percent_adamWar[role.Sid][_key] += percent;
                            }
                            else
                            {
                                if (percent > 0) m_propDic_percent_adamWar[role.Sid].Add(_key, percent);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取亚当符文的固定值
    /// </summary>
    public double GetAdamWarAddFixProp(RoleData data, string addName)
    {
        double ret = 0;
        if (m_propDic_adamWar.ContainsKey(data.Sid) && m_propDic_adamWar[data.Sid].ContainsKey(addName))
        {
            ret = m_propDic_adamWar[data.Sid][addName];
        }
        return ret;
    }

    /// <summary>
    /// 获取亚当军团的增加属性百分比
    /// </summary>
    /// <param name="data"></param>
    /// <param name="addName"></param>
    /// <returns></returns>
    public double AdamWarFloatValueToRole(RoleData data, string addName)
    {
        double ret = 0;
        if (m_propDic_percent_adamWar.ContainsKey(data.Sid) && m_propDic_percent_adamWar[data.Sid].ContainsKey(addName))
        {
            ret = m_propDic_percent_adamWar[data.Sid][addName];
        }
        return ret;
    }

    public void UpdateJiBanPropCheckFirstOnce(string sid)
    {
        // Computes the cache only when neither dictionary has the Sid yet. A Sid with no JiBan
        // config still gets empty entries, so it is not retried.
        if (!m_propDic_jiban.ContainsKey(sid) && !m_propDic_percent_jiban.ContainsKey(sid)) UpdateJiBanProp(sid);
    }

    private Dictionary<string, Dictionary<string, double>> m_propDic_jiban = new Dictionary<string, Dictionary<string, double>>();
    private Dictionary<string, Dictionary<string, double>> m_propDic_percent_jiban = new Dictionary<string, Dictionary<string, double>>();
    /// <summary>
    /// 更新羁绊所获得的属性，计算属性
    /// </summary>
    public void UpdateJiBanProp(string sid)
    {
        // Clears or creates both caches, then sums the fixed and percent props of every JiBan item
        // whose heroes are all owned. Item configs are read from FightPropertyConfigManager.
        if (m_propDic_jiban.ContainsKey(sid)) m_propDic_jiban[sid].Clear();
        else m_propDic_jiban.Add(sid, new Dictionary<string, double>());
        if (m_propDic_percent_jiban.ContainsKey(sid)) m_propDic_percent_jiban[sid].Clear();
        else m_propDic_percent_jiban.Add(sid, new Dictionary<string, double>());

        if (!Config.contains<RoleJiBanConfig>(sid))
        {
            Log.warning(sid, "羁绊未配置");
            return;
        }
        RoleJiBanConfig roleConfig = GameConfig.get<RoleJiBanConfig>(sid);
        for (int j = 0; j < roleConfig.items.Length; j++)
        {
            if (FightPropertyConfigManager.instance.RoleJiBanItemConfig.ContainsKey(roleConfig.items[j]))
            {
                RoleJiBanItemConfig item = FightPropertyConfigManager.instance.RoleJiBanItemConfig[roleConfig.items[j]];
                if (CheckHeroSingleJiBanOver(item))
                {
                    for (int i = 0; i < item.fixProp.Length; i++)
                    {
                        string key = item.fixProp[i][0];
                        var value = PropAddUtils.GetFixProp(item.fixProp[i]);
                        if (m_propDic_jiban[sid].ContainsKey(key))
                        {
                            m_propDic_jiban[sid][key] += value;
                        }
                        else
                        {
                            if (value > 0) m_propDic_jiban[sid].Add(key, value);
                        }
                    }

                    for (int i = 0; i < item.percentProp.Length; i++)
                    {
                        string key = item.percentProp[i][0];
                        var value = PropAddUtils.GetPercentProp(item.percentProp[i]);
                        if (m_propDic_percent_jiban[sid].ContainsKey(key))
                        {
                            m_propDic_percent_jiban[sid][key] += value;
                        }
                        else
                        {
                            if (value > 0) m_propDic_percent_jiban[sid].Add(key, value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取单个英雄增加羁绊的属性
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="propName"></param>
    /// <param name="isPercent"></param>
    /// <returns></returns>
    public double GetRoleJiBanAddProp(string roleId, string propName, bool isPercent)
    {
        // Fills the cache on first request, then reads the percent cache or the fixed cache as
        // asked. A missing key gives 0.
        double ret = 0;
        UpdateJiBanPropCheckFirstOnce(roleId);
        if (isPercent)
        {
            if (m_propDic_percent_jiban.ContainsKey(roleId) && m_propDic_percent_jiban[roleId].ContainsKey(propName))
                ret = m_propDic_percent_jiban[roleId][propName];
        }
        else
        {
            if (m_propDic_jiban.ContainsKey(roleId) && m_propDic_jiban[roleId].ContainsKey(propName))
                ret = m_propDic_jiban[roleId][propName];
        }
        return ret;
    }

    /// <summary>
    /// Checks against the selected mRoleData with condition[0] as the threshold. The Micro case
    /// also uses condition[1] as the region id, and a missing or disabled region, like missing
    /// stole data, gives false.
    /// </summary>
    public bool CheckOneConditionOver(QualificationConditionType etype, int[] condition)
    {
        switch (etype)
        {
            case QualificationConditionType.HeroLv:
                {
                    if (mRoleData.Lv >= condition[0])
                        return true;
                    return false;
                }
            case QualificationConditionType.Stage:
                {
                    if (mRoleData.Stage >= condition[0])
                        return true;
                    return false;
                }
            case QualificationConditionType.Star:
                {
                    if (mRoleData.Star >= condition[0])
                        return true;
                    return false;
                }
            case QualificationConditionType.Micro:
                {
                    FeelRegionData heroMicroData = MicrocosmModel.inst.GetFeelDataById(condition[1].ToString(), mRoleData.Sid);
                    if (null == heroMicroData || false == heroMicroData.Enable) return false;
                    if (heroMicroData.outburstLv >= condition[0]) return true;
                    return false;
                }
            case QualificationConditionType.StoleLv:
                {
                    StoleData data = ClothModel.Inst.GetRoleStoleData(mRoleData.Sid);
                    if (null == data) return false;
                    int lvSum = data.GetAllPieceLv();
                    if (lvSum >= condition[0])
                        return true;
                    return false;
                }
            case QualificationConditionType.StoleStar:
                {
                    StoleData data = ClothModel.Inst.GetRoleStoleData(mRoleData.Sid);
                    if (null == data) return false;
                    if (data.CurrentStar >= condition[0]) return true;
                    return false;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// condition and conditionValue are parallel arrays, and every condition must pass. An empty
    /// list gives true.
    /// </summary>
    public bool CheckItemOver(QualificationsUpLevelConfig con)
    {
        for (int i = 0; i < con.condition.Length; i++)
        {
            bool _over = CheckOneConditionOver(con.condition[i], con.conditionValue[i]);
            if (!_over)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Show becomes true once the player has seen the JiBan change. NewJiBanActive holds the Sids
    /// added since then.
    /// </summary>
    public class NewJiBanActiveInfo
    {
        public List<string> NewJiBanActive;
        public bool Show;
    }
}
