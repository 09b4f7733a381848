/// <summary>
/// Binds GoldPointingView to its show and close events and attaches GoldPointingModel as the
/// controller's model.
/// </summary>
public class GoldPointingController : BaseController
{
    public GoldPointingController()
        : base(typeof(GoldPointingView), eEventName.GoldPointingShow, eEventName.GoldPointingClose)
    {
        SetModel<GoldPointingModel>();
    }
}
