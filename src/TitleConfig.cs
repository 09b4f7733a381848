//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// props rows are read as type, field name and value, so a stray space in the value would change
/// how it is read.
/// </summary>
public class TitleConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 称号名	
	public string name;

    ///~2 颜色	
	public string color;

    ///~2 图标	
	public string icon;

    ///~3 获取条件	
	public string condition;
    
    ///~113 属性加成,属性类型，属性字段名，数值（千万不要在数值符号出现空格）	
	public string[][] props;

    ///~2 好感度	
	public string liking;

    ///~ 获取途径，手动完成	
	public string from;
}
