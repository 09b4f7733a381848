/*
 * Holds the boss fight state that the main view reads: the selected boss and difficulty, the
 * remaining free challenges and the passed boss difficulties. It also provides helpers that derive
 * today's boss from the clock, with the boss day rolling over at 05:00. Difficulties are addressed
 * by keys that join the boss id and the difficulty number, such as "32". Setting the remaining
 * challenges dispatches BossFightNumChange so that views can refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BossFightModel : BaseModel
{
    public static BossFightModel inst
    {
        get { return Facade.getModuleModel<BossFightController, BossFightModel>(); }
    }

    /// <summary>
    /// 0 means no boss is stored. The main view resyncs a nonzero value from an earlier day to
    /// today's id.
    /// </summary>
    public int CurrentBossId;
    /// <summary>
    /// 当前难度
    /// </summary>
    public int CurrentDiffcult;
    //剩余免费挑战次数
    private int _LeftChallegeTimes;
    public int LeftChallegeTimes
    {
        get
        {
            return _LeftChallegeTimes;
        }
        set
        {
            // The setter always dispatches BossFightNumChange with the new value, even when the
            // value has not changed.
            _LeftChallegeTimes = value;
            GlobalEvent.dispatch(eEventName.BossFightNumChange, _LeftChallegeTimes);
        }
    }

    // 玩家已挑战的boss难度区间 在
    public List<string> HasFightBossList = new List<string>();
    public Dictionary<string, int> HasFightBossMostDifDic = new Dictionary<string, int>(); 
    public Dictionary<string, int> BossFightRewardDifDic = new Dictionary<string, int>();
    //首次通关boss
    public bool IsFirstPass = false;
    //请求领取的boss奖励难度
    public int m_RewardDifficulty = 0;
   
    // 当前boss
    public int MinDifCount;
    public int MaxDifCount;

    public DateTime m_today = DateTime.Today;

    /// <summary>
    /// Returns the highest of today's boss's difficulties whose level requirement the player meets, or 0 if none.
    /// Reward keys join the boss id and the difficulty, e.g. boss 3 and difficulty 2 give "32".
    /// </summary>
    public int GetCurrentBossMaxDif()
    {
        int result=0;

        int count = GetDiffLevelCount(GetTodayBossLevelId());
        for (int i = 1; i <= count; ++i)
        {
            var cfg = Config.get<BossFightReward>(GetTodayBossLevelId() + i.ToString());

            //cfg.level 是等级限制 UserInfoModel.inst.Lv 是玩家等级
            if (UserInfoModel.inst.Lv >= cfg.level)
            {
                result = i;
            }
        }

        return result;
    }

    /// <summary>
    /// Maps the day of the week (Sunday is 0) to boss ids, Monday 1 through Sunday 7, with each day
    /// starting at 05:00. Wednesday at 04:00 gives 2, and Monday at 04:00 gives 7.
    /// </summary>
    public int GetTodayBossLevelId()
    {
        var day = (int) STime.getNowDateTime(0).DayOfWeek;
        if (STime.getNowDateTime(0).Hour >= 5)
        {
            if (day == 0) return 7;
            else return day;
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
            {
                return day - 1;
            }
        }

    }

    public string GetTomorrowBossId()
    {
        var today = this.GetTodayBossLevelId();
        // Wraps around: after boss 7 comes "1".
        return today + 1 > 7 ? "1" : (today + 1).ToString();
    }

    public int GetMaxChallengeTimes()
    {
         var costDes =  GameConfig.get<ArenaCostConfig>("4");
         // Uses the first vipArr entry of cost config 4, or 3 when that config is missing or its
         // array is empty.
         return costDes != null && costDes.vipArr.Length > 0 ? costDes.vipArr[0] : 3;
    }

    public int GetPhysicalCost()
    {
        var costDes = GameConfig.get<ArenaCostConfig>("5");
        // Uses the first cost of config 5, or 6 when it is missing or empty.
        return costDes != null && costDes.costs.Length > 0 ? costDes.costs[0] : 6;
    }

    /// <summary>
    /// 未通关返回false;
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckPass(string id)
    {
        // Expects a joined key such as "32"; a bare boss id matches only if it was stored that
        // way.
        return HasFightBossList.Contains(id);
    }

    //获取boss已通难度
    public int GetDiffPassLevelIndex(BossFightConfig config)
    {
        return GetDiffPassLevelIndex(config.id);
    }
    //获取boss已通难度
    public int GetDiffPassLevelIndex(string bossIndex)
    {
        // Checks keys from the highest difficulty down and returns the first passed difficulty
        // minus one, which makes it 0-based; it returns -1 if none has been passed. Example: boss
        // 3 with three difficulties and "31" and "32" passed returns 1.
        int index = 0;
        //从大到小遍历
        int count = GetDiffLevelCount(bossIndex.ToInt());
        for (int i = count; i >= 1; --i)
        {
            if (CheckPass(bossIndex+i))
            {
                index = i;
                break;
            }
        }
        index--;
        return index;
    }

    public int GetDiffLevelCount(BossFightConfig config)
    {
        return GetDiffLevelCount(config.id.ToInt());
    }

    /// <summary>
    /// 获取某关难度boss
    /// </summary>
    /// <param name="bossIndex"></param>
    /// <returns></returns>
    public int GetDiffLevelCount(int bossIndex)
    {
        // Counts reward entries whose bossID matches. It stops at the first mismatch after a
        // match, so only the first run of adjacent entries for that boss is counted.
        int count = 0;
        //统计次数
        Dictionary<string, ConfigData> dict = Config.getConfig<BossFightReward>();
        BossFightReward config;
        foreach (KeyValuePair<string, ConfigData> kv in dict)
        {
            config = kv.Value as BossFightReward;
            if (config.bossID.Equals(bossIndex))
            {
                count++;
            }
            else
            {
                if (count > 0)
                {
                    break;
                }
            }
        }
        return count;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Only the passed list is cleared; every other field keeps its value.
        if (HasFightBossList!=null)
        {
            HasFightBossList.Clear();
        }

    }

}
