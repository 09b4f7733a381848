//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Fixed and percentage property rows.
/// </summary>
public class AltarPropertyLib : GameConfigData
{    
    ///~30 属性配表的唯一标识	
	public string id;
    
    ///~150 固定属性	
	public string[][] fixProp;
    
    ///~210 百分比属性	
	public string[][] percentProp;
}
