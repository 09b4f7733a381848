//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Loading-screen override; open flags whether it is active.
/// </summary>
public class SpecialLoginLoadingConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~1 活动开启状态	
	public int open;

    ///~1 加载背景图方式	
	public string bgPath;
    
    ///~6 提示语	
	public string[] tipsArr;

    ///~1 提示语框图片	
	public string border;
}
