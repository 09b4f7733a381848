//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Crest rule text row.
/// </summary>
public class CoatRule : GameConfigData
{    
    ///~1 标识	
	public string id;

    ///~1 规则描述	
	public string desc;
	
	/// <summary>
	/// Only "desc" is answered; any other key gives null.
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
