
/// <summary>
/// 跨服战决赛奖励表
/// LineID : 102
/// </summary>
public class TeamServerWarFinalAwardCfg : GameConfigData
{
    /// <summary>
    /// 比赛名次
    /// Line:103
    /// </summary>
    public string id;
    /// <summary>
    /// 奖励
    /// Line:104
    /// </summary>
    public int[][] award;
    /// <summary>
    /// 名次说明
    /// Line:105
    /// </summary>
    public string name;
}
