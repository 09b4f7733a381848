/*
 * Plain data row of integer fields such as week, day, hour, lineup and team maximum.
 */
using Lorbebex;

public class GFApplyConfig : GameConfigData
{
	public int id;

	public int job;

	public int week;

	public int day;

	public int hour;

	public int lineup;

	public int[] resultTime;

	public int maxTeam;
}
