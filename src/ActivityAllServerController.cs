/// <summary>
/// Controller whose constructor only registers ActivityAllServerModel as its model.
/// </summary>
public class ActivityAllServerController : BaseController
{
    public ActivityAllServerController()
    {
        SetModel<ActivityAllServerModel>();
    }
}
