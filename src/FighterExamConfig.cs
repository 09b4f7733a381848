//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Exam defaults; the VIP arrays add extra attempts.
/// </summary>
public class FighterExamConfig : GameConfigData
{    
    ///~1 唯一标识	
	public string id;

    ///~1 初始挑战次数	
	public int playCount;
    
    ///~24 vip等级增加的挑战次数(失败)	
	public int[] failVipAdd;
    
    ///~24 vip增加的次数(刷新)	
	public int[] refreshVipAdd;

    ///~1 跳过战斗	
	public string skipFight;

    ///~1 扫荡的vip等级	
	public int sweepVip;

    ///~1 默认英雄上阵数量	
	public int maxRole;

    ///~1 镜头移动时间	
	public float moveTime;

    ///~1 介绍镜头停留时间	
	public float gTime1;

    ///~1 逃离镜头停留时间	
	public float gTime2;
}
