using System.Collections.Generic;
/// <summary>
/// 抢拆红包数据定义
/// </summary>
public class YGRedGiftLimitCfg
{
	/// <summary>
	/// 拆取红包 次数限制
	/// </summary>
	public int countLimit;
	/// <summary>
	/// 拆取的红包个数 数目限制
	/// </summary>
	public int canGetCountLimit;
	/// <summary>
	/// 消耗的道具信息
	/// </summary>
	public List<AwardData> perGiftConsumeProps;
}
