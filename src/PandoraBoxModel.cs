/*
 * Holds the pandora box activity state: boxes, opened boxes, reset count, next cost, lottery flag
 * and pending awards. It is reached as a singleton through Facade. As IIconTips it supplies the
 * main UI icon's red point and visibility. CheckHavePandoraBox picks the activity and caches
 * actData, and IsVisible depends on that cache. GetAward applies getAwards to the local user and
 * bag models.
 */
using UnityEngine;
using System.Collections.Generic;

public class PandoraBoxModel : BaseModel,IIconTips
{

	public static PandoraBoxModel inst
	{
		get
		{
			return Facade.getModuleModel<PandoraBoxController, PandoraBoxModel>();
		}
	}

	public int PandoraBoxID;
	public List<PandoraBoxInfo> boxList = new List<PandoraBoxInfo>();
	public Dictionary<int, PandoraBoxInfo> openedBoxDic = new Dictionary<int, PandoraBoxInfo>();
	public int resetCount;
	public int nextCost;
	public bool isLottery = false;
	public List<AwardData> getAwards = new List<AwardData>();
	public ActivityData actData = null;
	/// <summary>
	///  将秒计算成天时分秒
	/// </summary>
	/// <param name="time">目标秒数</param>
	/// <returns></returns>
	public string TransformTimeDHMS(long time)
	{
		// Splits seconds into days, hours, minutes and seconds. For example, 90061 gives 1 day,
		// leaving 3661, which is 1 hour, 1 minute and 1 second.
		int day = (int)(time / 86400);
		int hour = (int)((time % 86400) / 3600);
		int minute = (int)((time % 86400 % 3600) / 60);
		int second = (int)((time % 86400 % 3600 % 60));

		return Lang.get("PandoraBox_timeStyle", day.ToString(), hour.ToString(), minute.ToString(), second.ToString());
	}
	/// <summary>
	/// 主界面图标是否显示红点
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public int GetIconShowTips(params object[] args)
	{
		// args is ignored; the red point shows while resets remain or a lottery is pending.
		return (resetCount > 0 || isLottery) ? 1 : 0;
	}
	/// <summary>
	/// 返回主界面图标显示与否
	/// </summary>
	/// <returns></returns>
	public bool IsVisible()
	{
		// Visible only while startTime + operationTime is still in the future. With no cached
		// actData, the result is false.
		if (actData != null)
			return actData.startTime + actData.operationTime > STime.getNowUnixTime();
		return false;
	}
	/// <summary>
	/// 判断主界面图标显示与否+ ID
	/// </summary>
	/// <returns></returns>
	public int CheckHavePandoraBox()
	{
		
		// Returns the first activity of type "active_pandora" in dictionary enumeration order and
		// caches it. If there is none, the cache is cleared and -1 is returned.
		foreach (var item in ActivityModel.inst.activityHash)
		{
			if (item.Value.type == "active_pandora")
			{
				this.actData = item.Value;
				return item.Value.id;
			}
		}
		actData = null;
		return -1;
	}
	/// <summary>
	/// 一键领取物品
	/// </summary>
	public void GetAward()
	{
		// Each award is added locally according to its type, and types not listed are skipped.
		// Role experience is parsed from a string with StrToInt, and nebula uses
		// mRoleInfo.starSoul.
		for (int i = 0; i < getAwards.Count; i++)
		{
			AwardData data = getAwards[i];
			switch (data.mAwardType)
			{
				case AwardType.role_exp:
					UserInfoModel.inst.AddExp(Utils.StrToInt(data.mRoleInfo.exp), true);
					break;
				case AwardType.role_money:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, data.m_gold);
					break;
				case AwardType.rmb:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, data.m_money);
					break;
				case AwardType.prop:
					BagModel.inst.AddItem(data.mItemData.sid, data.mItemData.count);
					break;
				case AwardType.stone:
					BagModel.inst.AddItem(data.m_stoneInfo.itemId, data.m_stoneInfo.count);
					break;
				case AwardType.hero:
					BagModel.inst.AddRoleBySid(data.m_heroModelInfo.sid, data.m_heroModelInfo.star);
					break;
				case AwardType.army_money:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinSociaty, data.m_armyMoney);
					break;
				case AwardType.arena_money:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinArena, data.m_arena_money);
					break;
				case AwardType.arena_some_money:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.CoinArenaMore, data.m_arenaMore_money);
					break;
				case AwardType.nebula:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, data.mRoleInfo.starSoul);
					break;
				case AwardType.guard_money:
					UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.coinAthena, data.m_guard_money);
					break;
				case AwardType.role_vipexp:
					Log.l("commongetaward增加vip经验");
					UserInfoModel.inst.AddVipExp(data.m_vipExp, false);
					break;
			}
		}
	}
}

public class PandoraBoxInfo
{
	public AwardData award;
	public int flag;
	public PandoraBoxInfo()
	{
	}

	/// <summary>
	/// Stores the award and flag exactly as given.
	/// </summary>
	public PandoraBoxInfo(AwardData _data, int _flag)
	{
		award = _data;
		flag = _flag;
	}
}
