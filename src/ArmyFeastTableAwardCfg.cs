/// <summary>
/// Per-type table settings. tableTime and callTime are seconds added to or compared with unix time.
/// </summary>
public class ArmyFeastTableAwardCfg : GameConfigData
{
    public string id;
    public string type;
    public string name;
    public string rollId;
    public int holdCost;
    public double tableTime;
    public double callTime;
    public string[][] holdAward;
    public string[][] joinAward;
}
