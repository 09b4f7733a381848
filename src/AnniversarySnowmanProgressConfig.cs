//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Progress node; progress is out of 100, and min and max bound its range.
/// </summary>
public class AnniversarySnowmanProgressConfig : GameConfigData
{    
    ///~3 活动唯一标识,进度条ID	
	public string id;
    
    ///~3 名字	
	public string name;
    
    ///~3 当前进度，百分制，组成进度条	
	public int progress;
    
    ///~3 属于那个区间，在 [n,m] 后、[min,max)区间里	
	public int min;
    
    ///~3 属于那个区间，在 [n,m]前、[min,max)区间里	
	public int max;
    
    ///~3 对应的图片	
	public string icon;
    
    ///~6 激活服务器ID，必须要求此节点完成后才能让下层节点领取	
	public string[] open;
}
