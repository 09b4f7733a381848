/// <summary>
/// 守护系统控制
/// </summary>
public class HeroGuardController : BaseController
{

    public HeroGuardController()
    {
        // Sets HeroGuardModel as the model through SetModel when the controller is constructed.
        SetModel<HeroGuardModel>();
    }
}
