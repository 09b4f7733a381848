//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Message with a display value and an extra parameter.
/// </summary>
public class GalaxyRTPVPConfig : GameConfigData
{
    ///~4 唯一标识	
	public string id;

    ///~1 提示语	
	public string msg;

    ///~2 界面表现值	
	public int num;

    ///~2 参数	
	public string other;
}
