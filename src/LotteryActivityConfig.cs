//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Lottery setup; award maps each slot to its reward rows.
/// </summary>
public class LotteryActivityConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;
    
    ///~1 是否显示奖池（kVIP）	
	public bool showPond;

    ///~1 描述	
	public string desc;
    
    ///~3 槽位对应奖励	
	public string[][] award;
}
