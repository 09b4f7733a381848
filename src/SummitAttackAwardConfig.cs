
/// <summary>
/// 巅峰对决-连击奖励表
/// LineID : 92
/// </summary>
public class SummitAttackAwardConfig : GameConfigData
{
    /// <summary>
    /// 新连击数
    /// Line:93
    /// </summary>
    public string num;
    /// <summary>
    /// 随机结果表id
    /// Line:94
    /// </summary>
    public int[][] awards;
}
