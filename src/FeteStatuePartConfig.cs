//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Statue part with its quality tiers.
/// </summary>
public class FeteStatuePartConfig : GameConfigData
{    
    ///~27 唯一标识	
	public string id;
    
    ///~189 品质	
	public string[] qualityArr;

	///~27 开放等级	
	public int needUserLv;
	
    ///~27 名称	
	public string name;
}
