//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Weekly reward for a rank range.
/// </summary>
public class GalaxyWeekRankAwardConfig : GameConfigData
{
    ///~1 标识	
	public string id;

    ///~1 排名起始	
	public int min;

    ///~1 排名结束	
	public int max;
    
    ///~9 每周排名奖励	
	public int[][] award;
}
