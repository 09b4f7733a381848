/*
 * Plain data row for a maze: type, difficulty, level, layer count, map sids, suggested fighting
 * and awards.
 */
using System;
using Lorbebex;

public class MazeConfig : GameConfigData
{
	public string SID;

	public int Type;

	public int Difficulty;

	public string Icon;

	public int Level;

	public int AllLayer;

	public string[] MapSid;

	public string SuggestFighting;

	public string[] AwardArray;
}
