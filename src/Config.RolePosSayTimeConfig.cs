/// <summary>
/// Row with an id and integer begin and say times.
/// </summary>
public class RolePosSayTimeConfig : GameConfigData
{
    public string id;
    public int beginTime;
    public int sayTime;
}
