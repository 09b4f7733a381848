//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Slot unlock properties and power, indexed in step with each other.
/// </summary>
public class AltarSlotConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;
    
    ///~5 解锁的属性加成	
	public string[] property;
    
    ///~5 解锁的战力	
	public string[] fightRq;

    ///~1 英雄的指定星级达成属性加成	
	public int starCount;
}
