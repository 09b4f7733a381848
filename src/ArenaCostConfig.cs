/*
 * Arena purchase row holding per-purchase costs and per-VIP-level purchase caps, both read with
 * the index clamped to the last entry.
 */
using UnityEngine;

public class ArenaCostConfig:GameConfigData
{
	public string id;
	/// <summary>
	/// 每日免费次数
	/// </summary>
	public int freeTimes;
	/// <summary>
	/// 每个VIP等级的购买等级
	/// </summary>
	public int[] vipArr;
	/// <summary>
	/// 每个购买次数所消耗    
	/// </summary>
	public int[] costs;

	public int GetCostByBuyTimes(int buyTimes)
	{
		if (costs != null) {
			// Example: costs [10, 20, 50] with buyTimes 5 returns 50; a null array logs an error
			// and returns 0.
			if (buyTimes < costs.Length) {
				return costs [buyTimes];
			} else
				return costs [costs.Length - 1];
		} else {
			Log.error ("the vip arrr is null...");
			return 0;
		}
	}
		
	public int GetMaxBuyTimesByVipLevel (int vipLevel)
	{
		if (vipArr != null) {
			if (vipArr.Length > vipLevel) {
				return vipArr [vipLevel];
			} else
				return vipArr [vipArr.Length - 1];
		} else {
			Log.error ("the vip arrr is null...");
			return 0;
		}
	}
		
}
