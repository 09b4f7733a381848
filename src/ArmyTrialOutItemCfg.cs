/// <summary>
/// Config row pairing an id with an array of sid strings.
/// </summary>
public class ArmyTrialOutItemCfg : GameConfigData
{
    public string id;  
    public string[] sid;
}
