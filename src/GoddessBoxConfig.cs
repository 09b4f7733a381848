//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// cost holds an amount and a currency type; possibleGain rows hold chance, item and count.
/// </summary>
public class GoddessBoxConfig : GameConfigData
{
    ///~1 唯一性标识	
	public string id;
    
    ///~2 花费钻石[数量，类型（RMB或水晶）]	
	public int[] cost;
    
    ///~22 必定得到的奖励，[物品编号，数量， MSG转发（0为否，1为是）]	
	public string[][] mustGain;
    
    ///~48 可能得到的奖励（概率，物品，数量）	
	public string[][] possibleGain;
}
