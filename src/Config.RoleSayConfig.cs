/// <summary>
/// Row of sound, language library and animation arrays for an id.
/// </summary>
public class RoleSayConfig : GameConfigData
{
    public string id;
    public string[] sound;
    public string[] langLib;
    public string[] anim;
}
