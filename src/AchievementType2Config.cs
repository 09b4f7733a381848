//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Lists achievement IDs belonging to one type; achieve may hold many IDs.
/// </summary>
public class AchievementType2Config : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 成就类型名字	
	public string name;
    
    ///~98 成就ID	
	public string[] achieve;
}
