/// <summary>
/// Row with an id, a replacement name, a name and an integer percent.
/// </summary>
public class PropOtherNameConfig : GameConfigData
{
    public string id;
    public string replaceName; 
    public int percent;
    public string name;
}
