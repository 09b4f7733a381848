
/// <summary>
/// 跨服战-助威表
/// LineID : 116
/// </summary>
public class TeamServerWarSupportCfg : GameConfigData
{
    /// <summary>
    /// 组别
    /// Line:117
    /// </summary>
    public string id;
    /// <summary>
    /// 银币消费
    /// Line:118
    /// </summary>
    public int goldCost;
    /// <summary>
    /// 元宝消费
    /// Line:119
    /// </summary>
    public int rmbCost;
}
