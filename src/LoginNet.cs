/*
 * Builds login requests for the game server and interprets the replies. The two Access overloads
 * that send a request pick /sgame/trust or /sgame/user_login from LoginController.isTrusteeship,
 * and cache their arguments so the parameterless Access can resend them later. Read turns the
 * reply's status tag into a localized message box or, on success, marks LoginModel as logged in,
 * stores the login count and server time, and runs the callback stored by the last send. A
 * separate /sgame/get_time request fills LoginModel.CreateRoleTime through its own per-request
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginNet : GameNetBase
{
    private CallBack m_callBack;
    private CallBack<bool> mCallback;
    private float mAccessTime;
    private string mUsername;

    private string mUrl;

    private string mDeviceId;

    private string mDns;

    private int mSid;

    public LoginNet()
    {
        // Registers the login and role-creation paths in the inherited ReconnectAutoAccessList
        // set.
        ReconnectAutoAccessList = new HashSet<string> { "/sgame/user_login", "/sgame/create_role" };
    }

    /// <summary>
    /// Login without the SDK: sends the user id and caches it in mUsername for the retry overload
    /// below.
    /// </summary>
    public void Access(string username, CallBack<bool> callback, int loginType = 0)
    {
        mUsername = username;

        ErlKVMessage msg = null;
        if (LoginController.isTrusteeship)
            msg = new ErlKVMessage("/sgame/trust");
        else
            msg = new ErlKVMessage("/sgame/user_login");

        msg.addValue("userid", new ErlString(username));
        msg.addValue("login_type", new ErlInt(loginType));
        msg.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        Access(msg);

        // Both the callback and the send time replace earlier values, so only the latest request's
        // callback runs in Read, and the time sync measures from the latest send.
        mCallback = callback;

        // 计算偏移量
        mAccessTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// SDK login: caches url, sid, deviceId and dns before building the message, so a retry through
    /// the overload below resends the same values.
    /// </summary>
    public void Access(string url, int sid, string deviceId, string dns, CallBack<bool> callback, int loginType = 0)
    {
        mUrl = url;
        mSid = sid;
        mDeviceId = deviceId;
        mDns = dns;

        ErlKVMessage msg = null;
        if (LoginController.isTrusteeship)
            msg = new ErlKVMessage("/sgame/trust");
        else
            msg = new ErlKVMessage("/sgame/user_login");
        msg.addValue("url", new ErlString(url));
        msg.addValue("server", new ErlInt(sid));

        // A null or empty device id goes out as "0". mDeviceId keeps the caller's value, so each
        // retry repeats this substitution.
        if (string.IsNullOrEmpty(deviceId))
            deviceId = "0";
        msg.addValue("deviceId", new ErlString(deviceId));
        msg.addValue("login_type", new ErlInt(loginType));
        msg.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));

        Access(msg);

        mCallback = callback;

        // 计算偏移量
        mAccessTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Resends a login with the cached fields, choosing the overload by Main.inst.IsUseSDK. The
    /// matching overload must have run first, or the cached fields are still null.
    /// </summary>
    public void Access(CallBack<bool> callback, int loginType)
    {
        if (Main.inst.IsUseSDK)
            Access(mUrl, mSid, mDeviceId, mDns, callback, loginType);
        else
            Access(mUsername, callback, loginType);
    }

    public override void Read(ErlKVMessage message)
    {
        // The base class processes the message before the login-specific handling below.
        base.Read(message);

        // m_callBack is not called for login replies. The day count reply is handled by
        // onReceiveLoginDayCount.

        if (message.Cmd != "r_ok")
        {
            tips(Lang.get("ScriptLang_704"));
        }
        else
        {
            // resultMark is the first element when msg is an array, the whole value when it is a
            // string, and otherwise stays "". An empty mark falls through to the ScriptLang_715
            // tip with nothing appended, and the time block is skipped because msg is null.
            ErlArray msg = message.getValue("msg") as ErlArray;
            bool isErrorMonitor = false;
            string resultMark = "";
            if (msg != null)
                resultMark = msg.Value[0].getValueString();
            if (message.getValue("msg") is ErlString)
                resultMark = (message.getValue("msg") as ErlString).getValueString();

            // Any r_ok reply clears the trusteeship flag, so the next send uses /sgame/user_login
            // unless the flag is set again.
            LoginController.isTrusteeship = false;

            if (resultMark == "server_starting")
            {
                tips(Lang.get("ScriptLang_705"));
            }
            else if (resultMark == "login_limit")
            {
                tips(Lang.get("ScriptLang_706"));
            }
            else if (resultMark == "limit_count")
            {
                tips(Lang.get("ScriptLang_707"));
            }
            else if (resultMark == "limit_create")
            {
                tips(Lang.get("ScriptLang_708"));
            }
            else if (resultMark == "trusting")
            {
                // The "trusting" reply hides the login view and shows a box whose OK button starts
                // an SDK login again. mCallback is not run on this path.
                MessageBoxCallback boxCB = (int type, object[] args) =>
                {
                    Facade.getModuleView<LoginController, LoginView>().sendSDKLogin();
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("sure"),
                    content = Lang.get("tips_trust"),
                    callback = boxCB
                });
                Facade.getModuleView<LoginController, LoginView>().Hide();
            }
            else if (resultMark == "pid_disable")
            {
                tips(Lang.get("ScriptLang_709"));
            }
            else if (resultMark == "no_server_name")
            {
                tips(Lang.get("ScriptLang_710"));
            }
            else if (resultMark == "user_disable")
            {
                tips(Lang.get("ScriptLang_711"));
            }
            else if (resultMark == "sig_error")
            {
                tips(Lang.get("ScriptLang_712"));
            }
            else if (resultMark == "monitor_err")
            {
                tips(Lang.get("ScriptLang_713"));
            }
            else if (resultMark.Equals("no_user_trust") || resultMark.Equals("no_role_trust"))
            {
                tips(Lang.get("ScriptLang_714"));
            }
            else
            {
                // create_role_ok reads the login count at index 1, while login_ok and relogin_ok
                // read it at index 3, because their indexes 1 and 2 carry the server time and
                // online time read below.
                if (resultMark.Equals("create_role_ok"))
                {
                    if (msg.Value.Length > 1)
                        UserInfoModel.inst.LoginCount = Utils.StrToInt(msg.Value[1].getValueString());

                    Log.l("登录天数为：" + UserInfoModel.inst.LoginCount);

                    LoginModel.inst.IsLogined = true;
                    mCallback(true);
                }
                else if (resultMark.Equals("login_ok"))
                {
                    if (msg.Value.Length > 3)
                        UserInfoModel.inst.LoginCount = Utils.StrToInt(msg.Value[3].getValueString());

                    Log.l("登录天数为：" + UserInfoModel.inst.LoginCount);

                    LoginModel.inst.IsLogined = true;
                    mCallback(true);
                }
                else if (resultMark.Equals("relogin_ok"))
                {
                    if (msg.Value.Length > 3)
                        UserInfoModel.inst.LoginCount = Utils.StrToInt(msg.Value[3].getValueString());

                    Log.l("登录天数为：" + UserInfoModel.inst.LoginCount);

                    LoginModel.inst.IsLogined = true;
                    mCallback(true);
                }
                else if (resultMark == "no_role")
                {
                    // no_role still sets IsLogined, but it reports false to the caller, unlike the
                    // success tags.
                    LoginModel.inst.IsLogined = true;
                    mCallback(false);
                }
                else
                {
                    tips(Lang.get("ScriptLang_715") + resultMark);
                }
                // Runs for every tag except create_role_ok that reaches this branch when msg is an
                // array of at least three items. It reads Value[1] and Value[2] as times.
                if (!(message.getValue("msg") is ErlString) && msg != null && msg.Value.Length > 2 && !resultMark.Equals("create_role_ok"))
                {
                    // Adds the whole seconds elapsed since the send to the server time. Example:
                    // the server sends 1000, the send was at realtime 50.0 and the reply arrives
                    // at 52.3, so (long)2.3 = 2 and loginServerTime = 1002. deviationTime keeps
                    // the truncated realtime of that moment as the reference point.
                    STime.loginServerTime = Utils.StrToLong(msg.Value[1].getValueString()) + (long)(Time.realtimeSinceStartup - mAccessTime);
                    STime.onlineTime = Utils.StrToLong(msg.Value[2].getValueString());
                    STime.deviationTime = (long)Time.realtimeSinceStartup;
                }
            }
        }
    }

    /// <summary>
    /// Shows an OK-only message box. When it is dismissed while GameNetTipsView is open, that
    /// view's ReleaseAndShowLogin(false) runs.
    /// </summary>
    private void tips(string str)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
        {
            btns = Lang.get("sure"),
            content = str,
            callback = (int type, object[] args) =>
            {
                if (BaseView.isShow<GameNetTipsView>())
                    BaseView.getView<GameNetTipsView>().ReleaseAndShowLogin(false);
            }
        });
    }

    /// <summary>
    /// m_callBack is assigned after Access. It is consumed only by onReceiveLoginDayCount, not by
    /// Read.
    /// </summary>
    public void OnGetLoginDayCount(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/get_time");
        Access(msg, new CallBack<ErlKVMessage>(onReceiveLoginDayCount));

        m_callBack = callBack;
    }

    /// <summary>
    /// Reads element 3 of the reply's msg array as a long into CreateRoleTime. It then runs
    /// m_callBack at most once and clears it, so a later reply does not repeat it.
    /// </summary>
    private void onReceiveLoginDayCount(ErlKVMessage msg)
    {
        ErlArray timeArray = msg.getValue("msg") as ErlArray;

        LoginModel.inst.CreateRoleTime = timeArray.Value[3].getValueString().ToLong();

        if (m_callBack != null)
            m_callBack();

        m_callBack = null;
    }
}
