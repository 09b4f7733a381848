/// <summary>
/// 限时招募/充值界面控制器
/// </summary>
public class TimeLimitSpeciaController : BaseController
{
    /// <summary>
    /// Binds TimeLimitSpeciaView to its show and close events.
    /// </summary>
    public TimeLimitSpeciaController()
        : base(typeof(TimeLimitSpeciaView),
               eEventName.TimeLimitSpeciaViewShow,
               eEventName.TimeLimitSpeciaViewClose)
    {
        // Attaches TimeLimitSpeciaModel, which TimeLimitSpeciaModel.inst later looks up through
        // this controller.
        this.SetModel<TimeLimitSpeciaModel>();
    }
}
