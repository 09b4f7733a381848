/// <summary>
/// One speech line, shown for DelayTime during the given wave.
/// </summary>
public class BattleShowRoleConfig : GameConfigData
{
    public string id;             //名称
    public int waves;           //波数
    public float DelayTime;       //演讲时间
    public string RoleSay;      //演讲内容
    public string bossSid;      //补充高清图片的sid
}
