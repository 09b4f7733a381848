/*
 * Bridges the game and a native platform SDK: outgoing requests go through SendMsg to
 * SDKManager.inst, using the string constants as command names. Private handlers, each taking one
 * string argument, turn SDK replies (often JSON decoded with MiniJSON) into data objects and
 * re-raise them as eSDKEvent or GlobalEvent events. Login runs in order: auth_success stores
 * ServerInfo and asks for app info, then get_app_info stores AppInfo and dispatches
 * LoginServerSuccess with the stored ServerInfo. Server list and goods list replies become
 * SDK_ServerListInfo and Json_Goods objects, and GiftPakageGoods joins config, SDK goods data and
 * server purchase counters held in GiftServerData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class SDKHandler : GameEvent {

	/// <summary>
	/// Each constant is a command name passed as the first argument of SendMsg.
	/// </summary>
	public const string SEND_LOGIN = "login";
	public const string SEND_LOGIN_EX = "loginEx";
	public const string SEND_GET_SERVER_LIST = "getServerList";
	public const string SEND_LOGIN_SERVER = "loginServer";
	public const string SEND_LOGINOUT = "loginout";
	public const string SEND_EXIT = "exit";
	public const string SEND_START_GAME = "startGame";
	public const string SEND_CREATE_ROLE = "createRole";
	public const string SEND_PUSH_NOTIFICATION = "pushNotification";
	public const string SEND_CLEAR_ALL_NOTIFICATION = "cleanAllNotifi";
    /////	<summary>
    /////	获取appInfo
    /////	</summary>
	public const string SEND_GET_APPINFO = "getAppInfo";
    /////	<summary>
    /////	获取动态更新
    /////	</summary>
	public const string SEND_DYNAMIC_UPDATE = "getDynamicUpdate";
    /////	<summary>
    /////	分享微博
    /////	</summary>
	public const string SEND_SHARE = "sharePlatform";
    /////	<summary>
    /////	粉丝团
    /////	</summary>
	public const string SEND_OPENFANS = "openFBFans";
    /////	<summary>
    /////	购买支付
    /////	</summary>
	public const string SEND_BUY = "buy";
    /////	<summary>
    /////	获取产品列表
    /////	</summary>
	public const string SEND_GET_GOODS_LIST = "getGoodsList";
    /////	<summary>
    /////	获取腾讯Q币信息
    /////	</summary>
	public const string SEND_GET_TENCENT_Q = "selectMoney";
    /////	<summary>
    /////	购买腾讯Q币
    /////	</summary>
	public const string SEND_BUY_TENCENT_Q = "buyTencent";
    /////	<summary>
    /////	获取L钱包信息
    /////	</summary>
	public const string SEND_GET_L_RMB = "checkWalletBalance";
    /////	<summary>
    /////	获取游戏公告
    /////	</summary>
	public const string SEND_GET_MAINTAIN_NOTICE = "getMaintainNotice";
    /////	<summary>
    /////	复制到剪切板
    /////	</summary>
	public const string SEND_COPY_CLIPBOARD = "setClipboard";
    /////	<summary>
    /////	账户服务
    /////	</summary>
	public const string SEND_ACCOUNT_SERVICE = "ykShowAccAndCustomer";
    /////	<summary>
    /////	获取分享列表
    /////	</summary>
	public const string SEND_ENTER_SOCIAL = "enterSocial";
    /////	<summary>
    /////	开始录像
    /////	</summary>
	public const string SEND_START_RECORD_VEDIO = "startRecordVedio";
    /////	<summary>
    /////	结束录像
    /////	</summary>
	public const string SEND_STOP_RECORD_VEDIO = "stopRecordVedio";
    /////	<summary>
    /////	播放语音
    /////	</summary>
	public const string SEND_PLAY_VEDIO = "playVedio";
    /////	<summary>
    /////	判斷是否是iphonex
    /////	</summary>
	public const string SEND_ISIPHONE_TYPE = "isiPhonetype";
    /////	<summary>
    /////	礼包购买
    /////	</summary>
	public const string SEND_BUYGIFTPAKAGE = "buy_pro";
    /////	<summary>
    /////	礼包产品列表
    /////	</summary>
	public const string SEND_GET_GIFTPAKAGE_LIST = "getGoodsList_pro";
    /////	<summary>
    /////	游戏角色基本信息提交
    /////	</summary>
	public const string GAME_ROLE_INFO = "gameRoleInfo";
    /////	<summary>
    /////	获取电量
    /////	</summary>
	public const string GET_BATTERY = "getBattery";
    /////	<summary>
    /////	评论点击跳转
    /////	</summary>
	public const string SEND_JUMP_STORE_VIEW = "jumpGoogleMarket";
    /////	<summary>
    /////	成就
    /////	</summary>
	public const string SEND_OPEN_ACHIEVEWMENT_VIEW = "UnlockAchievement";

	/// <summary>
	/// Shared instance created at type initialisation; several methods below call through inst
	/// instead of this.
	/// </summary>
	public static SDKHandler inst = new SDKHandler();

	/// <summary>
	/// Set only by auth_success, and read by get_app_info when it dispatches LoginServerSuccess; if
	/// auth_success never succeeded it is still the default struct.
	/// </summary>
	public SDK_LoginServerInfo ServerInfo;
	/// <summary>
	/// Set by get_app_info from the SDK's app info reply.
	/// </summary>
	public SDK_AppInfo AppInfo;

	public SDKHandler() {

	}

	/// <summary>
	/// Errors thrown by event listeners are logged under this class's tag instead of propagating.
	/// </summary>
	protected override void EventHandlerError(Exception error) {
		Log.error("EventHandlerError SDKHandler", error);
	}

	/// <summary>
	/// Forwards the command and arguments unchanged; because args is params, an object[] passed in
	/// is used as the whole argument array.
	/// </summary>
	public void SendMsg(string msg, params object[] args) {
		SDKManager.inst.SendMsg(msg, args);
	}

	/// <summary>
	/// Expects JSON such as {"level":50,"scale":100}, giving currentBattery 50 and maxBattery 100.
	/// If the text does not decode to an object, the model is left unchanged but GetElectricity is
	/// still dispatched; a missing key throws instead.
	/// </summary>
	private void current_battery(string args) {
		var jsonData = MiniJSON.Json.Decode(args) as Dictionary<string, object>;
		if (jsonData!=null) {
			MainUIModel.s_instance.currentBattery= jsonData["level"].ToString().ToFloat();
			MainUIModel.s_instance.maxBattery = jsonData["scale"].ToString().ToFloat();
		}
		this.DispatchEvent(eSDKEvent.GetElectricity);
	}



	/** fbFans */
	public void openFBFans(string url = null) {
		// The url is passed as the single argument even when it is null.
		SDKManager.inst.SendMsg(SEND_OPENFANS, url);
	}

	/**
	 * 评论点击跳转修改
	 */ 
	public  void JumpStoreView()
	{
		// Sends the store-jump command with no arguments.
		SDKHandler.inst.SendMsg(SDKHandler.SEND_JUMP_STORE_VIEW);
	}

	public void SendPushNotif(string content, int seconds, int rep) {
	}

	public void SendClearAllNotif() {
		// Asks the SDK to clear every pending local notification.
		this.SendMsg(SEND_CLEAR_ALL_NOTIFICATION);
	}
	
	/** 发送统计信息*/
	public void SendBIStep(eBIStep step, string flag = null) {
		Log.l("SendBIStep", (int)step, step.ToString(), flag);
		// The step's numeric value is sent as text, e.g. a step with value 5 sends "5"; with a
		// flag the command changes to gameStepInfoFlag and the flag follows as a second argument.
		if (flag == null) SendMsg("gameStepInfo", ((int)step).ToString());
		else SendMsg("gameStepInfoFlag", ((int)step).ToString(), flag);
	}

	private void login_success(string args) {
		// The argument is ignored; only the event is raised.
		DispatchEvent(eSDKEvent.LoginUserSuccess);
	}

	private void login_failed(string args) {
		//我们的请求接口不并存在参数回调 必须要求发sdk
		SendMsg(SEND_LOGIN_EX, "", 1);
	}

	/// <summary>
	/// Any authentication failure text is ignored and listeners get LoginServerFailed with no data.
	/// </summary>
	private void auth_failed(string args) {
		DispatchEvent(eSDKEvent.LoginServerFailed);
	}

	/// <summary>
	/// Reacts exactly like login_failed, ignoring the argument.
	/// </summary>
	private void login_cancle(string args) {
		//我们的请求接口不并存在参数回调 必须要求发sdk
		SendMsg(SEND_LOGIN_EX, "", 1);
	}

	/// <summary>
	/// Builds two lists from the reply: up holds every server in reply order, down holds only
	/// servers whose id appears in currLoginServers. Both are dispatched together.
	/// </summary>
	private void get_server_list_success(string args) {
		var json = MiniJSON.Json.Decode(args) as Dictionary<string, object>;
		List<SDK_ServerListInfo> up = new List<SDK_ServerListInfo>();
		List<SDK_ServerListInfo> down = new List<SDK_ServerListInfo>();
		List<object> serverUserInfo = null;
		// A string here means no roles exist, so serverUserInfo stays null and every server gets
		// an empty SDK_UserInfo; a cast failure below is logged and also leaves it null.
		if (json["serverUserinfo"] is string) // 如果区服上角色为空 则是字符串
		{
			Log.l("no Data ");
		} else {
			try {
				serverUserInfo = (List<object>)json["serverUserinfo"];
			} catch (Exception e) {
				Log.error("SDK玩家信息异常", e);
			}
		}
		// Unlike serverUserinfo, this key is read and cast without a guard, so a missing or
		// non-list value throws.
		List<object> servers = (List<object>)json["servers"];

		string[] currloginServers = null;
		if (json.ContainsKey("currLoginServers")) {
			string cLs = json["currLoginServers"].ToString();
			if (!string.IsNullOrEmpty(cLs)) {
				// A value such as "3|7" yields ids "3" and "7".
				currloginServers = cLs.Split('|');
			}
		}

		for (int i = 0; i < servers.Count; i++) {
			SDK_ServerListInfo info = new SDK_ServerListInfo(servers[i] as List<object>, serverUserInfo);
			//如果一个玩家在多个服务区 有角色的 服务器 
			if (currloginServers != null && currloginServers.Contains(info.sid.ToString())) {
				down.Add(info);
			}
			up.Add(info);
		}
		// Listeners receive up first, then down.
		DispatchEvent(eSDKEvent.GetServerListSuccess, up, down);
	}

	private void get_server_list_failed(string _args) {
		DispatchEvent(eSDKEvent.GetServerListFailed);
	}

	/// <summary>
	/// If SDK_LoginServerInfo throws (a missing key, a null decode or no port in the URL), the
	/// error is logged and neither the BI step nor the app info request is sent, so
	/// LoginServerSuccess is never dispatched.
	/// </summary>
	private void auth_success(string args) {
		var json = MiniJSON.Json.Decode(args) as Dictionary<string, object>;
		try {
			ServerInfo = new SDK_LoginServerInfo(json);
			inst.SendBIStep(eBIStep.Finish_PlatformLoginGameServeComplete);
			SendMsg(SEND_GET_APPINFO);
		} catch (Exception e) {
			Log.error(e.Message, "\n", e.StackTrace);
		}
	}

	/// <summary>
	/// The BI step is reported before parsing; an exception from SDK_AppInfo is not caught here and
	/// stops the dispatch.
	/// </summary>
	private void get_app_info(string args) {
		inst.SendBIStep(eBIStep.Finish_GetAppInfoComplete);
		AppInfo = new SDK_AppInfo(args);
		DispatchEvent(eSDKEvent.LoginServerSuccess, ServerInfo);
	}

	private void get_maintainnotice(string args) {
		// The raw notice text is passed to listeners unparsed.
		DispatchEvent(eSDKEvent.GetMaintainNoticeSuccess, args);
	}

	private void get_dynamic_update_failed(string args) {
	}

	private void get_dynamic_update_success(string args) {
		// The raw reply text is passed to listeners unparsed.
		DispatchEvent(eSDKEvent.DynamicUpdateSuccess, args);
	}

	private void share_success(string args) {
		// Shows a localized tip, then tells the activity code to report the share to the game
		// server.
		GlobalEvent.dispatch(eEventName.SmallTipsShow, "ScriptLang_73".Lang());
		GlobalEvent.dispatch(eEventName.ActivitySendShareToServer);
	}

	private void share_fail(string args) {
		// Shows a localized share-failed tip; the argument is ignored.
		GlobalEvent.dispatch(eEventName.SmallTipsShow, "share_fail".Lang());
	}

	private void select_success(string args) {
		Log.l("获取Q点成功", args);
		// The SDK's reply text is forwarded unparsed.
		GlobalEvent.dispatch(eSDKEvent.GetTencentQSuccess, args);
	}

	private void buy_tencent_success(string args) {
		Log.l("购买Q点成功");
		GlobalEvent.dispatch(eSDKEvent.BuyTencentQSuccess, args);
	}

	private void get_wallet_balance_success(string args) {
		// An empty or null balance is reported as "0".
		if (string.IsNullOrEmpty(args)) args = "0";
		Log.l("获取L币成功");
		GlobalEvent.dispatch(eSDKEvent.GetLSuccess, args);
	}

	private void get_wallet_balance_failed(string args) {
		// Dispatches the same GetLSuccess event as the success handler, with args defaulting to
		// "0".
		if (string.IsNullOrEmpty(args)) args = "0";
		Log.l("获取L币失败");
		GlobalEvent.dispatch(eSDKEvent.GetLSuccess, args);
	}

	private void buy_wallet_balance_success(string args) {
		GlobalEvent.dispatch(eSDKEvent.BuyLSuccess);
	}

	/// <summary>
	/// Reports step 18 before parsing, and 19 and 20 only when at least one product was decoded.
	/// Each array element becomes a Json_Goods; the event is dispatched even for an empty list. A
	/// reply that is not a JSON array leaves json null and throws.
	/// </summary>
	private void pay_goods_list(string args) {
		SDKManager.inst.SendMsg("gameStepInfo", "18");
		var json = MiniJSON.Json.Decode(args) as List<object>;
		List<Json_Goods> list = new List<Json_Goods>();
		for (int i = 0; i < json.Count; i++) {
			list.Add(new Json_Goods(json[i] as Dictionary<string, object>));
		}
		if (list.Count > 0) {
			SDKManager.inst.SendMsg("gameStepInfo", "19");
			SDKManager.inst.SendMsg("gameStepInfo", "20");
		}
		DispatchEvent(eSDKEvent.GetGoodListSuccess, list);
	}

	/// <summary>
	/// Same flow as pay_goods_list for gift packages, using steps 22, then 23 and 24 when the list
	/// is non-empty.
	/// </summary>
	private void pay_goods_list_pro(string args) {
		SDKManager.inst.SendMsg("gameStepInfo", "22");
		var json = MiniJSON.Json.Decode(args) as List<object>;
		List<Json_Goods> list = new List<Json_Goods>();
		for (int i = 0; i < json.Count; i++) {
			Json_Goods data = new Json_Goods(json[i] as Dictionary<string, object>);
			list.Add(data);
		}
		if (list.Count > 0) {
			SDKManager.inst.SendMsg("gameStepInfo", "23");
			SDKManager.inst.SendMsg("gameStepInfo", "24");
		}
		DispatchEvent(eSDKEvent.GetPakageListSuccess, list);
	}

	public void SendSDKUserInfo() {
		// The server name comes URL-escaped from PlayerPrefs and defaults to a single space; it is
		// sent twice in the argument list.
		string server = WWW.UnEscapeURL(PlayerPrefs.GetString("F_TempServer", " "));
		// Only the Amazon platform adds the role creation time as a seventh argument.
		if (Main.inst.Plantform == ePlantform.AMAZON) {
			SendMsg(GAME_ROLE_INFO, UserInfoModel.inst.Uid, UserInfoModel.inst.Nickname, UserInfoModel.inst.Lv.ToString(), server, server, "icon=" + UserInfoModel.inst.Style, LoginModel.inst.CreateRoleTime.ToString());
		} else {
			SendMsg(GAME_ROLE_INFO, UserInfoModel.inst.Uid, UserInfoModel.inst.Nickname, UserInfoModel.inst.Lv.ToString(), server, server, "icon=" + UserInfoModel.inst.Style);
		}
	}

	/// <summary>
	/// Only when a GameNetTipsView exists does it reset InitIndex to 0 and return to login;
	/// otherwise nothing happens.
	/// </summary>
	private void auth_logout(string args) {
		Log.l("注销成功");
		GameNetTipsView view = Facade.getModuleView<GameNetTipsController, GameNetTipsView>();
		if (view != null) {
			MainGame.inst.InitIndex = 0;
			view.ReleaseAndShowLogin(true);
		}
	}

	public void playVedio(string vedioUrl) {
		// The explicit object[] becomes the params array itself, so the SDK receives the URL as
		// its only argument.
		SendMsg(SEND_PLAY_VEDIO, new object[] { vedioUrl });
	}

	private void start_playvedio(string str) {
		GlobalEvent.dispatch(eEventName.ChatStartPlayAudio);
	}

	public void stopRecordVedio() {
		SendMsg(SEND_STOP_RECORD_VEDIO);
	}

	/// <summary>
	/// iPhone players send iurl and every other platform sends aurl; quality and max time travel as
	/// strings.
	/// </summary>
	public void startRecordVedio(string aurl, string iurl, int quality, int vedioMaxTime) {
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			SendMsg(SEND_START_RECORD_VEDIO, new object[] { iurl.ToString(), quality.ToString(), vedioMaxTime.ToString() });
		else
			SendMsg(SEND_START_RECORD_VEDIO, new object[] { aurl.ToString(), quality.ToString(), vedioMaxTime.ToString() });
	}

	/// <summary>
	/// Expects JSON with url and time. A recording whose time reaches ChatModel.RECORD_TIME (e.g.
	/// 60 against a limit of 60) shows a timeout tip, but the recording is still dispatched as a
	/// success.
	/// </summary>
	private void record_vedio_sucess(string str) {
		var dic = MiniJSON.Json.Decode(str) as Dictionary<string, object>;
		string url = dic["url"].ToString();
		int time = StringKit.toInt(dic["time"].ToString());
		int recordTime = ChatModel.RECORD_TIME;
		if (time >= recordTime) {
			GlobalEvent.dispatch(eEventName.SmallTipsShow, "chat_recordTimeout".Lang(recordTime.ToString()));
		}
		GlobalEvent.dispatch(eEventName.RecordAudioSucces, url, time);
	}

	private void record_vedio_failed(string str) {
		// The SDK's failure text is shown to the player as given.
		string msg = str;
		GlobalEvent.dispatch(eEventName.SmallTipsShow, msg);
	}

	private void playvedio_failed(string str) {
		// The argument is ignored; a localized failure tip is shown.
		GlobalEvent.dispatch(eEventName.SmallTipsShow, "playvedio_failed".Lang());
	}

	private void iphonex(string str) {
		Log.l("iPhone SX");
		// The argument is ignored; only the flag changes.
		Main.inst.IsIphoneX = true;
	}

	private void noiphonex(string str) {
		// Clears the flag set by iphonex.
		Main.inst.IsIphoneX = false;
	}

	public  void  getPakage(string args)
	{
	}

	public  void  buyPakage(string args)
	{

	}

	public void OpenAchievementView(string args)
	{
		// Forwards args as the single argument of the achievement command.
		SDKHandler.inst.SendMsg(SDKHandler.SEND_OPEN_ACHIEVEWMENT_VIEW,args);
	}
}

