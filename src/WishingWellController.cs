/// <summary>
/// Binds WishingWellView to its show and close events and attaches WishingWellModel.
/// </summary>
public class WishingWellController : BaseController
{
    public WishingWellController() : base(typeof(WishingWellView), eEventName.WishingWellShow, eEventName.WishingWellColse)
    {
        SetModel<WishingWellModel>();
    }
}
