
/// <summary>
/// 商会宴会-战力奖励表
/// LineID : 150
/// </summary>
public class SociatyPartyConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:151
    /// </summary>
    public string id;
    /// <summary>
    /// 参加次数上线
    /// Line:152
    /// </summary>
    public int joinLimitTimes;
}
