/*
 * Plain data row for a node chained by nextId, with max level and award tables.
 */
using Lorbebex;

public class StarLifeConfig : GameConfigData
{
	public string id;

	public string name;

	public string pos;

	public string nextId;

	public int maxLv;

	public string assestNum;

	public string[][] propertyAwards;

	public string[][] goodsAwards;
}
