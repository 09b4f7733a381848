//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Skill row; expArr and addArr are indexed in step by level.
/// </summary>
public class AdamWarSkillConfig : GameConfigData
{    
    ///~1 ID	
	public int id;

    ///~1 技能名称	
	public string name;

    ///~1 技能图标	
	public string icon;

    ///~1 最低需求等級	
	public int minLv;

    ///~1 描述	
	public string desc;
    
    ///~4 需求经验	
	public string[] expArr;
    
    ///~4 祝赐等級	
	public string[] addArr;
}
