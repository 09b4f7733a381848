/*
 * Defines plain data classes for vote rewards and rankings. VoteTimeAwardData works out its
 * claimed state from the model's list of claimed ids.
 */
using System.Collections.Generic;

/// <summary>
/// 投票活动次数奖励数据
/// </summary>
public class VoteTimeAwardData
{
    public int sid;
    public int times;
    public List<AwardData> awardList;

    public bool isGet
    {
        get
        {
            // Reads SaintiaActivityModel.Inst, so m_VoteAwardId must already be set.
            return SaintiaActivityModel.Inst.m_VoteAwardId.Contains(sid);
        }
    }
}

/// <summary>
/// 投票排名奖励数据
/// </summary>
public class VoteRankAwardData
{
    public int minRank;
    public int maxRank;
    public List<AwardData> awardList;
}

/// <summary>
/// 投票排名数据
/// </summary>
public class VoteRankData
{
    public string id;
    public string name;
    public string icon;
    public int lv;
    public int vip;
    public int times;
}
