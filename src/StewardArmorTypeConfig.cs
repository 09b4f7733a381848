/// <summary>
/// Config record pairing an id and type with an armor identifier string.
/// </summary>
public class StewardArmorTypeConfig : GameConfigData
{
    public int id;

    public int type;

    public string ArmorSID;
   
}
