/*
 * Plain data row naming an award set with its integer award arrays.
 */
using Lorbebex;

public class HWFinalAwardConfig : GameConfigData
{
	public string id;

	public int[][] award;

	public string name;
}
