/*
 * Holds the client's lottery state. The server's per-lottery info and draw results are parsed into
 * fields and lists, and views read them. SetLotteryInfoData fills free counts, cooldowns and the
 * three lottery ids, and the lazily cached static config getters use those ids as keys.
 * SetRewardData replaces the reward lists and dispatches LotteryServerBack. A timer set in the
 * constructor runs CDTime, which restores the special free count when the clock reaches hour 5.
 * GetIconShowTips and ChechLottery combine these fields to decide whether a draw or red dot is
 * available.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LotteryModel : BaseModel, IIconTips
{
	/// <summary>
	/// The lottery ids are static and shared by every instance. SetLotteryInfoData sets them from
	/// the server entries, and the config getters use them as lookup keys.
	/// </summary>
	public static int lotteryStoneId;
    public static int lotteryVipId;
    public List<LotteryRewardData> lotteryRewardList;
    public List<LotterySpeicalStarData> todaySpecialStarList;
    public LotterySpeicalStarData weekStarData;
    public LotteryType mLotteryType;
    public LotteryCountType mLotteryCountType;
    public LotteryCostType MLotteryCostType;
    /// <summary>
    /// Each getter caches the first config it loads, so a later change of id does not replace it.
    /// </summary>
    private static LotteryConfig mGoldLotteryConfig;

    private static LotteryConfig mRmbLotteryConfig;
    private static LotteryConfig mVipLotteryConfig;

    private DateTime mDataTime;
    private DateTime mLastDataTime;
	public static LotteryModel Inst
	{
		get{return Facade.getModuleModel<LotteryController, LotteryModel>();}
	}
	
    public int OpenView = 1;
    public float coinCDtime = 0;
    public string CurLotteryType = "1";
    public float stoneCDTime = 0;
    public float vipCDTime = 0;
	/// <summary>
	/// Stays 1 until the 22000 entry arrives, and goldLotteryConfig reads it only while nothing is
	/// cached yet.
	/// </summary>
	public static int lotteryCoinId = 1;
	
    public int vipServerToltalCount = 0;
    public int rmbServerToltalCount = 0;

    public int rmbFreeCount =0;
    public int coinFreeUseCount = 0;
    public int specialFreeCount = 0;
	
	public float lotteryViewCloseTime = 0f;
	public int lotteryHeroIndex = 0;
	public List<AwardData> lotteryOtherRewardList = new List<AwardData>();
	public List<LotteryRewardData> lotteryHeroList = new List<LotteryRewardData>();
	public int curItemOnShow = 0;
	public int curItemCount = 0;
	private bool IsVipLotteryOpen = false;
	public bool IsSkipLottery = false;
    public LotteryModel()
    {
        lotteryRewardList = new List<LotteryRewardData>();
        todaySpecialStarList = new List<LotterySpeicalStarData>();
        // Gives CDTime's first hour comparison a baseline.
        mLastDataTime = STime.getNowDateTime();
        StartCDTime();
    }
    public void SetLotteryInfoData(ErlArray arr)
    {
        Log.l("抽奖基础数据返回" + arr.getValueString());
        // Each element is an ErlArray whose index 0 is the lottery id. Indexes 2, 3 and 4 are read
        // according to that id, and entries with any other id are ignored.
        for (int i=0;i<arr.Value.Length; i++)
        {
			ErlArray item = arr.Value[i] as ErlArray;
            string str = item.Value[1].getValueString();
            if (item.Value[0].getValueString() == "22000")
            {
				// The id is stored before goldLotteryConfig is read on the next lines, so an
				// uncached getter looks up this entry. Example: a config freeCount of 5 and a
				// server value of 2 give coinFreeUseCount 3, and GetIconShowTips then computes 5 −
				// 3 = 2 back.
				lotteryCoinId = Utils.StrToInt(item.Value[0].getValueString());
                int freeCount = Utils.StrToInt(item.Value[2].getValueString());
                coinFreeUseCount = goldLotteryConfig.freeCount - freeCount;
                coinCDtime = Utils.StrToInt(item.Value[3].getValueString());

            }
            else if (item.Value[0].getValueString() == "22001")
            {
				lotteryStoneId = Utils.StrToInt(item.Value[0].getValueString());
                rmbFreeCount = Utils.StrToInt(item.Value[2].getValueString());
                stoneCDTime = Utils.StrToInt(item.Value[3].getValueString());
                rmbServerToltalCount = Utils.StrToInt(item.Value[4].getValueString());
            }
            else if(item.Value[0].getValueString() == "22003")
            {
				lotteryVipId = Utils.StrToInt(item.Value[0].getValueString());
                specialFreeCount = Utils.StrToInt(item.Value[2].getValueString());
                vipServerToltalCount = Utils.StrToInt(item.Value[4].getValueString());
            }
			
        }
		// Every info refresh empties the special-star list. VIP availability is recomputed because
		// lotteryVipId may have just changed.
		todaySpecialStarList.Clear();
        CheckVipLotteryOpen();
    }
    public void SetRewardData(ErlKVMessage msg)
    {
        // Cleared before parsing, so after an error reply lotteryRewardList is empty while
        // lotteryOtherRewardList keeps its old contents.
        lotteryRewardList.Clear();

        if (msg.getValue("msg") is ErlString)
        {
            string str = (msg.getValue("msg") as ErlString).getValueString();
			// Only this error string shows a tip, and any other string is just logged. In both
			// cases LotteryServerBack is not dispatched.
			if (str.Equals("error_max_times"))
			{
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Lottery_NotHaveCount"));
			}
            else
                Log.l("抽奖错误，服务器返回：" + str);
        }
        else
        {
            ErlArray arr = msg.getValue("msg") as ErlArray;
            ErlArray item = arr.Value[0] as ErlArray;
            for (int i = 0; i < item.Value.Length; i++)
            {
                ErlArray _item = item.Value[i] as ErlArray;
                LotteryRewardData data = new LotteryRewardData();
                data.Analyze(_item);

                lotteryRewardList.Add(data);
            }
			// After sorting, a converted hero follows the plain hero whose GoodResID equals its
			// ChangeHeroSID. A success reply holds the drawn rewards in element 0 and the extra
			// awards in element 1.
			lotteryRewardList.Sort(SortLotteryRewardData);
			lotteryOtherRewardList.Clear();
			item = arr.Value[1]as ErlArray;
			int len = item.Value.Length;
			for (int i = 0; i < len; i++)
			{                
				AwardData data = new AwardData(item.Value[i] as ErlArray);
				lotteryOtherRewardList.Add(data);
			}
			
			
          GlobalEvent.dispatch(eEventName.LotteryServerBack);
        }
    }
    public bool CheckVipLotteryOpen()
    {
        if (vipLotteryConfig == null)
            return IsVipLotteryOpen;
        // Open only when the VIP level reaches seeVipLevel and the VipLottery function is
        // unlocked. With no config, the previous result is returned unchanged.
        if(UserInfoModel.inst.vip >= vipLotteryConfig.seeVipLevel && FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.VipLottery))
            IsVipLotteryOpen = true;
		else
            IsVipLotteryOpen = false;
        return IsVipLotteryOpen;
    }
    public LotteryRewardData GetLotteryRewardBySid(string sid)
    {
        LotteryRewardData result = null;
        foreach (LotteryRewardData data in lotteryRewardList)
        {
            if (data.GoodResID == sid)
            {
                result = data;
                break;
            }
        }
        return result;
    }
    private void deductItemCount()
    {
    }
    /// <summary>
    /// This comparer returns 0 for a reward compared with itself and for every unrelated pair. The order among
    /// unrelated rewards therefore depends on how List.Sort proceeds.
    /// </summary>
    private int SortLotteryRewardData(LotteryRewardData a, LotteryRewardData b)
    {
        if (a == b)
            return 0;
        if (a.IsHero && b.IsHero)
        {
            if (a.IsHeroChange && !b.IsHeroChange && a.ChangeHeroSID == b.GoodResID)
                return 1;
            if (!a.IsHeroChange && b.IsHeroChange && a.GoodResID == b.ChangeHeroSID)
                return -1;
        }
        return 0;
    }
    public bool GetItemIsEnoughByType(LotteryCostType type)
    {
        if(type == LotteryCostType.coinItem)
        {
            // An item-costed draw needs at least one of the config's itemId in the bag, and a
            // missing bag entry counts as none.
            ItemData data = BagModel.inst.GetItemBySid(goldLotteryConfig.itemId.ToString());
            if (data != null)
            {
                if (data.count > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        else if(type == LotteryCostType.rmbItem)
        {
            ItemData data = BagModel.inst.GetItemBySid(rmbLotteryConfig.itemId.ToString());
            if (data != null)
            {
                if (data.count > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        else if(type == LotteryCostType.stoneSpeical)
        {
            return UserInfoModel.inst.RMB >= vipLotteryConfig.onceCost;
        }
        else
        {
            return false;
        }
    }
    public static LotteryConfig goldLotteryConfig
    {
        get
        {
            if (mGoldLotteryConfig == null)
            {
                // Only the gold getter checks contains first. If the id isn't configured it
                // returns null and tries again on the next read.
                if (GameConfig.contains<LotteryConfig>(lotteryCoinId.ToString()))
                {
                    mGoldLotteryConfig = GameConfig.get<LotteryConfig>(lotteryCoinId.ToString());
                }
            }
            return mGoldLotteryConfig;
        }
    }
    public static LotteryConfig rmbLotteryConfig
    {
        get
        {
            if (mRmbLotteryConfig == null)
                mRmbLotteryConfig = GameConfig.get<LotteryConfig>(lotteryStoneId.ToString());
            return mRmbLotteryConfig;
        }
    }
    public static LotteryConfig vipLotteryConfig
    {
        get
        {
            if (mVipLotteryConfig == null)
                mVipLotteryConfig = GameConfig.get<LotteryConfig>(lotteryVipId.ToString());
            return mVipLotteryConfig;
        }
    }

    public bool IsVisible() {
        return true;
    }

    /// <summary>
    /// Returns 1 when any lottery has a free draw left and 0 otherwise. The cases are gold free
    /// uses remaining, an RMB free count above zero, or an open VIP lottery with special free
    /// draws. It also refreshes IsVipLotteryOpen through CheckVipLotteryOpen.
    /// </summary>
    public int  GetIconShowTips(params object[] args) {
        var count = 0;
        if (goldLotteryConfig != null)
            count = goldLotteryConfig.freeCount - coinFreeUseCount;
        if (count > 0)
            return 1;
        else if (rmbFreeCount > 0)
            return 1;
        else if (CheckVipLotteryOpen() && specialFreeCount > 0)
            return 1;
        else
        return 0;
    }

    private void StartCDTime()
    {
        SetTimeout.add(1f, CDTime, false, true);
    }

    private void CDTime()
    {
        mDataTime = STime.getNowDateTime();
        // Refills only when the previous reading was before hour 5 and this one is in hour 5, for
        // example 4:59:59 then 5:00:00. The count is set to the config's freeCount rather than
        // added to, and the main UI red dot is refreshed.
        if (mLastDataTime.Hour < 5 && mDataTime.Hour == 5)
        {
            Log.l("有免费抽奖了");
            LotteryConfig vipConfig = vipLotteryConfig;
            if (vipConfig != null)
                specialFreeCount = vipConfig.freeCount;
            mLastDataTime = mDataTime;
            GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
        }
        else
        {
            mLastDataTime = mDataTime;
        }
    }

    public bool ChechLottery()
    {
        bool result = false;
        // True if any lottery qualifies. Gold qualifies when affordable or with free uses left.
        // RMB qualifies when affordable or when stoneCDTime is at or below zero. VIP qualifies
        // when open and either affordable or with free draws. IsVipLotteryOpen comes from the last
        // CheckVipLotteryOpen call and is not recomputed here.
        if (UserInfoModel.inst.Gold >= goldLotteryConfig.onceCost || coinFreeUseCount < goldLotteryConfig.freeCount)
        {
            result = true;
        }
        else if (UserInfoModel.inst.RMB >= rmbLotteryConfig.onceCost || stoneCDTime <= 0)
        {
            result = true;
        }
        else if (IsVipLotteryOpen && (UserInfoModel.inst.RMB >= mVipLotteryConfig.onceCost || specialFreeCount > 0))
        {
            result = true;
        }
        return result;
    }
}
