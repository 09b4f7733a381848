/*
 * Holds each role's talent tiers, decides which tiers, talent points and tier skills are unlocked
 * or can be upgraded, and caches the stat bonuses they grant. Tier lists come from
 * AddTalentTierWithNet or are created on demand by CheckRoleOpenTalentTier through
 * ManualAddRoleTalentTier. The check methods combine role, stole, microcosm and bag data and
 * return a list of every unmet condition, with a Normal, Upgrade or similar entry only when that
 * list would otherwise be empty. UpdateTalentProp rebuilds one role's fixed and percent bonus
 * dictionaries, and GetTalentAddFixProp and TalentFloatValueToRole only read those caches, so
 * their values are those of the last rebuild. The downgrade helpers work out the refund awards and
 * the rmb cost of taking talent point levels back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-role talent state and rule checks. All per-role maps are keyed by the role sid string.
/// </summary>
public class RoleTalentModel : BaseModel
{
    /// <summary>
    /// Shared instance, fetched from Facade under RoleTalentController, so callers all use the same
    /// talentTiers and bonus caches.
    /// </summary>
    public static RoleTalentModel inst
    {
        get
        {
            return Facade.getModuleModel<RoleTalentController, RoleTalentModel>();
        }
    }

    public RoleData currentRole;                              //当前英雄

    /// <summary>
    /// Role sid to that role's tier list. Each entry is replaced whole by AddTalentTierWithNet or
    /// extended by ManualAddRoleTalentTier.
    /// </summary>
    public Dictionary<string, List<TalentTierData>> talentTiers;            //天赋层

    /// <summary>
    /// Property name to the component property names it expands into, loaded from
    /// FightPorpNameConfig in the constructor. UpdateTalentProp adds a bonus on such a name to each
    /// component instead of to the name itself.
    /// </summary>
    private Dictionary<string, List<string>> mSumKeys;
    /// <summary>
    /// The same key set as mSumKeys, kept as a list. UpdateTalentProp tests membership with it
    /// before indexing mSumKeys.
    /// </summary>
    private List<string> mKeys;

    /// <summary>
    /// Role sid to property name to summed flat bonus, filled by UpdateTalentProp and read by
    /// GetTalentAddFixProp.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic = new Dictionary<string, Dictionary<string, double>>();
    /// <summary>
    /// Role sid to property name to summed percent bonus, filled by UpdateTalentProp and read by
    /// TalentFloatValueToRole.
    /// </summary>
    private Dictionary<string, Dictionary<string, double>> m_propDic_percent = new Dictionary<string, Dictionary<string, double>>();

    public RoleTalentModel() : base()
    {
        talentTiers = new Dictionary<string, List<TalentTierData>>();

        // The property expansion tables are built once, here. Config entries that appear later are
        // not seen by UpdateTalentProp.
        mKeys = new List<string>();
        mSumKeys = new Dictionary<string, List<string>>();
        Dictionary<string, ConfigData> dic = Config.getConfig<FightPorpNameConfig>();
        foreach (KeyValuePair<string, ConfigData> item in dic)
        {
            mKeys.Add(item.Key);
            // The values array is copied into a new list. mSumKeys.Add throws on a repeated key,
            // but dictionary keys are unique, so one config pass cannot repeat one.
            mSumKeys.Add(item.Key, new List<string>(((FightPorpNameConfig)item.Value).values));
        }

        // Fills mDowngradeRmbDic, which GetDowngradeRmb depends on.
        InitDowngradeRmb();
    }

    #region 服务端数据解析
    /// <summary>
    /// Replaces the whole tier list for the role, then recomputes its bonuses. The list must be
    /// stored first because UpdateTalentProp reads it back through GetTalentTierBy.
    /// </summary>
    public void AddTalentTierWithNet(string roidSid, List<TalentTierData> list)
    {
        // Removing first lets Add work both for a new role and for a refresh; a plain Add would
        // throw on an existing key.
        if (talentTiers.ContainsKey(roidSid)) talentTiers.Remove(roidSid);
        talentTiers.Add(roidSid, list);
        UpdateTalentProp(roidSid);
    }

    #endregion

    /// <summary>
    /// 获取英雄天赋层
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public List<TalentTierData> GetTalentTierBy(string roleSid)
    {
        // Null or empty sid returns null instead of reaching the dictionary, where a null key
        // would throw.
        if (string.IsNullOrEmpty(roleSid))
        {
            return null;
        }
        if (talentTiers.ContainsKey(roleSid))
        {
            return talentTiers[roleSid];
        }
        return null;
    }

    /// <summary>
    /// Builds tier entries from config ids without server data, and never recomputes bonuses. A new
    /// role gets one TalentTierData per id in order; for a known role, only ids whose sid is not in
    /// the list yet are appended, so a repeated call adds no duplicate.
    /// </summary>
    public void ManualAddRoleTalentTier(string roleSid, string[] tierId)
    {
        if (!talentTiers.ContainsKey(roleSid))
        {
            List<TalentTierData> l = new List<TalentTierData>();
            for (int i = 0; i < tierId.Length; i++)
            {
                l.Add(new TalentTierData(tierId[i], roleSid, false));
            }
            talentTiers.Add(roleSid, l);
        }
        else
        {
            for (int i = 0; i < tierId.Length; i++)
            {
                // Matches by tier sid. An id already present is left as is, keeping any levels it
                // carries.
                TalentTierData tierData = talentTiers[roleSid].Find(k => k.sid.Equals(tierId[i]));
                if (tierData == null)
                {
                    talentTiers[roleSid].Add(new TalentTierData(tierId[i], roleSid, false));
                }
            }
        }
    }

    /// <summary>
    /// 判断是否开启英雄天赋系统
    /// </summary>
    /// <param name="showTips"></param>
    /// <returns></returns>
    public bool CheckOpen(bool showTips = false)
    {
        // Unlock is decided only by the player level against the feature's userLv. For example,
        // userLv 30 with player level 29 returns false, and 30 returns true.
        FunOpenConfig funOpenConfig = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.RoleTalent);
        if (UserInfoModel.inst.Lv >= funOpenConfig.userLv)
            return true;
        // The tip text comes from the feature config and is shown only when the caller asks for
        // it; the result is false either way.
        if (showTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, funOpenConfig.opendescribe, Vector3.zero);
        return false;
    }

    /// <summary>
    /// Red dot rule: the feature must be open, the role must have tiers, and at least one tier must
    /// have an upgradable point or skill. The stone flag is passed as false, so universal stones
    /// never count toward the red dot.
    /// </summary>
    public bool CheckRoleTalentRedPoint(string roleSid)
    {
        bool kaiqi = CheckOpen(false);
        if (kaiqi)
        {
            kaiqi = CheckRoleOpenTalentTier(roleSid);
            if (kaiqi)
            {
                List<TalentTierData> tierList = GetTalentTierBy(roleSid);
                // Stops at the first upgradable tier; later tiers are not checked.
                for (int i = 0; i < tierList.Count; i++)
                {
                    kaiqi = CheckTalentTierUpgrade(roleSid, tierList[i], false);
                    if (kaiqi)
                        return true;
                }
            }
        }
        return false;
    }    

    #region 英雄天赋层
    /// <summary>
    /// 英雄天赋传可检查是否开启天赋层或者说是否解锁
    /// </summary>
    /// <param name="roleSid"></param>
    /// <returns></returns>
    public bool CheckRoleOpenTalentTier(string roleSid)
    {

        // Returns true as soon as the role has a tier list. Otherwise it checks the first
        // configured tier's conditions from config.
        if(string.IsNullOrEmpty(roleSid))
            return false;
        if (talentTiers.ContainsKey(roleSid))
        {
            return true;
        }
        else
        {
            // With no tiers stored, the role must be in the bag to be checked at all; a missing
            // role returns false.
            RoleData data = BagModel.inst.GetRoleDataBySid(roleSid);
            if (data != null)
            {
                string[] talentTier = data.baseData.talentTier;
                if (talentTier != null && talentTier.Length > 0)
                {
                    // The tier config key is the role sid joined directly to the tier id, for
                    // example role "101" and tier "1" give "1011".
                    string keys = roleSid + talentTier[0];
                    // The state is worked out before the tiers are stored. Before the add, layer
                    // is the only rule that reads the stored tiers.
                    List<TalentTierState> state = CheckTalentTierState(data.Sid, GameConfig.get<RoleTalentTierConfig>(keys));
                    // The tier entries are stored whatever the state turns out to be. Any later
                    // call for this role then finds the key and returns true at the first check.
                    ManualAddRoleTalentTier(data.Sid, data.baseData.talentTier);
                    if (state.Contains(TalentTierState.Normal))
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 检查天赋层是否可升级
    /// </summary>
    /// <param name="roleSid"></param>
    /// <param name="data"></param>
    /// <param name="useUniversalStone"></param>
    /// <returns></returns>
    public bool CheckTalentTierUpgrade(string roleSid, TalentTierData data, bool useUniversalStone)
    {
        // A tier that does not pass CheckTalentTierState cannot be upgraded, whatever its points
        // hold.
        if (!CheckTalentTierOpen(roleSid, data))
            return false;
        List<TalentPointData> list = data.talentPointList;
        // Any one point that can level up makes the tier upgradable.
        for (int i = 0; i < list.Count; i++)
        {
            if (CheckTalentPointUpgrade(roleSid, list[i], useUniversalStone)) 
                return true;
        }
        // Checked only when no point can be upgraded. It needs Normal, which requires the skill to
        // be inactive, the tier to be maxed and the costs to be covered.
        List<TalentTierState> stateLis = CheckTalentSkillUpgrade(data, useUniversalStone);
        if (stateLis.Contains(TalentTierState.Normal))
            return true;
        return false;
    }


    /// <summary>
    /// 英雄天赋传可检查是否开启天赋层
    /// </summary>
    /// <param name="roleSid"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckTalentTierOpen(string roleSid, TalentTierData data)
    {
        // A tier is open only when the state list is exactly the Normal entry, meaning no
        // condition failed.
        List<TalentTierState> state = CheckTalentTierState(roleSid, data);
        if (state.Contains(TalentTierState.Normal))
            return true;
        return false;
    }


    /// <summary>
    /// Uses the tier's own config; the result is the same as passing that config directly.
    /// </summary>
    public List<TalentTierState> CheckTalentTierState(string roleSid, TalentTierData data)
    {
        return CheckTalentTierState(roleSid, data.baseConfig);
    }

    /// <summary>
    /// Collects every failed unlock condition rather than stopping at the first, so the caller can
    /// show all of them. Normal is added only when none failed.
    /// </summary>
    public List<TalentTierState> CheckTalentTierState(string roleSid, RoleTalentTierConfig cfg)
    {
        List<TalentTierState> state = new List<TalentTierState>();
        RoleData role = BagModel.inst.GetRoleDataBySid(roleSid);
        if (role == null)
        {
            // With no role, the level, quality, star, stole and microcosm checks are skipped, but
            // the layer check below still runs.
            state.Add(TalentTierState.NeedRole);
        }
        else
        {
            if (cfg.needRoleLv > role.Lv)
            {
                state.Add(TalentTierState.NeedRoleLv);
            }
            if (cfg.needRoleQuality > role.Stage)
            {
                state.Add(TalentTierState.NeedRoleQuality);
            }
            if (cfg.needRoleStar > role.Star)
            {
                state.Add(TalentTierState.NeedRoleStar);
            }
            StoleData soleData = ClothModel.Inst.GetRoleStoleData(roleSid);
            // A missing stole record counts as not meeting the stole level.
            if (soleData == null || !soleData.CheckStolePieceStage(cfg.needStoleLv))
            {
                state.Add(TalentTierState.NeedStoleLv);
            }
            MicrocosmModel micM = MicrocosmModel.inst;
            if (micM.RoleMicDic.ContainsKey(role.Sid))
            {
                RoleMicrocosmData micRole = micM.RoleMicDic[role.Sid];
                // needMicrocosm is read as a pair: element 0 picks the feel region by index, and
                // element 1 is the minimum stage. For example, {2, 3} needs region 2 at stage 3 or
                // higher.
                FeelRegionData feelR = micRole.FeelRegionDatas.Find(k => k.baseData.index == cfg.needMicrocosm[0]);
                if (feelR != null)
                {
                    if (feelR.stage < cfg.needMicrocosm[1])
                        state.Add(TalentTierState.NeedMicrocosm);
                }
                else
                {
                    state.Add(TalentTierState.NeedMicrocosm);
                }
            }
            else
            {
                // A role with no microcosm entry fails this condition.
                state.Add(TalentTierState.NeedMicrocosm);
            }
        }
        // Layer 1 has no predecessor. Every higher layer needs the stored tier of layer minus one
        // to be maxed; for example, layer 3 looks for the tier whose config layer is 2.
        if (cfg.layer > 1)
        {
            List<TalentTierData> talentTierData = GetTalentTierBy(roleSid);
            TalentTierData M = talentTierData.Find(k => k.baseConfig.layer.Equals(cfg.layer - 1));
            if (M == null || !M.IsMax())
            {
                state.Add(TalentTierState.SuperstratumLv);
            }
        }
        // Normal is always alone in the list; it is never mixed with a failure.
        if (state.Count == 0) state.Add(TalentTierState.Normal);
        return state;
    }

    #endregion

    #region 天赋技能

    /// <summary>
    /// 判斷技能是否開放
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckTalentSkillOpen(TalentTierData data)
    {
        // Counts as open once activated or once every point of the tier is maxed.
        if (data.isActivieSkill)
            return true;
        if (data.IsMax())
            return true;
        return false;
    }

    /// <summary>
    /// Returns every reason the tier skill cannot be activated, or only Normal. MaxLv marks a skill
    /// already active; the item, money and tier-max checks still run after it, so MaxLv can appear
    /// with other entries.
    /// </summary>
    public List<TalentTierState> CheckTalentSkillUpgrade(TalentTierData data, bool useUniversalStone)
    {
        RoleTalentTierConfig cfg = data.baseConfig;
        List<TalentTierState> state = new List<TalentTierState>();
        if (data.isActivieSkill)
            state.Add(TalentTierState.MaxLv);
        // GetNeedExpBy returns null when there are no needItems, and then no item is required.
        ConfigItem[] item = GetNeedExpBy(data.skillConfig.needItems);
        // Stops at the first short item, so at most one NeedItem entry is added.
        for (int i = 0; item != null && i < item.Length; i++)
        {
            if (GetCountByGoodsResType(item[i], useUniversalStone) < item[i].num)
            {
                state.Add(TalentTierState.NeedItem);
                break;
            }
        }
        // A needCost that is not exactly three entries gives null and means no money is needed.
        ConfigItem money = GetNeedMoney(data.skillConfig.needCost);
        if (money != null && GetCountByGoodsResType(money, useUniversalStone) < money.num)
        {
            state.Add(TalentTierState.NeedMoney);
        }
        // The skill can be taken only after the tier is fully leveled. This reuses the
        // SuperstratumLv state for that.
        if (!data.IsMax())
            state.Add(TalentTierState.SuperstratumLv);
        if (state.Count == 0) state.Add(TalentTierState.Normal);
        return state;
    }

    #endregion

    #region 天赋点
    /// <summary>
    /// 判断天赋点是否开启
    /// </summary>
    /// <returns></returns>
    public bool CheckTalentPointOpen(string roleSid,TalentPointData data,TalentTierData tData)
    {
        // A point counts as open when its tier is open, or when it already has a level. A point
        // leveled earlier stays usable even if the tier conditions are no longer met.
        if (CheckTalentTierOpen(roleSid, tData))
            return true;
        else if(data.lv > 0)
            return true;
        return false;
    }

    /// <summary>
    /// 天赋点是否可升级
    /// </summary>
    /// <param name="roleSid"></param>
    /// <param name="data"></param>
    /// <param name="useUniversalStone"></param>
    /// <returns></returns>
    public bool CheckTalentPointUpgrade(string roleSid, TalentPointData data, bool useUniversalStone)
    {
        // True only when the state list is the single Upgrade entry.
        List<TalentPointState> state = CheckTalentPointState(roleSid, data, useUniversalStone);
        return state.Contains(TalentPointState.Upgrade);
    }

    /// <summary>
    /// Lists why the point cannot go to the next level, or only Upgrade. A maxed point reports only
    /// MaxLv.
    /// </summary>
    public List<TalentPointState> CheckTalentPointState(string roleSid, TalentPointData data, bool useUniversalStone)
    {
        List<TalentPointState> state = new List<TalentPointState>();
        if (data.isMax)
        {
            state.Add(TalentPointState.MaxLv);
        }
        else
        {
            // A missing role adds NeedRole but does not stop the checks: item and cost are still
            // tested, and the level test is skipped.
            RoleData role = BagModel.inst.GetRoleDataBySid(roleSid);
            if (role == null)
            {
                state.Add(TalentPointState.NeedRole);
            }
            
            // Config for level lv + 1, the level being bought. If it is null, no further checks
            // run, so with a present role the result is Upgrade.
            RoleTalentPointConfig cfg = data.GetPointConfig(data.lv+1);
            if (cfg != null)
            {
                if (role != null && role.Lv < cfg.needLv)
                {
                    state.Add(TalentPointState.needLv);
                }

                // The experience cost is looked up per role and level. Every required item must be
                // covered; the first shortfall adds NeedItem.
                RoleTalentPointExpConfig expCfg = data.GetPointExpConfig(roleSid, data.lv + 1);
                ConfigItem[] item = GetNeedExpBy(expCfg.exp);
                for (int i = 0; i < item.Length; i++)
                {
                    if (GetCountByGoodsResType(item[i], useUniversalStone) < item[i].num)
                    {
                        state.Add(TalentPointState.NeedItem);
                        break;
                    }
                }
                RoleTalentPointConfig sPointCfg = data.GetPointConfig(data.lv + 1);
                // The cost uses the same lv + 1 config as above, fetched a second time.
                ConfigItem money = GetNeedMoney(sPointCfg.needCost);
                if (money != null && GetCountByGoodsResType(money, useUniversalStone) < money.num)
                {
                    state.Add(TalentPointState.NeedCost);
                }
            }
        }
        if (state.Count == 0) state.Add(TalentPointState.Upgrade);
        return state;
    }

    #endregion
    /// <summary>
    /// Turns rows of [type, itemID, count] strings into ConfigItem. For example, a row
    /// {"1","5001","3"} becomes type 1 cast to GoodsResType, itemID "5001" and num 3. A null or
    /// empty input returns null rather than an empty array.
    /// </summary>
    public ConfigItem[] GetNeedExpBy(string[][] needItem)
    {
        if (needItem != null && needItem.Length > 0)
        {
            ConfigItem[] nCItem = new ConfigItem[needItem.Length];
            for (int i = 0; i < needItem.Length; i++)
            {
                nCItem[i] = new ConfigItem();
                // Type and count are parsed with StringKit.toInt; the id stays a string.
                nCItem[i].type = (Def.GoodsResType)StringKit.toInt(needItem[i][0]);
                nCItem[i].itemID = needItem[i][1];
                nCItem[i].num = StringKit.toInt(needItem[i][2]);
            }
            return nCItem;
        }
        return null;
    }

    /// <summary>
    /// Returns the bag count, or 0 when the item is not in the bag.
    /// </summary>
    public int GetItemCount(string itemID)
    {
        int count = 0;
        ItemData item = BagModel.inst.GetItemBySid(itemID);
        if (item != null) count = item.count;
        return count;
    }

    /// <summary>
    /// Only a three-entry array [type, itemID, count] is converted; any other length, or null,
    /// returns null.
    /// </summary>
    public ConfigItem GetNeedMoney(string[] array)
    {
        if (array != null && array.Length == 3)
        {
            if (array != null && array.Length == 3)
            {
                ConfigItem nCItem = new ConfigItem();
                nCItem.type = (Def.GoodsResType)StringKit.toInt(array[0]);
                nCItem.itemID = array[1];
                nCItem.num = StringKit.toInt(array[2]);
                return nCItem;
            }
        }
        return null;
    }

    /// <summary>
    /// How much of a cost the player holds. Items are counted from the bag, and currencies from
    /// UserInfoModel. The role, exp, Refnish, Ticket, Other and Plunder types, and any type not
    /// listed, give 0.
    /// </summary>
    public long GetCountByGoodsResType(ConfigItem data, bool useStone)
    {
        long count = 0;
        switch (data.type)
        {
            case Def.GoodsResType.item:
                ItemData item = BagModel.inst.GetItemBySid(data.itemID);
                if (item != null)
                {
                    // With useStone, the role's universal stones are added to the count of a
                    // saintStone item. For example, 4 owned plus 6 universal gives 10.
                    count = useStone && item.baseData.childType.Equals(ItemChildType.saintStone) ? GetUniversalStoneCount(item.baseData.roleId) + item.count : item.count;
                }
                else
                {
                    // An item that is not in the bag can still be covered entirely by universal
                    // stones, so its config is read to find the childType and roleId.
                    ItemConfig itemCfg = GameConfig.get<ItemConfig>(data.itemID);
                    if (useStone && itemCfg.childType.Equals(ItemChildType.saintStone))
                    {
                        count = GetUniversalStoneCount(itemCfg.roleId);
                    }
                }
                break;
            case Def.GoodsResType.money:
                count = UserInfoModel.inst.Gold;
                break;
            case Def.GoodsResType.rmb:
                count = UserInfoModel.inst.RMB;
                break;
            case Def.GoodsResType.coinSociaty:
                count = UserInfoModel.inst.CoinSociaty;
                break;
            case Def.GoodsResType.coinArena:
                count = UserInfoModel.inst.CoinArena;
                break;
            case Def.GoodsResType.coinAthena:
                count = UserInfoModel.inst.CoinAthena;
                break;
            case Def.GoodsResType.starSoul:
                count = UserInfoModel.inst.StarSoul;
                break;
            case Def.GoodsResType.pvePoint:
                count = UserInfoModel.inst.PvePoint;
                break;
            case Def.GoodsResType.CoinArenaMore:
                count = UserInfoModel.inst.CoinArenaMore;
                break;
            case Def.GoodsResType.GalaxyCoin:
                count = UserInfoModel.inst.GalaxyCoin;
                break;
            case Def.GoodsResType.role:
            case Def.GoodsResType.exp:
            case Def.GoodsResType.Refnish:
            case Def.GoodsResType.Ticket:
            case Def.GoodsResType.Other:
            case Def.GoodsResType.Plunder:
                break;
        }
        return count;
    }

    /// <summary>
    /// Returns 0 unless the role has a universal debris config marked usable. The stone item id is
    /// picked from cfg.itemID by the role's AddQualifications, which is 0 when the role is not
    /// owned, and the count comes from the bag.
    /// </summary>
    public int GetUniversalStoneCount(string heroID)
    {
        if (Config.contains<RoleUniversalDebrisConfig>(heroID))
        {
            RoleUniversalDebrisConfig cfg = Config.get<RoleUniversalDebrisConfig>(heroID);
            if (cfg.isCanUse)
            {
                RoleData role = BagModel.inst.GetRoleDataBySid(heroID);
                int qInt = 0;
                if (role != null)
                    qInt = role.AddQualifications;

                // The index into cfg.itemID is the role's qualification step, so each step can use
                // a different stone item.
                ItemData itemData = BagModel.inst.GetItemBySid(cfg.itemID[qInt]);
                if (itemData != null)
                    return itemData.count;
            }
        }
        return 0;
    }

    /// <summary>
    /// 根据角色Sid 技能sid 获取最新技能
    /// </summary>
    /// <param name="skillSid"></param>
    /// <returns></returns>
    public TalentSkillConfig GetAppointTalentSkill(string roleSid, string skillSid)
    {
        List<RoleTalentTierConfig> list = new List<RoleTalentTierConfig>();
        // Tier configs are read in the order of the role's talentTier list, with the key built as
        // role sid followed by tier id.
        string[] tier = Config.get<RoleConfig>(roleSid).talentTier;
        for (int i = 0; i < tier.Length; i++)
        {
            RoleTalentTierConfig talentTierCfg = Config.get<RoleTalentTierConfig>(roleSid + tier[i]);
            list.Add(talentTierCfg);
        }
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].oldSkillId.Equals(skillSid))
                {
                    return Config.get<TalentSkillConfig>(list[i].newSkillId);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 根据英雄天赋数据
    /// 获取已开放最新技能配置
    /// </summary>
    /// <param name="skillSid"></param>
    /// <returns></returns>
    public TalentSkillConfig GetOpenTalentSkill(string roleSid, string skillSid)
    {
        List<TalentTierData> list = GetTalentTierBy(roleSid);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].baseConfig.oldSkillId.Equals(skillSid))
                {
                    return list[i].skillConfig;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Currency balance by type alone, with no item id. The item and role types are not listed, so
    /// they return 0, as do the listed non-currency types.
    /// </summary>
    public long GetGoodTypeCount(Def.GoodsResType type)
    {
        long count = 0;
        switch (type)
        {
            case Def.GoodsResType.money:
                count = UserInfoModel.inst.Gold;
                break;
            case Def.GoodsResType.rmb:
                count = UserInfoModel.inst.RMB;
                break;
            case Def.GoodsResType.coinSociaty:
                count = UserInfoModel.inst.CoinSociaty;
                break;
            case Def.GoodsResType.coinArena:
                count = UserInfoModel.inst.CoinArena;
                break;
            case Def.GoodsResType.coinAthena:
                count = UserInfoModel.inst.CoinAthena;
                break;
            case Def.GoodsResType.starSoul:
                count = UserInfoModel.inst.StarSoul;
                break;
            case Def.GoodsResType.pvePoint:
                count = UserInfoModel.inst.PvePoint;
                break;
            case Def.GoodsResType.CoinArenaMore:
                count = UserInfoModel.inst.CoinArenaMore;
                break;
            case Def.GoodsResType.GalaxyCoin:
                count = UserInfoModel.inst.GalaxyCoin;
                break;
            case Def.GoodsResType.exp:
            case Def.GoodsResType.Refnish :
            case Def.GoodsResType.Ticket:
            case Def.GoodsResType.Other:
            case Def.GoodsResType.Plunder:
                break;
        }
        return count;
    }

    /// <summary>
    /// 检查天赋技能，角色是否激活了该技能
    /// </summary>
    /// <param name="skillSid"></param>
    /// <returns></returns>
    public bool CheckRoleTalentSkill(string roleSid, string skillSid)
    {
        // The CheckRoleOpenTalentTier call can also create the role's tier entries as a side
        // effect.
        if (CheckOpen() && CheckRoleOpenTalentTier(roleSid))
        {
            List<TalentTierData> list = GetTalentTierBy(roleSid);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].baseConfig.oldSkillId.Equals(skillSid))
                    {
                        if (list[i].isActivieSkill) return true;
                        break;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the bonus caches for one role from scratch. Both dictionaries are emptied first, so
    /// a role whose feature is closed or that has no tiers ends up with empty maps and reads as 0.
    /// </summary>
    public void UpdateTalentProp(string sid)
    {
        if (m_propDic.ContainsKey(sid))
            m_propDic[sid].Clear();
        else
            m_propDic.Add(sid, new Dictionary<string, double>());

        if (m_propDic_percent.ContainsKey(sid))
            m_propDic_percent[sid].Clear();
        else
            m_propDic_percent.Add(sid, new Dictionary<string, double>());

        if (CheckOpen() && CheckRoleOpenTalentTier(sid))
        {
            List<TalentTierData> list = GetTalentTierBy(sid);
            RoleData role = BagModel.inst.GetRoleDataBySid(sid);
            // qInt selects which row of each addVal applies. It follows the role's
            // AddQualifications, with 0 when the role is not owned.
            int qInt = 0;
            if (role != null)
                qInt = role.AddQualifications;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < list[i].talentPointList.Count; j++)
                    {
                        TalentPointData data = list[i].talentPointList[j];
                        // Points at level 0 give nothing. A leveled point uses the config of its
                        // current level only, not a sum over lower levels.
                        if (data.lv > 0)
                        {
                            RoleTalentPointConfig cfg = data.GetPointConfig(data.lv);
                            for (int k = 0; k < cfg.addVal[qInt].Length; k++)
                            {
                                string name = cfg.addVal[qInt][k][0];
                                // Each addVal entry is split into a flat part and a percent part
                                // by PropAddUtils. Both are accumulated under the same property
                                // name.
                                Double fixVal = PropAddUtils.GetFixProp(cfg.addVal[qInt][k]);
                                Double todVal = PropAddUtils.GetPercentProp(cfg.addVal[qInt][k]);
                                // A name listed in mSumKeys is spread to each of its components.
                                // For example, if name "A" expands to "B" and "C", a flat 10 adds
                                // 10 to both B and C and nothing under A.
                                if (mKeys.Contains(name))
                                {
                                    for (int l = 0; l < mSumKeys[name].Count; l++)
                                    {
                                        if (m_propDic[sid].ContainsKey(mSumKeys[name][l]))
                                        {
                                            m_propDic[sid][mSumKeys[name][l]] += fixVal;
                                        }
                                        else
                                        {
                                            // A new key is created only for a positive value, but
                                            // an existing key takes any value, including zero or
                                            // negative.
                                            if (fixVal > 0) m_propDic[sid].Add(mSumKeys[name][l], fixVal);
                                        }

                                        if (m_propDic_percent[sid].ContainsKey(mSumKeys[name][l]))
                                        {
                                            m_propDic_percent[sid][mSumKeys[name][l]] += todVal;
                                        }
                                        else
                                        {
                                            if (todVal > 0) m_propDic_percent[sid].Add(mSumKeys[name][l], todVal);
                                        }
                                    }
                                }
                                else
                                {
                                    if (m_propDic[sid].ContainsKey(name))
                                    {
                                        m_propDic[sid][name] += fixVal;
                                    }
                                    else
                                    {
                                        if (fixVal > 0) m_propDic[sid].Add(name, fixVal);
                                    }

                                    if (m_propDic_percent[sid].ContainsKey(name))
                                    {
                                        m_propDic_percent[sid][name] += todVal;
                                    }
                                    else
                                    {
                                        if (todVal > 0) m_propDic_percent[sid].Add(name, todVal);
                                    }
                                }   
                            }
                        }
                    }
                    // A tier's skill bonus counts only while it is active; inactive tier skills
                    // add nothing even when the tier is maxed.
                    if (list[i].isActivieSkill)
                    {
                        TalentSkillConfig sCfg = list[i].skillConfig;
                        for (int j = 0; j < sCfg.addVal.Length; j++)
                        {
                            string name = sCfg.addVal[j][0];
                            Double fixVal = PropAddUtils.GetFixProp(sCfg.addVal[j]);
                            Double todVal = PropAddUtils.GetPercentProp(sCfg.addVal[j]);
                            if (mKeys.Contains(name))
                            {
                                for (int k = 0; k < mSumKeys[name].Count; k++)
                                {
                                    if (m_propDic[sid].ContainsKey(mSumKeys[name][k]))
                                    {
                                        m_propDic[sid][mSumKeys[name][k]] += fixVal;
                                    }
                                    else
                                    {
                                        if (fixVal > 0) m_propDic[sid].Add(mSumKeys[name][k], fixVal);
                                    }

                                    if (m_propDic_percent[sid].ContainsKey(mSumKeys[name][k]))
                                    {
                                        m_propDic_percent[sid][mSumKeys[name][k]] += todVal;
                                    }
                                    else
                                    {
                                        if (todVal > 0) m_propDic_percent[sid].Add(mSumKeys[name][k], todVal);
                                    }
                                }
                            }
                            else
                            {
                                if (m_propDic[sid].ContainsKey(name))
                                {
                                    m_propDic[sid][name] += fixVal;
                                }
                                else
                                {
                                    if (fixVal > 0) m_propDic[sid].Add(name, fixVal);
                                }

                                if (m_propDic_percent[sid].ContainsKey(name))
                                {
                                    m_propDic_percent[sid][name] += todVal;
                                }
                                else
                                {
                                    if (todVal > 0) m_propDic_percent[sid].Add(name, todVal);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the cached flat bonus. It returns 0 when the role or property was never filled, so
    /// callers must run UpdateTalentProp after tiers change.
    /// </summary>
    public Double GetTalentAddFixProp(RoleData data,string addName)
    {
        Double PropVal = 0;
        if (m_propDic.ContainsKey(data.Sid) && m_propDic[data.Sid].ContainsKey(addName))
        {
            PropVal = m_propDic[data.Sid][addName];
        }
        return PropVal;
    }

    /// <summary>
    /// Percent counterpart of GetTalentAddFixProp, read from m_propDic_percent, with the same 0
    /// default and the same dependence on the last UpdateTalentProp.
    /// </summary>
    public Double TalentFloatValueToRole(RoleData data, string addName)
    {
        Double PropVal = 0;
        if (m_propDic_percent.ContainsKey(data.Sid) && m_propDic_percent[data.Sid].ContainsKey(addName))
        {
            PropVal = m_propDic_percent[data.Sid][addName];
        }
        return PropVal;
    }

    /// <summary>
    /// Fight value from talents counts only active tier skills; point levels are not included here.
    /// </summary>
    public int TalentAddFightValue(RoleData data)
    {
        int val = 0;
        if (CheckOpen(false) && CheckRoleOpenTalentTier(data.Sid))
        {
            List<TalentTierData> list = GetTalentTierBy(data.Sid);
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].isActivieSkill)
                    {
                        val += list[i].skillConfig.GetAddFightValue();
                    }
                }
            }
        }
        return val;
    }

    //////////////////////////////////////////////////////////////////////////// 降品 ////////////////////////////////////////////////////////////////////////////
    #region 降品
    
    private Dictionary<string, List<int>> mDowngradeRmbDic = new Dictionary<string, List<int>>();

    /// <summary>
    /// Reads the config entry keyed "x", whose ints list the keys of other entries. Each of those
    /// maps its str to a list of ints, which GetDowngradeRmb indexes by point level. A repeated str
    /// makes Add throw.
    /// </summary>
    private void InitDowngradeRmb()
    {
        mDowngradeRmbDic.Clear();
        TalentConfig cfg = GameConfig.get<TalentConfig>("x");
        for (int i = 0; i < cfg.ints.Length; i++)
        {
            TalentConfig mCfg = GameConfig.get<TalentConfig>(cfg.ints[i].ToString());
            mDowngradeRmbDic.Add(mCfg.str, new List<int>(mCfg.ints));
        }
    }

    //检查是否可重置天赋层
    public bool CheckDowngradeBy(TalentTierData data)
    {
        bool isActive = DowngradeTalentTier(data);
        if (!isActive) return false;

        List<TalentTierData> list = GetTalentTierBy(data.roleSid);
        if (list != null)
        {
            // The check relies on list order matching layer order, since it takes the next list
            // element as the next tier.
            int index = list.IndexOf(data);
            if (index.Equals(list.Count - 1))
            {
                return true;
            }
            if (!DowngradeTalentTier(list[index + 1]))
                return true;
        }

        return false;
    }

    /// <summary>
    /// 检查天赋层是否可重置，true：能；false：不能
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool DowngradeTalentTier(TalentTierData data)
    {
        // True when any point of the tier has a level above 0. A tier with no points returns
        // false.
        bool isOpenLast = false;//判断是否有已开启的天赋点
        for (int i = 0; i < data.talentPointList.Count; i++)
        {
            if (data.talentPointList[i].lv > 0)
            {
                isOpenLast = true;
                break;
            }
        }
        return isOpenLast;
    }

    /// <summary>
    /// 降品某个天赋点
    /// </summary>
    /// <returns></returns>
    public List<AwardData> DowngradeTalentPoint(int count, TalentPointData point,TalentTierData tier)
    {
        List<AwardData> listAd = new List<AwardData>();
        if (count > 0 && point.lv >= count)
        {
            AwardData ad;
            // The exp config key is the role sid, layer, index and level joined as text, then
            // parsed to a number. For example, "101", 2, 3 and 5 give 101235; with count 2,
            // configs 101235 and 101234 are refunded.
            string x = tier.roleSid + point.layer + point.index + point.lv;
            int n = 0;
            int.TryParse(x, out n);
            // If the joined text does not parse as a positive int, TryParse leaves n at 0 and no
            // point refund is added.
            if (n > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    RoleTalentPointExpConfig cfg = GameConfig.get<RoleTalentPointExpConfig>(n.ToString());
                    for (int j = 0; j < cfg.exp.Length; j++)
                    {
                        ad = ItemUtils.Convert(cfg.exp[j]);
                        ad.MergeToList(ref listAd);
                    }
                    // Each step refunds the next lower level by decreasing the numeric key by one.
                    n--;
                }
            }
            // When the tier is maxed with its skill active, the skill's item costs are refunded
            // too, since removing a level takes the tier off max.
            if (tier.IsMax() && tier.isActivieSkill)
            {
                AwardData money = ItemUtils.Convert(tier.skillConfig.needCost);
                
                // A cost that converts to the role_money award type is left out of the refund;
                // every other type is merged in.
                if (!money.mAwardType.Equals(AwardType.role_money))
                    money.MergeToList(ref listAd);


                for (int i = 0; i < tier.skillConfig.needItems.Length; i++)
                {
                    ad = ItemUtils.Convert(tier.skillConfig.needItems[i]);
                    ad.MergeToList(ref listAd);
                }
            }
        }
        return listAd;
    }

    /// <summary>
    /// The rmb price of removing count levels, summed from the layer's list. Entry i is the price
    /// for level i + 1; for example, lv 5 and count 2 add list[4] and list[3]. A layer with no
    /// entry, or count 0, costs 0.
    /// </summary>
    public int GetDowngradeRmb(int count, TalentPointData point)
    {
        int addRmb = 0;
        string key = point.layer.ToString();
        if (count > 0 && mDowngradeRmbDic.ContainsKey(key))
        {
            List<int> list = mDowngradeRmbDic[key];
            // Walks down from the current level. The caller must keep count no larger than lv so
            // the index stays at 0 or above.
            for (int i = point.lv - 1; i >= point.lv - count; i--)
            {
                addRmb += list[i];
            }
        }
        return addRmb;
    }
    #endregion
}
