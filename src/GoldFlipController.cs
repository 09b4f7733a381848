/// <summary>
/// Registers GoldFlipView with its show and close events and attaches GoldFlipModel as its model.
/// </summary>
public class GoldFlipController : BaseController
{
    public GoldFlipController() : base(typeof(GoldFlipView), eEventName.GoldFlipViewShow, eEventName.GoldFlipViewClose)
    {
        this.SetModel<GoldFlipModel>();
    }
}
