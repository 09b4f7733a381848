//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Awakening cost rows.
/// </summary>
public class ArtifactCostConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;
    
    ///~33 觉醒消耗	
	public string[][] costArr;
}
