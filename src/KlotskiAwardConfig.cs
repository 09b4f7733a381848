/*
 * Plain data row mapping a single Rank to integer award arrays.
 */
using Lorbebex;

public class KlotskiAwardConfig : GameConfigData
{
	public string id;

	public int Rank;

	public int[][] award;
}
