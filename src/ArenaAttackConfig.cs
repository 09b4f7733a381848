//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rank reward with points and a list of reward tuples.
/// </summary>
public class ArenaAttackConfig : GameConfigData
{    
    ///~1 排名ID	
	public string id;
    
    ///~1 积分	
	public int points;
    
    ///~3 奖励	
	public int[][] rwardArr;
}
