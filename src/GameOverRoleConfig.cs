//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Display offset for one role.
/// </summary>
public class GameOverRoleConfig : GameConfigData
{	
	///v ID	
	public string Id;

    ///v 偏移位置	
	public float[] Deviation;
}
