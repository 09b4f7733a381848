/*
 * Plain data row mapping an integer point value to integer award arrays.
 */
using Lorbebex;

public class GDPointAwardConfig : GameConfigData
{
	public string id;

	public int point;

	public int[][] awardArr;
}
