/// <summary>
/// Binds GameMessageView to its show and close events with GameMessageModel as its model.
/// </summary>
public class GameMessageController : BaseController
{
    public GameMessageController()
        : base(typeof(GameMessageView), eEventName.GameMessageShow, eEventName.GameMessageClose)
    {
        SetModel<GameMessageModel>();
    }
}
