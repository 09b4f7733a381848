/*
 * Controller that binds SoulBoxLotteryMainView to its show and close events and uses
 * SoulBoxLotteryMainModel; each override only forwards to the base class.
 */
using System;
using Object = System.Object;

public class SoulBoxLotteryMainController : BaseController
{
    public SoulBoxLotteryMainController() : base(typeof(SoulBoxLotteryMainView), eEventName.SoulBoxLotteryMainShow, eEventName.SoulBoxLotteryMainClose)
    {
        SetModel<SoulBoxLotteryMainModel>();

    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
}
