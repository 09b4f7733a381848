/*
 * Registers TopicLotteryView with its show and close events and TopicLotteryModel, and turns
 * TopicLotteryGetInfo into TopicLotteryRefresh so open views redraw after the activity data is
 * read.
 */
using UnityEngine;

public class TopicLotteryController : BaseController
{
    public TopicLotteryController() : base(typeof(TopicLotteryView), eEventName.TopicLotteryViewShow, eEventName.TopicLotteryViewClose)
    {
        SetModel<TopicLotteryModel>();

        GlobalEvent.add(eEventName.TopicLotteryGetInfo, OnReceiveGetInfo);
    }

    private void OnReceiveGetInfo(object[] args)
    {
        GlobalEvent.dispatch(eEventName.TopicLotteryRefresh);
    }
}