/// <summary>
/// One server entry decoded from a positional JSON array: [0] id, [1] name, [2] hot when "1", [3]
/// new when "1", [4] isOpen when "0", and an optional [5] "state#tips" string.
/// </summary>
public struct SDK_ServerListInfo {
	public int sid;			// 服务器ID
	public string name;		// 服务器名字
	public bool isHot;		// 是否是热门服务器
	public bool isNew;		// 是否是新服务器
	public bool isOpen;		// 是否开启显示服务器ID

	public string centerUrl;// 暂时没有
	public string ip;       // 暂时没有
	public int port;        // 暂时没有

	public bool showTips;	// 是否显示提示
	public string notOpenTips;	// 服务器不开放提示

	public SDK_UserInfo userInfo;	// 用户角色信息 如果没有角色则显示队伍

	public SDK_ServerListInfo(List<object> server, List<object> users = null) {
		if (server == null) {
			Log.error("服务器列表为空！！！！！");
		}

		//服务器id
		this.sid = server[0].ToString().ToInt();
		//服务器名字
		this.name = server[1].ToString();
		//是否是热门服务器
		this.isHot = server[2].ToString() == "1" ? true : false;
		//是否是新服务器
		this.isNew = server[3].ToString() == "1" ? true : false;
		//是否开启显示服务器ID
		this.isOpen = server[4].ToString() == "0" ? true : false;

		this.showTips = false;
		// "0#Closed" gives showTips true and notOpenTips "Closed"; "1" gives showTips false and
		// the localized "weihu" text, which is also used when [5] is absent.
		if (server.Count > 5) {
			string state = server[5].ToString();
			string[] list = state.Split('#');
			this.showTips = list[0] == "0" ? true : false;
			if (list.Length > 1) this.notOpenTips = list[1];
			else this.notOpenTips = Lang.get("weihu");
		} else {
			this.notOpenTips = Lang.get("weihu");
		}

		// These three fields are always set to empty values here.
		this.centerUrl = "";
		this.ip = "";
		this.port = 0;

		Log.l("服务器id：" + sid + "  服务器名：" + name + "  isHot：" + this.isHot + "  isNew：" + this.isNew + "  isOpen：" + this.isOpen);
		// Starts from an empty SDK_UserInfo. If several role entries match, the last one wins, and
		// a malformed entry stops the loop with a log, keeping whatever was already set.
		this.userInfo = new SDK_UserInfo();
		try {
			if (users != null) {
				for (int i = 0; i < users.Count; i++) {
					Dictionary<string, object> dic = (Dictionary<string, object>)users[i];
					// Compared as text, so "07" would not match sid 7.
					if (dic["serverid"].ToString().Equals(this.sid.ToString())) {//过滤其他服
						// The userinfo field is itself a JSON string and is decoded a second time.
						var userinfo = MiniJSON.Json.Decode(dic["userinfo"].ToString()) as Dictionary<string, object>;
						this.userInfo = new SDK_UserInfo(userinfo["rolename"].ToString(), userinfo["rolelevel"].ToString(), userinfo["icon"].ToString());
					}
				}
			}
		} catch (Exception e) {
			Log.error("SDK获取玩家详细数据异常", e);
		}
	}

