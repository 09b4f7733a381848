//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Altar level; cost is what it takes to reach the next level.
/// </summary>
public class AltarConfig : GameConfigData
{    
    ///~92 唯一标识	
	public string lv;	
    
    ///~92 属性加成	
	public string property;
    
    ///~92 主角等级限制	
	public int userLv;
    
    ///~92 升级到下一级消耗	
	public string[][] cost;
    
    ///~92 开启上阵卡牌格数	
	public int slotCount;

    ///~92 文字说明	
	public string help;
    
    ///~92 每个等级展示的属性	
	public string[] showProp;
}
