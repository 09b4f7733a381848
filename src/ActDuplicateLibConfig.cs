//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Constant table expected to have exactly one row; awards are three-level nested string arrays.
/// </summary>
public class ActDuplicateLibConfig : GameConfigData //campNewActivityDarkConst.xlsx : 暗夜狂猎的常量表格
{
    ///~1 常量表只能为1，表示有且只能有一行的表	
	public string id;

    ///~2 首通奖励	
	public string[][][] firstAward;
    
    ///~2 扫荡奖励	
	public string[][][] ordinaryAward;
}
