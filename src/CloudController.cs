/// <summary>
/// Binds CloudView to the CloudViewShow and CloudViewClose events.
/// </summary>
public class CloudController:BaseController
{
    public CloudController()
        : base(typeof(CloudView), eEventName.CloudViewShow, eEventName.CloudViewClose)
    {

    }
}
