//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Fund tier; vip and rmb are requirements and items lists the granted gifts.
/// </summary>
public class FoundationConfig : GameConfigData
{
    ///~1 等级	
	public string id;

    ///~3 vip等级要求	
	public int vip;

    ///~3 充值要求	
	public int rmb;

    ///~3 奖励直接到账的元宝	
	public int awardRmb;

    ///~568 道具奖励	
	public string[] items;
}
