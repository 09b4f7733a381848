
/// <summary>
/// 每日摇奖配置
/// LineID : 153
/// </summary>
public class SociatyShakaVipConfig : GameConfigData
{
    /// <summary>
    /// vip等级
    /// Line:154
    /// </summary>
    public string vipLevel;
    /// <summary>
    /// 每天能摇总次数
    /// Line:155
    /// </summary>
    public int freeCount;
    /// <summary>
    /// 每组摇奖次数
    /// Line:156
    /// </summary>
    public int playCount;
}
