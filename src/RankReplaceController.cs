

/// <summary>
/// Passes RankReplaceView and its show and close event names to BaseController.
/// </summary>
public class RankReplaceController : BaseController
{

    public RankReplaceController()
        : base(typeof(RankReplaceView), eEventName.RankReplaceShow, eEventName.RankReplaceClose)
    {
    }
}
