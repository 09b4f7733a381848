
/// <summary>
/// 巅峰对决排行奖励表
/// LineID : 85
/// </summary>
public class SummitRankConfig : GameConfigData
{
    /// <summary>
    /// 最小排行
    /// Line:87
    /// </summary>
    public int min;
    /// <summary>
    /// 结束排行
    /// Line:89
    /// </summary>
    public int max;
    /// <summary>
    /// 奖励
    /// Line:91
    /// </summary>
    public int[][] awards;
}
