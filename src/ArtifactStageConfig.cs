//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Stage unlock rules and the artifacts that belong to the stage.
/// </summary>
public class ArtifactStageConfig : GameConfigData
{    
    ///~3 阶段唯一标识	
	public string id;
    
    ///~3 阶段名称	
	public string name;
    
    ///~3 阶段图标	
	public string icon;
    
    ///~3 开启所需等级	
	public int openLv;
    
    ///~3 由上一阶段开达多少	
	public int[][] openByLastLvSum;
    
    ///~3 该阶段所有神器ID	
	public string[] artifactIds;

    ///~3 开关	
	public int open;
}
