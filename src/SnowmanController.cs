/// <summary>
/// Opens SnowmanView on the show and close events, attaches SnowmanModel and starts the rolling
/// tips in SnowmanNet.
/// </summary>
public class SnowmanController : BaseController
{
    public SnowmanController() : base(typeof(SnowmanView), eEventName.SnowmanShow, eEventName.SnowmanClose)
    {
        SetModel<SnowmanModel> ();
		GameNetBase.getNet<SnowmanNet> ().InitRollTips ();
    }
}
