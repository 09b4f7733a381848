/*
 * Holds login state: the server lists, the chosen server name, the login count and the creation
 * time. It also maps a server name to a display state or a tip by scanning listServer for an exact
 * name match.
 */
using System.Collections.Generic;


public class LoginModel : BaseModel {
    public string MaintainNoticeStr;
    public static LoginModel inst {
        get {
            return Facade.getModuleModel<LoginController, LoginModel>();
        }
    }
    //是否是已登录过的账号
    public bool IsLogined = false;
    public int m_loginCount = 0;
    public long CreateRoleTime = 0;

    public List<SDK_ServerListInfo> listServer;

    public List<SDK_ServerListInfo> nearServer;

    /// <summary>
    /// Starts at the end member of the enum until something assigns a real state.
    /// </summary>
    public Def.eOutLineType m_cuurentOutLineType = Def.eOutLineType.end;

    public string ServerName = "";

    /// <summary>
    /// Precedence: a closed server is gray; if open, hot is red, then new is green, otherwise
    /// yellow. A name that is null, empty or not found stays gray. Example: a server that is open,
    /// hot and new returns "red".
    /// </summary>
    public string GetServerState(string name)
    {
        string _serverState=  "gray";

        Log.l("name", name);
        if (string.IsNullOrEmpty(name) || listServer == null) {
            if (string.IsNullOrEmpty(name)) {
                Log.error("服务器名字为空");
            }
            if (listServer == null) {
                Log.error("服务器列表为空");
            }
            return _serverState;
        }
        for (int i = 0 ; i < listServer.Count ; ++i) {
            if (listServer[i].name.Equals(name)) {
                if (listServer[i].isOpen) {
                    if (listServer[i].isHot) {
                        _serverState = "red";
                    }
                    else if(listServer[i].isNew) {
                        _serverState = "green";
                    }
                    else
                    {
                        _serverState = "yellow";
                    }
                } else {
                    _serverState = "gray";
                }
                break;
            }
        }
        Log.l("服务器状态",_serverState);
        return _serverState;
    }

    /// <summary>
    /// Here new wins over hot, and closed is checked last, the reverse of GetServerState. An open
    /// server that is neither new nor hot returns empty strings. The loop does not stop at a match,
    /// so a later entry with the same name can overwrite the result.
    /// </summary>
    public string GetServerTip(string name,out string tipSp) {
        tipSp = string.Empty;
        string tip = string.Empty;
        if (string.IsNullOrEmpty(name) || listServer == null) return tip;
        for (int i = 0 ; i < listServer.Count ; ++i) {
            if (listServer[i].name.Equals(name)) {
                if (listServer[i].isNew) {
                    tip = "NEW";
                    tipSp = "newTip";
                } else if (listServer[i].isHot) {
                    tip = Lang.get("ScriptLang_371");
                    tipSp = "hotTip";
                } else if (!listServer[i].isOpen) {
                    tip = Lang.get("LoginView_tips7");
                    tipSp = "grayTip";
                }
            }
        }
        return tip;
    }


    public bool CheckSever(string sName)
    {
        // If no name matches, the result is the isOpen value of this freshly constructed object,
        // so its default decides what unknown names return.
        SDK_ServerListInfo mSInfo = new SDK_ServerListInfo();

        // The list is read through the static inst accessor rather than this instance.
        if(LoginModel.inst.listServer == null)
        return false;

        for (int i = 0; i < LoginModel.inst.listServer.Count; i++)
        {
            if (LoginModel.inst.listServer[i].name.Equals(sName))
            {
                mSInfo = LoginModel.inst.listServer[i];
                break;
            }
        }
        return mSInfo.isOpen;
    }

}
