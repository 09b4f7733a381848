/// <summary>
/// 抽奖活动消耗数据
/// </summary>
public class LotteryActCostData
{
    /// <summary>
    /// 次数
    /// </summary>
    public int costTimes;
    /// <summary>
    /// 道具sid
    /// </summary>
    public string propSid;
    /// <summary>
    /// 道具数量
    /// </summary>
    public int propCount;
    /// <summary>
    /// 元宝消耗
    /// </summary>
    public int costRmb;
    /// <summary>
    /// 银币消耗
    /// </summary>
    public int costCoin;
}
