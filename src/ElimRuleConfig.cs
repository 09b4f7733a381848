//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row.
/// </summary>
public class ElimRuleConfig : GameConfigData
{    
    ///~2 规则标识	
	public string id;

    ///~3 规则描述	
	public string desc;
	
	/// <summary>
	/// Any other key returns null.
	/// </summary>
	public override string Get(string key)
	{
		switch(key)
		{
			case "desc" :
				return desc;
				
			default :
				break;
		}
		
		return null;
	}
}
