//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One login day; index links the row to its day, and showAward lists only display items.
/// </summary>
public class SevenDayLoginConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 选择框显示字段	
	public string name;

    ///~3 index对应day字段	
	public int index;

    ///~2 每日图标	
	public string nameIcon;

    ///~5 星星下面显示物品	
	public string[] showAward;

    ///~5 奖励	
	public string[][] award;

    ///~2 每日屏下说明	
	public string mainShow;
}
