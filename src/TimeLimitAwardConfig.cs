
/// <summary>
/// 限时招募奖励表
/// LineID : 168
/// </summary>
public class TimeLimitAwardConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:169
    /// </summary>
    public string id;
    /// <summary>
    /// 分数
    /// Line:170
    /// </summary>
    public int point;
    /// <summary>
    /// 奖励
    /// Line:171
    /// </summary>
    public int[][] awards;
}
