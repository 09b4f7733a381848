/// <summary>
/// Row mapping a type string to an array of names.
/// </summary>
public class WordConfig : GameConfigData
{
    public string type;
    public string[] name;
}
