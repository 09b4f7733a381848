/*
 * Plain data row with start and end times and an array of buff times.
 */
using Lorbebex;

public class GuildFightConfig : GameConfigData
{
	public string id;

	public int startTime;

	public int endTime;

	public int[] buffTime;
}
