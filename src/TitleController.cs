/*
 * Registers TitleView with its show and close events and attaches TitleModel as this module's
 * data.
 */
using UnityEngine;



public class TitleController : BaseController
{
    public TitleController()
        : base(typeof(TitleView),
               eEventName.TitleViewShow,
               eEventName.TitleViewClose)
    {
        SetModel<TitleModel>();
    }
}
