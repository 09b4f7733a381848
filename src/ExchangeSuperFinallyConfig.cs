//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Final exchange reward whose sort key depends on whether it was already claimed.
/// </summary>
public class ExchangeSuperFinallyConfig : GameConfigData
{
    ///v 最终兑换	
	public int id;
    
    ///v 最终奖励	
	public int[][] award;

    /// <summary>
    /// Returns 2 when the id is in SuperCarnivalModel's award list and 1 otherwise, so a sort
    /// pushes claimed rows after unclaimed ones.
    /// </summary>
    public int Sort()
    {
        if (SuperCarnivalModel.inst.GetAwardList.Contains(id))
        {
            return 2;
        }

        return 1;
    }
}
