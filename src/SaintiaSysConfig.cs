/// <summary>
/// Config row with an id, a string value and a string array.
/// </summary>
public class SaintiaSysConfig : GameConfigData
{
    public string id;
    public string value;

    public string[] arrValue;
}
