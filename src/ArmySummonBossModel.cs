/*
 * Holds client-side state for the summon-boss mode: summon and fight counters, kill and award
 * records, and m_SummonBossDic of ArmySummonBossInfo built from ArmySummonBossConfig. Lookups scan
 * that dictionary by baseData.index, stage or bossSid. Request methods forward to
 * ArmySummonBossNet; on success some of them mark entries (summoned, reward taken) before the
 * optional callback runs. Instance is resolved lazily from ArmyTrialModel's m_SummonBossModel and
 * reset by Dispose.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmySummonBossModel : BaseModel, IIconTips
{
    /// <summary>
    /// Caches the model taken from the ArmyTrialController module. After Dispose sets it to null,
    /// the next Instance access fetches it again.
    /// </summary>
    private static ArmySummonBossModel instance;
    public static ArmySummonBossModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Facade.getModuleModel<ArmyTrialController, ArmyTrialModel>().m_SummonBossModel;
            }
            return instance;
        }
    }


    public int ActivityID;                            // 活动ID
    public int ActivityLv;                            // 活动等级

    public int MaxSummonCount = 0;                    // 召唤次数
    public int UsedSummonCount = 0;                   // 已召唤次数

    public int MaxFightCount = 0;                     // 玩法挑战次数
    public int CurrentFightCount = 0;                 // 已挑战次数

    public int MaxRolesCount = 0;

    /// <summary>
    /// Keyed by ArmySummonBossInfo.id. Each id is added once by InitSummonBossDic, and the battle
    /// and request methods index into it directly.
    /// </summary>
    public Dictionary<string, ArmySummonBossInfo> m_SummonBossDic = new Dictionary<string, ArmySummonBossInfo>();               // Boss

    public List<AwardData> m_HaveConsumeList = new List<AwardData>();                                                          // 已领取奖励

    public Dictionary<string, int> m_AlreadyGetRewardList = new Dictionary<string, int>();                                    // 已领取奖励

    public Dictionary<int, int> m_AlreadySummonList = new Dictionary<int, int>();                                               // 已召唤列表

    /// <summary>
    /// Keyed by position index as a string, with the list of stages killed at that position.
    /// GetBossInfoWithIndex uses the highest listed stage to pick the next boss.
    /// </summary>
    public Dictionary<string, List<int>> m_AlreadyKilledList = new Dictionary<string, List<int>>();                           // 击杀列表

    public ArmySummonBossInfo m_CurrentBossInfo;                          // 当前已召唤Boss

    public int m_CurrentBossIndex = 2;                                    // 当前战斗BOSSinde

    public long TotalHurt = 0;                                            // 总伤害值

    public bool LogShowAwarad = false;

    public List<AwardData> CurrentBattleAwards = new List<AwardData>();                // 战斗产生的奖励（可领取奖励）

    public List<ReportMessageInfo> m_ReportMessage = new List<ReportMessageInfo>();        // 战报消息(4条保留四条，新的上来，旧的挤走)

    public long CurrentBattleHurt = 0;                                                     // 当前战斗伤害值

    public string CurrentBossViewId;

    public const int MAXSAVECOUNT = 6;

    public override void Dispose()
    {
        base.Dispose();
        // Clears the static cache so a later Instance read fetches the module's current model.
        instance = null;
    }

    /// <summary>
    /// Returns 1 as soon as any boss is Fighting or has awardState 0, and 0 otherwise, including
    /// for an empty dictionary. The args are not read.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        foreach (KeyValuePair<string, ArmySummonBossInfo> p in m_SummonBossDic)
        {
            if (p.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
            {
                return 1;
            }
            else
            {
                if (p.Value.awardState == 0)
                {
                    return 1;
                }
            }
        }
        return 0;
    }

    public bool IsFighting()
    {
        // Returns true if at least one boss in the dictionary is in the Fighting state.
        foreach (KeyValuePair<string, ArmySummonBossInfo> p in m_SummonBossDic)
        {
            if (p.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Remaining fights as max minus used. For example, 5 and 2 give 3. The value is not clamped,
    /// so it goes negative when the used count exceeds the max.
    /// </summary>
    public int SurplusCount
    {
        get
        {
            return MaxFightCount - CurrentFightCount;
        }
    }

    public int SurplusSummonCount
    {
        get
        {
            // Remaining summons. SummonBoss raises UsedSummonCount on success, so 3 max and 1 used
            // leaves 2, then 1 after the next summon.
            return MaxSummonCount - UsedSummonCount;
        }
    }

    /// <summary>
    /// Init召唤BOSS列表
    /// </summary>
    public void InitSummonBossDic(bool isClearDic = false)
    {
        Dictionary<string, ConfigData> dic = new Dictionary<string, ConfigData>();

        // Builds one ArmySummonBossInfo per config row.
        dic = Config.getConfig<ArmySummonBossConfig>();

        // Without clearing, existing entries keep their runtime state and only ids not yet present
        // are added. With clearing, every entry is rebuilt fresh from config.
        if (isClearDic)
        {
            m_SummonBossDic.Clear();
        }
        foreach (var item in dic)
        {
            ArmySummonBossInfo bossInfo = new ArmySummonBossInfo(item.Value);
            if (!m_SummonBossDic.ContainsKey(bossInfo.id))
            {
                m_SummonBossDic.Add(bossInfo.id, bossInfo);
            }
        }
    }

    /// <summary>
    /// HP扣血
    /// </summary>
    /// <param name="bossInfo"></param>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    public void SetSummonBossBattleDic(ArmySummonBossBattleInfo bossInfo, int index, int stage = 1)
    {
        string bossKey = string.Empty;
        foreach (var item in m_SummonBossDic)
        {
            // No break here, so when several entries share index and stage the last one enumerated
            // wins. With no match the indexer is given string.Empty and throws
            // KeyNotFoundException when that key is absent.
            if (item.Value.baseData.index == index && item.Value.baseData.stage == stage)
            {
                bossKey = item.Key;
            }
        }

        m_SummonBossDic[bossKey].currentBattleInfo = bossInfo;
    }

    /// <summary>
    /// HP扣血
    /// </summary>
    /// <param name="bossInfo"></param>
    /// <param name="bossID"></param>
    public void SetSummonBossBattleDic(ArmySummonBossBattleInfo bossInfo, string bossID)
    {
        string bossKey = string.Empty;
        foreach (var item in m_SummonBossDic)
        {
            // This overload stops at the first entry whose bossSid matches. A missing id ends in
            // the same indexer lookup as the other overload.
            if (item.Value.baseData.bossSid == bossID)
            {
                bossKey = item.Key;
                break;
            }
        }

        m_SummonBossDic[bossKey].currentBattleInfo = bossInfo;
    }

    /// <summary>
    /// 获得CurrentInfo
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public ArmySummonBossInfo GetBossInfoWithID(string itemID)
    {
        // A null or empty id gives null; otherwise it is a direct key lookup, also null when
        // absent.
        if (string.IsNullOrEmpty(itemID))
        {
            return null;
        }

        ArmySummonBossInfo bossInfo = null;
        if (m_SummonBossDic.TryGetValue(itemID, out bossInfo))
        {
            return bossInfo;
        }

        return null;
    }

    /// <summary>
    /// 通过BossID获得Boss
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public ArmySummonBossInfo GetBossInfoWithBossID(string itemID, int stage = 1)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return null;
        }

        foreach (var item in m_SummonBossDic)
        {
            // Needs both bossSid and stage to match, with stage defaulting to 1, and returns the
            // first such entry in enumeration order.
            if (item.Value.baseData.bossSid.Equals(itemID) && item.Value.baseData.stage == stage)
            {
                return item.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 获得同位置IDList
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public List<string> GetBossID(int index, int stage = -1)
    {
        List<string> list = new List<string>();

        // A stage of -1 means any stage: every key at the position is returned. Otherwise only
        // keys at that exact stage are returned. With no match the list is empty, not null.
        if (stage == -1)
        {
            foreach (var item in m_SummonBossDic)
            {
                if (item.Value.baseData.index == index)
                {
                    list.Add(item.Key);
                }
            }
        }
        else
        {
            foreach (var item in m_SummonBossDic)
            {
                if (item.Value.baseData.index == index && item.Value.baseData.stage == stage)
                {
                    list.Add(item.Key);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// 获得同位置Info
    /// </summary>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    /// <returns></returns>
    public ArmySummonBossInfo GettBossInfoWithIndexStage(int index, int stage = 1)
    {
        int keyNum = index + 1;

        // Returns the first entry at the given position and stage, with stage defaulting to 1, or
        // null.
        foreach (var item in m_SummonBossDic)
        {
            if (item.Value.baseData.index == index && item.Value.baseData.stage == stage)
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 通过位置和阶数获得需要召唤的BOSS
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ArmySummonBossInfo GetBossInfoWithIndex(int index)
    {
        ArmySummonBossInfo curInfo = null;

        List<int> indexList = new List<int>();
        int resultStage = 0;
        // Finds the highest stage already killed at this position, using 0 when nothing is
        // recorded. For example, kills [1, 3] give 3, so stage 4 is tried first. If config has no
        // stage 4, stage 3 is used; no kills means stage 1.
        if (m_AlreadyKilledList.TryGetValue(index.ToString(), out indexList))
        {
            for (int i = 0; i < indexList.Count; i++)
            {
                resultStage = resultStage < indexList[i] ? indexList[i] : resultStage;
            }
        }
        else
        {
            resultStage = 0;
        }

        curInfo = GetBossInfoWithIndexStage(index, resultStage + 1);
        if (curInfo == null)
        {
            curInfo = GetBossInfoWithIndexStage(index, resultStage);
        }

        // A boss currently Fighting at this position overrides the stage-based choice, whatever
        // its stage.
        foreach (var item in m_SummonBossDic)
        {
            if (item.Value.currentStatus == ArmySummonBossInfo.SummonBossStatus.Fighting && item.Value.baseData.index == index)
            {
                curInfo = item.Value;
            }
        }

        return curInfo;
    }

    /// <summary>
    /// 获得当前index
    /// </summary>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    /// <returns></returns>
    public ArmySummonBossInfo GetBossInfoWithIndexStage(int index, int stage)
    {
        foreach (var item in m_SummonBossDic)
        {
            if (item.Value.baseData.index == index && item.Value.baseData.stage == stage)
            {
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 获得对应阶数Boss的位置ID
    /// </summary>
    /// <param name="stage"></param>
    /// <returns></returns>
    public List<int> GetBossIndexWithStage(int stage)
    {
        // Lists the position of every entry at the given stage. A position appears more than once
        // if several entries share it at that stage.
        List<int> indexInfo = new List<int>();
        foreach (var item in m_SummonBossDic)
        {
            if (item.Value.baseData.stage == stage)
            {
                indexInfo.Add(item.Value.baseData.index);
            }
        }

        return indexInfo;
    }

    /// <summary> 
    /// 挑战
    /// </summary>
    /// <param name="bossID"></param>
    /// <param name="stage"></param>
    /// <param name="array"></param>
    /// <param name="callBack"></param>
    public void Fight(string bossID, int stage, string array, CallBack<ErlArray> callBack = null)
    {
        // An empty boss id or array string returns without a request and without invoking the
        // callback. Otherwise the callback gets the server reply as an ErlArray.
        if (string.IsNullOrEmpty(bossID) || string.IsNullOrEmpty(array))
        {
            return;
        }
        GameNetBase.getNet<ArmySummonBossNet>().SummonBossFight(bossID, stage, array, (msg) =>
        {

            if (callBack != null)
            {
                callBack(msg);
            }
        });
    }

    /// <summary>
    /// 第一次请求BOSS信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    /// <param name="callBack"></param>
    public void GetBossInfo(string bossID, int index, int stage, CallBack callBack = null)
    {
        if (string.IsNullOrEmpty(bossID))
        {
            return;
        }

        // Only forwards the request. This method changes no model state itself and runs the
        // callback after the net layer's completion.
        GameNetBase.getNet<ArmySummonBossNet>().GetBossInfo(bossID, index, stage, () =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// 请求BOSS回顾信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    /// <param name="callBack"></param>
    public void GetBossReviewInfo(string bossID, int index, int stage, CallBack callBack = null)
    {
        if (string.IsNullOrEmpty(bossID))
        {
            return;
        }

        // Same pattern as GetBossInfo, for the review request.
        GameNetBase.getNet<ArmySummonBossNet>().GetReviewBossInfo(bossID, index, stage, () =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// 设置Boss 血量
    /// </summary>
    /// <param name="hp"></param>
    /// <param name="callBack"></param>
    public void SetBossHP(string bossID, double hp, CallBack callBack = null)
    {
        if (string.IsNullOrEmpty(bossID))
        {
            return;
        }

        // Indexes the dictionary directly, so the id must exist and its currentBattleInfo must
        // already be set (for example via SetSummonBossBattleDic). The callback then runs
        // synchronously.
        m_SummonBossDic[bossID].currentBattleInfo.hp = hp;

        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// 获得已击杀奖励
    /// </summary>
    /// <param name="itemID"></param>
    /// <param name="index"></param>
    /// <param name="stage"></param>
    /// <param name="callBack"></param>
    public void GetKillReward(string itemID, int index, int stage, CallBack callBack = null)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return;
        }
        // The server request identifies the boss by index and stage only. itemID is used just to
        // flag the local entry once the reward call succeeds.
        GameNetBase.getNet<ArmySummonBossNet>().GetKillReward(index, stage, () =>
        {
            m_SummonBossDic[itemID].alreadyGetFlag = true;

            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// 召唤BOSS
    /// </summary>
    public void SummonBoss(string bossID, int index, int stage, CallBack callBack = null)
    {
        if (string.IsNullOrEmpty(bossID))
        {
            return;
        }
        // On success the entry is marked summoned, the used count rises by one and it becomes
        // m_CurrentBossInfo. A failed request leaves all three unchanged here.
        GameNetBase.getNet<ArmySummonBossNet>().SummonBoss(index, stage, () =>
        {
            m_SummonBossDic[bossID].alreadySummon = true;
            ++UsedSummonCount;

            m_CurrentBossInfo = m_SummonBossDic[bossID];

            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// 获得伤害排行榜
    /// </summary>
    /// <param name="callBack"></param>
    public void GetHurtRank(CallBack callBack = null)
    {
        // Forwards the rank request and runs the optional callback when the net layer completes
        // it.
        GameNetBase.getNet<ArmySummonBossNet>().GetHurtRank(() =>
        {
            if (callBack != null)
            {
                callBack();
            }
        });
    }

}
