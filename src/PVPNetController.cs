using UnityEngine;

/// <summary>
/// This controller adds no behaviour beyond the base class hooks.
/// </summary>
public class PVPNetController : BaseController
{
    public PVPNetController()
    {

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
