/// <summary>
/// Binds TargetAwardView to its show and close events and attaches TargetAwardViewModel.
/// </summary>
public class TargetAwardViewController : BaseController
{
    public TargetAwardViewController() : base(typeof(TargetAwardView), eEventName.TargetAwardViewShow, eEventName.TargetAwardViewClose)
    {
        SetModel<TargetAwardViewModel>();
    }
}
