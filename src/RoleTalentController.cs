/*
 * Pairs RoleTalentView with its show and close events and a RoleTalentModel.
 */
using UnityEngine;

public class RoleTalentController : BaseController {
    public RoleTalentController()
        : base(typeof(RoleTalentView), eEventName.RoleTalentShow, eEventName.RoleTalentClose)
    {
        SetModel<RoleTalentModel>();
    }
}
