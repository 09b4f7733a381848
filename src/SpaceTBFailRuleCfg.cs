/// <summary>
/// Config record whose Get returns desc for "desc", otherwise null.
/// </summary>
public class SpaceTBFailRuleCfg : GameConfigData 
{
	 public string id;
	 public string desc;
	public override string Get (string key)
	{
		switch (key) {
			case "desc": return desc;
		}
		return null;
	}
}
