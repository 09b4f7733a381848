/// <summary>
/// Registers the happy-buy view with its show and close events, creates its model, and relays
/// HappyBuyGetInfo as HappyBuyRefresh.
/// </summary>
public class HappyBuyController : BaseController
{
    public HappyBuyController()
        : base(typeof(HappyBuyView), eEventName.HappyBuyViewShow, eEventName.HappyBuyViewClose)
    {
        SetModel<HappyBuyModel>();
        GlobalEvent.add(eEventName.HappyBuyGetInfo, OnReceiveGetInfo, false);
    }

    private void OnReceiveGetInfo(object[] args)
    {
        GlobalEvent.dispatch(eEventName.HappyBuyRefresh);
    }
}
