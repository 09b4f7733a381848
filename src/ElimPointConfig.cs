//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Score icon and text per dungeon type.
/// </summary>
public class ElimPointConfig : GameConfigData
{    
    ///~6 副本类型
	public string type;
    
    ///~6 积分图标
	public string spriteName;

    ///~6 图标描述
	public string des;
}
