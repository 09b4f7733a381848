//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Floor setup; Awards repeat on a cycle whose count resets.
/// </summary>
public class ClimbTowerFloorCfg : GameConfigData
{    
    ///~35 唯一ID(层数)	
	public string id;
    
    ///~66 0:普通层之前; 1:拥有Boss关卡层(镇鲲),Z值未核准	
	public string[] Levels;

    ///~5 名字(枕头部分)	
	public string Name;
    
    ///~29 额外技能	
	public string[][] Skills;
    
    ///~137 闯塔奖励, 3, 封顶次数为第0层, 之后为(n%封顶次数 == 0)，封顶计数会重置	
	public int[][] Awards;
}