	/// <summary>
	/// Tips and role info are not included in this text.
	/// </summary>
	public override string ToString() {
		return "sid: " + this.sid + "|name: " + this.name + "|isHot: " + this.isHot + "|isNew: " + this.isNew + "|isOpen: " + this.isOpen + "|centerUrl: " + this.centerUrl + "|ip: " + this.ip + "|port: " + this.port + "|";
	}
}
/// <summary>
/// Role summary shown on a server entry; the level is kept as text.
/// </summary>
public struct SDK_UserInfo {
	public string name;
	public string lv;
	public string icon;
	public SDK_UserInfo(string _name, string _lv, string _icon) {
		this.name = _name;
		this.lv = _lv;
		this.icon = _icon;
	}

	public override string ToString() {
		return "name: " + this.name + "|lv: " + this.lv + "|icon: " + this.icon;
	}
}

/// <summary>
/// Connection settings from the SDK's auth reply.
/// </summary>
public struct SDK_LoginServerInfo {
	public string loginUrl;
	public string gameBaseUrl;
	public string gameTongJiId;
	public string ip;
	public int port;

	public SDK_LoginServerInfo(Dictionary<string, object> item) {
		this.loginUrl = item["loginurl"].ToString();
		this.gameBaseUrl = item["game_base_url"].ToString();
		this.gameTongJiId = item["game_tongji_id"].ToString();
		string[] ipaddress = this.gameBaseUrl.Replace("http://", "").Replace("https://", "").Split(':');
		ip = ipaddress[0];
		port = ipaddress[1].ToInt();

		// Building this struct also updates ReChargeModel: 0 opens refunds, any other value closes
		// them, and an absent key leaves the setting unchanged.
		if (item.ContainsKey("tuikuan")) {
			ReChargeModel.Inst.IsTuikuanOpen = item["tuikuan"].ToString().ToInt() == 0 ? true : false;
		}
	}
}

