
/// <summary>
/// 跨服战-段位表
/// LineID : 128
/// </summary>
public class TeamServerWarLevelCfg : GameConfigData
{
    /// <summary>
    /// id
    /// Line:129
    /// </summary>
    public string id;
    /// <summary>
    /// 段位名称
    /// Line:130
    /// </summary>
    public string name;
    /// <summary>
    /// 奖励的最小id
    /// Line:131
    /// </summary>
    public string awardMinID;
    /// <summary>
    /// 奖励的最大id
    /// Line:132
    /// </summary>
    public string awardMaxID;
    /// <summary>
    /// 所需积分
    /// Line:133
    /// </summary>
    public int needPoint;
    /// <summary>
    /// 头像
    /// Line:134
    /// </summary>
    public string icon;
    /// <summary>
    /// 奖励
    /// Line:135
    /// </summary>
    public int[][] award;
}
