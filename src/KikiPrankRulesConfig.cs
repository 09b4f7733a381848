//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Fund rule text row keyed by id.
/// </summary>
public class KikiPrankRulesConfig : GameConfigData
{
    ///~1 基金规则	
	public string id;

    ///~2 规则描述	
	public string desc;
}
