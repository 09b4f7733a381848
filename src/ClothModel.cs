/*
 * Client-side model for each role's stole set and its six part pieces. It caches the server's
 * StoleData by stole id and answers whether a piece or a whole set can be made, strengthened,
 * evolved or starred up. It also forwards those actions to StoleNet. Most checks resolve a role
 * sid to its StoleConfig and pick the stole id and part row by the role's AddQualifications. They
 * then read pieces from the cached StoleData and compare them with bag items, gold and levels. A
 * one-key planner simulates strengthening and evolution without changing anything, and per-role
 * caches hold fixed and percent bonuses from the set, its star skill and the response tier shared
 * by sets of one type, which UpdateRolesFight refreshes before asking roles to recompute fighting
 * power.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Def;

/// <summary>
/// Reached through Inst; the IIconTips members return fixed results: 0 tips, and visible is always
/// true.
/// </summary>
public class ClothModel : BaseModel, IIconTips
{
    /// <summary>
    /// Holds the lv values of every StoleStrengthenConfig, in the order the config dictionary
    /// enumerates them. Its Count serves elsewhere as the highest strengthen level.
    /// GetStolePieceStrengthenMaxLvByRoleId passes each value back to GameConfig as a key, so it
    /// relies on each config being stored under its own lv.
    /// </summary>
    private List<string> mStolePieceStrengthenConfigKeyDatas;
    /// <summary>
    /// Every StoleStrengthenConfig by its config key; the constructor gives this same instance to
    /// FightPropertyConfigManager.
    /// </summary>
    private Dictionary<string, StoleStrengthenConfig> m_stoleStringThenConfiDic;
    public List<string> StolePieceStrengthenConfigKeyDatas
    {
        get
        {
            return mStolePieceStrengthenConfigKeyDatas;
        }
    }
    public Dictionary<string, StoleStrengthenConfig> StoleStringThenConfiDic
    {
        get
        {
            return m_stoleStringThenConfiDic;
        }
    }
    /// <summary>
    /// 所有的碎片配置
    /// </summary>
    Dictionary<string, StoleData> roleStoleDatas = new Dictionary<string, StoleData>();
    /// <summary>
    /// 穿戴武器后的回调
    /// </summary>
    public List<CallBack<GameObject>> m_EquipCallBackList = new List<CallBack<GameObject>>();
    /// <summary>
    /// Role sid that MStoleData, MStoleID, MStoleConfig and MRoleData resolve against. It must be
    /// set before those are called, including around a piece activation request and its completion
    /// handler.
    /// </summary>
    public string mRoleID;
    int m_currentCallBackIndex = -1;
    /// <summary>
    /// Wraps within 0..5. The setter turns anything above 5 into 0 and anything below 0 into 5, so
    /// stepping 5 up gives 0 and 0 down gives 5. A jump such as 9 also lands on 0, not 3.
    /// </summary>
    public int CurrentCallBackIndex
    {
        get
        {
            return m_currentCallBackIndex;
        }
        set
        {
            m_currentCallBackIndex = value;
            m_currentCallBackIndex = m_currentCallBackIndex > 5 ? 0 : m_currentCallBackIndex;
            m_currentCallBackIndex = m_currentCallBackIndex < 0 ? 5 : m_currentCallBackIndex;
        }
    }
    public string m_curStolePieceId;

    /// <summary>
    /// Depends on HeroRoleModel.inst being set, since it reads the model from there on every
    /// access.
    /// </summary>
    public static ClothModel Inst
    {
        get { return HeroRoleModel.inst.clothModel; }
    }

    #region 配置问题
    /// <summary>
    /// Maps a level id to whether its open condition is met; GetHasFightNums treats a null map or a
    /// missing key as not met.
    /// </summary>
    public Dictionary<string, bool> CurrentStoleCondition;
    #endregion

    /// <summary>
    /// Per role sid, property name to fixed bonus from the set's own properties and its star skill;
    /// filled only by UpdateStoleAddProp.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic = new Dictionary<string, Dictionary<string, double>>();
    /// <summary>
    /// Same per-role layout as m_propDic, holding the star skill's percent bonuses.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propPercentDic = new Dictionary<string, Dictionary<string, double>>();

    /// <summary>
    /// Per role sid fixed bonuses from the active response tier, built lazily by
    /// GetStoleResponseAddProp or rebuilt by UpdateStoleResponseAddProp.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic_response = new Dictionary<string, Dictionary<string, double>>();
    /// <summary>
    /// Percent counterpart of m_propDic_response; a role's entry is added to both maps together,
    /// which the first-once check relies on.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propPercentDic_response = new Dictionary<string, Dictionary<string, double>>();
    public int StageAutoQuaily;
    public ClothModel()
    {
        mStolePieceStrengthenConfigKeyDatas = new List<string>();
        m_stoleStringThenConfiDic = new Dictionary<string, StoleStrengthenConfig>();
        Dictionary<string, ConfigData> arrayData = GameConfig.getConfig<StoleStrengthenConfig>();
        foreach (KeyValuePair<string, ConfigData> pairtemp in arrayData)
        {
            // Config keys come from a dictionary, so Add here cannot meet a duplicate key.
            m_stoleStringThenConfiDic.Add(pairtemp.Key, pairtemp.Value as StoleStrengthenConfig);
            mStolePieceStrengthenConfigKeyDatas.Add((pairtemp.Value as StoleStrengthenConfig).lv);
        }
        // Only references are assigned, so the manager and this model share the same collections
        // from here on.
        FightPropertyConfigManager.instance.StoleStringThenConfiDic = m_stoleStringThenConfiDic;
        FightPropertyConfigManager.instance.StolePieceStrengthenConfigKeyDatas = mStolePieceStrengthenConfigKeyDatas;
    }
    // 碎片强化能达到的最大等级
    public int GetStolePieceStrengthenMaxLvByRoleId(string roleID, string stolePieceId)
    {
        int maxLv = 0;
        StoleData temphastoleData = GetRoleStoleData(roleID);
        int quality = 0;
        // Without cached data or the piece, quality stays 0 and only configs whose stageLimit is 0
        // or lower can count.
        if (temphastoleData != null)
        {
            StolePiece tempStolePiece = temphastoleData.GetStolePiece(stolePieceId);
            if (tempStolePiece != null)
            {
                quality = tempStolePiece.quality;
            }
        }
        int tempcount = 0;
        var keys = mStolePieceStrengthenConfigKeyDatas;
        tempcount = 0;
        // Keeps the lv of each config whose stageLimit fits within the piece's quality and stops
        // at the first that does not, so the list is expected to rise in stageLimit. Example:
        // stageLimits 1, 1, 2, 3 with lv 10, 20, 30, 40 and quality 2 give 30.
        for (; tempcount < keys.Count; tempcount++)
        {
            StoleStrengthenConfig tempmaxLv = GameConfig.get<StoleStrengthenConfig>(keys[tempcount]);
            if (tempmaxLv.stageLimit <= quality)
            {
                maxLv = tempmaxLv.lv.ToInt();
            }
            else
            {
                //没有后面的了
                break;
            }
        }
        // The result is then capped by the set's maxEvoLv, e.g. 30 becomes 25 when maxEvoLv is 25.
        if (temphastoleData != null && maxLv > temphastoleData.baseData.maxEvoLv)
        {
            maxLv = temphastoleData.baseData.maxEvoLv;
        }
        return maxLv;
    }
    public StoleData MStoleData()
    {
        // Resolves through mRoleID on each call, so the answer follows whichever role was last
        // assigned.
        StoleData stoleData = GetRoleStoleData(mRoleID);
        return stoleData;
    }
    public bool CheckRoleStoleIsCanMakeUp(string roleSid)
    {
        // Roles with no StoleConfig entry can never make up a set.
        if (!Config.contains("StoleConfig", roleSid)) return false;
        bool isCanMake = false;
        StoleConfig config = GameConfig.get<StoleConfig>(roleSid);
        StoleData haveStole = GetRoleStoleData(roleSid);
        if (haveStole != null)
        {
            // Needs every part active and the set not yet made up. Every open condition must also
            // be met: the met count from GetHasFightNums has to reach the number of condition ids.
            if (haveStole.IsActiveAllPart() && !haveStole.IsMakeUp)
            {
                if(GetHasFightNums(roleSid) >= config.conditionId.Length)
                    isCanMake = true;
            }
        }
        return isCanMake;
    }
    /// <summary>
    /// Checks the stole pieces is can make up.
    /// </summary>
    /// <returns><c>true</c>, if stole pieces is can make up was checked, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public bool CheckStolePiecesIsCanMakeUp(string id)
    {
        // 检查解锁条件
        if (BagModel.inst.GetRoleDataBySid(id).Lv < GameConfig.get<StoleConfig>(id).needLevel) return false;

        // Past the level gate, the part ids come from the partIds row indexed by the owning role's
        // AddQualifications, found through config.roleId.
        StoleConfig config = GameConfig.get<StoleConfig>(id);
        RoleData userRole = BagModel.inst.GetRoleDataBySid(config.roleId);
        for (int i = 0; i < config.partIds[userRole.AddQualifications].Length; i++)
        {
            string pieceID = config.partIds[userRole.AddQualifications][i];
            // True as soon as any part of the row could be made now; parts already made report
            // HasMake and do not count.
            if (CheckStolePiecesIsCanMakeUp(id, pieceID) == ClothPieceMakeType.CanMake)
            {
                return true;
            }
        }
        return false;

    }

    public ClothPieceMakeType CheckStolePiecesIsCanMakeUp(string id, string pieceID)
    {
        // None is also returned when materials and gold suffice but the role level is still below
        // needLevel.
        ClothPieceMakeType makeType = ClothPieceMakeType.None;
        StoleData stoleData = GetRoleStoleData(id);
        StolePiece nstolePiece = stoleData != null ? stoleData.GetStolePiece(pieceID) : null;
        // A piece already in the cached set is HasMake; only missing pieces are checked against
        // their costs.
        if (nstolePiece == null)
        {
            StolePieceConfig tempconfig = GameConfig.get<StolePieceConfig>(pieceID);
            ItemData itemData = BagModel.inst.GetItemBySid(tempconfig.itemId);
            // 解体材料足够
            if (itemData != null)
            {
                // The order of checks decides the reason reported: items first, then gold, then
                // role level.
                if (itemData.count >= tempconfig.itemCount)
                {
                    if (UserInfoModel.inst.Gold >= tempconfig.goldCount)
                    {
                        if (BagModel.inst.GetRoleDataBySid(id).Lv >= GameConfig.get<StoleConfig>(id).needLevel)
                            makeType = ClothPieceMakeType.CanMake;
                    }
                    else
                    {
                        makeType = ClothPieceMakeType.NoMake_NotGold;
                    }
                }
                else
                {
                    makeType = ClothPieceMakeType.NoMake_NotItems;
                }
            }
            else
            {
                makeType = ClothPieceMakeType.NoMake_NotItems;
            }
        }
        else
        {
            makeType = ClothPieceMakeType.HasMake;
        }
        return makeType;
    }

    #region Stole Data
    /// <summary>
    /// Gets the has fight nums.
    /// </summary>
    /// <returns>The has fight nums.</returns>
    public int GetHasFightNums(string roleSid)
    {
        // Roles with no StoleConfig report 0 met conditions.
        if (!Config.contains("StoleConfig", roleSid)) return 0;
        int nums = 0;
        StoleConfig mystoleConfig = GameConfig.get<StoleConfig>(roleSid);
        // Counts conditions whose config exists and whose LevelId is marked true in
        // CurrentStoleCondition; a missing condition config is skipped and lowers the count.
        for (int i = 0; i < mystoleConfig.conditionId.Length; i++)
        {
            StoleOpenConditionConfig tempconfig = GameConfig.get<StoleOpenConditionConfig>(mystoleConfig.conditionId[i]);
            if (tempconfig != null)
            {
                if (CurrentStoleCondition != null && CurrentStoleCondition.ContainsKey(tempconfig.LevelId) && CurrentStoleCondition[tempconfig.LevelId])
                {
                    nums++;
                }
            }
        }
        return nums;
    }
    public string MStoleID
    {
        get
        {
            // Picks the stoleId entry at the role's AddQualifications, or entry 0 when the role is
            // not in the bag; GetRoleStoleData makes the same choice.
            RoleData roleData = MRoleData();
            if (roleData != null)
                return MStoleConfig().stoleId[roleData.AddQualifications];
            else
                return MStoleConfig().stoleId[0];
        }
    }
    /// <summary>
    /// MStoleConfig and MRoleData both read mRoleID; MRoleData gives null when the role is not in
    /// the bag, which MStoleID checks.
    /// </summary>
    public StoleConfig MStoleConfig()
    {
        StoleConfig config = GameConfig.get<StoleConfig>(mRoleID);
        return config;
    }
    public RoleData MRoleData()
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(mRoleID);
        return roleData;
    }
    /// <summary>
    /// True when every listed sid appears among the side-0 roles of the current battle scene; an
    /// empty array gives true.
    /// </summary>
    private bool CheckLeftRole(string[] roleIds)
    {
        var all = BattleSceneManager.inst.Scene.RolesDic[0];
        for (int i = 0; i < roleIds.Length; i++)
        {
            string roleId = roleIds[i];
            bool isExist = false;
            foreach (var role in all.Values)
            {
                if (role.Data.Sid == roleId)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Requires the same count as BattleModel.inst.MyRoles and each sid present there. With
    /// matching counts and no repeated sids, the two groups are equal.
    /// </summary>
    private bool CheckAllRoleInBattle(string[] roleIds)
    {
        if (roleIds.Length != BattleModel.inst.MyRoles.Count) return false;
        for (int i = 0; i < roleIds.Length; i++)
        {
            string roleId = roleIds[i];
            bool isExist = false;
            foreach (var role in BattleModel.inst.MyRoles)
            {
                if (role.Sid == roleId)
                {
                    isExist = true;
                    break;
                }
            }
            // Logs each sid and whether it was found, at error level, before the early return.
            Log.error(roleId, "----------------------isExist:", isExist.ToString());
            if (!isExist)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Sums three sources for one property. The first is the value in tempDictionary, used only
    /// when the set is made up. The other two are the star skill's entry and the response tier's
    /// entry, each cast to int so fractions are dropped.
    /// </summary>
    public double AddBaseProp(RoleData role, string _propName, Dictionary<string, double> tempDictionary = null, StoleResponseConfig tempConfig = null)
    {
        double result = 0;
        StoleData tempStoleData = GetRoleStoleData(role.Sid);
        if (tempStoleData != null)
        {
            if (tempStoleData.IsMakeUp)
            {
                if (tempDictionary != null)
                {
                    if (tempDictionary.ContainsKey(_propName))
                    {
                        result = tempDictionary[_propName];
                    }
                }
            }

            Dictionary<string, ConfigData> tempSkillDic = FightPropertyConfigManager.instance.getStoleSkillConfigDic;
            ConfigData tempStoleSkillConfig = null;
            // Skill configs are keyed by StoleId with CurrentStar appended as text, so a set at 3
            // stars looks up its id followed by 3.
            if (tempSkillDic.TryGetValue(tempStoleData.StoleId + tempStoleData.CurrentStar, out tempStoleSkillConfig))
            {
                // Unlike the tempDictionary part, this skill bonus applies whether or not the set
                // is made up.
                int tempValue = (int)GameUtils.getArrPropValue((tempStoleSkillConfig as StoleSkillConfig).addPro, _propName, 1);
                result += tempValue;
            }
        }
        // The response tier bonus is added even when the role has no cached stole data.
        if (tempConfig != null)
        {
            if (tempConfig.addPro.Length > 0)
            {
                int tempValue = (int)GameUtils.getArrPropValue(tempConfig.addPro, _propName, 1);
                result += tempValue;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the set's own property map only for a made-up set; otherwise null, which callers
    /// must handle.
    /// </summary>
    public Dictionary<string, double> getAllPropertyVale(RoleData role)
    {
        StoleData tempStoleData = GetRoleStoleData(role.Sid);
        if (tempStoleData != null)
        {
            if (tempStoleData.IsMakeUp)
            {
                return tempStoleData.GetStoleAddProperty();
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the type of the stole info one.
    /// </summary>
    /// <returns>The stole info one type.</returns>
    /// <param name="stoleType">Stole type.</param>
    public List<StoleConfig> GetStoleInfoOneType(int stoleType)
    {
        // Scans every StoleConfig, owned or not, in config enumeration order.
        List<StoleConfig> eventList = new List<StoleConfig>();
        Dictionary<string, ConfigData> nAllStoleConfigDate = GameConfig.getConfig<StoleConfig>();
        foreach (ConfigData tempeventlist in nAllStoleConfigDate.Values)
        {
            StoleConfig tempconfit = (StoleConfig)tempeventlist;
            if (tempconfit.type == stoleType)
            {
                eventList.Add(tempconfit);
            }
        }
        return eventList;
    }
    /// <summary>
    /// 获取已拥有的英雄list
    /// </summary>
    /// <returns>The stole response in has call role list by stole type.</returns>
    public List<StoleConfig> GetStoleResponseInHasCallRoleListByStoleType(int stoleType)
    {
        // Returns only owned heroes whose StoleConfig names that hero as roleId and matches the
        // type, and whose set is made up.
        List<StoleConfig> roleList = new List<StoleConfig>();
        var allRole = BagModel.inst.RoleDataList;
        for (int i = 0, max = allRole.Count; i < max; ++i)
        {
            RoleConfig roleConfig = allRole[i].baseData;
            StoleConfig tempconfit = GameConfig.get<StoleConfig>(roleConfig.Sid);
            StoleData stoleData = GetRoleStoleData(roleConfig.Sid);
            if (tempconfit != null && roleConfig.Sid == tempconfit.roleId && tempconfit.type == stoleType)
            {
                if (stoleData != null && stoleData.IsMakeUp)
                {
                    roleList.Add(tempconfit);
                }
            }
        }
        return roleList;
    }

    /// <summary>
    /// Like the method above, but returns StoleData and keeps sets not yet made up.
    /// </summary>
    public List<StoleData> GetAllStoleListInHasCall(int stoleType)
    {
        List<StoleData> lists = new List<StoleData>();
        List<RoleData> roleInHas = BagModel.inst.RoleDataList;
        for (int i = 0, max = roleInHas.Count; i < max; ++i)
        {
            RoleConfig roleConfig = roleInHas[i].baseData;
            StoleConfig tempconfit = GameConfig.get<StoleConfig>(roleConfig.Sid);
            StoleData stoleData = GetRoleStoleData(roleConfig.Sid);
            if (tempconfit != null && roleConfig.Sid == tempconfit.roleId && tempconfit.type == stoleType)
            {
                if (stoleData != null)
                {
                    lists.Add(stoleData);
                }
            }
        }
        // Made-up sets come first, then each group is ordered by StoleId; OrderBy is stable, so
        // equal keys keep bag order.
        lists = lists.OrderBy(s => s.IsMakeUp ? 0 : 1).ThenBy(o => o.StoleId).ToList();
        return lists;
    }

    /// <summary>
    /// Collects configs of the type for heroes in GetNotCalledHerosDic, taking each sid from the
    /// dictionary's values; heroes with no StoleConfig are skipped.
    /// </summary>
    public List<StoleConfig> GetAllStoleListInNotCall(int stoleType)
    {
        List<StoleConfig> lists = new List<StoleConfig>();
        Dictionary<string, string> notCalledHeroList = HeroRoleModel.inst.GetNotCalledHerosDic();
        Dictionary<string, ConfigData> allConfigDatas = Config.getConfig<StoleConfig>();
        int count = allConfigDatas.Count;
        foreach (string roleSid in notCalledHeroList.Values)
        {
            StoleConfig config = GameConfig.get<StoleConfig>(roleSid);
            if(config != null)
            {
                if (config.type == stoleType) lists.Add(config);
            }
        }
        return lists;
    }

    /// <summary>
    /// Reads straight from the cache, so any cached made-up set of the type counts whether or not
    /// its hero is still in the bag.
    /// </summary>
    public List<StoleData> GetStoleDataByType(int stoleType)
    {
        List<StoleData> list = new List<StoleData>();
        foreach (var roleStoleData in roleStoleDatas)
        {
            if (roleStoleData.Value.IsMakeUp && roleStoleData.Value.baseData.type == stoleType)
            {
                list.Add(roleStoleData.Value);
            }
        }
        return list;
    }
    /// <summary>
    /// A type of 0 returns every made-up set; any other value filters on baseData.type.
    /// </summary>
    public List<StoleData> GetAllFinishedStole(int type = 0)
    {
        var list = new List<StoleData>();
        foreach (var roleStoleData in roleStoleDatas)
        {
            if (roleStoleData.Value.IsMakeUp)
            {
                if (type == 0 || type == roleStoleData.Value.baseData.type) list.Add(roleStoleData.Value);
            }
        }
        return list;
    }
    /// <summary>
    /// Gets the data of the role stole.
    /// </summary>
    /// <returns>The role stole data.</returns>
    /// <param name="roleId">Role identifier.</param>
    public StoleData GetRoleStoleData(string roleId)
    {
        // Roles with no StoleConfig get null before any lookup.
        if (!Config.contains("StoleConfig", roleId)) return null;
        StoleConfig config = GameConfig.get<StoleConfig>(roleId);
        if (config != null)
        {
            string key = config.stoleId[0];
            var data = BagModel.inst.GetRoleDataBySid(roleId);
            if (data != null)
                key = config.stoleId[data.AddQualifications];
            // The cache key is the stole id chosen from the role's AddQualifications. A role whose
            // qualification now points at an id with no cached data gets null, even if data under
            // another of its ids is cached.
            if (roleStoleDatas.ContainsKey(key))
            {
                return roleStoleDatas[key];
            }
        }

        return null;
    }

    #region response
    /// <summary>
    /// Every response config whose stoleType matches, in config enumeration order.
    /// </summary>
    public List<StoleResponseConfig> GetResponseBaseInfoByType(int stoleType)
    {
        List<StoleResponseConfig> configList = new List<StoleResponseConfig>();
        foreach (var tempConfig in GameConfig.getConfig<StoleResponseConfig>().Values)
        {
            if (tempConfig != null)
            {
                var convertConfig = (StoleResponseConfig)tempConfig;
                if (convertConfig.stoleType == stoleType)
                {
                    configList.Add(convertConfig);
                }
            }
        }
        return configList;
    }
    /// <summary>
    /// 获取已有的碎片数量
    /// </summary>
    /// <returns>The role avaible response effect.</returns>
    /// <param name="roleSid">Role sid.</param>
    public List<StoleResponseConfig> GetRoleAvaibleResponseEffect(string roleSid)
    {
        // Returns null for roles with no StoleConfig.
        StoleConfig hasRoleClothConfig = GameConfig.get<StoleConfig>(roleSid);
        if (hasRoleClothConfig == null) return null;
        List<StoleResponseConfig> configList = new List<StoleResponseConfig>();
        int hasStolePieceNum = 0;
        // The count used is every StoleConfig of the role's type from GetStoleInfoOneType, not
        // only owned or made-up ones. Every tier whose count fits within that total is listed.
        List<StoleConfig> eventlistinHas = GetStoleInfoOneType(hasRoleClothConfig.type);
        if (eventlistinHas != null) hasStolePieceNum = eventlistinHas.Count;
        foreach (var tempConfig in GameConfig.getConfig<StoleResponseConfig>().Values)
        {
            if (tempConfig != null)
            {
                var convertConfig = (StoleResponseConfig)tempConfig;
                if (convertConfig.stoleType == hasRoleClothConfig.type && hasStolePieceNum >= convertConfig.count)
                {
                    configList.Add(convertConfig);
                }
            }
        }
        return configList;
    }
    public StoleResponseConfig GetRoleCurrentResponseEffect(string roleSid)
    {
        StoleResponseConfig currentStoleResponseConfig = null;
        StoleConfig hasRoleClothConfig = GameConfig.get<StoleConfig>(roleSid);
        if (hasRoleClothConfig == null) return null;
        int hasStolePieceNum = 0;
        int maxCount = 0;
        // As above, the count is every StoleConfig of the type. Example: 5 configs of the type and
        // tiers with counts 2, 4 and 6 select the tier of 4.
        List<StoleConfig> eventlistinHas = GetStoleInfoOneType(hasRoleClothConfig.type);
        if (eventlistinHas != null) hasStolePieceNum = eventlistinHas.Count;
        foreach (var tempConfig in GameConfig.getConfig<StoleResponseConfig>().Values)
        {
            if (tempConfig != null)
            {
                var convertConfig = tempConfig as StoleResponseConfig;
                if (convertConfig.stoleType == hasRoleClothConfig.type)
                {
                    // The guard compares the candidate's count with maxCount, so with several
                    // reachable tiers the one with the largest count is kept.
                    if (hasStolePieceNum >= convertConfig.count && convertConfig.count >= maxCount)
                    {
                        // Because of >=, a later tier with an equal count replaces an earlier one.
                        maxCount = convertConfig.count;
                        currentStoleResponseConfig = convertConfig;
                    }
                }
            }
        }
        return currentStoleResponseConfig;
    }
    #endregion
    /// <summary>
    /// Keyed by StoleId. A new id is added, and an existing one is replaced only by data with equal
    /// or higher CurrentStar. Example: with 3 stars cached, incoming 2-star data is dropped and
    /// incoming 3-star data replaces it.
    /// </summary>
    public void AddRoleStoleData(StoleData data)
    {
        if (roleStoleDatas.ContainsKey(data.StoleId))
        {
            if (data.CurrentStar >= roleStoleDatas[data.StoleId].CurrentStar)
            {
                roleStoleDatas[data.StoleId] = data;
            }
        }
        else
        {
            roleStoleDatas.Add(data.StoleId, data);
        }
    }
    /// <summary>
    /// Replaces regardless of star, but never adds: ids not already cached are ignored.
    /// </summary>
    public void ReplaceRoleStoleData(StoleData data)
    {
        if (roleStoleDatas.ContainsKey(data.StoleId))
        {
            roleStoleDatas[data.StoleId] = data;
        }
    }
    /// <summary>
    /// Only the StoleData cache is emptied; the property caches keep their entries until they are
    /// rebuilt.
    /// </summary>
    public void OnClearStoleData()
    {
        roleStoleDatas.Clear();
    }
    #endregion
    /// <summary>
    /// Maps stars 1 to 5 to a sprite name; any other value yields an empty string.
    /// </summary>
    public string GetSkillBgName(int star)
    {

        string bgName = "";
        switch (star)
        {
            case 1:
                bgName = "btn_86x86_black";
                break;
            case 2:
                bgName = "btn_86x86_green";
                break;
            case 3:
                bgName = "btn_86x86_blue";
                break;
            case 4:
                bgName = "btn_86x86_Purple";
                break;
            case 5:
                bgName = "btn_86x86_orange";
                break;
            default:
                break;
        }
        return bgName;
    }
    /// <summary>
    /// 检查能进阶，升星
    /// </summary>
    /// <returns><c>true</c>, if stoles is red was checked, <c>false</c> otherwise.</returns>
    /// <param name="roleSid">Role sid.</param>
    public bool CheckStolesIsRed(string roleSid)
    {
        // Gives false while the ClothPage function is closed. Otherwise the checks run in order
        // and stop at the first true: piece make, set make, evolution, piece star-up, then set
        // star-up.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ClothPage)) return false;
        bool isRed = CheckStolePiecesIsCanMakeUp(roleSid);
        if (!isRed) isRed = CheckRoleStoleIsCanMakeUp(roleSid);
        if (!isRed) isRed = CheckStoleIsCanEvolution(roleSid);
        if (!isRed) isRed = CheckRoleStolePiecesIsCanUpStar(roleSid); //精魄升星
        if (!isRed) isRed = CheckStoleIsCanUpStar(roleSid);
        return isRed;
    }

    #region IIconTips implementation
    /// <summary>
    /// Ignores its arguments and returns 0.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
    #endregion
    /// <summary>
    /// Reqs the set cloth piece active.
    /// </summary>
    /// <param name="pieceId">Piece identifier.</param>
    /// <param name="onFinishActive">On finish active.</param>
    public void ReqSetClothPieceActive(string pieceId, CallBack<object> onFinishActive)
    {
        // Relies on MStoleID, so mRoleID must already name the role the piece belongs to.
        GameNetBase.getNet<StoleNet>().RequestStolePartActive(MStoleID, pieceId, onFinishActive);
    }

    /// <summary>
    /// Applies a successful activation locally. A piece the set lacks is created with quality 1,
    /// exp 0 and star 0; an existing one is only flagged active.
    /// </summary>
    public void OnSetClothPieceActiveComp(string pieceId)
    {
        // Each MStoleData call resolves through mRoleID again, so mRoleID must still name the same
        // role when the server reply arrives.
        if (MStoleData() != null)
        {
            if (MStoleData().GetStolePiece(pieceId) == null)
            {
                StolePiece piece = new StolePiece(MStoleData().baseData.roleId, pieceId, 0, 1, 0);
                MStoleData().AddStolePiece(piece);
            }
            else
            {
                MStoleData().GetStolePiece(pieceId).IsActive = true;
            }
        }
    }
    /// <summary>
    /// 是否能强化
    /// </summary>
    /// <returns><c>true</c>, if strength was checked, <c>false</c> otherwise.</returns>
    public bool CheckCanStrength(string roleSid, string stolePieceID)
    {
        // Only a cached, made-up set qualifies; the level cap then comes from the piece's quality
        // via GetStolePieceStrengthenMaxLvByRoleId.
        StoleData stoleData = GetRoleStoleData(roleSid);
        if (stoleData == null) return false;
        if (!stoleData.IsMakeUp) return false;
        int maxLvConfig = GetStolePieceStrengthenMaxLvByRoleId(roleSid, stolePieceID);
        StolePiece stolePiece = stoleData.GetStolePiece(stolePieceID);
        // A piece that is missing or inactive cannot be strengthened.
        if (stolePiece != null && stolePiece.IsActive)
        {
            if (stolePiece.currentLevel >= maxLvConfig)
            {
                return false;
            }
            else
            {
                bool hasCanUseItem = false;
                // Any bag item of child type StrengthenMat with a positive count and positive exp
                // is enough. How much exp it gives is not compared with the next level's need.
                List<ItemData> itemsDatas = BagModel.inst.GetItemsByType(ItemType.All);

                for (int i = 0; i < itemsDatas.Count; i++)
                {
                    if (itemsDatas[i] != null && itemsDatas[i].baseData.childType == ItemChildType.StrengthenMat && itemsDatas[i].count > 0 && itemsDatas[i].baseData.exp > 0)
                    {
                        hasCanUseItem = true;
                        break;
                    }
                }
                return hasCanUseItem;
            }
        }
        return false;
    }
    /// <summary>
    /// 进阶条件检查
    /// </summary>
    /// <returns><c>true</c>, if evlotion was checked, <c>false</c> otherwise.</returns>
    /// <param name="stolePiece">Stole piece.</param>
    public bool CheckCanEvolution(StolePiece stolePiece)
    {
        // Evolution configs are keyed by piece id with the current quality appended as text.
        StoleEvolutionConfig tempConfig = GameConfig.get<StoleEvolutionConfig>(stolePiece.stolePieceId + stolePiece.quality);
        int roleLv = BagModel.inst.GetRoleDataBySid(stolePiece.roleId).Lv;
        // With no config, the role-level test is skipped and the method falls through to false
        // below.
        if (tempConfig != null && tempConfig.limitRoleLv > roleLv)
            return false; //等级不足
        // A level at or past the number of strengthen configs counts as fully advanced.
        if (stolePiece.currentLevel >= Inst.StolePieceStrengthenConfigKeyDatas.Count)
            return false;//已满阶

        bool canEvolution = false;
        if (tempConfig != null)
        {
            if (stolePiece.currentLevel >= tempConfig.needLevel && UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money) >= tempConfig.needCoin)
            {
                canEvolution = true;
                // Each needTools row is read as [item sid, count]; the first row the bag cannot
                // cover ends with false.
                for (int j = 0; j < tempConfig.needTools.Length; j++)
                {
                    ItemData needItemData = BagModel.inst.GetItemBySid(tempConfig.needTools[j][0].ToString());
                    if (needItemData == null || needItemData.count < tempConfig.needTools[j][1])
                    {
                        canEvolution = false;
                        break;
                    }
                }
            }
        }
        return canEvolution;
    }
    /// <summary>
    /// 碎片是否能进行升星条件判定
    /// </summary>
    /// <returns><c>true</c>, if stole piece is can up star was checked, <c>false</c> otherwise.</returns>
    /// <param name="stolePiece">Stole piece.</param>
    public bool CheckStolePieceIsCanUpStar(StolePiece stolePiece)
    {
        // Checks run in this order: max star, then the ClothPieceUpStar unlock level against the
        // user's level, then the star config for piece id plus current star.
        if (stolePiece.IsMaxStar) return false;
        FunOpenConfig openConfig = GameConfig.get<FunOpenConfig>(((int)eFunOpenType.ClothPieceUpStar).ToString());
        if (openConfig.userLv > UserInfoModel.inst.Lv) return false;
        string configKey = stolePiece.stolePieceId + stolePiece.star;
        StolePieceStarConfig tempConfig = GameConfig.get<StolePieceStarConfig>(configKey);
        bool canUpStar = false;
        if (tempConfig != null)
        {
            // Gold is checked before tools; a missing star config gives false.
            if (UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money) >= tempConfig.needGold)
            {
                canUpStar = true;
                for (int j = 0; j < tempConfig.needTools.Length; j++)
                {
                    ItemData needItemData = BagModel.inst.GetItemBySid(tempConfig.needTools[j][0].ToString());
                    if (needItemData == null || needItemData.count < tempConfig.needTools[j][1])
                    {
                        canUpStar = false;
                        break;
                    }
                }
            }
        }
        return canUpStar;
    }
    /// <summary>
    /// 是否精魄条件已满足升星
    /// </summary>
    /// <returns><c>true</c>, if role stole pieces is can up star was checked, <c>false</c> otherwise.</returns>
    /// <param name="roleSid">Role sid.</param>
    public bool CheckRoleStolePiecesIsCanUpStar(string roleSid)
    {
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null) return false;
        StoleData tempStoleData = GetRoleStoleData(roleSid);
        StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
        if (tempStoleData != null && tempStoleData.IsMakeUp && tempStoleConfig != null)
        {
            // The six slots come from the partIds row for the role's AddQualifications; a slot
            // whose piece is not in the set is skipped.
            for (int i = 1; i <= 6; i++)//6件甲精魄
            {
                string tempStolePieceKeyID = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                StolePiece tempStolePiece = tempStoleData.GetStolePiece(tempStolePieceKeyID);
                if (tempStolePiece != null)
                {
                    if (CheckStolePieceIsCanUpStar(tempStolePiece)) return true;
                }
            }
        }
        return false;
    }

    #region 检查升阶，强化，精魄升星  all
    /// <summary>
    /// 检查精魄是否进行升星
    /// </summary>
    /// <returns><c>true</c>, if role stole pieces is can up star was checked, <c>false</c> otherwise.</returns>
    public bool CheckRoleStolePiecesIsCanUpStar(List<RoleData> _roledatas, out int index, out string piecename, out string pieceid)
    {
        index = 0;
        piecename = "";
        pieceid = "";
        string roleSid = "";
        int heros = _roledatas.Count;
        RoleData roleData;
        StolePiece tempStolePiece;
        // Scans heroes in list order and stops at the first piece that can star up, reporting that
        // hero's list index, piece name and id. When the result is false, pieceid keeps the last
        // id examined and index stays 0.
        for (int heroIndex = 0; heroIndex < heros; heroIndex++)
        {
            roleData = _roledatas[heroIndex];
            if (roleData == null) continue;
            roleSid = roleData.Sid;
            StoleData tempStoleData = GetRoleStoleData(roleSid);
            StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
            if (tempStoleData != null && tempStoleData.IsMakeUp && tempStoleConfig != null)
            {
                for (int i = 1; i <= 6; i++)//6件甲精魄
                {
                    pieceid = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                    tempStolePiece = tempStoleData.GetStolePiece(pieceid);
                    if (tempStolePiece != null)
                    {
                        if (CheckStolePieceIsCanUpStar(tempStolePiece))
                        {
                            piecename = tempStolePiece.StolePieceInfo.name;
                            index = heroIndex;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检查碎片进阶条件
    /// </summary>
    /// <returns><c>true</c>, if role stole pieces is can up star was checked, <c>false</c> otherwise.</returns>
    public bool CheckStolePieceIsShowEvlotion(StolePiece stolePiece)
    {
        StoleEvolutionConfig tempConfig = GameConfig.get<StoleEvolutionConfig>(stolePiece.stolePieceId + stolePiece.quality);
        bool isShowEvlotion = false;
        // Unlike CheckCanEvolution, this ignores role level, gold and tools. It reports only that
        // the level need is met and the piece is not at the final level.
        if (stolePiece.currentLevel >= Inst.StolePieceStrengthenConfigKeyDatas.Count)
        {
            isShowEvlotion = false;
        }
        else
        {
            if (tempConfig != null && stolePiece.currentLevel >= tempConfig.needLevel)
            {
                isShowEvlotion = true;
            }
        }

        return isShowEvlotion;
    }
    /// <summary>
    /// 碎片是否已满强化等级
    /// </summary>
    /// <returns><c>true</c>, if stole is can strength was checked, <c>false</c> otherwise.</returns>
    /// <param name="roleSid">Role sid.</param>
    public bool CheckStoleIsCanStrength(string roleSid)
    {
        // True when the set is made up, the role meets the set's needLevel, and any of its six
        // slots passes CheckCanStrength.
        bool canStrength = false;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null) return false;
        StoleData tempStoleData = GetRoleStoleData(roleSid);
        StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
        if (tempStoleData != null && tempStoleData.IsMakeUp)
        {
            for (int i = 1; i <= 6; i++)//6件甲精魄
            {
                // The level test does not depend on i, so a role below needLevel skips all six
                // slots.
                if (roleData.Lv >= tempStoleConfig.needLevel)
                {
                    string tempStolePieceKeyID = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                    StolePiece tempStolePiece = tempStoleData.GetStolePiece(tempStolePieceKeyID);
                    if (tempStolePiece != null)
                    {
                        canStrength = CheckCanStrength(roleSid, tempStolePiece.stolePieceId);
                        if (canStrength)
                        {
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            canStrength = false;
        }
        return canStrength;
    }
    /// <summary>
    /// 碎片是否已满强化等级
    /// </summary>
    /// <returns><c>true</c>, if stole is can strength was checked, <c>false</c> otherwise.</returns>
    public bool CheckStoleIsCanStrength(List<RoleData> _rolelist, out int heroIndex, out string stolePieceName, out string stolePieceId)
    {
        // Same cross-hero scan, returning the first hero index and piece that can be strengthened;
        // when nothing qualifies, stolePieceId keeps the last id examined.
        int heros = _rolelist.Count;
        string roleSid = "";
        bool canStrength = false;
        heroIndex = 0;
        stolePieceName = "";
        stolePieceId = "";
        RoleData roleData = null;
        StolePiece tempStolePiece = null;
        for (int heroindex = 0; heroindex < heros; heroindex++)
        {
            roleSid = _rolelist[heroindex].Sid;
            roleData = _rolelist[heroindex];
            if (roleData == null) continue;
            StoleData tempStoleData = GetRoleStoleData(roleSid);
            StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
            if (tempStoleData != null && tempStoleData.IsMakeUp)
            {
                for (int i = 1; i <= 6; i++)//6件甲精魄
                {
                    if (roleData.Lv >= tempStoleConfig.needLevel)
                    {
                        stolePieceId = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                        tempStolePiece = tempStoleData.GetStolePiece(stolePieceId);
                        if (tempStolePiece != null)
                        {
                            canStrength = CheckCanStrength(roleSid, tempStolePiece.stolePieceId);
                            if (canStrength)
                            {
                                heroIndex = heroindex;
                                stolePieceName = tempStolePiece.StolePieceInfo.name;
                                return true;
                            }
                        }
                    }
                }
            }
        }


        return canStrength;

    }


    /// <summary>
    ///桔梗是否进阶检查
    /// </summary>
    /// <returns><c>true</c>, if stole is can evolution was checked, <c>false</c> otherwise.</returns>
    /// <param name="roleSid">Role sid.</param>
    public bool CheckStoleIsCanEvolution(string roleSid)
    {
        // Made-up sets of roles at or above needLevel are checked slot by slot with
        // CheckCanEvolution, and the first success returns true.
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null) return false;
        StoleData tempStoleData = GetRoleStoleData(roleSid);
        StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
        if (tempStoleData != null && tempStoleData.IsMakeUp && tempStoleConfig != null)
        {
            for (int i = 1; i <= 6; i++)//6件甲精魄
            {
                if (roleData.Lv >= tempStoleConfig.needLevel)
                {
                    string tempStolePieceKeyID = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                    StolePiece tempStolePiece = tempStoleData.GetStolePiece(tempStolePieceKeyID);
                    if (tempStolePiece != null)
                    {
                        if (CheckCanEvolution(tempStolePiece)) return true;
                    }
                }
            }
        }
        return false;


    }
    /// <summary>
    /// 碎片进阶检查
    /// </summary>
    /// <returns><c>true</c>, if stole is can evolution was checked, <c>false</c> otherwise.</returns>
    public bool CheckStoleIsCanEvolution(List<RoleData> _roledatas, out int index, out string piecename, out string pieceid)
    {
        // Same first-hit scan as the star-up list overload, but behind the needLevel gate and
        // using CheckCanEvolution; the outs follow the same rules on false.
        index = 0;
        piecename = "";
        pieceid = "";
        string roleSid = "";
        int heros = _roledatas.Count;
        RoleData roleData;
        StolePiece tempStolePiece;
        for (int heroIndex = 0; heroIndex < heros; heroIndex++)
        {
            roleData = _roledatas[heroIndex];
            if (roleData == null) continue;
            roleSid = roleData.Sid;
            StoleData tempStoleData = GetRoleStoleData(roleSid);
            StoleConfig tempStoleConfig = GameConfig.get<StoleConfig>(roleSid);
            if (tempStoleData != null && tempStoleData.IsMakeUp && tempStoleConfig != null)
            {
                for (int i = 1; i <= 6; i++)//6件甲精魄
                {
                    if (roleData.Lv >= tempStoleConfig.needLevel)
                    {
                        pieceid = tempStoleConfig.partIds[roleData.AddQualifications][i - 1];
                        tempStolePiece = tempStoleData.GetStolePiece(pieceid);
                        if (tempStolePiece != null)
                        {
                            if (CheckCanEvolution(tempStolePiece))
                            {
                                piecename = tempStolePiece.StolePieceInfo.name;
                                index = heroIndex;
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 检查碎片升星
    /// </summary>
    /// <returns><c>true</c>, if stole is can up star was checked, <c>false</c> otherwise.</returns>
    /// <param name="roleSid">Role sid.</param>
    public bool CheckStoleIsCanUpStar(string roleSid)
    {
        // Needs a made-up set below 5 stars with at least 6 pieces counted by
        // GetNumsAllPiecesToStar. It also needs a config for the next star and enough of every
        // resource listed for the current star.
        bool canUpStar = false;
        RoleData roleData = BagModel.inst.GetRoleDataBySid(roleSid);
        if (roleData == null) return false;
        StoleData tempStoleData = GetRoleStoleData(roleSid);
        int haveStar;
        int numsAllPiecestoStar = 0;
        if (tempStoleData != null)
        {
            if (!tempStoleData.IsMakeUp) return false;
            haveStar = tempStoleData.CurrentStar;
            numsAllPiecestoStar = tempStoleData.GetNumsAllPiecesToStar();
        }
        else
        {
            // With no cached set, the piece count stays 0, so the result is false and
            // tempStoleData is not read below.
            haveStar = 0;
        }
        if (haveStar < 5)
        {
            if (numsAllPiecestoStar >= 6)
            {
                canUpStar = true;
            }
        }
        //canUpStar is true  && 精魄条件已经满足
        if (canUpStar)
        {
            //有下一个星级数据才检查升星 捷克 碎裂甲胄5星不能再升星
            int nextStar = tempStoleData.CurrentStar + 1;
            // The next star's config only has to exist; the cost is read from the current star's
            // config. A set at 2 stars checks that star 3 exists and then pays from star 2.
            var vaild = Config.get<StoleUpStarConfig>(tempStoleData.StoleId + nextStar);
            if (vaild == null) canUpStar = false;
            else
            {
                string configKey = tempStoleData.StoleId + tempStoleData.CurrentStar;
                StoleUpStarConfig tempConfig = GameConfig.get<StoleUpStarConfig>(configKey);
                // Each consume row is [resource type, item sid, amount]. Items are compared with
                // the bag count, money with Gold and rmb with RMB, while other types are ignored;
                // the first shortfall stops the loop.
                for (int i = 0, max = tempConfig.consume.Length; i < max; i++)
                {
                    switch ((GoodsResType)tempConfig.consume[i][0])
                    {
                        case GoodsResType.item:
                            ItemData itemData = BagModel.inst.GetItemBySid(tempConfig.consume[i][1].ToString());
                            if (itemData == null || itemData.count < tempConfig.consume[i][2])
                                canUpStar = false;
                            break;
                        case GoodsResType.money:
                            if (UserInfoModel.inst.Gold < tempConfig.consume[i][2]) canUpStar = false;
                            break;
                        case GoodsResType.rmb:
                            if (UserInfoModel.inst.RMB < tempConfig.consume[i][2]) canUpStar = false;
                            break;
                        default:
                            break;
                    }

                    if (canUpStar == false)
                    {
                        break;
                    }
                }
            }
        }
        return canUpStar;
    }
    #endregion
    /// <summary>
    /// 是否有甲胄apolista 升级
    /// </summary>
    /// <returns><c>true</c>, if herocloth star up was checked, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    public bool CheckHerosClothStarUp(List<RoleData> data, out string heroid, out string heroname)
    {
        heroid = "";
        heroname = "";
        // Returns the first hero in list order whose set can star up, with its sid and name;
        // otherwise both outs stay empty.
        for (int i = 0, max = data.Count; i < max; ++i)
        {
            if (CheckStoleIsCanUpStar(data[i].Sid))
            {
                heroid = data[i].Sid;
                heroname = data[i].baseData.name;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 根据精魄的穿戴后等级来获取阶
    /// </summary>
    /// <returns>The stole piece stage by level.</returns>
    public int GetStolePieceStageByPieceID(string roleSid, string stolePieceId, bool getPlus = false)
    {
        // Gives 0 when the role has no cached set or lacks the piece; otherwise the stage or the
        // offset within it, from the piece's quality.
        int stage = 0;
        StoleData stoleData = GetRoleStoleData(roleSid);
        if (stoleData != null)
        {
            StolePiece piece = stoleData.GetStolePiece(stolePieceId);
            if (piece != null)
            {
                stage = GetStolePieceStagePlusByQuality(piece.quality, getPlus);
            }
        }
        return stage;
    }
    /// <summary>
    /// 穿的碎片的数量是否有pieceCount件到了stage阶
    /// </summary>
    /// <returns><c>true</c>, if stole piece to stage was checked, <c>false</c> otherwise.</returns>
    /// <param name="pieceCount">Piece count.</param>
    /// <param name="stage">Stage.</param>
    public bool GetIsStolePieceToStage(int pieceCount, int stage)
    {
        // Counts pieces at or above the quality across every cached set, made up or not, and
        // returns as soon as pieceCount is reached.
        int count = 0;
        foreach (StoleData data in roleStoleDatas.Values)
        {
            foreach (StolePiece piece in data.StolePieces.Values)
            {
                if (piece.quality >= stage) count++;
                if (count >= pieceCount) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 穿的碎片的数量到了stage阶
    /// </summary>
    /// <returns></returns>
    public int GetCountStolePieceToStage(int stage)
    {
        // Same count without the early exit, over every cached set.
        int count = 0;
        foreach (StoleData data in roleStoleDatas.Values)
        {
            foreach (StolePiece piece in data.StolePieces.Values)
            {
                if (piece.quality >= stage) count++;
            }
        }
        return count;
    }
    /// <summary>
    /// Counts cached sets whose CurrentStar reaches the value, without checking made-up, and stops
    /// once stoleCount sets qualify.
    /// </summary>
    public bool GetStoleStarsIsEnough(int stoleCount, int stars)
    {
        int count = 0;
        foreach (StoleData data in roleStoleDatas.Values)
        {
            if (data.CurrentStar >= stars) count++;
            if (count >= stoleCount) return true;
        }
        return false;
    }
    /// <summary>
    /// Full count of cached sets at or above the star value.
    /// </summary>
    public int GetCountStoleToStars(int stars)
    {
        int count = 0;
        foreach (StoleData data in roleStoleDatas.Values)
        {
            if (data.CurrentStar >= stars) count++;
        }
        return count;
    }
    /// <returns>The stole piece stage by quality.</returns>
    /// <param name="quality">Quality.</param>
    public int GetStolePieceStagePlusByQuality(int quality, bool getPlus = false)
    {
        // Quality bands 1, 2-4, 5-8, 9-14, 15-22 and 23-28 map to stages 1 to 6. With getPlus, the
        // result is instead the offset from the band's first quality. Example: quality 7 gives
        // stage 3 or offset 2, and quality 15 gives stage 5 or offset 0.
        int stage = 0;
        switch (quality)
        {
            case 1:
                if (!getPlus) stage = 1; else stage = quality - 1;
                break;
            case 2:
            case 3:
            case 4:
                if (!getPlus) stage = 2; else stage = quality - 2;
                break;
            case 5:
            case 6:
            case 7:
            case 8:
                if (!getPlus) stage = 3; else stage = quality - 5;
                break;
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                if (!getPlus) stage = 4; else stage = quality - 9;
                break;
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
                if (!getPlus) stage = 5; else stage = quality - 15;
                break;
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
                if (!getPlus) stage = 6; else stage = quality - 23;
                break;
            default:
                // Any quality outside 1-28 is treated as stage 6 with its offset counted from 23,
                // e.g. 30 gives 7.
                if (!getPlus) stage = 6; else stage = quality - 23;
                break;
        }
        return stage;
    }
    /// <summary>
    /// 获取阶数
    /// </summary>
    /// <param name="_quality"></param>
    /// <returns></returns>
    public int OnGetStage(int _quality)
    {
        // Same bands as GetStolePieceStagePlusByQuality without the offset; quality 0 or below
        // stays at 1, and 23 or above is 6.
        int _stage = 1;
        if (1 == _quality) return _stage = 1;
        if (_quality >= 2 && _quality <= 4) _stage = 2;
        else if (_quality >= 5 && _quality <= 8) _stage = 3;
        else if (_quality >= 9 && _quality <= 14) _stage = 4;
        else if (_quality >= 15 && _quality <= 22) _stage = 5;
        else if (_quality >= 23) _stage = 6;

        return _stage;
    }
    #region Netgate
    /// <param name="stoleId">Stole identifier.</param>
    /// <param name="onFinishGetMakeCondition">On finish get make condition.</param>
    public void ReqGetMakeOrUpStarConditon(string stoleId, CallBack<object> onFinishGetMakeCondition)
    {
        // Thin wrapper: the request and its reply handling belong to StoleNet.
        GameNetBase.getNet<StoleNet>().RequestStoleMakeConditionState(stoleId, onFinishGetMakeCondition);
    }
    /// <param name="stoleId">装备ID</param>
    /// <param name="roleSid">Role sid.</param>
    /// <param name="onFinishMakeStole">On finish make stole.</param>
    public void ReqStoleMakeUp(string stoleId, string roleSid, CallBack onFinishMakeStole)
    {
        GameNetBase.getNet<StoleNet>().RequestMakeStole(stoleId, roleSid, onFinishMakeStole);
    }
    /// <summary>
    /// 请求碎甲升星
    /// </summary>
    /// <param name="stoleId">Stole identifier.</param>
    /// <param name="onFinishUpStar">On finish up star.</param>
    public void ReqStoleUpStar(string stoleId, CallBack onFinishUpStar)
    {
        GameNetBase.getNet<StoleNet>().RequestStoleUpStar(stoleId, onFinishUpStar);
    }
    /// <summary>
    /// go LevelDekaron
    /// </summary>
    /// <param name="levelID"></param>
    public void ReqStoleLevelDekaron(string clothID, string levelID, string battleTeam)
    {
        // On the server reply, the loading callback is registered before the scene load is
        // dispatched with the level's config and the reply array. That callback then sends the
        // title, level and main UI close events.
        GameNetBase.getNet<StoleNet>().RequestStoleLevelDekaron(clothID, levelID, battleTeam, new CallBack<ErlArray>(delegate(ErlArray erlList)
        {
            SceneLoadingModel.inst.OnSetLoadingCallBack(delegate
            {
                GlobalEvent.dispatch(eEventName.UserTitleClose);
                GlobalEvent.dispatch(eEventName.LevelClose);
                GlobalEvent.dispatch(eEventName.MainUIClose);
            });
            SceneLoadingController.dispatch(eEventName.SceneLoading, GameConfig.get<LevelConfig>(levelID), erlList);
        }));
    }

    /// <summary>
    /// useTools is passed through unchanged; its format is whatever StoleNet expects.
    /// </summary>
    public void ReqStolePartStrengthen(string stoleId, string stolePartId, string useTools, CallBack onStrengthFinish)
    {
        GameNetBase.getNet<StoleNet>().RequestStrengthenStole(stoleId, stolePartId, useTools, onStrengthFinish);
    }

    public void ReqStolePartEvolution(string stoleId, string stolePartId, CallBack onEvolutionFinish)
    {
        GameNetBase.getNet<StoleNet>().RequestStolePartEvolution(stoleId, stolePartId, onEvolutionFinish);
    }

    public void ReqStolePartUpStar(string stoleId, string stolePartId, CallBack onUpStarFinish)
    {
        GameNetBase.getNet<StoleNet>().RequestStolePartUpStar(stoleId, stolePartId, onUpStarFinish);
    }

    public void ReqStolePartDownStar(string stoleId, string stolePartId, CallBack<List<AwardData>> onFinish)
    {
        GameNetBase.getNet<StoleNet>().RequestStolePartDownStar(stoleId, stolePartId,onFinish);
    }
    #endregion

    #region Stole Filter

    public int GetClothStars(RoleData data)
    {
        // Stars count only for a made-up set; otherwise 0.
        StoleData stodata = GetRoleStoleData(data.Sid);
        if(stodata != null && stodata.IsMakeUp)
        {
            return stodata.CurrentStar;
        }
        return 0;
    }

    /// <summary>
    /// 当前激活古墓武器的英雄数量
    /// </summary>
    /// <returns>The active count.</returns>
    public int GetActiveCount()
    {
        // Counts bag heroes whose cached set is made up, via CheckStoleIsCanMakeOk.
        int count = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            if (CheckStoleIsCanMakeOk(BagModel.inst.RoleDataList[i]))
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 检查当前英雄是否穿戴专属武器
    /// </summary>
    /// <returns><c>true</c>, if stole is can make ok was checked, <c>false</c> otherwise.</returns>
    public bool CheckStoleIsCanMakeOk(RoleData r)
    {
        // True only when the role's cached set exists and is made up.
        bool canMake = false;
        StoleData stoleData = GetRoleStoleData(r.Sid);
        //有武器，消除锁定状态
        if (stoleData != null)
        {
            canMake = stoleData.IsMakeUp;
        }
        else
        {
            canMake = false;
        }
        return canMake;
    }
    /// <summary>
    /// 检查一件古墓武器经过升级后达到相应属性头盔数量是否以达标
    /// </summary>
    /// <returns><c>true</c>, if student cloth piece quality count was checked, <c>false</c> otherwise.</returns>
    public bool CheckClothPieceQualityCount(int pieceNum, int quality)
    {
        // Across bag heroes with a made-up set, counts the six slot pieces whose quality reaches
        // the value and compares the total with pieceNum. Example: two heroes with 3 and 2
        // qualifying pieces meet a pieceNum of 5.
        bool isOk = false;
        int oKNum = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            StoleData roleData = GetRoleStoleData(role.Sid);
            StoleConfig stoleConfig = GameConfig.get<StoleConfig>(role.Sid);

            if (roleData != null && roleData.IsMakeUp)
            {
                for (int j = 1; j <= 6; j++)//6件甲精魄
                {
                    string spid = stoleConfig.partIds[role.AddQualifications][j - 1];
                    StolePiece stolePiece = roleData.GetStolePiece(spid);
                    if (stolePiece != null)
                    {
                        if (stolePiece.quality >= quality)
                        {
                            oKNum++;
                        }
                    }
                }
            }
        }
        isOk = oKNum >= pieceNum;
        return isOk;
    }
    /// <summary>
    /// 检查一件古墓武器经过升级后达到相应属性星数量是否以达标
    /// </summary>
    /// <returns><c>true</c>, if student cloth strength was checked, <c>false</c> otherwise.</returns>
    /// <param name="heroCount">Hero count.</param>
    public bool CheckClothStarCount(int heroCount, int star)
    {
        // Counts every cached piece of each bag hero's set whose star reaches the value, whether
        // or not the set is made up. The total is a piece count, compared with heroCount.
        bool isOk = false;
        int oKNum = 0;
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            StoleData roleData = GetRoleStoleData(role.Sid);
            if (roleData != null)
            {
                foreach (KeyValuePair<string, StolePiece> kv in roleData.StolePieces)
                {
                    if (kv.Value.star >= star)
                    {
                        oKNum++;
                    }
                }
            }
        }
        isOk = oKNum >= heroCount;
        return isOk;
    }
    /// <summary>
    /// 获取一件古墓武器的所有部件等级和地阶等级
    /// </summary>
    /// <returns>The cloth piece all level.</returns>
    /// <param name="sid">Sid.</param>
    public int GetClothPieceAllStrengthLevel(string sid)
    {
        // Sums currentLevel over every piece in the role's set; 0 without a set.
        StoleData stoleData = GetRoleStoleData(sid);
        int allLevel = 0;
        if (stoleData != null)
        {
            foreach (KeyValuePair<string, StolePiece> kv in stoleData.StolePieces)
            {
                StolePiece piece = kv.Value;
                if (piece != null)
                {
                    allLevel += piece.currentLevel;
                }
            }

        }
        return allLevel;
    }

    /// <summary>
    /// Sums quality over the set's pieces; 0 without a set.
    /// </summary>
    public int GetClothPieceAllStageLevel(string sid)
    {
        StoleData stoleData = GetRoleStoleData(sid);
        int allLevel = 0;
        if (stoleData != null)
        {
            foreach (KeyValuePair<string, StolePiece> kv in stoleData.StolePieces)
            {
                StolePiece piece = kv.Value;
                if (piece != null)
                {
                    allLevel += piece.quality;
                }
            }

        }
        return allLevel;

    }

    /// <summary>
    /// Sums star over the set's pieces; 0 without a set.
    /// </summary>
    public int GetClothPieceAllStarLevel(string sid)
    {
        StoleData stoleData = GetRoleStoleData(sid);
        int allLevel = 0;
        if (stoleData != null)
        {
            foreach (KeyValuePair<string, StolePiece> kv in stoleData.StolePieces)
            {
                StolePiece piece = kv.Value;
                if (piece != null)
                {
                    allLevel += piece.star;
                }
            }

        }
        return allLevel;
    }
    /// <summary>
    /// 清理一个英雄的武器缓存信息
    /// </summary>
    /// <param name="sid">Sid.</param>
    public void ClearOneHeroClothInfo(string sid)
    {
        // The cache is keyed by StoleId, so the argument must be a StoleId for anything to be
        // removed; a role sid that differs from its stole id removes nothing.
        if (roleStoleDatas.ContainsKey(sid)) roleStoleDatas.Remove(sid);
    }
    #endregion

    #region oneKeyPlus
    public string oneKeySavePath
    {
        get
        {
            // Built from the user's Uid, so each account gets its own saved key.
            return string.Format("clothOneKeyStage_{0}", UserInfoModel.inst.Uid);
        }
    }

    /// <summary>
    /// 甲胄系统一键强化
    /// </summary>
    /// <returns>The get level up data.</returns>
    /// <param name="partId">Part identifier.</param>
    /// <param name="roleSid">Role sid.</param>
    /// <param name="stloe">Stloe.</param>
    public bool CheckCanOneKeyUpLevel(string partId, string roleSid, StoleData stloe)
    {
        // True when the one-key plan would change the piece's level or stage; false when nothing
        // would change or no plan is possible.
        StoleOneKeyData onekeyData = GetOneKeyLevelUpData(partId, roleSid, stloe);
        StolePiece stoePice = stloe.GetStolePiece(partId);
        if (onekeyData != null)
        {
            if (onekeyData.changeLv == stoePice.currentLevel && onekeyData.changeStage == stoePice.quality)
                return false;
            else
                return true;
        }
        else
            return false;
    }

    public StoleOneKeyData GetOneKeyLevelUpData(string partId, string roleSid, StoleData stloe)
    {
        // No plan (null) when the role is not in the bag, the set is not made up, or the part is
        // missing.
        RoleData role = BagModel.inst.GetRoleDataBySid(roleSid);
        if (role != null && stloe.IsMakeUp)
        {
            StolePiece part = stloe.GetStolePiece(partId);
            if (part != null)
            {
                return PartOneKeyLevelUp(part, role, stloe);
            }
        }
        return null;
    }

    /// <summary>
    /// Simulates one-key strengthening and evolution without sending anything. From the piece's
    /// level and quality, it raises the level to each stage's needLevel by spending materials one
    /// unit at a time, then evolves the stage if role level, gold and tools allow. This repeats up
    /// to the set's maxEvoStage, and the result carries the level, stage, gold and item counts
    /// reached before the first unaffordable step.
    /// </summary>
    private StoleOneKeyData PartOneKeyLevelUp(StolePiece part, RoleData role, StoleData stloe)
    {
        StoleOneKeyData data = new StoleOneKeyData();
        data.changeLv = part.currentLevel;
        data.changeStage = part.quality;
        int needNum;
        int currenLevel = part.currentLevel;
        ItemData tempItemData;
        StoleStrengthenConfig tempStoleStrengthenConfig;
        // Config for the piece's current stage, read by the early check below.
        StoleEvolutionConfig tempStoleEvotionConfig = GameConfig.get<StoleEvolutionConfig>(part.stolePieceId + data.changeStage);
        List<int> itemIdList = GetLevelUpNeedItemID();
        #region 检查需要升级
        // With no strengthen materials and the level short of needLevel, nothing can move, so the
        // unchanged plan is returned.
        if ((itemIdList == null || itemIdList.Count == 0) && currenLevel < tempStoleEvotionConfig.needLevel)
        {
            return data;
        }
        #endregion
        // Gold is read once; needGold accumulates against this total.
        long allGold = UserInfoModel.inst.Gold;  //拥有的金钱
        int partExp = part.currentExp;
        // The stage loop runs up to and including maxEvoStage; each pass first fills levels, then
        // tries one evolution.
        for (int stage = data.changeStage; stage <= stloe.baseData.maxEvoStage; stage++)//Part阶
        {
            tempStoleEvotionConfig = GameConfig.get<StoleEvolutionConfig>(part.stolePieceId + stage);//现有的进阶配置
            //进阶配置对比来判断是否需要升级
            if (currenLevel < tempStoleEvotionConfig.needLevel)
            {
                // Levels whose needExp is already covered by the accumulated exp are granted
                // without spending anything.
                for (int lv = currenLevel; lv < tempStoleEvotionConfig.needLevel; lv++)//Part级
                {
                    tempStoleStrengthenConfig = GameConfig.get<StoleStrengthenConfig>(lv.ToString());
                    //配置什么时候需要升级
                    if (tempStoleStrengthenConfig.needExp > partExp)
                    {
                        //先将之前放入缓存的list进行清理 如果梦想钱不足以进阶则返回的数据应该是不进阶的数据
                        data.ClearChache();
                        // lvGold keeps the gold committed up to the last finished level, so
                        // running out of materials or money mid-level reports only completed
                        // levels. The cache was just cleared for the same reason.
                        int lvGold = data.needGold;
                        while (true)
                        {
                            // The material list runs out before the level is reached, so the
                            // result stops at the last completed level, and its gold.
                            if (itemIdList.Count <= 0) { data.needGold = lvGold; return data; }
                            // Takes the head of the list, which GetLevelUpNeedItemID sorted to the
                            // highest sid.
                            tempItemData = BagModel.inst.GetItemBySid(itemIdList[0].ToString());
                            // Before each unit, its coin cost plus the committed gold must fit
                            // within the gold read at the start.
                            if (tempItemData.baseData.needCoin + data.needGold > allGold) { data.needGold = lvGold; return data; }//检查钱够不够
                            data.needGold += tempItemData.baseData.needCoin;

                            // One unit per step: its cost and exp are added, and the unit is
                            // cached for this level only.
                            data.AddToCache(tempItemData.sid, 1); //放入缓存的list
                            partExp += tempItemData.baseData.exp;//目前经验相加

                            // The head material is dropped once this level's cached use plus the
                            // units already committed to earlier levels reaches its bag count.
                            // Example: a bag count of 3 with 2 committed drops it after one more
                            // unit.
                            if (data.GetItemCountForCache(tempItemData.sid) + data.GetLvItemCount(tempItemData.sid) >= tempItemData.count)
                                itemIdList.RemoveAt(0);
                            // Once exp reaches the level's need, the level counts and the cached
                            // units move into the level list. Exp above the need carries into the
                            // next level's comparison.
                            if (tempStoleStrengthenConfig.needExp <= partExp)
                            {
                                data.changeLv++;//等级自增
                                data.CacheCopyToLvList();  //cache的数据递交到最终数据中 presitype为进阶
                                break;
                            }
                        }
                    }
                    else
                    {
                        data.changeLv++;
                    }
                }
            }
            // Level filling for the next stage starts from the level reached here.
            currenLevel = data.changeLv;
            //检查进阶所需等级
            if (tempStoleEvotionConfig.limitRoleLv <= role.Lv
                && tempStoleEvotionConfig.needLevel <= data.changeLv
                && data.needGold + tempStoleEvotionConfig.needCoin <= UserInfoModel.inst.Gold)
            {

                // Evolution needs role level, the reached level, and gold including what
                // strengthening already committed. The cache is cleared before tools are counted.
                data.ClearChache();
                //检查进阶条件，因为也需要使用道具来进阶
                if (tempStoleEvotionConfig.needTools.Length > 0)
                {
                    // Each tool row is [item sid, count], and the bag count must cover this need
                    // plus what earlier evolutions in the plan reserved. Any shortfall returns the
                    // plan as it stands, before this stage's evolution.
                    for (int i = 0; i < tempStoleEvotionConfig.needTools.Length; i++)
                    {
                        tempItemData = BagModel.inst.GetItemBySid(tempStoleEvotionConfig.needTools[i][0].ToString());
                        if (tempItemData != null && tempItemData.count > 0)
                        {
                            needNum = tempStoleEvotionConfig.needTools[i][1];
                            if (tempItemData.count >= needNum + data.GetStageItemCount(tempItemData.sid))
                            {
                                data.AddToCache(tempItemData.sid, needNum);
                            }
                            else return data;
                        }
                        else return data;
                    }
                    // Tools move to the stage list only after every row has passed.
                    data.CacheCopyToStageList();
                }
                //进阶条件检查后就可以进阶了
                data.changeStage++;
                // The stage and its coin cost are committed together; the next pass loads the
                // following stage's config.
                data.needGold += tempStoleEvotionConfig.needCoin;
            }
            else
            {
                return data;
            }
        }
        return data;
    }

    /// <summary>
    /// Subtracts from currentExp the needExp of every level below the current one, leaving the exp
    /// gained within the current level. Example: level 3 with exp 250, and needExp 100 for level 1
    /// and 120 for level 2, gives 30. Level 1 returns the exp as is, and level 0 or no exp returns
    /// 0.
    /// </summary>
    private int GetPartCurrentLvOverflowExp(StolePiece part)
    {
        int exp = 0;
        int plv = part.currentLevel;
        int pExp = part.currentExp;
        if (plv >= 1 && pExp > 0)
        {
            if (plv <= 1)
                exp = pExp;
            else
            {
                for (int i = plv - 1; i > 0; i--)
                {
                    exp += GameConfig.get<StoleStrengthenConfig>(i.ToString()).needExp;
                }
                exp = pExp - exp;
            }
        }
        return exp;
    }
    /// <summary>
    /// Req the get can use item ids.
    /// </summary>
    /// <returns>The get can use item ids.</returns>
    public List<int> GetLevelUpNeedItemID()
    {
        // Takes every bag item of child type StrengthenMat; a null result from the bag is passed
        // on as null.
        List<ItemData> item = BagModel.inst.GetItemsByType(ItemChildType.StrengthenMat);
        if (item != null)
        {
            List<int> ids = new List<int>();
            for (int i = 0; i < item.Count; i++) ids.Add(item[i].sid.ToInt());
            //id降序排列
            ids.Sort(delegate (int x, int y)
            {
                // Comparing y with x sorts in descending order, e.g. 1001, 1003, 1002 becomes
                // 1003, 1002, 1001, and the planner consumes the head first.
                return y.CompareTo(x);
            });
            return ids;
        }
        return null;
    }

    public string GetStageColorStr(int stage)
    {
        // Uses the same quality bands as the stage helpers to pick a localized colour string;
        // values from 1 to 22 are covered, and anything else returns an empty string.
        if (stage == 1)
        {
            return Lang.get("Color_white");
        }
        else if (stage >= 2 && stage <= 4)
        {
            return Lang.get("Color_green");
        }
        else if (stage >= 5 && stage <= 8)
        {
            return Lang.get("Color_blue");
        }
        else if (stage >= 9 && stage <= 14)
        {
            return Lang.get("Color_purple");
        }
        else if (stage >= 15 && stage <= 22)
        {
            return Lang.get("Color_orange");
        }
        else
        {
            return string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// 容灾，section的完成度获取
    /// </summary>
    /// <param name="theType"></param>
    /// <returns></returns>
    public int GetTheTypeRoleNum(int theType)
    {
        // Counts bag heroes whose cached set has the given type and is made up.
        List<RoleData> list = BagModel.inst.RoleDataList;
        int count = 0;
        for (int i = 0; i < list.Count; i++)
        {
            StoleData stoleData = GetRoleStoleData(list[i].Sid);
            if (stoleData != null)
            {
                if (stoleData.baseData.type == theType && stoleData.IsMakeUp)
                {
                    count++;
                }
            }
        }
        return count;
    }

    public void UpdateClothAllProp(string roleId)
    {
        // Only the set and star-skill cache is rebuilt; response bonuses are handled separately.
        UpdateStoleAddProp(roleId);
    }

    /// <summary>
    /// Reads the cache only, so the value is 0 until UpdateStoleAddProp has run for the role, and
    /// stays 0 for properties never added.
    /// </summary>
    public double GetStoleAddProp(string roleId, string propName, bool isPercent)
    {
        double value = 0;
        if (!isPercent)
        {
            if (m_propDic.ContainsKey(roleId) && m_propDic[roleId].ContainsKey(propName))
            {
                value += m_propDic[roleId][propName];
            }
        }
        else
        {
            if (m_propPercentDic.ContainsKey(roleId) && m_propPercentDic[roleId].ContainsKey(propName))
            {
                value += m_propPercentDic[roleId][propName];
            }
        }
        return value;
    }

    public double GetStoleResponseAddProp(string roleId, string propName, bool isPercent)
    {
        double value = 0;
        // Builds the response cache on the first read for the role; later reads do not refresh it,
        // which UpdateStoleResponseAddProp does.
        UpdateStoleResponseAddPropCheckFirstOnce(roleId);
        if (!isPercent)
        {
            if (m_propDic_response.ContainsKey(roleId) && m_propDic_response[roleId].ContainsKey(propName))
            {
                value += m_propDic_response[roleId][propName];
            }
        }
        else
        {
            if (m_propPercentDic_response.ContainsKey(roleId) && m_propPercentDic_response[roleId].ContainsKey(propName))
            {
                value = m_propPercentDic_response[roleId][propName];
            }
        }
        return value;
    }

    public void UpdateStoleAddProp(string sid)
    {
        // Both maps for the role are created or emptied first, so a role that lost its set ends
        // with empty maps instead of stale values.
        if (!m_propDic.ContainsKey(sid))
            m_propDic.Add(sid, new Dictionary<string, double>());
        else
            m_propDic[sid].Clear();

        if (!m_propPercentDic.ContainsKey(sid))
            m_propPercentDic.Add(sid, new Dictionary<string, double>());
        else
            m_propPercentDic[sid].Clear();

        StoleData stoleData = GetRoleStoleData(sid);
        if (stoleData != null)
        {
            // Set properties count only when made up; the star skill below is added even when not.
            if (stoleData.IsMakeUp)
            {
                Dictionary<string, double> dic = stoleData.GetStoleAddProperty();
                foreach (var key in dic)
                {
                    if (m_propDic[sid].ContainsKey(key.Key))
                    {
                        m_propDic[sid][key.Key] = m_propDic[sid][key.Key] + key.Value;
                    }
                    else
                    {
                        m_propDic[sid].Add(key.Key, key.Value);
                    }
                }
            }

            string key_ = stoleData.StoleId + stoleData.CurrentStar;
            if (FightPropertyConfigManager.instance.getStoleSkillConfigDic.ContainsKey(key_))
            {
                StoleSkillConfig config_ = FightPropertyConfigManager.instance.getStoleSkillConfigDic[key_] as StoleSkillConfig;
                for (int i = 0; i < config_.addPro.Length; i++)
                {
                    var proName_ = config_.addPro[i][0];
                    // Each skill row starts with the property name; PropAddUtils splits it into a
                    // fixed part and a percent part, which go to separate maps.
                    var propValue_ = PropAddUtils.GetFixProp(config_.addPro[i]);
                    var propValuePercent_ = PropAddUtils.GetPercentProp(config_.addPro[i]);
                    if (m_propDic[sid].ContainsKey(proName_))
                    {
                        m_propDic[sid][proName_] = m_propDic[sid][proName_] + propValue_;
                    }
                    else
                    {
                        // A new key is stored only for a positive value, while an existing key
                        // accumulates any value, zero or negative included.
                        if (propValue_ > 0)
                            m_propDic[sid].Add(proName_, propValue_);
                    }

                    if (m_propPercentDic[sid].ContainsKey(proName_))
                    {
                        m_propPercentDic[sid][proName_] = m_propPercentDic[sid][proName_] + propValuePercent_;
                    }
                    else
                    {
                        if (propValuePercent_ > 0)
                            m_propPercentDic[sid].Add(proName_, propValuePercent_);
                    }
                }
            }
        }
    }

    public void UpdateStoleResponseAddPropCheckFirstOnce(string roleSid)
    {
        // Builds only when neither map has the role, so an existing entry is left as cached.
        if (!m_propDic_response.ContainsKey(roleSid) && !m_propPercentDic_response.ContainsKey(roleSid))
            UpdateStoleResponseAddProp(roleSid);
    }

    public void UpdateStoleResponseAddProp(string roleSid)
    {
        // Roles with no StoleConfig get no entry at all, so the first-once check calls back in
        // here on every read for them.
        if (!Config.contains<StoleConfig>(roleSid)) return;
        // The two maps are created together or cleared together, keeping them in step.
        if (!m_propDic_response.ContainsKey(roleSid) && !m_propPercentDic_response.ContainsKey(roleSid))
        {
            m_propDic_response.Add(roleSid, new Dictionary<string, double>());
            m_propPercentDic_response.Add(roleSid, new Dictionary<string, double>());
        }
        else
        {
            m_propDic_response[roleSid].Clear();
            m_propPercentDic_response[roleSid].Clear();
        }

        var addpro_ = GetRoleStoleResponseAddProperty(roleSid);
        // Rows follow the same split and positive-only-on-insert rule as the star skill in
        // UpdateStoleAddProp.
        if (addpro_ != null && addpro_.addPro.Length > 0)
        {
            for (int i = 0; i < addpro_.addPro.Length; i++)
            {
                var proName_ = addpro_.addPro[i][0];
                var propValue_ = PropAddUtils.GetFixProp(addpro_.addPro[i]);
                var propValuePercent_ = PropAddUtils.GetPercentProp(addpro_.addPro[i]);
                if (m_propDic_response[roleSid].ContainsKey(proName_))
                {
                    m_propDic_response[roleSid][proName_] = m_propDic_response[roleSid][proName_] + propValue_;
                }
                else
                {
                    if (propValue_ > 0)
                        m_propDic_response[roleSid].Add(proName_, propValue_);
                }

                if (m_propPercentDic_response[roleSid].ContainsKey(proName_))
                {
                    m_propPercentDic_response[roleSid][proName_] = m_propPercentDic_response[roleSid][proName_] + propValuePercent_;
                }
                else
                {
                    if (propValuePercent_ > 0)
                        m_propPercentDic_response[roleSid].Add(proName_, propValuePercent_);
                }
            }
        }
    }

    /// <summary>
    /// Walks the owned sets of the type in GetAllStoleListInHasCall order and acts only on made-up
    /// ones.
    /// </summary>
    public int UpdateRolesFight(int stoleType, string roleid)//古墓类型 guzhusws:古祝颂武器 gumobox:古墓盒子
    {
        int changeValue = 0;
        var tids_ = GetAllStoleListInHasCall(stoleType);
        for (int i = 0, max = tids_.Count; i < max; ++i)
        {
            if (tids_[i].IsMakeUp)
            {
                // Rebuilds the set bonuses of roleid itself, once per made-up set of the type, not
                // those of each owner.
                UpdateClothAllProp(roleid);
                var role_ = BagModel.inst.GetRoleDataBySid(tids_[i].baseData.roleId);
                if (role_ != null)
                {
                    // Each owner's response cache is rebuilt, since the response tier depends on
                    // how many sets of the type are made up. Only roleid's fighting change is
                    // returned, and it stays 0 if roleid owns none of these sets.
                    UpdateStoleResponseAddProp(role_.Sid);
                    if (role_.Sid == roleid)
                        changeValue = role_.OnUpdateProp(ePropType.Stole).ChangeFighting;
                    else
                        role_.OnUpdateProp(ePropType.Stole);
                }

            }
        }
        return changeValue;
    }
    /// <summary>
    /// 按当前已正式列表注册英雄数量结算
    /// </summary>
    /// <returns>The role store response add property.</returns>
    /// <param name="roleSid">Role sid.</param>
    public StoleResponseConfig GetRoleStoleResponseAddProperty(string roleSid)
    {
        // Null unless the role has a StoleConfig and a made-up set.
        if (!Config.contains<StoleConfig>(roleSid)) return null;
        StoleConfig hasRoleClothConfig = GameConfig.get<StoleConfig>(roleSid);
        StoleData stoleData = GetRoleStoleData(roleSid);
        if (stoleData == null || !stoleData.IsMakeUp) return null;
        StoleResponseConfig currentStoleResponseConfig = GetRoleCurrentResponseEffect(roleSid);
        List<StoleConfig> hasRoleListCanResponse = GetStoleResponseInHasCallRoleListByStoleType(hasRoleClothConfig.type);
        StoleResponseConfig afterStoleResponseConfig = null;
        // The tier from GetRoleCurrentResponseEffect is sized on every config of the type. It is
        // kept only when its count equals the number of owned made-up sets; otherwise the largest
        // tier that fits that number wins. Example: tiers 2, 4 and 6 with 5 made-up sets give the
        // tier of 4, and with 1 set the result is null.
        if (currentStoleResponseConfig != null && hasRoleListCanResponse.Count == currentStoleResponseConfig.count)
        {
            afterStoleResponseConfig = currentStoleResponseConfig;
        }
        else
        {
            int hasStolePieceNum = hasRoleListCanResponse.Count;
            foreach (var tempConfig in Config.getConfig<StoleResponseConfig>().Values)
            {
                if (tempConfig != null)
                {
                    var convertConfig = (StoleResponseConfig)tempConfig;
                    if (convertConfig.stoleType == hasRoleClothConfig.type)
                    {
                        if (hasStolePieceNum >= convertConfig.count && (afterStoleResponseConfig == null || convertConfig.count >= afterStoleResponseConfig.count))
                        {
                            afterStoleResponseConfig = convertConfig;
                        }
                    }
                }
            }
        }
        return afterStoleResponseConfig;
    }

    public float AddPercentFight(string roleSid, string propName, StoleResponseConfig tempConfig = null)
    {
        // Adds the response tier's entry and the star skill's entry for one property, both read
        // with selector 2 of getArrPropValue and kept as float without truncation.
        float result = 0;

        if (tempConfig != null)
        {
            if (tempConfig.addPro.Length > 0)
            {
                result = GameUtils.getArrPropValue(tempConfig.addPro, propName, 2);
            }
        }
        StoleData tempStoleData = GetRoleStoleData(roleSid);
        if (tempStoleData != null)
        {
            // The skill table comes from Config.getConfig here, whereas AddBaseProp reads
            // FightPropertyConfigManager's table; both use the StoleId-plus-star key.
            Dictionary<string, ConfigData> tempSkillDic = Config.getConfig<StoleSkillConfig>();
            ConfigData tempStoleSkillConfig = null;
            if (tempSkillDic.TryGetValue(tempStoleData.StoleId + tempStoleData.CurrentStar, out tempStoleSkillConfig))
            {
                float tempValue = GameUtils.getArrPropValue((tempStoleSkillConfig as StoleSkillConfig).addPro, propName, 2);
                result += tempValue;
            }
        }
        return result;
    }
}
