public class HeroTipsController : BaseController
{
    /// <summary>
    /// Ties HeroTipsView to its show and close events with a HeroTipsModel.
    /// </summary>
    public HeroTipsController() : base(typeof(HeroTipsView), eEventName.HeroTipsShow, eEventName.HeroTipsClose)
    {
        SetModel<HeroTipsModel>();
    }
}
