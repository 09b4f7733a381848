/*
 * Binds FunOpenView to its show and close events and registers FunOpenModel.
 */
using Lorbebex;
public class FunOpenController : BaseController
{
    public FunOpenController()
        : base(typeof(FunOpenView), eEventName.FunOpenShow, eEventName.FunOpenClose)
    {
        SetModel<FunOpenModel>();
    }
}
