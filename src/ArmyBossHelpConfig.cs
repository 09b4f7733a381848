//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Help tip text row.
/// </summary>
public class ArmyBossHelpConfig : GameConfigData
{
    ///~1 唯一标识	
	public string id;

    ///~1 提示文本	
	public string text;
}
