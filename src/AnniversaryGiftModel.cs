/*
 * Holds the client-side state of the anniversary gift activity: configs for system gifts, guild
 * and friend modules and count-based awards, the gift lists received so far, and counters of sent
 * and received gifts. Period checks treat each config's startTime and time as seconds from the
 * activity start and report state codes 0 (before), 1 (inside) or 2 (after every period). The
 * award methods split mSendCfg and mGetCfg into claimable, unreached and claimed groups using the
 * have-counts and the owned config ids. The receive and delete methods change the gift lists and
 * then dispatch global events for listeners.
 */
using System;
using System.Collections.Generic;

internal class AnniversaryGiftModel : BaseModel, IIconTips
{
	public ActivityData activityData;
	public int actSid;
	public DateTime startTime;
	public DateTime overTime;
	public List<YGCountAwardCfgData> mSendCfg;
	public List<YGCountAwardCfgData> mGetCfg;
	public List<YGSystemRedGiftCfgData> systemGiftCfg;
	public List<AGModuleLimitCfg> armyLimitCfgs;
	public List<AGModuleLimitCfg> buddyLimitCfgs;
	public string explain;
	public string hint;
	public List<AGModuleLimitCfg> AwardBtnLimitCfgs;
	public List<AGModuleLimitCfg> RankBtnLimitCfgs;
	public const string NONE_TEXT = "none";
	public int haveSendCount;
	public int haveGetCount;
	public List<int> ownSendCfgIds;
	public List<int> ownGetCfgIds;
	public List<RedGiftData> armyRedGifts;
	public List<RedGiftData> buddyRedGifts;
	public int rank;
	public string armyName;
	/// <summary>
	/// Set by the controller once the refresh timers are scheduled, so they are added only once.
	/// </summary>
	public bool IsSetTimer = false;
	public int CurSendGiftCount = 0;

	public AnniversaryGiftModel ()
	{
		mSendCfg = new List<YGCountAwardCfgData> ();
		mGetCfg = new List<YGCountAwardCfgData> ();
		ownSendCfgIds = new List<int> ();
		ownGetCfgIds = new List<int> ();
		armyRedGifts = new List<RedGiftData> ();
		buddyRedGifts = new List<RedGiftData> ();
		systemGiftCfg = new List<YGSystemRedGiftCfgData> ();
	}

	/// <summary>
	/// Resolved through Facade for the AnniversaryGiftController module on each access.
	/// </summary>
	public static AnniversaryGiftModel inst {
		get {
			return Facade.getModuleModel<AnniversaryGiftController, AnniversaryGiftModel> ();
		}
	}

	public bool IsOpen ()
	{
		DateTime now = STime.getNowDateTime (0);
		// The range is half-open: the activity opens at startTime and is closed from overTime on.
		return startTime <= now && now < overTime;
	}

	public bool CheckRedPoint ()
	{
		// The red point shows for a friend gift from someone else or for any claimable award.
		return CheckBuddyGift () || CheckAwardCanGet ();
	}

	//True if any guild gift was sent by someone else
	public bool CheckArmyGift ()
	{
		bool hasGift = false;
		for (int i = 0; i < armyRedGifts.Count; i++) {
			if (armyRedGifts [i].uid != UserInfoModel.inst.Uid) {
				hasGift = true;
			}
		}
		return hasGift;
	}

	//True if any friend gift was sent by someone else
	public bool CheckBuddyGift ()
	{
		bool hasGift = false;
		for (int i = 0; i < buddyRedGifts.Count; i++) {
			if (buddyRedGifts [i].uid != UserInfoModel.inst.Uid) {
				hasGift = true;
			}
		}
		return hasGift;
	}

	public bool CheckAwardCanGet ()
	{
		return GetCanGetAwards ().Count > 0;
	}

	public bool CheckIsInTime (List<AGModuleLimitCfg> cfgs)
	{
		for (int i = 0; i < cfgs.Count; i++) {
			// Uses activityData.startTime in Unix seconds plus each config's offset, and returns
			// true on the first period whose range contains the present.
			DateTime begin = Utils.UnixTimeToDateTime (activityData.startTime + cfgs [i].startTime);
			DateTime end = Utils.UnixTimeToDateTime (activityData.startTime + cfgs [i].startTime + cfgs [i].time);
			if (GameUtils.IsInDate (begin, end))
				return true;
		}
		return false;
	}

