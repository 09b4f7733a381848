/// <summary>
/// Registers LimitorceSummonView with its show and close events and attaches LimitorceSummonModel
/// as its model.
/// </summary>
public class LimitorceSummonController : BaseController
{
    public LimitorceSummonController()
        : base(typeof(LimitorceSummonView), eEventName.LimitorceSummonViewShow, eEventName.LimitorceSummonViewClose)
	{
        SetModel<LimitorceSummonModel>();
    }
}
