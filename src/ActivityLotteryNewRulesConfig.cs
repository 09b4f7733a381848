//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Lottery rule row; type is a string code selecting how the rule text is shown.
/// </summary>
public class ActivityLotteryNewRulesConfig : GameConfigData
{
    ///~1 奖卷规则	
	public string id;

    ///~1 规则描述	
	public string rule;

    ///~94 描述类型：1.单价折扣 2.计划奖池 3 槽位物品对应转盘位置 4.槽位物品划线 5.名单 6.每日兑换次数限制 7.槽位物品角标 8.测试服显示 9.测试服显示槽位物品	
	public string type;
}
