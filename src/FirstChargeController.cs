/*
 * Binds the first-charge view to its events and attaches FirstChargeModel.
 */
using UnityEngine;

public class FirstChargeController : BaseController {
	
	public FirstChargeController()
        : base(typeof(FirstChargeView), eEventName.FirstChargeShow, eEventName.FirstChargeClose)
	{
        SetModel<FirstChargeModel>();
	}
}
