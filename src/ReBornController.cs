/*
 * Binds ReBornView to its show and close events and uses ReBornModel.
 */
using UnityEngine;

public class ReBornController : BaseController
{
    public ReBornController()
        : base(typeof(ReBornView), eEventName.ReBornViewShow, eEventName.ReBornViewClose)
    {
        SetModel<ReBornModel>();
    }
}
