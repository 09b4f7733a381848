/// <summary>
/// Ties HOFView to its show and close events and attaches an HOFModel.
/// </summary>
public class HOFController : BaseController
{
    public HOFController() : base(typeof(HOFView),eEventName.HOFViewShow, eEventName.HOFViewClose)
    {
        SetModel<HOFModel>();
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }
}
