
/// <summary>
/// 三界战宝箱奖励表
/// LineID : 133
/// </summary>
public class TwBoxAwardConfig : GameConfigData
{
    /// <summary>
    /// ID
    /// Line:134
    /// </summary>
    public string id;
    /// <summary>
    /// 点数
    /// Line:135
    /// </summary>
    public int points;
    /// <summary>
    /// 奖励
    /// Line:136
    /// </summary>
    public int[][] rwardArr;
}
