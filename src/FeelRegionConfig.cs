/*
 * Plain data row for one region, chained to the next by nextId, with condition, evolution, stage,
 * consume and money arrays; it has no behaviour of its own.
 */
using Lorbebex;

public class FeelRegionConfig : GameConfigData
{
	public string id;

	public int index;

	public string nextId;

	public string name;

	public string mId;

	public string icon;

	public int maxTime;

	public string[] conditions;

	public string[] evolutions;

	public string[] evolutionItems;

	public string[] upStages;

	public string[] consume;

	public int[] needMoney;

	public int[] lowerStarRmbConsume;
}
