//this file auto generate by tool. do not modify!
using UnityEngine;

/// <summary>
/// Recommended item ids for players within the sLv to eLv range.
/// </summary>
public class GameOverConfig : GameConfigData
{	
	///~53 唯一标识	
	public int id;

    ///~53 开始等级限制	
	public int sLv;

    ///~53 结束等级限制	
	public int eLv;

	///~110 历险推荐的名字对应的itemConfig表的唯一标识	
	public string[] items;
}
