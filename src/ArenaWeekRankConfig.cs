//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// ranks gives the rank range this weekly reward covers.
/// </summary>
public class ArenaWeekRankConfig : GameConfigData
{    
    ///~1 ID	
	public string id;
    
    ///~4 排名	
	public int[] ranks;
    
    ///~8 每周排名奖励	
	public int[][] rwardArr;
}
