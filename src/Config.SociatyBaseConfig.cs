/// <summary>
/// Sociaty base row with shop count, creation and rename costs, apply cap and rule texts.
/// </summary>
public class SociatyBaseConfig : GameConfigData
{
    public string id;
    public int shopCount;
    public int createCost;
	public int[] changeNameCost;
    public int applyMaxCount;
    public string[] activeRules;//活动规则
}
