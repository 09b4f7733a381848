/// <summary>
/// Routes the award-tips show event to its view; once that view exists, each later show appends a
/// tip instead of reopening it.
/// </summary>
public class AwardTipsController : BaseController 
{
    public AwardTipsController() : base(typeof(AwardTipsView), eEventName.AwardTipsShow, eEventName.AwardTipsClose)
    {

    }

    protected override void onPreShow(params object[] args)
    {
        if (view == null)
        {
            base.onPreShow(args);
        }
        else
        {
            GetView<AwardTipsView>().ShowTips(args);
        }
    }
}