public struct SDK_AppInfo {
	public string appId;
	public string appName;
	public string appVersion;
	public string deviceId;
	public string qudao;

	public SDK_AppInfo(string msg) {
		// Every key below is required; a missing key or a non-object reply throws.
		var dic = MiniJSON.Json.Decode(msg) as Dictionary<string, object>;
		this.appName = dic["appName"].ToString();
		this.appId = dic["appId"].ToString();
		this.appVersion = dic["version"].ToString();
		this.deviceId = dic["deviceId"].ToString();
		// qudao is filled from the same appId key as appId.
		this.qudao = dic["appId"].ToString();
	}
}
/**
 * 产品类
 */
public class Json_Goods {
	/// <summary>
	/// amount, id, rate, desc2 and name are required keys in the parsing constructor; the remaining
	/// fields are optional or filled by the setters.
	/// </summary>
	public string amount;
	public string id;
	public string rate;
	public string desc1;
	public string desc2;
	public string name;
	public bool firstDouble;
	public bool visible;
	public bool chargedVisible;

	public string limitdesc;
	public string timeDesc;
	public int endTime;
	public int begTime;
	public int buyCount;
	public int maxBuy;
	public int giftType;
	public int giftCount;
	/** 0标识元宝 1标识礼包 */
	public int type = 0;
    /// <summary>
    /// 0标识正常 1标识上新 2标识推荐
    /// </summary>
    public int groomType = 0;

