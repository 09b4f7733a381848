
/// <summary>
/// Passes RankAddFriendView and its show and close event names to BaseController.
/// </summary>
public class RankAddFriendController : BaseController
{

    public RankAddFriendController()
        : base(typeof(RankAddFriendView), eEventName.RankAddFriendShow, eEventName.RankAddFriendClose)
    {
    }
}
