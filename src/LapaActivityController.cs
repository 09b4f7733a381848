/*
 * Backs the slot-machine activity: the controller hands the base a view type, show and close
 * events and a model, and the model keeps the activity's state for the view to read. The model's
 * times are all offsets from ActivityData.startTime, and IsInOpen tests the current Unix time
 * against them. Inst looks the model up through Facade on first use and caches it. IsRed combines
 * bag contents, the point-award list and the claimed IDs into one red-dot flag.
 */
using System.Collections.Generic;

/// <summary>
/// 拉霸游戏控制器
/// </summary>
public class LapaActivityController: BaseController
{
	/// <summary>
	/// The view type and both event names go to the base; SetModel attaches the model that Inst
	/// later fetches from Facade.
	/// </summary>
	public LapaActivityController() : base(typeof(LapaActivityView),eEventName.LapaViewShow,eEventName.LapaViewClose)
	{
	    SetModel<LapaActivityModel>();
	}
}

/// <summary>
/// 拉霸游戏数据
/// </summary>
public class LapaActivityModel : BaseModel
{
    #region model
    public ActivityData ActivityData = new ActivityData();//活动数据
    private static LapaActivityModel _inst; //单例
    public static LapaActivityModel Inst//单例
    {
        get
        {
            // Only a non-null result is kept, so a null lookup is retried on the next access.
            if (_inst == null)
                _inst = Facade.getModuleModel<LapaActivityController, LapaActivityModel>();
            return _inst;
        }
    }
    public LapaPointAwardData[] PointAward; //积分奖励列表

    public Dictionary<string, byte> HadGetAward=new Dictionary<string, byte>(); //已领取的积分奖励ID
    /// <summary>
    /// Indexed [row, column], filled row by row from the top-left cell.
    /// </summary>
    public string[,] LotteryId=new string[3,3];       //抽奖ID，左上起每行
    public int Point;              //当前积分
    public long StartTime { get { return ActivityData.startTime + ActivityData.getTime; } } //积分礼包活动开始时间
    public long EndTime { get { return ActivityData.startTime + ActivityData.operationTime; } } //积分礼包活动结束时间
    /// <summary>
    /// Takes the later of EndTime and StartTime plus getResultTime. Example: startTime 1000,
    /// getTime 100, operationTime 5000, getResultTime 3000 gives StartTime 1100, EndTime 6000 and
    /// 4100, so 6000.
    /// </summary>
    public long CloseTime //积分礼包关闭时间
    {
        get
        {
            long closeTime = StartTime + ActivityData.getResultTime;
            return (EndTime > closeTime) ? EndTime : closeTime;
        }
    }
    public bool IsInOpen //是否在活动开始时间内
    {
        get
        {
            bool result = false;
            long now = STime.getNowUnixTime();
            // Both bounds are inclusive, so the exact start and close seconds count as open.
            if (now >= StartTime && now <= CloseTime)
                result = true;
            return result;
        }
    }
    public bool IsRed //是否有红点提示
    {
        get { return IsRedPoint(); }
    }
    /// <summary>
    /// Returns true if the bag holds the first cost item with a count above zero, or if any award
    /// not in HadGetAward has a point threshold at or below Point. Example: Point 50, thresholds 30
    /// and 80, neither claimed, gives true from the first award.
    /// </summary>
    private bool IsRedPoint()
    {
        // CostProp is built from config entry "1" on the first call and reused after that.
        if (CostProp == null)
        {
            var cost = GameConfig.get<LapaActivityConfig>("1");
            CostProp=new List<AwardData>();
            for (int i = 0; i < cost.cost.Length; i++)
            {
                AwardData award = ItemUtils.Convert(cost.cost[i]);
                CostProp.Add(award);
            }
        }
        var prop = BagModel.inst.GetItemBySid(CostProp[0].mItemData.sid);
        if (prop != null && prop.count > 0)
        {
            return true;
        }
        // With no award list, only the bag check can raise the flag.
        if (PointAward == null)
        {
            return false;
        }
        for (int i = 0; i < PointAward.Length; i++)
        {
            if (!HadGetAward.ContainsKey(PointAward[i].id))
            {
                if (Point >= PointAward[i].point)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region 抽奖部分
    public List<AwardData> LotteryAward=new List<AwardData>();//抽奖得到的奖励物品列表
    public List<AwardData> GetPointAward = new List<AwardData>();//积分达到得到的奖励物品列表
    public int NextRollIndex = 0;                               //点杠后出现的下一转纹路Index
    public List<string> RollingTips = new List<string>();       //滚动跑马灯信息
    public List<string> RollingTempTips = new List<string>();   //滚动跑马灯信息
    public void AddRollTips(string str)                         //添加滚动跑马灯信息
    {
        // Only the temporary list grows here; RollingTips is left untouched.
        RollingTempTips.Add(str);
    }
    public List<AwardData> CostProp;                            //消耗道具ID
    #endregion

    #region 日志
    public List<AwardLogInfo> LogInfo=new List<AwardLogInfo>();
    #endregion
}
