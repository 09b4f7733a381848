//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Pendant with its quality tiers.
/// </summary>
public class FeteStatuePendantConfig : GameConfigData
{    
    ///~99 唯一标识	
	public string id;
    
    ///~198 品质	
	public string[] qualityArr;

    ///~99 名称	
	public string name;

    ///~99 头像图片	
	public string icon;
}
