/// <summary>
/// Main scene row of five strings: id, name, icon, value and str.
/// </summary>
public class MainSceneConfig : GameConfigData
{
    public string id;
    public string name;
    public string icon;
    public string value;
    public string str;
}
