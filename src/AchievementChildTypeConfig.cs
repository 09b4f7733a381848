//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Groups achievement child IDs under one parent via rootId; childID may hold many entries.
/// </summary>
public class AchievementChildTypeConfig : GameConfigData
{    
    ///~1 唯一标识	
	public string id;

    ///~2 每日成就ID	
	public string name;
    
    ///~45 子类ID	
	public int[] childID;
    
    ///~2 icon	
	public string icon;

    ///~2 所属成就的ID	
	public string rootId;
}
