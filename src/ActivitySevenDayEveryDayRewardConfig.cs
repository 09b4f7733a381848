//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Daily discounted reward; day is stored as a string, not an int.
/// </summary>
public class ActivitySevenDayEveryDayRewardConfig : GameConfigData
{    
    ///~7 天数	
	public string day;

    ///~7 奖励名字	
	public string name;
    
    ///~7 折扣	
	public int discount;

    ///~7 显示价格	
	public int rmb;
    
    ///~32 描述	
	public string[] desc;
}
