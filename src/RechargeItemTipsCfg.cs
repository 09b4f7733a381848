/// <summary>
/// Config row that pairs an id with the description text of a recharge item tip.
/// </summary>
public class RechargeItemTipsCfg:GameConfigData
{
	
	public string id;
	
	public string desc;
}
