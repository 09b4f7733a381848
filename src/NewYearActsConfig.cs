/// <summary>
/// Config record pairing an activity id with a role id.
/// </summary>
public class NewYearActsConfig: ConfigData
{
	public string id;
	public string roleId;
}
