/*
 * Plain data row mapping required ids to integer award arrays.
 */
using Lorbebex;

public class LapaAwardConfig : GameConfigData
{
	public string id;

	public string[] needId;

	public int[][] award;
}
