/// <summary>
/// Debris row; isCanUse is true for any canUse value except -1.
/// </summary>
public class RoleUniversalDebrisConfig : GameConfigData
{
    public string id;
    public string[] itemID;
    public int canUse;

	public bool isCanUse
	{
		get
		{
			return canUse != -1;
		}
	}
}
