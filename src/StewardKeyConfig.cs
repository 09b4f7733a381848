/// <summary>
/// Config record mapping an id and type to a storage key string.
/// </summary>
public class StewardKeyConfig : GameConfigData
{
    public int id;

    public int type;

    public string storeKey;
   
}
