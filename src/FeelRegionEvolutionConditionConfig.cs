/*
 * Plain data row pairing a stage number with an evoMax integer; it has no id field.
 */
using Lorbebex;

public class FeelRegionEvolutionConditionConfig : GameConfigData
{
	public int stage;

	public int evoMax;
}
