/// <summary>
/// Row pairing an id with a message string.
/// </summary>
public class RoleLangItemConfig : GameConfigData
{
    public string id;
    public string msg;
}
