/*
 * Runs a screen that exchanges diamonds (the rmb resource) for gold (money), either one attempt at
 * a time or as a batch, with crit multipliers from the server and an optional double-activity
 * bonus. The shared GoldPointingModel.s_instance.GPType decides which of five panels RefreshData
 * shows, and the button handlers change GPType through JudgeType before redrawing. A successful
 * attempt requests the crit array from GoldPointtingNet, then its callback updates the local
 * balances and GPCount, appends an entry to a per-day PlayerPrefs record and plays the tweens.
 * Awake caches nodes and registers events, Start forces the GP panel, and OnShow wires the button
 * callbacks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 点金模块管控类（各种点金模式转换以及对应GUI控制类）
/// </summary>
/// <remarks>注：
/// 暂时不知怎么做到，简洁的调用MonoBehaviour生命周期函数，如Awake，Start，OnDestroy
/// 暂时将GoldPointingView作为管理类是如下几个原因所致：
/// 1.点金各种模式模块数量暂时还不够多，管控类的职能还没像UnitList那样提取出来
/// 2.点金管控类，是一个View模块，会有Show和关闭时的渐变动画
/// </remarks>
public class GoldPointingView : BaseView
{
	public GameObject m_gpEffect;					//点金效果动态组件容器
	public FUITexture m_uiSpriteGP;					//点金标题
	public FUILabel m_labelGPCount;					//点金剩余次数

	public FUILabel m_labelCostDiamondCount;		//该次点金消耗钻石数

	public FUILabel m_labelGetGoldCount;			// 该次点金获得的金币数

	public Transform m_labelGPGetGold;				//点金获得金币

	public FUILabel m_labelGPGetGoldCount;			//点金获得金币（数目）

	public Transform m_labelGPStrike;				//点金获得暴击（数目）

	public UISprite m_uiSpriteContinuousGPNeedCost;	//消耗物品图标

	public UISprite m_uiSpriteContinuousGPGetAtLeast;//获得物品图标

	public FUILabel m_labelContinuousGPTittle;		//标题

	public FUILabel m_labelContinuousGPNeedCost;	//消耗物品

	public FUILabel m_labelContinuousGPNeedCostCount;	//消耗物品数量

	public FUILabel m_labelContinuousGPGetAtLeast;	//获得物品

	public FUILabel m_labelContinuousGPGetAtLeastCount;//获得物品数量

	public UITable m_itemHandler;					//子物品容器
	public GameObject m_effect;
	public GameObject m_itemResource;				//子物品资源

	public FUIButton m_okBtn;						//连续点金并收取

	/// <summary>
	/// Index 0 is wired to GPOneTime and index 1 to GPContinuous in OnShow; RefreshData writes the
	/// continuous title into the label on index 1's first child.
	/// </summary>
	public FUIButton[] m_ButtonGP = new FUIButton[2];

	/// <summary>
	/// Index 0 is wired to ContinuousGPCancel and index 1 to ContinuousGPOK in OnShow.
	/// </summary>
	public FUIButton[] m_ButtonContinuousGP = new FUIButton[2];

	private FUILabel m_labelChargeTip;				//充值提示语

	private FUILabel m_labelVIPTip;                 //VIP提示语

	private FUIButton m_close;

	private Transform m_Transform;

	private GameObject openBox;
	private GameObject closeBox;

	private GameObject flyLabelTmp;
	private Transform flyLabelContent;

	private FUIButton[] m_ButtonCharge = new FUIButton[2];

	private FUIButton[] m_ButtonVIP = new FUIButton[2];

	/// <summary>
	/// Panel type that ChargeCancel restores. Start, GPOneTime, GPContinuous and ContinuousGPOK
	/// store the current GPType here before they change it, so the end value only stands until
	/// Start runs.
	/// </summary>
	private eGPType m_lastGPType = eGPType.end;

	/// <summary>
	/// Awake fills the slots in the order GP, ContinuousGP, ContinuousGPEffect, Charge, VIP.
	/// RefreshData indexes the array with GPType's integer value, so this order has to match the
	/// enum.
	/// </summary>
	private GameObject[] m_arrGameObject = new GameObject[5];	//管理五个界面的GameObject
	////////////////////////////External///////////////////////////////
	private FUIButton goldPointings_checkRecord;
	private FUIButton goldPointings_ok;
	private GameObject goldPointings_openBox;
	private FUILabel goldPointings_countLabel;
	private GameObject recordPanel;
	private GameObject record_tmp;
	private UIGrid record_grid;
	private FUIButton record_close;
	/// <summary>
	/// Parsed entries of today's record string. ClickRecord clears and rebuilds this list on every
	/// open.
	/// </summary>
	private List<GoldPoint> goldPointList = new List<GoldPoint>();
	private GameObject dianjingEffect;
	/// <summary>
	/// Local positions of the double-activity badge after a single attempt. The left position is
	/// the default, and the badge moves to the right position when a crit label is also shown.
	/// </summary>
	private Vector3 doublePos_right = new Vector3(356, -71, 0);
	private Vector3 doublePos_left = new Vector3(153, -71, 0);
	/// <summary>
	/// Matching badge positions inside each fly-label clone during a batch, chosen per item in
	/// InitItem.
	/// </summary>
	private Vector3 continuationDoublePos_right = new Vector3(450, 2, 0);
	private Vector3 continuationDoublePos_left = new Vector3(260, 2, 0);

	private FUILabel goldCount;
	private FUILabel diamondCount;
	private FUILabel energyCount;

	private FUIButton diamondAddBtn;
	private FUIButton diamondLabelBtn;

	private FUIButton energyAddBtn;
	private FUIButton energyLabelBtn;

	private FUIButton newCheckRecordBtn;

	private UIScrollView recordScrollView;

	private GameObject noRecordTips;

	private Transform doubleTrans;
	/// <summary>
	/// Awake looks these up once. When no "active_more_times" activity exists, m_dad stays null and
	/// every double count is 0.
	/// </summary>
	private ActivityData doubleData = null;
	private DoubleActivityData m_dad = null;
	private GameObject doubleActivityObj;
	private FUILabel doubleActivityLabel;
	private FUILabel doubleActivityValue;

	private List<GameObject> goldList;

	/// <summary>
	/// Looks up the bonus for the next attempt: the key is goldPointCount + 1. For example, with
	/// goldPointCount 2 it reads key 3, and a missing key gives 0. Callers increment goldPointCount
	/// after using a non-zero bonus, so each bonus entry is used once.
	/// </summary>
	private int GetDoubleActivityDoubleCount()
	{
		if (m_dad == null)
				return 0;

		int result = 0;
		int nextGoldPointCount = m_dad.goldPointCount + 1;
		result = 
			m_dad.goldPointDoubles.ContainsKey (nextGoldPointCount) ? m_dad.goldPointDoubles [nextGoldPointCount] : 0;
		
		return result;
	}

	FUITexture roleTex;
	/// <summary>
	/// Caches every node by hierarchy path, so the paths must match the prefab. A missing path
	/// makes Find return null, and the following .gameObject or GetComponent call throws.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		m_Transform = transform;
		M_mask = m_Transform.Find ("Mask").gameObject;
        m_close = m_Transform.Find("Content/Close").GetComponent<FUIButton>();
		openBox = m_Transform.Find ("Content/GP/effectBox/open").gameObject;
		goldPointings_openBox = m_Transform.Find ("Content/ContinuousGPEffect/GP/effectBox/open").gameObject;
		// The coin effect loads asynchronously. dianjingEffect stays null until the callback runs,
		// and the callback places a clone under the effect node of both open boxes, one for single
		// mode and one for batch mode.
		Loader.getUIEffect ("dianjin/dianjin_jinbi",this.transform,(res)=>{
			ShaderQueue sq = res.gameObject.AddComponent<ShaderQueue>();
			sq.Target = res.transform.parent.GetComponent<UIWidget>();
			sq.Offset = -1;
			sq.IsAll = true;
			res.transform.localScale = Vector3.one;
			res.gameObject.SetActive(false);
			dianjingEffect = res.gameObject;
			Utils.addChild(res.gameObject, openBox.transform.Find("effect")).SetActive(true);
			Utils.addChild(res.gameObject, goldPointings_openBox.transform.Find("effect")).SetActive(true);
		});

		closeBox = m_Transform.Find ("Content/GP/effectBox/close").gameObject;
		m_Transform.Find ("Content/GP/effectBox/open/tex").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/box_open");
		m_Transform.Find ("Content/GP/effectBox/open/bg").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/light");
		m_Transform.Find ("Content/GP/effectBox/close/tex").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/box_close");

		flyLabelTmp = m_Transform.Find ("Content/flyLabelTmp").gameObject;
		flyLabelContent = m_Transform.Find ("Content/flyLabel");

		m_Transform.Find ("Content/ContinuousGPEffect/GP/effectBox/open/tex").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/box_open");
		m_Transform.Find ("Content/ContinuousGPEffect/GP/effectBox/open/bg").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/light");
		goldPointings_checkRecord = m_Transform.Find ("Content/ContinuousGPEffect/GP/Btn_left").GetComponent<FUIButton> ();
		goldPointings_checkRecord.OnClickCallback = ClickRecord;
		goldPointings_ok = m_Transform.Find ("Content/ContinuousGPEffect/GP/Btn_right").GetComponent<FUIButton> ();
		goldPointings_ok.OnClickCallback = ClickOk;

		goldPointings_countLabel = m_Transform.Find ("Content/ContinuousGPEffect/GP/count").GetComponent<FUILabel> ();
		m_Transform.Find ("Content/ContinuousGPEffect/GP/uiSprite").GetComponent<FUITexture> ().load ("ModulesView/GoldPointingView/goldPointingTittle");

		recordPanel = m_Transform.Find ("Content/recordPanel").gameObject;
		record_tmp = m_Transform.Find ("Content/recordPanel/tmp").gameObject;
		record_grid = m_Transform.Find ("Content/recordPanel/panel/grid").GetComponent<UIGrid> ();
		record_close = m_Transform.Find ("Content/recordPanel/Close").GetComponent<FUIButton> ();
		record_close.OnClickCallback = CloseRecord;

		// Each panel root is stored at its fixed slot, and its widgets are cached right after it.
		m_arrGameObject[0] = m_Transform.Find("Content/GP").gameObject;
		m_ButtonGP[0] = m_Transform.Find("Content/GP/Btn_left").GetComponent<FUIButton>();
		m_ButtonGP[1] = m_Transform.Find("Content/GP/Btn_right").GetComponent<FUIButton>();
        m_gpEffect = m_Transform.Find("Content/GP/uiSprite/effect").gameObject;
		m_uiSpriteGP = m_Transform.Find("Content/GP/uiSprite").GetComponent<FUITexture>();
		m_labelGPCount = m_Transform.Find("Content/GP/count").GetComponent<FUILabel>();
		m_labelCostDiamondCount = m_Transform.Find("Content/GP/diamondIcon/Label").GetComponent<FUILabel>();
		m_labelGetGoldCount = m_Transform.Find("Content/GP/goldIcon/Label").GetComponent<FUILabel>();
		m_labelGPGetGold = m_Transform.Find("Content/GP/getGold");
		m_labelGPGetGoldCount = find<FUILabel>(m_labelGPGetGold.gameObject,"label");
		m_labelGPStrike = m_Transform.Find("Content/GP/strike");
		newCheckRecordBtn = m_Transform.Find ("Content/GP/checkBtn").GetComponent<FUIButton> ();
		newCheckRecordBtn.OnClickCallback = ClickRecord;
		recordScrollView = m_Transform.Find ("Content/recordPanel/panel").GetComponent<UIScrollView>();
		noRecordTips = m_Transform.Find ("Content/recordPanel/panel/noRecordTips").gameObject;

		m_arrGameObject[1] = m_Transform.Find("Content/ContinuousGP").gameObject;
		m_ButtonContinuousGP[0] = m_Transform.Find("Content/ContinuousGP/Btn_left").GetComponent<FUIButton>();
		m_ButtonContinuousGP[1] = m_Transform.Find("Content/ContinuousGP/Btn_right").GetComponent<FUIButton>();
		m_uiSpriteContinuousGPNeedCost = m_Transform.Find("Content/ContinuousGP/needCost/icon").GetComponent<UISprite>();
		m_uiSpriteContinuousGPGetAtLeast = m_Transform.Find("Content/ContinuousGP/getAtLeast/icon").GetComponent<UISprite>();
		m_labelContinuousGPTittle = m_Transform.Find("Content/ContinuousGP/tittle").GetComponent<FUILabel>();
		m_labelContinuousGPNeedCost = m_Transform.Find("Content/ContinuousGP/needCost").GetComponent<FUILabel>();
		m_labelContinuousGPNeedCostCount = m_Transform.Find("Content/ContinuousGP/needCost/count").GetComponent<FUILabel>();
		m_labelContinuousGPGetAtLeast = m_Transform.Find("Content/ContinuousGP/getAtLeast").GetComponent<FUILabel>();
		m_labelContinuousGPGetAtLeastCount = m_Transform.Find("Content/ContinuousGP/getAtLeast/count").GetComponent<FUILabel>();

		m_arrGameObject[2] = m_Transform.Find("Content/ContinuousGPEffect").gameObject;
        m_itemHandler = m_Transform.Find("Content/ContinuousGPEffect/sortItem/itemHandler").GetComponent<UITable>();
        m_itemResource = m_Transform.Find("Content/ContinuousGPEffect/item").gameObject;
        m_okBtn = m_Transform.Find("Content/ContinuousGPEffect/ok").GetComponent<FUIButton>();

		m_arrGameObject[3] = m_Transform.Find ("Content/Charge").gameObject;
		m_ButtonCharge [0] = m_Transform.Find ("Content/Charge/Btn_left").GetComponent<FUIButton> ();
		m_ButtonCharge [1] = m_Transform.Find ("Content/Charge/Btn_right").GetComponent<FUIButton> ();
		m_labelChargeTip = m_Transform.Find ("Content/Charge/tip").GetComponent<FUILabel> ();

		m_arrGameObject[4] = m_Transform.Find ("Content/VIP").gameObject;
		m_ButtonVIP[0] = m_Transform.Find ("Content/VIP/Btn_left").GetComponent<FUIButton>();
		m_ButtonVIP[1] = m_Transform.Find ("Content/VIP/Btn_right").GetComponent<FUIButton>();
		m_labelVIPTip = m_Transform.Find ("Content/VIP/tip").GetComponent<FUILabel>();

		goldCount = m_Transform.Find ("Content/res/gold/Label").GetComponent<FUILabel>();
		diamondCount = m_Transform.Find ("Content/res/diamond/Label").GetComponent<FUILabel>();
		energyCount = m_Transform.Find ("Content/res/power/Label").GetComponent<FUILabel>();

		// The diamond and power Label nodes carry both an FUILabel and an FUIButton, so tapping
		// the number behaves like tapping the add button.
		diamondLabelBtn = m_Transform.Find ("Content/res/diamond/Label").GetComponent<FUIButton>();
		diamondAddBtn = m_Transform.Find ("Content/res/diamond/AddBtn").GetComponent<FUIButton>();
		diamondLabelBtn.OnClickCallback = ClickAddDiamond;
		diamondAddBtn.OnClickCallback = ClickAddDiamond;

		energyLabelBtn = m_Transform.Find ("Content/res/power/Label").GetComponent<FUIButton>();
		energyAddBtn = m_Transform.Find ("Content/res/power/AddBtn").GetComponent<FUIButton>();
		energyLabelBtn.OnClickCallback = ClickAddPower;
		energyAddBtn.OnClickCallback = ClickAddPower;

		doubleTrans = m_Transform.Find("Content/GP/double");

		doubleActivityObj = m_Transform.Find ("Content/activity").gameObject;
		// Reads the activity once. Its presence alone decides whether the activity panel is
		// visible for this view's lifetime.
		doubleData = ActivityModel.inst.OnGetActivityDataByType ("active_more_times");
		if (doubleData != null)
			m_dad = doubleData.obj as DoubleActivityData;
		doubleActivityObj.SetActive (doubleData != null);

		doubleActivityLabel = m_Transform.Find("Content/activity/desc/Label").GetComponent<FUILabel>();
		doubleActivityValue = m_Transform.Find("Content/activity/desc/value").GetComponent<FUILabel>();
		roleTex = m_Transform.Find ("Content/activity/roleTex").GetComponent<FUITexture>();
		roleTex.load ("Common/athena");

		// Every handler registered here is removed in OnDestroy. Adding one without the matching
		// remove leaves a handler on a destroyed view.
		GlobalEvent.add (eEventName.AddGlod, AddGlod);
		GlobalEvent.add (eEventName.AddDiamond, AddDiamond);

		GlobalEvent.add (eEventName.UserRmbChange, OnUserDiamondChange);
		GlobalEvent.add (eEventName.UserGoldCoinChange, OnUserGoldChange);
		GlobalEvent.add (eEventName.UserPVEPointChange, OnUserPVEPointChange);
        CloseCallBack = CloseWindow;

		// Paired with the EliminateRevertPointEffect dispatch in OnDestroy.
		GlobalEvent.dispatch (eEventName.EliminateHidePointEffect);
	}

	/// <summary>
	/// Below ten million, the label tweens over 1 second to the new gold value, but only while it
	/// is visible in the hierarchy. At or above that value, the text is set at once through
	/// Utils.UnitChange with 7.
	/// </summary>
	private void AddGlod(params object[] args )
	{
		if (UserInfoModel.inst.Gold < 10000000) {

			if (goldCount.gameObject.activeInHierarchy) {
				TweenLabelNumber.Begin (goldCount.gameObject, 1, UserInfoModel.inst.Gold);  //Tween动画类  渐变动态效果
			}
		} else {
			goldCount.text = Utils.UnitChange (UserInfoModel.inst.Gold, 7);
		}
	}
	
	private void AddDiamond (params object[] args)
	{
		if (UserInfoModel.inst.RMB < 10000000) {

			if (diamondCount.gameObject.activeInHierarchy) {
				TweenLabelNumber.Begin (diamondCount.gameObject, 1, UserInfoModel.inst.RMB); 
			}
		}
		else {
			diamondCount.text=Utils.UnitChange(UserInfoModel.inst.RMB,7);
		}
	}

	/// <summary>
	/// Unlike AddDiamond, this sets the text directly with no tween.
	/// </summary>
	private void OnUserDiamondChange (params object[] obj)
	{
		if (UserInfoModel.inst.RMB < 10000000) {
			diamondCount.text = UserInfoModel.inst.RMB.ToString ();
		} else {
			diamondCount.text = Utils.UnitChange (UserInfoModel.inst.RMB, 7);
		}
	}

	/// <summary>
	/// Same threshold as AddGlod, but it tweens without checking whether the label is active.
	/// </summary>
	private void OnUserGoldChange (params object[] obj)
	{
		if (UserInfoModel.inst.Gold < 10000000) {
			TweenLabelNumber.Begin (goldCount.gameObject, 1, UserInfoModel.inst.Gold);
		} else {
			goldCount.text = Utils.UnitChange (UserInfoModel.inst.Gold, 7);
		}
	}

	/// <summary>
	/// Shows "current/max". The max comes from the UserConfig row keyed by the player's level as a
	/// string.
	/// </summary>
	private void OnUserPVEPointChange (params object[] obj)
	{
		energyCount.text=UserInfoModel.inst.PvePoint.ToString()+"/"+GameConfig.get<UserConfig>(UserInfoModel.inst.Lv + "").pvePointMax;
	}

	/// <summary>
	/// Resets the panel to GP before leaving, so the screen is not left on a prompt. If recharge is
	/// open, it hides this view, sends the BI step and the recharge-count request, and then opens
	/// recharge.
	/// </summary>
	private void ClickAddDiamond(GameObject obj)
	{
		GoldPointingModel.s_instance.GPType=eGPType.GP;
		RefreshData ();
		if (!FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Recharge)) {
			//未开放功能
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
		} else {
			gameObject.SetActive (false);
			SDKHandler.inst.SendBIStep(eBIStep.OPEN_RECHARGE,"0");
			GameNetBase.getNet<ReChargeNet>().GetReChargeCount(null);
			ReChargeController.DispatchRecharge (eEventName.ReChargeShow);
		}
	}

	/// <summary>
	/// Asks the server for the buy counters and stores them in BuyPveModel. If buyNum has reached
	/// totalNum, the "over" panel opens instead of the buy panel. An empty reply does nothing.
	/// </summary>
	private void ClickAddPower(GameObject obj){
		SDKHandler.inst.SendBIStep(eBIStep.OPEN_BUY_POWER,"0");
		GameNetBase.getNet<BuyPveNet>().GetBuyPve((msg) => {
			if (msg.Count > 0) {
				BuyPveModel.inst.totalNum = msg ["totalNum"];
				BuyPveModel.inst.buyNum = msg ["buyNum"];
				if(BuyPveModel.inst.buyNum >= BuyPveModel.inst.totalNum){
					GlobalEvent.dispatch(eEventName.BuyPveOverShow);
				}else{
					GlobalEvent.dispatch(eEventName.BuyPveShow);
				}
			}
		});

	}

	/// <summary>
	/// Removes exactly the handlers that Awake added and clears the OpenChildView flag that Start
	/// set.
	/// </summary>
	protected override void OnDestroy(){
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.AddGlod,AddGlod);
		GlobalEvent.remove (eEventName.AddDiamond,AddDiamond);
		GlobalEvent.remove (eEventName.UserRmbChange, OnUserDiamondChange);
		GlobalEvent.remove (eEventName.UserGoldCoinChange, OnUserGoldChange);
		GlobalEvent.remove (eEventName.UserPVEPointChange, OnUserPVEPointChange);
		GlobalEvent.dispatch (eEventName.EliminateRevertPointEffect);
		CrystalBattleModel.Inst.OpenChildView = false;
	}
	
	/// <summary>
	/// Stores the incoming GPType in m_lastGPType, forces GP, and shows only the GP panel before
	/// the first RefreshData.
	/// </summary>
	protected override void Start ()
    {
        base.Start();
		CrystalBattleModel.Inst.OpenChildView = true;
		m_uiSpriteGP.load("ModulesView/GoldPointingView/goldPointingTittle");
		m_lastGPType = GoldPointingModel.s_instance.GPType;
		GoldPointingModel.s_instance.GPType=eGPType.GP;
		for(int i = 0 ,len = m_arrGameObject.Length;i < len;i++){
			m_arrGameObject[i].SetActive(false);
		}
		// An enum's GetHashCode returns its underlying integer, which is used here as the panel
		// index.
		m_arrGameObject[GoldPointingModel.s_instance.GPType.GetHashCode()].SetActive(true);
		m_ButtonCharge [0].SetBtnText (Lang.get("cancel"));
		m_ButtonCharge [1].SetBtnText (Lang.get("btnRechargeText"));
		m_labelChargeTip.setText (Lang.get ("tips_goldPointingLimitByGold"));

		m_ButtonVIP[0].SetBtnText (Lang.get("cancel"));
		m_ButtonVIP[1].SetBtnText (Lang.get("checkPrivilege"));
		m_labelVIPTip.setText (Lang.get ("tips_goldPointingLimitByTime"));

		RefreshData ();
		// Hands RefreshData to the model as its callback, so the panels redraw once the model's
		// data is initialised.
		GoldPointingModel.s_instance.OnInitData (RefreshData);
	}

	//重连拉取点金数据
	private void onReconnect(params object[] args)
	{
		// The nested callbacks fix the order: user resources are fetched first, then the
		// gold-pointing count, then the panels are redrawn.
		GameNetBase.getNet<UserInfoNet>().GetUserResourceInfo(() => 
		{
			GameNetBase.getNet<GoldPointtingNet>().OnGetGPCount(RefreshData);
		});
	}

	/// <summary>
	/// Writes the raw balances without formatting. The energy label shows only the current value
	/// until OnUserPVEPointChange adds the maximum.
	/// </summary>
	protected override void OnShow ()
	{
		base.OnShow ();
		goldCount.text=UserInfoModel.inst.Gold.ToString();
		diamondCount.text=UserInfoModel.inst.RMB.ToString();
		energyCount.text=UserInfoModel.inst.PvePoint.ToString ();
		// The callbacks are reassigned on every show, so they replace any earlier assignment
		// instead of stacking.
		m_close.OnClickCallback = CloseWindow;
		m_ButtonGP[0].OnClickCallback = GPOneTime;
		m_ButtonGP[1].OnClickCallback = GPContinuous;

		m_ButtonContinuousGP[0].OnClickCallback = ContinuousGPCancel;
		m_ButtonContinuousGP[1].OnClickCallback = ContinuousGPOK;

		m_ButtonCharge [0].OnClickCallback = ChargeCancel;
		m_ButtonCharge [1].OnClickCallback = ChargeOK;

		// The left VIP button, labelled "cancel" in Start, just returns to the GP panel through
		// VIPOK.
		m_ButtonVIP[0].OnClickCallback = VIPOK;
		m_ButtonVIP[1].OnClickCallback = VIPCheckLevel;
	}

	//close window
	private void CloseWindow(GameObject _go)
	{
		GlobalEvent.dispatch(eEventName.GoldPointingClose);
		Close ();
	}


	/// <summary>
	/// Exactly one of the open box and closed box is visible at a time.
	/// </summary>
	private void SetBoxState(bool isOpen){

		openBox.SetActive (isOpen);
		closeBox.SetActive (!isOpen);
	}

	//连续点金 点击确定
	private void ClickOk(GameObject obj)
	{
		// Counts a finished batch, returns to the GP panel and redraws. InitItem's last fly label
		// also calls this with a null argument.
		GoldPointingModel.s_instance.m_continuousGPClickCount ++;
		GoldPointingModel.s_instance.GPType = eGPType .GP;
		RefreshData ();
	}

	//连续点金 点击查看记录
	private void ClickRecord(GameObject obj)
	{
		// Builds the same per-day, per-user key that RecordGoldPoint writes, so only today's
		// entries are read.
		DateTime dateTime=STime.getNowDateTime(0);
		goldPointList.Clear ();
		string recordStr= PlayerPrefs.GetString ("goldPoint_" + dateTime.Year + dateTime.Month + dateTime.Day + "_" + UserInfoModel.inst.Uid);
		if (!recordStr.IsNullOrEmpty()) {
			string[] recordArr = recordStr.Split ('|');
			for (int i = 0; i < recordArr.Length; i++) {
				if (!recordArr [i].IsNullOrEmpty ()) {
					// Each entry reads as "cost,get,strike,double", where strike already holds
					// crit + 1. An entry with fewer than four fields would throw here.
					string[] temStr = recordArr [i].Split (',');
					GoldPoint gp = new GoldPoint ();
					gp.cost = temStr [0];
					gp.get = temStr [1];
					gp.strike = temStr [2].toInt();
					gp.doubleCount = temStr [3].toInt ();
					goldPointList.Add (gp);
				}
			}
		}
		// Reversing puts the newest entries first, and only the first 50 are instantiated. For
		// example, 70 entries show the 50 most recent.
		goldPointList.Reverse ();
		int tempCount = goldPointList.Count >= 50 ? 50:goldPointList.Count;
		for (int i = 0; i < tempCount; i++) {
			InitRecordItem (goldPointList [i]);
		}
		// The empty tip shows only when the whole record is empty.
		noRecordTips.SetActive (goldPointList.Count <= 0);
		record_grid.repositionNow = true;
		recordPanel.SetActive (true);
	}

	private void InitRecordItem(GoldPoint gp)
	{
		// Clones the template into the grid and picks one of the three badge nodes. Strike only,
		// double only, or both each get their digits; with neither, all three are hidden.
		Transform record = Utils.addChild (record_tmp, record_grid.transform).transform;
		(record.Find ("costNumLabel").GetComponent<FUILabel> ()).text = gp.cost;
		(record.Find ("getNumLabel").GetComponent<FUILabel> ()).text = gp.get;
		GameObject strike = record.Find ("strikeLabel").gameObject;
		GameObject doubleGo = record.Find ("double").gameObject;
		GameObject both = record.Find ("strikeAndDouble").gameObject;
		if (gp.strike > 0 && gp.doubleCount == 0) {
			strike.SetActive (true);
			doubleGo.SetActive (false);
			both.SetActive (false);
			SetStrikeDoubleValue (strike.transform, gp.strike, false);
		} else if (gp.strike == 0 && gp.doubleCount > 0) {
			strike.SetActive (false);
			doubleGo.SetActive (true);
			both.SetActive (false);
			SetStrikeDoubleValue (doubleGo.transform, gp.doubleCount, true);
		} else if (gp.strike > 0 && gp.doubleCount > 0) {
			strike.SetActive (false);
			doubleGo.SetActive (false);
			both.SetActive (true);
			SetStrikeDoubleValue (both.transform.Find ("double"), gp.doubleCount, true);
			SetStrikeDoubleValue (both.transform.Find ("strikeLabel"), gp.strike, false);
		} else {
			strike.SetActive (false);
			doubleGo.SetActive (false);
			both.SetActive(false);
		}
		record.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// 设置暴击数值
	/// </summary>
	private void SetStrikeDoubleValue(Transform trans,int value,bool isDouble)
	{
		// Fills one or two digit sprites, with a "double_" prefix for the double badge. For
		// example, value 7 puts "double_7" in val/1, and value 23 puts "double_2" in val/1 and
		// "double_3" in val/2.
		string dir = "";
		if(isDouble)
			dir = "double_";
            
		int tempCount = value / 10;
		if(tempCount == 0)
		{
			trans.Find("val/1").gameObject.SetActive(true);
			trans.Find("val/1").GetComponent<UISprite>().spriteName = dir + value.ToString();
		}else
		{
			trans.Find("val/1").gameObject.SetActive(true);
			trans.Find("val/1").GetComponent<UISprite>().spriteName = dir + tempCount.ToString();
			trans.Find("val/2").gameObject.SetActive(true);
			trans.Find("val/2").GetComponent<UISprite>().spriteName = dir + (value % 10).ToString();
		}
	}

	//关闭点金记录界面
	private void CloseRecord(GameObject obj)
	{
		// Destroys the record rows and resets the scroll, so the next ClickRecord rebuilds the
		// list from scratch without duplicates.
		noRecordTips.SetActive (false);
		recordScrollView.ResetPosition ();
		Utils.clearChild (record_grid.transform);
		recordPanel.SetActive (false);
	}

	private void RecordGoldPoint(string m_recordStr)
	{
		// Appends one "cost,get,strike,double|" entry under today's key. Because the key holds the
		// date, each new day starts a new empty record.
		DateTime dateTime=STime.getNowDateTime(0);
		if(PlayerPrefs.GetString("goldPoint_" + dateTime.Year + dateTime.Month + dateTime.Day + "_" + UserInfoModel.inst.Uid).IsNullOrEmpty ())
			PlayerPrefs.SetString ("goldPoint_" + dateTime.Year + dateTime.Month + dateTime.Day + "_" + UserInfoModel.inst.Uid,m_recordStr);
		else
			PlayerPrefs.SetString("goldPoint_" + dateTime.Year + dateTime.Month + dateTime.Day + "_" + UserInfoModel.inst.Uid,PlayerPrefs.GetString("goldPoint_"+dateTime.Year+dateTime.Month+dateTime.Day+"_"+UserInfoModel.inst.Uid) + m_recordStr);
	}

	/// <summary>
	/// 点金1次
	/// </summary>
	private void GPOneTime(GameObject _go)
	{
		// Forces single mode before JudgeType runs, so a successful check always returns GP here
		// and not ContinuousGPEffect.
		m_lastGPType = GoldPointingModel.s_instance.GPType;
		GoldPointingModel.s_instance.GPType=eGPType.GP;
		GoldPointingModel.s_instance.m_ContinuousGP = false;
		int _costCount = GoldPointingModel.s_instance.CurrentGPCostCount;
		// JudgeType checks one attempt at the current cost. Charge or VIP just redraws to show
		// that prompt without calling the server.
		GoldPointingModel.s_instance.GPType=JudgeType(1, _costCount);
		if (GoldPointingModel.s_instance.GPType.Equals (eGPType.Charge)
			|| GoldPointingModel.s_instance.GPType.Equals (eGPType.VIP)) {
			RefreshData ();
		} else {
			// Runs after the server has filled Crit_N_Array. Index 0 is the crit count for this
			// single attempt.
			CallBack OnCrit_N_Array = () => {
				// A refusal (times_not_enough, rmb_not_enough) has set the VIP or Charge prompt: it shows, nothing is converted.
				if (!GoldPointingModel.s_instance.GPType.Equals (eGPType.GP)) {
					RefreshData ();
					return;
				}
				int dadCount = GetDoubleActivityDoubleCount ();
				string m_recordStr="";
				SetBoxState(true);
				m_labelGPGetGold.gameObject.SetActive(true);
				float time = 2;
				int goldCount = GoldPointingModel.s_instance.GetGoldAtLeastCount;
				// Gold is the base times (crit + 1), (double + 1) or (double + crit + 1). For
				// example, a base of 1000 with crit 2 and double 1 gives 1000 × 4 = 4000, recorded
				// as "cost,4000,3,1|".
				if (!GoldPointingModel.s_instance.Crit_N_Array [0].Equals (0) && dadCount == 0) {
					goldCount = goldCount * (GoldPointingModel.s_instance.Crit_N_Array [0] + 1);
					m_recordStr = _costCount + "," + goldCount + "," + (GoldPointingModel.s_instance.Crit_N_Array [0] + 1) + ",";
				} else if (GoldPointingModel.s_instance.Crit_N_Array [0].Equals (0) && dadCount > 0) {
					goldCount = goldCount * (dadCount + 1);
					m_recordStr = _costCount + "," + goldCount + ",0,";
				} else if (!GoldPointingModel.s_instance.Crit_N_Array [0].Equals (0) && dadCount > 0) {
					goldCount = goldCount * (dadCount + GoldPointingModel.s_instance.Crit_N_Array [0] + 1);
					m_recordStr = _costCount + "," + goldCount + "," + (GoldPointingModel.s_instance.Crit_N_Array [0] + 1) + ",";
				} else
					m_recordStr = _costCount + "," + goldCount + ",0,";
				
				m_recordStr += dadCount + "|";
				RecordGoldPoint (m_recordStr);
				m_labelGPGetGoldCount.text=goldCount.ToString();
				// Updates the local balances from the computed amounts. The cost is the one
				// captured before the request.
				UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money,goldCount);
				Audio.PlaySound("EffectUI/common_make_money", Def.AudioSoundType.UI.GetHashCode());
				UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb,_costCount);
				// Blocks another single attempt until the gold label's fade finishes and
				// re-enables the button.
				m_ButtonGP[0].isEnabled = false;
				doubleTrans.localPosition = doublePos_left;
				
				// With a crit, the double badge moves to the right position and the crit label
				// rises from y −71.3 to 120 while fading. When the fade ends, the label is put
				// back at its start position and hidden.
				if (!GoldPointingModel.s_instance.Crit_N_Array [0].Equals (0)) {
					doubleTrans.GetComponent<UISprite>().enabled = true;
					doubleTrans.localPosition = doublePos_right;
					m_labelGPStrike.gameObject.SetActive (true);
					SetStrikeVal (GoldPointingModel.s_instance.Crit_N_Array [0], m_labelGPStrike);
					TweenAlpha makeAlpha = TweenAlpha.Begin (m_labelGPStrike.gameObject, 1, 0);
					makeAlpha.delay = 0.5f;
					makeAlpha.style = UITweener.Style.Once; //停止后动画效果
					makeAlpha.from = 1;
					TweenPosition a_go = TweenPosition.Begin (m_labelGPStrike.gameObject, time, new Vector3 (m_labelGPStrike.transform.localPosition.x, 120, 0));
					a_go.style = UITweener.Style.Once;
					a_go.from = new Vector3(m_labelGPStrike.transform.localPosition.x,-71.3f,0);
					
					makeAlpha.SetOnFinished (() => {
						m_labelGPStrike.GetComponent<UIWidget> ().alpha = 255; 
						m_labelGPStrike.transform.localPosition = new Vector3 (m_labelGPStrike.transform.localPosition.x, -71.3f, 0);
						m_labelGPStrike.gameObject.SetActive (false);
					});
					
					
				}

				// Using a non-zero bonus advances the activity counter, so the next attempt reads
				// the next bonus entry.
				if (dadCount > 0) {
					m_dad.goldPointCount ++;
					doubleTrans.gameObject.SetActive(true);
					SetStrikeDoubleValue(doubleTrans, dadCount, true);
					TweenAlpha doubleGo = TweenAlpha.Begin (doubleTrans.gameObject, 1, 0);
					doubleGo.delay = 0.5f;
					doubleGo.style = UITweener.Style.Once; //停止后动画效果
					doubleGo.from = 1;
					TweenPosition doubleGoPosition = TweenPosition.Begin (doubleTrans.gameObject, time, new Vector3 (doubleTrans.localPosition.x, 120, 0));
					doubleGoPosition.style = UITweener.Style.Once;
					doubleGoPosition.from = new Vector3(doubleTrans.localPosition.x, -71.3f, 0);
					doubleGoPosition.SetOnFinished (() => {
						doubleTrans.GetComponent<UIWidget> ().alpha = 255; 
						doubleTrans.localPosition = doublePos_left;
						doubleTrans.GetComponent<UISprite>().enabled = false;
						doubleTrans.gameObject.SetActive(false);
					});
				}
				
				// This fade's finish handler re-enables the button and closes the box, which ends
				// the single-attempt animation.
				TweenAlpha makeAlpha1 = TweenAlpha.Begin (m_labelGPGetGold.gameObject, 1, 0);
				makeAlpha1.delay = 0.5f;
				makeAlpha1.style = UITweener.Style.Once; //停止后动画效果
				makeAlpha1.from = 1;
				TweenPosition a_go1 = TweenPosition.Begin (m_labelGPGetGold.gameObject, time, new Vector3 (m_labelGPGetGold.transform.localPosition.x, 120, 0));
				a_go1.style = UITweener.Style.Once;
				a_go1.from = new Vector3(m_labelGPGetGold.transform.localPosition.x,-68.49f,0);
				
				makeAlpha1.SetOnFinished (() => {
					m_labelGPGetGold.GetComponent<UIWidget> ().alpha = 255;
					m_labelGPGetGold.transform.localPosition = new Vector3 (m_labelGPGetGold.transform.localPosition.x, -68.49f, 0);
					m_labelGPGetGold.gameObject.SetActive (false);
					m_ButtonGP [0].isEnabled = true;
					SetBoxState (false);
				});
				
				// GPCount is incremented before RefreshData, so the remaining-count label and the
				// cost for the next attempt are already current.
				GoldPointingModel.s_instance.GPCount ++;
				RefreshData ();
				GlobalEvent.dispatch(eEventName.GoldCallBack);
			};
			GameNetBase.getNet<GoldPointtingNet> ().OnGetGPCrit_N_Array (_costCount, 1, OnCrit_N_Array);
		}
	}

	/// <summary>
	/// 进入连续点金界面
	/// </summary>
	private void GPContinuous(GameObject _go)
	{
		// With no attempts left, the VIP prompt shows directly and m_ContinuousGP stays unchanged.
		// Otherwise, batch mode is flagged and the confirm panel opens.
		if (GoldPointingModel.s_instance.GPAllCount - GoldPointingModel.s_instance.GPCount == 0) {
			GoldPointingModel.s_instance.GPType=eGPType.VIP;
		} else {
			m_lastGPType=GoldPointingModel.s_instance.GPType;
			GoldPointingModel.s_instance.GPType = eGPType.ContinuousGP;
			GoldPointingModel.s_instance.m_ContinuousGP = true;
		}
		RefreshData ();
	}

	/// <summary>
	/// 连续点金 播放界面 确认
	/// </summary>
	private void ContinuousGPOK(GameObject _go)
	{
		// Sums the cost of each attempt in the batch from the config table, reading index GPCount
		// + i capped at the last entry. For example, with the table [10, 20, 30], GPCount 1 and 4
		// attempts, the indices are 1, 2, 2, 2, for a total of 110.
		m_lastGPType = GoldPointingModel.s_instance.GPType;
		int continuousCount = GoldPointingModel.s_instance.CurrentContinuousGPCount;
		int totalCost = 0;
		for(int i = 0 ;i < continuousCount;i++)
		{
			GoldPointingConfig config=GameConfig.get<GoldPointingConfig>("GoldPointingConfigID");
			int tempLen = config.CurrentGPCostCount.Length;
			int tempCount;
			if(GoldPointingModel .s_instance.GPCount + i >= tempLen)
				tempCount = tempLen - 1;
			else
				tempCount = GoldPointingModel .s_instance.GPCount + i;
			totalCost += config.CurrentGPCostCount [tempCount];
		}
		continuousCount = Mathf.Clamp (continuousCount, 1, 999999999);
		// In batch mode, JudgeType returns ContinuousGPEffect on success, VIP when too few
		// attempts remain, and Charge when diamonds are short.
		GoldPointingModel.s_instance.GPType = JudgeType (continuousCount, totalCost);
		if (GoldPointingModel.s_instance.GPType.Equals (eGPType.Charge)
		    || GoldPointingModel.s_instance.GPType.Equals (eGPType.VIP)) {
			RefreshData ();
		} else {
			// The callback only redraws. Landing on ContinuousGPEffect makes RefreshData call
			// InitItem, which applies results, records entries and plays the fly labels.
			CallBack OnCrit_N_Array = () => {
				RefreshData ();
				GlobalEvent.dispatch(eEventName.GoldCallBack);
			};
			GameNetBase.getNet<GoldPointtingNet> ().OnGetGPCrit_N_Array (totalCost, continuousCount, OnCrit_N_Array);
		}
	}

	/// <summary>
	/// 连续点金 播放界面 取消
	/// </summary>
	private void ContinuousGPCancel(GameObject _go)
	{
		// Leaves the confirm panel. m_ContinuousGP stays set until GPOneTime clears it.
		GoldPointingModel.s_instance.GPType = eGPType.GP;
		RefreshData ();
	}

	/// <summary>
	/// 充值提示确认
	/// </summary>
	private void ChargeOK(GameObject _go)
	{
		// Returns to the GP or ContinuousGP panel, depending on the mode the prompt came from,
		// then hides this view while recharge opens.
		if (!FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Recharge)) {
			//未开放功能
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
		} else {
			if (!GoldPointingModel.s_instance.m_ContinuousGP) {
				GoldPointingModel.s_instance.GPType = eGPType.GP;
			} else {
				GoldPointingModel.s_instance.GPType = eGPType.ContinuousGP;
			}
			RefreshData ();
			gameObject.SetActive (false);
			ReChargeController.DispatchRecharge (eEventName.ReChargeShow);
		}
	}
	
	/// <summary>
	/// 充值提示取消
	/// </summary>
	private void ChargeCancel(GameObject _go)
	{
		// Restores the panel saved before the failed attempt.
		GoldPointingModel.s_instance.GPType = m_lastGPType;
		RefreshData ();
	}

	/// <summary>
	/// VIP0提示确认
	/// </summary>
	private void VIPOK(GameObject _go)
	{
		GoldPointingModel.s_instance.GPType = eGPType .GP;
		RefreshData ();
	}
	/// <summary>
	/// 查看特权
	/// </summary>
	/// <param name="_go">无用参数</param>
	private void VIPCheckLevel(GameObject _go)
    {
    	if (!FunOpenManager.GetInstance ().CheckFunOpen (eFunOpenType.Recharge)) {
			//未开放功能
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
		} else {
	    	//跳转到特权界面
	    	Close();
	    	ReChargeController.DispatchRecharge(eEventName.ReChargeShow, 1);
		}
    }

	/// <summary>
	/// 判断点击类型
	/// </summary>
	/// <returns>返回 点金GP 连续点金ContinuousGP 充值提示Charge VIP限制提示VIP</returns>
	private eGPType JudgeType(int _needGPCount,int _diamondCount)
	{
		// Starts from the current type and overrides it. The attempt-count check comes before the
		// diamond check, so a shortfall in both shows VIP. For example, with GPAllCount 10,
		// GPCount 8 and 3 needed, allCount is −1, which gives VIP even with enough diamonds.
		eGPType _type=GoldPointingModel .s_instance.GPType;
		long leftCount = UserInfoModel.inst.RMB - _diamondCount;
		int allCount = GoldPointingModel.s_instance.GPAllCount - GoldPointingModel.s_instance.GPCount - _needGPCount;
		if (allCount >= 0 && !(leftCount < 0)) {
			if (GoldPointingModel.s_instance.m_ContinuousGP) {
				_type = eGPType.ContinuousGPEffect;
			} else {
				_type = eGPType.GP;
			}
		}
		if (allCount < 0) {
			_type=eGPType.VIP;
			return _type;
		}
		if (leftCount < 0) {
			_type=eGPType.Charge;
		}
		return _type;
	}

	/// <summary>
	/// 刷新界面数据
	/// </summary>
	private void RefreshData()
	{
		// Hides all five panels, shows only the one for GPType, and then fills that panel's
		// labels.
		for(int i = 0 ,len = m_arrGameObject.Length;i < len;i++){
			m_arrGameObject[i].SetActive(false);
		}
		m_arrGameObject[GoldPointingModel.s_instance.GPType .GetHashCode()].SetActive(true);
		switch (GoldPointingModel .s_instance .GPType)
		{
		case eGPType.GP:
			// Remaining attempts, floored at 0. Zero shows the "not enough" text instead of
			// "remaining / total".
			int tempLen = GoldPointingModel .s_instance .GPAllCount - GoldPointingModel .s_instance .GPCount;
			tempLen = tempLen < 0 ? 0 : tempLen;
			if(tempLen == 0)
				m_labelGPCount.text = "(" + Lang.get("goldPointingCountNotEnough") + ")";
			else
				m_labelGPCount.text = Lang.get("ScriptLang_759", tempLen + " / " + GoldPointingModel .s_instance .GPAllCount);

			// Unused bonuses are the table size minus goldPointCount, floored at 0. For example, 5
			// entries with 2 used shows 3. The value shown is the bonus for the next attempt.
			if(m_dad != null && m_dad.goldPointDoubles.Count > 0)
			{
				int leftDoubleValCount = m_dad.goldPointDoubles.Count - m_dad.goldPointCount <= 0 ? 0 : m_dad.goldPointDoubles.Count - m_dad.goldPointCount;
				int doubleV = GetDoubleActivityDoubleCount();
				doubleActivityLabel.text = Lang.get("leftGoldPointDoubleCount", leftDoubleValCount.ToString());
				doubleActivityValue.text = Lang.get("getGoldPointDouble", doubleV.ToString());
			}

			FUILabel tempLabel;
			tempLabel = m_ButtonGP[1].transform.GetChild(0).GetComponent<FUILabel>();
            // The same localized title goes to both the continuous button and the confirm panel
            // title.
            tempLabel.text = m_labelContinuousGPTittle.text = Lang.get("GoldPointingView_tips10");

			m_labelCostDiamondCount.text = "X" + GoldPointingModel .s_instance .CurrentGPCostCount.ToString();
			m_labelGetGoldCount.text = "X" + GoldPointingModel .s_instance .GetGoldAtLeastCount.ToString ();
			break;
		case eGPType.ContinuousGP:
			// Shows the batch cost, capped the same way as in ContinuousGPOK, and the guaranteed
			// gold, which is the base amount times the batch size with no crits or bonuses.
			int _continuousCount = GoldPointingModel .s_instance .CurrentContinuousGPCount;
			m_labelContinuousGPTittle.text = Lang.get("ScriptLang_760", _continuousCount.ToString());

			int _needCount = 0;
			int _GetCount = 0;
			for(int i = 0 ;i < _continuousCount;i++)
			{
				GoldPointingConfig config=GameConfig.get<GoldPointingConfig>("GoldPointingConfigID");
				int tempLen1 = config.CurrentGPCostCount.Length;
				int tempCount;
				if(GoldPointingModel .s_instance.GPCount + i >= tempLen1)
					tempCount = tempLen1 - 1;
				else
					tempCount = GoldPointingModel .s_instance.GPCount + i;
				_needCount += config.CurrentGPCostCount [tempCount];
				_GetCount += GoldPointingModel.s_instance.GetGoldAtLeastCount;
			}

			_continuousCount = Mathf.Clamp (_continuousCount, 1, int.MaxValue);

			m_labelContinuousGPNeedCostCount.text = "X" + _needCount;
			m_labelContinuousGPGetAtLeastCount.text = "X" + _GetCount;
			break;
		case eGPType.ContinuousGPEffect:
			// InitItem runs each time RefreshData lands in this state, and every run applies and
			// records a whole batch.
			int effectCount = GoldPointingModel.s_instance.CurrentContinuousGPCount;
			InitItem (effectCount);
			int tempLen2 = GoldPointingModel .s_instance .GPAllCount - GoldPointingModel .s_instance .GPCount;
			tempLen2 = tempLen2 < 0 ? 0 : tempLen2;
			if(tempLen2 == 0)
				goldPointings_countLabel.text = "(" + Lang.get("goldPointingCountNotEnough") + ")";
			else
				goldPointings_countLabel.text = Lang.get("ScriptLang_759", tempLen2 + " / " + GoldPointingModel .s_instance .GPAllCount);
			// Does the same as ClickOk and is reassigned on each visit to this panel.
			m_okBtn.OnClickCallback = (_go) => {
				GoldPointingModel.s_instance.m_continuousGPClickCount ++;
				GoldPointingModel.s_instance.GPType = eGPType .GP;
				RefreshData ();
			};
			break;
		case eGPType.Charge:
			// Clears the static FUIButton.isDisabledBtn flag, which is read through the type and
			// so is shared, when a prompt panel opens.
			FUIButton.isDisabledBtn = false;
			break;
		case eGPType.VIP:
			FUIButton.isDisabledBtn = false;
			break;
		}
	}

	/// <summary>
	/// Plays and applies a batch of count attempts. Crit_N_Array needs at least count entries. Each
	/// item uses its own bonus lookup and advances GPCount, and the balances change once after the
	/// loop, using the summed totals.
	/// </summary>
	private void InitItem(int count)
	{
		int goldCost = 0;
		int getCount = 0;
		// 连续点金
		for(int i = 0 ; i < count ; i ++)
		{
			string recordStr = "";
			GameObject temp = Utils.addChild (flyLabelTmp, flyLabelContent); //复制一份temp添加到flyLabelCountent下
			FUILabel costNumLabel = temp.transform.Find("costNumLabel").GetComponent<FUILabel>();
			FUILabel getNumLabel = temp.transform.Find("getNumLabel").GetComponent<FUILabel>();
			Transform strikeNumLabel = temp.transform.Find("strikeLabel");
			Transform doubleCountValue = temp.transform.Find("double");

			// The bonus is read per item and the counter advanced, so successive items use
			// successive activity entries.
			int dadCount = GetDoubleActivityDoubleCount ();
			if (dadCount > 0)
				m_dad.goldPointCount++;

			int getNum = GoldPointingModel.s_instance.GetGoldAtLeastCount;
			// 如果暴击次数不为0，双倍次数为0
			if (!GoldPointingModel.s_instance.Crit_N_Array [i].Equals (0) && dadCount == 0) {
				doubleCountValue.GetComponent<UISprite> ().enabled = true;
				doubleCountValue.localPosition = continuationDoublePos_right;
				int strikeVal = GoldPointingModel .s_instance .Crit_N_Array [i] ;
				getNum = (strikeVal + 1) * getNum;
				SetStrikeVal (strikeVal, strikeNumLabel);
				recordStr = "" + GoldPointingModel .s_instance .CurrentGPCostCount + "," + getNum + "," + (strikeVal + 1) + ",";
			}
			// 如果暴击次数为0，双倍次数不为0
			else if (GoldPointingModel.s_instance.Crit_N_Array [i].Equals (0) && dadCount > 0) {
				doubleCountValue.GetComponent<UISprite> ().enabled = false;
				doubleCountValue.localPosition = continuationDoublePos_left;
				strikeNumLabel.gameObject.SetActive (false);
				getNum = (dadCount + 1) * getNum;
				recordStr = "" + GoldPointingModel .s_instance .CurrentGPCostCount + "," + getNum + ",0,";
			} else if (!GoldPointingModel.s_instance.Crit_N_Array [i].Equals (0) && dadCount > 0) {
				// 如果暴击次数不为0，双倍次数也不为0
				doubleCountValue.GetComponent<UISprite> ().enabled = true;
				doubleCountValue.localPosition = continuationDoublePos_right;
				int strikeVal = GoldPointingModel .s_instance .Crit_N_Array [i] ;
				getNum = (dadCount + strikeVal + 1) * getNum;
				SetStrikeVal (strikeVal, strikeNumLabel);
				recordStr = "" + GoldPointingModel .s_instance .CurrentGPCostCount + "," + getNum + "," + (strikeVal + 1) + ",";
			} else {
				// 如果暴击次数为0，双倍次数也为0
				doubleCountValue.GetComponent<UISprite> ().enabled = false;
				doubleCountValue.localPosition = continuationDoublePos_left;
				strikeNumLabel.gameObject.SetActive (false);
				recordStr = "" + GoldPointingModel .s_instance .CurrentGPCostCount + "," + getNum + ",0,";
			}

			costNumLabel.text = GoldPointingModel.s_instance.CurrentGPCostCount.ToString ();
			getNumLabel.text = getNum.ToString ();
			goldCost += GoldPointingModel.s_instance.CurrentGPCostCount;
			getCount += getNum;
			recordStr += dadCount + "|";
			// Incrementing GPCount per item lets the remaining-count label and the cost read
			// afterwards reflect the whole batch.
			GoldPointingModel.s_instance.GPCount++;
			// Only the last item is flagged, so its fade-out triggers ClickOk and returns to the
			// GP panel. The clone starts inactive and is shown after a 0.3 s stagger per index.
			FlyLabel (temp,topPositionY, i == count - 1, dadCount);
			StartCoroutine (DelayFly (i * 0.3f, temp));
			RecordGoldPoint (recordStr);
		}
		UserInfoModel.inst.UseMoneyByType (Def.GoodsResType.rmb, goldCost);
		UserInfoModel.inst.AddMoneyByType (Def.GoodsResType.money, getCount);
	}

	/// <summary>
	/// Fly labels rise from fromPosition to y = topPositionY.
	/// </summary>
	private float topPositionY = 100f;
	private float disTanceY = 60f;
	private Vector3 fromPosition = new Vector3(0, -140, 0);
	/// <summary>
	/// Shows the double badge only when doubleCount is above 0, then tweens the clone upward over
	/// 1.5 s.
	/// </summary>
	private void FlyLabel(GameObject _flyLabel,float toPositionY, bool isLastOne, int doubleCount)
	{
		Transform doubleTrans = _flyLabel.transform.Find ("double");
		doubleTrans.gameObject.SetActive (false);
		if (doubleCount > 0) {
			doubleTrans.gameObject.SetActive (true);
			SetStrikeDoubleValue (doubleTrans, doubleCount, true);
		}
		TweenPosition a_go = TweenPosition.Begin(_flyLabel,1.5f,new Vector3(0,toPositionY,0));
		a_go.style = UITweener.Style.Once;
		a_go.from = fromPosition;
		// Uses the TweenAlpha component already on the template. Its finish destroys the clone,
		// and for the last one returns to the GP panel.
		_flyLabel.GetComponent<TweenAlpha> ().SetOnFinished (() =>
        {
            // Unity's overloaded == is true once this view is destroyed, so the callback stops
            // before touching it.
            if (this == null) return;
			Destroy(_flyLabel);
			if(isLastOne)
				ClickOk(null);
		});
	}

	/// <summary>
	/// Activates the clone after the delay, unless it was destroyed in the meantime.
	/// </summary>
	private IEnumerator DelayFly(float time,GameObject obj)
	{
		yield return new WaitForSeconds (time);
		if (obj != null)
			obj.SetActive(true);
	}

	private void RestScrollView()
	{
		UIScrollView sv = m_itemHandler.transform.parent.GetComponent<UIScrollView>();
		sv.transform.localPosition = new Vector3(0 ,-80 ,0);
		sv.panel.clipOffset = new Vector2(0 ,0);
		
	}

	/// <summary>
	/// Hides the close and ok buttons, fades and scales each entry of goldList in with staggered
	/// delays, and from the fourth entry on scrolls 40 units per step. The buttons come back after
	/// 0.3 s per entry.
	/// </summary>
	private IEnumerator WaitAddGlod(UIScrollView scrollView)
	{
		m_close.transform.localScale = Vector3.zero;
		m_close.gameObject.SetActive (false);
		m_okBtn.transform.localScale = Vector3.zero;
		m_okBtn.gameObject.SetActive (false);
		yield return new WaitForSeconds(0.2f);
		for(int i = 0 ;i <goldList.Count;i++)
		{
			GameObject inst = goldList[i];
			TweenScale ts = TweenScale.Begin (inst, 0.2f, Vector3.one);
			ts.from =new Vector3 (1.2f,1.2f,1.2f);
			ts.delay = i*0.05f;
			TweenAlpha ta = TweenAlpha.Begin (inst, 0.2f, 1);
			ta.from = 0;
			ta.delay = i * 0.2f;
			if(i >= 3)
			{
				SetTimeout.add(i * 0.2f,()=>{
					scrollView.MoveRelative(new Vector3(0,40,0));
				});
			}
		}
		SetTimeout.add(goldList.Count * 0.3f,()=> {
			m_close.transform.localScale = Vector3.one;
			m_okBtn.transform.localScale = Vector3.one;
			m_close.gameObject.SetActive (true);
			m_okBtn.gameObject.SetActive (true);
		});
	}

	/// <summary>
	/// Instantiates the child under the table, repositions the table after 0.1 s, and pulses the
	/// child to 1.2 and back to 1 through maxScale and minScale.
	/// </summary>
	private GameObject AddChild(UITable t, GameObject child){

		GameObject inst = NGUITools.AddChild (t.gameObject, child);
		inst.SetActive (true);
		StartCoroutine (UpdatePosition (t));
		StartCoroutine (maxScale (inst));
		return inst;
	}

	private IEnumerator UpdatePosition(UITable t)
	{
		yield return new WaitForSeconds(0.1f);
		t.repositionNow = true;

	}

	private IEnumerator maxScale(GameObject child)
	{
		yield return new WaitForSeconds(0.1f);
		TweenScale.Begin (child, 0.5f,new Vector3(1.2f,1.2f,1));
		StartCoroutine (minScale (child));
	}

	private IEnumerator minScale(GameObject child)
	{
		yield return new WaitForSeconds(0.5f);
		TweenScale.Begin (child, 0.5f,new Vector3(1,1,1));
	}

	private IEnumerator waitTime(float time)
	{
		yield return new WaitForSeconds (time);
	}

	/// <summary>
	/// Shows crit + 1 as one sprite per digit and hides unused children. For example, crit 11
	/// becomes "12": child 0 gets "1", child 1 gets "2", and any further children are hidden.
	/// </summary>
	private void SetStrikeVal(int count , Transform parent)
	{
		count ++;
		int len = count.ToString ().Length;
		Transform val = parent.Find ("val");
		for (int i = 0; i < val.childCount; i++) {
			Transform child = val.GetChild (i);
			if(i<len)
			{
				child.gameObject.SetActive(true);
				child.GetComponent<UISprite> ().spriteName = count.ToString ().Substring (i, 1);
			}else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
}
