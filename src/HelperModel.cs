/*
 * Keeps a map of hint entries, at most one per HelperType, whose entry count is the number
 * returned for the icon's red-dot badge. CheckAllVisible runs a fixed sequence of per-feature
 * checks; each check adds or replaces its entry when its condition holds and removes it when it
 * does not. When isMainShowRed is true the sweep stops as soon as the map holds any entry, so
 * later checks are not refreshed. Hero-based checks read mMainFightHeros and mAllFightHeros as
 * they stood after the last ResetMainFightRoles call. Each entry copies its texts from the
 * HelperConfig keyed by the numeric type, and carries an event name and arguments for jumping to
 * the matching screen.
 */
using System.Linq;
using System.Collections.Generic;

public class HelperModel : BaseModel, IIconTips
{
    //监控项
    private Dictionary<HelperType, HelperInfo> HelperList = new Dictionary<HelperType, HelperInfo>();
    /// <summary>
    /// Set to true by every AddHelper call, including one that only replaces an entry of the same
    /// type. Checks that return early because the same role or task is already recorded leave it
    /// untouched.
    /// </summary>
    public bool CkeckNewHelper = false;
    public HelperType mStoleType;
    public string mStolePieceId = "";
    public bool IsFromBattle = false;
    /// <summary>
    /// Filled by ResetMainFightRoles and sorted by Fighting, highest first. Most hero checks, and
    /// the ClothModel and HeroRoleModel queries whose out index points into it, read this list.
    /// </summary>
    public List<RoleData> mMainFightHeros = new List<RoleData>();
    /// <summary>
    /// The whole bag roster sorted by Fighting, highest first. It is set as a side effect of
    /// GetMainFightRoles and read by FeelStrenthHelper and UpgradeStarHelper.
    /// </summary>
    public List<RoleData> mAllFightHeros = new List<RoleData>();

    /// <summary>
    /// Resolved through Facade.getModuleModel on every access; nothing is cached in this class.
    /// </summary>
    public static HelperModel inst
    {
        get
        {
            return Facade.getModuleModel<HelperController, HelperModel>();
        }
    }

    /// <summary>
    /// Returns the live dictionary itself, so any change a caller makes to it changes this model's
    /// hint state and badge count.
    /// </summary>
    public Dictionary<HelperType, HelperInfo> GetHelperList()
    {
        return HelperList;
    }

    /// <summary>
    /// Leaves exactly one entry for the type. The remove-then-add path has the same effect as
    /// assigning through the indexer.
    /// </summary>
    public void AddHelper(HelperType type, HelperInfo helper)
    {
        CkeckNewHelper = true;
        if (!HelperList.ContainsKey(type))
        {
            HelperList.Add(type, helper);
        }
        else
        {
            // The removal must come first because Dictionary.Add throws ArgumentException when the
            // key is already present.
            HelperList.Remove(type);
            HelperList.Add(type, helper);
        }
    }

    /// <summary>
    /// Does nothing when no entry of the type exists, and never changes CkeckNewHelper.
    /// </summary>
    public void RemoveHelper(HelperType type)
    {
        if (HelperList.ContainsKey(type))
        {
            HelperList.Remove(type);
        }
    }

