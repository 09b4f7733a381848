//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Points reward row with a list of reward tuples.
/// </summary>
public class ArenaPointsConfig : GameConfigData
{    
    ///~1 ID	
	public string id;
    
    ///~1 积分	
	public int points;
    
    ///~3 奖励	
	public int[][] rwardArr;
}
