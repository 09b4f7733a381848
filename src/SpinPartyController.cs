/*
 * Registers SpinPartyModel, opens and closes SpinPartyView through its base events, and turns each
 * SpinPartyGetInfo event into a SpinPartyRefresh event for listeners.
 */
using UnityEngine;

public class SpinPartyController : BaseController
{
    public SpinPartyController()
        : base(typeof(SpinPartyView), eEventName.SpinPartyViewShow, eEventName.SpinPartyViewClose)
    {
        this.SetModel<SpinPartyModel>();

        GlobalEvent.add(eEventName.SpinPartyGetInfo, OnReceiveGetInfo);
    }

    private void OnReceiveGetInfo(params object[] args)
    {
        GlobalEvent.dispatch(eEventName.SpinPartyRefresh);

    }
}
