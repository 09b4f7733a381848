using UnityEngine;

public class SignInRewardConfig : GameConfigData, IVariableCfg
{
    public string id;
    public int month;
    /// <summary>
    /// 从一开始的月份天数
    /// </summary>
    public int times;

    /// <summary>
    /// 类型 1：道具 2：VIP经验 3：随机[最少一张] 4：10000碎片 5：vip达到某等级 6：消耗物品增加倍率
    /// </summary>
    public int type;

    /// <summary>
    /// These fields are read according to type; for example, type 1 uses propID and count.
    /// </summary>
    public int propID;
    public int count;
    public int vipLevel;
    public int multiple;
    public int heroStar;

    public void ChangeId(string sid)
    {
        id = sid;
    }
}
