//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row.
/// </summary>
public class FeteRuleConfig : GameConfigData
{    
    ///~5 唯一标识	
	public string id;

    ///~5 规则描述	
	public string des;
}
