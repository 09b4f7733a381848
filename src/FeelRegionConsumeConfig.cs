/*
 * Plain data row holding three-level nested string tables for consume, fixed and percent
 * properties.
 */
using Lorbebex;

public class FeelRegionConsumeConfig : GameConfigData
{
	public string id;

	public string[][][] consume;

	public string[][][] fixProp;

	public string[][][] percentProp;
}
