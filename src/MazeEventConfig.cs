using System;
using Lorbebex;

/// <summary>
/// Maze event row; ToLayer and MapSid are strings pointing at other maze rows.
/// </summary>
public class MazeEventConfig : GameConfigData
{
	public string SID;

	public int Type;

	public string Icon;

	public string[][] Reward;

	public string[] Enemy;

	public string MonsterPropty;

	public string[] SuggestDes;

	public string MapSid;

	public string ToLayer;

	/// <summary>
	/// GuardDistance is a float, so it can hold fractional distances.
	/// </summary>
	public float GuardDistance;
}
