//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Property key mapped to its name and power factors.
/// </summary>
public class CoatPropItemConfig : GameConfigData
{    
    ///~124 对应唯一标识	
	public string ID;

    ///~248 属性代表字段	
	public string key;

    ///~248 属性对应名称	
	public string name;

    ///~248 属性百分比系数对应战力	
	public float fixFight;

    ///~248 固定值对应战力	
	public float perFight;
}
