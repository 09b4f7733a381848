/// <summary>
/// Activity row keyed by TypeKey, holding name, display paths, hero sid and description.
/// </summary>
public class RegressionActConfig : GameConfigData
{
	public string TypeKey;
	public string Name;
	public string RolePath;
	public string IconPath;
	public string IconTipPath;
	public string HeroSid;
	public string Desc;
}
