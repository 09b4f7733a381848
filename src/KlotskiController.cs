/*
 * Registers KlotskiView with its show and close events and attaches KlotskiModel as its model.
 */
#region using

using UnityEngine;

#endregion

public class KlotskiController : BaseController
{
    public KlotskiController()
        : base(typeof(KlotskiView), eEventName.KlotskiViewShow, eEventName.KlotskiViewClose)
    {
        this.SetModel<KlotskiModel>();
    }
}
