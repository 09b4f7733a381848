/*
 * Plain data row for a maze event; the nested eEvent enum names integer event values, while Type
 * itself is stored as a plain int.
 */
using System;
using Lorbebex;

public class MazeEventConfig : GameConfigData
{
	public enum eEvent { MonsterBOSS = 1, Monster = 2, Item = 3, Treasure = 4, BossMonster = 7 }
	public string SID;

	public int Type;

	public string Icon;

	public string[][] Reward;

	public string[] Enemy;

	public string MonsterPropty;

	public string[] SuggestDes;

	public string MapSid;

	public string ToLayer;

	public float GuardDistance;
}
