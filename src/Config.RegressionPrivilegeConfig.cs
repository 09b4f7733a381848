/// <summary>
/// Privilege row with free times, nested cost numbers, sweep counts and content text.
/// </summary>
public class RegressionPrivilegeConfig : GameConfigData
{
	public string  Id;
    public int[]   FreeTimes;
    public int[][] CostNum;
    public int[]   SweepCount;
	public string Content;
}