	public Json_Goods() {

	}

	/// <summary>
	/// Optional flags are set only when the key is present and its text equals "true"; otherwise
	/// they stay false.
	/// </summary>
	public Json_Goods(Dictionary<string, object> data) {
		amount = data["amount"].ToString();
		id = data["id"].ToString();
		rate = data["rate"].ToString();
		if (data.ContainsKey("desc1")) desc1 = data["desc1"].ToString();
		desc2 = data["desc2"].ToString();
		name = data["name"].ToString();
		if (data.ContainsKey("firstDouble")) firstDouble = data["firstDouble"].ToString() == "true";
		if (data.ContainsKey("visible")) visible = data["visible"].ToString() == "true";
		if (data.ContainsKey("chargedVisible")) chargedVisible = data["chargedVisible"].ToString() == "true";
		// type and groomType keep their default 0 when their keys are absent.
		if (data.ContainsKey("type")) type = StringKit.toInt(data["type"].ToString());
        if (data.ContainsKey("groomType")) groomType = StringKit.toInt(data["groomType"].ToString());
	}

	/// <summary>
	/// The parsed value is turned into a DateTime by TimeKit, and its year, month and day fill the
	/// localized ScriptLang_763 text.
	/// </summary>
	public void setEndTime(string time) {
		endTime = StringKit.toInt(time);
		DateTime t = TimeKit.getDateTime(endTime);
		timeDesc = "ScriptLang_763".Lang(t.Year.ToString(), t.Month.ToString(), t.Day.ToString());
	}

