//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Seven-day task row; type refers to ActivitySevenDayTypeConfig, and needNum holds completion
/// targets.
/// </summary>
public class ActivitySevenDayConfig : GameConfigData
{    
    ///~270 唯一标识	
	public string id;
    
    ///~270 活动类型(对应ActivitySevenDayTypeConfig表的)	
	public string type;
    
    ///~270 活动子类型	
	public string smallType;
    
    ///~270 概要	
	public string desc;	
    
    ///~270 完成度	
	public int[] needNum;
    
    ///~270 开服天数	
	public int day;
    
    ///~270 所需要的vip等级	
	public int needVIP;
    
    ///~270 结束时间段(HH:mm)	
	public string endTime;
    
    ///~270 消耗（6种消耗对应0,1,2,3,4,5）	
	public string[][] consume;
    
    ///~270 奖励(例如:水晶*5,将贝*15,铜钱*300,(美刀)水晶=(人民币)元宝,兵团战功暂时不做考虑)	
	public string[][] awards;
    
    ///~270 参与活动中的跳转	
	public string[] goTo;
}
