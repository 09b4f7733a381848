using UnityEngine;

/// <summary>
/// Costs come in current and original pairs for both crystal and item draws. Free draws are bounded
/// by freeCount and cdTime.
/// </summary>
public class LotteryConfig : GameConfigData
{
    public string id;
    public string name;// 名称;
    public int type;//1：普通卡池  2：神格召唤令卡池;
    public int onceCost;//细晶石抽卡消耗值
    public int originalCost;//细晶石原价抽卡消耗值
    public int tenCost;//细晶石召唤10次消耗值
    public int freeCount;//每天免费次数
    public int itemId;// 道具id
    public int seeVipLevel;// 可以预览的vip等级
    public int openVipLevel;// 可抽卡的vip等级
    public int cdTime;// 免费抽卡的cd时间
    public string actId;
    public string help;//抽卡规则说明
    public string Preheat;
    public int itemTenCost;//道具债权10次消耗值
    public int originalItemTenCost;//道具债权10次原价消耗值
    public int itemOneCost;//道具债权单抽消费值
}
