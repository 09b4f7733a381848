/// <summary>
/// Registers the view, its show and close events and the model. On the timing event, it schedules
/// RetrieverResourceOver for when the 86400-second window starting at the model's time ends.
/// </summary>
public class RetrieveResourceController : BaseController
{
    public RetrieveResourceController() : base(typeof(RetrieveResourceView), eEventName.RetrieverResourceShow, eEventName.RetrieverResourceClose)
    {
        SetModel<RetrieveResourceModel>();
        GlobalEvent.add(eEventName.RetrieverResourceTiming, TimingOver, false);
    }

    //倒计时
    void TimingOver(object[] args)
    {
        var runTime = STime.getRemainingTime(RetrieveResourceModel.inst.time + 86400L);
        SetTimeout.add(runTime, () => 
            {
                GlobalEvent.dispatch(eEventName.RetrieverResourceOver);
            }, true);
    }
}
