using UnityEngine;

/// <summary>
/// 充值返回的信息
/// </summary>
public class ReChargeInfo
{
	public string id;
	public int endTime;/// 活动结束时间戳
	public int begTime; /// 活动开始时间撮
	public int buyCount; /// 已购买的数量
	public int maxBuy; /// 限制购买的数量
	public int giftType;  /// 是否参与限时礼包活动
	public int giftCount;  /// 限时礼包活动的购买次数
}
