//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Subtype row naming its parent type.
/// </summary>
public class ActivitySevenDaySmallTypeConfig : GameConfigData
{
    ///~45 唯一标识	
	public string id;

    ///~5 活动大类型	
	public string type;

    ///~45 概要	
	public string desc;
}
