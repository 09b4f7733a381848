//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Reward per boss and difficulty; KeyID is separate from the computed id.
/// </summary>
public class BossFightReward : GameConfigData,IVariableCfg
{
	///~3 BID	
	public string KeyID;

    ///~3 等级	
	public int level;

    ///~3 扫荡VIP等级	
	public int sweepVIPLevel;

    ///~3 扫荡需要的等级	
	public int sweepLevel;

    ///v 第一次奖励	
	public int[][] firstReward;

    ///v 常规奖励(不是第一次打)	
	public int[][] normalReward;

    ///~23 难度	
	public int bossDifficulty;

    ///~10 boss唯一标识	
	public int bossID;

    public string id
    {
        // Concatenates digits without a separator, so boss 1, difficulty 12 and boss 11,
        // difficulty 2 both give "112".
        get { return  bossID.ToString() + bossDifficulty.ToString(); }
    }

    /// <summary>
    /// Sets KeyID only; id stays derived from bossID and bossDifficulty.
    /// </summary>
    public void ChangeId(string id)
    {
        KeyID = id;
    }
}
