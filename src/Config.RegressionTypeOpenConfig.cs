/// <summary>
/// Row pairing a regression type Id with an integer open value.
/// </summary>
public class RegressionTypeOpenConfig : GameConfigData
{
	public string Id;
	public int open;
}
