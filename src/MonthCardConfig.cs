//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Month card per platform; award rows are granted on each claim.
/// </summary>
public class MonthCardConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~2 平台标识	
	public string platform;

    ///~2 月卡图片	
	public string icon;

    ///~2 title	
	public string title;

    ///~2 月卡名字	
	public string name;

    ///~3 月卡价格	
	public int cost;

    ///~3 立即返还	
	public int awardRmb;

    ///~3 月卡领取得到奖励	
	public string[][] award;
}
