//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Final reward for the top points holder, with the image and marquee text shown for them.
/// </summary>
public class ExchangeSevenFinallyMaxConfig : GameConfigData
{    
    ///~9 最终兑换	
	public int id;

    ///~68 最终奖励
	public int[][] award;

    ///~1 开服第几天	
	public int maxnNmber;
    
    ///~20 拥有最多兑换积分奖励的玩家名字图片
	public string playerIcon;

    ///~10 跑马灯描述	
	public string Des;
    
    ///~1 开服第几天	
	public int openAward;
}
