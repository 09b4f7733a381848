//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Play rule with a name; Get serves only desc.
/// </summary>
public class RTPVPLotteryPlayRuleConfig : GameConfigData
{    
    ///~6 唯一标识	
	public string id;

    ///~6 规则名	
	public string name;

    ///~6 规则描述	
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
