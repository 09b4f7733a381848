/*
 * Binds ActLotteryCardsView to its show and close events and attaches ActLotteryCardsModel as the
 * model.
 */
using UnityEngine;

public class ActLotteryCardsController : BaseController
{
    public ActLotteryCardsController()
        : base(typeof(ActLotteryCardsView), eEventName.ActLotteryCardsShow, eEventName.ActLotteryCardsClose)
    {
        SetModel<ActLotteryCardsModel>();
    }
}
