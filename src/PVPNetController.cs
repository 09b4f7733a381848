using UnityEngine;

/// <summary>
/// Has no view of its own: it creates the live PVP net, whose match-start and frame pushes are then
/// live from the start.
/// </summary>
public class PVPNetController : BaseController
{
    public PVPNetController()
    {
        getNet<BattlePVPNet>();
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);		
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);
    }
}
