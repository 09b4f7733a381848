/*
 * Holds the vote activity state and derives its open state and red dots. VoteIsOpen gives an open
 * window that excludes both its start and its end.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SaintiaActivityModel : BaseModel
{
    /// <summary>
    /// 投票活动数据
    /// </summary>
    public ActivityData m_VoteActivityData;
    /// <summary>
    /// 投票问题
    /// </summary>
    public string m_VoteQuestion;
    /// <summary>
    /// 选项
    /// </summary>
    public List<string> m_VoteOptions;
    /// <summary>
    /// 次数奖励
    /// </summary>
    public List<VoteTimeAwardData> m_VoteTimeAward;
    /// <summary>
    /// 排名奖励
    /// </summary>
    public List<VoteRankAwardData> m_VoteRankAward;
    /// <summary>
    /// 排名
    /// </summary>
    public List<VoteRankData> m_VoteRankList;
    /// <summary>
    /// 已领取的奖励
    /// </summary>
    public List<int> m_VoteAwardId;
    /// <summary>
    /// 投票次数
    /// </summary>
    public int m_VoteTimes;
    /// <summary>
    /// 个人排名
    /// </summary>
    public int m_VoteMyRank;
    /// <summary>
    /// 投票用的物品
    /// </summary>
    public string m_VoteRollId;
    /// <summary>
    /// 免费投票次数
    /// </summary>
    public int m_VoteFreeNum;
    /// <summary>
    /// 活动描述
    /// </summary>
    public string m_VoteDesc;

    public bool VoteIsOpen()
    {
        if (m_VoteActivityData == null)
        {
            return false;
        }
        long startTime = m_VoteActivityData.startTime;
        long endTime = m_VoteActivityData.startTime + m_VoteActivityData.operationTime;
        // With start 1000 and an operation time of 3600, votes are open from 1001 to 4599.
        if (STime.getNowUnixTime() > startTime && STime.getNowUnixTime() < endTime)
        {
            return true;
        }
        return false;
    }

    public bool CheckVoteAwardRed()
    {
        // True when any unclaimed tier's vote threshold has been reached. m_VoteTimeAward must be
        // set first.
        for (int i = 0; i < m_VoteTimeAward.Count; i++)
        {
            if (!m_VoteTimeAward[i].isGet && m_VoteTimes >= m_VoteTimeAward[i].times)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckVoteRed()
    {
        if (VoteIsOpen())
        {
            ItemData data = BagModel.inst.GetItemBySid(m_VoteRollId);
            int num = data == null ? 0 : data.count;
            // While the vote is open, a free vote, a claimable tier or at least one vote item
            // shows a red dot. A missing item counts as zero.
            if ((m_VoteFreeNum >= 1 || CheckVoteAwardRed()) || (num >= 1))
            {
                return true;
            }
        }
        return false;
    }

}
