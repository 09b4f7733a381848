/// <summary>
/// 技能条幅 控制器
/// </summary>
public class SkillBannerController : BaseController
{
    /// <summary>
    /// Binds SkillBannerView to its show and close events through the base constructor.
    /// </summary>
    public SkillBannerController() : base(
        typeof(SkillBannerView),
        eEventName.SkillBannerViewShow,
        eEventName.SkillBannerViewClose)
    {
    }
}
