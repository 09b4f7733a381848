using UnityEngine;

/// <summary>
/// Each heros entry names a required hero kind together with its count.
/// </summary>
public class ArenaHeroFigure:GameConfigData
{
	public string id;
	/// <summary>
	/// 需要的英雄种类 和数目
	/// </summary>
	public string[] heros;
}
