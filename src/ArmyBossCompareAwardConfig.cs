//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Damage ranking reward ratios for one level.
/// </summary>
public class ArmyBossCompareAwardConfig : GameConfigData
{
    ///~1 等级对应奖励ID	
	public string id;

    ///~4 单次伤害打榜奖励比例	
	public string[][] awards;
}
