//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Message line keyed by id.
/// </summary>
public class AthenaLanguageConfig : GameConfigData
{	
	///~1 唯一性标识	
	public string id;

    ///~8 语句	
	public string msg;
}
