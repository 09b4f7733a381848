/*
 * Creates the controller for FightDataView with FightDataModel. When the global FightDataView
 * event fires, it opens the view by passing the event's arguments to onPreShow.
 */
using UnityEngine;
using System;

public class FightDataController : BaseController {
    public FightDataController() : base(typeof(FightDataView))
    {
        GlobalEvent.add(eEventName.FightDataView, new GameEventHandler(onShowFightData), false);
        this.SetModel<FightDataModel>();
    }
    
    void onShowFightData(params object[] args)
    {
        base.onPreShow(args);
    }
}
