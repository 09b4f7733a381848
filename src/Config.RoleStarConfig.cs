/// <summary>
/// Star row linking two id and name pairs to a star level, counts, skills and three-level property
/// tables.
/// </summary>
public class RoleStarConfig : GameConfigData
{
    public string rId;
    public string rName;

    public string tId;
    public string tName;

    public int starLevel;
    public int count;
    public int goldCount;

    public string[] skills;
    public string[][][] upProp;
}
