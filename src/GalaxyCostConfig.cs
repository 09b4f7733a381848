//this file auto generate by tool. do not modify!
using UnityEngine;

public class GalaxyCostConfig : GameConfigData
{    
    ///~1 ID	
	public string id;
    
    ///~1 初始重置次数	
	public int freeTimes;
    
    ///~14 vip开放重置次数	
	public int[] vipArr;

    ///~15 划活动重置花费	
	public int[] costs;

    /// <summary>
    /// Indexes costs by purchases made so far and clamps past the end to the last entry. For
    /// example, with costs {10,20,50}, buyTimes 1 gives 20 and buyTimes 7 gives 50.
    /// </summary>
    public int GetCostByBuyTimes(int buyTimes)
    {
        if (costs != null)
        {
            if (buyTimes < costs.Length)
            {
                return costs[buyTimes];
            }
            else
            {
                return costs[costs.Length - 1];
            }
        }
        else
        {
            Log.error("the vip arrr is null...");
            // A missing costs table logs an error and yields 0 rather than throwing.
            return 0;
        }
    }

    /// <summary>
    /// Clamps the same way by VIP level. With vipArr {0,1,3}, level 9 returns 3.
    /// </summary>
    public int GetMaxBuyTimesByVipLevel(int vipLevel)
    {
        if (vipArr != null)
        {
            if (vipArr.Length > vipLevel)
            {
                return vipArr[vipLevel];
            }
            else
            {
                return vipArr[vipArr.Length - 1];
            }
        }
        else
        {
            Log.error("the vip arrr is null...");
            return 0;
        }
    }
}
