/// <summary>
/// Config row holding one badge entry's id and icon string.
/// </summary>
public class BadgeConfig : GameConfigData
{
    public string id;
    public string icon;
}
