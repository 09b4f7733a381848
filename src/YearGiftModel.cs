/*
 * Holds the client-side state of a gift-sending activity and answers queries on it for the UI.
 * Configuration lists, claimed ids and counters sit in public fields. Incoming army and buddy
 * gifts are appended by the Receive methods, which raise global events so views can refresh. The
 * red-point, icon-tip and award-list queries all read those same fields. Award milestones come
 * from two parallel lists, one for sending and one for receiving, each compared against its own
 * running counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class YearGiftModel : BaseModel, IIconTips
{
    public ActivityData activityData;
    /// <summary>
    /// Set from outside; nothing in this class reads it.
    /// </summary>
    public int actSid;
    public DateTime startTime;
    /// <summary>
    /// Exclusive end of the activity window used by IsOpen; startTime is also the base for every
    /// system gift window.
    /// </summary>
    public DateTime overTime;
    public List<YGCountAwardCfgData> mSendCfg = new List<YGCountAwardCfgData>();
    public List<YGCountAwardCfgData> mGetCfg = new List<YGCountAwardCfgData>();
    public List<YGSystemRedGiftCfgData> systemGiftCfg = new List<YGSystemRedGiftCfgData>();
	public YGRedGiftLimitCfg armyLimitCfg;
	public YGRedGiftLimitCfg buddyLimitCfg;
	public string explain;
	public string hint;

	/// <summary>
	/// Marker text used when there is nothing left to give.
	/// </summary>
	public const string NONE_TEXT = "none";//可赠送为空的时候

    public int haveSendCount;
    public int haveGetCount;
    public int haveGetArmyCount;
    public int haveGetBuddyCount;
    /// <summary>
    /// Config ids of send milestones already claimed; GetCanGetAwards and GetAwardsToShow skip or
    /// sort entries by membership here.
    /// </summary>
    public List<int> ownSendCfgIds = new List<int>();
    public List<int> ownGetCfgIds = new List<int>();

    public List<RedGiftData> armyRedGifts = new List<RedGiftData>();
    public List<RedGiftData> buddyRedGifts = new List<RedGiftData>();

    public bool IsSetTimer = false;

	public int rank;
    public string armyName;

    public YearGiftModel()
    {
        
    }

    public static YearGiftModel inst
    {
        get
        {
            return Facade.getModuleModel<YearGiftController, YearGiftModel>();
        }
    }

    /// <summary>
    /// Half-open interval: open at startTime exactly, closed from overTime on.
    /// </summary>
    public Boolean IsOpen()
    {
        DateTime currTime = STime.getNowDateTime();
        if (startTime <= currTime && currTime < overTime)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Army gifts are not part of this check, only buddy gifts from other players and claimable
    /// milestones.
    /// </summary>
    public bool CheckRedPoint()
    {
		if (CheckBuddyGift() || CheckAwardCanGet())
		{ return true; }
		else
		{ return false; }
    }

	/// <summary>
	/// True if any army gift was sent by someone other than the current user; the loop does not
	/// stop early, so the result is just "any match".
	/// </summary>
	public bool CheckArmyGift()
	{
		bool isGet = false;
		for (int i = 0; i < armyRedGifts.Count; i++)
		{
			if (armyRedGifts[i].uid != UserInfoModel.inst.Uid)
			{
				isGet = true;
			}
		}
		return isGet;
	}

	public bool CheckBuddyGift()
	{
		bool hasOtherGift = false;
		for (int i = 0; i < buddyRedGifts.Count; i++)
		{
			if (buddyRedGifts[i].uid != UserInfoModel.inst.Uid)
			{
				hasOtherGift = true;
			}
		}
		return hasOtherGift;
	}

	public bool CheckAwardCanGet()
	{
		return GetCanGetAwards().Count > 0;
	}

    /// <summary>
    /// Scans the system windows in list order and stops at the first one that has not ended. It
    /// returns 0 when that window has not started, with startDateTime set to its start. It returns
    /// 1 when inside it, with startDateTime set to its end and systemCfg set to its entry. It
    /// returns 2 when every window has passed or the list is empty, leaving both refs untouched.
    /// Example: a derived start 300 seconds ago and a time of 600 give a total of 300, which is
    /// below 600, so the result is 1.
    /// </summary>
    public int CheckIsSystemGiftTime(ref DateTime startDateTime, ref YGSystemRedGiftCfgData systemCfg)
    {
        int result = 2;
        for (int i = 0; i < systemGiftCfg.Count; i++)
        {
            DateTime temp_startTime = Utils.ConverSecondsToDateTime(startTime, systemGiftCfg[i].startTime);
            DateTime temp_nowTime = STime.getNowDateTime();
            double total = (temp_nowTime - temp_startTime).TotalSeconds;
            if (total < 0)
            {
                startDateTime = temp_startTime;
                result = 0;
                break;
            }
            if (total < systemGiftCfg[i].time)
            {
                startDateTime = temp_startTime.AddSeconds(systemGiftCfg[i].time);
                systemCfg = systemGiftCfg[i];
                result = 1;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Same scan and codes as the ref overload, without reporting the window.
    /// </summary>
    public int CheckSystemGiftTimeState()
    {
        int result = 2;
        for (int i = 0; i < systemGiftCfg.Count; i++)
        {
            DateTime temp_startTime = Utils.ConverSecondsToDateTime(startTime, systemGiftCfg[i].startTime);
            DateTime temp_nowTime = STime.getNowDateTime();
            double total = (temp_nowTime - temp_startTime).TotalSeconds;
            if (total < 0)
            {
                result = 0;
                break;
            }
            if (total < systemGiftCfg[i].time)
            {
                result = 1;
                break;
            }
        }
        return result;
    }

    public bool CheckIsSystemGiftTime()
    {
        // Throwaway ref targets; only the state code matters here.
        DateTime temp = default(DateTime);
        YGSystemRedGiftCfgData tempCfg = new YGSystemRedGiftCfgData();
        int result = CheckIsSystemGiftTime(ref temp, ref tempCfg);
        return result == 1;
    }

	/// <summary>
	/// Types other than the two listed give 0.
	/// </summary>
	public int GetOwnNum(GiftType type)
	{
		int result = 0;
		switch (type)
		{
			case GiftType.BuddyGift:
			{
				result = GetNum(buddyLimitCfg.perGiftConsumeProps);
				break;
			}	
			case GiftType.ArmyGift:
			{
				result = GetNum(armyLimitCfg.perGiftConsumeProps);
				break;
			}
		}
		 
		return result;
	}

	/// <summary>
	/// Returns how many whole gifts the player can afford: the minimum, over all cost entries, of
	/// owned amount divided by cost. Any entry failing CheckEnough forces 0. Example: 10 items at 3
	/// each gives 3, and 100 gold at 50 each gives 2, so the result is 2.
	/// </summary>
	public int GetNum(List<AwardData> awards)
	{
		int result = 0;
		for (int i = 0; i < awards.Count; i++)
		{
            if (awards[i].CheckEnough())
            {
                int affordableCount = 0;
                if (awards[i].mGoodsType == Def.GoodsResType.item)
                {
                    ItemData itemData = BagModel.inst.GetItemBySid(awards[i].mItemData.sid);
                    if (itemData == null)
                        affordableCount = 0;
						else
                        affordableCount = (int)(itemData.count / awards[i].mCount);
                }
                else if (awards[i].mGoodsType == Def.GoodsResType.rmb)
                {
                    affordableCount = (int)(UserInfoModel.inst.RMB / awards[i].mCount);
                }
                else if (awards[i].mGoodsType == Def.GoodsResType.money)
                {
                    affordableCount = (int)(UserInfoModel.inst.Gold / awards[i].mCount);
                }

                // The first entry seeds the minimum; later entries can only lower it.
                if (i == 0)
                    result = affordableCount;
                if (affordableCount < result)
                    result = affordableCount;
            }
            else
            {
                result = 0;
                break;
            }

		}
		return result;
	}

	public void ReceiveArmyGift(RedGiftData rData)
	{
		armyRedGifts.Add(rData);
		GlobalEvent.dispatch(eEventName.YearGiftReceiveArmyGift);
	}

	public void ReceiveBuddyGift(RedGiftData rData)
	{
		buddyRedGifts.Add(rData);
		// Only buddy gifts add to a received counter here; army gifts do not.
		haveGetBuddyCount += rData.count;
		GlobalEvent.dispatch(eEventName.YearGiftReceiveBuddyGift);
	}

	/// <summary>
	/// Removes the first gift with this id; the event is dispatched even when no gift matched.
	/// </summary>
	public void DelArmyGift(int id)
	{
		for (int i = 0; i < armyRedGifts.Count; i++)
		{
			if (armyRedGifts[i].id == id)
			{
				armyRedGifts.RemoveAt(i);
				break;
			}
		}

		GlobalEvent.dispatch(eEventName.YearGiftDelArmyGift);
	}

	public void ReceiveRollingTips(string msg , List<AwardData> awards )
	{
		GlobalEvent.dispatch(eEventName.YearGiftReceiveRollingTips, msg, awards);
	}

    /// <summary>
    /// Unlike DelArmyGift, no event is raised, so listeners are not told.
    /// </summary>
    public void RemoveBuddyRedGifts(int id)
    {
        for (int i = 0; i < buddyRedGifts.Count; i++)
        {
            if (buddyRedGifts[i].id == id)
            {
                buddyRedGifts.RemoveAt(i);
            }   
        }
    }

    public void RemoveArmyRedGifts(int id)
    {
        for (int i = 0; i < armyRedGifts.Count; i++)
        {
            if (armyRedGifts[i].id == id)
            {
                armyRedGifts.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Orders the list as claimable milestones first, then unreached ones, then already-claimed
    /// ones. Within each group, send and get entries are interleaved by index.
    /// </summary>
    public List<YGCountAwardCfgData> GetAwardsToShow()
    {
        List<YGCountAwardCfgData> temp = new List<YGCountAwardCfgData>();
        int maxCount = mSendCfg.Count > mGetCfg.Count ? mSendCfg.Count : mGetCfg.Count;
        
        temp.AddRange(GetCanGetAwards());
        for (int i = 0; i < maxCount; i++)
        {
            if (i < mSendCfg.Count && !ownSendCfgIds.Contains(mSendCfg[i].cfgId) && mSendCfg[i].needCount > haveSendCount)
            {
                temp.Add(mSendCfg[i]);
            }

            if (i < mGetCfg.Count && !ownGetCfgIds.Contains(mGetCfg[i].cfgId) && mGetCfg[i].needCount > haveGetCount)
            {
                temp.Add(mGetCfg[i]);
            }
        }
        for (int i = 0; i < maxCount; i++)
        {
            if (i < mSendCfg.Count && ownSendCfgIds.Contains(mSendCfg[i].cfgId))
            {
                temp.Add(mSendCfg[i]);
            }

            if (i < mGetCfg.Count && ownGetCfgIds.Contains(mGetCfg[i].cfgId))
            {
                temp.Add(mGetCfg[i]);
            }
        }

        return temp;
    }

    /// <summary>
    /// A milestone is claimable when it is unclaimed and its needCount is at most the matching
    /// counter. For example, a needCount of 5 with haveSendCount at 5 qualifies.
    /// </summary>
    public List<YGCountAwardCfgData> GetCanGetAwards()
    {
        List<YGCountAwardCfgData> result = new List<YGCountAwardCfgData>();
        int maxCount = mSendCfg.Count > mGetCfg.Count ? mSendCfg.Count : mGetCfg.Count;
        for (int i = 0; i < maxCount; i++)
        {
            if (i < mSendCfg.Count && !ownSendCfgIds.Contains(mSendCfg[i].cfgId) && !(mSendCfg[i].needCount > haveSendCount))
            {
                result.Add(mSendCfg[i]);
            }

            if (i < mGetCfg.Count && !ownGetCfgIds.Contains(mGetCfg[i].cfgId) && !(mGetCfg[i].needCount > haveGetCount))
            {
                result.Add(mGetCfg[i]);
            }
        }

        return result;
    }

	/// <summary>
	/// Reports 1 whenever either gift list is non-empty, including gifts sent by the current user.
	/// </summary>
	public int GetIconShowTips(params object[] args)
    {
        int result = 0;
        if (armyRedGifts.Count == 0 && buddyRedGifts.Count == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return result;
    }

	/// <summary>
	/// Always hidden, whatever the state.
	/// </summary>
	public bool IsVisible()
	{
		return false;
	}
}
