/*
 * Registers the group-buy view and model. On each GroupBuyGetInfo event, it schedules timeouts at
 * the activity's start and end, and each timeout dispatches GroupBuyRefresh so listeners can
 * redraw when the activity opens or closes.
 */
using System;

public class GroupBuyController : BaseController
{
    public GroupBuyController() : base(typeof(GroupBuyView), eEventName.GroupBuyShow, eEventName.GroupBuyClose)
    {
        SetModel<GroupBuyModel>();
		GlobalEvent.add (eEventName.GroupBuyGetInfo, delegate(object[] args) {
			// The event's first argument has to be a boxed int activity id, or the cast throws.
			int actId = (int)args[0];
			CheckAndSetTimeOut(actId);
		}, false);
    }

	public void CheckAndSetTimeOut(int actId)
	{
		// An unknown id schedules nothing. A start or end time already in the past is also
		// skipped, so only future moments get a timeout.
		if (GroupBuyModel.inst.ActivityDatas.ContainsKey (actId)) {
			DateTime now = STime.getNowDateTime(0);
			double second = (GroupBuyModel.inst.ActivityDatas[actId].startTime - now).TotalSeconds;
			if(second > 0)
			SetTimeout.add ((float)second, OnTimeToRefresh, true, true);
			second = (GroupBuyModel.inst.ActivityDatas[actId].overTime - now).TotalSeconds;
			if(second > 0)
			SetTimeout.add ((float)second, OnTimeToRefresh, true, true);
		}
	}

	private void OnTimeToRefresh()
	{
		GlobalEvent.dispatch (eEventName.GroupBuyRefresh);
	}
}
