//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Help text row.
/// </summary>
public class AthenaHelpConfig : GameConfigData
{	
	///~1 标识	
	public string id;

    ///~28 描述	
	public string desc;
}
