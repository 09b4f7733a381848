/*
 * Binds the fight tips view to its show and close events; onPreShow does nothing.
 */
using UnityEngine;

public class FightTipsController : BaseController  {

	public FightTipsController()
        : base(typeof(FightTipsView), eEventName.FightTipsShow, eEventName.FightTipsClose)
	{   
	}

	protected override void onPreShow (params object[] args)
	{
	}
}
