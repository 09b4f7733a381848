/*
 * Binds GalaxyBattleView to its show and close events and registers GalaxyBattleModel.
 */
using Lorbebex;

public class GalaxyBattleController : BaseController
{
    public GalaxyBattleController()
        : base(typeof(GalaxyBattleView), eEventName.GalaxyBattleShow, eEventName.GalaxyBattleClose)
    {
        SetModel<GalaxyBattleModel>();
    }
}
