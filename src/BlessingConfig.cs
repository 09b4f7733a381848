//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Blessing schedule; day lists weekdays, and effect and label text are kept apart.
/// </summary>
public class BlessingConfig : GameConfigData
{
    ///~1 唯一标识	 
	public string id;

    ///~17 周几	 
	public int[] day;

    ///~28 时间	 
	public string time;

    ///~278 祝福效果描述（特效）	 
	public string pwoer;

    ///~277 祝福效果描述（文本）	 
	public string label;
	
}
