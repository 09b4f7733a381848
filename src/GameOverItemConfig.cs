//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Guide item; eEvent picks the action and args are its parameters.
/// </summary>
public class GameOverItemConfig : GameConfigData
{	
	///v 唯一标识	
	public int id;

    ///v 标题名字	
	public string title;

    ///v 描述内容	
	public string desc;

    ///v 不可点击的时候提示语	
	public string icon;

	///v 描述点击事件(1:跳转战斗界面， 2:打开扫荡界面,3 : 跳转到军团好友界面,RTPVP PAGE path )	
	public string eEvent;

    ///v 参数	
	public string[] args;
}
