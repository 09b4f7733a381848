/*
 * Ties LoginActivityView to its show and close events and attaches LoginActivityModel as the
 * shared data.
 */
using static Def;
//登录协议
public class LoginActivityController : BaseController
{
    public LoginActivityController(): base(typeof(LoginActivityView),
                eEventName.LoginActivityShow,
                eEventName.LoginActivityClose)
    {
        SetModel<LoginActivityModel>();
    }

    protected override void onPreShow(params object[] args)
    {
        base.onPreShow(args);  
    }
}
