/*
 * Binds the lottery view to its show and close events and attaches TimeLimitLotteryModel, whose
 * inst accessor resolves through this controller. The show hooks only call the base.
 */
using UnityEngine;

public class TimeLimitLotteryController : BaseController
{
    public TimeLimitLotteryController()
        : base(typeof(TimeLimitLotteryView),
                eEventName.TimeLimitLotteryViewShow,
                eEventName.TimeLimitLotteryViewClose) 
            {
                SetModel<TimeLimitLotteryModel>();
            }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
    }
    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }
}
