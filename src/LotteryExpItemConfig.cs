/*
 * Plain data row pairing tip text with an item id.
 */
using Lorbebex;

public class LotteryExpItemConfig : GameConfigData
{
	public string id;

	public string tips;

	public string itemId;
}
