//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Part quality crafting cost, growth and requirements.
/// </summary>
public class FeteStatuePartQualityConfig : GameConfigData
{    
    ///~66 唯一标识	
	public string id;

    ///~66 名称	
	public string name;

    ///~66 达成条件,限制对应需要的品质程度的角色	
	public int limitReQuality;

    ///~66 限制是否对应品质的角色拥有并且做过羽化处理	
	public bool isCheckHasRole;
    
    ///~66 打造材料	
	public int[] consume;
    
    ///~66 属性百分比	
	public string[][] growValue;

    ///~66 icon	
	public string icon;

    ///~66 品质	
	public int quality;

    ///~56 部件类型	
	public string typeName2;
}
