
/// <summary>
/// 商会科技贡献表
/// LineID : 142
/// </summary>
public class SociatyTechContributionConfig : GameConfigData
{
    /// <summary>
    /// 商会科技
    /// Line:143
    /// </summary>
    public string SID;
    /// <summary>
    /// 道具SID
    /// Line:144
    /// </summary>
    public string PropSID;
    /// <summary>
    /// 贡献类型 1.银币 2.元宝
    /// Line:145
    /// </summary>
    public int ContributionType;
    /// <summary>
    /// 贡献名
    /// Line:146
    /// </summary>
    public string Name;
    /// <summary>
    /// 图标
    /// Line:147
    /// </summary>
    public string Icon;
    /// <summary>
    /// 奖励数量
    /// Line:148
    /// </summary>
    public int Cost;
    /// <summary>
    /// 给予研究的经验
    /// Line:149
    /// </summary>
    public int EXP;
    /// <summary>
    /// 自己获得贡献
    /// Line:150
    /// </summary>
    public int ContributionReward;
    /// <summary>
    /// 商会获得资金
    /// Line:151
    /// </summary>
    public int SociatyCoinReward;
    /// <summary>
    /// 元宝贡献每日最大次数，Vip等级*2
    /// Line:152
    /// </summary>
    public int[] ContributionCountMax;
}
