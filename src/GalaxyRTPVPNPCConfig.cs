//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// NPC team entries stored as strings.
/// </summary>
public class GalaxyRTPVPNPCConfig : GameConfigData
{    
    ///~138 标识	
	public string id;
    
    ///~414 NPC信息	
	public string[] team;
}
