/*
 * Registers SaintiaLotteryView with its show and close events and sets SaintiaLotteryModel as its
 * model.
 */
using UnityEngine;

public class SaintiaLotteryController : BaseController
{
    public SaintiaLotteryController() :
        base(typeof(SaintiaLotteryView),
        eEventName.SaintiaLotteryShow, eEventName.SaintiaLotteryClose)
    {
        SetModel<SaintiaLotteryModel>();
    }
}
