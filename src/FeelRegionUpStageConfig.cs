/*
 * Plain data row listing role level, items and money needed, plus property tables.
 */
using Lorbebex;

public class FeelRegionUpStageConfig : GameConfigData
{
	public string id;

	public int roleLv;

	public string[][] needItems;

	public int needMoney;

	public string[][] fixProp;

	public string[][] percentProp;
}
