//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Reward for ranks from min to max.
/// </summary>
public class GalaxyRankConfig : GameConfigData
{    
    ///~1 最小	
	public int min;
    
    ///~1 最大	
	public int max;
    
    ///~2 奖励	
	public int[][] awards;
}
