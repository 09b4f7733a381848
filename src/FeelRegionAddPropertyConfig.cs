/*
 * Plain data row with a maximum level plus consume, property and evolution tables.
 */
using Lorbebex;

public class FeelRegionAddPropertyConfig : GameConfigData
{
	public string id;

	public string icon;

	public int maxLv;

	public string[][] consume;

	public string[][] prop;

	public string[] evolution;
}
