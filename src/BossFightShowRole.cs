//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Boss scale and position offset for display.
/// </summary>
public class BossFightShowRole : GameConfigData
{
    ///~3 唯一标识	
	public string id;
    
    ///~13 BOSS的缩放	
	public Vector3 scale;
    
    ///~13 BOSS的偏移	
	public Vector3 posOffset;
}
