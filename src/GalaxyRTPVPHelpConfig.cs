//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Help entry with type, key and reward rows.
/// </summary>
public class GalaxyRTPVPHelpConfig : GameConfigData
{    
    ///~16 标识	
	public string id;

    ///~30 类型	
	public string type;

    ///~16 关键字	
	public string key;

    ///~16 描述	
	public string desc;
	
	///~16 奖励	
	public int[][] gives;
}
