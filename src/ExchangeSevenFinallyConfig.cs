//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Final exchange reward; award is a list of integer tuples.
/// </summary>
public class ExchangeSevenFinallyConfig : GameConfigData
{    
    ///~9 最终兑换	
	public int id;
    
    ///~46 最终奖励	
	public int[][] award;
}
