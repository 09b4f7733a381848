/// <summary>
/// 商店语音
/// </summary>

public class RoleLangSmStoreConfig : GameConfigData
{
    public string id;
    public string msg;
    public string sound;
}
