/*
 * Rule text row; Get returns desc for key "desc", otherwise null.
 */
using Lorbebex;

public class GDRuleCityConfig : GameConfigData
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
