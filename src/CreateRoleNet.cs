/*
 * Sends the create-role request with an optional nickname and maps the server's status code either
 * to the caller's callback or to a message box.
 */
using UnityEngine;

/// <summary>
/// 创建角色
/// </summary>
public class CreateRoleNet : GameNetBase
{
    /// <summary>
    /// Stored after Access and used by Read; while it is null, Read does nothing beyond base
    /// handling.
    /// </summary>
    private CallBack<bool, string> mCallback;

    public void Access(string nickname, CallBack<bool, string> callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/create_role");
        // A null or empty nickname leaves out the name field.
        if (!string.IsNullOrEmpty(nickname))
        {
            msg.addValue("name", new ErlString(nickname));
        }
        msg.addValue("style", new ErlString("1"));  // 性别飞强调不需要
        Access(msg);
        mCallback = callback;
    }

    public override void Read(ErlKVMessage value)
    {
        base.Read(value);
        var rMsg = value.getValue("msg") as ErlArray;
        // The first element of the reply is the status code.
        string ret = rMsg.Value[0].getValueString();
        if (mCallback != null)
        {
            if ("ok" == ret)
            {
                // 创建成功，添加今天第一次创建角色
                if (rMsg.Value.Length > 1)
                {
                    // An optional second element holds the login count.
                    UserInfoModel.inst.LoginCount = Utils.StrToInt(rMsg.Value[1].getValueString());
                    Log.l("登录天数为：" + UserInfoModel.inst.LoginCount);
                }
                mCallback(true, ret);
            }
            else
            {
                if (ret == "exist")
                {
                    // "exist" passes the raw code, while "already_create_role" passes localized
                    // text instead.
                    mCallback(false, ret);
                }
                else if(ret == "already_create_role")
                {
                    mCallback(false, Lang.get("ScriptLang_701"));
                }
                else if (ret.Equals("have_mask_word"))
                {
                    // A forbidden-word error shows a box and never runs the callback, so the
                    // caller gets no result.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        title = "",
                        content = Lang.get("changeUserNameMaskWord"),//输入内容非法
                        btns = Lang.get("sure")
                    });
                }
                else if (ret != "name_length_err")
                {
                    // "name_length_err" is ignored with no message; any other code is shown raw in
                    // a generic box.
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                    {
                        title = "Error",
                        content = ret,
                        btns = "Ok"
                    });
                }
            }
        }
    }
}
