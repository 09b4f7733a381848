//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Rank tier with its integral thresholds and skills.
/// </summary>
public class GalaxyRTPVPGradeConfig : GameConfigData
{    
    ///~6 id	
	public string id;

    ///~6 索引	
	public int index;

    ///~2 大段位积分	
	public int gradeIntegral;

    ///~2 小段位积分	
	public int levelIntegral;

    ///~6 名字	
	public string name;

    ///~6 简名	
	public string sName;

    ///~4 图标	
	public string icon;

    ///~4 大段位技能	
	public string mainGrade;
    
    ///~24 小段位技能	
	public string[] levels;
}
