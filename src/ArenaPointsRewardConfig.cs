using UnityEngine;

/// <summary>
/// rwardArr is jagged: one int array per reward entry granted at this points value.
/// </summary>
public class ArenaPointsRewardConfig:GameConfigData
{
	public string id;
	/// <summary>
	/// 声望值 
	/// </summary>
	public int points;
	/// <summary>
	/// 奖励固定 暂不加随机
	/// </summary>
	public int[][] rwardArr;
}
