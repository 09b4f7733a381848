/*
 * Binds ArmyFeastView to its show and close events and uses ArmyFeastModel as its model.
 */
using UnityEngine;

public class ArmyFeastController : BaseController {
    public ArmyFeastController() : base(typeof(ArmyFeastView), eEventName.ArmyFeastViewShow, eEventName.ArmyFeastViewClose) {
        SetModel<ArmyFeastModel>();
    }
}
