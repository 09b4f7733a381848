/*
 * Holds the state of the time-limited lottery event. It includes small data classes for rank
 * entries, rank award bands, store entries and point awards. The model holds activity ids, costs,
 * award lists and the exchange goods list that the exchange view reads. Four timestamps set
 * through InitActivityData split time into half-open phases: preheat, active, over and closed.
 * After the global InitData event, timers fire at the free-draw and phase boundaries to refresh
 * the main UI and its red point. GetIconShowTips turns free-draw readiness and unclaimed point
 * awards into the icon badge.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitRankInfo
{
    public int mRank;
    public string mUID;
    public string mName;
    public int mLv;
    public string mIcon;
    public int mPoint;
    public string mServer;
}

public class TimeLimitRankAwards
{
    public int mMinRank;
    public int mMaxRank;
    public List<AwardData> mAwardsList = new List<AwardData>();
}

public class TimeLimitStoreInfo
{
    public string mGoodID;
    public int mMostBuyTimes;
    public int mHadBoughtTimes;
    public GoodsData mGoodData;
}

public class TimeLimitPointAwardInfo
{
    public string id;
    public int mPoint;
    public List<AwardData> mAwardList = new List<AwardData>();
}

public class TimeLimitLotteryModel : BaseModel, IIconTips
{
    public static TimeLimitLotteryModel inst
    {
        // Resolved through Facade on every access, keyed by the controller type that registered
        // the model.
        get { return Facade.getModuleModel<TimeLimitLotteryController, TimeLimitLotteryModel>(); }
    }

    public int ActivityUID = 0;
    public int ActivityExchangeUID = 0;
    private TimeLimitLotteryConfig mOneConfig;
    private TimeLimitLotteryConfig mTenConfig;

    private TimeLimitLotteryType m_CurLotteryType;

    private bool m_bIsSkipLotteryShow = false;

    public List<string> RollingTipsList = new List<string>();

    public List<TimeLimitRankInfo> RankInfos = new List<TimeLimitRankInfo>();
    public int PointInRank = 0;
    public int MyRank = 0;
    public int MyPoint = 0;
    public List<TimeLimitRankAwards> RankAwardsList = new List<TimeLimitRankAwards>();
    public List<TimeLimitPointAwardInfo> PointAwardList = new List<TimeLimitPointAwardInfo>();
    /// <summary>
    /// Keyed by point award id. CheckCanGetAward only tests for the key, so presence alone marks an
    /// award as claimed.
    /// </summary>
    public Dictionary<string, int> HasGetAwardsDic = new Dictionary<string, int>();

    private StoreConfig _storeconfig;
    private string mExchangePropIcon = "";
    public List<AwardData> ExchangePropList = new List<AwardData>();
    /// <summary>
    /// Filled elsewhere and read by the exchange view. The first entry's first cost drives the
    /// private GetPropCount and GetPropIcon helpers.
    /// </summary>
    public  BetterList<ActivityExChangeData> ExchangeGoodsList = new BetterList<ActivityExChangeData>();

    public TimeLimitLotteryType CurLotteryType
    {
        get { return m_CurLotteryType; }
    }
    public bool IsSkipLotteryShow
    {
        get { return m_bIsSkipLotteryShow; }
        set { m_bIsSkipLotteryShow = value; }
    }

    public List<string> HerosIdList = new List<string>();
    public List<AwardData> GetAwardList = new List<AwardData>();
    public List<AwardData> LotteryAwardList = new List<AwardData>();
    public List<AwardData> LotteryOtherAwardList = new List<AwardData>();

    public long FreeLotteryCdTime = 0;
    public int FreeLotteryTimes = 0;
    public int LeftFreeLotteryTimes;
    public int LotteryOneCost = 0;

    public int LotteryTenCost = 0;
    public int LotteryOneGetPoint = 0;

    private long PreTime;
    private long StartTime;
    private long EndTime;
    private long CloseTime;
    private long GetTime;

    public double GetCDTime = -1;

    

    public TimeLimitLotteryModel()
    {
        // Timers cannot be scheduled yet, so scheduling waits for the InitData event.
        GlobalEvent.add(eEventName.InitData, OnInitDataOver);
    }

    private double mLastTime;
	
    private void OnInitDataOver(params object[] args)
    {
        // Each delay is the countdown value read at this moment, so the timestamps must already be
        // set for the timers to land on the right boundaries.
        SetTimeout.add(FreeLotteryCd, CheckRedPoint, true);
        SetTimeout.add(PreCDTime, CheckMainRefresh, true);
        SetTimeout.add(EndCDTime, CheckMainRefresh, true);
        SetTimeout.add(CloseCDTime, CheckMainRefresh, true);
    }

    public void InitActivityData(long pretime, long starttime, long endtime, long closetime)
    {
        SetActiveTime(pretime, starttime, endtime, closetime);
    }

    public StoreConfig ExchangeStoreConfig
    {
        get {
            // Loaded on first access and cached for later calls.
            if (_storeconfig == null)
            {
                _storeconfig = GameConfig.get<StoreConfig>("7");
            }
            return _storeconfig;
        }
    }

    public float FreeLotteryCd
    {
        get
        {
            // Seconds until the free draw. Zero or less means it is available.
            return FreeLotteryCdTime - STime.getNowUnixTime();
        }
    }

    public float PreCDTime
    {
        // The extra 2 seconds place the callback after the boundary, so the phase properties
        // already report the new phase when it fires. With StartTime 1000 and now 900, the delay
        // is 102.
        get{ return StartTime - STime.getNowUnixTime() + 2; }
    }

    public float EndCDTime
    {
        get{ return EndTime - STime.getNowUnixTime() + 2; }
    }

    public long EndTimeend
    {
        get { return EndTime; }
    }

    public float CloseCDTime
    {
        get{ return CloseTime - STime.getNowUnixTime() + 2; }
    }

    public bool IsInPreTime
    {
        get{
            long now = STime.getNowUnixTime();
            // Both ends are exclusive. At now == PreTime, and at any earlier time, every phase
            // property is false.
            if (now > PreTime && now < StartTime) return true;
            return false;
        }
    }

    public bool IsInActiveTime
    {
        get{
            long now = STime.getNowUnixTime();
            // Start is inclusive and End is exclusive, so each boundary second belongs to exactly
            // one of the active, over and closed phases.
            if (now >= StartTime && now < EndTime) return true;
            return false;
        }
    }

    public bool IsActivityOver
    {
        get{
            long now = STime.getNowUnixTime();
            if (now >= EndTime && now < CloseTime) return true;
            return false;
        }
    }

    public bool IsCloseActive
    {
        get{
            long now = STime.getNowUnixTime();
            if (CloseTime <= now) return true;
            return false;
        }
    }

    private void CheckMainRefresh()
    {
        // 触发主界面刷新
        GlobalEvent.dispatch(eEventName.GlobalActivityOpen);
        // The same handler serves all three phase timers.
        Log.l("预热结束");
    }

    private void CheckRedPoint()
    {
        // 触发CD红点出现消失
        GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
    }

    private void SetActiveTime(long pretime, long starttime, long endtime, long closetime)
    {
        long now = STime.getNowUnixTime();
        PreTime = pretime;
        StartTime = starttime;
        EndTime = endtime;
        CloseTime = closetime;
        // The fetch deadline is set to the close time.
        GetTime = closetime;
    }

    //ICONTIPS
    public int GetIconShowTips(params object[] args)
    {
        // Returns 1 while the event is active and the free draw is ready, or when a point award
        // can be claimed, otherwise 0.
        if (IsInActiveTime && FreeLotteryCd <= 0) return 1;
        if (CheckCanGetAward()) return 1;
        return 0;
    }

    private bool CheckCanGetAward()
    {
        // Example: with MyPoint 300 and awards at 100 (claimed) and 200 (unclaimed), the second
        // one makes this return true.
        int count = PointAwardList.Count;
        TimeLimitPointAwardInfo info;
        for (int i = 0; i < count; i++)
        {
            info = PointAwardList[i];
            if (info.mPoint <= MyPoint)
            {
                if (!HasGetAwardsDic.ContainsKey(info.id))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //ICONTIPS
    public bool IsVisible()
    {
        return true;
    }

    public string GetRollingTipsStr(string username, string heroname)
    {
        // Joins three localized fragments around the player name and the hero name.
        string str = Lang.get("ScriptLang_528") + username + Lang.get("ScriptLang_529") + heroname + Lang.get("ScriptLang_530");

        return str;
    }

    private long GetPropCount()
    {
        // The first exchange entry's first cost stands for the whole list. An empty list gives 0.
        if (ExchangeGoodsList == null || ExchangeGoodsList.size == 0) return 0;
        AwardData data = ExchangeGoodsList[0].need[0];
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.money);
            case AwardType.rmb:
                return UserInfoModel.inst.GetMoneyByType(Def.GoodsResType.rmb);
            case AwardType.prop:
                ItemData item = BagModel.inst.GetItemBySid(data.mItemData.baseData.id);
                if (item == null) return 0;
                return item.count;
        }

        return 0;
    }

    private string GetPropIcon()
    {
        string res = "";
        // An empty exchange list gives an empty icon name.
        if (ExchangeGoodsList == null || ExchangeGoodsList.size == 0) return res;
        AwardData data = ExchangeGoodsList[0].need[0];
        switch (data.mAwardType)
        {
            case AwardType.role_money:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.money);
            case AwardType.rmb:
                return GameUtils.GetIconNameByGoodsResType(Def.GoodsResType.rmb);
            case AwardType.prop:
                return data.mItemData.baseData.icon;
        }
        return res;
    }

    public void SetCurLotteryType(TimeLimitLotteryType _type)
    {
        // The only writer of CurLotteryType.
        m_CurLotteryType = _type;
    }
}
