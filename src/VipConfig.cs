/*
 * Holds one VIP level's limits and rewards, with the level kept as a string in userVipLevel. Most
 * limits are floats, while refresh and buy counts are ints. giftProp and GodTrialRefreshCount stay
 * as jagged string arrays for callers to read. Get and ChangeId use the same "lv" and "needExp"
 * keys as UserConfig.
 */
using UnityEngine;

public class VipConfig : GameConfigData ,IVariableCfg
{
    public string userVipLevel;

    public int vipExp;

    public int needDiamond;

    public string desc;

    public float sweepOne;

    public float sweepTen;

    public float levelReset;

    public float emLevelReset;

    public float pveAuto;

    public float powerBuyLimit;

    public float arenaBuyLimit;

    public float arenaRefresh;

    public float resetArenaCD;

    public float pointGoldLimt;

    public float pointGoldCrit;

    public float mysticalMan;

    public float signVipAward;

    public float retroactive;

    //神秘宝箱显示vip等级
    public float mysticalBoxShow;

    //神秘宝箱使用vip等级
    public float mysticalBoxUse;

    public float mazeResetLimit;

    public float athenaResetLimit;

    public float athenaGold;

    public float stoleSweepOpen;

    public float stoleBuyLimt;

    public float unionDonateLimitGold;


    public float unionDonateLimitDiamond;

    public float unionSoldiers;

    public float banquet;

    public float sharaBuyLimit;

    public float garrisonResources;
    /// <summary>
    /// 比武购买次数
    /// </summary>
    public float rewardLimit;
    
	public int ArenaMoreBuyRefreshTimes;

    public int ArenaMoreBuyChallengeTimes;
	
	public int WishingWellAddNum;

    /// <summary>
    /// A field with the same name also exists on UserConfig.
    /// </summary>
    public int GuardAthenaSweepCount;//守卫雅典娜扫荡次数

    public int NormalStoreRefreshCount;//手动刷新商店的次数
    public int SMStoreRefreshCount;//手动刷新商店的次数
    public int ArenaStoreRefreshCount;//手动刷新商店的次数
    public int GuardAthenaStoreRefreshCount;//公会商店刷新次数

    public int SociatyStoreRefreshCount;//公会商店刷新次数
    public int StoreArenaMoreStoreRefreshCount;//比武乡刷新次数
    public int TimeLimitStoreRefreshCount;//公会商店刷新次数

    //大礼包数据配置
    public string[][] giftProp;
    public int[] giftCost;

    public int SkillPointBuyTimes;

    public int SkillPointCost;

    public int MaxSkillPoint;

    public int SkillPointTime;

    public int SkillPointBuyNum;
    //每天荣耀比武购买次数
    public int HonourWarBuyChanllengeTimes;
	
    //每天荣耀比武购买刷新次数
    public int HonourWarBuyRefreshTimes;

    //比武神格产出倍率
    public float SharaProductAddPer;

    public string[] MainIcon;

    //scs在某场战斗中快速结束的几率（机器人）
    public int SkipSharasojyu;

    //1-10塔位，玩家当前分数大于小于某值可刷新
    public string[][] GodTrialRefreshCount;
    public int CrystalMaxBuyCount;

    /// <summary>
    /// "lv" returns userVipLevel as stored, while "needExp" formats vipExp with ToString; any other
    /// key falls through to the base Get.
    /// </summary>
    public override string Get(string key)
    {
        switch (key)
        {
            case "lv":
                return userVipLevel;
            case "needExp":
                return vipExp.ToString();
            default:
                return base.Get(key);
        }
    }

	/// <summary>
	/// Unlike UserConfig, this does no parsing: the sid string becomes the level unchanged.
	/// </summary>
	public void ChangeId(string sid)
	{
		userVipLevel = sid;
	}
}
