/*
 * Experience row keyed by lv; Get returns needExp as text for "needExp", lv for "lv", and null for
 * any other key.
 */
using Lorbebex;

public class LikingExpConfig : GameConfigData
{
	public string lv;

	public int stageLimit;

	public int stageLv;

	public int needExp;

	public string[][] propValue;

	public string[][] propPercentValue;

	public override string Get(string key)
	{
		switch (key)
		{
		case "needExp":
			return this.needExp.ToString();
		case "lv":
			return this.lv;
		default:
			return null;
		}
	}
}
