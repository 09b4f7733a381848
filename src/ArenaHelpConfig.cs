//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Help text entry keyed by id.
/// </summary>
public class ArenaHelpConfig : GameConfigData
{    
    ///~2 ID	
	public string id;

    ///~24 描述	
	public string desc;
}
