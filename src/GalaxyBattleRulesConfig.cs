//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rule text with capitalised field names.
/// </summary>
public class GalaxyBattleRulesConfig : GameConfigData
{
	///~1 唯一标识	
	public string ID;

    ///~1 北欧英雄战场规则	
	public string Desc;
}
