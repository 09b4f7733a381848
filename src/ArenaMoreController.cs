/*
 * ArenaMoreView controller. It binds the show and close events, attaches ArenaMoreModel, sends the
 * open request through ArenaMoreNet, and on the five-o'clock event refreshes arena info once the
 * arena has started.
 */
using System;
using Object = System.Object;

/// <summary>
///竞技场增持ontroller
/// </summary>
public class ArenaMoreController : BaseController
{
    public ArenaMoreController() : base(typeof(ArenaMoreView),
        eEventName.ArenaMoreViewShow, eEventName.ArenaMoreViewClose) {
        
        this.SetModel<ArenaMoreModel>();
        this.getNet<ArenaMoreNet>().OnArenaMoreOpen();
        GlobalEvent.add(eEventName.TimeToFiveClock,OnTimeToFive);

    }


    protected override void onPreShow(params object[] args) {
        base.onPreShow(args);
    }

    private void OnTimeToFive(params object[] args)
    {
        // Nothing is refreshed while the ArenaMore feature is still locked.
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaMore)) return;

        if (ArenaMoreModel.Inst.ArenaStart)
        {
            GameNetBase.getNet<ArenaMoreNet>().GetArenaMoreInfo();
        }

    }
}
