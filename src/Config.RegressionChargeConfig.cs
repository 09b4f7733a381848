/// <summary>
/// Charge reward row: required amount, fixed and selectable awards, and choice count.
/// </summary>
public class RegressionChargeConfig : GameConfigData
{
	public string id;
	public int needNum;
	public string[][] Awards;
	public string[][] selectAwards;
    public int chooseNum;
}