	public void setBeginTime(string time) {
		begTime = StringKit.toInt(time);
	}

	public void setBuyCount(string count) {
		// These setters parse their text with StringKit.toInt.
		buyCount = StringKit.toInt(count);
	}
	public void setBuyMaxNum(string max) {
		maxBuy = StringKit.toInt(max);
	}
	public void setGiftType(string type) {
		giftType = StringKit.toInt(type);
	}
	public void setGiftNum(string num) {
		giftCount = StringKit.toInt(num);
	}
    /// <summary>
    /// 0标识正常 1标识上新 2标识推荐
    /// </summary>
    /// <param name="type"></param>
    public void setGroomType(string type)
    {

        groomType = StringKit.toInt(type);
    }
}

/// <summary>
/// 礼包对象
/// </summary>
public class GiftPakageGoods
{
    public string goodsID;
    public List<AwardData> awardDatas;
    public Json_Goods sdkData;
    public GiftPakageConfig baseData;
    public GiftServerData serverData;
    public GiftPakageGoods() {}
    public GiftPakageGoods(string id)
    {
        goodsID = id;
        // Config lookup by id; each configured award is turned into an AwardData in order.
        baseData = Config.get<GiftPakageConfig>(goodsID);
        awardDatas = new List<AwardData>();
        for (int j = 0; j < baseData.awards.Length; j++)
        {
            AwardData curAward = Utils.FormatCfgAward(baseData.awards[j]);
            awardDatas.Add(curAward);
        }
    }

