/// <summary>
/// Holds a single public string field, roleId, with no behavior or validation.
/// </summary>
public class ArenaRankInfo
{
    public string roleId;
}
