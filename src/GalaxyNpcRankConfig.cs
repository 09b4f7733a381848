//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Display-only NPC rank row; numeric values are stored as strings.
/// </summary>
public class GalaxyNpcRankConfig : GameConfigData
{
    ///~1 排名唯一id	
	public string rank;

    ///~1 玩家名字	
	public string name;

    ///~1 玩家头像	
	public string icon;

    ///~1 玩家等级	
	public string level;

    ///~1 玩家本周胜场	
	public string winNum;

    ///~1 玩家vip等级	
	public string vip;
}
