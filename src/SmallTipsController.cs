/// <summary>
/// 小提示窗口控制器
/// </summary>
public class SmallTipsController : BaseController
{
    /// <summary>
    /// Binds SmallTipsView to its show and close events.
    /// </summary>
    public SmallTipsController() : base(
        typeof(SmallTipsView),
        eEventName.SmallTipsShow,
        eEventName.SmallTipsClose)
    {
    }

    /// <summary>
    /// The first show creates the view through the base; later shows reuse the open view and pass
    /// the new arguments to ShowTips.
    /// </summary>
    protected override void onPreShow(params object[] args)
    {
        if (this.view == null)
        {
            base.onPreShow(args);
        }
        else
        {
            GetView<SmallTipsView>().ShowTips(args);
        }
    }
}
