//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Sweep rule lines kept in order.
/// </summary>
public class AthenaSweepRuleConfig : GameConfigData
{	
	///~1 唯一性标识	
	public string id;
    
    ///~3 规则介绍内容	
	public string[] rules;
}