    /// <summary>
    /// Ignores args and returns the number of distinct hint types present; for example, Lottery,
    /// BossFight and MazeTimes entries give 3.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        return HelperList.Count;
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// CheckAllVisible does not call this itself, so the hero lists it passes to checks are the
    /// ones built here on the last call.
    /// </summary>
    public void ResetMainFightRoles()
    {
        mMainFightHeros = GetMainFightRoles();
    }
    //获取主战英雄列表
    private List<RoleData> GetMainFightRoles()
    {
        // Builds the lineup in two stages. First, each sid in the comma-separated
        // LevelMainBattleRoles string is looked up in the bag, in listed order, and sids with no
        // matching role are skipped. Second, the bag's top five by Fighting are added unless
        // already present. Example: lineup "a,b" and a top five of a,c,d,e,f gives a,b,c,d,e,f,
        // which is then sorted by Fighting.
        string LevelMainBattleRoles = UserInfoModel.inst.LevelMainBattleRoles;

        List<RoleData> tempRoleDatas = new List<RoleData>();
        List<string> tempSids = new List<string>();

        if(!string.IsNullOrEmpty(LevelMainBattleRoles))
        {
            // Pieces are passed to the lookup exactly as split, without trimming. A sid that
            // appears twice in the string is added twice, because this first loop does not check
            // tempSids.
            string[] sids = LevelMainBattleRoles.Split(',');
            for (int i = 0; i < sids.Length; i++)
            {
                RoleData role = BagModel.inst.GetRoleDataBySid(sids[i]);
                if (role != null)
                {
                    tempRoleDatas.Add(role);
                    tempSids.Add(role.Sid);
                }
            }
        }

        // The full sorted roster is stored in mAllFightHeros here as well as being used below, so
        // calling this method refreshes both lists.
        var AllBattleRoles = BagModel.inst.RoleDataList.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        mAllFightHeros = AllBattleRoles;
        // The bound is min(Count, 5); for example, a bag of 3 roles visits indices 0 to 2, and an
        // empty bag adds nothing.
        for (int i = 0; i < (AllBattleRoles.Count >= 5 ? 5 : AllBattleRoles.Count); i++)
        {
            if(!tempSids.Contains(AllBattleRoles[i].Sid))
            {
                tempRoleDatas.Add(AllBattleRoles[i]);
            }
        }
        // The final order is by Fighting, highest first. LINQ's OrderByDescending is stable, so
        // roles with equal Fighting keep their insertion order. An empty result skips the sort.
        if (tempRoleDatas.Count != 0)
            tempRoleDatas = tempRoleDatas.OrderByDescending(o => o.Fighting).ToList<RoleData>();

        return tempRoleDatas;
    }

