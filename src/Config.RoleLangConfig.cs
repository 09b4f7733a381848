/// <summary>
/// Role language row with name, level, time strings and item ids.
/// </summary>
public class RoleLangConfig : GameConfigData
{
    public string id;
    public string name;
    public string lv;
    public string[] time;
    public string[] items;
}
