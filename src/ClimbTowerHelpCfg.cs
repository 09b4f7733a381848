//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Tower help text row.
/// </summary>
public class ClimbTowerHelpCfg : GameConfigData
{    
    ///~5 ID	
	public string id;

    ///~5 游戏帮助描述	
	public string desc;
	
	/// <summary>
	/// Returns null for any key other than "desc".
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
