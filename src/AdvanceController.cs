/// <summary>
/// Registers AdvanceView with its show and close events and binds AdvanceModel as its model.
/// </summary>
public class AdvanceController : BaseController
{
	public AdvanceController() : base(typeof(AdvanceView), eEventName.AdvanceViewShow, eEventName.AdvanceViewClose)
	{
		SetModel<AdvanceModel>();
	}
}
