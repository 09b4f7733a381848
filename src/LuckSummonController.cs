/// <summary>
/// Registers LuckSummonView with its show and close events, backed by LuckSummonModel.
/// </summary>
public class LuckSummonController : BaseController
{
    public LuckSummonController()
        : base(typeof(LuckSummonView),
               eEventName.LuckSummonViewShow,
               eEventName.LuckSummonViewClose)
    {
        SetModel<LuckSummonModel>();
    }
}
