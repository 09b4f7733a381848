
/// <summary>
/// 维护公告
/// </summary>
public class LoginDeclarationController : BaseController
{
    /// <summary>
    /// Binds LoginDeclarationView to its show and close events, and sets no model.
    /// </summary>
    public LoginDeclarationController() : base(typeof(LoginDeclarationView),
        eEventName.LoginDeclarationShow,
        eEventName.LoginDeclarationClose)
    {

    }
}
