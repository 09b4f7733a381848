using System.Collections.Generic;

/// <summary>
/// 抽红包奖池数据定义
/// 奖池没人抽奖时，可能承担中奖机率的基数
/// </summary>
class YGCountAwardCfgData
{
    /// <summary>
    /// 配置ID
    /// </summary>
    public int cfgId;
    /// <summary>
    /// 没人时需要计入的数目 普通红包奖池基数
    /// </summary>
    public int needCount;
    /// <summary>
    /// 奖励信息
    /// </summary>
    public List<AwardData> awards;
    /// <summary>
    /// 抽到这个红包需要消耗的道具类型
    /// </summary>
    public int type;
}