	//0: before a period, 1: inside a period, 2: all periods over
	public int CheckIsSystemGiftTime (ref DateTime startDateTime, ref YGSystemRedGiftCfgData systemCfg)
	{
		// Scans configs in list order and stops at the first period not yet over. Example with
		// periods at 0s for 600s and at 1200s for 600s, checked 900s after start: the first has
		// elapsed 900, which is not below 600, so the scan moves on. The second has elapsed -300,
		// which gives state 0 with startDateTime at its begin. Inside a period, startDateTime is
		// set to that period's end instead, and systemCfg to its config.
		int state = 2;
		for (int i = 0; i < systemGiftCfg.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, systemGiftCfg [i].startTime);
			DateTime now = STime.getNowDateTime (0);
			double elapsed = (now - begin).TotalSeconds;
			if (elapsed < 0d) {
				startDateTime = begin;
				state = 0;
				break;
			}
			if (elapsed < systemGiftCfg [i].time) {
				startDateTime = begin.AddSeconds (systemGiftCfg [i].time);
				systemCfg = systemGiftCfg [i];
				state = 1;
				break;
			}
		}
		return state;
	}

	public int CheckSystemGiftTimeState ()
	{
		// Same scan as the ref overload, without reporting times or the config.
		int state = 2;
		for (int i = 0; i < systemGiftCfg.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, systemGiftCfg [i].startTime);
			DateTime now = STime.getNowDateTime (0);
			double elapsed = (now - begin).TotalSeconds;
			if (elapsed < 0d) {
				state = 0;
				break;
			}
			if (elapsed < systemGiftCfg [i].time) {
				state = 1;
				break;
			}
		}
		return state;
	}

	public bool CheckIsSystemGiftTime ()
	{
		DateTime startDateTime = default (DateTime);
		// These are throwaway arguments for the ref overload; only the returned state is used.
		YGSystemRedGiftCfgData systemCfg = new YGSystemRedGiftCfgData ();
		int state = CheckIsSystemGiftTime (ref startDateTime, ref systemCfg);
		return state == 1;
	}

	public int CheckArmyGiftState ()
	{
		int state = 2;
		for (int i = 0; i < armyLimitCfgs.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, armyLimitCfgs [i].startTime);
			DateTime now = STime.getNowDateTime (0);
			double elapsed = (now - begin).TotalSeconds;
			if (elapsed < 0d) {
				state = 0;
				break;
			}
			if (elapsed < armyLimitCfgs [i].time) {
				state = 1;
				break;
			}
		}
		return state;
	}

	public int CheckBuddyGiftState ()
	{
		int state = 2;
		for (int i = 0; i < buddyLimitCfgs.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, buddyLimitCfgs [i].startTime);
			DateTime now = STime.getNowDateTime (0);
			double elapsed = (now - begin).TotalSeconds;
			if (elapsed < 0d) {
				state = 0;
				break;
			}
			if (elapsed < buddyLimitCfgs [i].time) {
				state = 1;
				break;
			}
		}
		return state;
	}

	public int GetOwnNum (GiftType type)
	{
		int num = 0;
		switch (type) {
		case GiftType.BuddyGift:
			// Only meaningful while a period is active, since the current-config lookups return
			// null outside every period.
			num = GetNum (GetCurBuddyLimitCfg ().perGiftConsumeProps);
			break;
		case GiftType.ArmyGift:
			num = GetNum (GetCurArmyLimitCfg ().perGiftConsumeProps);
			break;
		}
		return num;
	}

	//How many gifts the owned resources can pay for
	public int GetNum (List<AwardData> awards)
	{
		// Returns 0 when any cost is not covered; otherwise returns the smallest quotient across
		// all costs. Example: a cost of 10 of an item with 35 owned gives 3, and a cost of 100 rmb
		// with 250 owned gives 2, so the result is 2. A cost of any other goods type gives count 0
		// and so a result of 0.
		int num = 0;
		for (int i = 0; i < awards.Count; i++) {
			if (!awards [i].CheckEnough ()) {
				num = 0;
				break;
			}
			int count = 0;
			if (awards [i].mGoodsType == Def.GoodsResType.item) {
				ItemData itemData = BagModel.inst.GetItemBySid (awards [i].mItemData.sid);
				count = itemData == null ? 0 : (int)(itemData.count / awards [i].mCount);
			} else if (awards [i].mGoodsType == Def.GoodsResType.rmb) {
				count = (int)(UserInfoModel.inst.RMB / awards [i].mCount);
			} else if (awards [i].mGoodsType == Def.GoodsResType.money) {
				count = (int)(UserInfoModel.inst.Gold / awards [i].mCount);
			}
			if (i == 0)
				num = count;
			if (count < num)
				num = count;
		}
		return num;
	}

	public AGModuleLimitCfg GetCurArmyLimitCfg ()
	{
		DateTime now = STime.getNowDateTime (0);
		for (int i = 0; i < armyLimitCfgs.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, armyLimitCfgs [i].startTime);
			DateTime end = begin.AddSeconds (armyLimitCfgs [i].time);
			// A period includes its begin and excludes its end; the first match in list order
			// wins.
			if (now >= begin && now < end) {
				return armyLimitCfgs [i];
			}
		}
		return null;
	}

	public AGModuleLimitCfg GetCurBuddyLimitCfg ()
	{
		DateTime now = STime.getNowDateTime (0);
		for (int i = 0; i < buddyLimitCfgs.Count; i++) {
			DateTime begin = Utils.ConverSecondsToDateTime (startTime, buddyLimitCfgs [i].startTime);
			DateTime end = begin.AddSeconds (buddyLimitCfgs [i].time);
			if (now >= begin && now < end) {
				return buddyLimitCfgs [i];
			}
		}
		return null;
	}

	public void ReceiveArmyGift (RedGiftData rData)
	{
		armyRedGifts.Add (rData);
		GlobalEvent.dispatch (eEventName.AnniversaryGiftReceiveArmyGift);
	}

	public void ReceiveBuddyGift (RedGiftData rData)
	{
		buddyRedGifts.Add (rData);
		AGModuleLimitCfg cfg = inst.GetCurBuddyLimitCfg ();
		// Adds to the current period's config; with no active period the config is null and is
		// skipped.
		if (cfg != null)
			cfg.haveGetCount += rData.count;
		GlobalEvent.dispatch (eEventName.AnniversaryGiftReceiveBuddyGift);
	}

	public void DelArmyGift (int id)
	{
		// Removes only the first gift with this id; the event is dispatched even if none matched.
		for (int i = 0; i < armyRedGifts.Count; i++) {
			if (armyRedGifts [i].id == id) {
				armyRedGifts.RemoveAt (i);
				break;
			}
		}
		GlobalEvent.dispatch (eEventName.AnniversaryGiftDelArmyGift);
	}

	public void ReceiveRollingTips (string msg, List<AwardData> awards)
	{
		GlobalEvent.dispatch (eEventName.AnniversaryGiftReceiveRollingTips, msg, awards);
	}

	public void RemoveBuddyRedGifts (int id)
	{
		for (int i = 0; i < buddyRedGifts.Count; i++) {
			if (buddyRedGifts [i].id == id) {
				buddyRedGifts.RemoveAt (i);
			}
		}
	}

	public void RemoveArmyRedGifts (int id)
	{
		for (int i = 0; i < armyRedGifts.Count; i++) {
			if (armyRedGifts [i].id == id) {
				armyRedGifts.RemoveAt (i);
			}
		}
	}

	//Claimable awards first, then unreached ones, then already claimed ones
	public List<YGCountAwardCfgData> GetAwardsToShow ()
	{
		List<YGCountAwardCfgData> result = new List<YGCountAwardCfgData> ();
		// Send and get configs are interleaved by index, so lists of different lengths still reach
		// every entry.
		int max = mSendCfg.Count > mGetCfg.Count ? mSendCfg.Count : mGetCfg.Count;
		result.AddRange (GetCanGetAwards ());
		for (int i = 0; i < max; i++) {
			// An award is unreached when it is not claimed and needs more than the current count.
			if (i < mSendCfg.Count && !ownSendCfgIds.Contains (mSendCfg [i].cfgId) && mSendCfg [i].needCount > haveSendCount) {
				result.Add (mSendCfg [i]);
			}
			if (i < mGetCfg.Count && !ownGetCfgIds.Contains (mGetCfg [i].cfgId) && mGetCfg [i].needCount > haveGetCount) {
				result.Add (mGetCfg [i]);
			}
		}
		for (int i = 0; i < max; i++) {
			if (i < mSendCfg.Count && ownSendCfgIds.Contains (mSendCfg [i].cfgId)) {
				result.Add (mSendCfg [i]);
			}
			if (i < mGetCfg.Count && ownGetCfgIds.Contains (mGetCfg [i].cfgId)) {
				result.Add (mGetCfg [i]);
			}
		}
		return result;
	}

	public List<YGCountAwardCfgData> GetCanGetAwards ()
	{
		List<YGCountAwardCfgData> result = new List<YGCountAwardCfgData> ();
		int max = mSendCfg.Count > mGetCfg.Count ? mSendCfg.Count : mGetCfg.Count;
		for (int i = 0; i < max; i++) {
			// An award is claimable when it is not claimed and its needCount is at or below the
			// current count, for example needCount 5 with haveSendCount 7.
			if (i < mSendCfg.Count && !ownSendCfgIds.Contains (mSendCfg [i].cfgId) && mSendCfg [i].needCount <= haveSendCount) {
				result.Add (mSendCfg [i]);
			}
			if (i < mGetCfg.Count && !ownGetCfgIds.Contains (mGetCfg [i].cfgId) && mGetCfg [i].needCount <= haveGetCount) {
				result.Add (mGetCfg [i]);
			}
		}
		return result;
	}

	public int GetIconShowTips (params object[] args)
	{
		int tips = 0;
		// Counts every held gift, including the player's own, unlike CheckArmyGift and
		// CheckBuddyGift.
		if (armyRedGifts.Count == 0 && buddyRedGifts.Count == 0) {
			tips = 0;
		} else {
			tips = 1;
		}
		return tips;
	}

	public bool IsVisible ()
	{
		return false;
	}
}
