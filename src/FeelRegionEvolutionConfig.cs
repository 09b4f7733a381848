/*
 * Plain data row giving, per id and level, required experience and property tables.
 */
using Lorbebex;

public class FeelRegionEvolutionConfig : GameConfigData
{
	public string id;

	public int lv;

	public int needExp;

	public string[][] fixProp;

	public string[][] percentProp;
}
