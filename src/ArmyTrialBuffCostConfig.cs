/// <summary>
/// Config row for buff purchase cost, gain and how many times it can be bought.
/// </summary>
public class ArmyTrialBuffCostConfig : GameConfigData
{
    public string id; //ID    
    public int[] price;//消耗  
    public int buffval;//增益 
    public int maxcount; //可增益次数 
}
