/*
 * Registers the guild event view and model, and schedules a GuildDefinitelyRefresh dispatch twenty
 * seconds after the current state's endTime.
 */
using UnityEngine;

public class GuildDefinitelyController : BaseController
{
    public GuildDefinitelyController()
        : base(typeof(GuildDefinitelyView), eEventName.GuildDefinitelyViewShow, eEventName.GuildDefinitelyViewClose)
    {
        SetModel<GuildDefinitelyModel>();
        GlobalEvent.add(eEventName.GuildDefinitelySetTimeOut, OnSetTimeOut);
    }

    private void OnSetTimeOut(params object[] args)
    {
        if (SetTimeout.contains(RefreshView))
            SetTimeout.remove(RefreshView);
        GuildDefinitelyModel model = GuildDefinitelyModel.inst;
        // Any pending refresh is replaced; e.g. an endTime 100 s ahead schedules 120 s, while an
        // end already past schedules 20 s.
        if (model.StateData.endTime - STime.getNowUnixTime() < 0)
        {
            SetTimeout.add(20f, RefreshView, true);
        }
        else
        {
            Log.l("开始倒计时：", model.StateData.endTime - STime.getNowUnixTime() + 20);
            SetTimeout.add(model.StateData.endTime - STime.getNowUnixTime() + 20, RefreshView, true);
        }
    }

    private void RefreshView()
    {
        GlobalEvent.dispatch(eEventName.GuildDefinitelyRefresh);
    }
}
