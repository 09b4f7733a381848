//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row.
/// </summary>
public class GalaxyRTPVPLotteryRuleConfig : GameConfigData
{    
    ///~2 标识	
	public string id;

    ///~2 描述	
	public string desc;
	
	/// <summary>
	/// Keys other than "desc" return null.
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
