/*
 * Plain data row mapping a rank range, rankMin to rankMax, to integer reward arrays.
 */
using Lorbebex;

public class GDFinalAwardConfig : GameConfigData
{
	public string id;

	public int rankMin;

	public int rankMax;

	public int[][] rwardArr;
}
