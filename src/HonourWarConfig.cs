/*
 * Plain data row of integer settings: support costs and award arrays, challenge and refresh buy
 * costs, free refresh count, and several time values for guessing, team change, opening, fight
 * cooldown and point awards.
 */
using Lorbebex;

public class HonourWarConfig : GameConfigData
{
	public string id;

	public int supportCost;

	public int ferventlySupportCost;

	public int[][] supportAward1;

	public int[][] supportAward2;

	public int[] buyChanllengeCost;

	public int[] buyRefreshCos;

	public int freeRefreshTimes;

	public int guessOpenTime;

	public int changeTeamTime;

	public int funOpenTime;

	public int supportTimeLime;

	public int UpdateFightCD;

	public int PointAwardTime;

	public int PointAwardTime2;
}
