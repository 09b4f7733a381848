
/// <summary>
/// 商会宴会-宴会表
/// LineID : 146
/// </summary>
public class SociatyPartyDetailConfig : GameConfigData
{
    /// <summary>
    /// 宴会类型
    /// Line:147
    /// </summary>
    public string id;
    /// <summary>
    /// 开启VIP等级
    /// Line:148
    /// </summary>
    public int openVIP;
    /// <summary>
    /// 花费资源
    /// Line:149
    /// </summary>
    public int[] cost;
    /// <summary>
    /// 获得战力
    /// Line:150
    /// </summary>
    public int awardPower;
    /// <summary>
    /// 奖励的最大战力值限制
    /// Line:151
    /// </summary>
    public int awardMaxPower;
    /// <summary>
    /// 每个人贡献奖励战力 每消耗1贡献 
    /// Line:152
    /// </summary>
    public int awardPowerPerOne;
    /// <summary>
    /// 宴会举办者奖励
    /// Line:153
    /// </summary>
    public int[][] rganizersAward;
    /// <summary>
    /// 持续时间 单位/小时
    /// Line:154
    /// </summary>
    public int duration;
}
