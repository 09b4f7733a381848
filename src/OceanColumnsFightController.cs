/*
 * Registers OceanColumnsFightView with the base controller under its show and close events.
 */
using UnityEngine;

public class OceanColumnsFightController : BaseController {
    public OceanColumnsFightController()
        : base(typeof(OceanColumnsFightView), eEventName.OceanColumnsFightViewShow, eEventName.OceanColumnsFightViewClose)
    {

    }

}
