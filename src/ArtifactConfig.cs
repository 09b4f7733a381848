//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Artifact definition; the break and awake arrays are per-step lists.
/// </summary>
public class ArtifactConfig : GameConfigData
{    
    ///~2 唯一标识	
	public string id;

    ///~2 名称	
	public string name;

    ///~2 觉醒图标	
	public string awakenIcon;

    ///~2 图标	
	public string icon;

    ///~2 阶段编号	
	public string stageNumber;

    ///~2 英雄等级限制	
	public int userLvLimit;

    ///~2 最高等级	
	public int artifactMaxLv;

    ///~2 突破的最大次数	
	public int breakMaxTimes;
    
    ///~42 突破需要等级	
	public int[] awakeNeedLevels;
    
    ///~42 突破需要等级	
	public int[] breakNeedLevels;
    
    ///~42 突破需要神器	
	public string[] breakCostIds;	
    
    ///~42 觉醒次数	
	public int awakeMaxTimes;
    
    ///~126 觉醒效果	
	public string[][] awakeEffects;
    
    ///~42 觉醒材料(神器)	
	public string[] awakeCostIds;
    
    ///~242 进阶效果	
	public string[][] levelEffects;	
    
    ///~86 基础天赋材料	
	public string[] levelIds;
    
    ///~2 是否为技能	
	public bool isBuff;

    ///~2 技能的ID	
	public string BuffId;
    
    ///~2 作用兵种	
	public int effectRoleTypes;
    
    ///~2 作用位置	
	public int effectRolePosType;
    
    ///~ 描述属性转换显示	
	public string[] realLvEffects;
    
    ///~ 描述属性转换显示-觉醒	
	public string[] awakeRealEffects;
    
    ///~2 显示显示的icon类型	
	public int showTypeIcon;
}
