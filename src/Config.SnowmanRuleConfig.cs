/// <summary>
/// Rule text row; Get returns desc for key "desc" and null otherwise.
/// </summary>
public class SnowmanRuleConfig : GameConfigData
{
    public string id;
    public string desc;

	public override string Get(string key)
	{
		switch (key)
		{
		case "desc":
			return this.desc;
		default:
			return null;
		}
	}
}
