//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Arena purchase pricing; Cost is indexed by how many times the player has bought.
/// </summary>
public class ArenaMoreAllTimesConfig : GameConfigData
{    
    ///~1 ID	
	public string id;
    
    ///~1 免费次数	
	public int freeTimes;
    
    ///~19 关卡重置开销	
	public int[] Cost;

    /// <summary>
    /// Purchases past the table end reuse the last price; e.g. Cost {10,20} with buyTimes 5 returns
    /// 20.
    /// </summary>
    public int GetCostByBuyTimes(int buyTimes)
    {
        if (Cost != null)
        {
            if (buyTimes < Cost.Length)
            {
                return Cost[buyTimes];
            }
            else
            {
                // An empty but non-null Cost array would throw here.
                return Cost[Cost.Length - 1];
            }
        }
        else
        {
            // A null table logs an error and yields a cost of 0.
            Log.error("the vip arrr is null...");
            return 0;
        }
    }
}
