/// <summary>
/// Binds StoreOutView to its show and close events.
/// </summary>
public class StoreOutController : BaseController
{
    public StoreOutController()
        : base(typeof(StoreOutView), eEventName.StoreOutViewShow, eEventName.StoreOutViewClose)
    {
    }
}
