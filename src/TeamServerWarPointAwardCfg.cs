
/// <summary>
/// 跨服战基础积分奖励表
/// LineID : 89
/// </summary>
public class TeamServerWarPointAwardCfg : GameConfigData
{
    /// <summary>
    /// 跨服赛的积分
    /// Line:90
    /// </summary>
    public string id;
    /// <summary>
    /// 增加的积分
    /// Line:91
    /// </summary>
    public int point;
    /// <summary>
    /// 奖励
    /// Line:92
    /// </summary>
    public int[][] rwardArr;
}
