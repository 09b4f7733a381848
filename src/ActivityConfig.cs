//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One activity tab; sort orders tabs and items lists the header guide entries.
/// </summary>
public class ActivityConfig : GameConfigData
{
    ///~1 活动唯一标识	 v为返回key
	public string id;
    
    ///~1 活动类型	 v为返回key
	public string type;
    
    ///~1 活动标题	 v为返回key
	public string headStr;
    
    ///~1 活动标题icon	 v为返回key
	public string headIcon;
    
    ///~1 对应标签上的图标名字	 v为返回key
	public string tipIcon;
    
    ///~1 滚动页面的英雄或者事件、副本图标名字	 v为返回key 注意：这些的icon都得在activityIcon图集里面
	public string heroIcon;
    
    ///~1 活动说明	 v为返回key
	public string desc;
    
    ///~1 排序	 v为返回key
	public int sort;
    
    ///~12 滚动头部活动项目引导	 v为返回key
	public string[] items;
    
    ///~1 春节触发的特殊活动	 v为返回key
	public int visible;
}
