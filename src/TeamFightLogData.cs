/*
 * Plain record of one fight log: outcome, ranks before and after, opponent, time, log id, and both
 * sides' teams.
 */
using System.Collections.Generic;
/// <summary>
/// 队伍战斗记录数据
/// </summary>
public class TeamFightLogData
{
	public bool Result;
	public string FightOrGuard;
	public int OldRank;
	public int NowRank;
	public string Uid;
	public string Name;
	public string Icon;
	public int Level;
	public long Time;
	public string LogId;

	public List<TeamFightRole>[] MyTeams;
	public List<TeamFightRole>[] EnemyTeams;

	public TeamFightLogData ()
	{
	}
}
