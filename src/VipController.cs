/// <summary>
/// Creates the controller and attaches a VipModel as its model.
/// </summary>
public class VipController : BaseController
{
    public VipController()
        : base()
    {
        SetModel<VipModel>();
    }

}
