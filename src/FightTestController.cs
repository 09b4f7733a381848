/*
 * Registers the fight test view with its show and close events and attaches a FightTestModel
 * through SetModel.
 */
using UnityEngine;

public class FightTestController : BaseController
{

    public FightTestController()
        : base(typeof(FightTestView), eEventName.FightTestViewShow, eEventName.FightTestViewClose)
    {
        SetModel<FightTestModel>();
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }
}
