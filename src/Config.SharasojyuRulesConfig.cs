/// <summary>
/// Rules row pairing an ID with description text.
/// </summary>
public class SharasojyuRulesConfig : GameConfigData
{
	public string ID;
	public string Desc;
}
