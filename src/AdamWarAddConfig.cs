//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Blessing reward set; adds rows list the granted bonuses.
/// </summary>
public class AdamWarAddConfig : GameConfigData
{    
    ///~1 祝赐ID	
	public int id;
    
    ///~23 祝赐奖励	
	public string[][] adds;
    
    ///~1 描述	
	public string desc;
}