    /// <summary>
    /// The order of calls is the hint priority. With isMainShowRed false, every enabled check runs.
    /// With it true, the sweep returns after the first check that leaves the map non-empty, and
    /// this includes entries left over from earlier sweeps. For example, a stale BossFight entry
    /// stops the sweep right after LotteryHelper. The "&amp;" operator evaluates both bool
    /// operands, which gives the same result as "&amp;&amp;" here.
    /// </summary>
    public void CheckAllVisible(bool isMainShowRed)
    {
        LotteryHelper();
        if (HelperList.Count > 0 & isMainShowRed)
            return;

        TaskGrowHelper();
        if (HelperList.Count > 0 & isMainShowRed)
            return;

        // A check behind a FunOpenManager gate is skipped while its feature is closed, so an entry
        // already present for that type is neither refreshed nor removed.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.EveryDayTask))
        {
            DayTaskHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }

        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.StarAward))
        {
            ChaperBoxHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }

        // The hero checks that follow read the cached lineup lists rather than rebuilding them,
        // and they run in this order: level, equipment, skill, then advancement.
        HeroUpLvHelper(mMainFightHeros);
        if (HelperList.Count > 0 & isMainShowRed)
            return;
        EquipPropHelper(mMainFightHeros);
        if (HelperList.Count > 0 & isMainShowRed)
            return;
        HeroSkillUp();
        if (HelperList.Count > 0 & isMainShowRed)
            return;
        HeroAdvancedHelper();
        if (HelperList.Count > 0 & isMainShowRed)
            return;
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Sharasojyu))
        {
            SharasojyuHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            SharasojyuResouceIdleHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.GuardianAthena))
        {
            GuardAthenaHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Maze))
        {
            MazeTimesHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.BossChallenge))
        {
            BossFightHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        // This group is gated by comparing the player level with userLv from the FunOpenConfig
        // entry "24", not by FunOpenManager. FeelStrenthHelper receives the whole roster, while
        // the others receive only the lineup.
        if(UserInfoModel.inst.Lv >= GameConfig.get<FunOpenConfig>("24").userLv)
        {
            FeelBaofaHelper(mMainFightHeros);
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            MicrocosmIllumeHelper(mMainFightHeros);
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            FeelStrenthHelper(mAllFightHeros);
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            FeelActiveHelper(mMainFightHeros);
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        // The same kind of player-level gate, read from the FunOpenConfig entry "25", covers all
        // five cloth and stole checks below.
        if(UserInfoModel.inst.Lv >= GameConfig.get<FunOpenConfig>("25").userLv)
        {
            MakeStoleUnitHelper(mMainFightHeros);
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            StolePartsStrengthenHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            StolePartsAdvancedHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            CheckStoleStarUpHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
            CheckStolePartsStarUpHelper();
            if (HelperList.Count > 0 & isMainShowRed)
                return;
        }
        ClothTrilTimesHelper();
        if (HelperList.Count > 0 & isMainShowRed)
            return;
        // This is the last check in the sweep. It receives the whole roster, so a star-up hint can
        // point at a hero outside the lineup.
        UpgradeStarHelper(mAllFightHeros);
        if (HelperList.Count > 0 & isMainShowRed)
            return;
    }
    //获取每日任务提示
    private void DayTaskHelper()
    {
        // When daily tasks are not all done, the first unfinished task in the dictionary's
        // enumeration order is chosen. If every task in the dictionary reports done while
        // OnIsDailyTaskDone is still false, no task is chosen and any existing DayTask entry stays
        // as it was.
        if(TaskSystemModel.s_instance.OnIsDailyTaskDone())
        {
            RemoveHelper(HelperType.DayTask);
        }
        else
        {
            Dictionary<string, TaskSystemConfig> m_daytaskConfigDic = TaskSystemModel.s_instance.OnDailyOrAchievementDic(eTaskType.eDailyQuest);
            foreach(KeyValuePair<string, TaskSystemConfig> tempConfig in m_daytaskConfigDic)
            {
                if(!TaskSystemModel.s_instance.OnIsTaskDone(tempConfig.Value.ID))
                {
                    // roleId is empty, so only taskId is compared. If the stored entry already
                    // names this task, the method returns without rebuilding it or setting
                    // CkeckNewHelper.
                    if (CheckHelperHave(HelperType.DayTask, string.Empty, tempConfig.Value.ID))
                        return;

                    string key = ((int)HelperType.DayTask).ToString();
                    HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.DayTask);
                    helperInfo.taskId = tempConfig.Value.ID;
                    helperInfo.eEvent = eEventName.TaskSystemShow;
                    // TaskGrowHelper raises the same event with false as its argument, so this
                    // flag is the only thing that separates the two jumps.
                    helperInfo.args = new object[] { true };
                    AddHelper(HelperType.DayTask, helperInfo);
                    break;
                }
            }
        }
    }
    //获取英雄进阶红点提示,传进来的参数不需要再做排序
    private void HeroAdvancedHelper()
    {
        // index is an out value from HeroRoleModel that is used directly as a position in
        // mMainFightHeros. Unlike the per-role loops, this entry is rebuilt and CkeckNewHelper is
        // set on every sweep where the condition holds, even when the hero is the same one.
        int index = 0;
        if (HeroRoleModel.inst.CheckIsCanJinjie(mMainFightHeros, out index))
        {
            string key = ((int)HelperType.HeroAdvanced).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.HeroAdvanced);
            helperInfo.desc = string.Format(helperInfo.desc, mMainFightHeros[index].baseData.name);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            // The argument layout matches the other hero jumps: sid, true, a number, the hero's
            // index among called heroes, and the called-hero list. The number is 0 here and in the
            // level, equipment and star checks, 1 for skills, 2 for cloth and stole checks, and 3
            // for the Feel and microcosm checks.
            helperInfo.args = new object[] { mMainFightHeros[index].Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(mMainFightHeros[index].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
            AddHelper(HelperType.HeroAdvanced, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.HeroAdvanced);
        }
    }
    //英雄升星提示
    private void UpgradeStarHelper(List<RoleData> roles)
    {
        // A null or empty list returns before the final RemoveHelper, so an existing UpgradeStar
        // entry survives.
        if (roles == null || roles.Count <= 0)
            return;
        // Re-sorting gives a local copy, so the hint goes to the strongest qualifying hero without
        // reordering the caller's list.
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>(); 
        for (int i = 0; i < roles.Count; i++)
        {
            if (HeroRoleModel.inst.CheckIsCanUpStar(roles[i]))
            {
                // If the strongest qualifying role is already the recorded one, the method returns
                // and leaves that entry and CkeckNewHelper untouched. A different role replaces
                // it.
                if (CheckHelperHave(HelperType.UpgradeStar, roles[i].Sid))
                    return;
                string key = ((int)HelperType.UpgradeStar).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.UpgradeStar);
                helperInfo.roleId = roles[i].Sid;
                // The "$" placeholder is filled with the hero name, and String.Replace substitutes
                // every occurrence. Other checks use string.Format with {0} instead, so each
                // config text must use the placeholder style its check expects.
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name);
                } 
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.UpgradeStar, helperInfo);
                return;
            }
        }
        // This is reached only when no role qualifies, and then any earlier UpgradeStar entry is
        // removed.
        RemoveHelper(HelperType.UpgradeStar);
    }
    //圣衣碎片提示
    private void MakeStoleUnitHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // Follows the same pattern as UpgradeStarHelper: it sorts a copy, takes the first role
        // that can make up stole pieces, skips when that role is already recorded, and opens the
        // hero screen with 2 as the third argument.
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        for (int i = 0; i < roles.Count; i++)
        {
            if (ClothModel.Inst.CheckStolePiecesIsCanMakeUp(roles[i].Sid))
            {
                if (CheckHelperHave(HelperType.MakeStoleUnit, roles[i].Sid))
                    return;
                string key = ((int)HelperType.MakeStoleUnit).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.MakeStoleUnit);
                helperInfo.roleId = roles[i].Sid;
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name); 
                }
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.MakeStoleUnit, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.MakeStoleUnit);
    }
    //小宇宙爆发提示
    private void FeelBaofaHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // Follows the same pattern: the strongest role whose Feel can outburst wins, and the hero
        // screen opens with 3 as the third argument.
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        for (int i = 0; i < roles.Count; i++)
        {
            if (MicrocosmModel.inst.CheckFeelCanOutburst(roles[i].Sid))
            {
                if (CheckHelperHave(HelperType.FeelBaofa, roles[i].Sid))
                    return;
                string key = ((int)HelperType.FeelBaofa).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.FeelBaofa);
                helperInfo.roleId = roles[i].Sid;
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name); 
                }
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 3, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.FeelBaofa, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.FeelBaofa);
    }
    //小宇宙升华
    private void FeelStrenthHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // There is no re-sort here, so the order comes from mAllFightHeros, which
        // GetMainFightRoles already sorted by Fighting. The entry is stored under FeelQianghua,
        // and its text uses string.Format {0} for the hero name.
        for (int i = 0; i < roles.Count; i++)
        {
            if (MicrocosmModel.inst.CheckFeelCanEvo(roles[i].Sid))
            {
                if (CheckHelperHave(HelperType.FeelQianghua, roles[i].Sid))
                    return;
                string key = ((int)HelperType.FeelQianghua).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.FeelQianghua);
                helperInfo.roleId = roles[i].Sid;
                helperInfo.desc = string.Format(helperInfo.desc, roles[i].baseData.name);
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 3, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.FeelQianghua, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.FeelQianghua);
    }
    //小宇宙锻炼
    private void FeelActiveHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // There is no re-sort here either; the order comes from the caller's list, which for
        // CheckAllVisible is the already sorted lineup. The entry is stored under FeelUpStage.
        for (int i = 0; i < roles.Count; i++)
        {
            if (MicrocosmModel.inst.ChechFeelCanUpStage(roles[i].Sid))
            {
                if (CheckHelperHave(HelperType.FeelUpStage, roles[i].Sid))
                    return;
                string key = ((int)HelperType.FeelUpStage).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.FeelUpStage);
                helperInfo.roleId = roles[i].Sid;
                helperInfo.desc = string.Format(helperInfo.desc, roles[i].baseData.name);
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 3, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.FeelUpStage, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.FeelUpStage);
    }
    //装备提升提示,英雄是主战机器人
    private void EquipPropHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // Picks the strongest lineup hero that can equip or compose an item. An empty list keeps
        // any existing EquipProp entry.
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        for (int i = 0; i < roles.Count; i++)
        {
            if (HeroRoleModel.inst.CheckIsCanEquipedOrCanCompose(roles[i]))
            {
                if (CheckHelperHave(HelperType.EquipProp, roles[i].Sid))
                    return;
                string key = ((int)HelperType.EquipProp).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.EquipProp);
                helperInfo.roleId = roles[i].Sid;
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name); 
                }
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.EquipProp, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.EquipProp);
    }
    //英雄升级提示
    private void HeroUpLvHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        for (int i = 0; i < roles.Count; i++)
        {
            // Both conditions must hold; for example, a role at level 30 while the player is level
            // 30 is skipped even when HeroRoleModel reports that it can level up.
            if (HeroRoleModel.inst.CheckIsCanUpLevel(roles[i]) && roles[i].Lv < UserInfoModel.inst.Lv)
            {
                if (CheckHelperHave(HelperType.UpLevel, roles[i].Sid))
                    return;
                string key = ((int)HelperType.UpLevel).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.UpLevel);
                helperInfo.roleId = roles[i].Sid;
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name);
                }
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 0, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.UpLevel, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.UpLevel);
    }
    //小宇宙开放
    private void MicrocosmIllumeHelper(List<RoleData> roles)
    {
        if (roles == null || roles.Count <= 0)
            return;
        // Picks the strongest role for which MicrocosmModel reports StarLife illume, and stores
        // the entry under StarLifeIllume.
        roles = roles.OrderByDescending(o => o.Fighting).ToList<RoleData>();
        for (int i = 0; i < roles.Count; i++)
        {
            if (MicrocosmModel.inst.CheckHeroStarLifeIllume(roles[i].Sid))
            {
                if (CheckHelperHave(HelperType.StarLifeIllume, roles[i].Sid))
                    return;
                string key = ((int)HelperType.StarLifeIllume).ToString();
                HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.StarLifeIllume);
                helperInfo.roleId = roles[i].Sid;
                if (helperInfo.desc.Contains("$"))
                {
                    helperInfo.desc = helperInfo.desc.Replace("$", roles[i].baseData.name); 
                }
                helperInfo.eEvent = eEventName.HeroRoleShow;
                helperInfo.args = new object[] { roles[i].Sid, true, 3, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(roles[i].Sid), HeroRoleModel.inst.GetHasCalledHeros() };
                AddHelper(HelperType.StarLifeIllume, helperInfo);
                return;
            }
        }
        RemoveHelper(HelperType.StarLifeIllume);
    }
    //活动-圣斗礼
    private void SharasojyuHelper()
    {
        // The entry carries no arguments, only SharasojyuShow, and it is rebuilt on every sweep
        // while IsCanGet holds.
        if (SharasojyuModel.s_instance.IsCanGet())
        {
            string key = ((int)HelperType.SharasojyuGet).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.SharasojyuGet);
            helperInfo.desc = helperInfo.desc;
            helperInfo.eEvent = eEventName.SharasojyuShow;
            AddHelper(HelperType.SharasojyuGet, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.SharasojyuGet);
        }
    }

    //活动-圣斗礼资源空闲
    private void SharasojyuResouceIdleHelper()
    {
        // The entry is stored under SharasojyuHasIdle, and its texts come from the
        // SharasojyuHasIdle config.
        if (SharasojyuModel.s_instance.HasResouceIdle())
        {
            string key = ((int)HelperType.SharasojyuHasIdle).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.SharasojyuGet);
            helperInfo.eEvent = eEventName.SharasojyuShow;
            AddHelper(HelperType.SharasojyuHasIdle, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.SharasojyuHasIdle);
        }
    }
    //圣衣碎片强化提示,传进来的角色不用进行排序
    private void StolePartsStrengthenHelper()
    {
        // ClothModel returns, through out parameters, a position in mMainFightHeros, a cloth type
        // and a piece id. The text takes {0} as the hero name and {1} as the cloth type, and the
        // piece id is stored on the entry.
        int index = 0;
        string clothType = "";
        string stolePieceId = "";
        if (ClothModel.Inst.CheckStoleIsCanStrength(mMainFightHeros, out index, out clothType,out stolePieceId))
        {
            string key = ((int)HelperType.StolePartsStrengthen).ToString();
            string heroSid =mMainFightHeros[index].Sid;
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.StolePartsStrengthen);
            helperInfo.desc = string.Format(helperInfo.desc, mMainFightHeros[index].baseData.name, clothType);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            helperInfo.args = new object[] { heroSid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(heroSid), HeroRoleModel.inst.GetHasCalledHeros() };
            helperInfo.stolePieceId = stolePieceId;
            AddHelper(HelperType.StolePartsStrengthen, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.StolePartsStrengthen);
        }
    }
    //圣衣碎片进阶提示，传进来的角色不用进行排序
    private void StolePartsAdvancedHelper()
    {
        int index = 0;
        string clothType = "";
        string stolePieceId = "";
        // Mirrors StolePartsStrengthenHelper, but asks whether a piece can evolve and stores the
        // entry under StolePartsAdvanced.
        if (ClothModel.Inst.CheckStoleIsCanEvolution(mMainFightHeros, out index, out clothType,out stolePieceId))
        {
            string key = ((int)HelperType.StolePartsAdvanced).ToString();
            string heroSid = mMainFightHeros[index].Sid;
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.StolePartsAdvanced);
            helperInfo.desc = string.Format(helperInfo.desc, mMainFightHeros[index].baseData.name, clothType);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            helperInfo.args = new object[] { heroSid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(heroSid), HeroRoleModel.inst.GetHasCalledHeros() };
            helperInfo.stolePieceId = stolePieceId;
            AddHelper(HelperType.StolePartsAdvanced, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.StolePartsAdvanced);
        }
    }
    //圣衣升星提示,传进来的角色不用进行排序
    private void CheckStoleStarUpHelper()
    {
        string heroSid = "";
        string clothType = "";
        // The hero sid comes directly from the out parameter rather than from an index. The text's
        // {0} is the cloth type, not a hero name.
        if (ClothModel.Inst.CheckHerosClothStarUp(mMainFightHeros,out heroSid,out clothType))
        {
            string key = ((int)HelperType.StoleStarUp).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.StoleStarUp);
            helperInfo.desc = string.Format(helperInfo.desc, clothType);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            helperInfo.args = new object[] { heroSid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(heroSid), HeroRoleModel.inst.GetHasCalledHeros() };
            AddHelper(HelperType.StoleStarUp, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.StoleStarUp);
        }
    }
    //圣衣碎片升星提示,传进来的角色不用进行排序
    private void CheckStolePartsStarUpHelper()
    {
        int index = 0;
        string clothType = "";
        string stolePieceId = "";
        // clothType is returned but not placed in the text; the text's {0} is the hero name.
        if (ClothModel.Inst.CheckRoleStolePiecesIsCanUpStar(mMainFightHeros, out index, out clothType, out stolePieceId))
        {
            string key = ((int)HelperType.StolePartsStarUp).ToString();
            string heroSid = mMainFightHeros[index].Sid;
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.StolePartsStarUp);
            helperInfo.desc = string.Format(helperInfo.desc, mMainFightHeros[index].baseData.name);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            helperInfo.args = new object[] { heroSid, true, 2, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(heroSid), HeroRoleModel.inst.GetHasCalledHeros() };
            AddHelper(HelperType.StolePartsStarUp, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.StolePartsStarUp);
        }
    }
    //英雄技能提升
    private void HeroSkillUp()
    {
        string heroSid = "";
        string skillName = "";
        // The text's {0} is the skill name, and the jump opens the hero screen with 1 as the third
        // argument.
        if (HeroRoleModel.inst.CheckHerosSkillCanUp(mMainFightHeros, out heroSid, out skillName))
        {
            string key = ((int)HelperType.HeroSkillUp).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.HeroSkillUp);
            helperInfo.desc = string.Format(helperInfo.desc, skillName);
            helperInfo.eEvent = eEventName.HeroRoleShow;
            helperInfo.args = new object[] { heroSid, true, 1, HeroRoleModel.inst.GetIndexInHasCalledHerosByRoleSid(heroSid), HeroRoleModel.inst.GetHasCalledHeros() };
            AddHelper(HelperType.HeroSkillUp, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.HeroSkillUp);
        }
    }
    //圣衣试炼
    private void ClothTrilTimesHelper()
    {
        // Any remaining trial count above zero keeps the hint. A count of 0 or below removes it.
        if (ClothTrialModel.s_instance.m_remainTrialCount > 0)
        {
            string key = ((int)HelperType.ClothTrilTimes).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.ClothTrilTimes);
            helperInfo.eEvent = eEventName.ClothTrialShow;
            AddHelper(HelperType.ClothTrilTimes, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.ClothTrilTimes);
        }
    }
    //迷宫挑战
    private void MazeTimesHelper()
    {
        // Either condition keeps the hint; for example, zero resets left but a run still in
        // progress keeps it.
        if (MazeModel.s_instance.m_allResetCount > 0 || MazeModel.s_instance.OnIsProgressing())
        {
            string key = ((int)HelperType.MazeTimes).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.MazeTimes);
            helperInfo.eEvent = eEventName.MazeShow;
            AddHelper(HelperType.MazeTimes, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.MazeTimes);
        }
    }
    //英雄日常战斗
    private void GuardAthenaHelper()
    {
        if (GuardAthenaModel.inst.CanChallenge)
        {
            string key = ((int)HelperType.GuardAthena).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.GuardAthena);
            helperInfo.eEvent = eEventName.GuardAthenaIn;
            AddHelper(HelperType.GuardAthena, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.GuardAthena);
        }
    }
    //首领挑战
    private void BossFightHelper()
    {
        // Any remaining challenge count above zero keeps the hint.
        if (BossFightModel.inst.LeftChallegeTimes > 0)
        {
            string key = ((int)HelperType.BossFight).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.BossFight);
            helperInfo.eEvent = eEventName.BossFightViewShow;
            AddHelper(HelperType.BossFight, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.BossFight);
        }
    }
    //成长任务
    private void TaskGrowHelper()
    {
        // A task qualifies if it is unfinished with config TaskType 0, or finished with
        // m_gotReward not equal to 1. For example, Done true with m_gotReward 0 qualifies. The
        // loop stops at the first match.
        bool canAwards = false;
        Dictionary<string, TaskInfoFromServer> taskInfoFromServerList = TaskSystemModel.s_instance.TaskInfoFromServerDic;
        foreach (TaskInfoFromServer tempTask in taskInfoFromServerList.Values)
        {
            if ((tempTask.Done == false && tempTask.m_config.TaskType == 0) || (tempTask.Done == true && tempTask.m_gotReward != 1))
            {
                canAwards = true;
                break;
            }
        }
        if (canAwards)
        {
            string key = ((int)HelperType.TaskGrow).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.TaskGrow);
            helperInfo.eEvent = eEventName.TaskSystemShow;
            helperInfo.args = new object[] { false };
            AddHelper(HelperType.TaskGrow, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.TaskGrow);
        }
    }
    //抽奖
    private void LotteryHelper()
    {
        // The entry carries only the LotteryShow event and no arguments.
        if (LotteryModel.Inst.ChechLottery())
        {
            string key = ((int)HelperType.Lottery).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.Lottery);
            helperInfo.eEvent = eEventName.LotteryShow;
            AddHelper(HelperType.Lottery, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.Lottery);
        }
    }
    //主线关卡宝箱排的赏提示
    private void ChaperBoxHelper()
    {
        // A null chapter means nothing can be claimed, and the entry is removed.
        ChapterData cd = LevelModel.inst.GetCanAwardsChaper();
        if (cd != null)
        {
            string key = ((int)HelperType.ChaperBox).ToString();
            HelperInfo helperInfo = new HelperInfo(GameConfig.get<HelperConfig>(key), HelperType.ChaperBox);
            if (helperInfo.desc.Contains("$"))
            {
                // Only when the text has "$": the chapter name gets a suffix for the JY and EM
                // styles; it is appended to a copy, so the chapter object's own name stays as is.
                string chaperName = cd.Name;
                if (cd.Style == LevelStyle.JY)
                {
                    chaperName = chaperName + Lang.get("JY_LEVEL");
                }
                else if (cd.Style == LevelStyle.EM)
                {
                    chaperName = chaperName + Lang.get("collect_EM_Level");
                }
                helperInfo.desc = helperInfo.desc.Replace("$", chaperName);
            }
            helperInfo.eEvent = eEventName.LevelShow;
            // The jump target is the first large level of the chapter, with inSrc set to "helper"
            // and the chapter's style passed along.
            helperInfo.args = new object[] { new LevelShowInfo() { style = cd.Style, inSrc = "helper", levelId = LevelModel.inst.GetFirstLargeLevelByChaper(cd.Id).Id } };
            AddHelper(HelperType.ChaperBox, helperInfo);
        }
        else
        {
            RemoveHelper(HelperType.ChaperBox);
        }
    }
    //提示是否已经存在，如果已经存在还要判断英雄Id和任务Id
    private bool CheckHelperHave(HelperType type, string roleId = "", string taskId = "")
    {
        // Returns true only when an entry of this type exists and either its roleId equals a given
        // non-empty roleId or its taskId equals a given non-empty taskId. With both arguments
        // empty, the result is always false. For example, a stored roleId "r1" with the query "r2"
        // returns false, so the caller rebuilds the entry.
        if (HelperList.ContainsKey(type))
        {
            if (!string.IsNullOrEmpty(roleId))
            {
                if (HelperList[type].roleId.Equals(roleId))
                {
                    return true;
                }
            }
            if (!string.IsNullOrEmpty(taskId))
            {
                if (HelperList[type].taskId.Equals(taskId))
                {
                    return true;
                }
            }
        }
        return false;
    }
    //红点属性
    public class HelperInfo
    {
        /// <summary>
        /// id, title, desc, icon, btnName and order are copied from HelperConfig by the
        /// constructor. roleId, taskId, eEvent, args and stolePieceId start unset and are filled in
        /// by the check that builds the entry. desc is often rewritten afterwards with names.
        /// </summary>
        public string id;
        public string title;
        public string desc;
        public string icon;
        public string btnName;
        public int order;
        public string roleId;   //传输英雄
        public string taskId;   //传输任务ID
        public HelperType type; //红点类型
        public eEventName eEvent;   //跳转命令
        public object[] args;   //跳转参数
        public string stolePieceId; //碎片ID(主要是碎片提升，进阶时用到)

        /// <summary>
        /// type comes from the parameter rather than from the config, and AddHelper uses its own
        /// separate key argument for the map.
        /// </summary>
        public HelperInfo(HelperConfig cfg, HelperType _type)
        {
            id = cfg.id;
            title = cfg.title;
            desc = cfg.desc;
            icon = cfg.icon;
            btnName = cfg.btnName;
            order = cfg.order;
            type = _type;
        }
    }
}
