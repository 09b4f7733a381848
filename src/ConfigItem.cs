/// <summary>
/// Goods entry; the array constructor reads type code, item id and count from elements 0 to 2.
/// </summary>
public class ConfigItem
{
	public Def.GoodsResType type = Def.GoodsResType.None;
	public string itemID = string.Empty;
	public int num=0;
	
	public ConfigItem()
	{
	}
	
	public ConfigItem(string[] array)
	{
		type = (Def.GoodsResType)array[0].ToInt();
		itemID = array[1];
		num = array[2].ToInt();
	}
}
