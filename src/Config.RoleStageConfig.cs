/// <summary>
/// Stage row with property values, skills, equipment ids and a gold cost.
/// </summary>
public class RoleStageConfig : GameConfigData
{
    public string id;
    public string[][] propValue;
    public string[] skills;
    public string[] equips;
    public int needGold;
}
