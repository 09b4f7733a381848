/*
 * Tracks the player's progress toward achievements and decides, for any achievement config,
 * whether it is already completed, ready to claim, or still pending. InitAllAchievement fills
 * ProgressDic with a zero for every AchievementType, recomputes the values it can derive from
 * other models, then overwrites entries with the counts in the dictionary passed to it.
 * GetOneAchieveState and GetOneAchieveProgress switch on the config's conditionType and call a
 * matching pair of Get...Progress and Is...Comp helpers, which read ProgressDic, the private
 * arrays, or live data from other models. The red-point methods walk root types, then child types,
 * then single achievements, and stop at the first claimable one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class AchievementModel : BaseModel
{
    /// <summary>
    /// Goes through Facade on every read and keeps no reference of its own, so callers always get
    /// whatever instance Facade holds for AchievementController.
    /// </summary>
    public static AchievementModel inst { 
		get{
			return Facade.getModuleModel<AchievementController,AchievementModel>();
		}
	}
    /// <summary>
    /// Keyed by achievement id string. Any id found here makes GetOneAchieveState return 2 whatever
    /// its condition says, and the dictionary's size is the progress value for all_achievement.
    /// </summary>
    public Dictionary<string, AchievementConfig> HadCompleteAchieveDic = new Dictionary<string, AchievementConfig>();   //已完成的成就列表
    /// <summary>
    /// One progress number per AchievementType. InitAllAchievement zero-fills every enum value, and
    /// AddAchievementCount adds to entries. For rank-style types the stored value is a rank, where
    /// 0 means no rank and a smaller number is better.
    /// </summary>
    public Dictionary<AchievementType, int> ProgressDic = new Dictionary<AchievementType, int>();
    /// <summary>
    /// After InitStarRoleDic, slot s holds the number of heroes whose Star is s or higher. There
    /// are ten slots, so a Star of 10 or more would throw IndexOutOfRangeException during the
    /// build.
    /// </summary>
    private int[] RoleStarList = new int[10];    //英雄星级进度
    /// <summary>
    /// Built like RoleStarList but from finished stoles. Slot s counts stoles whose CurrentStar is
    /// at least s.
    /// </summary>
    private int[] StoleStarArr = new int[10];    //圣衣星级进度
    /// <summary>
    /// Replaced as a whole by InitStatueCount with the array FeteGodModel returns, so its length is
    /// whatever that call gives. It is indexed by condition[0].
    /// </summary>
    private int[] StatueCountArr = new int[10];  //雕象成就进度
    /// <summary>
    /// Maps a level id, written as a decimal string, to how many times that level has been passed.
    /// It is filled by InitPassLvel and grown by AddPassLevelCount.
    /// </summary>
    private Dictionary<string, int> LevelIdPassDic = new Dictionary<string, int>();
    /// <summary>
    /// Each entry is a two-int pair. GetGuildArmyFightBleedRankProgress matches element 1 against
    /// condition[0] and element 0 against condition[1].
    /// </summary>
    private List<int[]> LegionWarArr = new List<int[]>(); //军团战进度

    /// <summary>
    /// Only InitAchievementCount writes this, copying the fb_pass1 count. AddAchievementCount does
    /// not update it, so after increments it can lag behind ProgressDic.
    /// </summary>
    public int fbCustomsClearanceCount = 0;
    /// <summary>
    /// Written only by InitAchievementCount for hero_up_star. AddAchievementCount does not touch
    /// it.
    /// </summary>
    public int UpStarRoleCount=0;
    /// <summary>
    /// Written only by InitAchievementCount for hero_liking_up.
    /// </summary>
    public int UpLikingRoleCount=0;
    public int LastFight = 0;//记录当前有史以来的最大战力
    public int HaveRoleCount = 0;//历史拥有的英雄数量
    public int HaveLimitStarRole = 0;// 历史拥有的限定星级数
    #region 检测等级
    //个人等级
    private int GetUserLvProgress()
    {
        // Read live from UserInfoModel on every call rather than stored in ProgressDic. It
        // therefore needs no init step and never goes stale.
        return UserInfoModel.inst.Lv;
    }
    private bool IsUserLvComp(int[] condition)
    {
        int now = GetUserLvProgress();
        // condition[0] is the level needed. At level 30, condition [25] passes and condition [40]
        // does not.
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region PVE星数
    //通关所有普通副本章节,所有困难副本章节累计获取的星数
    public void InitPveStar()
    {
        // Walks every chapter config and sums the stars gained in chapters whose style is PT, JY
        // or EM. Chapters of any other style add nothing.
        Dictionary<string, ConfigData> dic = Config.getConfig<ChapterConfig>();
        int progress = 0;
        foreach (ChapterConfig data in dic.Values)
        {
            if (data.style.Equals("PT") || data.style.Equals("JY") || data.style.Equals("EM"))
                progress += LevelModel.inst.GetChapterGainTotalStar(data.id);
        }
        // Overwrites rather than adds, so calling InitPveStar again after more stars are earned
        // gives the new total, not a doubled one.
        if (!ProgressDic.ContainsKey(AchievementType.fb_all_star))
            ProgressDic.Add(AchievementType.fb_all_star, progress);
        else
            ProgressDic[AchievementType.fb_all_star] = progress;
    }
    private int GetPveStarProgress()
    {
        // Returns 0 when the key is missing, which happens only if nothing has filled ProgressDic
        // yet.
        if (ProgressDic.ContainsKey(AchievementType.fb_all_star))
            return ProgressDic[AchievementType.fb_all_star];
        else
            return 0;
    }
    private bool IsPveStarComp(int[] condition)
    {
        // A count at or above condition[0] passes. With 120 stars, condition [100] passes and
        // [150] does not.
        int now = GetPveStarProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }

    private int GetPassPtLevelProgress()
    {
        // fb_pass1 holds a count that the server dictionary or AddAchievementCount supplies.
        // Nothing in this class derives it.
        if (ProgressDic.ContainsKey(AchievementType.fb_pass1))
            return ProgressDic[AchievementType.fb_pass1];
        else
            return 0;
    }
    private bool IsPassPtLevelComp(int[] condition)
    {
        int now = GetPassPtLevelProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    private int GetPassJyLevelProgress()
    {
        // Same pattern as GetPassPtLevelProgress, reading the fb_pass2 count.
        if (ProgressDic.ContainsKey(AchievementType.fb_pass2))
            return ProgressDic[AchievementType.fb_pass2];
        else
            return 0;
    }
    private bool IsPassJyLevelComp(int[] condition)
    {
        int now = GetPassJyLevelProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    private int GetPassEMLevelProgress()
    {
        // Same pattern again, reading the fb_pass30 count.
        if (ProgressDic.ContainsKey(AchievementType.fb_pass30))
            return ProgressDic[AchievementType.fb_pass30];
        else
            return 0;
    }
    private bool IsPassEMLevelComp(int[] condition)
    {
        int now = GetPassEMLevelProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }

    public void InitPassLvel(Dictionary<string, int> dic)
    {
        // Clearing first makes this a full replace. Copying entries into the model's own
        // dictionary means AddPassLevelCount never changes the caller's dictionary.
        LevelIdPassDic.Clear();
        foreach (string key in dic.Keys)
        {
            if (!LevelIdPassDic.ContainsKey(key))
                LevelIdPassDic.Add(key, dic[key]);

        }
    }
    public void AddPassLevelCount(string id, int count)
    {
        // Adds to an existing entry or creates one starting at count. An id that was never passed
        // becomes known on its first call.
        if (LevelIdPassDic.ContainsKey(id))
            LevelIdPassDic[id] += count;
        else
            LevelIdPassDic.Add(id, count);
    }
    private int GetPassLevelProgress(int[] condition)
    {
        // condition is [levelId, requiredPasses], and the id is turned into its decimal string to
        // match the dictionary keys. Condition [10203, 3] reads key "10203".
        if (LevelIdPassDic.ContainsKey(condition[0].ToString()))
        {
            return LevelIdPassDic[condition[0].ToString()];//这里不是0，注意判断
        }
        else
            return 0;
    }
    private bool IsPassLevelComp(int[] condition)
    {
        // Compares against condition[1], not condition[0]. Two passes against [10203, 3] fails,
        // and three passes succeeds.
        int now = GetPassLevelProgress(condition);
        if (now >= condition[1])
            return true;
        else
            return false;
    }
    #endregion
    #region //守卫雅典娜成就
    private int GetGuardAthenaPassProgress()
    {
        // Returns the guard_complete count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.guard_complete))
            return ProgressDic[AchievementType.guard_complete];
        else
            return 0;
    }
    private bool IsGuardAthenaComp(int[] condition)
    {
        int now = GetGuardAthenaPassProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 斗技场排名
    /// <summary>
    /// Returns the arena_win count, or 0 if the key is missing.
    /// </summary>
    private int GetArenaWinProgress()
    {
        if (ProgressDic.ContainsKey(AchievementType.arena_win))
            return ProgressDic[AchievementType.arena_win];
        else
            return 0;
    }
    private bool IsArenaWinComp(int[] condition)
    {
        int now = GetArenaWinProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    private int GetArenaRankProgress()
    {
        // Read live from ArenaModel, so no init step keeps it in ProgressDic.
        return ArenaModel.Inst.TheBestRank;
    }
    private bool IsArenaRankComp(int[] condition)
    {
        int now = GetArenaRankProgress();
        // A best rank of 0 means no rank recorded yet. Without this check, 0 would pass every
        // "rank at most N" test.
        if (now == 0)
            return false;
        // A smaller rank is better. A best rank of 5 passes condition [10], while a rank of 12
        // fails it.
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 圣战
    private int GetGalaxyWinProgress()
    {
        // Returns the astrogeddon_win count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.astrogeddon_win))
            return ProgressDic[AchievementType.astrogeddon_win];
        else
            return 0;
    }
    private bool IsGalaxyWinComp(int[] condition)
    {
        int now = GetGalaxyWinProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }

    private int GetGalaxyRankProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.astrogeddon_most_rank))
            return ProgressDic[AchievementType.astrogeddon_most_rank];
        else
            return 0;
    }
    private bool IsGalaxyRankComp(int[] condition)
    {
        int now = GetGalaxyRankProgress();
        // Same unranked guard and at-most-N rule as IsArenaRankComp.
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 斗技场多人排名
    private int GetArenaMoreWinProgress()
    {
        // Returns the arena_some_win count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.arena_some_win))
            return ProgressDic[AchievementType.arena_some_win];
        else
            return 0;
    }
    private bool IsArenaMoreWinComp(int[] condition)
    {
        int now = GetArenaMoreWinProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }

    private int GetArenaMoreRankProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.arena_some_most_rank))
            return ProgressDic[AchievementType.arena_some_most_rank];
        else
            return 0;
    }
    private bool IsArenaMoreRankComp(int[] condition)
    {
        // A rank of 3 passes condition [5]. A rank of 0 always fails.
        int now = GetArenaMoreRankProgress();
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 击杀boss
    private int GetBossKillProgress()
    {
        // Returns the boss kill count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.boss))
            return ProgressDic[AchievementType.boss];
        else
            return 0;
    }
    private bool IsBossKillComp(int[] condition)
    {
        int now = GetBossKillProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 神器等级
    //所有神器的等级之和是否达到次数
    public void InitArtifactLv()
    {
        int lv = 0;
        // Adds up progress over every entry in ArtifactModel's stage data. Levels of 3, 4 and 5
        // store 12.
        foreach (ArtifactStageData one in ArtifactModel.inst.artifactStageDatas.Values)
            lv += one.progress;

        // Overwrites, so re-running after an upgrade stores the fresh sum.
        if (ProgressDic.ContainsKey(AchievementType.artifact_all_level))
            ProgressDic[AchievementType.artifact_all_level] = lv;
        else
            ProgressDic.Add(AchievementType.artifact_all_level, lv);
    }
    private int GetArtifactLvProgress()
    {
        if (ProgressDic.ContainsKey(AchievementType.artifact_all_level))
            return ProgressDic[AchievementType.artifact_all_level];
        else
            return 0;
    }
    private bool IsAetifactLvComp(int[] condition)
    {
        // The summed level must reach condition[0].
        int now = GetArtifactLvProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 皇家剧场
    private int GetPlotProgress(int[] condition)
    {
        // condition[0] is a story id. It counts as progress 1 only if its string form is in the
        // story manager's list. GetAchieveCondition returns 1 as the target for theatre, so the
        // bar reads 0/1 or 1/1.
        if (GameStoryManager.s_instance.m_sidList.Contains(condition[0].ToString()))
            return 1;
        else
            return 0;
    }
    private bool IsPlotComp(int[] condition)
    {
        // Repeats the list check directly instead of going through GetPlotProgress. The two
        // results always agree.
        if (GameStoryManager.s_instance.m_sidList.Contains(condition[0].ToString()))
            return true;
        else
            return false;
    }
    #endregion

    #region 圣域争夺战
    private int GetHonourWarRankProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.signal_cross_fight_most_rank))
            return ProgressDic[AchievementType.signal_cross_fight_most_rank];
        else
            return 0;
    }
    private bool IsHonourWarRankComp(int[] condition)
    {
        // Same unranked guard and at-most-N rule as the other rank checks.
        int now = GetHonourWarRankProgress();
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 阵容战力
    private int GetTeamFightingProgress()
    {
        // Read live from BagModel on every call, so the value tracks the current lineup rather
        // than a stored best.
        return BagModel.inst.GetAllFighing(false);
    }
    private bool IsTeamFightingComp(int[] condition)
    {
        int now = GetTeamFightingProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 雕象成就
    public void InitStatueCount()
    {
        // Takes the returned array as it is. A condition[0] beyond its length would throw in
        // GetStatueProgress.
        StatueCountArr = FeteGodModel.inst.CheckStatuePartActiveIsOk();
    }
    private int GetStatueProgress(int[] condition)
    {
        // condition is [index, required]. The progress is the count stored at that index.
        return StatueCountArr[condition[0]];
    }
    private bool IsStatueComp(int[] condition)
    {
        // Passes when the count at condition[0] reaches condition[1].
        int now = GetStatueProgress(condition);
        if (now >= condition[1])
            return true;
        else
            return false;
    }
    #endregion
    #region 英雄星级
    ////是否拥有至少n个m星英雄
    public void InitStarRoleDic()
    {
        // A fresh array drops counts from any earlier build before re-counting.
        RoleStarList = new int[10];
        int roleNum = BagModel.inst.RoleDataList.Count;
        for (int i = 0; i < roleNum; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            // Null slots in the bag list are skipped rather than counted.
            if (role == null)
                continue;
            // First pass builds a histogram where each slot counts heroes with exactly that star.
            RoleStarList[role.Star]++;
        }
        // Second pass, running from 8 down to 0, turns the histogram into "at least" counts: slot
        // i gets slot i+1's running total added. Heroes at stars 3, 5 and 5 give slot 5 = 2, slot
        // 4 = 2, slot 3 = 3, and slots 0 to 2 = 3. Slot 9 stays as it was.
        for (int i = 8; i >= 0; i--)
        {
            RoleStarList[i] += RoleStarList[i + 1];
        }
    }
    private int GetStarRoleProgress(int[] condition)
    {
        // condition is [star, required]. Condition [4, 2] reads the number of heroes at four stars
        // or more.
        return RoleStarList[condition[0]];
    }
    private bool IsStarRoleComp(int[] condition)
    {
        // With the example above, [4, 2] passes (2 ≥ 2) and [5, 3] fails.
        int now = GetStarRoleProgress(condition);
        if (now >= condition[1])
            return true;
        else
            return false;
    }
    #endregion
    #region 圣衣星级
    ///到达星级的圣衣件数
    public void InitStoleStar()
    {
        // Only stoles returned by GetAllFinishedStole are counted, and the array is rebuilt from
        // scratch on each call.
        List<StoleData> lst = ClothModel.Inst.GetAllFinishedStole(0);
        int num = lst.Count;
        StoleStarArr = new int[10];
        for (int i = 0; i < num; i++)
        {
            StoleData stole = lst[i];
            // Exact-star histogram. A CurrentStar outside 0 to 9 would throw.
            StoleStarArr[stole.CurrentStar]++;
        }
        // Same suffix sum as InitStarRoleDic, so slot s means "stoles at star s or higher".
        for (int i = 8; i >= 0; i--)
        {
            StoleStarArr[i] += StoleStarArr[i + 1];
        }
    }
    private int GetStoleStarProgress(int[] condition)
    {
        // condition is [star, requiredCount].
        return StoleStarArr[condition[0]];
    }
    private bool IsStoleStarComp(int[] condition)
    {
        int now = GetStoleStarProgress(condition);
        if (now >= condition[1])
            return true;
        else
            return false;
    }
    #endregion
    #region 英雄觉醒
    public void InitRoleAwaken()
    {
        // Counts heroes flagged as awakened, skips null slots, and overwrites the awake entry.
        int count = 0;
        int roleNum = BagModel.inst.RoleDataList.Count;
        for (int i = 0; i < roleNum; i++)
        {
            RoleData role = BagModel.inst.RoleDataList[i];
            if (role == null)
                continue;
            if (role.RoleAwakenOrNot)
                count++;
        }
        if (ProgressDic.ContainsKey(AchievementType.awake))
            ProgressDic[AchievementType.awake] = count;
        else
            ProgressDic.Add(AchievementType.awake, count);
    }
    private int GetRoleAwakenProgress()
    {
        if (ProgressDic.ContainsKey(AchievementType.awake))
            return ProgressDic[AchievementType.awake];
        else
            return 0;
    }
    private bool IsRoleAwakenComp(int[] condition)
    {
        // The number of awakened heroes must reach condition[0].
        int now = GetRoleAwakenProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 指定角色m个
    /// <summary>
    /// Every element of condition is a hero sid. Progress is how many of them the bag holds.
    /// </summary>
    private int GetHadRoleProgress(int[] condition)
    {
        int count = 0;
        for (int i = 0, len = condition.Length; i < len; i++)
        {
            // Checks each listed sid separately, so the same sid listed twice is counted twice
            // when owned.
            if (BagModel.inst.GetRoleDataBySid(condition[i].ToString()) != null)
                count++;
        }
        return count;
    }
    private bool IsHadRoleComp(int[] condition)
    {
        // Every listed hero must be owned. An empty condition gives 0 ≥ 0 and passes.
        int now = GetHadRoleProgress(condition);
        if (now >= condition.Length)
            return true;
        else
            return false;
    }
    #endregion

    #region 进阶X个成就
    private int GetDevelopedProgress()
    {
        // achievement2 is set by InitCompleteCount from completed developed-root achievements,
        // unless the server dictionary overwrites it.
        if (ProgressDic.ContainsKey(AchievementType.achievement2))
            return ProgressDic[AchievementType.achievement2];
        else
            return 0;
    }
    private bool IsDevelopedComp(int[] condition)
    {
        int now = GetDevelopedProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 冒险类成就
    private int GetAdventureProgress()
    {
        // achievement1 comes from the adventure-root completed count.
        if (ProgressDic.ContainsKey(AchievementType.achievement1))
            return ProgressDic[AchievementType.achievement1];
        else
            return 0;
    }
    private bool IsAdventureComp(int[] condition)
    {
        int now = GetAdventureProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 活动类成就
    private int GetActiveProgress()
    {
        // achievement3 comes from the active-root completed count.
        if (ProgressDic.ContainsKey(AchievementType.achievement3))
            return ProgressDic[AchievementType.achievement3];
        else
            return 0;
    }
    private bool IsActiveComp(int[] condition)
    {
        int now = GetActiveProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 全部成就
    private int GetAchiementProgress()
    {
        // The total number of completed achievements, whatever their root type.
        return HadCompleteAchieveDic.Count;
    }
    private bool IsAchiementComp(int[] condition)
    {
        int now = GetAchiementProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 成就 指定成就完成m个
    private int GetAppointAchieveProgress(int[] condition)
    {
        // Each condition element is an achievement id. Progress counts how many of them are
        // completed.
        int count = 0;
        for (int i = 0; i < condition.Length; i++)
        {
            if (HadCompleteAchieveDic.ContainsKey(condition[i].ToString()))
                count++;
        }
        return count;
    }
    private bool IsAppointAchieceComp(int[] condition)
    {
        // All listed achievements must be completed. An empty list passes.
        int now = GetAppointAchieveProgress(condition);
        if (now >= condition.Length)
            return true;
        else
            return false;
    }
    #endregion

    #region 子类型成就完成M个
    private int GetChildAchieveProgress(int[] condition)
    {
        int progress = 0;
        // condition is [typeConfigId, required]. A missing config or a null achieve array yields
        // 0.
        AchievementType2Config data = GameConfig.get<AchievementType2Config>(condition[0].ToString());
        if (data == null || data.achieve == null)
            return 0;
        // Counting starts at index 1, so the first entry of achieve is never counted. With achieve
        // of four ids where the second and fourth are completed, progress is 2, and condition [id,
        // 2] passes.
        for (int i = 1; i < data.achieve.Length; i++)
        {
            if (HadCompleteAchieveDic.ContainsKey(data.achieve[i]))
                progress++;
        }
        return progress;
    }
    private bool IsChildAchieceComp(int[] condition)
    {
        int now = GetChildAchieveProgress(condition);
        if (now >= condition[1])
            return true;
        else
            return false;
    }
    #endregion

    #region 军团战参与m次
    private int GetGuildFightAchieveProgress()
    {
        // Returns the army_fight count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.army_fight))
            return ProgressDic[AchievementType.army_fight];
        else
            return 0;
    }
    private bool IsGuildFightAchieceComp(int[] condition)
    {
        int progress = GetGuildFightAchieveProgress();
        if (progress >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 军团战伤害排名
    private int GetGuildFightBleedProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.army_fight_bleed_rank))
            return ProgressDic[AchievementType.army_fight_bleed_rank];
        else
            return 0;
    }
    private bool IsGuildFightBleedComp(int[] condition)
    {
        // The unranked guard, then a stored rank of at most condition[0] passes.
        int now = GetGuildFightBleedProgress();
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 军团战--决战荣耀
    private int GetGuildDefinitelyAchieveProgress(int[] condition)
    {
        //condition[0] -- n s
        if (ProgressDic.ContainsKey(AchievementType.cross_army_fight_end_1))
        {
            // The stored value is returned only if it does not exceed condition[0]. Anything
            // larger, or a missing key, gives 0.
            if (ProgressDic[AchievementType.cross_army_fight_end_1] <= condition[0])
                return ProgressDic[AchievementType.cross_army_fight_end_1];
        }
        return 0;
    }
    private bool IsGuildDefinitelyAchieceComp(int[] condition)
    {
        // Needs an exact match. Stored 2 with condition [2] passes, stored 1 returns 1 and fails,
        // and stored 3 returns 0 and fails. With condition [0], a stored 0 also passes because 0
        // == 0.
        int progress = GetGuildDefinitelyAchieveProgress(condition);
        if (progress == condition[0])
            return true;
        else
            return false;
    }
    #endregion
    #region 军团战--攻城战
    private int GetGuildDefinitelyProgress(int[] condition)
    {
        if (ProgressDic.ContainsKey(AchievementType.cross_army_fight_end_2))
        {
            // Same filter as GetGuildDefinitelyAchieveProgress: values above condition[0] are
            // reported as 0.
            if (ProgressDic[AchievementType.cross_army_fight_end_2] <= condition[0])
                return ProgressDic[AchievementType.cross_army_fight_end_2];
        }
        return 0;
    }
    private bool IsGuildDefinitelyComp(int[] condition)
    {
        int now = GetGuildDefinitelyProgress(condition);
        // Because the filter has already dropped values above condition[0], any nonzero result
        // here passes. Stored 3 with [5] passes, and stored 7 becomes 0 and fails.
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 跨服军团战 --攻打军团
    private int GetGuildArmyFightProgress()
    {
        // Returns the cross_army_fight count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.cross_army_fight))
            return ProgressDic[AchievementType.cross_army_fight];
        else
            return 0;
    }
    private bool IsGuildArmyFightComp(int[] condition)
    {
        int progress = GetGuildArmyFightProgress();
        if (progress >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 军团战伤害排名成就
    public void InitLegionWar(List<int[]> dic)
    {
        // Keeps the caller's list object itself. Later changes the caller makes to that list are
        // seen by the rank check.
        LegionWarArr = dic;
    }
    private int GetGuildArmyFightBleedRankProgress(int[] condition)
    {
        //[类型,排名]
        for (int i = 0; i < LegionWarArr.Count; i++)
        {
            int[] data = LegionWarArr[i];
            // Element order is crossed: element 1 is compared with condition[0] and element 0 with
            // condition[1]. Entry [2, 5] matches condition [5, 2].
            if (data[1] == condition[0] && data[0] == condition[1])
            {
                return 1;
            }
        }
        return 0;
    }
    private bool IsArmyFightBleedRankComp(int[] condition)
    {
        int progress = GetGuildArmyFightBleedRankProgress(condition);
        // Progress is only ever 0 or 1, so any matching entry passes.
        if (progress != 0)
            return true;
        else
            return false;
    }
    #endregion

    #region 年兽活动收礼次数
    private int GetYearGiftCountProgress()
    {
        // Returns the active_year_gift_get count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.active_year_gift_get))
            return ProgressDic[AchievementType.active_year_gift_get];
        else
            return 0;
    }
    private bool IsYearGiftCountComp(int[] condition)
    {
        int now = GetYearGiftCountProgress();
        if (now >= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 年兽活动送礼排行
    private int GetYearGiftRankProgress()
    {
        if (ProgressDic.ContainsKey(AchievementType.active_year_gift_send_rank))
            return ProgressDic[AchievementType.active_year_gift_send_rank];
        else
            return 0;
    }
    private bool IsYearGiftRankComp(int[] condition)
    {
        // Stored rank, where 0 means none; a smaller number is better.
        int now = GetYearGiftRankProgress();
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 跨服擂台赛 --排名
    private int GetTeamServerWarRankProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.cross_team_fight_rank))
            return ProgressDic[AchievementType.cross_team_fight_rank];
        else
            return 0;
    }
    private bool IsTeamServerWarRankComp(int[] condition)
    {
        int now = GetTeamServerWarRankProgress();
        // The unranked guard, then a stored rank of at most condition[0] passes.
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 血色试炼 成就

    private int GetBloodyPalaceProgress()
    {
        // Returns the stored bloody_palace_rank value, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.bloody_palace_rank))
            return ProgressDic[AchievementType.bloody_palace_rank];
        return 0;
    }
    /// <summary>
    /// This overload shares its name but returns the completion bool and is what GetOneAchieveState
    /// calls. It passes when the stored value is at least condition[0], with no zero guard.
    /// </summary>
    private bool GetBloodyPalaceProgress(int[] condition)
    {
        int progress = GetBloodyPalaceProgress();
        return progress >= condition[0];
    }
    #endregion

    #region 天梯
    private int GetSummitProgress()
    {
        // Returns the cross_arena_grad value, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.cross_arena_grad))
            return ProgressDic[AchievementType.cross_arena_grad];
        return 0;
    }
    private bool IsSummitProgressDone(int[] condition)
    {
        // Passes when the stored value reaches condition[0].
        int progress = GetSummitProgress();
        return progress >= condition[0];
    }

    private int GetSummitWinProgress()
    {
        // Returns the cross_arena_win count, or 0 if the key is missing.
        if (ProgressDic.ContainsKey(AchievementType.cross_arena_win))
            return ProgressDic[AchievementType.cross_arena_win];
        return 0;
    }
    private bool IsSummitWinProgressDone(int[] condition)
    {
        int progress = GetSummitWinProgress();
        return progress >= condition[0];
    }
    #endregion

    #region 跨服远征
    private int GetSTBRankProgress()
    {
        // Stored rank, where 0 means unranked.
        if (ProgressDic.ContainsKey(AchievementType.cross_time_fight_final_rankin))
            return ProgressDic[AchievementType.cross_time_fight_final_rankin];
        else
            return 0;
    }
    private bool IsSTBRankComp(int[] condition)
    {
        int now = GetSTBRankProgress();
        // The unranked guard, then a stored rank of at most condition[0] passes.
        if (now == 0)
            return false;
        if (now <= condition[0])
            return true;
        else
            return false;
    }
    #endregion

    #region 英雄升星
    private bool IsFistStarUp()
    {
        // Scans the bag live and returns true at the first hero whose Star is above its config's
        // originalStar. A hero whose Sid has no RoleConfig entry is skipped.
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            ConfigData config=null;
            // TryGetValue avoids a KeyNotFoundException for heroes missing from the config table.
            if(Config.getConfig<RoleConfig>().TryGetValue(BagModel.inst.RoleDataList[i].Sid,out config))
            {
                RoleConfig config1 = (RoleConfig)config;
                if (BagModel.inst.RoleDataList[i].Star > config1.originalStar)
                    return true;
            }
        }
        return false;
    }
    #endregion

    #region 英雄好感度升级
    private bool IsFistLikingUp()
    {
        // True as soon as any configured hero's liking stage level is above 0. Heroes with no
        // RoleConfig entry are skipped.
        for (int i = 0; i < BagModel.inst.RoleDataList.Count; i++)
        {
            ConfigData config = null;
            if (Config.getConfig<RoleConfig>().TryGetValue(BagModel.inst.RoleDataList[i].Sid, out config))
            {
                RoleConfig config1 = (RoleConfig)config;
                if (BagModel.inst.RoleDataList[i].LikingData.BaseLikingExpConfig.stageLv > 0)
                    return true;
            }
        }
        return false;
    }
    #endregion

    ///初始化类型的完成度
    public void InitAchievementCount(AchievementType type, int count)
    {
        // Sets the count outright, replacing any earlier value, unlike AddAchievementCount.
        if (ProgressDic.ContainsKey(type))
            ProgressDic[type] = count;
        else
            ProgressDic.Add(type, count);
        // Three types are also copied into the public counters. Other types only update
        // ProgressDic.
        switch (type)
        {
            case AchievementType.fb_pass1:
                fbCustomsClearanceCount = count;
                break;
            case AchievementType.hero_up_star:
                UpStarRoleCount = count;
                break;
            case AchievementType.hero_liking_up:
                UpLikingRoleCount = count;
                break;
        }
    }
    //增加某项次数
    public void AddAchievementCount(AchievementType type, int count)
    {
        // Adds to the existing count, or starts the entry at count. A negative count lowers the
        // total.
        if (ProgressDic.ContainsKey(type))
            ProgressDic[type] += count;
        else
            ProgressDic.Add(type, count);

    }
    public void InitCompleteCount(AcheiveRootType type)
    {
        int count = 0;
        // Counts completed achievements whose rootType equals the given type.
        foreach (AchievementConfig con in HadCompleteAchieveDic.Values)
        {
            if (con.rootType == type)
                count++;
        }
        // Only adventure, developed and active store their count, under achievement1, 2 and 3. For
        // any other root type the count is computed and dropped.
        switch (type)
        {
            case AcheiveRootType.adventure:
                if (ProgressDic.ContainsKey(AchievementType.achievement1))
                    ProgressDic[AchievementType.achievement1] = count;
                else
                    ProgressDic.Add(AchievementType.achievement1, count);
                break;
            case AcheiveRootType.developed:
                if (ProgressDic.ContainsKey(AchievementType.achievement2))
                    ProgressDic[AchievementType.achievement2] = count;
                else
                    ProgressDic.Add(AchievementType.achievement2, count);
                break;
            case AcheiveRootType.active:
                if (ProgressDic.ContainsKey(AchievementType.achievement3))
                    ProgressDic[AchievementType.achievement3] = count;
                else
                    ProgressDic.Add(AchievementType.achievement3, count);
                break;
        }
    }

    //通过成就sid获取状态
    public int GetOneAchieveState(string sid)
    {
        // State codes: 2 means completed, 1 means the condition is met and it can be claimed, 0
        // means not met or unknown sid. The completed check comes first, so an id in
        // HadCompleteAchieveDic returns 2 even when its config cannot be found.
        if (HadCompleteAchieveDic.ContainsKey(sid))
            return 2;
        AchievementConfig con = GameConfig.get<AchievementConfig>(sid);
        if (con == null)
            return 0;
        return GetOneAchieveState(con);
    }

    //通过成就Config获取状态
    public int GetOneAchieveState(AchievementConfig con)
    {
        // Completion takes priority, so a claimed achievement keeps reporting 2 even if its live
        // condition has since dropped.
        if (HadCompleteAchieveDic.ContainsKey(con.id))
            return 2;
        bool isState = false;
        // Any conditionType not listed leaves isState false and so reports 0.
        switch (con.conditionType)
        {
            case AchievementType.achievement:
                isState = IsAppointAchieceComp(con.condition);
                break;
            case AchievementType.achievement1:
                isState = IsAdventureComp(con.condition);
                break;
            case AchievementType.achievement2:
                isState = IsDevelopedComp(con.condition);
                break;
            case AchievementType.achievement3:
                isState = IsActiveComp(con.condition);
                break;
            case AchievementType.achievementChild:
                isState = IsChildAchieceComp(con.condition);
                break;
            case AchievementType.all_achievement:
                isState = IsAchiementComp(con.condition);
                break;
            case AchievementType.arena_most_rank:
                isState = IsArenaRankComp(con.condition);
                break;
            case AchievementType.arena_some_most_rank:
                isState = IsArenaMoreRankComp(con.condition);
                break;
            case AchievementType.arena_some_win:
                isState = IsArenaMoreWinComp(con.condition);
                break;
            case AchievementType.arena_win:
                isState = IsArenaWinComp(con.condition);
                break;
            case AchievementType.artifact_all_level:
                isState = IsAetifactLvComp(con.condition);
                break;
            case AchievementType.astrogeddon_most_rank:
                isState = IsGalaxyRankComp(con.condition);
                break;
            case AchievementType.astrogeddon_win:
                isState = IsGalaxyWinComp(con.condition);
                break;
            case AchievementType.awake:
                isState = IsRoleAwakenComp(con.condition);
                break;
            case AchievementType.boss:
                isState = IsBossKillComp(con.condition);
                break;
            case AchievementType.cloth_parts_star:
                isState = IsStoleStarComp(con.condition);
                break;
            case AchievementType.fb_all_star:
                isState = IsPveStarComp(con.condition);
                break;
            case AchievementType.fb_pass1:
                isState = IsPassPtLevelComp(con.condition);
                break;
            case AchievementType.fb_pass30:
                isState = IsPassEMLevelComp(con.condition);
                break;
            case AchievementType.fb_pass:
                isState = IsPassLevelComp(con.condition);
                break;
            case AchievementType.fb_pass2:
                isState = IsPassJyLevelComp(con.condition);
                break;
            case AchievementType.fighting:
                isState = IsTeamFightingComp(con.condition);
                break;
            case AchievementType.guard_complete:
                isState = IsGuardAthenaComp(con.condition);
                break;
            case AchievementType.hero_star:
                isState = IsStarRoleComp(con.condition);
                break;
            case AchievementType.heros:
                isState = IsHadRoleComp(con.condition);
                break;
            case AchievementType.role_level:
                isState = IsUserLvComp(con.condition);
                break;
            case AchievementType.signal_cross_fight_most_rank:
                isState = IsHonourWarRankComp(con.condition);
                break;
            case AchievementType.statue:
                isState = IsStatueComp(con.condition);
                break;
            case AchievementType.theatre:
                isState = IsPlotComp(con.condition);
                break;
            case AchievementType.army_fight:
                isState = IsGuildFightAchieceComp(con.condition);
                break;
            case AchievementType.army_fight_bleed_rank:
                isState = IsGuildFightBleedComp(con.condition);
                break;
            case AchievementType.cross_army_fight_end_1:
                isState = IsGuildDefinitelyAchieceComp(con.condition);
                break;
            case AchievementType.cross_army_fight_end_2:
                isState = IsGuildDefinitelyComp(con.condition);
                break;
            case AchievementType.cross_army_fight:
                isState = IsGuildArmyFightComp(con.condition);
                break;
            case AchievementType.cross_army_fight_bleed_rank:
                isState = IsArmyFightBleedRankComp(con.condition);
                break;
            case AchievementType.active_year_gift_get:
                isState = IsYearGiftCountComp(con.condition);
                break;
            case AchievementType.active_year_gift_send_rank:
                isState = IsYearGiftRankComp(con.condition);
                break;
            case AchievementType.cross_team_fight_rank:
                isState = IsTeamServerWarRankComp(con.condition);
                break;
            case AchievementType.bloody_palace_rank:
                // Calls the bool overload of GetBloodyPalaceProgress, which is the completion
                // check for this type.
                isState = GetBloodyPalaceProgress(con.condition);
                break;
            case AchievementType.cross_arena_grad:
                isState = IsSummitProgressDone(con.condition);
                break;
            case AchievementType.cross_arena_win:
                isState = IsSummitWinProgressDone(con.condition);
                break;
            case AchievementType.cross_time_fight_final_rankin:
                isState = IsSTBRankComp(con.condition);
                break;
            case AchievementType.hero_up_star:
                isState = IsFistStarUp();
                break;
            case AchievementType.hero_liking_up:
                isState = IsFistLikingUp();
                break;
        }
        // Maps the bool to 1 or 0. The value 2 comes only from the completed check above.
        if (isState)
            return 1;
        return 0;
    }

    //通过成就sid获取进度
    public int GetOneAchieveProgress(string sid)
    {
        // An unknown sid reports 0 progress. Unlike the state lookup, completed achievements are
        // not treated specially.
        AchievementConfig con = GameConfig.get<AchievementConfig>(sid);
        if (con == null)
            return 0;
        return GetOneAchieveProgress(con);
    }
    //通过成就Config获取进度
    public int GetOneAchieveProgress(AchievementConfig con)
    {
        int progress = 0;
        // Returns the raw number each helper computes. For rank types that is the rank itself, so
        // a UI showing progress against GetAchieveCondition is comparing a rank with a rank limit.
        // Types not listed report 0.
        switch (con.conditionType)
        {
            case AchievementType.achievement:
                progress = GetAppointAchieveProgress(con.condition);
                break;
            case AchievementType.achievement1:
                progress = GetAdventureProgress();
                break;
            case AchievementType.achievement2:
                progress = GetDevelopedProgress();
                break;
            case AchievementType.achievement3:
                progress = GetActiveProgress();
                break;
            case AchievementType.achievementChild:
                progress = GetChildAchieveProgress(con.condition);
                break;
            case AchievementType.all_achievement:
                progress = GetAchiementProgress();
                break;
            case AchievementType.arena_most_rank:
                progress = GetArenaRankProgress();
                break;
            case AchievementType.arena_some_most_rank:
                progress = GetArenaMoreRankProgress();
                break;
            case AchievementType.arena_some_win:
                progress = GetArenaMoreWinProgress();
                break;
            case AchievementType.arena_win:
                progress = GetArenaWinProgress();
                break;
            case AchievementType.artifact_all_level:
                progress = GetArtifactLvProgress();
                break;
            case AchievementType.astrogeddon_most_rank:
                progress = GetGalaxyRankProgress();
                break;
            case AchievementType.astrogeddon_win:
                progress = GetGalaxyWinProgress();
                break;
            case AchievementType.awake:
                progress = GetRoleAwakenProgress();
                break;
            case AchievementType.boss:
                progress = GetBossKillProgress();
                break;
            case AchievementType.cloth_parts_star:
                progress = GetStoleStarProgress(con.condition);
                break;
            case AchievementType.fb_all_star:
                progress = GetPveStarProgress();
                break;
            case AchievementType.fb_pass1:
                progress = GetPassPtLevelProgress();
                break;
            case AchievementType.fb_pass2:
                progress = GetPassJyLevelProgress();
                break;
            case AchievementType.fb_pass30:
                progress = GetPassEMLevelProgress();
                break;
            case AchievementType.fb_pass:
                progress = GetPassLevelProgress(con.condition);
                break;
            case AchievementType.fighting:
                progress = GetTeamFightingProgress();
                break;
            case AchievementType.guard_complete:
                progress = GetGuardAthenaPassProgress();
                break;
            case AchievementType.hero_star:
                progress = GetStarRoleProgress(con.condition);
                break;
            case AchievementType.heros:
                progress = GetHadRoleProgress(con.condition);
                break;
            case AchievementType.role_level:
                progress = GetUserLvProgress();
                break;
            case AchievementType.signal_cross_fight_most_rank:
                progress = GetHonourWarRankProgress();
                break;
            case AchievementType.statue:
                progress = GetStatueProgress(con.condition);
                break;
            case AchievementType.theatre:
                progress = GetPlotProgress(con.condition);
                break;
            case AchievementType.army_fight:
                progress = GetGuildFightAchieveProgress();
                break;
            case AchievementType.army_fight_bleed_rank:
                progress = GetGuildFightBleedProgress();
                break;
            case AchievementType.cross_army_fight_end_1:
                progress = GetGuildDefinitelyAchieveProgress(con.condition);
                break;
            case AchievementType.cross_army_fight_end_2:
                progress = GetGuildDefinitelyProgress(con.condition);
                break;
            case AchievementType.cross_army_fight:
                progress = GetGuildArmyFightProgress();
                break;
            case AchievementType.cross_army_fight_bleed_rank:
                progress = GetGuildArmyFightBleedRankProgress(con.condition);
                break;
            case AchievementType.active_year_gift_get:
                progress = GetYearGiftCountProgress();
                break;
            case AchievementType.active_year_gift_send_rank:
                progress = GetYearGiftRankProgress();
                break;
            case AchievementType.cross_team_fight_rank:
                progress = GetTeamServerWarRankProgress();
                break;
            case AchievementType.bloody_palace_rank:
                progress = GetBloodyPalaceProgress();
                break;
            case AchievementType.cross_arena_grad:
                progress = GetSummitProgress();
                break;
            case AchievementType.cross_arena_win:
                progress = GetSummitWinProgress();
                break;
            case AchievementType.cross_time_fight_final_rankin:
                progress = GetSTBRankProgress();
                break;
            case AchievementType.hero_up_star:
                // These checks are yes-or-no, so when met the progress is reported as condition[0]
                // so that it equals the display target.
                progress = IsFistStarUp() ? con.condition[0] : 0;
                break;
            case AchievementType.hero_liking_up:
                progress = IsFistLikingUp() ? con.condition[0] : 0;
                break;
        }
        return progress;
    }
    //判断某子类型是否可领取
    public bool IsOneTypeAchieveComp(string sid)
    {
        // Resolves the child-type config by id. A missing config gives false.
        AchievementChildTypeConfig con = GameConfig.get<AchievementChildTypeConfig>(sid);
        if (con == null)
            return false;
        return IsOneTypeAchieveComp(con);
    }
    //判断某子类型是否可领取
    public bool IsOneTypeAchieveComp(AchievementChildTypeConfig con)
    {
        if (con == null)
            return false;
        int progress = 0;
        // Each childID is an int turned into an achievement sid. Only state 1 counts, so already
        // completed children (state 2) do not make the type claimable.
        for (int i = 0; i < con.childID.Length; i++)
        {
            progress = GetOneAchieveState(con.childID[i].ToString());
            if (progress == 1)
                return true;
        }
        return false;

    }
    //判断某大类型是否可领
    public bool IsRootTypeAchieveComp(string id)
    {
        AchievementTypeConfig con = GameConfig.get<AchievementTypeConfig>(id);
        if (con == null)
            return false;
        return IsRootTypeAchieveComp(con);
    }

    //判断某大类型是否可领
    public bool IsRootTypeAchieveComp(AchievementTypeConfig con)
    {
        if (con == null)
            return false;
        bool isComp = false;
        // A root type is claimable when any of its child types is. The loop stops at the first one
        // found.
        for (int i = 0; i < con.childType.Length; i++)
        {
            isComp = IsOneTypeAchieveComp(con.childType[i]);
            if (isComp)
                return isComp;
        }
        return false;

    }
    //判断全部成就是否有可领取
    public bool IsAllAchieveRedPoint()
    {
        // When the achievement function is not open, no configs are scanned and false is returned.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AchieveMent))
            return false;
        Dictionary<string, ConfigData> typeDic = Config.getConfig<AchievementTypeConfig>();

        // The title model's red point is checked first. If it is set, the achievement configs are
        // not scanned.
        bool isComp = TitleModel.inst.IsRedPoint();
        if (isComp)
            return isComp;
        // Walks every root type config and returns true at the first claimable one.
        foreach (AchievementTypeConfig con in typeDic.Values)
        {
            isComp = IsRootTypeAchieveComp(con);
            if (isComp)
                return isComp;
        }
        return false;
    }

    //初始化所有成就数据
    public void InitAllAchievement(Dictionary<string, int> dic)
    {
        // Clearing and zero-filling every AchievementType value means the Get...Progress helpers
        // find a key for every type after this call.
        ProgressDic.Clear();
        foreach (AchievementType one in Enum.GetValues(typeof(AchievementType)))
        {
            if (!ProgressDic.ContainsKey(one))
                ProgressDic.Add(one, 0);
        }
        // These derived values read HadCompleteAchieveDic and other models as they are now, so
        // those must already be loaded for the counts to be right.
        InitPveStar();
        InitArtifactLv();
        InitStarRoleDic();
        InitStoleStar();
        InitRoleAwaken();
        InitStatueCount();
        InitCompleteCount(AcheiveRootType.adventure);
        InitCompleteCount(AcheiveRootType.developed);
        InitCompleteCount(AcheiveRootType.active);
        // The passed-in counts are applied last, so a key that matches a derived type (for example
        // awake) replaces the computed value. A null dic keeps the derived values only.
        if (dic != null)
        {
            foreach (string key in dic.Keys)
            {
                // Enum.Parse throws ArgumentException for a key that names no AchievementType
                // member. Keys after it are then left unapplied.
                AchievementType type = (AchievementType)Enum.Parse(typeof(AchievementType), key);
                InitAchievementCount(type, dic[key]);
            }
        }
    }

    public int GetAchieveCondition(AchievementConfig con)
    {
        // Gives the target number that matches each Is...Comp threshold. condition[0] is read
        // before the switch, so every config needs at least one condition entry, even types whose
        // target is the condition length.
        int condition = con.condition[0];
        // Pair-style conditions use element 1: hero_star [4, 2] gives target 2. The heros and
        // achievement lists use their length: three sids give 3. Theatre is fixed at 1.
        switch (con.conditionType)
        {
            case AchievementType.theatre:
                condition = 1;
                break;
            case AchievementType.statue:
                condition = con.condition[1];
                break;
            case AchievementType.hero_star:
                condition = con.condition[1];
                break;
            case AchievementType.cloth_parts_star:
                condition = con.condition[1];
                break;
            case AchievementType.heros:
                condition = con.condition.Length;
                break;
            case AchievementType.achievement:
                condition = con.condition.Length;
                break;
            case AchievementType.fb_pass:
                condition = con.condition[1];
                break;
            case AchievementType.achievementChild:
                condition = con.condition[1];
                break;
            case AchievementType.army_fight:
                condition = con.condition[0];
                break;
            case AchievementType.cross_army_fight_end_1:
                condition = con.condition[0];
                break;
            case AchievementType.cross_army_fight_end_2:
                condition = con.condition[0];
                break;
        }
        return condition;
    }
}