    public void SetSDKData(Json_Goods sdkData)
    {
        // Stores the reference as given.
        this.sdkData = sdkData;
    }

    /// <summary>
    /// Creates serverData on the first call and updates the same object in place afterwards, so
    /// anyone holding it sees the new values. It also reloads config for goodsID and replaces
    /// awardDatas with a freshly built list.
    /// </summary>
    public void SetServerData(string goodsID, HashSet<string> rechargeID,int curCount,int maxCount,long beginTime,long endTime,long refreshTime,long interval)
    {
        if (serverData == null)
        {
            serverData = new GiftServerData()
            {
                rechargeID = rechargeID,
                curCount = curCount,
                maxCount = maxCount,
                beginTime = beginTime,
                endTime = endTime,
                refreshTime = refreshTime,
                refreshInterval = interval
            };
        }
        else
        {
            serverData.rechargeID = rechargeID;
            serverData.curCount = curCount;
            serverData.maxCount = maxCount;
            serverData.beginTime = beginTime;
            serverData.endTime = endTime;
            serverData.refreshTime = refreshTime;
            serverData.refreshInterval = interval;
        }
        this.goodsID = goodsID;
        baseData = Config.get<GiftPakageConfig>(goodsID);
        awardDatas = new List<AwardData>();
        for (int j = 0; j < baseData.awards.Length; j++)
        {
            AwardData curAward = Utils.FormatCfgAward(baseData.awards[j]);
            awardDatas.Add(curAward);
        }
    }
}

/// <summary>
/// Purchase counters for one gift package, with a periodic reset time.
/// </summary>
public class GiftServerData
{
    public HashSet<string> rechargeID;
    public int curCount;
    public int maxCount;
    public long beginTime;
    public long endTime;
    public long refreshTime;
    public long refreshInterval;

    /// <summary>
    /// Allows reaching maxCount exactly: with curCount 2 and maxCount 3, AddCount() returns true
    /// and gives 3, then the next call fails and leaves 3.
    /// </summary>
    public bool AddCount(int count = 1)
    {
        if (curCount + count > maxCount) return false;
        else
        {
            curCount += count;
            return true;
        }
    }

    /// <summary>
    /// Advances refreshTime by one interval per call and zeroes the count, however much time has
    /// passed.
    /// </summary>
    public void RefreshCount()
    {
        refreshTime += refreshInterval;
        curCount = 0;
    }
}
