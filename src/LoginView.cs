/*
 * Drives the login screen. Awake caches widgets and leaves the form hidden and inert. OnShow
 * restores the saved account and server, wires the buttons and starts login, either from a bundled
 * test list or through SDKHandler messages whose success events chain user login, server list and
 * maintenance notice requests. The resulting LoginModel.inst.listServer feeds a picker that pages
 * servers by ten, and the chosen name is resolved back to a list entry when Play is pressed. Play
 * either dispatches Login with the typed username or asks the SDK to log into the server and
 * dispatches Login with its reply. After login, OnLoginHandle rewrites stage-dependent config
 * tables and shows the hero loading panel, whose progress bar scene events advance until the main
 * UI or the scene entry closes it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Most fields are widget references resolved by hierarchy path in Awake; the rest carry login
/// state between the SDK callbacks, the server picker and the Play button.
/// </summary>
public class LoginView : BaseView
{
    /// <summary>
    /// Written by analyzeIP as a side effect, or from the editor inputs when trusteeship is on, and
    /// copied into GameNetBase on the direct-login path of onClickPlay.
    /// </summary>
    private string ip;
    private int port;
    /// <summary>
    /// Set only by SetTrusteeshipState and Trusteeship; in the editor it makes Play connect to the
    /// typed IP and port instead of the address of a listed server.
    /// </summary>
    private bool isTrusteeship = false;
    /// <summary>
    /// Rebuilt by splitServer each time the picker opens: keys are page numbers as strings ("1",
    /// "2", ...), each page holding up to ten servers in ascending sid order.
    /// </summary>
    private Dictionary<string, List<SDK_ServerListInfo>> serverDic = new Dictionary<string, List<SDK_ServerListInfo>>();
    /// <summary>
    /// Servers flagged isNew with a non-empty name, also rebuilt by splitServer and shown under the
    /// "recommend" tab.
    /// </summary>
    private List<SDK_ServerListInfo> recommendServerList = new List<SDK_ServerListInfo>();

    private UIPanel mPanel;

    private FUIButton UI_Play;
    private UIInput UI_Username;
    private FUILabel UI_Version;
    private Transform Content;

    //-------server-------
    private Transform Server;
    public Transform m_loadingContent;
    private FUIProgress m_FProgress;
    /// <summary>
    /// Cleared again when the SDK server login fails or the trusteeship box is confirmed, so the
    /// next Play restarts SDK user login instead of contacting a server.
    /// </summary>
    private bool isLogin = false; //SDK登陆回调成功
    /// <summary>
    /// Incremented for each SDK server-login request in onClickPlay; a success listener acts only
    /// if its captured number still equals this field, so replies to superseded requests are
    /// ignored.
    /// </summary>
    private int loginServerSeq = 0;
    //人物动画
    public LoadingHeroShow mHeroShow;
    private GameObject m_LoadingHeroShowRoot;

    private UISprite m_serverState;
    private FUIButton m_chooseServer;
    private FUILabel UI_ServerName;
    private FUIButton mChangeUserBtn;

    private FUIButton UI_MultiLangBtn;
    //----------------------
    //跳过登录服
    private GameObject mTrusteeship;
    private UIInput mInputIP;
    private UIInput mInputPort;
    //----------------------

    private Transform ChooseServer;
    private UIGrid ServerList;
    private UIScrollView ServerContentView;
    /// <summary>
    /// Start position of the server scroll view, restored on every tab switch so each new list
    /// starts from the same place.
    /// </summary>
    private Vector3 ServerContentViewPos;
    private UITable ServerContentList;
    private Transform SeverTemp;
    private Transform ContentTemp;
    private Transform nearContentTemp;
    private FUIButton mCloseBtn;
    private Transform UserHead;

    /// <summary>
    /// Resolves widgets by path and leaves the screen inert: Play and choose-server disabled, form
    /// and loading content hidden, and the panel alpha off until Start. All connections are closed
    /// here, so the login flow begins with none open.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mPanel = gameObject.GetComponent<UIPanel>();
        UserHead = ViewInfo.TransfDic["UserHead"];
        Content = transform.Find("Content/Content");
        Server = Content.Find("Server");
        UI_MultiLangBtn = find<FUIButton>(Content, "LanguageBtn");
        UI_Play = find<FUIButton>(Content, "Play");
        UI_Play.isEnabled = false;
        UI_Version = find<FUILabel>(Content, "Version");
        UI_Username = find<UIInput>(Content, "Input");
        m_serverState = find<UISprite>(Server, "state");
        m_chooseServer = find<FUIButton>(Server, "choose");
        m_chooseServer.isEnabled = false;
        UI_ServerName = find<FUILabel>(Server, "name");
        Content.gameObject.SetActive(false);
        m_loadingContent = transform.Find("Content/LoadingContent");
        m_FProgress = find<FUIProgress>(m_loadingContent, "FProgress");
        m_loadingContent.gameObject.SetActive(false);
        LevelModel.isGetStageExtraData = true;
        m_LoadingHeroShowRoot = transform.Find("Content/LoadingHeroInfo").gameObject;
        // Switching the hero root on and then off gives its components their first activation
        // while it stays hidden until SetHeroShow opens it.
        m_LoadingHeroShowRoot.SetActive(true);
        m_LoadingHeroShowRoot.SetActive(false);
        mChangeUserBtn = find<FUIButton>(Content, "ChangeUser");
        // This lookup replaces the LanguageBtn result above, so the handler set in OnShow goes to
        // the MultiLangBtn child.
        UI_MultiLangBtn = find<FUIButton>(Content, "MultiLangBtn");

        ChooseServer = transform.Find("Content/ChooseServer");
        SeverTemp = ChooseServer.Find("SeverTemp");
        ContentTemp = ChooseServer.Find("ContentTemp");
        nearContentTemp = ChooseServer.Find("nearContentTemp");
        ServerList = find<UIGrid>(ChooseServer, "ServerList/Grid");
        ServerContentView = find<UIScrollView>(ChooseServer, "ServerContentList");
        ServerContentViewPos = ServerContentView.transform.localPosition;
        ServerContentList = find<UITable>(ChooseServer, "ServerContentList/Table");
        mCloseBtn = find<FUIButton>(ChooseServer, "Close");
        // The trusteeship inputs are looked up only in the editor; every later use of
        // mTrusteeship, mInputIP and mInputPort sits behind the same Application.isEditor check.
        if (Application.isEditor)
        {
            mTrusteeship = Content.Find("Trusteeship").gameObject;
            mInputIP = find<UIInput>(mTrusteeship.transform, "InputIP");
            mInputPort = find<UIInput>(mTrusteeship.transform, "InputPort");
        }

        // Short tween for ordinary updates; SetHeroShow, onShowMainUIView and SetProgress change
        // TweenTime later.
        m_FProgress.TweenTime = 0.5f;
        m_FProgress.TweenIgnoreTimeScale = false;
        ConnectManager.manager().closeAllConnects();
        //新界面
        transform.Find("Content/Content/Play").Find("Texture").GetComponent<FUITexture>().load("LoginView/font_goto");
        transform.Find("Content/Content/Logo").GetComponent<FUITexture>().load("LoginView/logo");
        // The matching Finish call is made in OnShow, inside the callback that runs once the login
        // background texture has loaded.
        SetManuallyFinish();

        // The panel stays invisible until Start turns AlphaVisible back on.
        UIPanel up = gameObject.GetComponent<UIPanel>();
        up.AlphaVisible = false;
    }
    
    /// <summary>
    /// Makes the panel visible, deferred to AsyncCombiner's completion when one exists, and hides
    /// the login effect in Windows or macOS editors when FGame.isDebug is off.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel up = gameObject.GetComponent<UIPanel>();
                up.AlphaVisible = true;
            });
        }
        else
        {
            UIPanel up = gameObject.GetComponent<UIPanel>();
            up.AlphaVisible = true;
        }
        if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) && !FGame.isDebug)
        {
            find("Content/Content/Effect").SetActive(false);
        }
    }
    
    /// <summary>
    /// Runs each time the view is shown: wires buttons and listeners, restores saved names, and
    /// chooses between two start paths by MainGame.inst.InitIndex. That field is reset to -1 at the
    /// end, so only a show with InitIndex set takes the delayed login path; any other show gets the
    /// FailReconnect box, whose button starts login.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();

        if (Application.isEditor)
        {
            mTrusteeship.SetActive(false);
        }
        m_chooseServer.OnClickCallback = OnClickList;
        mCloseBtn.OnClickCallback = OnCloseList;
        UI_MultiLangBtn.OnClickCallback = this.OnClickMultiLang;
        // Restores the last username and server name saved by a successful Play; the empty default
        // leaves no server preselected.
        UI_Username.value = PlayerPrefs.GetString("F_TempUserName", "");
        LoginModel.inst.ServerName = UI_ServerName.text = PlayerPrefs.GetString("F_TempServer", "");
        UI_Play.isEnabled = false;

        UI_Play.OnClickCallback = onClickPlay;
        UI_Username.limitNameBytes = true;

        // The username field is visible only in an editor or without the SDK, the same condition
        // under which onClickPlay dispatches Login with the typed name.
        UI_Username.gameObject.SetActive((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) || !Main.inst.IsUseSDK);
        UI_Version.text = Main.inst.Version;

        //这里增加退出后台返回判断
        if (MainGame.inst.InitIndex != -1)
        {
            this.gameObject.transform.Find("Content/OpeninAmimation").gameObject.SetActive(false);
            // Login starts half a second later; the state sprite is looked up only after
            // sendSDKLogin returns, which on the non-SDK path has already built the test list.
            SetTimeout.add(0.5f, () =>
            {
                sendSDKLogin();
                m_serverState.spriteName = LoginModel.inst.GetServerState(UI_ServerName.text);
            });
            Content.gameObject.SetActive(true);
            Audio.PlayMusic("login", Def.AudioSoundType.UI.GetHashCode());

        }
        else
        {
            UI_Play.isEnabled = true;
            Content.gameObject.SetActive(true);
            this.gameObject.transform.Find("Content/OpeninAmimation").gameObject.SetActive(false);

            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { content = Lang.get("FailReconnect"), btns = Lang.get("sure"), tag = "MessageBox", zPos = -500, maxDepth = true, callback = (type, args) =>
            {
                this.sendSDKLogin();
                m_serverState.spriteName = LoginModel.inst.GetServerState(UI_ServerName.text);
            }});
        }

        // Reset, so the next OnShow takes the reconnect-failure branch unless InitIndex is set
        // again.
        MainGame.inst.InitIndex = -1;
        mChangeUserBtn.OnClickCallback = this.ChangeLoginInfoEvent;

        //监听
        AddEventListenerTarget(GlobalEvent.inst, eEventName.ViewShow, new GameEventHandler(onShowMainUIView));
        AddEventListenerTarget(GlobalEvent.inst, eEventName.LoginLoadingTextureLoaded, new GameEventHandler(onLoginLoadingTextureLoaded), true, true);
        // Connection failure and disconnect both re-enable Play, which onClickPlay disabled, so
        // the user can try again.
        AddEventListenerTarget(GlobalEvent.inst, eYKNetEvent.ConnectFail, new GameEventHandler(onConnectComplete));
        AddEventListenerTarget(GlobalEvent.inst, eYKNetEvent.Disconnect, new GameEventHandler(onConnectComplete));
        FUITexture _bg = Content.Find("Bg").GetComponent<FUITexture>();
        // The callback fixes the background to 1280 by 1280 and calls Finish, completing the
        // manual finish requested in Awake.
        _bg.load("BgTexture/bg_login", () =>
        {
            _bg.width = _bg.height = 1280;
            Finish();
        }, true);
    }
    /// <summary>
    /// Instantiates the language window prefab from Resources and parents it next to this view,
    /// keeping its local transform values.
    /// </summary>
    private void OnClickMultiLang(GameObject go)
    {
        go = GameObject.Instantiate(Resources.Load<GameObject>("SystemResMultiLangWindow"));
        go.transform.SetParent(transform.parent, false);
    }
    
    /// <summary>
    /// Handler for both ConnectFail and Disconnect; it only gives Play back.
    /// </summary>
    private void onConnectComplete(object[] args)
    {
        Log.l("onConnectComplete", UI_Play.isEnabled);
        UI_Play.isEnabled = true;
    }
    
    /// <summary>
    /// Handles every ViewShow event; the four battle configs are requested through Config.getConfig
    /// each time, and only a MainUIView showing fills the bar to 100 over half a second.
    /// </summary>
    private void onShowMainUIView(object[] args)
    {
        Config.getConfig<BattleSystem.BattleSceneConfig>();
        Config.getConfig<BattleSystem.BattlePropAdditionalConfig>();
        Config.getConfig<BattleSystem.BattleRoleConfig>();
        Config.getConfig<BattleSystem.BattleSkillConfig>();
        
        if (args[0] is MainUIView)
        {
            //进度条满，然后延时关闭自己
            m_FProgress.TweenTime = 0.5f;
            m_FProgress.SetValue(100);
        }
    }
    
    private void onConnectFail(object[] args)
    {
    }
    
    /// <summary>
    /// Fills the bar to 100 and delays the real close by one second, so the full bar stays on
    /// screen for that second.
    /// </summary>
    protected override void OnClose()
    {
        m_FProgress.SetValue(100);
        DelayRun(1f, base.OnClose);
    }
    
    public override void Close()
    {
        base.Close();
    }
    
    /// <summary>
    /// Without the SDK, builds LoginModel.inst.listServer from the bundled text asset and marks the
    /// user as logged in at once; with the SDK, it sends "loginEx" and continues in
    /// onSDKLoginUserSuccess. Either way the choose-server button is enabled on return.
    /// </summary>
    public void sendSDKLogin()
    {
        //SDK测试用的
        if (!Main.inst.IsUseSDK)
        {
            // On this path the recharge goods list is filled from local ReChargeConfig data.
            CreateTempGoodsList();
            isLogin = true;
            LoginModel.inst.listServer = new List<SDK_ServerListInfo>();
            LoginModel.inst.nearServer = new List<SDK_ServerListInfo>();
            // Entries are separated by '#' after carriage returns are stripped; each entry is
            // parsed by Config.parseFConfig into key/value pairs.
            string[] list = Resources.Load<TextAsset>("LoginTestServersList").text.Replace("\r", "").Split('#');
            
            // SelectVersion chooses which column of each entry's '|'-separated ports is used; an
            // unset pref reads as 0.
            int index = PlayerPrefs.GetInt("SelectVersion");
            
            for (int i = 0; i < list.Length; i++)
            {
                try
                {
                    Dictionary<string, string> tempInfo = Config.parseFConfig(list[i], false);
                    
                    string[] ports = tempInfo["ports"].Split('|');
                    
                    // Example: entry i = 2 with ports "0|9001" and index 1 gets sid 10002 and port
                    // 9001; with index 0 its port is 0 and the check below drops it.
                    SDK_ServerListInfo info = new SDK_ServerListInfo
                    {
                        sid = 10000 + i,
                        port = ClassStaticEx.ToInt(ports[index]),
                        isOpen = true
                    };
                    // Entries whose chosen port is zero or negative are left out; an index past
                    // the end of ports throws and is caught below, dropping only this entry.
                    if (info.port > 0)
                    {
                        Type infoType = info.GetType();
                        
                        // Each parsed key that matches a public field name of SDK_ServerListInfo
                        // is assigned its string value by reflection; keys without a matching
                        // field are ignored.
                        foreach (var pair in tempInfo)
                        {
                            var field = infoType.GetField(pair.Key);
                            
                            if (field != null)
                            {
                                // Routing the value through an object and casting back keeps the
                                // reflected write even for a struct type, because SetValue changes
                                // the boxed copy.
                                object temp = info;
                                field.SetValue(temp, pair.Value);
                                info = (SDK_ServerListInfo)temp;
                            }
                        }
                        
                        // Example: entry 2 named "Alpha" with index 1 ends as "[2]Alpha_Patch"; an
                        // index above 2 adds no suffix.
                        if (index == 0)
                            info.name += "_Int";
                        else if (index == 1)
                            info.name += "_Patch";
                        else if (index == 2)
                            info.name += "_Release";
                        
                        info.name = "[" + i + "]" + info.name;
                        
                        LoginModel.inst.listServer.Add(info);
                    }
                }
                catch (Exception e)
                {
                    Log.error("Error Test login servers", i, e);
                }
            }
            
            // Test servers go through the same language exclusion as SDK lists, and Play is
            // enabled at once because no callback is awaited.
            LangExcludeServers();
            
            UI_Play.isEnabled = true;
        }
        else
        {
            SDKHandler.inst.SendBIStep(eBIStep.loginServerAct);
            
            // The user-login reply continues in onSDKLoginUserSuccess, which removes this listener
            // itself.
            SDKHandler.inst.AddEvent(eSDKEvent.LoginUserSuccess, new GameEventHandler(onSDKLoginUserSuccess), true);
            SDKHandler.inst.SendMsg("loginEx","", 1);
        }
        
        m_chooseServer.isEnabled = true;
    }
    
    /// <summary>
    /// Second step of the SDK chain: drops its own listener, records the BI step, sets isLogin and
    /// registers for the maintenance notice and the server list before requesting the list. The
    /// notice itself is requested later, in onSDKGetServerList.
    /// </summary>
    private void onSDKLoginUserSuccess(object[] args)
    {
        SDKHandler.inst.RemoveEvent(eSDKEvent.LoginUserSuccess, onSDKLoginUserSuccess);
        SDKHandler.inst.SendBIStep(eBIStep.loginUserCallback);
        Log.l("Login in Successfully.");
        isLogin = true;
        
        SDKHandler.inst.AddEvent(eSDKEvent.GetMaintainNoticeSuccess, new GameEventHandler(OnGetMainSuccess), true);

        SDKHandler.inst.AddEvent(eSDKEvent.GetServerListSuccess, new GameEventHandler(onSDKGetServerList),true);
		SDKHandler.inst.AddEvent(eSDKEvent.GetServerListFailed, new GameEventHandler(onSDKGetServerListFailed));
        SDKHandler.inst.SendMsg("getServerList");
    }
    
    /// <summary>
    /// Stores the notice as received, or an empty string when args is null, then shows part of it
    /// depending on Main.inst.HaveUpdateRes; the text is read as '#'-separated parts, a flag first
    /// and the message second.
    /// </summary>
    void OnGetMainSuccess(params object[] args)
    {
        string str = "";
        if (args != null)
            str = (string)args[0];

        LoginModel.inst.MaintainNoticeStr = str;

        //服务器将海外维护改写进热更脚本中，可以进行维护修改
        if (Main.inst.HaveUpdateRes)
        {
            Main.inst.HaveUpdateRes = false;

            if (!string.IsNullOrEmpty(str))
            {
                string[] strArr = str.Split('#');
                string tempStr = strArr.Length > 1 ? strArr[1] : str;

                GlobalEvent.dispatch(eEventName.LoginDeclarationShow, tempStr);
            }
        }
        else
        {
            //非海外的维护方式，通过SDK进行维护服务器
            if (!string.IsNullOrEmpty(str))
            {
                string[] strArr = str.Split('#');
                if (strArr.Length > 1)
                {
                    if (!strArr[0].Equals("0"))
                        GlobalEvent.dispatch(eEventName.LoginDeclarationShow, strArr[1]);
                }
            }
        }
    }
    
    /// <summary>
    /// Re-enables choose-server after two yielded frames. It is started whenever the form returns
    /// (list arrival, server selection, closing the picker), and Hide stops it through
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator WiatTime()
    {
        yield return null;
        yield return null;
        m_chooseServer.isEnabled = true;
    }

    /// <summary>
    /// Handles the list reply: args[0] is the full list and args[1] the recent-login list, and an
    /// argument of another type becomes null through 'as'. The maintenance notice request is sent
    /// from here, so it always follows a successful list.
    /// </summary>
    private void onSDKGetServerList(object[] args)
    {
        UI_Play.isEnabled = true;
        m_chooseServer.isEnabled = true;
        StartCoroutine(WiatTime());
        SDKHandler.inst.SendMsg("getMaintainNotice");

        SDKHandler.inst.RemoveEvent(eSDKEvent.GetServerListSuccess, onSDKGetServerList);
        SDKHandler.inst.RemoveEvent(eSDKEvent.GetServerListFailed, onSDKGetServerListFailed);
        SDKHandler.inst.SendBIStep(eBIStep.getServerListCallback);
        Log.l("Get ServerList Successfully.");
        LoginModel.inst.listServer = args[0] as List<SDK_ServerListInfo>;
        LoginModel.inst.nearServer = args[1] as List<SDK_ServerListInfo>;
        
        LangExcludeServers();
        
        if(LoginModel.inst.nearServer != null)
        {
            for (int j = 0; j < LoginModel.inst.nearServer.Count; j++)
            {
                Log.l("最近登录的服务器sid: " + LoginModel.inst.nearServer[j].sid);
                Log.l("最近登录的服务器名字: " + LoginModel.inst.nearServer[j].name);
            }
        }
        // A null or empty full list shows tips_noServerList and leaves the name label as it was.
        if (LoginModel.inst.listServer == null || LoginModel.inst.listServer.Count <= 0)
        {
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { 
                                                                    btns = Lang.get("sure"), 
                                                                    content = Lang.get("tips_noServerList"), 
                                                                    zPos = -500, 
                                                                    maxDepth = true, 
                                                                    tag = "MessageBox" });
        }
        else
        {
            // A saved server name is kept as is; only without one does the first entry of the list
            // become the selection.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("F_TempServer")))
            {
                LoginModel.inst.ServerName = 
                    UI_ServerName.text = 
                    PlayerPrefs.GetString("F_TempServer");
                m_serverState.spriteName = LoginModel.inst.GetServerState(UI_ServerName.text);
                Log.l("F_TempServer 不为空");
            }
            else
            {
                UI_ServerName.text = 
                    LoginModel.inst.listServer[0].name;
                LoginModel.inst.ServerName = UI_ServerName.text;
                m_serverState.spriteName = LoginModel.inst.GetServerState(UI_ServerName.text);
            }
        }
    }
    /// <summary>
    /// The failure reply shows a two-button box; a callback with type 1 sends getServerList again.
    /// </summary>
    private void onSDKGetServerListFailed(object[] args)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { 
                                                                btns = Lang.get("cancelOrSureSpace"), 
                                                                content = Lang.get("tips_getServerFailed"), 
                                                                title = Lang.get("tips_hint"), 
                                                                callback = (type, _args)=>{
                                                                        if (type == 1)
                                                                        {
                                                                            SDKHandler.inst.SendMsg("getServerList");
                                                                        }
                                                                    }, 
                                                                zPos = -500, 
                                                                maxDepth = true, 
                                                                tag = "MessageBox" });
    }
    
    //选择服务器
    private void OnClickList(GameObject go)
    {
        // The picker opens only when listServer has entries; it hides the form and rebuilds all
        // tabs on every opening.
        if (LoginModel.inst.listServer == null || LoginModel.inst.listServer.Count == 0) return;
        Content.gameObject.SetActive(false);
        ChooseServer.gameObject.SetActive(true);
        ShowList();
    }
    
    /// <summary>
    /// Sorts listServer by sid and cuts it into pages of ten, with j counting items in the current
    /// page and k holding its number; i == 0 creates page "1". Example: 25 servers give page "1"
    /// with the first ten, "2" with the next ten and "3" with the last five.
    /// </summary>
    private void splitServer()
    {
        serverDic.Clear();
        recommendServerList.Clear();
        
        // The model's list is replaced by the sorted copy, so later index-based lookups, such as
        // in onClickPlay, see sid order.
        LoginModel.inst.listServer = LoginModel.inst.listServer.OrderBy(s => s.sid).ToList();
        int j = 0;
        int k = 1;
        
        for (int i = 0; i < LoginModel.inst.listServer.Count; i++)
        {
            if (LoginModel.inst.listServer[i].isNew && !string.IsNullOrEmpty( LoginModel.inst.listServer[i].name))
            {
                recommendServerList.Add(LoginModel.inst.listServer[i]);
            }
            
            if (j == 10)
            {
                j = 0;
                k++;
                serverDic.Add(k.ToString(), new List<SDK_ServerListInfo> { LoginModel.inst.listServer[i] });
            }
            else
            {
                if (i == 0)
                {
                    serverDic.Add(k.ToString(), new List<SDK_ServerListInfo> { LoginModel.inst.listServer[i] });
                }
                else
                {
                    serverDic[k.ToString()].Add(LoginModel.inst.listServer[i]);
                }
            }
            j++;
        }
    }
    
    /// <summary>
    /// Page labels are built from the page number and the suffix text, which begins with the tens'
    /// 0: page 1 becomes "1-10 Servers", page 3 "21-30 Servers". The first Lang lookup is
    /// overwritten on the next line.
    /// </summary>
    private string getServerDicKey(int index)
    {
        string temp = Lang.get("ScriptLang_618");
        temp = (index.Equals(1) ? "" : (index - 1).ToString()) + "1-" + index + Lang.get("ScriptLang_619");
        return temp;
    }
    
    //选中服务器
    private void OnServerClick()
    {
        // Every tab toggle calls this on change, including when it turns off; only a toggle
        // turning on rebuilds the list, and its GameObject name selects the source: "near",
        // "recommend" or a serverDic page key.
        if (UIToggle.current.value)
        {
            // Old rows are removed and the scroll view's clip offset and position are reset before
            // new rows are added.
            Utils.clearChild(ServerContentList.transform);
            ServerContentView.ResetPosition();
            ServerContentView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
            ServerContentView.transform.localPosition = ServerContentViewPos;
            string tempText = UIToggle.current.name;
            if (tempText.Equals("near"))
            {
                // A null recent list leaves the cleared table empty and skips repositioning.
                if(LoginModel.inst.nearServer == null) return;
                
                for (int i = 0; i < LoginModel.inst.nearServer.Count; i++)
                {
                    if (!string.IsNullOrEmpty(LoginModel.inst.nearServer[i].name))
                    {
                        GameObject obj = NGUITools.AddChild(ServerContentList.gameObject, nearContentTemp.gameObject);
                        obj.name = LoginModel.inst.nearServer[i].name;
                        obj.SetActive(true);

                        // Each recent-server row shows the player's head, level and name from that
                        // server's userInfo; the level string is converted with Utils.StrToInt.
                        CommonUserHead head = this.GetWidgets<CommonUserHead>(UserHead, obj.transform.Find("Head"));
                        head.ShowUserHead(new UserInfo(GameUtils.GetUserIcon(LoginModel.inst.nearServer[i].userInfo.icon))
                        {
                            C_LvPos = new Vector3(42, 27),
                            C_Size = 0.8f,
                            C_lv = Utils.StrToInt(LoginModel.inst.nearServer[i].userInfo.lv)
                        });

                        find<FUILabel>(obj.transform, "name").setText(LoginModel.inst.nearServer[i].name);
                        find<FUILabel>(obj.transform, "username").setText(LoginModel.inst.nearServer[i].userInfo.name);
                        find<UISprite>(obj.transform, "state").spriteName = LoginModel.inst.GetServerState(LoginModel.inst.nearServer[i].name);
                        Transform tipTran = obj.transform.Find("tip");
                        tipTran.gameObject.SetActive(false);
                        string spriteName = string.Empty;
                        // GetServerTip returns the tip text and, through the out argument, its
                        // sprite name; the tip child is shown only when the text is non-empty.
                        string _text = LoginModel.inst.GetServerTip(LoginModel.inst.nearServer[i].name, out spriteName);
                        if (!string.IsNullOrEmpty(_text))
                        {
                            tipTran.gameObject.SetActive(true);
                            tipTran.GetComponent<UISprite>().spriteName = spriteName;
                            find<FUILabel>(tipTran, "val").setText(_text);
                        }

                        // Closed servers are grayed in label, background and all button states but
                        // still get SelectServer, which routes them to HandleShowTips.
                        if (!LoginModel.inst.nearServer[i].isOpen)
                        {
                            find<FUILabel>(obj.transform, "name").color = Color.gray;
                            obj.GetComponent<UISprite>().color = Color.gray;
                            obj.GetComponent<FUIButton>().defaultColor = Color.gray;
                            obj.GetComponent<FUIButton>().hover = Color.gray;
                            obj.GetComponent<FUIButton>().pressed = Color.gray;
                            find<FUILabel>(tipTran, "val").effectColor = Color.gray;
                        }

                        obj.GetComponent<FUIButton>().OnClickCallback = SelectServer;
                    }
                }
                ServerContentList.repositionNow = true;
            }
            else if (tempText.Equals("recommend"))
            {
                // Recommended rows get name, state and tip only; SelectServer still checks isOpen
                // when one is clicked.
                for (int i = 0; i < recommendServerList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(recommendServerList[i].name))
                    {
                        GameObject obj = NGUITools.AddChild(ServerContentList.gameObject, ContentTemp.gameObject);
                        obj.name = recommendServerList[i].name;
                        obj.SetActive(true);
                        find<FUILabel>(obj.transform, "name").setText(recommendServerList[i].name);
                        find<UISprite>(obj.transform, "state").spriteName = LoginModel.inst.GetServerState(recommendServerList[i].name);
                        obj.GetComponent<FUIButton>().OnClickCallback = SelectServer;

                        Transform tipTran = obj.transform.Find("tip");
                        tipTran.gameObject.SetActive(false);
                        string spriteName = string.Empty;
                        string _text = LoginModel.inst.GetServerTip(recommendServerList[i].name, out spriteName);
                        if (!string.IsNullOrEmpty(_text))
                        {
                            tipTran.gameObject.SetActive(true);
                            tipTran.GetComponent<UISprite>().spriteName = spriteName;
                            find<FUILabel>(tipTran, "val").setText(_text);
                        }
                    }
                }
                ServerContentList.repositionNow = true;
            }
            else
            {
                // Rows are added from the end of the page, so within a page the highest sid comes
                // first.
                for (int i = serverDic[tempText].Count - 1; i >= 0; i--)
                {
                    if (!string.IsNullOrEmpty(serverDic[tempText][i].name))
                    {
                        GameObject obj = NGUITools.AddChild(ServerContentList.gameObject, ContentTemp.gameObject);
                        obj.name = serverDic[tempText][i].name;
                        obj.SetActive(true);
                        find<FUILabel>(obj.transform, "name").setText(serverDic[tempText][i].name);
                        find<UISprite>(obj.transform, "state").spriteName = LoginModel.inst.GetServerState(serverDic[tempText][i].name);
                        Transform tipTran = obj.transform.Find("tip");
                        tipTran.gameObject.SetActive(false);
                        string spriteName = string.Empty;
                        string _text = LoginModel.inst.GetServerTip(serverDic[tempText][i].name, out spriteName);
                        if (!string.IsNullOrEmpty(_text))
                        {
                            tipTran.gameObject.SetActive(true);
                            tipTran.GetComponent<UISprite>().spriteName = spriteName;
                            find<FUILabel>(tipTran, "val").setText(_text);
                        }

                        if (!serverDic[tempText][i].isOpen)
                        {
                            find<FUILabel>(obj.transform, "name").color = Color.gray;
                            obj.GetComponent<UISprite>().color = Color.gray;
                            obj.GetComponent<FUIButton>().defaultColor = Color.gray;
                            obj.GetComponent<FUIButton>().hover = Color.gray;
                            obj.GetComponent<FUIButton>().pressed = Color.gray;
                            find<FUILabel>(tipTran, "val").effectColor = Color.gray;
                        }

                        obj.GetComponent<FUIButton>().OnClickCallback = SelectServer;
                    }
                }
                ServerContentList.repositionNow = true;
            }
        }
    }

    /// <summary>
    /// Removes the sids listed in ServerConfig under "exclude_&lt;LangType&gt;" ('|' separated)
    /// from both the full and the recent lists. The full list must be non-null here, or RemoveAll
    /// throws; a missing recent list is skipped.
    /// </summary>
    void LangExcludeServers()
    {
        string excludeServersStr;

        // Example: with LangType "en" and ServerConfig "exclude_en" = "3|7", servers with sid 3 or
        // 7 disappear from both lists; without that key nothing is removed.
        if (MainGame.inst.ServerConfig.TryGetValue("exclude_" + Main.inst.LangType, out excludeServersStr))
        {
            var excludeServers = new HashSet<string>(excludeServersStr.Split('|'));

            if (LoginModel.inst.nearServer != null)
                LoginModel.inst.nearServer.RemoveAll(item => excludeServers.Contains(item.sid.ToString()));
            LoginModel.inst.listServer.RemoveAll(item => excludeServers.Contains(item.sid.ToString()));
        }
    }
    
    //展示列表
    private void ShowList()
    {
        // Rebuilds the tab grid: two fixed tabs, "near" and "recommend", then one tab per
        // serverDic page, all sharing OnServerClick. "near" starts active when the recent list has
        // entries, otherwise "recommend" does.
        Utils.clearChild(ServerList.transform);
        Utils.clearChild(ServerContentList.transform);
        splitServer();
        
        GameObject anear = NGUITools.AddChild(ServerList.gameObject, SeverTemp.gameObject);
        anear.name = "near";
        anear.SetActive(true);
        find<FUILabel>(anear.transform, "label").setText(Lang.get("ScriptLang_620"));
        EventDelegate.Add(anear.GetComponent<UIToggle>().onChange, OnServerClick);
        
        GameObject arecommend = NGUITools.AddChild(ServerList.gameObject, SeverTemp.gameObject);
        arecommend.name = "recommend";
        arecommend.SetActive(true);
        find<FUILabel>(arecommend.transform, "label").setText(Lang.get("LoginView_tips8"));
        
        EventDelegate.Add(arecommend.GetComponent<UIToggle>().onChange, OnServerClick);
        if (LoginModel.inst.nearServer != null && LoginModel.inst.nearServer.Count > 0)
        {
            anear.GetComponent<UIToggle>().startsActive = true;
        }
        else
        {
            arecommend.GetComponent<UIToggle>().startsActive = true;
        }
        
        // Page tabs are named by position plus one, matching the keys splitServer creates, so
        // OnServerClick can index serverDic by the tab name.
        int count = serverDic.Values.Count;
        List<SDK_ServerListInfo>[] listArr = new List<SDK_ServerListInfo>[count];
        serverDic.Values.CopyTo(listArr, 0);
        //遍历元素，生成列表
        for (int i = count - 1; i >= 0; i--)
        {
            // Tabs are added from the last page down to page 1, each labelled through
            // getServerDicKey.
            List<SDK_ServerListInfo> list = listArr[i];
            GameObject obj = NGUITools.AddChild(ServerList.gameObject, SeverTemp.gameObject);
            obj.name = (i + 1).ToString();
            obj.SetActive(true);
            find<FUILabel>(obj.transform, "label").setText(getServerDicKey(i + 1));
            EventDelegate.Add(obj.GetComponent<UIToggle>().onChange, OnServerClick);
        }
        ServerList.repositionNow = true;
    }
    
    //选中服务器
    private void SelectServer(GameObject go)
    {
        // Matches the clicked row's GameObject name against listServer names. A closed server only
        // shows tips; an open one returns to the form with its name and state and saves the
        // current username.
        SDK_ServerListInfo listInfo = new SDK_ServerListInfo();
        for (int i = 0; i < LoginModel.inst.listServer.Count; i++)
        {
            if (LoginModel.inst.listServer[i].name.Equals(go.name))
            {
                listInfo = LoginModel.inst.listServer[i];
                break;
            }
        }

        if (!listInfo.isOpen)
        {
            HandleShowTips(listInfo);
        }
        else
        {
            Content.gameObject.SetActive(true);
            StartCoroutine(WiatTime());
            ChooseServer.gameObject.SetActive(false);
            UI_ServerName.text = go.transform.Find("name").GetComponent<FUILabel>().text;
            m_serverState.spriteName = LoginModel.inst.GetServerState(UI_ServerName.text);
            Log.l("3", UI_Username.label.text);
            PlayerPrefs.SetString("F_TempUserName", UI_Username.label.text);
        }
    }

    /// <summary>
    /// Tips appear only when showTips is set. Without the SDK, a non-null notOpenTips goes to the
    /// declaration view and a null one falls back to the "weihu" message box; with the SDK,
    /// notOpenTips is dispatched as it is.
    /// </summary>
    void HandleShowTips(SDK_ServerListInfo serverInfo)
    {
        if (serverInfo.showTips)
        {
            if (!Main.inst.IsUseSDK)
            {
                if (serverInfo.notOpenTips != null)
                {
                    GlobalEvent.dispatch(eEventName.LoginDeclarationShow, serverInfo.notOpenTips);
                    return;
                }
                
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = Lang.get("sure"), content = Lang.get("weihu") });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.LoginDeclarationShow, serverInfo.notOpenTips);
            }
        }
    }
    
    //关闭会集
    private void OnCloseList(GameObject go)
    {
        // Closing the picker restores the form without changing the selection; WiatTime re-enables
        // choose-server two frames later.
        Content.gameObject.SetActive(true);
        StartCoroutine(WiatTime());
        ChooseServer.gameObject.SetActive(false);
    }
    
    //解析
    private int analyzeIP(string name)
    {
        // Returns the index of the first server whose name equals name and copies its ip and port
        // into the fields; with no match the fields keep their previous values and -1 is returned.
        for (int i = 0; i < LoginModel.inst.listServer.Count; i++)
        {
            if (LoginModel.inst.listServer[i].name == name)
            {
                ip = LoginModel.inst.listServer[i].ip;
                port = LoginModel.inst.listServer[i].port;
                return i;
            }
        }
        return -1;
    }
    
    //点击开始游戏
    private void onClickPlay(GameObject go)
    {
        // Play stays disabled for the whole attempt and is given back only by the validation
        // failures here or by the connection failure and disconnect events.
        UI_Play.isEnabled = false;
        SetLoadingClose();

        //如果没有登录成功
        if (!isLogin && Main.inst.IsUseSDK)
        {
            SDKHandler.inst.SendMsg("loginEx","",1);
            //添加一个登录成功的监听事件，再去链接服务器
            SDKHandler.inst.AddEvent(eSDKEvent.LoginUserSuccess, onSDKLoginUserSuccess, true);

        }
        else
        {
            //判断服务器是否可用
            if (!LoginModel.inst.CheckSever(UI_ServerName.text))
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = Lang.get("sure"), content = Lang.get("weihu") });
                UI_Play.isEnabled = true;
                return;
            }

            // analyzeIP fills ip and port, which the direct-login path copies into GameNetBase
            // below.
            int index = analyzeIP(UI_ServerName.text);
            //进入登录服务器条件：信任登录服务器
            if (isTrusteeship)
            {
                if (Application.isEditor)
                {
                    // With trusteeship on in the editor, the typed IP and port replace the listed
                    // address and are saved for SetTrusteeshipState to restore; int.Parse throws
                    // on a non-numeric port.
                    ip = mInputIP.value;
                    port = int.Parse(mInputPort.value);
                    PlayerPrefs.SetString("Trusteeship_IP", mInputIP.value);
                    PlayerPrefs.SetString("Trusteeship_Port", mInputPort.value);
                    string ip_ = ip;
                    int port_ = port;
                    if (ip == null)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = "Sure", content = Lang.get("ScriptLang_373"), title = "" });
                        return;
                    }
                    if (mInputPort.value == null)
                    {
                        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = "Sure", content = Lang.get("ScriptLang_374"), title = "" });
                        return;
                    }
                    //添加一个信任的登录服到服务器列表里
                    LoginModel.inst.listServer.Add(new SDK_ServerListInfo { ip = ip_, name = "trust", port = port_ });
                }
            }
            if (isTrusteeship && Application.isEditor)
                index = LoginModel.inst.listServer.Count - 1;
            //从登录界面进入游戏界面
            if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) || !Main.inst.IsUseSDK)
            {
                GameNetBase.Ip = ip;
                GameNetBase.Port = port;
                if (UI_Username.value.Length <= 0)
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = "Sure", content = Lang.get("tips_accountNotNull"), title = "" });
                    UI_Play.isEnabled = true;
                }
                else if (UI_ServerName.text == "")
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo { btns = "Sure", content = Lang.get("tips_selectServer"), title = "" });
                    UI_Play.isEnabled = true;
                }
                else
                {
                    PlayerPrefs.SetString("F_TempUserName", UI_Username.value);
                    PlayerPrefs.SetString("F_TempServer", UI_ServerName.text);
                    UserInfoModel.inst.ServerName = UI_ServerName.text;
                    // ServerSid comes from the first list entry whose name equals the displayed
                    // name.
                    UserInfoModel.inst.ServerSid = LoginModel.inst.listServer.Find(v => v.name == UserInfoModel.inst.ServerName).sid.ToString();
                    DispatchEvent(eEventName.Login, UI_Username.value);
                }
            }
            else
            {
                //SDK走的流程，
                SDKHandler.inst.SendBIStep(eBIStep.clickStartBtnAct);
                // Each request takes a new sequence number; the success lambda captures it
                // together with index.
                int request = ++loginServerSeq;
                SDKHandler.inst.SendMsg("loginServer",LoginModel.inst.listServer[index].sid.ToString());
                //登录服务器成功时获取服务器数据
                AddEventListenerTarget(SDKHandler.inst, eSDKEvent.LoginServerSuccess, (object[] obj) =>
                {
                    if (request != loginServerSeq) return;
                    // The reply's obj[0] is an SDK_LoginServerInfo carrying the game server's ip
                    // and port.
                    onSDKLoginServerSuccess(LoginModel.inst.listServer[index], (SDK_LoginServerInfo)obj[0]);
                }, true);

                // On failure, the box callback resets the loading UI, hides the net-tips
                // animation, clears isLogin and closes connections, so the next Play starts again
                // with SDK user login.
                AddEventListenerTarget(SDKHandler.inst, eSDKEvent.LoginServerFailed, (object[] obj) =>
                {
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                    {
                        title = Lang.get("tips_hint"),
                        content = Lang.get("tips_netConnectFailed"),
                        btns = Lang.get("sure"),
                        maxDepth = true,
                        zPos = -500,
                        tag = "MessageBox",
                        callback = (type, args1) =>
                        {
                            m_loadingContent.gameObject.SetActive(false);
                            m_FProgress.SetValue(0);
                            SetHeroShow(false);
                            Content.gameObject.SetActive(true);

                            GameNetTipsView _view = Facade.getModuleView<GameNetTipsController, GameNetTipsView>();
                            if (_view != null)
                            {
                                if (_view.ViewInfo != null && _view.ViewInfo.UI_AnimContent != null)
                                    _view.ViewInfo.UI_AnimContent.SetActive(false);
                                Log.l("关闭转圈");
                            }
                            //中断之后，不能保存登录状态
                            isLogin = false;
                            ConnectManager.manager().closeAllConnects();
                        }
                    });
                }, true);
            }
        }
    }
    //界面加载数据
    public void OnLoginHandle()
    {
        // Stage-dependent config switching runs before the hero loading panel opens; it reads
        // UserInfoModel.inst.ServerSid, which both login paths set before dispatching Login.
        ServerSwitchConfig();

        SetHeroShow(true);
        OnInitHeroData();
    }
    
    /// <summary>
    /// For each table named in ServerConfig["ChangeByStage"] ('|' separated), rebuilds its
    /// dictionary: plain keys are kept, and a key "base#n" replaces base when the server stage is
    /// at least n, the highest such n winning. Example: at stage 2 with keys "100", "100#1" and
    /// "100#3", "100" maps to the "100#1" row and "100#3" is dropped. Preparsed tables are rebuilt
    /// in PreparseDic, parsed ones in ParsedDic.
    /// </summary>
    void ServerSwitchConfig()
    {
        if (!MainGame.inst.ServerConfig.ContainsKey("ChangeByStage"))
        {
            return;
        }
        
        // The stage is computed once and applied to every listed table.
        int stage = GetSeverStage();
        string[] cfgs = MainGame.inst.ServerConfig["ChangeByStage"].Split('|');
        
        for (int cfgi = 0; cfgi < cfgs.Length; cfgi++)
        {
            string first = "";
            string last = "";
            
            if (Config.PreparseDic.ContainsKey(cfgs[cfgi]))
            {
                Dictionary<string, Config.PreparseInfo> newdic = new Dictionary<string, Config.PreparseInfo>();
                Dictionary<string, int> orgStage = new Dictionary<string, int>();
                
                string[] dickeys = Config.PreparseDic[cfgs[cfgi]].Keys.ToArray();
                
                for (int keyi = 0; keyi < dickeys.Length; keyi++)
                {
                    string[] keysp = dickeys[keyi].Split('#');
                    
                    // A plain key never displaces an entry already added for it, so a staged
                    // variant overrides the plain row whichever comes first in key order.
                    if (keysp.Length == 1)
                    {
                        //无或不需要转换的数据的话
                        if (!newdic.ContainsKey(dickeys[keyi]))
                            newdic.Add(dickeys[keyi], Config.PreparseDic[cfgs[cfgi]][dickeys[keyi]]);
                        
                        if (first.IsNullOrEmpty())
                            first = dickeys[keyi];
                        
                        last = dickeys[keyi];
                    }
                    else
                    {
                        string newkey = keysp[0];
                        int reqstage = ClassStaticEx.ToInt(keysp[1]);
                        
                        if (stage >= reqstage)
                        {
                            if (!newdic.ContainsKey(newkey))
                            {
                                Config.PreparseInfo tmpinfo = Config.PreparseDic[cfgs[cfgi]][dickeys[keyi]];
                                // Cuts the first '#' in the row text together with the one
                                // character after it before storing the row under the base key.
                                int findIndex = tmpinfo.Content.IndexOf('#');
                                tmpinfo.Content = tmpinfo.Content.Remove(findIndex, 2);
                                newdic.Add(newkey, tmpinfo);
                                
                                orgStage.Add(newkey, reqstage);
                                
                                if (first.IsNullOrEmpty())
                                    first = newkey;
                                
                                last = newkey;
                            }
                            else
                            {
                                // A further variant for the same base replaces the kept row only
                                // when its stage is higher, or when the kept row came from a plain
                                // key with no recorded stage.
                                if (!orgStage.ContainsKey(newkey) || orgStage[newkey] < reqstage)
                                {
                                    Config.PreparseInfo tmpinfo = Config.PreparseDic[cfgs[cfgi]][dickeys[keyi]];
                                    int findIndex = tmpinfo.Content.IndexOf('#');
                                    tmpinfo.Content = tmpinfo.Content.Remove(findIndex, 2);
                                    newdic[newkey] = tmpinfo;
                                    
                                    if (orgStage.ContainsKey(newkey))
                                        orgStage[newkey] = reqstage;
                                    else
                                        orgStage.Add(newkey, reqstage);
                                    
                                    if (first.IsNullOrEmpty())
                                        first = newkey;
                                    
                                    last = newkey;
                                }
                            }
                        }
                    }
                }
                Config.PreparseDic[cfgs[cfgi]] = newdic;
            }
            else if (Config.ParsedDic.ContainsKey(cfgs[cfgi]))
            {
                Dictionary<string, ConfigData> newdic = new Dictionary<string, ConfigData>();
                Dictionary<string, int> orgStage = new Dictionary<string, int>();
                string[] dickeys = Config.ParsedDic[cfgs[cfgi]].Keys.ToArray();
                
                for (int keyi = 0; keyi < dickeys.Length; keyi++)
                {
                    string[] keysp = dickeys[keyi].Split('#');
                    
                    //序号分割已经移到解析阶段
                    if (keysp.Length == 1)
                    {
                        //无或不需要转换的数据的话
                        if (!newdic.ContainsKey(dickeys[keyi]))
                            newdic.Add(dickeys[keyi], Config.ParsedDic[cfgs[cfgi]][dickeys[keyi]]);
                        
                        if (first.IsNullOrEmpty())
                            first = dickeys[keyi];
                        
                        last = dickeys[keyi];
                    }
                    else
                    {
                        string newkey = keysp[0];
                        int reqstage = ClassStaticEx.ToInt(keysp[1]);

                        if (stage >= reqstage)
                        {
                            if (!newdic.ContainsKey(newkey))
                            {
                                ConfigData cd = Config.ParsedDic[cfgs[cfgi]][dickeys[keyi]];
                                // Parsed rows implementing IVariableCfg get their id changed to
                                // the base key, so the row agrees with its new dictionary key.
                                if (cd is IVariableCfg)
                                    (cd as IVariableCfg).ChangeId(newkey);
                                if (first.IsNullOrEmpty())
                                    first = newkey;
                                last = newkey;
                                newdic.Add(newkey, cd);
                                orgStage.Add(newkey, reqstage);
                            }
                            else
                            {
                                if (!orgStage.ContainsKey(newkey) || orgStage[newkey] < reqstage)
                                {
                                    ConfigData cd = Config.ParsedDic[cfgs[cfgi]][dickeys[keyi]];
                                    if (cd is IVariableCfg)
                                        (cd as IVariableCfg).ChangeId(newkey);
                                    if (first.IsNullOrEmpty())
                                        first = newkey;
                                    last = newkey;
                                    newdic[newkey] = cd;
                                    if (orgStage.ContainsKey(newkey))
                                        orgStage[newkey] = reqstage;
                                    else
                                        orgStage.Add(newkey, reqstage);
                                }
                            }
                        }
                    }
                }
                Config.ParsedDic[cfgs[cfgi]] = newdic;
            }
            else
            {
                Log.error("配置表：" + cfgs[cfgi] + "没解析到，请检查!!!!!");
            }
            
            // FirstId and LastId receive the first and last key added or replaced during this
            // pass, in the enumeration order of the old keys.
            if (Config.CfgHeadInfo.ContainsKey(cfgs[cfgi]))
            {
                Config.ConfigHeadInfo info = Config.CfgHeadInfo[cfgs[cfgi]];
                info.FirstId = first;
                info.LastId = last;
            }
        }
    }

    /// <summary>
    /// Swaps the login form for the loading content once the loading texture has loaded.
    /// </summary>
    void onLoginLoadingTextureLoaded(params object[] args)
    {
        Content.gameObject.SetActive(false);
        m_loadingContent.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Takes the game server address from the SDK reply, not from the list entry, then saves the
    /// username and server name and dispatches Login with both objects.
    /// </summary>
    void onSDKLoginServerSuccess(SDK_ServerListInfo listInfo, SDK_LoginServerInfo loginInfo)
    {
        UserInfoModel.inst.ServerName = listInfo.name;
        UserInfoModel.inst.ServerSid = listInfo.sid.ToString();
        GameNetBase.Ip = loginInfo.ip;
        GameNetBase.Port = loginInfo.port;
        PlayerPrefs.SetString("F_TempUserName", UI_Username.value);
        PlayerPrefs.SetString("F_TempServer", UI_ServerName.text);
        
        DispatchEvent(eEventName.Login, listInfo, loginInfo);
    }
    
    /// <summary>
    /// Removes the scene listeners AddSceneEvent may have added and turns off the name byte limit
    /// that OnShow turned on.
    /// </summary>
    protected override void OnDestroy()
    {
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene);
        base.OnDestroy();
        UI_Username.limitNameBytes = false;
    }
    
    /// <summary>
    /// Returns from loading to the login form: stops coroutines, including any pending WiatTime,
    /// empties the bar and hides the hero panel.
    /// </summary>
    public void Hide()
    {
        StopAllCoroutines();
        m_loadingContent.gameObject.SetActive(false);
        m_FProgress.SetValue(0);
        SetHeroShow(false);
        Content.gameObject.SetActive(true);
    }
    
    //设置是否跳过登录服务器
    public void SetTrusteeshipState(bool flag)
    {
        // Mirrors the flag into LoginController.isTrusteeship; in the editor it shows the IP and
        // port inputs filled from the saved prefs. Turning it off resets the username field to the
        // "Input UID" prompt with validation off.
        isTrusteeship = flag;
        if (Application.isEditor)
        {
            mTrusteeship.SetActive(flag);
            
            mInputIP.value = PlayerPrefs.GetString("Trusteeship_IP");
            mInputPort.value = PlayerPrefs.GetString("Trusteeship_Port");
        }
        LoginController.isTrusteeship = flag;
        //当关闭跳过登录时
        if (!flag)
        {
            UI_Username.validation = UIInput.Validation.None;
            UI_Username.value = "Input UID";
        }
    }
    
    /// <summary>
    /// In the editor, switches trusteeship on with a small tip; elsewhere it forces the flag off
    /// and shows a box whose confirm resets the loading UI, closes connections and clears isLogin.
    /// </summary>
    public void Trusteeship()
    {
        if (Application.isEditor)
        {
            UI_Username.validation = UIInput.Validation.None;
            UI_Username.value = "Input UID";

            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_375"));
            SetTrusteeshipState(true);
        }
        else
        {
            //防止游戏中途进行信任操作
            isTrusteeship = false;
            GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    title = Lang.get("tips_hint"),
                    content = Lang.get("tips_tuoguan"),
                    btns = Lang.get("statue_sure"),
                    maxDepth = true,
                    zPos = -500,
                    tag = "MessageBox",
                    callback = (type, args1) =>
                    {
                        m_loadingContent.gameObject.SetActive(false);
                        m_FProgress.SetValue(0);
                        SetHeroShow(false);
                        Content.gameObject.SetActive(true);
                        ConnectManager.manager().closeAllConnects();
                        //中断之后，不能保存登录状态
                        isLogin = false;
                    }
                }
            );
        }
    }
    
    /// <summary>
    /// Opening shows the hero panel and tweens the bar to 90 over five seconds, and
    /// onShowMainUIView or OnClose later take it to 100; closing hides the panel and empties the
    /// bar.
    /// </summary>
    public void SetHeroShow(bool isopen)
    {
        
        if (isopen)
        {
            m_LoadingHeroShowRoot.SetActive(true);
            m_FProgress.TweenTime = 5.0f;
            m_FProgress.SetValue(90);
        }
        else
        {
            m_LoadingHeroShowRoot.SetActive(false);
            m_FProgress.SetValue(0);
        }
    }
    
    /// <summary>
    /// The hero widget is loaded once under m_LoadingHeroShowRoot and cached in mHeroShow; later
    /// calls only refresh it with this panel's depth.
    /// </summary>
    public void OnInitHeroData()
    {
        if (mHeroShow == null)
        {
            GetWidgets<LoadingHeroShow>("HeroShow/LoadingHeroInfo", (heroshow) =>
            {
                mHeroShow = heroshow;
                mHeroShow.SetInfo(sceneLodingType.typeLogin, mPanel.depth);
            }, m_LoadingHeroShowRoot.transform, false);
        }
        else
        {
            mHeroShow.SetInfo(sceneLodingType.typeLogin, mPanel.depth);
        }
    }
    
    /// <summary>
    /// Hides the loading indicator of the net-tips view when that view exists.
    /// </summary>
    private void SetLoadingClose()
    {
        GameNetTipsView _view = Facade.getModuleView<GameNetTipsController, GameNetTipsView>();
        if (_view != null)
        {
            _view.SetLoadingShow(false);
        }
    }
    
    /// <summary>
    /// TweenTime is set before max and value, so this update uses the given duration, which
    /// defaults to 0.
    /// </summary>
    public void SetProgress(float cur, float max, float tweentime = 0.0f)
    {
        m_FProgress.TweenTime = tweentime;
        m_FProgress.SetMaxValue(max);
        m_FProgress.SetValue(cur);
    }
    
    /// <summary>
    /// args[1] and args[2] are current and total progress; both are scaled by 10, so 3 of 8 becomes
    /// 30 of 80 and the fill ratio stays the same.
    /// </summary>
    void onInitProgress(object[] args)
    {
        float cur = Utils.ObjToFloat(args[1]) * 10f;
        float max = Utils.ObjToFloat(args[2]) * 10f;
        
        SetProgress(cur, max, 0.0f);
    }
    /// <summary>
    /// Entering the scene stops progress updates and dispatches LoginClose.
    /// </summary>
    void onEnterScene(object[] args)
    {
        BattleSceneManager.inst.RemoveEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
        GlobalEvent.dispatch(eEventName.LoginClose);
    }
    
    /// <summary>
    /// Must be called for the bar to follow scene loading; OnDestroy removes both listeners again.
    /// </summary>
    public void AddSceneEvent()
    {
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.InitSceneProgress, onInitProgress);
        BattleSceneManager.inst.AddEvent(eBattleSceneManagerEvent.EnterScene, onEnterScene, true);
    }
    
    /// <summary>
    /// Builds the recharge goods list from ReChargeConfig for the non-SDK path; each flag column
    /// becomes true only for the exact text "TRUE".
    /// </summary>
    void CreateTempGoodsList()
    {
        List<Json_Goods> tempList = new List<Json_Goods>();
        Dictionary<string, ConfigData> tempRechargeCfg = GameConfig.getConfig<ReChargeConfig>();
        foreach (ConfigData item in tempRechargeCfg.Values)
        {
            ReChargeConfig _data = (ReChargeConfig)item;
            Json_Goods goods = new Json_Goods();
            goods.id = _data.id;
            goods.name = _data.name;
            goods.amount = _data.amount;
            goods.rate = _data.rate;
            goods.desc1 = _data.desc1;
            goods.desc2 = _data.desc2;
            goods.firstDouble = _data.firstDouble.Equals("TRUE");
            goods.visible = _data.visible.Equals("TRUE");
            goods.chargedVisible = _data.chargedVisible.Equals("TRUE");
            goods.type = _data.type;
            goods.giftCount = _data.giftCount;
            goods.groomType = _data.groomType;

            tempList.Add(goods);
        }
        
        ReChargeModel.Inst.goods_list = tempList;
    }
    //切换角色或者账号
    private void ChangeLoginInfoEvent(GameObject go)
    {
        // Only asks the SDK to log out; nothing in this view is reset by this handler.
        Log.l("切换帐号");
        SDKHandler.inst.SendMsg("loginout");
    }
    
    //获取服务器阶段
    int GetSeverStage()
    {
        // Returns the first i from 0 to 4 whose ServerConfig key "#i" lists the current ServerSid
        // among its '|'-separated sids, otherwise 999, which meets every stage requirement up to
        // 999 in ServerSwitchConfig. Example: "#1" = "5|6" with ServerSid "6" gives stage 1.
        for (int i = 0; i < 5; i++)
        {
            string key = "#" + i;
            if (MainGame.inst.ServerConfig.ContainsKey(key))
            {
                string[] ss = MainGame.inst.ServerConfig[key].Split('|');
                for (int j = 0; j < ss.Length; j++)
                {
                    if (ss[j] == UserInfoModel.inst.ServerSid)
                    {
                        return i;
                    }
                }
            }
        }
        
        return 999;
    }
}
