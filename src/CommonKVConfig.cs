/// <summary>
/// Generic key-value row with a string id, a string value and a description.
/// </summary>
public class CommonKVConfig : GameConfigData
{
    public string id;
    public string value;
    public string des;
}
