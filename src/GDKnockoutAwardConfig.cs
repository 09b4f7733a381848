/*
 * Plain data row mapping a rank range, rankMin to rankMax, to reward arrays.
 */
using Lorbebex;

public class GDKnockoutAwardConfig : GameConfigData
{
	public string id;

	public int rankMin;

	public int rankMax;

	public int[][] rwardArr;
}
