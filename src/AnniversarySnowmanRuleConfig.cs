//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row looked up by key.
/// </summary>
public class AnniversarySnowmanRuleConfig : GameConfigData
{    
    ///~1 标识	
	public string id;

    ///~1 规则描述	
	public string desc;
	
	/// <summary>
	/// Only "desc" maps to a value; other keys yield null.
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
