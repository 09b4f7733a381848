/*
 * Holds the lottery activity state: activity timing, scores, remaining and free counts, and the
 * current reward data. The shown config row is found on first use and cached. IsOpen and
 * m_LotteryEndTime both derive from m_ActivityData, and AddLotteryScore works out the new
 * accumulated score from a batch of drawn items.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaintiaLotteryModel : BaseModel
{

    public static SaintiaLotteryModel Inst
    {
        get
        {
            return Facade.getModuleModel<SaintiaLotteryController, SaintiaLotteryModel>();
        }
    }

    #region 基础数据
    //活动数据
    public ActivityData m_ActivityData;

    /// <summary>
    /// 奖励 货币 大奖分数 每次增加分数 剩余次数 这些数据有时间限制
    /// </summary>
    private SaintiaLotteryRoleConfig lotteryRoleData;

    //当前累积积分
    public int m_CurLotteryScore;

    //达到累积大奖所需积分
    public int m_MaxLotteryScore;
    //大奖一次增加的积分
    public int m_EachAddScore;

    //抽奖剩余次数
    public int m_CurRemianCount;

    //剩余免费次数
    public int m_CurFreeCount;
    //抽奖货币类型
    public Def.GoodsResType m_LotteryCostType;

    //购买一次奖励物品sid
    public int m_BuyOneAward;
    //购买十次奖励物品sid 非完整一组特殊奖励
    public int m_BuyTenAward;


    /// <summary>
    /// 经计算得到： 最新的抽奖奖励数据
    /// </summary>
    public Dictionary<int, AwardData> m_LotteryRewardData;

    /// <summary>
    /// 【服务器】key: 展示index value:抽奖库的奖励ID， 用于全服广播
    /// Broadcast: 抽到特殊奖励的列表
    /// </summary>
    public List<int> m_LotterySpeList;




    public SaintiaLotteryRoleConfig m_LotteryRoleData
    {
        get
        {
            if (lotteryRoleData != null)
                return lotteryRoleData;

            // Only a non-null result is cached; until a row with isShow is found, every access
            // rescans the table. With several shown rows, the last one enumerated wins.
            Dictionary<string, ConfigData> dic = Config.getConfig<SaintiaLotteryRoleConfig>();
            foreach (ConfigData item in dic.Values)
            {
                SaintiaLotteryRoleConfig data = item as SaintiaLotteryRoleConfig;
                if (!data.isShow)
                    continue;
                lotteryRoleData = data;
            }
            return lotteryRoleData;
        }
    }

    public long m_LotteryEndTime
    {
        get
        {
            // Returns 0 without activity data; otherwise startTime + operationTime, the same end
            // time IsOpen tests against.
            if (m_ActivityData == null)
                return 0;

            return m_ActivityData.startTime + m_ActivityData.operationTime;
        }
    }

    /// <summary>
    /// 活动是否已经结束。 判断时间
    /// </summary>
    /// <returns></returns>
    public bool IsOpen
    {
        get
        {
            if (m_ActivityData == null)
                return false;

            long unixTime = STime.getNowUnixTime();
            // Open only while now is strictly before the end time; at the end second it already
            // counts as closed.
            if (m_ActivityData.startTime + m_ActivityData.operationTime > unixTime)
            {
                return true;
            }
            return false;
        }
    }

    #endregion

    #region 红点提示
    /// <summary>
    /// 检测运营活动抽唢呐红点提示
    /// </summary>
    public bool CheckRed()
    {
        return m_CurFreeCount > 0;
    }
    #endregion

    #region 核心算法
    /// <summary>
    /// 累积积分
    /// 已经考虑：
    /// 1：增加积分考虑翻倍问题
    /// 2:多余积分保留(多余的积分 取余)
    /// </summary>
    /// <param name="curScore">当前积分</param>
    /// <param name="index">参与抽奖的道具</param>
    /// <returns>最新的积分数值</returns>
    public int AddLotteryScore(int curScore, int index)
    {
        List<int> list = new List<int>();
        list.Add(index);
        return AddLotteryScore(curScore, list);
    }

    public int AddLotteryScore(int curScore, List<int> list)
    {
        int score = 0;

        //存在特殊道具判定
        int isSpecilItemIndex = GameUtils.CheckElementRepeat(list, m_LotterySpeList);
        // A non-negative result from CheckElementRepeat replaces the score outright with that
        // value times m_EachAddScore, discarding curScore; otherwise each item in the list adds
        // m_EachAddScore.
        if (isSpecilItemIndex >= 0)
        {
            score = isSpecilItemIndex * m_EachAddScore;
        }
        else
        {
            int ltemScore = m_EachAddScore * list.Count;
            score = curScore + ltemScore;
        }


        //判断是否达到最高的大奖积分。其实是进位计算
        if (m_MaxLotteryScore < score)
        {
            // Above the maximum, the score wraps modulo m_MaxLotteryScore + m_EachAddScore.
            // Example: max 100, step 10, curScore 95 and two items give 115; 115 / 110 = 1, which
            // leaves 5. A score equal to the maximum is kept.
            int temp = score / (m_MaxLotteryScore + m_EachAddScore);
            score -= temp * (m_MaxLotteryScore + m_EachAddScore);
        }
        return score;
    }
    #endregion


    /// <summary>
    /// 获取抽唢呐的门票数量
    /// </summary>
    /// <returns></returns>
    public bool CheckTicketNumber(Def.GoodsResType type, int num)
    {
        // The item sid is the enum's numeric value as a string; a missing item counts as 0, and
        // the check passes when the owned count is at least num.
        ItemData item = BagModel.inst.GetItemBySid(type.GetHashCode().ToString());
        long had = item == null ? 0 : item.count;
        if (had < num)
        {
            return false;
        }
        return true;
    }


}
