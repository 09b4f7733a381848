/*
 * Keeps the fishing activity's client state: timing, play counters, score award tiers, claimed
 * scores, rank and luck award tiers, and leaderboards. FishingNet writes most of it from server
 * data, and views read it through the inst property. The red-dot methods combine the activity time
 * window, the player's level, reached but unclaimed award tiers and remaining plays to decide
 * whether a notice shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lorbebex;

public class FishingModel : BaseModel ,IIconTips
{
	public long ActivityUID = 0;//活动UID
	public int freeCount = 0; //免费次数
	public int playtodayCount = 0; //今日玩了多少次
	public int integralCount = 0; //当前积分
	public float intergralWeight = 0; //每一个多重得积分
	public float MaxWeight = 0;//最重的一次鱼重
	public int MaxFishType = 0;//最重的一次啥类型的鱼
	public int weightID = 0; 
	public float weightCondition = 0;
	public DateTime endTime;
	public DateTime startTime;
	//领奖列表
	public List<SFAwardData> SAwardList = new List<SFAwardData>();
	/// <summary>
	/// Claimed scores, kept as the strings the server sends. IsGet parses each one to compare.
	/// </summary>
	public List<string> DrawList = new List<string>();
	public List<FWAwardRankData> fwAwardRankData = new List<FWAwardRankData> ();
	public List<FWAwardRankData> fwAwardLuckData = new List<FWAwardRankData>();
	/// <summary>
	/// Filled by AddToGet and emptied by ClearGet. IsGet reads DrawList and not this dictionary.
	/// </summary>
	private Dictionary<int,bool> mGetDic = new Dictionary<int, bool> ();

	public ActivityData activityData;
	//排行信息
	public List<FishingRankInfo> RankInfos = new List<FishingRankInfo> ();

	public List<FishingRankInfo> LuckInfos = new List<FishingRankInfo>();
	public int LV;
	public int BuyCount;
	public int haveBuyCount;
	public int playCount;

	public int buyMoney;
	//成就信息
	public FishFinishInfo FishFinishInfo = new FishFinishInfo ();
	//钓鱼记录信息
	public List<FishLogInfo> FishLoginfos = new List<FishLogInfo> ();
	//退出后红点
	public bool leaveGame = false;
    public int mRank;
    public int mLuck;


	public bool IsGet (int id)
	{
		// Linear scan over DrawList that compares id with each entry's integer value. The award
		// view passes a tier's score here.
		for (int i = 0; i < DrawList.Count; i++) {
			if ((DrawList [i]).ToInt () == id) {
				return true;
			}
		}
		return false;
	}

	public void AddToGet (int id)
	{
		if (mGetDic.ContainsKey (id))mGetDic [id] = true;
		else mGetDic.Add (id, true);
	}

	public static FishingModel inst {
		get {
			// Looks up the model registered under FishingContrller, which is the one its
			// constructor installs with SetModel.
			return Facade.getModuleModel<FishingContrller, FishingModel> ();
		}
	}

	public void ClearGet ()
	{
		mGetDic.Clear ();
	}

	#region 红点处理逻辑
	// 图标是否显示小红点
	public int GetIconShowTips (params object[] args)
	{
		if (IsVisible () && playCount > 0)
			return 1;
		else
			return 0;
	}

	public bool IsVisible ()
	{
		if (activityData != null) {
			DateTime curTime = STime.getNowDateTime (0);
			// The start time is inclusive and the end time exclusive. Without activityData the
			// activity never counts as visible.
			if (curTime >= startTime && curTime < endTime) {
				return true;
			}
		}
		return false;
	}

	public bool IsOpen ()
	{
		if (activityData != null) {
			// Seconds left until endTime. The activity is open only while this is positive and the
			// player's level is at least LV.
			long time = STime.DateTimeToStamp (endTime) - STime.getNowUnixTime ();
			int PlayerLv = UserInfoModel.inst.Lv;
			if (time > 0 && PlayerLv >= LV) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// reachedCount becomes one plus the last index whose score is reached, so it assumes SAwardList is in
	/// ascending score order. For example, with integralCount 150 and scores [50,100,200], reachedCount is
	/// 2. With fewer than 2 claims, the method returns true.
	/// </summary>
	public bool CheckAwardRedPoint ()
	{
		int reachedCount = 0;
		for (int i = 0; i < SAwardList.Count; i++) {
			if (integralCount >= SAwardList [i].score) {
				reachedCount = i + 1;
			}
		}
		if (DrawList.Count < reachedCount) {
			return true;
		}
		return false;
	}

	public bool CheckAwardRedPoints ()
	{
		int reachedCount = 0;
		for (int i = 0; i < SAwardList.Count; i++) {
			if (integralCount >= SAwardList [i].score) {
				reachedCount = i + 1;
			}
		}
		if (DrawList.Count < reachedCount) {
			return true;
		} else if (haveBuyCount + freeCount - playtodayCount > 0) {
			return true;
		}
		return false;
	}

	#endregion
}
