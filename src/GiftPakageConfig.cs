/// <summary>
/// Config row for a gift package with its condition text and its award entries as nested string
/// arrays.
/// </summary>
public class GiftPakageConfig: GameConfigData
{
	
	public string id;
	
	public string name;
	
	public string icon;
	
	public string conditionDesc;
	
	public string[][] awards;
}
