/// <summary>
/// Level exp row; Get returns needExp as text, lv, or null otherwise.
/// </summary>
public class SociatyExpConfig : GameConfigData 
{
	public string lv;
	public int needExp;

	public override string Get(string key)
	{
		switch(key)
		{
		case "needExp":
			return needExp.ToString();
		case "lv":
			return lv;
		}
		return null;
	}
}
