using UnityEngine;

public class SignInAccumulativeConfig : GameConfigData
{
    public string id;
    public int number;
   // 档次          1           2            3            4
    public int group;
    /// <summary>
    /// 类型 1：道具 2：VIP经验 3：随机[最少一张] 4：10000碎片 5：vip达到某等级 
    /// 6：消耗物品增加倍率 7：10000碎片，100000秘石，10000钻石，武器升级剂 ”TalentVI“传奇武器碎片 ”TalentIV“史诗武器碎片 ”TalentIII“卓越武器碎片
    /// 8：10张10星砺炽英雄    9：某个共鸣组合加成生效      10：19级或以上竞技场最佳排行达到T级         
	/// 11：精锐流派有19级或以上竞技场     12：竞技场领袖台英雄有权重前1000的领袖
    /// </summary>
    public int type;
    /// <summary>
    /// Which of propID, count, vipLevel, multiple and heroStar apply depends on type.
    /// </summary>
    public int propID;
    public int count;
    public int vipLevel;
    public int multiple;
    public int heroStar;
}
