/*
 * Holds the client-side state for a ranked team battle mode: the player's current battle record,
 * the guard and battle line-ups, and the cost and team-size configuration. Each line-up is an
 * array of role-id lists with one list per team, indexed by Def.eChooseTeam. The Guard and Battle
 * sets live here, while the GuildFight set is handed to GuildFightModel; GetTeamByType and
 * GetTeamData choose among them. InitGuardTeam must run before InitBattleTeam and the guard
 * checks, InitChooseConditionConfig before the team-size methods, and SetGalaxyInfo before the
 * cost, cooldown and reward methods. Battle teams and fixed guard heroes are kept in PlayerPrefs
 * under keys that begin with the user id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GalaxyBattleModel : BaseModel,IIconTips
{
    /// <summary>
    /// Looks the model up through Facade on every access rather than caching it.
    /// </summary>
    public static GalaxyBattleModel inst { get { return Facade.getModuleModel<GalaxyBattleController, GalaxyBattleModel>(); } }

    #region 二维军演
    public const int MAX_CHOOSE_ROLE = 5;
    public const string BATTLE_SCENE_ID = "36100";
    public const byte REFRESH_TIME = 10;

    /// <summary>
    /// [0]==冲锋
    /// [1]==辅助
    /// [2]==防卫
    /// </summary>
    public string[] GuardHeros = new string[3];
    /// <summary>
    /// 自动防守时固定主角
    /// </summary>
    private string[] _GuardHerosFight;
    /// <summary>
    /// Loaded lazily from PlayerPrefs on first read and written back on every assignment, so the
    /// slots survive restarts per user id.
    /// </summary>
    public string[] GuardHerosFight
    {
        get
        {
            if (_GuardHerosFight == null)
            {
                _GuardHerosFight = new string[3];
                // An empty or missing pref leaves all three slots null.
                string _sidStr = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "GalaxyBattleGuard");
                if (!string.IsNullOrEmpty(_sidStr))
                {
                    string[] _sids = _sidStr.Split(',');
                    if (_sids != null)
                    {
                        for (int i = 0; i < _sids.Length; i++)
                            _GuardHerosFight[i] = _sids[i];
                    }
                }
            }
            return _GuardHerosFight;
        }
        set
        {
            _GuardHerosFight = value;
            // Builds a comma list with "0" for empty slots, e.g. ["a", null, "c"] becomes "a,0,c";
            // reading it back yields "0" strings, not nulls, for those slots.
            string _sidStr = "";
            for (int i = 0; i < _GuardHerosFight.Length; i++)
            {
                string _sid;
                if (!string.IsNullOrEmpty(_GuardHerosFight[i])&&!_GuardHerosFight[i].Equals("0"))
                    _sid = _GuardHerosFight[i];
                else
                    _sid = "0";
                if (i == _GuardHerosFight.Length - 1)
                    _sidStr += _sid;
                else
                    _sidStr += _sid + ",";
            }
            PlayerPrefs.SetString(UserInfoModel.inst.Uid + "GalaxyBattleGuard", _sidStr);
        }
    }

    /// <summary>
    /// 从选敌界面跳转到选将界面时 是否默认打开编队
    /// </summary>
    public bool ChooseRoleBackOpenChooseFun = true;

    /// <summary>
    /// 梦幻军演开放时间
    /// </summary>
    public bool GalaxyBattleOpen = false;

    public List<GalaxyRealRankData> GalaxyRealRankList = new List<GalaxyRealRankData>();
    public List<GalaxyWeekRankData> GalaxyWeekRankList = new List<GalaxyWeekRankData>();

    public TeamFightUser CurrentOpponentRole;

    public TeamFightData GetGalaxyInfo()
    {
        return _teamFightData;
    }

    /// <summary>
    /// Must be called before _teamFightData.RankNum is updated, since the old rank is read from it.
    /// </summary>
    public void SetOldRank(int newRank)
    {
        TeamFightLoadingModel.inst.OldRank = Utils.StrToInt(_teamFightData.RankNum);
        TeamFightLoadingModel.inst.NowRank = newRank;
    }

    #region 挑战时编队
    private List<string>[] _GuardTeam;
    /// <summary>
    /// Stores the given array itself; later saves and clears modify it in place.
    /// </summary>
    public void InitGuardTeam(List<string>[] datas)
    {
        _GuardTeam = datas;
    }

    /// <summary>
    /// True when at least one guard team holds a role; all teams empty or null gives false.
    /// </summary>
    public bool CheckSaveGuardTeam()
    {
        bool isSaveFinish = false;
        for (int i = 0; i < _GuardTeam.Length; i++)
        {
            if (_GuardTeam[i] != null && _GuardTeam[i].Count > 0)
            {
                isSaveFinish = true;
            }
        }
        if (!isSaveFinish)
        {
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Returns the stored list itself, so callers that modify it change the guard team directly.
    /// </summary>
    public List<string> GetGuardTeam(Def.eChooseTeam team)
    {
        if (team == Def.eChooseTeam.Null)
            return new List<string>();
        else
            return _GuardTeam[(int)team];
    }

    /// <summary>
    /// The Null team is ignored and the array is returned unchanged.
    /// </summary>
    public List<string>[] SaveGuardTeam(Def.eChooseTeam team, List<string> roles)
    {
        if (team != Def.eChooseTeam.Null)
            _GuardTeam[(int)team] = roles;
        return _GuardTeam;
    }

    /// <summary>
    /// Returns the index of the first team in the chosen set that contains the sid, or Null when no
    /// team holds it.
    /// </summary>
    public Def.eChooseTeam GetRoleTeam(string sid, Def.eChooseType type)
    {
        List<string>[] teams = GetTeamByType(type);
        for (int i = 0; i < teams.Length; i++)
        {
            if (teams[i].Contains(sid))
            {
                return (Def.eChooseTeam)i;
            }
        }
        return Def.eChooseTeam.Null;
    }

    /// <summary>
    /// Searches only the guard teams; an unassigned sid gives an empty string.
    /// </summary>
    public string GetRoleTeamChinese(string sid)
    {
        for (int i = 0; i < _GuardTeam.Length; i++)
        {
            for (int j = 0; j < _GuardTeam[i].Count; j++)
            {
                if (_GuardTeam[i][j].Equals(sid))
                {
                    return GetTeamChinese((Def.eChooseTeam)i);
                }
            }
        }
        return string.Empty;
    }
    #endregion

    #region 战斗保存编队
    private List<string>[] _BattleTeam;
    /// <summary>
    /// GuildFight lists come from GuildFightModel by team index rather than from this model.
    /// </summary>
    public List<string> GetTeamData(Def.eChooseType type, Def.eChooseTeam t)
    {
        switch (type)
        {
            case Def.eChooseType.Guard:
                return GetGuardTeam(t);
            case Def.eChooseType.Battle:
                return GetBattleTeam(t);
            case Def.eChooseType.GuildFight:
                return GuildFightModel.inst.GetTeamDataWithIndex((int)t);
            default:
                return new List<string>();
        }
    }

    /// <summary>
    /// The default branch returns three fresh empty lists, so callers can still index teams 0 to 2.
    /// </summary>
    public List<string>[] GetTeamByType(Def.eChooseType type)
    {
        switch (type)
        {
            case Def.eChooseType.Guard:
                return _GuardTeam;
            case Def.eChooseType.Battle:
                return _BattleTeam;
            case Def.eChooseType.GuildFight:
                return GuildFightModel.inst.BattleRoles;
            default:
                return new List<string>[] { new List<string>(), new List<string>(), new List<string>() };
        }
    }

    /// <summary>
    /// Lists are cleared in place, so every holder of a list obtained from GetGuardTeam or
    /// GetBattleTeam sees it empty.
    /// </summary>
    public void ClearTeam(Def.eChooseType type)
    {
        if (type == Def.eChooseType.Guard)
        {
            for (int i = 0; i < _GuardTeam.Length; i++)
            {
                _GuardTeam[i].Clear();
            }
        }
        else if (type == Def.eChooseType.Battle)
        {
            for (int i = 0; i < _BattleTeam.Length; i++)
            {
                _BattleTeam[i].Clear();
            }
        }
        else if (type == Def.eChooseType.GuildFight)
        {
            GuildFightModel.inst.ClearBattleRoles();
        }
    }

    /// <summary>
    /// Guard and Battle swap the two team lists; the return value is the list that was at target
    /// before the call.
    /// </summary>
    public List<string> ExChangeTeam(Def.eChooseType type, Def.eChooseTeam t, Def.eChooseTeam target)
    {
        List<string> changeGroup = null;
        if (type == Def.eChooseType.Guard)
        {
            changeGroup = GetGuardTeam(target);
            SaveGuardTeam(target, GetGuardTeam(t));
            SaveGuardTeam(t, changeGroup);
        }
        else if (Def.eChooseType.Battle == type)
        {
            changeGroup = GetBattleTeam(target);
            SaveBattleTeam(target, GetBattleTeam(t));
            SaveBattleTeam(t, changeGroup);
        }
        else if (Def.eChooseType.GuildFight == type)
        {
            changeGroup = GuildFightModel.inst.GetTeamDataWithIndex((int)target);
            // The GuildFight branch copies target's guard hero into t and stores target's roles at
            // t through GuildFightModel.
            GuildFightModel.inst.GuardHeros[(int)t] = GuildFightModel.inst.GuardHeros[(int)target];
            GuildFightModel.inst.SaveToBattleList((int)t, changeGroup);
        }
        return changeGroup;
    }
    /// <summary>
    /// True when every team in the set has at least one role; excludeTeam, when given, may stay
    /// empty.
    /// </summary>
    public bool CheckAllTeamChoose(Def.eChooseType type,Def.eChooseTeam excludeTeam= Def.eChooseTeam.Null)
    {
        bool isFinish = true;
        if (type == Def.eChooseType.Guard)
        {
            for (int i = 0; i < _GuardTeam.Length; i++)
            {
                if (excludeTeam != Def.eChooseTeam.Null)
                {
                    if (_GuardTeam[i].Count <= 0 && i != (int)excludeTeam)
                    {
                        isFinish = false;
                        break;
                    }
                }
                else
                {
                    if (_GuardTeam[i].Count <= 0)
                    {
                        isFinish = false;
                        break;
                    }
                }
            }
        }
        else if (type == Def.eChooseType.Battle)
        {
            for (int i = 0; i < _BattleTeam.Length; i++)
            {
                if (excludeTeam != Def.eChooseTeam.Null)
                {
                    if (_BattleTeam[i].Count <= 0 && i != (int)excludeTeam)
                    {
                        isFinish = false;
                        break;
                    }
                }
                else
                {
                    if (_BattleTeam[i].Count <= 0)
                    {
                        isFinish = false;
                        break;
                    }
                }
            }
        }
        else if (type == Def.eChooseType.GuildFight)
        {
            // GuildFight hands over the check with excludeTeam as an index, which is the Null
            // value's int when none is given.
            isFinish=GuildFightModel.inst.CheckTeamHaveRole((int)excludeTeam);
        }
        return isFinish;
    }
    /// <summary>
    /// 获取剩余角色
    /// </summary>
    /// <returns></returns>
    public List<RoleData> GetBagResidueRoles(Def.eChooseType type)
    {
        List<RoleData> residueRoleDatas = new List<RoleData>();
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            string _sid = BagModel.inst.RoleDataList[i].Sid;
            // A role counts as left over when GetRoleTeam finds it in no team of this type.
            if (GetRoleTeam(_sid,type) == Def.eChooseTeam.Null)
            {
                residueRoleDatas.Add(BagModel.inst.RoleDataList[i]);
            }
        }
        return residueRoleDatas;
    }
    /// <summary>
    /// 检测编队界面能否操作
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CheckAllTeamChooseComplete(Def.eChooseType type)
    {
        // Needs ChooseConditionCfg, so InitChooseConditionConfig must have run.
        int teamAbleNum = GetTeamCanBattleNum();
        List<RoleData> residueRoleDatas = GetBagResidueRoles(type);
        if (residueRoleDatas.Count > 0)
        {
            List<string>[] teams = GetTeamByType(type);
            for (int i = 0; i < teams.Length; i++)
            {
                if (teams[i].Count < teamAbleNum)
                {
                    for (int j = 0; j < residueRoleDatas.Count; j++)
                    {
                        if (CheckRoleOnTeamBattle(residueRoleDatas[j], teams[i]))
                            return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Each position type (Near, Middle, Far) allows three roles per team; e.g. a team already
    /// holding three Near roles rejects another Near role but still accepts a Far one.
    /// </summary>
    public bool CheckRoleOnTeamBattle(RoleData curRole, List<string> team)
    {
        int nearNum = 0;
        int middleNum = 0;
        int farNum = 0;
        for (int i = 0; i < team.Count; i++)
        {
            RoleData role = BagModel.inst.GetRoleDataBySid(team[i]);
            if (role.baseData.RolePosType == DefRole.eRolePosType.Near)
            {
                nearNum++;
            }
            else if (role.baseData.RolePosType == DefRole.eRolePosType.Middle)
            {
                middleNum++;
            }
            else if (role.baseData.RolePosType == DefRole.eRolePosType.Far)
            {
                farNum++;
            }
        }
        int nearTotal = 3;
        int middleTotal = 3;
        int farTotal = 3;
        bool isCan = true;
        if (nearNum == nearTotal && curRole.baseData.RolePosType == DefRole.eRolePosType.Near)
        {
            isCan = false;
        }
        else if (middleNum == middleTotal && curRole.baseData.RolePosType == DefRole.eRolePosType.Middle)
        {
            isCan = false;
        }
        else if (farNum == farTotal && curRole.baseData.RolePosType == DefRole.eRolePosType.Far)
        {
            isCan = false;
        }
        return isCan;
    }

    /// <summary>
    /// Compares the given heroes with GuardHeros slot by slot; slots past the end of heros count as
    /// changed only if they hold a non-empty id other than "0".
    /// </summary>
    public bool CheckGuardHeroIsChange(List<string> heros)
    {
        for (int i = 0; i < GuardHeros.Length; i++)
        {
            if (i >= heros.Count)
            {
                if (!string.IsNullOrEmpty(GuardHeros[i])&&!GuardHeros[i].Equals("0"))
                    return true;
            }
            else
            {
                if (heros[i] != GuardHeros[i])
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks teams 0, 1 and 2 in turn; a team counts as changed when its size differs or a current
    /// id is missing from the earlier list, so order alone does not count.
    /// </summary>
    public bool CheckTeamIsExchange(List<string>[] gChangeBeforeTeam, List<string>[] currentTeam)
    {
        bool isExchange = false;
        if (gChangeBeforeTeam != null && currentTeam != null)
        {
            List<string> beferTeam = gChangeBeforeTeam[0];
            List<string> curTeam = currentTeam[0];
            if (curTeam.Count != beferTeam.Count)
            {
                isExchange = true;
            }
            else
            {
                for (int i = 0; i < curTeam.Count; i++)
                {
                    if (!beferTeam.Contains(curTeam[i]))
                    {
                        isExchange = true;
                        break;
                    }
                }
            }
            beferTeam = gChangeBeforeTeam[1];
            curTeam = currentTeam[1];
            if (curTeam.Count != beferTeam.Count)
            {
                isExchange = true;
            }
            else
            {
                for (int i = 0; i < curTeam.Count; i++)
                {
                    if (!beferTeam.Contains(curTeam[i]))
                    {
                        isExchange = true;
                        break;
                    }
                }
            }
            beferTeam = gChangeBeforeTeam[2];
            curTeam = currentTeam[2];
            if (curTeam.Count != beferTeam.Count)
            {
                isExchange = true;
            }
            else
            {
                for (int i = 0; i < curTeam.Count; i++)
                {
                    if (!beferTeam.Contains(curTeam[i]))
                    {
                        isExchange = true;
                        break;
                    }
                }
            }
        }
        return isExchange;
    }
    /// <summary>
    /// Same test as CheckTeamIsExchange for a single list; a null argument gives false.
    /// </summary>
    public bool CheckOneTeamIsExchange(List<string> gChangeBeforeTeam, List<string> currentTeam)
    {
        bool isExchange = false;
        if (gChangeBeforeTeam != null && currentTeam != null)
        {
            if (gChangeBeforeTeam.Count != currentTeam.Count)
            {
                isExchange = true;
            }
            else
            {
                for (int i = 0; i < currentTeam.Count; i++)
                {
                    if (!gChangeBeforeTeam.Contains(currentTeam[i]))
                    {
                        isExchange = true;
                        break;
                    }
                }
            }
        }
        return isExchange;
    }
    #endregion

    /// <summary>
    /// Picks the first band, in the config's value order, whose min to max range includes rank, and
    /// maps each award's goods type (entry 0) to its count (entry 2).
    /// </summary>
    public Dictionary<Def.GoodsResType, int> GetRankAwardBy(int rank)
    {
        Dictionary<Def.GoodsResType, int> awards = new Dictionary<Def.GoodsResType, int>();
        var  rankDatas = Config.getConfig<GalaxyRankConfig>();
        GalaxyRankConfig[] datas = new GalaxyRankConfig[rankDatas.Values.Count];
        rankDatas.Values.CopyTo(datas, 0);
        for (int i = 0; i < datas.Length; i++)
        {
            // The two tests together mean min <= rank <= max; e.g. a band of 1 to 10 matches ranks
            // 1 and 10.
            if ((rank > datas[i].min && rank <= datas[i].max) || (rank == datas[i].min && rank <= datas[i].max))
            {
                for (int j = 0; j < datas[i].awards.Length; j++)
                {
                    Def.GoodsResType goodsType = (Def.GoodsResType)datas[i].awards[j][0];
                    int count= datas[i].awards[j][2];
                    // Dictionary.Add throws if one band lists the same goods type twice.
                    awards.Add(goodsType,count);
                }
                break;
            }
        }
        return awards;
    }

    public string GetTeamChinese(Def.eChooseTeam team)
    {
        // The team's enum index forms the Lang key, e.g. "galaxyTeam_0" for the first team.
        return Lang.get("galaxyTeam_" + (int)team);
    }

    #region Model
    //可移动的角色数数
    public int GetTeamCanBattleNum()
    {
        // Starts from initNum and raises it to the largest size of any tier whose level
        // requirement the player meets; e.g. initNum 2, tiers {10,3} and {20,4}, level 15 gives 3.
        int canBattleNum = ChooseConditionCfg.initNum;
        for (int i = 0; i < ChooseConditionCfg.teamCon.Length; i++)
        {
            int[] teamData = ChooseConditionCfg.teamCon[i];
            if (UserInfoModel.inst.Lv >= teamData[0])
            {
                if (teamData[1] > canBattleNum)
                {
                    canBattleNum = teamData[1];
                }
            }
        }
        // A result of zero or less is raised to 1, so at least one role can always be placed.
        if (canBattleNum <= 0)
            canBattleNum = 1;
        return canBattleNum;
    }

    public GalaxyBattleChooseConditionConfig ChooseConditionCfg;
    /// <summary>
    /// GuildFight uses config "2" and every other type uses "1"; this must run before the team-size
    /// methods read ChooseConditionCfg.
    /// </summary>
    public void InitChooseConditionConfig(Def.eChooseType type)
    {
        if (type == Def.eChooseType.GuildFight)
            ChooseConditionCfg = GameConfig.get<GalaxyBattleChooseConditionConfig>("2");
        else
            ChooseConditionCfg = GameConfig.get<GalaxyBattleChooseConditionConfig>("1");
    }

    /// <summary>
    /// Same calculation as GetTeamCanBattleNum, but for a given level instead of the player's own.
    /// </summary>
    public int GetTeamCanBattleNumByUserLv(int userLv)
    {
        int canBattleNum = ChooseConditionCfg.initNum;
        for (int i = 0; i < ChooseConditionCfg.teamCon.Length; i++)
        {
            int[] teamData = ChooseConditionCfg.teamCon[i];
            if (userLv >= teamData[0])
            {
                if (teamData[1] > canBattleNum)
                {
                    canBattleNum = teamData[1];
                }
            }
        }
        if (canBattleNum <= 0)
            canBattleNum = 1;
        return canBattleNum;
    }

    /// <summary>
    /// 返回未开启阶段的条件list
    /// </summary>
    public List<int[]> GetTeanCanBattleCons()
    {
        // Keeps the tiers whose level requirement is still above the player's level, in config
        // order.
        List<int[]> temp = new List<int[]>();
        for (int i = 0; i < ChooseConditionCfg.teamCon.Length; i++)
        {
            int[] teamData = ChooseConditionCfg.teamCon[i];
            if (UserInfoModel.inst.Lv < teamData[0])
            {
                temp.Add(teamData);
            }
        }
        return temp;
    }

    public Dictionary<string, ConfigData> NpcRankConfig;
    /// <summary>
    /// 刷新对手花费配置
    /// </summary>
    public GalaxyCostConfig RefreshEnemyCfg;
    /// <summary>
    /// 刷新挑战次数花费配置
    /// </summary>
    public GalaxyCostConfig RefreshChallengeCfg;
    /// <summary>
    /// 免费刷新次数
    /// </summary>
    public int MaxFreeRefreshTimes;
    /// <summary>
    /// 免费每日可挑战次数
    /// </summary>
    public int MaxChallengeTimes;
    /// <summary>
    /// 重置冷却时间花费点券数
    /// </summary>
    public int ResetWaitTimeCost;

    /// <summary>
    /// Reads cost configs "1", "2" and "3" when the model is built, so those entries must exist.
    /// </summary>
    public GalaxyBattleModel()
    {
        NpcRankConfig = Config.getConfig<GalaxyNpcRankConfig>();
        RefreshEnemyCfg = GameConfig.get<GalaxyCostConfig>("1");
        RefreshChallengeCfg = GameConfig.get<GalaxyCostConfig>("2");
        MaxFreeRefreshTimes = RefreshEnemyCfg.freeTimes;
        MaxChallengeTimes = RefreshChallengeCfg.freeTimes;
        // Only the first cost of config "3" is used.
        ResetWaitTimeCost = GameConfig.get<GalaxyCostConfig>("3").costs[0];
        BattleLogList = new List<TeamFightLogData>();
    }
    #endregion

    public string GetNowRank()
    {
        return _teamFightData.RankNum;
    }
    TeamFightData _teamFightData;
    public void SetGalaxyInfo(TeamFightData data) { _teamFightData = data; }


    /// <summary>
    /// 刷新对手花费
    /// </summary>
    /// <returns></returns>
    public int GetRefreshEnemyCost()
    {
        // Buys left are the VIP limit minus buys already made; the price is looked up by the
        // number already bought, and -1 means none remain.
        int times = RefreshEnemyCfg.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - _teamFightData.BuyRefreshNum;
        int costNum = -1;
        if (times > 0)
            costNum = RefreshEnemyCfg.GetCostByBuyTimes(_teamFightData.BuyRefreshNum);
        return costNum;
    }

    public int GetRefreshEnemyCanBuyTimes()
    {
        return RefreshEnemyCfg.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - _teamFightData.BuyRefreshNum;
    }

    /// <summary>
    /// 刷新挑战次数花费
    /// </summary>
    /// <returns></returns>
    public int GetRefreshChallengeCost()
    {
        // Same rule as the enemy refresh cost, applied to bought challenge counts.
        int times = RefreshChallengeCfg.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - _teamFightData.BuyBattleNum;
        int costNum = -1;
        if (times > 0)
            costNum = RefreshChallengeCfg.GetCostByBuyTimes(_teamFightData.BuyBattleNum);
        return costNum;
    }
    public int GetRefreshChallengeCanBuyTimes()
    {
        return RefreshChallengeCfg.GetMaxBuyTimesByVipLevel(UserInfoModel.inst.vip) - _teamFightData.BuyBattleNum;
    }

    /// <summary>
    /// 冷却时间
    /// </summary>
    /// <returns></returns>
    public long GetCdTime()
    {
        // Seconds until the next fight; zero or less means the cooldown is over.
        return _teamFightData.NextPkTime - STime.getNowUnixTime();
    }

    /// <summary>
    /// 冷却时间格式换
    /// </summary>
    /// <param name="nextTime">秒</param>
    /// <returns></returns>
    public string GetWaitTime(float nextTime)
    {
        // Zero or less gives null rather than a string.
        if (nextTime <= 0) return null;
        // Splits whole seconds into minutes and seconds, e.g. 125 gives "02:05" and 700 gives
        // "11:40"; minutes are not capped at 59.
        int sec = (int)nextTime % 60;
        int min = (int)nextTime / 60;
        string strTime = null;
        if (min < 10)
        {
            strTime += "0" + min + ":";
        }
        else
        {
            strTime += min + ":";
        }
        strTime += string.Format("{0:D2}", sec);

        return strTime;
    }

    /// <summary>
    /// 清除冷却时间
    /// </summary>
    /// <returns></returns>
    public TeamFightData ClearCd()
    {
        // Setting the next fight time to now makes GetCdTime return zero or less.
        _teamFightData.NextPkTime = STime.getNowUnixTime();
        return _teamFightData;
    }

    public TeamFightData UseBattleNum()
    {
        _teamFightData.UseBattleNum();
        return _teamFightData;
    }

    public TeamFightData AddBattleNum()
    {
        _teamFightData.AddBattleNum();
        return _teamFightData;
    }

    #region 本地存储&读取保存的战斗队伍信息
    /// <summary>
    /// Writes under the key Uid + "GalaxyBattle", which ReadLocalBattleTeam reads back.
    /// </summary>
    public void CacheLocalBattleTeam(List<string>[] teams)
    {
        string teamStr = GetTeamArrayStr(teams);
        PlayerPrefs.DeleteKey(UserInfoModel.inst.Uid + "GalaxyBattle");
        PlayerPrefs.SetString(UserInfoModel.inst.Uid + "GalaxyBattle", teamStr);
    }
    /// <summary>
    /// Falls back to a copy of the guard teams. Each team list is copied, so the battle teams do
    /// not share lists with the guard teams.
    /// </summary>
    public void InitBattleTeam()
    {
        // Saved teams win; with none saved, InitGuardTeam must already have run, since the
        // fallback copies _GuardTeam.
        List<string>[] data = ReadLocalBattleTeam();
        if (data != null)
            _BattleTeam = data;
        else
            _BattleTeam = Array.ConvertAll(_GuardTeam, t => t == null ? null : new List<string>(t));
    }
    /// <summary>
    /// True when at least one battle team holds a role.
    /// </summary>
    public bool CheckSaveBattleTeam()
    {
        bool isSaveFinish = false;
        for (int i = 0; i < _BattleTeam.Length; i++)
        {
            if (_BattleTeam[i] != null && _BattleTeam[i].Count>0)
            {
                isSaveFinish = true;
            }
        }
        if (!isSaveFinish)
        {
            return false;
        }
        else
            return true;
    }
    /// <summary>
    /// Returns the stored list itself, as GetGuardTeam does for the guard set.
    /// </summary>
    public List<string> GetBattleTeam(Def.eChooseTeam team)
    {
        if (team == Def.eChooseTeam.Null)
            return new List<string>();
        else
            return _BattleTeam[(int)team];
    }
    public List<string>[] SaveBattleTeam(Def.eChooseTeam team, List<string> roles)
    {
        if (team != Def.eChooseTeam.Null)
            _BattleTeam[(int)team] = roles;
        return _BattleTeam;
    }
    /// <summary>
    /// Reverses GetTeamArrayStr: ";" separates teams and "," separates roles, e.g. "a,b;c;" gives
    /// [a,b], [c] and an empty third team.
    /// </summary>
    public List<string>[] ReadLocalBattleTeam()
    {
        string teamStr = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "GalaxyBattle");
        if (string.IsNullOrEmpty(teamStr))
        {
            return null;
        }
        else
        {
            List<string>[] teams = { new List<string>(), new List<string>(), new List<string>() };
            string[] teamIdsArray = teamStr.Split(';');
            for (int i = 0; i < teamIdsArray.Length; i++)
            {
                // RemoveEmptyEntries turns an empty team segment into an empty list rather than a
                // list holding "".
                string[] roles = teamIdsArray[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < roles.Length; j++)
                {
                    teams[i].Add(roles[j]);
                }
            }
            return teams;
        }
    }
    /// <summary>
    /// 把队伍转换成字符串
    /// </summary>
    /// <param name="teams"></param>
    /// <returns></returns>
    private string GetTeamArrayStr(List<string>[] teams)
    {
        // Writes no trailing separators, e.g. teams [a,b], [c], [] become "a,b;c;".
        string teamStr = string.Empty;
        for (int i = 0; i < teams.Length; i++)
        {
            for (int j = 0; j < teams[i].Count; j++)
            {
                teamStr += teams[i][j];
                if (j != teams[i].Count - 1)
                {
                    teamStr += ",";
                }
            }
            if (i != teams.Length - 1)
            {
                teamStr += ";";
            }
        }
        return teamStr;
    }
    #endregion

    #region 战斗流程方法
    /// <summary>
    /// 通过队伍数据解析出需要的显示数据
    /// </summary>
    /// <returns></returns>
    public List<TeamFightRole>[] ExchangeTeamRole()
    {
        RoleSkinModel skinModel = RoleSkinModel.inst;
        // Always reads the Battle set, whichever type the caller is editing.
        List<string>[] teams = inst.GetTeamByType(Def.eChooseType.Battle);
        List<TeamFightRole>[] teamRoleList = new List<TeamFightRole>[teams.Length];
        for (int i = 0; i < teams.Length; i++)
        {
            teamRoleList[i] = new List<TeamFightRole>();
            for (int j = 0; j < teams[i].Count; j++)
            {
                string roleInfo = teams[i][j];
                var role = BagModel.inst.GetRoleDataBySid(roleInfo);
                TeamFightRole teamRole = new TeamFightRole();
                // Skin data is filled into teamRole by ref first, then icon, level, stage and star
                // are set from the bag role.
                skinModel.DataAnalysisBy(skinModel.GetMySkinByRoleSid(roleInfo), ref teamRole);
                teamRole.icon = role.baseData.icon;
                teamRole.level = role.Lv.ToString();
                teamRole.stage = role.Stage;
                teamRole.star = role.Star;
                teamRoleList[i].Add(teamRole);
            }
        }
        return teamRoleList;
    }
    public List<TeamFightLogData> BattleLogList { get; set; }


    /// <summary>
    /// 计算每十分钟增加的奖励
    /// 如果前端当前时间与上次差的时间小于10分钟就没有加成
    /// </summary>
    public void CalculateTotalAward()
    {
        // Pays the current rank's band reward once for each whole 10-minute period since the last
        // award, up to the reward end time.
        int nowRank = ClassStaticEx.ToInt(_teamFightData.RankNum);
        if (nowRank <= 0 && nowRank > 10000)
            return;
        if (_teamFightData.NextAwardDateTime >= _teamFightData.EndTotalAwardDateTime)
            return;

        // last is the start of the period ending at NextAwardDateTime.
        DateTime last = _teamFightData.NextAwardDateTime.AddMinutes(-10);
        if (last >= _teamFightData.EndTotalAwardDateTime)
            return;
        DateTime now = STime.getNowDateTime(0);
        // E.g. last 12:00, next 12:10, end 12:30 and now 12:35 give 35 minutes, so count 3, which
        // left caps at 2; next then moves to 12:30.
        int minute = (int)(now-last).TotalMinutes;
        int count = minute / 10;
        // The count stops at the reward end time: award times from EndTotalAwardDateTime on are
        // not paid, as the check above does for a single step.
        int left = (int)Math.Ceiling((_teamFightData.EndTotalAwardDateTime - _teamFightData.NextAwardDateTime).TotalMinutes / 10);
        if (count > left)
            count = left;
        if (count <= 0)
            return;
        // Advancing NextAwardDateTime first means the same periods are not counted again on a
        // later call.
        _teamFightData.NextAwardDateTime = _teamFightData.NextAwardDateTime.AddMinutes(10*count);
        List<AwardData> currawards = _teamFightData.TotalAwards;
        bool isnewGoodsType;       
        // The band reward for the current rank is added to the running total once for each
        // whole period counted.
        Dictionary<Def.GoodsResType,int> awards = GetRankAwardBy(nowRank);
        foreach (var item in awards)
        {
            isnewGoodsType = true;
            for (int j = 0; j < currawards.Count; j++)
            {
                // Goods types already in the total are added to; new ones are appended as fresh
                // AwardData.
                if (currawards[j].mGoodsType == item.Key)
                {
                    isnewGoodsType = false;
                    currawards[j].mCount += item.Value * count;
                    break;
                }
            }
            if (isnewGoodsType)
                currawards.Add(new AwardData(item.Key,item.Value * count));
        }
    }

    /// <summary>
    /// True once the award time has reached the reward end time, the same cases that make
    /// CalculateTotalAward stop before counting.
    /// </summary>
    public bool IsMaxTotalTime()
    {
        int nowRank = ClassStaticEx.ToInt(_teamFightData.RankNum);
         
        if (nowRank <= 0 && nowRank > 10000)
            return false;
        if (_teamFightData.NextAwardDateTime >= _teamFightData.EndTotalAwardDateTime)
            return true;
        DateTime last = _teamFightData.NextAwardDateTime.AddMinutes(-10);
        if (last >= _teamFightData.EndTotalAwardDateTime)
            return true;
        return false;
    }

    /// <summary>
    /// 排名变化时GlobalEvent.dispatch(eEventName.GalaxyRankChange)
    /// </summary>
    /// <param name="list"></param>
    /// <param name="rank"></param>
    /// <param name="time"></param>
    /// <param name="endTotal"></param>
    public void RankChangeSaveAward(List<AwardData> list,int rank,DateTime time,DateTime endTotal)
    {          
        // Ignored unless GalaxyBattleView is open.
        if (BaseView.getView<GalaxyBattleView>())
        {
            // The rank-change tip shows only when the rank text actually differs; the award fields
            // are replaced either way.
            if (!_teamFightData.RankNum.Equals(rank.ToString()))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxy_RankChange"));
            }
            _teamFightData.RankNum = rank.ToString();
            _teamFightData.TotalAwards = list;
            _teamFightData.NextAwardDateTime = time;
            _teamFightData.EndTotalAwardDateTime = endTotal;
             GlobalEvent.dispatch(eEventName.GalaxyRankChange);
        }
    }

    /// <summary>
    /// 1 when battle data is present, battles remain and the cooldown is over; 0 otherwise.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        int num = 0;
        if (_teamFightData != null && _teamFightData.SurplusBattleNum > 0 && GetCdTime() <= 0)
        {
            num = 1;
        }
        return num;
    }

    public bool IsVisible()
    {
        return true;
    }
    #endregion
    #endregion




}
