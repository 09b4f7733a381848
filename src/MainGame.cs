/*
 * Starts up the game client on one Unity object, then acts as its central handler for input and
 * app lifecycle. Start registers initLastStep for GameInitLastStep and launches a chain of
 * coroutines and asset-load callbacks: the multi-language list, an optional script bundle, the
 * battle-system assembly, the config tables, module registration and the common resource cache.
 * Four branches each dispatch GameInitLastStep once. When InitIndex reaches INIT_COUNT, networking
 * starts and initComplete loads the server switch config, shows the login UI and sets
 * mIsLoadComplete. Update sends Escape to CloseWindow or the quit prompt, OnApplicationPause
 * restores mail after a resume, and the static Restart clears shared state and restarts through
 * Main.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Text;
using Lorbebex;
using MiniJSON;
using BattleSystem;
 
public class MainGame : GameEventUnity
{
    /// <summary>
    /// Number of GameInitLastStep dispatches expected before networking starts. There is one each
    /// from initUnityScript, loadBattleSystem, initAllModule and the common-resource branch
    /// (initCommonRes in debug builds, onLoadResSystemConfigComplete otherwise).
    /// </summary>
    private const int INIT_COUNT = 4;
    /// <summary>
    /// Set to true only at the end of initComplete. Until then, Escape handling and resume handling
    /// do nothing, while InitHotFixScripts still starts the chain.
    /// </summary>
    private bool mIsLoadComplete = false;
    /// <summary>
    /// Read from the "BattleRecordLog" setting in initGameSystemSettings. It is copied onto
    /// BattleSceneManager both when the manager is created and again at the end of initComplete,
    /// because the settings branch may finish after the manager exists.
    /// </summary>
    private bool mIsBattleRecordLog = false;
    /// <summary>
    /// Static handle set in Awake; Restart uses it to destroy the current object.
    /// </summary>
    public static MainGame inst = null;
    /// <summary>
    /// Escape debounce in seconds. Starting at 0.5 also means Escape is ignored for the first
    /// half-second of updates.
    /// </summary>
    private float mClickEscapTime = 0.5f;
	[HideInInspector]
	public int InitIndex = 0;
	[HideInInspector]
	public Dictionary<string, string> ServerConfig = null;
    
	[HideInInspector]
	public HashSet<int> MultiLangNotTwHideServers;


    
    private GameStoryManager gameStoryManager;
    private GMFunOpenManager gmFunOpenManager;
	protected override void Awake ()
	{
		base.Awake();
        // Set in Awake so other components can reach this instance through MainGame.inst before
        // Start runs.
        inst = this;
		

	}
     
    
	protected override void Start ()
	{
		base.Start ();
		// Disables multi-touch on the first UICamera found, so NGUI handles one touch at a time.
		FindObjectOfType<UICamera>().allowMultiTouch = false;
		BaseView.NGUIRoot = Main.inst.UI_NGUIRoot;
		SDKManager.inst.Handler = SDKHandler.inst;
		Log.warning("1===================================Start MainGame : 001  \n\n");

        gameObject.AddComponent<Translater>();
		gameObject.AddComponent<Assets> ();
		// Tells loading listeners how many steps to expect; Progress later sends the matching step
		// values.
		GlobalEvent.dispatch (eGameLoadingEvent.InitLoadComplete, INIT_COUNT);

		// Must be registered before InitHotFixScripts starts the chain, because initUnityScript
		// dispatches the first step event.
		AddEvent (eMainGameEvent.GameInitLastStep, initLastStep);
        
		// Starts the whole initialization chain through InitMultiLangConfig.
		InitHotFixScripts();
	}
    /// <summary>
    /// Static, so it survives Restart. After the first full load, a restarted game skips the script
    /// bundle load in initUnityScript and the per-file cache loop in onLoadResSystemConfigComplete.
    /// </summary>
    private static bool mIsAlreadyCacheCommonRes = false;

    
    /// <summary>
    /// Compares the battle system reported by a remote service with the local one. The port is 8081
    /// when Main.inst.Version is "Int" and 8082 otherwise, and the local Plugins/BattleSystem.dll
    /// is hashed with FUtils.GetMD5. The reply is decoded as a JSON array: element 0 is compared
    /// with BattleSystemConfig.GetBattleVersion and element 1 with the hash. A mismatch is only
    /// logged as an error.
    /// </summary>
    IEnumerator CheckBattleSystem()
    {
        yield return 0;
        WWW w = new WWW("http://203.0.113.41:" + (Main.inst.Version == "Int" ? "8081" : "8082") + "/Action.aspx?a=GetBattleSystemInfo&Service=1");
        yield return w;

        FileStream fs = File.Open(Application.dataPath + "/Plugins/BattleSystem.dll", FileMode.Open);
        string md5 = FUtils.GetMD5(fs);
        fs.Close();
		yield return new WaitForSeconds(1);
        Log.l("\nServer\t:" + w.text + "\nClient\t:[" + BattleSystemConfig.GetBattleVersion() + ",\"" + md5 + "\"]");





        List<object> arr = Json.Decode(w.text) as List<object>;

        if (md5 != (string)arr[1]) Log.error("BattleSystem Hash Inconformity");
        if (BattleSystemConfig.GetBattleVersion() != arr[0].ToString()) Log.error("BattleSystem Version Inconformity");
        
    }
	protected override void Update ()
	{
		base.Update ();

		// Runs GlobalEvent's per-frame processing from this object's Update.
		GlobalEvent.updateEvent ();

        // The timer counts down to zero or slightly below. It is reset to 0.5 only after
        // CloseWindow, so the quit-prompt path does not start a new debounce.
        if (mClickEscapTime > 0) mClickEscapTime -= Time.deltaTime;
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (mClickEscapTime <= 0)
            {
                //登陆页面按下返回键,退出游戏
                if (null != Facade.getModuleView<LoginController, LoginView>())
                {
                    QuitApplication();
                    return;
                }
            	CloseWindow ();
            	mClickEscapTime = 0.5f;
			}
        }

        // Gives shaders a value that climbs from 0 to 1 over each 10 seconds. For example, at
        // Time.time 23.5 it is (23.5 % 10) * 0.1 = 0.35, and it wraps back to 0 at 30.
        Shader.SetGlobalFloat("_CircleTime", (Time.time % 10) * 0.1f);
	}

    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns.
    /// </summary>
    void OnApplicationPause(bool value)
    {
		if (value) {
			// Records the pause moment as Unix time in UserInfoModel.pauseTime.
			UserInfoModel.inst.pauseTime = STime.getNowUnixTime();
		}
        // On resume, nothing happens while ReChargeModel reports a recharge in progress. Otherwise
        // every connection is closed first.
        if (!value && !ReChargeModel.Inst.IsRechargeIng)
        {



            ConnectManager.manager().closeAllConnects();
            // Mail is reinitialized and GameAppPause sent only after loading has finished and a
            // user with a non-empty Uid is logged in. The value dispatched here is always false.
            if (mIsLoadComplete && LoginModel.inst.IsLogined == true  &&!string.IsNullOrEmpty(UserInfoModel.inst.Uid))
            {				
				// When mail init completes, the callback raises EmailNew.
				GameNetBase.getNet<EmailNet>().EmailNetInit(
					() => GlobalEvent.dispatch(eEventName.EmailNew)
					);
				GlobalEvent.dispatch(eEventName.GameAppPause,value);
            }
        }
    }

	/// <summary>
	/// Handles one Escape press by closing at most one thing. It closes an open MessageBoxView
	/// first; otherwise the topmost Escape-closable widget inside the topmost eligible view;
	/// otherwise that view itself. On the main UI it shows the quit prompt instead.
	/// </summary>
	void CloseWindow ()
	{
		// Escape is ignored before loading ends, when no user is logged in, or during a recharge.
		if (!ReChargeModel.Inst.IsRechargeIng && mIsLoadComplete && LoginModel.inst.IsLogined == true  && !string.IsNullOrEmpty(UserInfoModel.inst.Uid)) {
			//修改随机解封弹窗显示问题
			if (GuideModel.inst.IsGuiding || !GuideModel.inst.CheckStageGuideAllFinish("8300"))
				return;
			// An unfinished "9930" stage guide blocks Escape entirely, just as a running guide or
			// an unfinished "8300" stage does.
			if (!GuideModel.inst.CheckStageGuideAllFinish("9930"))
				return;
			
			// A visible message box takes priority over every other view.
			if(BaseView.showViewDic.ContainsKey("MessageBoxView"))
			{
				((MessageBoxView)BaseView.showViewDic["MessageBoxView"]).CloseBoxView();
				return ;
			}

			BaseView obj = null;
			int maxDepth = BaseView.showViewList.Count;

			// Walks showViewList from the end, treating later entries as the views on top.
			for (int i = maxDepth - 1; i >= 0; i--) {
				obj = BaseView.showViewList [i];
				
				// Null views, views not marked IsEscapToClose and inactive views are passed over,
				// so the search moves to the next view down.
				if (obj == null || obj.ViewInfo.IsEscapToClose == false) {
					continue;
				}
                
                //添加背包界面打开，点击返回键。背包界面被将关闭两次
                if (!obj.gameObject.activeInHierarchy)
                {
                    continue;
                }

                // Overlay views with these clone names are skipped and the loop moves on. Any
                // other view ends the loop at the return below, whether or not something was
                // closed.
                if (obj != null &&
                    obj.name != "GameNetTipsView(Clone)" &&
                    obj.name != "RoleTitleView(Clone)" &&
                    obj.name != "GuideView(Clone)" &&
                    obj.name != "RollingTipsView(Clone)" &&
                    obj.name != "MainCompentView(Clone)" &&
                    obj.name != "SmallTipsView(Clone)" &&
                    obj.name != "FightTipsView(Clone)" &&
                    obj.name != "AwardTipsView(Clone)")
                {
                    if (obj.name == "MainUIView(Clone)" && !obj.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    // A view with no widget list stops Escape handling entirely rather than
                    // closing the view.
                    if (null == obj.WidgetsList)
                        return;
                    // Widgets are scanned from the last one added, so the most recent child panel
                    // closes before its parent view.
                    for (int j = obj.WidgetsList.Count - 1; j >= 0; j--)
                    {
                        ViewInfo vi;
                        if (obj.WidgetsList[j] == null)
                        {
                            continue;
                        }
                        //处理升级获得物品界面的escap按键响应(当升级界面显示时)
                        if (obj.WidgetsList[j].name == "CommonGetAwardView(Clone)")
                        {
                            return;
                        }

                        // Only widgets carrying a ViewInfoWidgets component can be closed this
                        // way.
                        vi = obj.WidgetsList[j].GetComponent<ViewInfoWidgets>();

                        if (vi == null)
                            continue;

                        if (vi.IsEscapToClose && vi.gameObject.activeInHierarchy)
                        {
                            // A custom CloseCallBack replaces the default Close.
                            if (null != obj.WidgetsList[j].CloseCallBack)
                                obj.WidgetsList[j].CloseCallBack(null);
                            else
                            {
                                obj.WidgetsList[j].Close();
                                //当隐藏widget界面时(例如:背包界面)，打开主界面状态控制
                                if (null != obj.transform.Find("Content") && false == obj.transform.Find("Content").gameObject.activeInHierarchy)
                                {
                                    obj.transform.Find("Content").gameObject.SetActive(true);
                                }
                            }

                            return;
                        }
                    }
                    // When no widget closed, UserTitleView itself is never closed; the search
                    // continues to the view below it.
                    if (obj.name == "UserTitleView(Clone)")
                        continue;
                //手机进入游戏点击back键提示退出应用程序

                ViewInfo viewInfo = obj.GetComponent<ViewInfo>();
                // On MainUIView, Escape asks to quit instead of closing it.
                if (viewInfo != null && viewInfo.IsEscapToClose)
                {
                    if (obj.name == "MainUIView(Clone)")
                    {
                        QuitApplication();
                        return;
                    }
                    if (null != obj.CloseCallBack)
                        obj.CloseCallBack(null);//用代理自定义关闭
                    else
						obj.CloseAndDispatchFullView();
				}
				// Reached for any view that is not excluded, so one press never handles more than
				// one view.
				return;
			}
			}
		}
}
    void OnGUI()
	{
		// The log GUI is drawn only while logging is not Disabled.
		if (Log.LogEnableType != Log.eLogEnableType.Disable) {
			Log.updateLogGUI ();
		}
	}


	/// <summary>
	/// Applies the "GameSystemConfig" section of the resource config. Every key read here must
	/// exist, because Dictionary indexing throws KeyNotFoundException for a missing key.
	/// "Plantform" must name an ePlantform member, or Enum.Parse throws.
	/// </summary>
	private void initGameSystemSettings(Dictionary<string,object> dic){



		// The dump uses whatever log level was in effect before this method changes it below.
		if (Log.LogEnableType != Log.eLogEnableType.Disable) {

			foreach(var item in dic)
            {
				Log.l("initGameSystemSettings",item.Key + " : " + item.Value);
			}


		}
		// Flags are strings compared with "1"; any other value, including "0", means off.
		Connect.IsUseIPV6 = (dic ["IsUseIPV6"].ToString () == "1");

		if (dic["IsLogEnbale"].ToString() == "1")
        {
			// Turning logging on enables only error output and adds an FPS component.
			Log.LogEnableType = Log.eLogEnableType.OnlyError;
			gameObject.AddComponent<FPS>();
        }
		else
			Log.LogEnableType = Log.eLogEnableType.Disable;

	   mIsBattleRecordLog = (dic ["BattleRecordLog"].ToString () == "1");

		Main.inst.Plantform = (ePlantform)Enum.Parse(typeof(ePlantform), dic["Plantform"].ToString());
		// Each list element is converted with T<int>() before going into the set.
		MultiLangNotTwHideServers = new HashSet<int>(dic["MultiLangNotTWHideServerList"].T<List<object>>().ConvertAll<int>((object o)=>o.T<int>()));
	}
	/// <summary>
	/// Forwards the step count to loading listeners.
	/// </summary>
	private void Progress(int prog){  
		Log.l("LoadingProcess: "+prog);
		GlobalEvent.dispatch (eGameLoadingEvent.Progress,prog);
	}

	/// <summary>
	/// Does nothing once loading has completed.
	/// </summary>
	public void InitHotFixScripts ()
	{
		if (!mIsLoadComplete)
			StartCoroutine (InitMultiLangConfig ());
	}
	/// <summary>
	/// First step of the chain. A load error is logged but does not stop the chain. The text is
	/// still split into lines, with carriage returns removed and each line trimmed, to fill
	/// Paths.MultiLangAssets. For example, "a\r\n b \r\n" gives "a", "b" and the empty string from
	/// the trailing newline.
	/// </summary>
	public IEnumerator InitMultiLangConfig(){
		
		WWW w = new WWW (Paths.GetMultiLangConfigPath ());
		yield return w;
		Log.l ("InitMultiLangConfig",w.url);
		if (w.error != null) {
			Log.error("Load MultiLang Error : ",w.error);
		}  


		Paths.MultiLangAssets = new HashSet<string>();
		foreach (var item in w.text.Replace("\r","").Split('\n')) {
			Paths.MultiLangAssets.Add(item.Trim());
		}
		
		initUnityScript ();

	}
	//1 init script 
	private void initUnityScript(){
		// First of the four GameInitLastStep dispatches (progress 1).
		DispatchEvent (eMainGameEvent.GameInitLastStep);
		Log.l ("initUnityScript");
		// Debug builds and builds without dynamic update skip the script bundle, as do restarts
		// after the common resources were cached.
		if (FGame.isDebug || !Main.inst.IsDynamicUpdate) {
			contineInit();
		}
		else
		{
			if(mIsAlreadyCacheCommonRes){
				contineInit();
			}else{
				string path = Paths.getFinalPath ("InitRes/", Paths.inst.UScriptUrl);
				Assets.load (path, false, (ad, args) => 
				{
					// A failed script bundle load is logged, but initialization still continues.
					if (ad.GetError())
					{
						Log.error("Load UScript Fail", path);
					}

					contineInit();	
				});
			}
		}

	}

	/// <summary>
	/// Reruns only the final stage (server switch config and login UI), without redoing config or
	/// module setup.
	/// </summary>
	public void ResetModule()
    {
        StartCoroutine(initComplete());
    }

	/// <summary>
	/// Battle system loading and common resource caching run as two coroutines at once, so their
	/// step events can arrive in either order.
	/// </summary>
	private void contineInit(){

		StartCoroutine(loadBattleSystem());
		StartCoroutine(initCommonRes()); 
	}

	/// <summary>
	/// Outside debug builds, the assembly bytes are read from the "BattleSystem" bundle's text
	/// asset and loaded with Assembly.Load. initBattleSystem is then run through
	/// GameUtils.delayFrameRun. In debug, initBattleSystem runs right away. Either path makes
	/// exactly one GameInitLastStep dispatch.
	/// </summary>
	private IEnumerator loadBattleSystem(){
		yield return 0;
		Log.l ("initBattleSystem");
		if (!FGame.isDebug) {
			Assets.load (Paths.getFinalPath ("InitRes/", "BattleSystem"),(ad,args)=>{

				TextAsset ta = ad.DebugObj as TextAsset;
				Assembly s = Assembly.Load (ta.bytes);
				// The bundle is disposed as soon as its bytes have been loaded.
				ad.Dispose(true);

				StartCoroutine(GameUtils.delayFrameRun(initBattleSystem));

				// Dispatched before the delayed initBattleSystem has run, so this step counts the
				// assembly load rather than the battle system setup.
				DispatchEvent (eMainGameEvent.GameInitLastStep);

			});
		}else{


			initBattleSystem();

			DispatchEvent (eMainGameEvent.GameInitLastStep);
		}
	}

	/// <summary>
	/// Creates the battle scene, story and GM managers and initializes the battle system, then
	/// starts config loading. Config tables are therefore parsed only after the battle system is
	/// set up.
	/// </summary>
	private void initBattleSystem(){
		gameObject.AddComponent<BattleSceneManager>();
        gameStoryManager = new GameStoryManager();
        GameStoryManager.s_instance.OnInitGameStoryManager();

		// Copies the flag as it stands now; initComplete copies it again in case the settings load
		// finished later.
		BattleSceneManager.inst.IsBattleRecordLog = mIsBattleRecordLog;
		gmFunOpenManager = new GMFunOpenManager();

		BattleSystem.Battle.initSystem ();
		
		StartCoroutine (initConfig ());
	}

	/// <summary>
	/// Callback for the resource config; args1[1] is taken as the WWW whose text is the JSON. The
	/// "GameSystemConfig" section is applied first. Then every file listed in "CacheCommonRes" is
	/// loaded one at a time before the step event fires.
	/// </summary>
	private void onLoadResSystemConfigComplete(AssetsData ab1,params object[] args1){

		string json = (args1 [1] as WWW).text.ToString();
		ab1.Dispose (true);
		Dictionary<string,object> config = Json.Decode(json) as Dictionary<string,object>;
		var cacheRes = config["CacheCommonRes"] as List<object>;
		int length = cacheRes.Count;


		initGameSystemSettings ((Dictionary<string,object>)(config["GameSystemConfig"]));
	
		if(mIsAlreadyCacheCommonRes){
			DispatchEvent (eMainGameEvent.GameInitLastStep);
		}else{
			AssetLoadComplateCallBack loadRes = null;
			// Loads from the end of the list backwards. For ["a","b","c"] it loads "c" and removes
			// it, then "b", then "a". With the list empty, it sets the cached flag and dispatches
			// the step.
			loadRes = (ad, args) => {
				
				
				cacheRes.RemoveAt(cacheRes.Count-1);
				
				if(cacheRes.Count>0)
					Assets.load( Paths.getFinalPath("",cacheRes[cacheRes.Count-1].ToString()) , false,loadRes);
				else{
					// Set only after the last file has loaded, so a restart before then reloads
					// the whole list.
					mIsAlreadyCacheCommonRes = true;
					DispatchEvent (eMainGameEvent.GameInitLastStep);
				}
			};
			
			Assets.load( Paths.getFinalPath("",cacheRes[cacheRes.Count-1].ToString()) ,false,loadRes);	
		}
	}

	/// <summary>
	/// Waits one frame. In debug it dispatches its step at once; otherwise it fetches the resource
	/// config and leaves the step to onLoadResSystemConfigComplete.
	/// </summary>
	private IEnumerator initCommonRes(){

        yield return 0;

        if (FGame.isDebug)
        {
            DispatchEvent(eMainGameEvent.GameInitLastStep);
        }
        else
        {
            Log.l("initCommonRes");
			Assets.loadWww(Paths.getFinalPath("InitRes/", Paths.inst.ResConfigUrl, false), false, onLoadResSystemConfigComplete);

		}
	}
	/// <summary>
	/// Runs on each GameInitLastStep. On the fourth call, ConnectManager and GlobalNet are
	/// initialized and initComplete starts.
	/// </summary>
	private void initLastStep(params object[] args){

		InitIndex ++;
        Progress(InitIndex);

		if (InitIndex >= INIT_COUNT) {


			Log.l ("initNet");
    
        	// Networking is set up only after all four branches have reported.
        	ConnectManager.manager().init(gameObject);//2connect init
        	GlobalNet.init(gameObject);//3 global net init

        	StartCoroutine(initComplete());

		}
	}

	


	/// <summary>
	/// Final stage. It waits GameLoading.CLOSE_DELAY_TIME, then loads ServerSwitchConfig. A load
	/// error is shown as a small tip, but whatever text arrived is still parsed into ServerConfig.
	/// Last, it shows the login and guide UI.
	/// </summary>
	private IEnumerator initComplete(){
		
		DispatchAsyncEvent(eMainGameEvent.GameInitComplete);
        
        yield return new WaitForSeconds(GameLoading.CLOSE_DELAY_TIME);

        string path = Paths.getFinalPath("InitRes/", "ServerSwitchConfig",false);
		Log.l ("ServerSwitchConfig:", path);

        WWW w = new WWW(path);
		yield return w;
		if (w.error != null)
		{ 
			GlobalEvent.dispatch (eEventName.SmallTipsShow, "ServerSwitchConfig\n" + path+"\n" + w.error);
		}
        ServerConfig = Config.parseFConfig(w.text,false);
	
		// Work queued on the combiner unloads unused assets and, 0.034 seconds later, destroys
		// "SystemResLoading" under the NGUI root if it exists. LoginShow listeners receive this
		// event before TryFinish is called on it.
		SyncUiEvent _SyncUiEvent = new SyncUiEvent();
		_SyncUiEvent.Combiner.AddCompletionCall (() => {
            Resources.UnloadUnusedAssets();
		SetTimeout.@add(0.034f,()=>{ Transform LoadingTF = Main.inst.UI_NGUIRoot.transform.Find("SystemResLoading"); if (LoadingTF != null) Destroy(LoadingTF.gameObject); }, true, true);
		
		} );
        GlobalEvent.dispatch(eEventName.LoginShow, _SyncUiEvent);
		_SyncUiEvent.TryFinish();
        GlobalEvent.dispatch(eGuideEvent.GuideShow);
		// Base-class cleanup, called only after all init steps have been counted.
		RemoveEvent ();
        ToolTipsManager _manager = ToolTipsManager.Instance;
        _manager.ShowItem();
		// From here on, Escape and resume handling behave as loaded.
		mIsLoadComplete = true;
        Log.warning("战斗系统版本号： " + BattleSystemConfig.GetBattleVersion());
		BattleSceneManager.inst.IsBattleRecordLog = mIsBattleRecordLog;
	}

	/// <summary>
	/// Shows a confirm box on top of the other views. Only callback type 1 sends "exit" to the SDK
	/// handler; any other type does nothing here.
	/// </summary>
	public void QuitApplication()
	{
		GlobalEvent.dispatch (eEventName.MessageBoxShow, new MessageBoxInfo
		{
			btns = Lang.get ("cancelOrSureSpace"),
			content = 	Lang.get ("ExitGame"),
			title= Lang.get ("tips"),
			maxDepth = true,
			zPos = -500,
			tag = "MessageBox",
			GodDepth = true,
			callback = delegate(int type, object[] args)
			{
				if(type == 1)
				{
					SDKHandler.inst.SendMsg("exit");
				}
			}
		});

	}

	/// <summary>
	/// Resolves the type a config table is parsed into. It tries the bare name first, then the same
	/// name in the BattleSystem namespace, and falls back to GameConfigData. For example, "Skill"
	/// is looked up as "Skill" and then as "BattleSystem.Skill".
	/// </summary>
	private Type ConfigGetType(string name){
		Type type = Runtime.GetType (name);
		if (type == null)
			type = Runtime.GetType ("BattleSystem." + name);
		if (type == null) {
			type = typeof(GameConfigData);
		}
		return type;
	}

	/// <summary>
	/// Release-build counterpart of initConfig's debug branch. Names and texts are copied out
	/// first, then each table is pushed. A trailing '#' is stripped only for the type lookup:
	/// "Hero#" is typed as Hero but still registered under the name "Hero#".
	/// </summary>
	private void parseAssetsBundleConfig(UnityEngine.Object[] datas){
		
		string[,] data = new string[datas.Length, 2];
		
		for (int i = 0; i < datas.Length; i++) {
			data[i, 0] = datas[i].name;
			data[i, 1] = (datas[i] as TextAsset).text;
		}
		try {
			for (int i = 0; i < data.GetLength (0); i++) {
				string name = data [i, 0];
				string txt = data [i, 1];

				if (name [name.Length - 1] == '#')
                {
					Config.PushPreparseExcel(name,txt, ConfigGetType (name.Substring (0,name.Length-1)));

                }
                else
                {
                    Config.PushPreparseExcel(name, txt, ConfigGetType(name));
                }



			}
		} catch (Exception e) {
			// An exception stops the remaining tables, but initAllModule is still scheduled.
			Log.error (e); 
		}
		
		// Module registration is deferred through SetTimeout with delay 0 rather than called
		// directly.
		SetTimeout.add (0, initAllModule);
	}

	/// <summary>
	/// Registers the feature modules with Facade once the config tables are pushed, then dispatches
	/// one GameInitLastStep.
	/// </summary>
	private void initAllModule(){
		Log.l ("initModule");
		Facade.registerModule<ActDuplicateController>();
		Facade.registerModule<StolelPracticeController>();
		Facade.registerModule<GuideController>();
		Facade.registerModule<MainUIController>();
		Facade.registerModule<BattleController>();
		Facade.registerModule<NumberTipsController>();
		Facade.registerModule<MessageBoxController>();
		Facade.registerModule<MessageBoxReBornController>();
		Facade.registerModule<MessageBoxIconController>();
		Facade.registerModule<RoleTitleController>();
		Facade.registerModule<SkillBannerController>();
		Facade.registerModule<SceneLoadingController>();
		Facade.registerModule<GameOverController>();
		Facade.registerModule<GameNetTipsController>();
		Facade.registerModule<ScreenMaskController>();
		Facade.registerModule<ScreenWordController>();
		Facade.registerModule<StoryChatController>();
		Facade.registerModule<SmallTipsController>();
		Facade.registerModule<AwardTipsController>();
		Facade.registerModule<UserInfoController>();
		Facade.registerModule<LevelController>();
		Facade.registerModule<UserTitleController>();
		Facade.registerModule<LevelUpController>();
		Facade.registerModule<LotteryController>();
		Facade.registerModule<GoldPointingController>();
		Facade.registerModule<TaskSystemController>();
		Facade.registerModule<SharasojyuController>();
		Facade.registerModule<StoryShowTextureController>();
		Facade.registerModule<ClothTrialController>();
		Facade.registerModule<MainCompentController>();
		Facade.registerModule<PauseController>();
		Facade.registerModule<RisesStageController>();
		Facade.registerModule<BuddySystemController>();
		Facade.registerModule<HandBookController>();
		Facade.registerModule<FirstChargeController>();
		Facade.registerModule<VIPGiftGuideController>();
		Facade.registerModule<ReChargeController>();
		Facade.registerModule<FightDataController>();
		Facade.registerModule<MicrocosmController>();
		Facade.registerModule<BagItemController>();
		Facade.registerModule<SignInController>();
		Facade.registerModule<GetWayController>();
		Facade.registerModule<EmailControler>();
		Facade.registerModule<ArenaController>();
		Facade.registerModule<GuardAthenaController>();
		Facade.registerModule<GameStoreController>();
		Facade.registerModule<TextTipsController>();
		Facade.registerModule<ChatController>();
		Facade.registerModule<ChatUserInfoController>();
		Facade.registerModule<BuyPveController>();
		Facade.registerModule<BuyPveOverController>();
		Facade.registerModule<JiBanCopyContorller>();
		Facade.registerModule<BossFightController>();
		Facade.registerModule<SpaceTimeBattleController>();
		Facade.registerModule<VipController>();
		Facade.registerModule<GameSetController>();
		Facade.registerModule<RankController>();
		Facade.registerModule<RankAddFriendController>();
		Facade.registerModule<RankArenaInfoController>();
		Facade.registerModule<RankReplaceController>();
		Facade.registerModule<TrialController>();
		Facade.registerModule<LoginController>();
		Facade.registerModule<MoviesController>();
		Facade.registerModule<HeroBgController>();
		Facade.registerModule<HeroRoleController>();
		Facade.registerModule<NoticeController>();
		Facade.registerModule<ActivityController>();
		Facade.registerModule<ActivitySevenDayController>();
		Facade.registerModule<TestDebugController>();
		Facade.registerModule<StoreOutController>();
		Facade.registerModule<FunOpenController>();
		Facade.registerModule<FightTestController>();
		Facade.registerModule<UpdateResNoticeController>();
		Facade.registerModule<CompositeAndEquipmentController>();
		Facade.registerModule<BattleBackController>();
		Facade.registerModule<JoinSociatyController>();
		Facade.registerModule<SociatySystemController>();
		Facade.registerModule<MazeController>();
		Facade.registerModule<HelperController>();
		Facade.registerModule<RollingTipsControler>();
		Facade.registerModule<ShareController>();
		Facade.registerModule<SevenDayLoginController>();
		Facade.registerModule<TargetAwardViewController>();
		Facade.registerModule<ArenaMoreController>();
		Facade.registerModule<ArenaChooseController>();
		Facade.registerModule<TimeLimitLotteryController>();
		Facade.registerModule<TimeLimitSpeciaController>();
		Facade.registerModule<FeteGodController>();
		Facade.registerModule<ClothUpSucessController>();
		Facade.registerModule<PVPNetController>();
		Facade.registerModule<ActivityAllServerController>();
		Facade.registerModule<WishingWellController>();
		Facade.registerModule<LoginDeclarationController>();
		Facade.registerModule<FightTipsController>();
		Facade.registerModule<CloudController>();
		Facade.registerModule<ReBornController>();
		Facade.registerModule<LoginActivityController>();
		Facade.registerModule<ArmyBossController>();
		Facade.registerModule<QuestionController>();
		Facade.registerModule<GalaxyBattleController>();
		Facade.registerModule<GalaxyLoadingController>();
		Facade.registerModule<GalaxyTeamOverController>();
		Facade.registerModule<PandoraBoxController>();
		Facade.registerModule<CountdownStoreController>();
		Facade.registerModule<HeroTipsController>();
		Facade.registerModule<KikiPrankController>();
		Facade.registerModule<GuildFightController>();
		Facade.registerModule<CoinGetPathController>();
		Facade.registerModule<ArtifactController>();
		Facade.registerModule<JibanTipsController>();
		Facade.registerModule<SoulBoxLotteryController>();
		Facade.registerModule<SoulBoxLotteryMainController>();
		Facade.registerModule<ArtifactMainEntryController>();
		Facade.registerModule<SuperCarnivalController>();
		Facade.registerModule<GalaxyRTPVPController>();
		Facade.registerModule<GalaxyRTPVPBattleController>();
		Facade.registerModule<AchievementController>();
		Facade.registerModule<TitleController>();
		Facade.registerModule<TeamFightLoadingController>();
		Facade.registerModule<YearGiftController>();
		Facade.registerModule<HonourWarController>();
		Facade.registerModule<RegressionController>();
		Facade.registerModule<BackGiftController>();
		Facade.registerModule<FighterExamController>();
		Facade.registerModule<KlotskiController>();
		Facade.registerModule<GodTrialController>();
		Facade.registerModule<GuildDefinitelyController>();
		Facade.registerModule<GuildDefinitelyFightController>();
		Facade.registerModule<RoleSkinController>();
		Facade.registerModule<ActLotteryCardsController>();
		Facade.registerModule<ThreeWorldController>();
		Facade.registerModule<OceanColumnsController>();
		Facade.registerModule<OceanColumnsFightController>();
		Facade.registerModule<MissYarnController>();
		Facade.registerModule<RoleTalentController>();
		Facade.registerModule<MagicMirrorController>();
		Facade.registerModule<GameMessageController>();
		Facade.registerModule<GodsAltarController>();
		Facade.registerModule<CoatOfArmsController>();
		Facade.registerModule<ServerWarController>();
		Facade.registerModule<ServerWarMatchController>();
		Facade.registerModule<HadesInvasionController>();
		Facade.registerModule<EliminateController>();
		Facade.registerModule<GroupBuyController>();
		Facade.registerModule<TeamServerWarController>();
		Facade.registerModule<AnniversaryMoodsKingController>();
		Facade.registerModule<AnniversarySnowmanController>();
		Facade.registerModule<AnniversaryGiftController>();
		Facade.registerModule<LapaActivityController>();
		Facade.registerModule<PuzzleController>();
		Facade.registerModule<HeroGuardController>();
		Facade.registerModule<RelicController>();
		Facade.registerModule<ClimbTowerController>();
		Facade.registerModule<PlayerCallController>();
		Facade.registerModule<StoryRePlayController>();
		Facade.registerModule<SummitPVPNetController>();
		Facade.registerModule<HappyGashaponController>();
		Facade.registerModule<MessageBoxDiamondController>();
		Facade.registerModule<HOFController>();
		Facade.registerModule<ChooseRoleController>();
		Facade.registerModule<TopicLotteryController>();
		Facade.registerModule<WishTreeController>();
		Facade.registerModule<RetrieveResourceController>();
		Facade.registerModule<SpinPartyController>();
		Facade.registerModule<RoleEquipCardController>();
		Facade.registerModule<ArmyTrialController>();
		Facade.registerModule<SnowmanController>();
		Facade.registerModule<CrystalSignController>();
		Facade.registerModule<CrystalBattleController>();
		Facade.registerModule<LimitorceSummonController>();
		Facade.registerModule<FetterRoadController>();
		Facade.registerModule<FishingContrller>();
		Facade.registerModule<HappyBuyController>();
		Facade.registerModule<ArmyFeastController>();
		Facade.registerModule<AdvanceController>();
		Facade.registerModule<ArcheryController>();
		Facade.registerModule<GoldFlipController>();
		Facade.registerModule<SaintStewardController>();
		Facade.registerModule<NewYearActsController>();
		Facade.registerModule<LuckSummonController>();
		Facade.registerModule<SaintiaActivityController>();
		Facade.registerModule<SaintiaLotteryController>();
		Facade.registerModule<SaintiaCopyController>();

		// Third kind of step event, sent asynchronously after registration.
		DispatchAsyncEvent (eMainGameEvent.GameInitLastStep);
	}

    /// <summary>
    /// config初始化数据
    /// </summary>
    /// <returns></returns>
	public IEnumerator initConfig()
	{
		yield return 1;
		Log.l ("initConfig");
        
        // Starts from an empty config set. Config.Init then points the preparse cache at
        // PreparseDataCacheToDisks under persistentDataPath.
        Config.Clear();
		// for pre parse
		Config.Init (Application.persistentDataPath + "/PreparseDataCacheToDisks/");

		// Debug reads every .txt file under Resources/Config$LANG=<lang> and
		// Resources/BattleSystemConfig straight from disk. Release loads the language package,
		// BattleSystemConfig and Config as bundles instead.
		if (FGame.isDebug) {
		
			string path = Application.dataPath + "/Resources/Config$LANG=" + Main.inst.LangType;
		
			try {
				
				string [] initFiles = Directory.GetFiles (path,"*.txt",SearchOption.AllDirectories);
				path = Application.dataPath + "/Resources/"+"BattleSystemConfig";
				string [] initFiles2 = Directory.GetFiles (path,"*.txt",SearchOption.AllDirectories);
				string [] files = new string[initFiles.Length+initFiles2.Length];
				initFiles.CopyTo(files,0);
				initFiles2.CopyTo(files,initFiles.Length);
				for (int i = 0 ; i < files.Length; i ++ ) {
					// Opened with FileShare.ReadWrite so a file another process holds open can
					// still be read. The whole file is decoded as UTF-8.
					FileStream fs = new FileStream(files[i],FileMode.Open,FileAccess.Read,FileShare.ReadWrite); 
					byte[] bytes = new byte[fs.Length];
					fs.Read(bytes,0,bytes.Length);
					fs.Close();
					String txt = System.Text.Encoding.UTF8.GetString(bytes);
					string name = Path.GetFileNameWithoutExtension(files[i]);
					
					// LanguagePackage initializes Lang. Every other file becomes a config table,
					// with a trailing '#' handled as in parseAssetsBundleConfig.
					if (name == "LanguagePackage") {
						Lang.init (txt);
					} else   {    //必须要先PushPreparseExcel, 在call callback , 因为callback会依赖于config中的数据
					              if (name [name.Length - 1] == '#')
                        {
                            Config.PushPreparseExcel(name, txt, ConfigGetType(name.Substring(0, name.Length - 1)));
                        }
                        else
                        {
                            Config.PushPreparseExcel(name, txt, ConfigGetType(name));
                        }
					}
				}
			} catch (Exception err) {
				// Any error skips the rest of the files, but initAllModule still runs.
				Log.error ( err);
			}
			// In debug, module registration is deferred with a delay of 3 on SetTimeout.
			SetTimeout.add (3, initAllModule); 
		} else {
			// The release path nests three loads so they finish in order: the language package
			// (Lang ready), then BattleSystemConfig, then the language-specific Config bundle.
			string mutiFlag = "$LANG=" + Main.inst.LangType;

			Assets.load (Paths.getConfigPath(null, "LanguagePackage"+mutiFlag), (assetsData1,args1)=>{ 
				Lang.init((assetsData1.DebugObj as TextAsset).text);
				assetsData1.Dispose (true);
				Assets.load (Paths.getConfigPath(null, "BattleSystemConfig"), (assetsData2,args2)=>{ 
					Assets.load (Paths.getConfigPath(null, "Config" + mutiFlag), (assetsData,args)=>{ 
						// Config assets come first in the combined array and BattleSystemConfig
						// assets after them. Both bundles are disposed only after parsing.
						UnityEngine.Object[] allObj = new UnityEngine.Object[assetsData2.AllLoadedObj.Length + assetsData.AllLoadedObj.Length];
						assetsData.AllLoadedObj.CopyTo(allObj,0);
						assetsData2.AllLoadedObj.CopyTo(allObj,assetsData.AllLoadedObj.Length);
						parseAssetsBundleConfig (allObj);
						assetsData2.Dispose (true);
						assetsData.Dispose(true);
					});
				});
			});
		}
	}


	/// <summary>
	/// Resets shared state in turn: path cache, connections, global nets, view history, timers, net
	/// singletons, global events, battle events, function-open data, modules, time scale, GM
	/// function data and config. It then replaces FightPropertyConfigManager.instance, destroys the
	/// MainGame object and calls Main.inst.Go.
	/// </summary>
	public static void Restart(){
		Log.l ("Reset Game");
        Paths.LangFlagStrCache = null; 
		ConnectManager.manager().closeAllConnects();
		GlobalNet.Clear();
		BaseView.History.Clear();
		SetTimeout.Clear ();

        GameNetBase.Dispose();
		//reset 
		GlobalEvent.remove ();
		
		BattleSceneManager.inst.RemoveEvent ();



        FunOpenManager.GetInstance().Reset();

		Facade.clearModule ();

		// Time scale is restored to 1, undoing any paused or changed speed.
		Time.timeScale = 1;

        GMFunOpenManager.Inst.Reset();

        Config.Clear();


        FightPropertyConfigManager.instance = new FightPropertyConfigManager();

        // Static method, so it depends on MainGame.inst still pointing at the live instance.
        Destroy (MainGame.inst.gameObject) ;
        Main.inst.Go ();
    }
}
