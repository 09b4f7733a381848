//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row; Get serves only the desc key.
/// </summary>
public class AnniversaryMoodsKingRuleConfig : GameConfigData
{    
    ///~1 标识	
	public string id;

    ///~1 规则描述	
	public string desc;
	
	/// <summary>
	/// Any key other than "desc" returns null.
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
