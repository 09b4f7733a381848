/*
 * Plain data row pairing an id with an integer cost.
 */
using Lorbebex;

public class ResetCostConfig : GameConfigData
{
	public string id;

	public int cost;
}
