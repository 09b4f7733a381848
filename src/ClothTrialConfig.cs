using UnityEngine;

/// <summary>
/// DifficulyOpen, Price, DiffNeedVip and DiffNeedLevel each hold per-difficulty entries aligned by
/// index.
/// </summary>
public class ClothTrialConfig : GameConfigData
{
    public string SID;
	/// <summary>
	/// 名称
	/// </summary>
    public string Name;
    public string Description;
	/// <summary>
	/// 默认的英雄
	/// </summary>
    public string[] DefaultHeroes ;
	/// <summary>
	/// 通关奖励
	/// </summary>
	public string [] PassReward;
	/// <summary>
	///开启条件
	/// </summary>
	public string[][] DifficulyOpen;
	public string[] Price;
	/// <summary>
	/// 需要vip
	/// </summary>
	public int[] DiffNeedVip;
	/// <summary>
	/// 需要等级
	/// </summary>
	public int[] DiffNeedLevel;
}
