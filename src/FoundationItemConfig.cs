//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Fund gift package unlocked at the given player level.
/// </summary>
public class FoundationItemConfig : GameConfigData
{
    ///~1 奖励礼包id	
	public string id;

    ///~1 主角等级要求	
	public int lv;
    
    ///~2 领取需要的材料	
	public string[][] awards;
}
