//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Older lottery rule row holding only an id and its rule text.
/// </summary>
public class ActivityLotteryRulesConfig : GameConfigData
{
    ///v 奖卷规则	 v为返回key
	public string id;

    ///v 规则描述	 v为返回key
	public string rule;
}
