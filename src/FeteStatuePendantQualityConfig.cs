//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Pendant quality requirements and percentage properties.
/// </summary>
public class FeteStatuePendantQualityConfig : GameConfigData
{    
    ///~264 唯一标识	
	public string id;

    ///~66 名称	
	public string name;

    ///~264 达成要求的角色需要对应达到的星级	
	public int limitRoleStar;

    ///~264 达成要求的角色需要对应达到的品质	
	public int limitRoleQuality;

    ///~264 达成要求的角色需要对应达到的等级	
	public int limitRoleLv;
    
    ///~66 打造材料	
	public int[] consume;
    
    ///~66 属性百分比	
	public string[][] percentProp;

    ///~66 头像图片	
	public string icon;	

    ///~66 品质	
	public int quality;
}
