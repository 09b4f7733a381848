/*
 * Rule text row; Get returns desc for "desc" and null for other keys.
 */
using Lorbebex;

public class HWFinalRuleConfig : GameConfigData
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
