//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// One random speech-bubble line, picked by id.
/// </summary>
public class KikiPrankSayConfig : GameConfigData
{
	///~1 愚人节冒泡随机字库	
	public string id;

    ///~34 描述	
	public string desc;
}
