/// <summary>
/// Registers JibanTipsView to open on JibanTipsShow and close on JibanTipsClose, using
/// JibanTipsModel.
/// </summary>
public class JibanTipsController : BaseController
{
	public JibanTipsController() : base(typeof(JibanTipsView), eEventName.JibanTipsShow, eEventName.JibanTipsClose)
	{
		SetModel<JibanTipsModel>();
	}
	protected override void onPreShow(params object[] args)
	{
		base.onPreShow(args);
	}
}
