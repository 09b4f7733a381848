/*
 * Plain data row holding consume, fixed-property and percent-property tables under one id.
 */
using Lorbebex;

public class FeelRegionChildEvolutionConfig : GameConfigData
{
	public string id;

	public string[][] consume;

	public string[][] fixProp;

	public string[][] percentProp;
}
