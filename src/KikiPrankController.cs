using UnityEngine;

public class KikiPrankController : BaseController
{
	/// <summary>
	/// Binds the view to its show and close events and registers the model.
	/// </summary>
	public KikiPrankController () : base(typeof(KikiPrankView), eEventName.KikiPrankShow, eEventName.KikiPrankClose) 
	{
		SetModel<KikiPrankModel> ();
	}
	/// <summary>
	/// Raises the pre show event.
	/// </summary>
	/// <param name="args">Arguments.</param>
	protected override void onPreShow (params object[] args)
	{
		base.onPreShow (args);
	}
}
