//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Per-level settings; the suggested and open level arrays are indexed alongside
/// levelConditionIdArr.
/// </summary>
public class ActDuplicateLevelConfig : GameConfigData //campNewActivityDarkLevel.xlsx : 单关卡配置文件(暗夜狂猎)
{
    ///~1 关卡ID, 与主关卡表ActStartLevel中的ID为主键	
	public string id;
    
    ///~1 关卡名字	
	public string name;
    
    ///~1 图标	
	public string smallImg;
    
    ///~1 背景图	
	public string bg;
    
    ///~3 关卡对应的通关条件ID， 关联ActDuplicateLevelCondition的ID	
	public string[] levelConditionIdArr;
    
    ///~3 建议等级	
	public int[] suggestLvArr;
    
    ///~3 开放等级	
	public int[] openLvArr;
}
