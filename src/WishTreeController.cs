/// <summary>
/// Registers the wish tree view and model, and turns each WishTreeGetInfo event into a
/// WishTreeRefresh dispatch.
/// </summary>
public class WishTreeController : BaseController
{
	public WishTreeController() : base(typeof(WishTreeView), eEventName.WishTreeViewShow, eEventName.WishTreeViewClose)
    {
		SetModel<WishTreeModel>();
		GlobalEvent.add (eEventName.WishTreeGetInfo, OnReceiveGetInfo);
    }

	private void OnReceiveGetInfo (object[] args)
	{
		GlobalEvent.dispatch (eEventName.WishTreeRefresh);
	}
}
