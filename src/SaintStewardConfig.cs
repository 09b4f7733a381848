/// <summary>
/// Config record of plain public fields for one entry, including its cost, unlock level and store
/// key.
/// </summary>
public class SaintStewardConfig : GameConfigData
{
    public int id;

    public string name;

    public string tips;

    public int consume;

    public int openLV;

    public int type;

    public string storeKey;
    public string Tex;

    public int MaxCount;
   
}
