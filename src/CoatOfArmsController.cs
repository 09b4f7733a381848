/// <summary>
/// Binds CoatOfArmsView to its show and close events, backed by CoatOfArmsModel.
/// </summary>
public class CoatOfArmsController:BaseController
{
    public CoatOfArmsController()
        : base(typeof(CoatOfArmsView), eEventName.CoatOfArmsShow, eEventName.CoatOfArmsClose)
    {
        this.SetModel<CoatOfArmsModel>();
    }
}
