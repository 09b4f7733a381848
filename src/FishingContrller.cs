/*
 * Registers the fishing view with its show and close events, installs FishingModel, and
 * rebroadcasts each FishingGetInfo event as FishingRefres.
 */
using UnityEngine;
using Lorbebex;

public class FishingContrller : BaseController
{
	public FishingContrller () : base (typeof(FishingView), eEventName.FishingViewShow, eEventName.FishingViewClose)
	{
		SetModel<FishingModel> ();
		GlobalEvent.add (eEventName.FishingGetInfo, OnReceiveGetInfo);
	}

	private void OnReceiveGetInfo (object[] args)
	{
		GlobalEvent.dispatch (eEventName.FishingRefres);
	}
}
