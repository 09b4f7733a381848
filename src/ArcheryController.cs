
/// <summary>
/// Listens for ArcheryInitData, and each arrival refreshes the view. It schedules another refresh
/// for the activity's start time if that is still ahead. When m_ActivityTime is positive, it also
/// schedules an activity-end notice, preceded by a refresh, after that time.
/// </summary>
public class ArcheryController : BaseController
{
    public ArcheryController() : base(typeof(ArcheryView), eEventName.ArcheryViewShow, eEventName.ArcheryViewClose)
    {
        SetModel<ArcheryModel>();
        GlobalEvent.add(eEventName.ArcheryInitData, OnReceiveGetInfo, false);
    }

    /// <summary>
    /// 接收到数据后的处理
    /// </summary>
    /// <param name="args"></param>
    private void OnReceiveGetInfo(params object[] args)
    {
        // 通知界面数据刷新
        GlobalEvent.dispatch(eEventName.ArcheryRefreshView);

        // 设置刷新按钮启用时间，并判断活动时间是否即将结束
        long now = STime.getNowUnixTime();
        // Time until the activity start, in the units of STime's Unix time; zero or less means it
        // has begun and nothing is scheduled.
        long targetTime = ArcheryModel.Inst.m_ActivityData.startTime - now;
        if (targetTime > 0) SetTimeout.add( targetTime, OnTimeToRefresh, true, true);

        if (ArcheryModel.Inst.m_ActivityTime > 0)
        {
            SetTimeout.add( ArcheryModel.Inst.m_ActivityTime, OnActivityTimeOver, true, true);
        }
    }

    /// <summary>
    /// 刷新计时结束回调
    /// </summary>
    private void OnTimeToRefresh()
    {
        GlobalEvent.dispatch(eEventName.ArcheryRefreshView);
    }

    /// <summary>
    /// 活动结束回调
    /// </summary>
    private void OnActivityTimeOver()
    {
        OnTimeToRefresh();
        GlobalEvent.dispatch(eEventName.ArcheryActivityEnd);
    }
}
