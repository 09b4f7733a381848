/*
 * Holds the state of the limited-time treasure exchange event. It pairs plain data classes for
 * leaderboard rows, rank-bracket awards, store entries and point-threshold awards with a model for
 * points, rankings, claimed awards, exchange lists and lottery counters. SetActiveTime, reached
 * through InitActivityData, stores the phase timestamps. The phase flags compare these with the
 * current Unix time, and the CD properties return seconds until each boundary. Once the global
 * InitData event fires, the model schedules timers from those CD values; the timers dispatch
 * main-UI refresh and red-point events. GetIconShowTips combines free draws and unclaimed point
 * awards into the icon badge.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限时活动--珍宝奇兑
/// </summary>
public class TimeSpeciaRankInfo
{
    public int mRank;
    public string mUID;
    public string mName;
    public int mLv;
    public string mIcon;
    public int mPoint;
    public string mServer;
}

/// <summary>
/// 限时珍宝排名奖励信息
/// </summary>
public class TimeSpeciaRankAwards
{
    public int mMinRank;
    public int mMaxRank;
    public List<AwardData> mAwardsList = new List<AwardData>();
}
/// <summary>
/// 兑换商品数据
/// </summary>
public class TimeSpeciaStoreInfo
{
    //商品id
    public string mGoodID;
    //兑换次数
    public int mMostBuyTimes;
    //已兑换次数
    public int mHadBoughtTimes;
    //商品数据
    public GoodsData mGoodData;
}

public class TimeSpeciaPointAwardInfo
{
    //奖励Id
    public string id;
    //获取积分
    public int mPoint;
    //奖励
    public List<AwardData> mAwardList = new List<AwardData>();
}


/// <summary>
/// 限时珍宝里面充值/兑换
/// </summary>
public class TimeLimitSpeciaModel : BaseModel,IIconTips
{
    //活动ID
    public int ActivityUID = 0;
    public int ActivityExchangeUID = 0;
    //单抽配置表
    private TimeLimitLotteryConfig mOneConfig;
    //十抽配置表
    private TimeLimitLotteryConfig mTenConfig;

    //跳过珍宝奇兑抽取动画
    private bool m_bIsSkipLotteryShow = false;
    //当前抽取状态
    private TimeSpeciaLotteryType m_CurLotteryType;

    /// <summary>
    /// The player's points, compared against each PointAwardList threshold in CheckCanGetAward.
    /// </summary>
    public int MyPoint;
    //滚动漂漂内容
    public List<string> RollingTipsList = new List<string>();
    //排行榜数据（50名)
    public List<TimeSpeciaRankInfo> RankInfos = new List<TimeSpeciaRankInfo>();
    //我的名次
    public int MyRank = 0;

    //活动分段奖励
    public List<TimeSpeciaRankAwards> RankAwardsList = new List<TimeSpeciaRankAwards>();
    //活动积分奖励
    public List<TimeSpeciaPointAwardInfo> PointAwardList = new List<TimeSpeciaPointAwardInfo>();
    //已经领取的累计积分奖励
    public Dictionary<string, int> HasGetAwardsDic = new Dictionary<string,int>();

    //货币道具图标
    private string mExchangePropIcon = "";
    //消耗数量
    public List<AwardData> ExchangePropList = new List<AwardData>();
    //兑换列表
    public BetterList<ActivityExChangeData> ExchangeGoodsList = new BetterList<ActivityExChangeData>();

    //抽奖表
    private StoreConfig _storeconfig;
    //获取的英雄列表ID
    public List<string> HerosIdList = new List<string>();
    //必须获得奖励
    public List<AwardData> GetAwardList = new List<AwardData>();
    //表现道具列表
    public List<AwardData> LotteryAwardList = new List<AwardData>();
    //其他道具列表
    public List<AwardData> LotteryOtherAwardList = new List<AwardData>();

    //剩余免费次数
    public int LeftFreeLotteryTimes;
    //总抽取次数
    public int AllLotteryTimes;
    //单抽获得积分
    public int LotteryOneGetPoint;


    /// <summary>
    /// Looks up, on each access, the model that TimeLimitSpeciaController registered with Facade.
    /// </summary>
    public static TimeLimitSpeciaModel inst
    {
        get
        {
            return Facade.getModuleModel<TimeLimitSpeciaController, TimeLimitSpeciaModel>();
        }
    }
    //免费招募CD时间
    public long FreeLotteryCdTime = 0;
    public float FreeCD = 0;
    //免费次数
    public int FreeLotteryTimes = 0;
    //每天抽取的次数
    public int LotteryOneCost = 0;
    public int LotteryTenCost = 0;
    //领取剩余时间
    public double GetCDTime = -1d;

    //构造函数
    public TimeLimitSpeciaModel()
    {
        //等待游戏初始化完成，在加入此活动
        GlobalEvent.add(eEventName.InitData, OnInitDataOver, true);
    }

    //游戏初始化完成
    private void OnInitDataOver(params object[] args)
    {
        // Each timer takes its delay from a CD property read at this moment, so the times
        // SetActiveTime stored before InitData fired decide when the timers run. The free-draw
        // timer refreshes the red point.
        SetTimeout.add(FreeLotteryCd, CheckRedPoint, true, true);
        // The start, end and close boundaries each trigger CheckMainRefresh.
        SetTimeout.add(PreCDTime, CheckMainRefresh, true, true);
        SetTimeout.add(EndCDTime, CheckMainRefresh, true, true);
        SetTimeout.add(CloseCDTime, CheckMainRefresh, true, true);
    }

    public TimeSpeciaLotteryType CurLotteryType
    {
        get { return m_CurLotteryType; }
        set { m_CurLotteryType = value; }
    }

    public bool IsSkipLotteryShow
    {
        get { return m_bIsSkipLotteryShow; }
        set { m_bIsSkipLotteryShow = value; }
    }

    //加载活动时间数据
    public void InitActivityData(long pretime, long starttime, long endtime, long closetime)
    {
        SetActiveTime(pretime, starttime, endtime, closetime);
    }

    //拿兑换配置表
    public StoreConfig ExchangeStoreConfig
    {
        get
        {
            if (_storeconfig == null)
            {
                // Fetched once on first access and cached for later reads.
                _storeconfig = GameConfig.get<StoreConfig>("7");
            }
            return _storeconfig;
        }
    }

    // 免费抽取祈愿时间
    public float FreeLotteryCd
    {
        get
        {
            // Seconds left until the free draw. For example, FreeLotteryCdTime 1000 at now 940
            // gives 60, and the value turns negative once that time has passed.
            return FreeLotteryCdTime - STime.getNowUnixTime();
        }
    }

    //更新时间
    float lastTime = 0;
    private void CountDown()
    {
        float now = Time.realtimeSinceStartup;
        float dur = now - lastTime;
        lastTime = now;
    }

    //预告时间
    long PreTime;
    //开启时间
    long StartTime;
    //结束时间
    public long EndTime;
    //关闭时间
    long CloseTime;
    //领取时间
    long GetTime;
    //上次时间
    double mLastTime;
    //预告
    public float PreCDTime
    {
        get
        {
            // Two seconds are added past the boundary, so a timer with this delay fires once now
            // >= StartTime already holds. For example, StartTime 1000 at now 900 gives 102.
            return StartTime - STime.getNowUnixTime() + 2L;
        }
    }

    //结束
    public float EndCDTime
    {
        get
        {
            return EndTime - STime.getNowUnixTime() + 2L;
        }
    }

    //关闭
    public float CloseCDTime
    {
        get
        {
            return CloseTime - STime.getNowUnixTime() + 2L;
        }
    }

    //是否预热中
    public bool IsInPreTime
    {
        get
        {
            long now = STime.getNowUnixTime();
            // Strict on both ends: at exactly PreTime or exactly StartTime this returns false.
            if (now > PreTime && now < StartTime)
                return true;
            else
                return false;
        }
    }
    //是否活动中
    public bool IsInActiveTime
    {
        get
        {
            long now = STime.getNowUnixTime();
            // Half-open window [StartTime, EndTime). It meets IsActivityOver's [EndTime,
            // CloseTime) and IsCloseActive's CloseTime-onward range without overlap.
            if (now >= StartTime && now < EndTime) return true;
            else return false;
        }
    }
    //是否活动结束
    public bool IsActivityOver
    {
        get
        {
            long now = STime.getNowUnixTime();
            if (now >= EndTime && now < CloseTime) return true;
            else return false;
        }
    }
    //是否活动关闭
    public bool IsCloseActive
    {
        get
        {
            long now = STime.getNowUnixTime();
            if (CloseTime <= now) return true;
            else return false;
        }
    }

    //活动阶段变化，刷新主界面
    private void CheckMainRefresh()
    {
        // Called alike by the start, end and close timers.
        GlobalEvent.dispatch(eEventName.GlobalActivityOpen);
        Log.l("预热结束");
    }

    //检查红点提示
    private void CheckRedPoint()
    {
        GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
    }

    private void SetActiveTime(long pretime, long starttime, long endtime, long closetime)
    {
        long now = STime.getNowUnixTime();
        lastTime = Time.realtimeSinceStartup;
        this.PreTime = pretime;
        this.StartTime = starttime;
        this.EndTime = endtime;
        this.CloseTime = closetime;
        this.GetTime = closetime;
        // The claim deadline equals the close time. GetCDTime is its remaining seconds plus two,
        // so close 5000 at now 4000 gives 1002.
        GetCDTime = GetTime - now + 2L;
    }

    public int GetIconShowTips(params object[] args)
    {
        // Returns 1 when the activity is live and free draws remain, or when any point award
        // already reached is unclaimed; otherwise it returns 0.
        if (IsInActiveTime && LeftFreeLotteryTimes > 0)
            return 1;
        else if (CheckCanGetAward())
            return 1;
        else
            return 0;
    }


    private bool CheckCanGetAward()
    {
        int count = PointAwardList.Count;
        for (int i = 0; i < count; i++)
        {
            TimeSpeciaPointAwardInfo info = PointAwardList[i];
            if (info.mPoint <= MyPoint)
            {
                // Only the presence of the id as a key in HasGetAwardsDic counts as claimed. For
                // example, a 500-point award with MyPoint 600 and no entry for its id returns
                // true.
                if (!HasGetAwardsDic.ContainsKey(info.id)) return true;
            }
        }
        return false;
    }

    #region IIconTips 成员

    public bool IsVisible()
    {
        // Always reports visible, so whether the badge shows depends on GetIconShowTips alone.
        return true;
    }

    #endregion
}
