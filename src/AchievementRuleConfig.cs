//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text row; Get exposes only the desc field by key.
/// </summary>
public class AchievementRuleConfig : GameConfigData
{
    ///~1 标识	
	public string id;

    ///~2 描述	
	public string desc;
    
    /// <summary>
    /// Only "desc" is recognised; any other key returns null, so callers must handle null.
    /// </summary>
    public override string Get(string key)
    {
        switch ( key )
        {
            case "desc" :
                return desc;
                
            default :
                 break;
        }
        return null;
    }
    
}
