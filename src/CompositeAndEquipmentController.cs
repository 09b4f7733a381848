/// <summary>
/// Shows and closes CompositeAndEquipmentView through the base controller's show and close events,
/// and forwards two global events to that view while it exists: a refresh event makes it reload its
/// data, and a composite-widget-close event is passed on. onPreShow only defers to the base.
/// </summary>
public class CompositeAndEquipmentController : BaseController
{
	public CompositeAndEquipmentController() : base(typeof(CompositeAndEquipmentView), eEventName.CompositeAndEquipmentViewShow, eEventName.CompositeAndEquipmentViewClose)
	{
		GlobalEvent.add(eEventName.CompositeAndEquipmentViewRefresh, new GameEventHandler(this.OnCompositeAndEquipmentViewRefresh));
		GlobalEvent.add(eEventName.CompositeWidgetClose, new GameEventHandler(this.OnCompositeWidgetClose));
	}

	private void OnCompositeWidgetClose(params object[] args)
	{
		if (null != view) this.GetView<CompositeAndEquipmentView>().OnCompositeWidgetClose();
	}

	private void OnCompositeAndEquipmentViewRefresh(params object[] args)
	{
		if (null != view) this.GetView<CompositeAndEquipmentView>().UpdateData();
	}

	protected override void onPreShow(params object[] args)
	{
		base.onPreShow(args);
	}
}
