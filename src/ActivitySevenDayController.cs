/*
 * Binds the seven-day activity view to its show and close events, registers its model, and waits
 * for the InitData event. Init requests the seven-day info from the net layer and subscribes
 * RefreshOnChange to currency, bag, level and several other change events.
 */
using UnityEngine;

public class ActivitySevenDayController : BaseController
{
    public ActivitySevenDayController()
        : base(typeof(ActivitySevenDayView), eEventName.ActivitySevendayShow, eEventName.ActivitySevendayClose)
    {
        SetModel<ActivitySevenDayModel>();
        GlobalEvent.add(eEventName.InitData, Init, true);
    }

    void Init(params object[] args) {
        getNet<ActivitySevenDayNet>().OnUpDateActiveSevenDayInfo();
        // These subscriptions are added in Init, so none of them start before InitData fires.
        GlobalEvent.add(eEventName.AddDiamond, RefreshOnChange, false);
        GlobalEvent.add(eEventName.AddGlod, RefreshOnChange, false);

        GlobalEvent.add(eEventName.BagUpdateItem, RefreshOnChange, false);

        GlobalEvent.add(eEventName.UserRmbChange, RefreshOnChange, false);
        GlobalEvent.add(eEventName.UserGoldCoinChange, RefreshOnChange, false);
        GlobalEvent.add(eEventName.UserInfoLvChange, RefreshOnChange, false);
        GlobalEvent.add(eEventName.MicrocosmDataRefresh, RefreshOnChange, false);
        GlobalEvent.add(eEventName.ClothTrialClose, RefreshOnChange, false);
        GlobalEvent.add(eEventName.GuardAthenaClose, RefreshOnChange, false);
    }

    public void RefreshOnChange(params object[] args) {
        
    }
}
