/// <summary>
/// Config row giving an entry's index, name and icon.
/// </summary>
public class SaintiaMainAdvConfig : GameConfigData
{
    public string id;

    public int index;

    public string name;

    public string icon;
}
