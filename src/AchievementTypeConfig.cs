//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Achievement type row; childType lists its child type IDs as strings.
/// </summary>
public class AchievementTypeConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 成就名字	
	public string name;
    
    ///~56 成就子类	
	public string[] childType;

    ///~2 成就icon	
	public string icon;
}
