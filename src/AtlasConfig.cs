/// <summary>
/// Config row pairing SpriteName with SriteRealName, both plain strings.
/// </summary>
public class AtlasConfig : GameConfigData
{
    public string SpriteName;
    public string SriteRealName;
}
