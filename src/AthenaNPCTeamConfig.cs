//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// NPC team display info and boss flag.
/// </summary>
public class AthenaNPCTeamConfig : GameConfigData
{	
	///~1 NPC队伍唯一ID	
	public string id;

    ///v 玩家名字	
	public string name;

    ///v 头像sId	
	public string icon;

    ///v 玩家等级	
	public int lv;

    ///v 是否Boss队伍	
	public bool isBoss;
}
