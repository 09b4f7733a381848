/*
 * Binds the countdown store view to its show and close events and to its model. Before the view
 * shows, it records which store type to display.
 */
using UnityEngine;

public class CountdownStoreController:BaseController {

    public CountdownStoreView rootView;
	public CountdownStoreController()
		: base(typeof(CountdownStoreView), eEventName.CountdownStoreShow, eEventName.CountdownStoreClose)
	{
		SetModel<CountdownStoreModel> ();
	}

	protected override void onPreShow(params object[] args)
    {
		// The store type comes either directly as the first argument or as the first argument
		// inside a SyncUiEvent. With neither, base.onPreShow is not called. The model type is set
		// before the base call, so it is already in place when the show proceeds.
		if (args != null && args.Length > 0 && args[0] is CdStoreType) 
		{
			CountdownStoreModel.instance.currentType = (CdStoreType)args [0];
			base.onPreShow (args);
			AddEvents ();
		} 
		else if (args != null && args.Length > 0 && args[0] is SyncUiEvent) 
		{
			SyncUiEvent mSyncUiEvent = (SyncUiEvent)args[0];
			if (mSyncUiEvent.Args != null && mSyncUiEvent.Args.Length > 0 && mSyncUiEvent.Args [0] is CdStoreType) 
			{
				CountdownStoreModel.instance.currentType = (CdStoreType)mSyncUiEvent.Args [0];
				base.onPreShow (args);
				AddEvents ();
			}
		}
    }


    public override void Dispose()
    {
        base.Dispose();
		RemoveEvents ();
    }
	private void AddEvents()
	{
	}
	private void RemoveEvents()
	{
	}
}
