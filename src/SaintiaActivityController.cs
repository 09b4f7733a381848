
/// <summary>
/// Ties SaintiaActivityView to its show and close events and creates SaintiaActivityModel.
/// </summary>
public class SaintiaActivityController : BaseController
{
    public SaintiaActivityController()
        : base(typeof(SaintiaActivityView), eEventName.SaintiaActivityViewShow, eEventName.SaintiaActivityViewClose)
    {
        SetModel<SaintiaActivityModel>();
    }

}
