//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Pass reward per difficulty; ChangeId rewrites hard.
/// </summary>
public class BossFightPassReward : GameConfigData ,IVariableCfg
{
    ///~23 难度	
	public string hard;

    ///~55 通关奖励	
	public int[][] passReward;

    ///~3 通关推荐战力	
	public int fight;

    ///~3 本难度背景图	
	public string bgIcon;

    /// <summary>
    /// Overwrites the hard key with the given id.
    /// </summary>
    public void ChangeId(string id)
    {
        hard = id;
    }
}
