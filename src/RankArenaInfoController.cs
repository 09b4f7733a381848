

/// <summary>
/// Passes RankArenaInfoView and its show and close event names to BaseController.
/// </summary>
public class RankArenaInfoController : BaseController
{

    public RankArenaInfoController()
        : base(typeof(RankArenaInfoView), eEventName.RankArenaInfoShow, eEventName.RankArenaInfoClose)
    {
    }
}
