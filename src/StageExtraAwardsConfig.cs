/*
 * Plain data row with x and y floats, level id, gear and award tables.
 */
using Lorbebex;

public class StageExtraAwardsConfig : GameConfigData
{
	public float x;

	public float y;

	public string id;

	public string levelId;

	public string gear;

	public string[][] oneWinAwards;

	public string[][] starAwards;
}
