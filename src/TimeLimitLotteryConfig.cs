
/// <summary>
/// 限时抽奖配置表
/// LineID : 157
/// </summary>
public class TimeLimitLotteryConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:158
    /// </summary>
    public string id;
    /// <summary>
    /// 免费抽奖次数
    /// Line:159
    /// </summary>
    public int freeCount;
    /// <summary>
    /// 描述
    /// Line:160
    /// </summary>
    public string desc;
    /// <summary>
    /// 单次抽奖获得分数
    /// Line:161
    /// </summary>
    public int points;
    /// <summary>
    /// 元宝消費
    /// Line:162
    /// </summary>
    public int cost;
    /// <summary>
    /// cd.
    /// Line:167
    /// </summary>
    public int cd;
}
