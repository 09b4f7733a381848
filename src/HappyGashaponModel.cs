/*
 * Holds the gashapon activity's costs, reward ranges, last draw results and time window.
 */
using System;
using System.Collections.Generic;
using static Def;

public class HappyGashaponModel : BaseModel, IIconTips
{
    /// <summary>
    /// Resolves the shared instance through the controller's model each time it is read.
    /// </summary>
    public static HappyGashaponModel inst { get { return Facade.getModuleModel<HappyGashaponController, HappyGashaponModel>(); } }
	public string description;							// 描述 
	public string[] range;								// 奖励范围
	public int awardTypes;								// 奖励类型
	public int diamondConsume;							// 钻石消耗
	public int gashaponCoinConsume;						// 扭蛋币消耗
	public string propId;								// 道具id
	public int count;
	public string type1;							    //扭蛋币
	public string type2;							   //钻石
	public int actId;
    public ActivityData activityData;
    public DateTime startTime;
    public DateTime overTime;

    public List<AwardData> award = new List<AwardData>();

    /// <summary>
    /// 是否可以抽奖
    /// </summary>
    /// <returns></returns>
	public bool CheckRed()
	{
        // Refreshes count from the bag first, using 0 when the item is absent, so callers see the
        // current coin stock.
        if (BagModel.inst.ItemDataSidDic.ContainsKey(propId))
            count = BagModel.inst.ItemDataSidDic[propId].count;
        else
            count = 0;
        
		// True only when both costs are covered, e.g. RMB 30 against a cost of 20, and 5 coins
		// against a cost of 5.
		if (UserInfoModel.inst.RMB >= diamondConsume && !(count < gashaponCoinConsume))
		{
			return true;
		}
		return false;
	}
    
    public bool IsVisible()
    {
        return false;
    }

    public int GetIconShowTips(params object[] args)
    {
        return 0;
    }

    /// <summary>
    /// 活动是否开启时间
    /// </summary>
    /// <returns></returns>
	public bool IsOpen
	{
		get 
		{
			DateTime now = STime.getNowDateTime();
			// The window is half-open: true from startTime, false from overTime on.
			if (startTime <= now && now < overTime)
				return true;
			else
				return false;
		}
	}
}
