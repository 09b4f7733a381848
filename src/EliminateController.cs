/*
 * Registers the elimination view and its show and close events with EliminateModel, and passes
 * EliminateGetInfo on as EliminateRefreshActivity.
 */
using UnityEngine;

public class EliminateController : BaseController
{
    public EliminateController() : base(typeof(EliminateView), eEventName.EliminateShow, eEventName.EliminateClose)
    {
        this.SetModel<EliminateModel>();
        GlobalEvent.add(eEventName.EliminateGetInfo, OnReceiveGetInfo);
    }

    private void OnReceiveGetInfo(object[] args)
    {
        GlobalEvent.dispatch(eEventName.EliminateRefreshActivity);
    }
}
