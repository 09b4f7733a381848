/// <summary>
/// Config row with an integer id and two string arrays, vale and sdkid.
/// </summary>
public class SendachievementToSdkConfig : GameConfigData {

    //成就id

    public int id;

    //完成指定成就后，将发送相应的sdkid 到sdk

    public string[] vale;

    public string[] sdkid;
}
