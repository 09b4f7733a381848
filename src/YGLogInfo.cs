/// <summary>
/// 领取日志信息
/// </summary>
public class YGLogInfo
{
	/// <summary>
	/// 类型 1 系统 2 玩家
	/// </summary>
	public int type;
	/// <summary>
	/// 抢红包玩家昵称
	/// </summary>
	public string nickName;
	/// <summary>
	/// 个数
	/// </summary>
	public int count;
	/// <summary>
	/// 时间戳
	/// </summary>
	public int time;
}
