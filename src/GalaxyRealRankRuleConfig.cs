//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text with an int id.
/// </summary>
public class GalaxyRealRankRuleConfig : GameConfigData
{
    ///~1 标识	
	public int id;

    ///~1 活动规则	
	public string rule;
}
