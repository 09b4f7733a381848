//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Damage reward; hurt is a string parsed lazily into a long.
/// </summary>
public class ArmyBossHurtAwardConfig : GameConfigData
{
    ///~1 单次伤害奖励ID	
	public string id;

    ///~1 每万点单次伤害	
	public string hurt;
    
    ///~4 对应伤害奖励个数	
	public string[][] awards;

    /// <summary>
    /// -1 marks "not parsed yet"; a parsed negative value is parsed again on every read.
    /// </summary>
    private long _hurt = -1;
    public long Hurt
    {
        get
        {
            if (_hurt < 0)
            {
                // Throws if hurt is empty or not a valid integer.
                _hurt = long.Parse(hurt);
            }
            return _hurt;
        }
    }
}
