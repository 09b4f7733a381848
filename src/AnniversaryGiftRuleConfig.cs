//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Gift rule text; unlike its neighbours it derives from ConfigData.
/// </summary>
public class AnniversaryGiftRuleConfig : ConfigData
{    
    ///~2 ID	
	public string id;

    ///~424 玩法说明	 v
	public string desc;
	
	/// <summary>
	/// Returns desc only for "desc"; every other key gives null.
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
