//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Format string used to build rolling tips.
/// </summary>
public class AGRollingTipsFormatConfig : GameConfigData
{
    ///v 唯一标示	
	public string id;

    ///v 格式内容	
	public string format;
}
