using UnityEngine;

/// <summary>
/// Covers every rank from lowRank to HighRank with the same mail reward.
/// </summary>
public class ArenaRankRewardConfig:GameConfigData
{
	public string id;//id 是 lowRank-HighRank
	/// <summary>
	/// 最低排名
	/// </summary>
	public int lowRank;
	/// <summary>
	/// int最高排名
	/// </summary>
	public int HighRank;
	/// <summary>
	/// 奖励 发送邮件
	/// </summary>
	public int[][] rewardContent;
}
