/*
 * Plain data row with a background path and integer cost arrays.
 */
using Lorbebex;

public class LapaActivityConfig : GameConfigData
{
	public string id;

	public string bg;

	public int[][] cost;
}
