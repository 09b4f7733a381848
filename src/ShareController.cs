/*
 * Binds ShareView to the ShareShow and ShareClose events through the base constructor and
 * registers ShareModel; the pre-show, show and close hooks only call their base versions.
 */
using UnityEngine;

public class ShareController : BaseController
{
  public ShareController () : base (typeof(ShareView), eEventName.ShareShow, eEventName.ShareClose)
    {
        SetModel<ShareModel>();       
    }

    protected override void onPreShow (params object[] args)
    {
        base.onPreShow (args);
    }

    protected override void onShow (params object[] args)
    {
        base.onShow(args);
    }

    protected override void onClose (params object[] args)
    {
        base.onClose (args);
    }


}
