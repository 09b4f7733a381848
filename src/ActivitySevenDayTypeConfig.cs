//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Header and tab settings for one seven-day activity type.
/// </summary>
public class ActivitySevenDayTypeConfig : GameConfigData
{    
    ///~5 活动类型	
	public string type;

    ///~1 活动标题	
	public string headStr;

    ///~1 活动标题icon	
	public string headIcon;

    ///~1 说明	
	public string desc;

    ///~2 对应标签上的图标名字	
	public string iconTip;

    ///~1 活动开启时间	
	public string time;
}
