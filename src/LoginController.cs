/*
 * Runs the login flow. A login request first makes sure a connection exists, then sends the login
 * and stores whether the account already has a role. When the login loading texture reports
 * loaded, the controller takes one of three paths: the SDK goods-list path, the trusteeship path,
 * or the enter path. Enter preloads the models of the saved PVE battle roles before
 * completeEnterGame. That step either starts the story and guide or creates a role with a random
 * name. MaxReadyCount gates enter, and mIsHaveRole carries the login result through every later
 * step.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LoginController : BaseController
{
    /// <summary>
    /// Set by onLoginResult and read later to choose between entering with the existing role and
    /// creating a new one.
    /// </summary>
    bool mIsHaveRole;
    /// <summary>
    /// Guards OnListenLogin so the "account" network handler is added only once per controller.
    /// </summary>
    bool mIsListenLogin;
    /// <summary>
    /// enter decrements this and returns early while it stays above zero, so it acts as a countdown
    /// of readiness signals.
    /// </summary>
    public int MaxReadyCount = 0;

    public LoginController()
        : base(typeof(LoginView), eEventName.LoginShow, eEventName.LoginClose)
    {
        SetModel<LoginModel>();
        // Registered at construction rather than in onShow, and onClose never removes it, so it
        // stays active for the controller's whole lifetime.
        GlobalEvent.add(eEventName.LoginLoadingTextureLoaded, onLoginLoadingTextureLoaded);
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        // Paired with the RemoveEvent in onClose, which checks for a null view because the view
        // may already be gone.
        view.AddEvent(eEventName.Login, onLogin);
        GlobalEvent.dispatch(eEventName.BattleUIClose);
    }

    protected override void onClose(params object[] args)
    {
        if (null != view) view.RemoveEvent(eEventName.Login, onLogin);
        base.onClose(args);
    }

    void onLogin(params object[] args) {
        // A nonzero connection status is treated as not connected, so the login is sent from
        // getInstance's callback; status zero sends at once.
        if (ConnectManager.manager().getConnectStatus(GameNetBase.Ip, GameNetBase.Port) != 0) {
            ConnectManager.manager().getInstance(GameNetBase.Ip, GameNetBase.Port, () => {
                sendLoginMsg(args);
            });
        } else {
            sendLoginMsg(args);
        }
    }

    void sendLoginMsg(params object[] args) {
        // Two argument shapes are accepted: a server info plus a login server info (the SDK route,
        // which passes the device id and an empty string), or a single URL string.
        if (args.Length > 1) {
            SDK_ServerListInfo _serverInfo = ((SDK_ServerListInfo)args[0]);
            SDK_LoginServerInfo _loginInfo = ((SDK_LoginServerInfo)args[1]);
            getNet<LoginNet>().Access(_loginInfo.loginUrl, _serverInfo.sid, SDKHandler.inst.AppInfo.deviceId, "", onLoginResult);
        } else {
            string sUrl = (string)args[0];
            getNet<LoginNet>().Access(sUrl, onLoginResult);
        }
    }

    void onLoginResult(bool isHaveRole)
    {      
        // Stored before the view is notified so the later texture-loaded or goods-list handlers
        // can read it.
        mIsHaveRole = isHaveRole;
        LoginView view = GetView<LoginView>();
        if (null != view) {
            view.OnLoginHandle();
        }
    }

    void onLoginLoadingTextureLoaded(params object[] args)
    {
        if (null != args && args.Length > 0)
        {
            sceneLodingType _sceneLodingType = (sceneLodingType)args[0];

            if (_sceneLodingType == sceneLodingType.typeLogin)
            {
                // Branching is deferred by 0.1 seconds; in SDK mode the same branching happens in
                // onGetSdkGoodsList instead.
                SetTimeout.add(0.1f, () => {
                    if (Main.inst.IsUseSDK) {
                        SDKHandler.inst.AddEvent(eSDKEvent.GetGoodListSuccess, onGetSdkGoodsList, true);
                        SDKHandler.inst.SendMsg("getGoodsList");
                    } else {
                        if (isTrusteeship) {
                            GetView<LoginView>().Trusteeship();
                        } else {
                            if (mIsHaveRole) {
                                // With the count at 1, enter decrements it to 0 and proceeds once
                                // user info and the login day count have arrived.
                                MaxReadyCount = 1;
                                SDKHandler.inst.SendBIStep(eBIStep.login_aoto_enter, null);
                                InitUserData();
                            }
                            else {
                                enter();
                            }
                        }                        
                    }
                });
               
            }
        }
    }

    /// <summary>
    /// Runs a chain of steps: it bumps the model's login counter, fetches user info, then the login
    /// day count, and only then calls enter.
    /// </summary>
    private void InitUserData() {
        LoginModel.inst.m_loginCount++;
        Log.l("InitUserData");
        GameNetBase.getNet<UserInfoNet>().GetUserInfo(() => {
            GameNetBase.getNet<LoginNet>().OnGetLoginDayCount(enter);
        });
    }

    private void enter() {
        // Example: from 1 it drops to 0 and continues; from 0 (the new-role path) it drops to -1
        // and also continues; only a starting value of 2 or more returns here.
        MaxReadyCount--;
        if (MaxReadyCount > 0) return;
        if (!string.IsNullOrEmpty(UserInfoModel.inst.Uid))
        {
            string _battleRolesSidsString = PlayerPrefs.GetString(UserInfoModel.inst.Uid + "_battleRolesSids_PVE");
            // A missing key gives an empty string, and splitting it yields one empty element,
            // which the second check below catches.
            string[] _sids = _battleRolesSidsString.Split(',');
            if (_sids.Length == 0 || _sids[0].Equals(""))
                completeEnterGame();
            else
            {
                // This counter is shared by all the load callbacks; completeEnterGame runs when
                // the number of finished loads reaches the number of saved ids.
                int completeCount = 0;
                for (int i = 0; i < _sids.Length; i++) {
                    RoleConfig _roleConfig = Config.getConfig("RoleConfig")[_sids[i]] as RoleConfig;
                    AssetsCachePool.Load(null, Paths.getModelPath(_roleConfig.modelResName), (cacheInfoData, args) => {
                        completeCount++;
                        if (completeCount >= _sids.Length)
                            completeEnterGame();
                    });
                }
            }
        }
        else
            completeEnterGame();        
    }
        
    void completeEnterGame() {
        // An existing role goes straight to the guide and main UI; otherwise a role is created,
        // and onCreateResult continues the flow.
        if (mIsHaveRole) {
            OnGuide();           
        } else {           
            string randomName = GameUtils.GetRandomRoleName();
            GameNetBase.getNet<CreateRoleNet>().Access(randomName, onCreateResult);
        }
    }

    void onGetSdkGoodsList(params object[] args) {
        ReChargeModel.Inst.goods_list = args[0] as List<Json_Goods>;
        SDKManager.inst.SendMsg("gameStepInfo", "21");
        // The handler removes itself after the first goods list, then applies the same
        // trusteeship, existing-role or enter branching as the texture-loaded handler.
        SDKHandler.inst.RemoveEvent(eSDKEvent.GetGoodListSuccess, onGetSdkGoodsList);
        Log.l("get Goods List Successfully.");
        if (isTrusteeship) {
            GetView<LoginView>().Trusteeship();
        }
        else 
        {
            if (mIsHaveRole)
            {
                MaxReadyCount = 1;
                SDKHandler.inst.SendBIStep(eBIStep.login_aoto_enter, null);
                InitUserData();
            }
            else
            {
                enter();
            }
            
        }
        
    }


    void onCreateResult(bool isOk, string status)
    {
        // On failure the server status is shown in a message box and the login view is hidden. On
        // success, user info is refreshed, "createRole" is reported to the SDK with the current
        // unix time, and the login day count leads into OnGuide.
        if (!isOk) {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() { 
                btns = Lang.get("sure"), 
                content = status 
            });
            GetView<LoginView>().Hide();
        } else {
            GameNetBase.getNet<UserInfoNet>().GetUserInfo(()=> {
                SDKHandler.inst.SendMsg("createRole", UserInfoModel.inst.Uid, UserInfoModel.inst.Nickname, UserInfoModel.inst.ServerSid,
                  UserInfoModel.inst.ServerName, STime.getNowUnixTime().ToString());
                GameNetBase.getNet<LoginNet>().OnGetLoginDayCount(OnGuide);
            }); 
        }
    }
    
    void OnGuide()
    {
        OnListenLogin();
        SDKHandler.inst.SendSDKUserInfo();        
        // With more than one story id, the main UI appears after 2 seconds. Otherwise "GameStory1"
        // plays, and its callback either runs the login guide or closes login and shows the main
        // UI; this happens only when the movies view exists.
        if (GameStoryManager.s_instance.m_sidList.Count > 1)
        {
            SetTimeout.add(2.0f, ()=> {
                GlobalEvent.dispatch(eEventName.MainUIShow);
            });
        }
        else
        {
            MoviesView moviesView = Facade.getModuleView<MoviesController, MoviesView>();
            if (null != moviesView)
            {
                moviesView.m_callBack = () =>
                {
                    if (GuideModel.RUN_GUIDE) {
                        SDKHandler.inst.SendBIStep(eBIStep.guide_start, null);
                        GetView<LoginView>().AddSceneEvent();
                        GlobalEvent.dispatch(eEventName.GuideForLogin, new CallBack(() =>
                        {
                            GlobalEvent.dispatch(eEventName.LoginClose);
                            GlobalEvent.dispatch(eEventName.MainUIShow);
                        }));
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.LoginClose);
                        GlobalEvent.dispatch(eEventName.MainUIShow);
                    }
                    
                };
                moviesView.OnPlay("GameStory1", 0.01f, true);
            }
        }

    }

    /// <summary>
    /// The "account" listener is registered only on the first call.
    /// </summary>
    public void OnListenLogin()
    {
        if (mIsListenLogin) return;
        mIsListenLogin = true;
        //监听被踢号通知，当游戏切到后台时被挤。
        GlobalNet.addEvent("account", (ErlKVMessage _msg, Connect _connect) =>
        {
            if (_msg != null)
            {
                ErlType _type = _msg.getValue("msg");
                string msgKey = _type.getValueString();
                // Only "offline" and "trust" react. The game is paused through timeScale 0, a
                // top-depth box shows the text under "tips_" plus the key, with a title only for
                // offline, and all connections are closed. Confirming the box releases the game
                // and returns to login.
                if (msgKey.Equals("offline") || msgKey.Equals("trust"))
                {
                    Time.timeScale = 0;
                    MessageBoxInfo item = new MessageBoxInfo();
                    item.btns = Lang.get("sure");
                    item.content = Lang.get("tips_" + msgKey);
                    if (_type.getValueString().Equals("offline")) item.title = Lang.get("tips_warring");
                    item.maxDepth = true;
                    item.callbackRt = (data, d) =>
                    {
                        Facade.getModuleView<GameNetTipsController, GameNetTipsView>().ReleaseAndShowLogin(false);
                        return false;
                    };
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, item);
                    ConnectManager.manager().closeAllConnects();
                }
            }
        }, false);
    }


    /// <summary>
    /// Static, so it is shared by every instance. When true, both the texture-loaded and goods-list
    /// handlers hand off to the view's Trusteeship instead of entering.
    /// </summary>
    public static bool isTrusteeship = false;
}
