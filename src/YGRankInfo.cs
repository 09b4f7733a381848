/// <summary>
/// 发红包玩家榜
/// </summary>
public class YGRankInfo
{
	/// <summary>
	/// 玩家ID
	/// </summary>
	public string uid;
	/// <summary>
	/// 玩家昵称
	/// </summary>
	public string nickName;
	/// <summary>
	/// 玩家头像
	/// </summary>
	public string icon;
	/// <summary>
	/// 等级
	/// </summary>
	public string lv;
	/// <summary>
	/// 发个数
	/// </summary>
	public string sendCount;
	/// <summary>
	/// Vip等级
	/// </summary>
	public string vip;
	/// <summary>
	/// 称号ID
	/// </summary> 
	public int titleId;
}
