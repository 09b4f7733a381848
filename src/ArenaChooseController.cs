/*
 * Binds ArenaChooseView to its show and close events through the base controller; onPreShow only
 * forwards to the base.
 */
using UnityEngine;

public class ArenaChooseController : BaseController
{
    public ArenaChooseController() : base(typeof(ArenaChooseView), eEventName.ArenaChooseShow, eEventName.ArenaChooseClose)
    { 
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);
      
    }

}
