/// <summary>
/// Per-day row keyed by DayIndex, holding first and second goods tables.
/// </summary>
public class RegressionDisSevenDayConfig : GameConfigData
{
	public string DayIndex;
	public string[][] FirstGoodsInfo;
	public string[][] FirstGoods;
	public string[][] SecondGoodsInfo;
	public string[][] SecondGoods;
}
