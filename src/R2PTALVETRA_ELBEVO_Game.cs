/*
 * Holds client-side data for game roles and a few small records. RoleData keeps a role's
 * experience, level cache, star, stage, skills, equipment and combat power. It rebuilds combat
 * power by querying flat and percentage bonuses from many model singletons for every property row
 * in the RoleDataFighting config. Setters for state, HP, XP, experience and skills dispatch
 * GlobalEvent events so listeners can react. RoleMicrocosmData wraps a microcosm config entry with
 * empty nebula and region lists, SignInData adds an amount accumulator to a reward, and
 * SignInRecordData stores sign-in history taken from plain values or an ErlArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏方面实体数据类
/// </summary>
[System.Serializable]
public class RoleData : Skin
{
	/// <summary>
	/// Current HP; the Hp setter clamps it between 0 and the larger of MaxHp and BaseMaxHp.
	/// </summary>
	private long   mHp;
	private long   mMaxHp;
    /// <summary>
    /// Capped at 1000 by the Xp setter; no lower bound is applied.
    /// </summary>
    private long   mXp;
	private int    mStar;
	private int    mStage;
	private long   mExp;
    /// <summary>
    /// Combat power from the previous UpdateFighting run; ChangeFighting is measured against it.
    /// </summary>
    private long mLastFighting;
    /// <summary>
    /// A value of -1, the constructors' default, makes the Fighting getter run a full recompute
    /// before returning.
    /// </summary>
    private long mFighting;
    private int    mState;
    private int    mAwakeState;
    /// <summary>
    /// Cached display level; the Exp setter and Lv getter keep it at or below MaxLv.
    /// </summary>
    private int    mLv = 1;
    /// <summary>
    /// Level cap from UpdateMaxLv; it stays 0 until that runs, and the MaxLv getter refreshes it
    /// whenever it falls below the player's level.
    /// </summary>
    private int    mMaxLv = 0;

    private SkillData[] mSkillDatas;//角色自身的技能
    private LikingData mLikingData;

    /// <summary>
    /// Difference between the newest and the previous combat power from the last UpdateFighting, or
    /// 0 when they match.
    /// </summary>
    public int ChangeFighting;
    public string[] Skills;
    /// <summary>
    /// Parallel to Skills: when non-null, SkillsLv[i] is read for every Skills[i] that holds a sid,
    /// so it must be at least as long.
    /// </summary>
    public int[] SkillsLv;
    /// <summary>
    /// Equipment sids by slot; the config constructor creates 8 slots, and SetEquip ignores indexes
    /// past the array length.
    /// </summary>
    public string[] equips;
    public RoleConfig baseData;
    public List<AdamWarData> adamWarList;
    private int mOldLv;
    public bool IsNpc = false;
    public bool IsUpdateFight = true;
    public bool AlreadyChoose = false;
    /// <summary>
    /// Added to the config aptitude in CurAptitude; the config constructor also uses it as the row
    /// index into baseData.skills, where it is still 0.
    /// </summary>
    public int AddQualifications = 0;
    public Dictionary<string, byte> AddQualificationsProgress = new Dictionary<string, byte>();
    /// <summary>
    /// Combat power computed with the GodsClear type; it is stored here without touching mFighting.
    /// </summary>
    public int GodsAltarFight = 0;
    /// <summary>
    /// Starts at -1 so the first Lv read recomputes the level from experience.
    /// </summary>
    private long mOldExp = -1;
    /// <summary>
    /// Level derived from experience alone, before the MaxLv cap; set by the Exp setter and used by
    /// the Lv getter to lift the cached level.
    /// </summary>
    private int mHightRoleLv = 1;

    public RoleData() { }
	public RoleData(RoleConfig config, bool needUpdateProp = true, bool isNew = false)
	{
		// 仅用于机羁绊的构建
		mHp = mMaxHp = 1;
		// Star and stage come from the config's original values; skills are filled only when
		// needUpdateProp is true.
		baseData    = config;
		mStar       = baseData.originalStar;
		mStage      = baseData.originalStage;
		equips      = new string[8];
		mLikingData = new LikingData(baseData.Sid, 0);

		// 好感机不需要其他信息
		if (needUpdateProp)
		{ 
            // Always three slots; a slot stays null when the config row is shorter than the slot
            // index or the entry is null or "0".
            mSkillDatas = new SkillData[3];

            for (int i = 0; i < mSkillDatas.Length; i++)
            {
                if (baseData.skills[AddQualifications].Length <= i || baseData.skills[AddQualifications][i] == null || baseData.skills[AddQualifications][i] == "0")
                    continue;
                mSkillDatas[i] = new SkillData(baseData.skills[AddQualifications][i], 1);
                mSkillDatas[i].roleData = this;
            }
            // Exp is set before UpdateMaxLv, but the MaxLv getter inside the Exp setter already
            // refreshes the cap when it is below the player level.
            Exp = 0;
            UpdateMaxLv();
            // Only new roles are handed to HeroRoleModel for initial property setup.
            if (isNew)
			    HeroRoleModel.inst.OnInitRoleProp(this);
		}
        // Runs on both paths, so a role built without properties still gets its level cached and a
        // RoleExpChange event.
        Exp   = 0;
		HeroSid = baseData.Sid;
	}

	public RoleData(string sid, int exp, int star, int stage, int likingExp, string[] skills, int[] skillsLv, string[] equips, int state, int fighting = -1, bool isUpdateFight = true, bool isNpc = false)
	{
        // Rebuilds a role from stored values; the fighting default of -1 defers combat power to
        // the first Fighting read. This overload calls neither OnInitRoleProp nor the achievement
        // counters.
        IsNpc = isNpc;
        IsUpdateFight = isUpdateFight;
		baseData    = Config.get<RoleConfig>(sid);
        this.equips = equips;
        mFighting   = fighting;
        mLastFighting = fighting;
        mHp         = mMaxHp = 1;
		mStar       = star;
		mStage      = stage;
        mState      = state;
		Skills      = skills;
		SkillsLv    = skillsLv;
        // One slot per incoming skill entry; null, empty or "[]" entries leave the slot null.
        mSkillDatas = new SkillData[skills.Length];
        mLikingData = new LikingData(sid, likingExp);
		for (int i = 0; i < skills.Length; i++)
		{
			if (string.IsNullOrEmpty(skills[i]) || skills[i] == "[]")
				continue;

			if (skillsLv != null)
				mSkillDatas[i] = new SkillData(skills[i], skillsLv[i]);
			else
                mSkillDatas[i] = new SkillData(skills[i], 1);
            mSkillDatas[i].roleData = this;
		}
        // Assigned after the skill slots exist, because a level change in the Exp setter can run
        // UpdateFighting, which reads skillDatas.
        Exp = exp;
        UpdateMaxLv();
        HeroSid = baseData.Sid;
    }

    public RoleData(string sid, int exp, int star, int stage, int likingExp, string[] skills, int[] skillsLv, string[] equips, int state, int awaken, int fighting = -1, int qualification = 0, bool isUpdateFight = true, bool isNpc = false)
    {
        // Same rebuild as the overload without awaken, plus awake state and qualification; non-NPC
        // roles also get property init and achievement counts.
        baseData    = Config.get<RoleConfig>(sid);
        this.equips = equips;
        IsNpc       = isNpc;
        IsUpdateFight = isUpdateFight;
        AddQualifications = qualification;
        mFighting  = fighting;
        mLastFighting = fighting;
        mHp        = mMaxHp = 1;
        mStar      = star;
        mStage     = stage;
        mState     = state;
        Skills     = skills;
        SkillsLv   = skillsLv;
        mSkillDatas = new SkillData[skills.Length];
        mLikingData = new LikingData(sid, likingExp);

        for (int i = 0; i < skills.Length; i++)
        {
            if (string.IsNullOrEmpty(skills[i]) || skills[i] == "[]")
                continue;

            if (skillsLv != null)
                mSkillDatas[i] = new SkillData(skills[i], skillsLv[i]);
            else
                mSkillDatas[i] = new SkillData(skills[i], 1);
            mSkillDatas[i].roleData = this;
        }
        Exp = exp;
        // Stored as the raw int; RoleAwakenOrNot treats only 1 as awakened.
        mAwakeState = awaken;
        UpdateMaxLv();
        if(!IsNpc)
            HeroRoleModel.inst.OnInitRoleProp(this);

        HeroSid = baseData.Sid;
        // Every non-NPC role built through this constructor counts toward the owned role achievement.
        if (IsNpc)
            return;
        AchievementModel.inst.HaveRoleCount++;
        // The config row is keyed by the HaveStarRole enum value as a string; only entries
        // starting with "*" are read, and the text after the star is the threshold, so "*5" counts
        // this role when Star is at least 5.
        SendachievementToSdkConfig skdd = Config.get<SendachievementToSdkConfig>(((int)AchievementType.HaveStarRole).ToString());
        if (null != skdd)
        {
            for (int i = 0; i < skdd.vale.Length; i++)
            {
                //配置文件中*开头的代表X星的最高星
                if (skdd.vale[i].Contains("*"))
                {
                    // Each matching threshold increments the counter, so a role that meets two
                    // thresholds adds 2.
                    if (mStar >= skdd.vale[i].Substring(1).ToInt())
                        AchievementModel.inst.HaveLimitStarRole++;
                }
            }
        }
    }

    public int CurAptitude
    {
        get
        {
            // For example, an Aptitude of "12" with AddQualifications 2 gives 14.
            return baseData.Aptitude.ToInt() + AddQualifications;
        }
    }

    public bool RoleAwakenOrNot
    {
        get { return mAwakeState == 1; }
        // Maps true to 1 and false to 0; any other value passed to a constructor reads back as not
        // awakened.
        set { 
            if(value)
                mAwakeState = 1; 
            else
                mAwakeState = 0;
        }
    }
    public LikingData LikingData
    {
        get { return mLikingData; }
    }
	public string Sid
	{
		get { return baseData.Sid; }
	}

    public int State
    {
        get { return mState; }
        set
        {
            // The event is dispatched asynchronously on every assignment, even when the value is
            // unchanged.
            mState = value;
            GlobalEvent.dispatchAsync(eRoleDataEvent.RoleStateChange, this, value);
        }
    }

    public int Dead
    {
        // Returns 1 while Hp is positive and 0 once it reaches 0.
        get { return Hp > 0 ? 1 : 0; }
    }

    // LV是缓存与冲堆的值
    public int Lv
    {
        // Reading this getter can change state: it recomputes the level when experience has
        // changed since the last read, lifts it to mHightRoleLv when both the cap and that value
        // are higher, caps it at MaxLv, and on a change refreshes all properties. For example,
        // experience worth level 30 with MaxLv 25 gives 25.
        get
        {
            int maxlv = MaxLv;
            if (mOldExp != mExp)
            {
                // The table lookup is skipped when mExp equals the experience seen on the previous
                // read.
                mOldLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), mExp);
            }
            if (maxlv > mOldLv && mHightRoleLv > mOldLv)
            {
                mOldLv = mHightRoleLv;
            }
            // Recorded so the next read can skip the table lookup.
            mOldExp = mExp;

            if (mOldLv > maxlv)
                mOldLv = maxlv;
            // 是否更新了
            if (mLv != mOldLv)
            {
                // A cached level at or above the cap snaps to the cap; otherwise it takes the
                // recomputed level.
                if (mLv >= maxlv)
                    mLv = maxlv;
                else
                    mLv = mOldLv;
                // During first login the level is updated without recomputing properties or combat
                // power.
                if (!UserInfoModel.inst.isFirstLogin)
                {
                    OnUpdateProp(Def.ePropType.All);
                }
            }
            return mLv;
        }
    }

    public int DisplayLv
    {
        // Reads and writes the cache directly, with no cap, events or property update.
        get { return mLv; }
        set { mLv = value; }
    }

    public long DisplayExp
    {
        get { return mExp; }
        set
        {
            // Unlike Exp, this sets the level straight from the table with no MaxLv cap or events
            // and leaves mHightRoleLv alone; the next Lv read sees new experience and recomputes.
            mExp = value;
            mLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), mExp);
        }
    }

    public long Exp
    {
        get { return mExp; }
        set
        {
            // Derives the uncapped level, caps it at MaxLv, and only when the cached level changes
            // dispatches RoleLvChange and, outside first login, refreshes star props for non-NPC
            // roles and recomputes combat power. Example: experience worth level 40 with MaxLv 35
            // sets mLv to 35.
            mExp = value;
            mHightRoleLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), mExp);
            int theLvFromExp = mHightRoleLv;

            if (theLvFromExp >= MaxLv)
            {
                theLvFromExp = MaxLv;
            }
            if (mLv != theLvFromExp)
            {
                mLv = theLvFromExp;
                GlobalEvent.dispatchAsync(eRoleDataEvent.RoleLvChange, this, value, mLv);
                if (!UserInfoModel.inst.isFirstLogin)
                {
                    if (!IsNpc)
                        HeroRoleModel.inst.UpdatePropByStar(this);
                    OnUpdateProp(Def.ePropType.All);
                }
            }
            
            // Dispatched on every assignment, whether or not the level changed.
            GlobalEvent.dispatchAsync(eRoleDataEvent.RoleExpChange, this, value);
        }
    }

    public int MaxLv
    {
        get
        {
            // The cap follows player level-ups lazily; this getter never lowers it.
            if (mMaxLv < UserInfoModel.inst.Lv)
                UpdateMaxLv();
            return mMaxLv;
        }
        set { mMaxLv = value;  }
    }

    public int NextLvTotalExp
    {
        get
        {
            var cfg = Config.getConfig<RoleExpConfig>();
            // Returns the needExp of the row keyed by the current level, or -1 when the level
            // exceeds the row count; reading Lv here may trigger a property update.
            return cfg.Count >= Lv ? Utils.StrToInt(cfg[Lv.ToString()]["needExp"]) : -1;
        }
    }

    public int Star
    {
        get { return mStar; }
        set { mStar = value; }
    }

    public int Stage
    {
        get { return mStage; }
        set { mStage = value; }
    }

    public int Fighting
    {
        get
        {
            // The -1 sentinel forces a full recompute; the long result is cast to int on return.
            if (-1 == mFighting)
            {
                OnUpdateProp(Def.ePropType.All);
            }
            return (int)mFighting;
        }
        set { mFighting = value; }
    }

    public int LastFighting
    {
        get { return (int)mLastFighting; }
    }
	public long Hp
	{
		get { return mHp; }
		set
		{
            // Logs the old value, then clamps the new one to [0, max(MaxHp, BaseMaxHp)]; BaseMaxHp
            // is recomputed from all bonus sources on each set.
            Log.lHide(Sid, "hp change", Hp);
            long BaseMaxHP = BaseMaxHp;
			mHp = (long)FMath.Clamp(value, 0f, (MaxHp > BaseMaxHP ? MaxHp : BaseMaxHP));
            // The event carries the requested value, not the clamped one.
            GlobalEvent.dispatchAsync(eRoleDataEvent.RoleHpChange, this, value);
        }
	}

    public long MaxHp
	{
		get { return mMaxHp; }
        set { mMaxHp = value; }
	}

    public long BaseMaxHp
    {
        // Rebuilt from every bonus source on each read, through GetRealyValueByPropName with
        // "MaxHp".
        get { return GetRealyValueByPropName("MaxHp"); }
    }

    public int Xp
    {
        get { return (int)mXp; }
        set {
            // The event is dispatched synchronously with the unclamped value.
            mXp = Mathf.Min(value, 1000);
            GlobalEvent.dispatch(eRoleDataEvent.RoleXpChange, this, value);
        }
    }

    public SkillData[] skillDatas
    {
        get { return mSkillDatas; }
        set
        {
            // No event fires when the previous array was null, so the first assignment is silent.
            var oldSkillDatas = mSkillDatas;
            mSkillDatas = value;
            if (oldSkillDatas == null)
                return;

            GlobalEvent.dispatchAsync(eRoleDataEvent.RoleSkillDataChange, this);
        }
    }

    public void AddLikingDataExp(int exp)
    {
        // The stage level is captured before the experience changes so a rise can be detected.
        int oldLv = LikingData.BaseLikingExpConfig.stageLv;
        mLikingData.Exp += exp;

        // The achievement is raised only while UpLikingRoleCount is 0; after the first stage rise
        // the counter becomes nonzero and later rises dispatch nothing.
        if (AchievementModel.inst.UpLikingRoleCount == 0)
        {
            if (LikingData.BaseLikingExpConfig.stageLv > oldLv)
            {
                GlobalEvent.dispatch(eEventName.OpenAchievement, 45, oldLv, LikingData.BaseLikingExpConfig.stageLv);
                AchievementModel.inst.UpLikingRoleCount++;
            }
        }
    }

    /// <summary>
    /// 内部使用
    /// </summary>
    public void SetSkillData(string[] skills, int[] skillsLv)
    {
        // Rebuilds the slots with the same rules as the constructors but writes mSkillDatas
        // directly, so no RoleSkillDataChange event fires and combat power is not recomputed.
        Skills = skills;
        SkillsLv = skillsLv;
        mSkillDatas = new SkillData[skills.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            if (string.IsNullOrEmpty(skills[i]) || skills[i] == "[]")
                continue;

            if (skillsLv != null)
                mSkillDatas[i] = new SkillData(skills[i], skillsLv[i]);
            else
                mSkillDatas[i] = new SkillData(skills[i], 1);
            mSkillDatas[i].roleData = this;
        }
    }

    public void SetRoleEquip(string[] equips,int star,int stage)
    {
        // Stage properties are updated before equipment properties, after star, stage and equips
        // are all replaced.
        this.equips = equips;
        mStar = star;
        mStage = stage;
        HeroRoleModel.inst.UpdatePropByStage(this);
        HeroRoleModel.inst.UpdateEquipsProp(this);
    }

    public string GetFormatStr()
    {
        //"reftifType`exp`star`stage`skill0id,skill1id,...`skilllv0,skilllv1,...`eq0,eq1,..."
        string skillLvStr = "";
        string skillSidStr = "";
        string equipStr = "";
        for (int i = 0; i < skillDatas.Length; i++)
        {
            skillSidStr += skillDatas[i].sid + "~";
            skillLvStr += skillDatas[i].Lv + "~";
        }
        if (equips == null)
            equips = new string[0];
        for (int i = 0; i < equips.Length; i++)
        {
            equipStr += equips[i];
        }
        return Sid + "`" 
            + Exp + "`" 
            + Star + "`" 
            + Stage + "`" 
            + Utils.clampStr( skillSidStr, 1) + "`" 
            + Utils.clampStr( skillLvStr, 1) + "`" 
            + Utils.clampStr(equipStr, 1) + "`" 
            + State;
    }

    /// <summary>
    /// 更新最大等级
    /// </summary>
    public void UpdateMaxLv()
    {
        // The cap is the smaller of the player's level and the lv column of the row keyed by the
        // row count. Example: player level 60 and last row lv 100 give 60.
        mMaxLv = Math.Min(UserInfoModel.inst.Lv, Utils.StrToInt(Config.get<RoleExpConfig>(Config.getCount<RoleExpConfig>().ToString()).lv));
    }

    /// <summary>
    /// 穿戴装备
    /// </summary>
    public void SetEquip(string sid, int index,bool isEquipAll =false)
    {
        // An out-of-range index returns before the bag is touched.
        if (equips.Length <= index)
            return;// 防止装备栏数量出现问题
        equips[index] = sid;
        //装备完成后应当从背包的数据中extract掉相应的物品，与服务端保持一致
        BagModel.inst.RemoveItem(sid, 1);
        // isEquipAll suppresses the per-slot event, so a caller equipping several slots at once
        // dispatches for itself.
        if (!isEquipAll)
            GlobalEvent.dispatchAsync(eRoleDataEvent.RoleEquipChange, this, index, true);
    }

    /// <summary>
    /// 获取可用装备sid列表
    /// </summary>
    public List<string> GetHasEquiped()
    {
        // Returns non-empty sids in slot order, or an empty list when equips is null.
        List<string> haveEquipeds = new List<string>();
        if (equips != null)
        {
            for (int i = 0; i < equips.Length; i++)
            {
                if (!string.IsNullOrEmpty(equips[i]))
                    haveEquipeds.Add(equips[i]);
            }
        }
        return haveEquipeds;
    }

    /// <summary>
    /// 获取到升到指定Lv所需的经验
    /// </summary>
    public int GetLvNeedExp(int lv)
    {
        var cfg = Config.getConfig<RoleExpConfig>();
        // Returns -1 when lv exceeds the row count.
        int needExp = cfg.Count >= lv ? ((RoleExpConfig)cfg[lv.ToString()]).needExp : -1;
        // A needExp of 0 falls back to the previous row's needExp.
        if (needExp == 0)
        {
            needExp = ((RoleExpConfig)cfg[(lv - 1).ToString()]).needExp;
        }
        return needExp;
    }

    /// <summary>
    /// 根据当前FumoStage阶段获取进阶次数
    /// </summary>
    public int GetCurrentStageAddValue()
    {
        // Returns the offset of Stage within its band: 1 gives 0, 2–4 give 0–2, 5–8 give 0–3, 9–14
        // give 0–5, 15–22 give 0–7, and 23 and up count from 23. For example, stage 11 gives 2,
        // and 0 or negative gives 0.
        if (Stage == 1)
        {
            return 0;
        }
        else if (Stage >= 2 && Stage <= 4)
        {
            return Stage - 2;
        }
        else if (Stage >= 5 && Stage <= 8)
        {
            return Stage - 5;
        }
        else if (Stage >= 9 && Stage <= 14)
        {
            return Stage - 9;
        }
        else if (Stage >= 15 && Stage <= 22)
        {
            return Stage - 15;
        }
        else if (Stage >= 23)
        {
            return Stage - 23;
        }
        else
            return 0;
    }

    public string GetName(bool hasPrefixName = true, bool hasStage = true)
    {
        // Adds the "xzName." prefix when asked and present, and " +N" when the band offset is
        // nonzero; stage 7 yields the name followed by " +2".
        string name = (hasPrefixName && !string.IsNullOrEmpty(baseData.xzName) ? baseData.xzName + "." : "")
            + baseData.name + (hasStage ? (GetCurrentStageAddValue().Equals(0) ? "" : (" +" + GetCurrentStageAddValue())) : "");
        return name;
    }

    public int GetMaxExp()
    {
        // Reads MaxLv, which may refresh the cap first; a needExp of 0 falls back to the row
        // below.
        int nextLvExp = GameConfig.get<RoleExpConfig>(MaxLv.ToString()).needExp;
        if (nextLvExp == 0)
        {
            nextLvExp = GameConfig.get<RoleExpConfig>((MaxLv - 1).ToString()).needExp;
        }
        return nextLvExp;
    }

    /// <summary>
    /// 在一些独立功能下升锻时
    /// 根据当前等级自动获取技能
    /// </summary>
    public List<SkillData> SetSkillDatasByStageUpdate()
    {
        // The stage config id is Sid plus the next stage zero-filled to two digits, so stage 4
        // looks up Sid + "05".
        var newSkillIDStageID = Sid + Utils.getNumZeroFill(Stage + 1, 2);
        
        List<string> addSkillList = new List<string>(Config.get<RoleStageConfig>(newSkillIDStageID).skills);     
        List<SkillData> toAddEquipment = new List<SkillData>();//需要提示玩家获得技能
        List<SkillData> newSkillDatas = new List<SkillData>();
        for (int i = 0; i < addSkillList.Count; i++)
        {
            // Every skill of that stage is returned at level 1 for the notice, including ones the
            // role already owns.
            toAddEquipment.Add(new SkillData(addSkillList[i], 1));//之后技能升级可能导致技能获取时的lvl与当前技能的lvl不同,直接默认为最低等级
        }

        // Existing slots, null ones included, are kept in order, and owned sids are dropped from
        // the add list.
        for (int i = 0; i < skillDatas.Length; i++)
        {
            newSkillDatas.Add(skillDatas[i]);
            if (skillDatas[i] != null && addSkillList.Contains(skillDatas[i].sid))
            {
                addSkillList.Remove(skillDatas[i].sid);
            }
        }

        if (addSkillList.Count > 0)
        {
            // Only the first skill not already owned is appended, even when the stage grants
            // several.
            newSkillDatas.Add(new SkillData(addSkillList[0], 1));
        }
        // Goes through the skillDatas setter, so RoleSkillDataChange fires.
        skillDatas = newSkillDatas.ToArray();
        return toAddEquipment;
    }

    /// <summary>
    /// 在一些独立功能下进行多次的连续升阶时
    /// 根据当前等级和目标阶级自动获取技能
    /// 如果之前已经学习了的技能，则不进行添加
    /// </summary>
    public void SetSkillDatasByStageUpdates(int startStage, int newStage)
    {
        var addSkillList = new List<string>();

        // Collects skills for every stage from startStage+1 through newStage; when newStage is not
        // above startStage the loop is skipped.
        for (int i = 1; i <= (newStage - startStage); i ++)
        {
            var newSkillIDStageID = Sid + Utils.getNumZeroFill(startStage + i, 2);
            var skillSids = Config.get<RoleStageConfig>(newSkillIDStageID).skills;
            
            addSkillList.AddRange(skillSids);
        }
        
        var newSkillDatas = new List<SkillData>();

        // Existing slots stay first; List.Remove takes out one occurrence for each owned sid.
        for (int i = 0; i < skillDatas.Length; i++)
        {
            newSkillDatas.Add(skillDatas[i]);
            if (skillDatas[i] != null && addSkillList.Contains(skillDatas[i].sid))
            {
                addSkillList.Remove(skillDatas[i].sid);
            }
        }

        // Unlike the single-stage version, every remaining skill is appended at level 1.
        for (int i = 0; i < addSkillList.Count;i++ )
        {
            newSkillDatas.Add(new SkillData(addSkillList[i], 1));
        }

        // Assigned through the setter, so the change event fires even when nothing was added.
        skillDatas = newSkillDatas.ToArray();
    }

    /// <summary>
    /// 获取真实属性（英雄 装备 技能 精铁币 缘分 神格 周天 羁绊 战甲）的和比率* 玩家固有属性
    /// </summary>
    public long GetRealyValueByPropName(string propName)
    {
        // Flat bonuses are summed, scaled by one plus the sum of the percentage bonuses, and then
        // skin, card and gods flat values are added after scaling. Example: flat 1000 with
        // percents 0.1 and 0.05 gives 1150, and a skin value of 20 makes 1170 before rounding.
        double fixAttr = GetFixPropVal(propName, Def.ePropType.end);

        double microcosmPer = MicrocosmModel.inst.GetMicrocosmAddProp(Sid, propName, true);
        double clothPer = ClothModel.Inst.AddPercentFight(Sid, propName);
        double jiBanPer = HeroRoleModel.inst.GetRoleJiBanAddProp(Sid, propName, true);
        double likingPer = HeroLikingModel.Inst.AddPercentFight(this, propName);
        double artifactPer = ArtifactModel.inst.AddPerProp(this, propName);
        double warPer = HeroRoleModel.inst.AdamWarFloatValueToRole(this, propName);
        double talentPer = RoleTalentModel.inst.TalentFloatValueToRole(this, propName);
        double titlePer = TitleModel.inst.GetTitleAddProp(propName, true);
        double coatOfArmsPer = CoatOfArmsModel.Inst.GetPercentProp(propName);
        double totalPer = microcosmPer + clothPer + jiBanPer + likingPer + artifactPer + warPer + talentPer + titlePer + coatOfArmsPer;
        fixAttr *= (1 + totalPer);

        float fixPropVal = (float)RoleSkinModel.inst.GetFixProp(Sid, propName);
        float cardVal = (float)RoleEquipCardModel.Inst.GetCardAddFixProp(Sid, propName);

        float godsVal = (float)GodsAltarModel.inst.GetGodsAddProp(propName, false);

        fixAttr = fixAttr + fixPropVal + cardVal + godsVal;

        // Rounded to long through Utils.CeilAndFloorToLong.
        long val = Utils.CeilAndFloorToLong(fixAttr);

        return val;
    }

    /// <summary>
    /// 系统加成:固定的属性， 比如武将的属性，装备，技能
    /// </summary>
    public RoleData OnUpdateProp(Def.ePropType type = Def.ePropType.All)
    {
        // The end type skips the recompute; the role is returned either way, so calls can chain.
        if (!type.Equals(Def.ePropType.end))
        {
            UpdateFighting(type);
        }

        return this;
    }

    public float GetFixPropVal(string propName, Def.ePropType type)
    {
        // Sums fifteen flat bonus sources for propName; only the cloth stole value is rounded to
        // long before the float sum.
        long addStar = HeroRoleModel.inst.GetRoleStarAddFixProp(Sid, propName);

        float addSkill = (float)HeroRoleModel.inst.GetRoleSkillAddFixProp(Sid, propName);

        float addStage = (float)HeroRoleModel.inst.GetRoleStageAddFixProp(Sid, propName);

        float addEquip = (float)HeroRoleModel.inst.GetRoleStageEquipsAddFixProp(Sid, propName);

        float addFate = (float)HeroRoleModel.inst.GetRoleJiBanAddProp(Sid, propName, false);

        float addWar = (float)HeroRoleModel.inst.GetAdamWarAddFixProp(this, propName);

        float addAstro = FeteGodModel.inst.GetFeteGodAddFixProp(this, propName);

        float addTalent = (float)RoleTalentModel.inst.GetTalentAddFixProp(this, propName);

        float addLiking = (float)HeroLikingModel.Inst.GetLikingAddFixProp(this, propName);

        float addArtifact = (float)ArtifactModel.inst.GetArtifactAddFixProp(this, propName);

        float addMicrocosm = (float)MicrocosmModel.inst.GetMicrocosmAddProp(Sid, propName, false);

        long addCloth = Utils.CeilAndFloorToLong(ClothModel.Inst.GetStoleAddProp(Sid, propName, false));

        float addCloth2 = (float)ClothModel.Inst.GetStoleResponseAddProp(Sid, propName, false);

        float addTitle = (float)TitleModel.inst.GetTitleAddProp(propName, false);

        float coatOfArms = (float)CoatOfArmsModel.Inst.GetFixProp(propName);

        float fixAttr = (addStar + addSkill + addStage + addEquip + addFate + addWar + addAstro + addTalent + addLiking + addArtifact + addMicrocosm + addCloth + addCloth2 + addTitle + coatOfArms);
        return fixAttr;
    }

    /// <summary>
    /// 通过开启功能的类型来获得英雄属性的固定加成以及精铁币安抚加成的平值没有用到 羁绊 战甲副本加成）
    /// </summary>
    public float GetFixPropValByFunc(int propType, string propName)
    {
        // Returns one source's flat bonus chosen by propType; Common sums star, skill and stage,
        // and types without a case, such as Upgrade11 and Upgrade14, give 0.
        switch (propType)
        {
            case (int)EPropType.Common:
                long addStar = HeroRoleModel.inst.GetRoleStarAddFixProp(Sid, propName);
                float addSkill = (float)HeroRoleModel.inst.GetRoleSkillAddFixProp(Sid, propName);
                float addStage = (float)HeroRoleModel.inst.GetRoleStageAddFixProp(Sid, propName);
                return (addStar + addSkill + addStage);
            case (int)EPropType.Upgrade1:
                long addStareCloth = Utils.CeilAndFloorToLong(ClothModel.Inst.GetStoleAddProp(Sid, propName, false));
                float addSkillcloth = (float)ClothModel.Inst.GetStoleResponseAddProp(Sid, propName, false);
                return (addStareCloth + addSkillcloth);
            case (int)EPropType.Upgrade2:
                float addMicrocosm = (float)MicrocosmModel.inst.GetMicrocosmAddProp(Sid, propName, false);
                return addMicrocosm;
            case (int)EPropType.Upgrade3:
                float addLiking = (float)HeroLikingModel.Inst.GetLikingAddFixProp(this, propName);
                return addLiking;
            case (int)EPropType.Upgrade4:
                float addFate = (float)HeroRoleModel.inst.GetRoleJiBanAddProp(Sid, propName, false);
                return addFate;
            case (int)EPropType.Upgrade5:
                float addAstro = FeteGodModel.inst.GetFeteGodAddFixProp(this, propName);
                return addAstro;
            case (int)EPropType.Upgrade6:

                float addArtifact = (float)ArtifactModel.inst.GetArtifactAddFixProp(this, propName);
                return addArtifact;
            case (int)EPropType.Upgrade7:
                float addWar = (float)HeroRoleModel.inst.GetAdamWarAddFixProp(this, propName);
                return addWar;
            case (int)EPropType.Upgrade8:
                float addTalent = (float)RoleTalentModel.inst.GetTalentAddFixProp(this, propName);
                return addTalent;
            case (int)EPropType.Upgrade9:
                float addTitle = (float)TitleModel.inst.GetTitleAddProp(propName, false);
                return addTitle;
            case (int)EPropType.Upgrade10:
                float addJiBian = (float)HeroRoleModel.inst.GetRoleStageEquipsAddFixProp(Sid, propName);
                return addJiBian;
            case (int)EPropType.Upgrade12:
                float coatOfArms = (float)CoatOfArmsModel.Inst.GetFixProp(propName);
                return coatOfArms;
            case (int)EPropType.Upgrade13:
                float skinProp = (float)RoleSkinModel.inst.GetFixProp(Sid, propName);
                return skinProp;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 具体的运算过程,
    /// </summary>
    void UpdateFighting(Def.ePropType type)
    {
        // When IsUpdateFight is false, mFighting, mLastFighting and ChangeFighting keep their old
        // values.
        if (!IsUpdateFight)
            return; // 仅用于武将展示的角色

        long currentFighting = 0;
        float skillPer = 0;//只用于装备栏装备中技能战力的提升
        float skillCurrentFighting = 0;

        // For each property row: the flat value (GetFixPropVal plus skin) is scaled by one plus
        // all percentages, rounded, and card and gods values are added; the total is multiplied by
        // the row weight v and rounded. Example: flat 500 with 0.2 gives 600, plus card 10 gives
        // 610, and v 2 gives 1220.
        var roleDatas = Config.getConfig<RoleDataFighting>();
        foreach (var item in roleDatas.Values)
        {
            var propData = item as RoleDataFighting;
            float fixAttr = GetFixPropVal(propData.id, type);
            fixAttr += (float)RoleSkinModel.inst.GetFixProp(Sid, propData.id);
            double microcosmPer = MicrocosmModel.inst.GetMicrocosmAddProp(Sid, propData.id, true);
            double clothPer = ClothModel.Inst.GetStoleAddProp(Sid, propData.id, true);
            double clothPer2 = ClothModel.Inst.GetStoleResponseAddProp(Sid, propData.id, true);
            double jiBanPer = HeroRoleModel.inst.GetRoleJiBanAddProp(Sid, propData.id, true);
            double likingPer = HeroLikingModel.Inst.AddPercentFight(this, propData.id);
            double artifactPer = ArtifactModel.inst.AddPerProp(this, propData.id);
            double warPre = HeroRoleModel.inst.AdamWarFloatValueToRole(this, propData.id);
            double talentPer = RoleTalentModel.inst.TalentFloatValueToRole(this, propData.id);
            double titlePer = TitleModel.inst.GetTitleAddProp(propData.id, true);
            double coatOfArmsPer = CoatOfArmsModel.Inst.GetPercentProp(propData.id);
            double totalPer = microcosmPer + clothPer + clothPer2 + jiBanPer + likingPer + artifactPer + warPre + talentPer + titlePer + coatOfArmsPer;
            double fightValue = fixAttr * (1 + totalPer);
            float cardPro = (float)RoleEquipCardModel.Inst.GetCardAddFixProp(Sid, propData.id);
            // The GodsClear type zeroes the gods bonus for this computation.
            float godsPro = type != Def.ePropType.GodsClear ? (float)GodsAltarModel.inst.GetGodsAddProp(propData.id, false) : 0;
            fixAttr = Utils.CeilAndFloorToLong(fightValue) + cardPro + godsPro; // 战斗力属性需要向上取整
            long propValue = Utils.CeilAndFloorToLong(fixAttr * propData.v);
            currentFighting += propValue;
        }

        long skillFight = RoleEquipCardModel.Inst.GetSkillFight(Sid);
        if (skillDatas != null)
        {
            for (int i = 0; i < skillDatas.Length; i++)
            {
                if (skillDatas[i] == null)
                    continue;
                // Skills that open at a later stage than the current one add neither fightK nor
                // their own fighting.
                if (skillDatas[i].baseData.skillOpenStage > Stage)
                    continue;   // 装备栏系统技能

                var skillConfig = GameConfig.get<SkillConfig>(skillDatas[i].sid);
                skillPer += (skillConfig != null ? skillConfig.fightK : 0);
                var skillFighting = skillDatas[i].fighting;
                skillCurrentFighting += skillFighting;
            }
        }

        // The skill factor is truncated to four decimals: 0.123456 becomes 1234 and then 0.1234.
        int fighting1 = (int)(skillPer * 10000);
        double fighting2 = fighting1 / 10000f;

        // Property power is scaled by the skill factor, then skill fighting, the artifact extra,
        // the talent extra and the card skill fight are added.
        long newFighting = Utils.CeilAndFloorToLong(currentFighting * (1 + fighting2)) + Utils.CeilAndFloorToLong(skillCurrentFighting);
        newFighting += ArtifactModel.inst.GetAddFighting(this);
        newFighting += RoleTalentModel.inst.TalentAddFightValue(this);
        newFighting += skillFight;
        if (newFighting != mLastFighting)
        {
            // Signed delta against the previous result, such as -50 when power drops from 1000 to
            // 950.
            ChangeFighting = (int)Utils.CeilAndFloorToLong(newFighting - mLastFighting);
        }
        else
        {
            ChangeFighting = 0;
        }
        if (type == Def.ePropType.GodsClear)
        {
            // Only GodsAltarFight is written, so mFighting, mLastFighting and the events are left
            // as they were.
            GodsAltarFight = (int)newFighting;
        }
        else
        {
            // Both fields take the new value, so the next ChangeFighting is measured from here;
            // both events are dispatched synchronously.
            mLastFighting = mFighting = newFighting;
            //message to update ui display
            GlobalEvent.dispatch(eRoleDataEvent.RoleFightingUpdate, mFighting, this, type);
            if (ChangeFighting != 0)
                GlobalEvent.dispatch(eEventName.OpenAchievement, AchievementType.fighting, ChangeFighting);
        }
    }

    public long GetFunFightValue(int type)
    {
        // Follows UpdateFighting's formula but counts only the Common flat bonus plus the source
        // picked by type, and the percentage from that source alone; it changes no fields.
        long currentFighting = 0;
        float skillPer = 0;//只用于装备栏装备中技能战力的提升
        float skillCurrentFighting = 0;

        var roleDatas = Config.getConfig<RoleDataFighting>();
        foreach (var item in roleDatas.Values)
        {
            var propData = item as RoleDataFighting;
            float fixAttr = GetFixPropValByFunc((int)EPropType.Common, propData.id);
            // Common is counted once; any other type adds its own flat value on top.
            if (type != (int)EPropType.Common)
                fixAttr += GetFixPropValByFunc(type, propData.id);
            double microcosmPer = 0;
            switch (type)
            {
                case (int)EPropType.Upgrade1:
                    microcosmPer = ClothModel.Inst.GetStoleAddProp(Sid, propData.id, true);
                    double ClothPer2 = ClothModel.Inst.GetStoleResponseAddProp(Sid, propData.id, true);
                    microcosmPer += ClothPer2;
                    break;
                case (int)EPropType.Upgrade2:
                    microcosmPer = MicrocosmModel.inst.GetMicrocosmAddProp(Sid, propData.id, true);
                    break;
                case (int)EPropType.Upgrade3:
                    microcosmPer = HeroLikingModel.Inst.AddPercentFight(this, propData.id);
                    break;
                case (int)EPropType.Upgrade4:
                    microcosmPer = HeroRoleModel.inst.GetRoleJiBanAddProp(Sid, propData.id, true);
                    break;
                case (int)EPropType.Upgrade6:
                    microcosmPer = ArtifactModel.inst.AddPerProp(this, propData.id);
                    break;
                case (int)EPropType.Upgrade7:
                    microcosmPer = HeroRoleModel.inst.AdamWarFloatValueToRole(this, propData.id);
                    break;
                case (int)EPropType.Upgrade8:
                    microcosmPer = RoleTalentModel.inst.TalentFloatValueToRole(this, propData.id);
                    break;
                case (int)EPropType.Upgrade9:
                    microcosmPer = TitleModel.inst.GetTitleAddProp(propData.id, true);
                    break;
                case (int)EPropType.Upgrade12:
                    microcosmPer = CoatOfArmsModel.Inst.GetPercentProp(propData.id);
                    break;
            }
            double fightValue = fixAttr * (1 + microcosmPer);
            float cardPro = 0;
            // The card bonus counts only for Upgrade14 and the gods bonus only for Upgrade11.
            if (type == (int)EPropType.Upgrade14)
                cardPro = (float)RoleEquipCardModel.Inst.GetCardAddFixProp(Sid, propData.id);
            float godsPro = 0;
            if (type == (int)EPropType.Upgrade11)
                godsPro = (float)GodsAltarModel.inst.GetGodsAddProp(propData.id, false);
            fixAttr = Utils.CeilAndFloorToLong(fightValue) + cardPro + godsPro; // 战斗力属性需要向上取整
            long propValue = Utils.CeilAndFloorToLong(fixAttr * propData.v);
            currentFighting += propValue;
        }

        long skillFight = 0;
        // The card skill fight also counts only for Upgrade14.
        if (type == (int)EPropType.Upgrade14)
            skillFight = RoleEquipCardModel.Inst.GetSkillFight(Sid);
        if (skillDatas != null)
        {
            for (int i = 0; i < skillDatas.Length; i++)
            {
                if (skillDatas[i] == null)
                    continue;
                if (skillDatas[i].baseData.skillOpenStage > Stage)
                    continue;   // 装备栏系统技能

                var skillConfig = GameConfig.get<SkillConfig>(skillDatas[i].sid);
                skillPer += (skillConfig != null ? skillConfig.fightK : 0);
                var skillFighting = skillDatas[i].fighting;
                skillCurrentFighting += skillFighting;
            }
        }

        int fighting1 = (int)(skillPer * 10000);
        double fighting2 = fighting1 / 10000f;

        long newFighting = Utils.CeilAndFloorToLong(currentFighting * (1 + fighting2)) + Utils.CeilAndFloorToLong(skillCurrentFighting);
        // The artifact extra is added when type equals 6 and the talent extra when type equals 8.
        if (type == 6)
            newFighting += ArtifactModel.inst.GetAddFighting(this);
        if (type == 8)
            newFighting += RoleTalentModel.inst.TalentAddFightValue(this);
        newFighting += skillFight;
        return newFighting;
    }

    public override string ToString()
    {
        // Returns the same backtick-separated string as GetFormatStr.
        return GetFormatStr();
    }
}

/// <summary>
/// 微宇宙数据
/// 服务器存储的数据，需要转化为相应的数据
/// </summary>
public class RoleMicrocosmData
{
    [SerializeField]
    private string _roleId;
    [SerializeField]
    private string[] _nids;
    [SerializeField]
    private string[] _fids;
    [SerializeField]
    private string _name;
    [SerializeField]
    private string _desc;
    [SerializeField]
    private List<NebulaData> _nebulaDatas;
    [SerializeField]
    private List<FeelRegionData> _feelRegionDatas;

    public RoleMicrocosmData(RoleMicrocosmConfig config)
    {
        // The id is trimmed; the other config values are assigned as they are, and both lists
        // start empty.
        _roleId = config.id.Trim();
        Nids = config.nids;
        Fids = config.fids;
        Name = config.name;
        Desc = config.desc;
        _nebulaDatas = new List<NebulaData>();
        _feelRegionDatas = new List<FeelRegionData>();
    }

    public string RoleId
    {
        get { return _roleId; }
        set { _roleId = value; }
    }

    public List<NebulaData> NebulaDatas
    {
        get { return _nebulaDatas; }
        set { _nebulaDatas = value;  }
    }

    public List<FeelRegionData> FeelRegionDatas
    {
        get { return _feelRegionDatas; }
        set { _feelRegionDatas = value;  }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public string Desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public string[] Nids
    {
        get { return _nids; }
        set { _nids = value; }
    }

    public string[] Fids
    {
        get { return _fids; }
        set { _fids = value; }
    }
}

/// <summary>
/// 签到奖励数据
/// </summary>
public class SignInData : BaseRewardData
{
    /// <summary>
    /// Defaults to 0 unless set after construction.
    /// </summary>
    public int heroStar = 0; //补充的英雄数据

    public SignInData()
    {
    }

    public void AddSameRewardAmount(int value)
    {
        // Adds value to the inherited mRewardAmount field.
        mRewardAmount += value;
    }
}

/// <summary>
/// 完成历史数据
/// </summary>
public class SignInRecordData
{
    private int mMonth;
    private int mDayOfYear;
    private int mTotalDays;
    private int mGetVipRewardFlag;
    private int mSignType;

    public SignInRecordData()
    {
    }

    public void SetData(int vipRewardFlag)
    {
        // Changes only the VIP reward flag and leaves the other fields as they were.
        mGetVipRewardFlag = vipRewardFlag;
    }

    public void SetData(int month, int dayOfYears, int totalTimes, int vipRewardFlag)
    {
        mMonth = month;
        mDayOfYear = dayOfYears;
        mTotalDays = totalTimes;
        mGetVipRewardFlag = vipRewardFlag;
        // This overload always sets the sign type to 1.
        mSignType = 1;
    }

    public void SetData(ErlArray data)
    {
        // Elements 0–4 hold month, day of year, total days, VIP flag and sign type, each read as a
        // string and converted by Utils.StrToInt, so the array needs at least five elements.
        mMonth = Utils.StrToInt(data.Value[0].getValueString());
        mDayOfYear = Utils.StrToInt(data.Value[1].getValueString());
        mTotalDays = Utils.StrToInt(data.Value[2].getValueString());
        mGetVipRewardFlag = Utils.StrToInt(data.Value[3].getValueString());
        mSignType = Utils.StrToInt(data.Value[4].getValueString());
    }

    public int signType
    {
        get { return mSignType; }
    }

    public int getVipRewardFlag
    {
        get { return mGetVipRewardFlag; }
    }

    public int month
    {
        get { return mMonth; }
    }

    public int dayOfYear
    {
        get { return mDayOfYear; }
    }

    public int totalDays
    {
        get { return mTotalDays; }
    }
}
