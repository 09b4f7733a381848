/// <summary>
/// Daily charge reward row: amount or day threshold, fixed and selectable awards, choice count.
/// </summary>
public class RegressionEveryDayChargeConfig : GameConfigData
{
	public string id;
	public int needNumOrDay;
	public string[][] Awards;
	public string[][] selectAwards;
    public int chooseNum;
}
