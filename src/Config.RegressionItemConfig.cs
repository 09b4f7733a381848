/// <summary>
/// Shop item row with type fields, old and current price, purchase cap, awards and choice count.
/// </summary>
public class RegressionItemConfig : GameConfigData
{
	public string Id;
	public string Type;
	public string RegressionType;
	public int OldPrice;
	public int NowPrice;
	public int MaxTimes;
	public string[][] Awards;
    public int chooseNum;
}
