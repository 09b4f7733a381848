/*
 * Holds the data for the Hades invasion module. Bosses are grouped into stages keyed by difficulty
 * row, and each stage has its open weekdays and bosses keyed by position. Damage-reward tiers are
 * built from config, while kill rewards and stacked boss buffs are kept in separate collections.
 * The model works out the game weekday with a 05:00 rollover, which rows are unlocked today, the
 * remaining attempts, and red-dot flags from attempts and claimable rewards. HadesBossInfo writes
 * into HadesInvasionModel.Inst while it is being constructed, so the model must already resolve
 * through Facade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HadesBossStage
{
    public int id;

    public List<int> openDays;

    /// <summary>
    /// Bosses of this stage keyed by their position slot.
    /// </summary>
    public Dictionary<int, HadesBossInfo> boosInfos;

    public LevelRowIndex row;

    public HadesBossStage()
    {
        boosInfos = new Dictionary<int, HadesBossInfo>();
    }
}

public class HadesBossInfo
{
    public string id;

    public string sceneId;

    public double hp;

    public double maxHp;

    public HadesInvasionBossConfig baseData;

    public List<HadesInvasionBossBuffConfig> buffs;

    public int pos;

    public LevelRowIndex row;

    public string IconPath;

    /// <summary>
    /// 0 means the kill award can be claimed and 2 means it has been claimed; any other value
    /// counts as neither.
    /// </summary>
    public int KillAwardState = 0;

    //是否可以领取
    public bool CanGetKillAward
    {
        get
        {
            return KillAwardState == 0;
        }
    }

    public bool IsGetKillAward
    {
        get
        {
            return KillAwardState == 2;
        }
    }

    public void GetAward()
    {
        KillAwardState = 2;
    }

    /// <summary>
    /// Shows the dead text when hp is zero or less, otherwise hp/maxHp×100 rounded; e.g. hp 50,
    /// maxHp 200 gives "25%". If rounding leaves a living boss at 0 or below, 1 is shown instead of
    /// 0%.
    /// </summary>
    public string HpPercentStr
    {
        get
        {
            string str = Lang.get("HadesInvasion_boss_dead");
            if (hp > 0)
            {
                double value = hp / maxHp * 100;
                value = FMath.Round(value, 2);
                if (value <= 0)
                    value = 1;
                str = string.Concat(value, "%");
            }
            return str;
        }
    }

    /// <summary>
    /// 属性格式化
    /// </summary>
    /// <returns></returns>
    public string GetAddProp(string textColor)
    {
        // Fixed bonuses come first, then percent bonuses, formatted in the given colour.
        string str = PropAddUtils.GetPropStr(baseData.fixProp, false, textColor);
        str += PropAddUtils.GetPropStr(baseData.percentProp, true, textColor);
        return str;
    }

    /// <summary>
    /// Loads the boss config by sid, and buffs stays null when the config lists none. Each buff id
    /// is also added once to the model's AllTypeBuffs, skipping ids already present.
    /// </summary>
    public HadesBossInfo(string sid, int postion)
    {
        id = sid;
        pos = postion;
        baseData = GameConfig.get<HadesInvasionBossConfig>(sid);
        if (baseData.buffs != null && baseData.buffs.Length > 0)
        {
            buffs = new List<HadesInvasionBossBuffConfig>();
            for (int i = 0; i < baseData.buffs.Length; i++)
            {
                string buffId = baseData.buffs[i];
                buffs.Add(GameConfig.get<HadesInvasionBossBuffConfig>(buffId));

                if (!HadesInvasionModel.Inst.AllTypeBuffs.Contains(buffId))
                {
                    HadesInvasionModel.Inst.AllTypeBuffs.Add(buffId);
                }
            }
        }
    }
}

public class HadesBossBuffData
{
    /// <summary>
    /// Stack count of this buff, starting at 1 on creation.
    /// </summary>
    public int count;
    public HadesInvasionBossBuffConfig baseData;
    public HadesBossBuffData(HadesInvasionBossBuffConfig cfg)
    {
        baseData = cfg;
        count = 1;
    }

    public string PropChangeStr
    {
        get
        {
            string str = Lang.get("HadesInvasion_buff_prop");
            for (int i = 0; i < baseData.percentProp.Length; i++)
            {
                string proName = baseData.percentProp[i][0];
                // The per-stack percentage is multiplied by count and by 100; e.g. 0.05 with count
                // 3 shows 15. Entries are joined with commas.
                double value = PropAddUtils.GetPercentProp(baseData.percentProp[i]) * count * 100;
                if (i > 0) str += ",";
                str += Lang.get(proName) + Lang.get("HadesInvasion_buff_prop_down") + value + "%";
            }
            return str;
        }
    }
}

public class HadesHurtData
{
    public HadesInvasionHurtAwardConfig baseData;

    //0:不可领取;1:可以领取;2:已经领取
    public int AwardState = 1;

    public HadesHurtData(HadesInvasionHurtAwardConfig cfg)
    {
        baseData = cfg;
    }

    //是否可以领取
    public bool CanGetAward
    {
        get
        {
            // Claimable once accumulated damage reaches this tier's threshold and it has not been
            // claimed yet.
            if (HadesInvasionModel.Inst.TotalHurt >= baseData.Hurt && AwardState != 2)
                return true;
            return false;
        }
    }

    public bool IsGetAward
    {
        get
        {
            return AwardState == 2;
        }
    }

    public void GetAward()
    {
        AwardState = 2;
    }

    public void Revert()
    {
        // Returns the tier to unclaimed, so CanGetAward again depends only on TotalHurt.
        AwardState = 1;
    }
}

/// <summary>
/// 降妖伏魔Module数据
/// </summary>
public class HadesInvasionModel: BaseModel
{
    /// <summary>
    /// Set true by the controller after Hades info is received.
    /// </summary>
    public bool IsHadesOpen = false;
    public int CurrentDay;

    /// <summary>
    /// 总伤害量
    /// </summary>
    public long TotalHurt;//当前积累总伤

    /// <summary>
    /// 伤害奖励
    /// </summary>
    public List<HadesHurtData> HurtDatas;//伤害奖励

    /// <summary>
    /// 击杀奖励
    /// </summary>
    public List<HadesBossInfo> KillBossDatas;

    /// <summary>
    /// 击杀奖励Buff数据
    /// </summary>
    public Dictionary<string, HadesBossBuffData> KillBossBuffDatas;

    public List<string> AllTypeBuffs;//所有出现过的Buff 模型显示的时候用

    /// <summary>
    /// 角色使用数量
    /// </summary>
    public Dictionary<string, int> RolesUseCount;//角色使用次数

    public int UseNum;//今日已使用次数
    public int TotalNum;//今日可使用次数

    public Dictionary<LevelRowIndex, HadesBossStage> BossDic;

    public int RoleMaxBattleCount;//角色最大可使用次数;//

    public HadesInvasionConfig FinalAward;

	public LevelRowIndex CurrentIndex = LevelRowIndex.None;

    /// <summary>
    /// Resolved through Facade on every access rather than cached.
    /// </summary>
    public static HadesInvasionModel Inst
    {
        get
        {
            return Facade.getModuleModel<HadesInvasionController, HadesInvasionModel>();
        }
    }

    public HadesInvasionModel()
    {
        BossDic = new Dictionary<LevelRowIndex, HadesBossStage>();
        HurtDatas = new List<HadesHurtData>();
        RolesUseCount = new Dictionary<string, int>();
        KillBossDatas = new List<HadesBossInfo>();
        KillBossBuffDatas = new Dictionary<string, HadesBossBuffData>();
        AllTypeBuffs = new List<string>();
        // The role attempt cap is parsed from the txt of config entry "2", and entry "3" holds the
        // final award.
        RoleMaxBattleCount = GameConfig.get<HadesInvasionConfig>("2").txt.ToInt();
        FinalAward = GameConfig.get<HadesInvasionConfig>("3");
        var dic = Config.getConfig<HadesInvasionHurtAwardConfig>();
        // One damage tier per hurt-award config entry, in the dictionary's enumeration order.
        foreach (var item in dic.Values)
        {
            HadesInvasionHurtAwardConfig cfg = (HadesInvasionHurtAwardConfig)item;
            HurtDatas.Add(new HadesHurtData(cfg));
        }
    }

    //今天星期几
    public int GetTodayWeek()
    {
        // Returns 1–7 for Monday–Sunday, but a game day runs until 05:00. For example, Monday
        // 03:00 gives 7, Sunday 03:00 gives 6 and Tuesday 04:59 gives 1.
        var day = (int)STime.getNowDateTime().DayOfWeek;
        if (STime.getNowDateTime().Hour >= 5)
        {
            if (day == 0) return 7;
            return day;
        }
        else
        {
            if (day == 0)
            {
                return 6;
            }
            else if (day == 1)
            {
                return 7;
            }
            else
                return day - 1;
        }
    }

    public bool IsWeekResult()
    {
        int dayOfWeek = STime.OnGetDayOfWeek();
        int hour = STime.getNowDateTime().Hour;
        int min = STime.getNowDateTime().Minute;
        // True while STime.OnGetDayOfWeek reports 1 and the time is before 05:01; 05:00 is still
        // inside and 05:01 is not.
        if (dayOfWeek == 1 && hour >= 0 && (hour < 5 || hour == 5 && min < 1))
        {
            return true;
        }
        return false;
    }

    public LevelRowIndex GetDayRow()
    {
        int day = GetTodayWeek();
        LevelRowIndex index = LevelRowIndex.First;
        // Takes the first stage in enumeration order whose openDays includes today, and falls back
        // to First when none match.
        foreach (var item in BossDic)
        {
            if (item.Value.openDays.Contains(day))
            {
                index = item.Key;
                break;
            }                
        }
        return index;
    }

    //检查当前难度是不是已经开放
    public bool CheckRowOpen(LevelRowIndex row)
    {
        var index = GetDayRow();
        // Rows are compared by enum order, so any row above today's row is treated as locked.
        if (row > index)
        {
            return false;
        }
        return true;
    }

    //获取剩余可挑战次数
    public int GetUseableNum()
    {
        return TotalNum - UseNum;
    }

    //检查是否可挑战
    public bool CheckCanFight()
    {
        return UseNum < TotalNum;
    }

    public HadesBossStage GetBossStageInfo(LevelRowIndex row)
    {
        if (BossDic.ContainsKey(row))
        {
            return BossDic[row];
        }
        return null;
    }

    public HadesBossInfo GetBossInfo(LevelRowIndex row, int pos)
    {
        if (BossDic.ContainsKey(row) && BossDic[row].boosInfos.ContainsKey(pos))
        {
            return BossDic[row].boosInfos[pos];
        }
        return null;
    }

    /// <summary>
    /// Matches on the stage id rather than the row key, returning the first stage's boss at that
    /// position.
    /// </summary>
    public HadesBossInfo GetBossInfoById(int id, int pos)
    {
        foreach (var item in BossDic.Values)
        {
            if (item.id == id)
            {
                if (item.boosInfos.ContainsKey(pos))
                {
                    return item.boosInfos[pos];
                }
                
            }
        }
        return null;
    }

    //检查是否当前难度是可挑战还是显示奖励
    public bool GetTrialHadesRed()
    {
        // The red dot is on if attempts remain, otherwise if any damage tier or kill award is
        // claimable; later checks run only when earlier ones fail.
        bool result = CheckCanFight();

        if (result == false)
        {
            result = CheckHurtAwardGet();
        }

        if (result == false)
        {
            result = CheckBossAwardGet();
        }

        return result;
    }

    /// <summary>
    /// 检查当前是不是显示奖励界面
    /// </summary>
    /// <returns></returns>
    public bool GetHadesMainViewAwardRed()
    {
        // Same as GetTrialHadesRed but ignores remaining attempts, so only claimable rewards light
        // it.
        bool result = CheckHurtAwardGet();
        if (result == false)
        {
            result = CheckBossAwardGet();
        }
        return result;
    }

    //检查是否还有伤害奖励可领取
    public bool CheckHurtAwardGet()
    {
        for (int i = 0; i < HurtDatas.Count; i++)
        {
            if (HurtDatas[i].CanGetAward)
            {
                return true;
            }
        }
        return false;
    }

    //检查是否还有击杀奖励可领取
    public bool CheckBossAwardGet()
    {
        for (int i = 0; i < KillBossDatas.Count; i++)
        {
            // Any boss still in state 0 makes the kill-reward flag true.
            if (KillBossDatas[i].CanGetKillAward)
            {
                return true;
            }
        }
        return false;
    }
}
