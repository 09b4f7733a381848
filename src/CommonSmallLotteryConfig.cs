//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Abstract base for small lottery tables sharing id and award.
/// </summary>
public abstract class CommonSmallLotteryConfig : GameConfigData
{    
    ///~3 唯一标识	
	public string id;
    
    ///~309 关卡奖励信息	
	public int[][] award;
}
