/*
 * Binds RoleSkinView to its show and close events, with RoleSkinModel as its model.
 */
using UnityEngine;

public class RoleSkinController : BaseController
{
    public RoleSkinController() : base(typeof(RoleSkinView), eEventName.RoleSkinShow, eEventName.RoleSkinClose)
    {
        SetModel<RoleSkinModel>();
    }
}
