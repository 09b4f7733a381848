using System.Collections.Generic;

/// <summary>
/// One day row of the daily top-up activity: the amount needed that day, the rewards given outright
/// and the ones to choose from (giveNum of them). Day 100 is the grand reward row.
/// </summary>
public class EDReChargeData
{
    public int day;
    /// <summary>需要的钻石数量</summary>
    public int rmb;
    public string jump;
    public bool isReward;
    /// <summary>可选奖励数量</summary>
    public int giveNum;
    public List<AwardData> giveRewardList = new List<AwardData>();
    public List<AwardData> selectRewardList = new List<AwardData>();
}
