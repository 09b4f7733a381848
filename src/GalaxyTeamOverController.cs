/// <summary>
/// Binds GalaxyTeamOverView to its show and close events and registers GalaxyTeamOverModel.
/// </summary>
public class GalaxyTeamOverController : BaseController
{
    public GalaxyTeamOverController() : base(typeof(GalaxyTeamOverView), eEventName.GalaxyTeamOverShow, eEventName.GalaxyTeamOverClose)
    {
        SetModel<GalaxyTeamOverModel>();
    }
}
