/*
 * Runs the relic room screen. It shows six points taken from the server's room data, two capture
 * slots taken from the model's TeamData, the loot and refresh counters, and buttons for help,
 * guard info, battle log and shop. Awake binds the widgets. OnShow requests the room data, starts
 * a timer, subscribes to events and wires the handlers. Purchase handlers change the model
 * counters and the rmb only after the server confirms, then redraw. When a point-info or
 * guard-info sub-view is destroyed, both capture slots are redrawn.
 */
using UnityEngine;

public class RelicRoomView : BaseViewWidgets
{
	public FUIButton UI_Close;
	public FUIButton UI_Help;
	public FUILabel UI_RefreshCount;
	public FUIButton UI_RefreshBtn;
	public FUILabel UI_LootCount;
	public FUIButton UI_LootAddBtn;
	public Transform UI_PointRoot;
	public GameObject UI_PointItem;

	public FUIButton UI_GuardInfo;
	public FUIButton UI_BattleLog;
	public FUIButton UI_Shop;

	public Transform UI_BuyRefreshCountPanel;

	private RelicPointData[] mPoints;
	private RelicModel mModel;

	protected override void Awake ()
	{
		base.Awake ();

		UI_Close = find<FUIButton>("Close");
		UI_Help = find<FUIButton>("Help");
		UI_RefreshCount = find<FUILabel>("Refresh/Label");
		UI_RefreshBtn = find<FUIButton>("Refresh");
		UI_LootCount = find<FUILabel>("LootCount");
		UI_LootAddBtn = find<FUIButton>("LootCountAdd");
		UI_PointItem = find("Points/Item");
		UI_PointRoot = find<Transform>("Points/Root");
		UI_GuardInfo = find<FUIButton>("BottomBtns/GuardInfo");
		UI_BattleLog = find<FUIButton>("BottomBtns/BattleLog");
		UI_Shop = find<FUIButton>("BottomBtns/Shop");
		UI_BuyRefreshCountPanel = find<Transform>("BuyRefreshCountPanel");

		mModel = RelicModel.Inst;
	}

	protected override void OnShow ()
	{
		base.OnShow ();

		// The capture slots draw right away from the model. The point list waits for the server
		// reply, because mPoints stays unset until the callback runs.
		InitCapturePoint (0);
		InitCapturePoint (1);
		InitBaseData ();

		GetWidgets<RelicPlayModeView> (RootView.ViewInfo.DicGet ("PlayMode"), find<Transform> ("PlayMode"));

		// Passes false, so, unlike OnClickRefresh, no refresh is counted.
		RelicNet.Inst.GetRoomData (false, RelicModel.Inst.CurSelectedRoom, (RelicPointData[] v) => {
			mPoints = v;
			InitPoints ();
		});

		//设置购买次数UI
		find<FUILabel>(UI_BuyRefreshCountPanel, "Rmb").text = RelicModel.Inst.BuyRefreshMoney.ToString();
		find<FUILabel>(UI_BuyRefreshCountPanel, "RemainingBuyCount").text = Lang.get("Relic_BuyRefreshCountTips3",RelicModel.Inst.RemainingBuyRefreshCount);
		find<FUILabel>(UI_BuyRefreshCountPanel, "1/Rmb").text = RelicModel.Inst.BuyRefreshMoney.ToString();
		// The price of the five-pack is five times the unit price. For example, a unit price of 20
		// gives 100.
		find<FUILabel>(UI_BuyRefreshCountPanel, "5/Rmb").text = (RelicModel.Inst.BuyRefreshMoney * 5).ToString();

		find<FUIButton>(UI_BuyRefreshCountPanel, "Close").OnClickCallbackSimple = delegate()
		{
			UI_BuyRefreshCountPanel.gameObject.SetActive(false);
		};
		// Both buttons share one handler, which reads the quantity from the button's name.
		find<FUIButton>(UI_BuyRefreshCountPanel, "1").OnClickCallback = OnClickBuyRefreshCount;
		find<FUIButton>(UI_BuyRefreshCountPanel, "5").OnClickCallback = OnClickBuyRefreshCount;

		// Redraws both capture slots on each configured interval so that their work-time labels
		// advance.
		var viewTimer = new ViewTimer (this);
		viewTimer.Interval = GameConfig.get<RelicCfg> ("RoomsViewRefreshTime").num;
		viewTimer.AddEvent(ViewTimer.eEventName.IntervalTrigger,onTriggerPointRefreshTime);

		AddEventListenerTarget(GlobalEvent.inst, eEventName.RelicRedUpdate, OnRedUpdate);
		AddEventListenerTarget(GlobalEvent.inst, eEventName.RelicRoomReset, OnResetData);
		// A RelicBuy event starts the same loot purchase flow as pressing the add button.
		AddEventListenerTarget (GlobalEvent.inst, eEventName.RelicBuy, delegate(object[] go) {
			OnClickLootAdd(null);
		});

		// Sets the battle-log red dot once, before any RelicRedUpdate event arrives.
		OnRedUpdate(null);

		UI_LootAddBtn.OnClickCallback = OnClickLootAdd;
		UI_RefreshBtn.OnClickCallback = OnClickRefresh;
		UI_Close.OnClickCallback = OnClickClose;
		// Help goes to the parent RelicView; the cast expects RootView to be one.
		UI_Help.OnClickCallback = (RootView as RelicView).OnClickHelp;
		UI_GuardInfo.OnClickCallback = OnClickGuardInfo;
		UI_BattleLog.OnClickCallback = OnClickBattleLog;
		UI_Shop.OnClickCallback = OnClickShop;
	}

	private void OnClickClose (GameObject go)
	{
		RelicModel.Inst.CurSelectedRoom = -1;
		(RootView as RelicView).AutoChildView ();
	}

	private void OnClickGet (GameObject go)
	{
		// Get and Go sit under CapturePoints/{index}/Content, so the grandparent's name is the
		// slot index, 0 or 1.
		var pointLoc = go.transform.parent.parent.name;
		var index = pointLoc.ToInt ();
		var data = mModel.TeamData [index];

		// For example, with CanGetWorkTime at 600 and WorkTime at 540, the result is -60, so a tip
		// is shown and no request is sent.
		if (data.WorkTime - GameConfig.get<RelicCfg> ("CanGetWorkTime").num < 0) {
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("Relic_WorkAwardLimitTips"));
			return;
		}

		RelicNet.Inst.GetWorkAwards (index, v => {
			var widget = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.TransfDic["GetAwards"],transform);

			widget.ShowAwards(v);
			
			if (index == 0){
				mModel.SetRed (RelicModel.eRedType.Room1, 0);
			}else{
				mModel.SetRed (RelicModel.eRedType.Room2, 0);
			}

			// Restarts the work timer locally so that the slot redraws with zero elapsed time.
			data.WorkBeginTime = STime.getNowUnixTime();
			InitCapturePoint (index);
		});
	}

	//购买次数
	private void OnClickBuyRefreshCount(GameObject go)
	{
		var _num = go.transform.name.ToInt();

		RelicNet.Inst.BuyRefreshCount(_num,()=>{
			//设置数据
			mModel.CurBuyRefreshCount += _num;
			mModel.CurRefreshCount -= _num;
			//设置UI
			find<FUILabel>(UI_BuyRefreshCountPanel, "RemainingBuyCount").text = Lang.get("Relic_BuyRefreshCountTips3", RelicModel.Inst.RemainingBuyRefreshCount);
			// Each button stays enabled only while enough purchases remain for its quantity.
			find<FUIButton>(UI_BuyRefreshCountPanel, "5").isEnabled=mModel.RemainingBuyRefreshCount >= 5;
			find<FUIButton>(UI_BuyRefreshCountPanel, "1").isEnabled=mModel.RemainingBuyRefreshCount >= 1;
			//Money
			UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, _num * mModel.BuyRefreshMoney);

			InitBaseData();
			InitCapturePoint(0);
			InitCapturePoint(1);
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_66"));
		});
	}

	private void OnClickGo (GameObject go)
	{
		var index = go.transform.parent.parent.name.ToInt ();
		// The UI stays locked until the widget has loaded and its callback unlocks it.
		BaseView.LockUI (this, true, "", 1f);
		GetWidgets<RelicPointInfoView>("Relic/PointInfo",v=>{
			BaseView.LockUI (this, false);
			v.InitData (RelicModel.Inst.TeamData [index]);
			// Redraws both capture slots after the point-info view closes, since changes made
			// there can alter them.
			AddEventListenerTarget (v, eEventName.ViewDestroy, args=>{
				InitCapturePoint (0);
				InitCapturePoint (1);
			}, true, false);
		},transform,false);
	}

	private void OnClickGuardInfo (GameObject go)
	{
		BaseView.LockUI (this, true, "", 2f);
		GetWidgets<RelicGuardInfoView>("Relic/GuardInfo",view=>{
			BaseView.LockUI (this, false);
			AddEventListenerTarget (view, eEventName.ViewDestroy, args=>{
				InitCapturePoint (0);
				InitCapturePoint (1);
			}, true, false);
		},transform,false);
	}

	private void OnClickBattleLog (GameObject go)
	{
		BaseView.LockUI (this, true, "", 2f);
		GetWidgets<RelicBattleLogView>("Relic/BattleLog",view=>{
			BaseView.LockUI (this, false);
			// Opening the battle log clears its red dot.
			RelicModel.Inst.SetRed (RelicModel.eRedType.BattleLog, 0);
		},transform,false);
	}

	void OnClickShop (GameObject go)
	{
		// Fetches the shop data before the store is shown.
		RelicNet.Inst.ShopGetData (() => {
			GlobalEvent.dispatch (eEventName.CountdownStoreShow, CdStoreType.Relic);
		});
	}

	public void OnClickLootAdd (GameObject go)
	{
		// When no loot purchases remain, a message box appears; its button of type 0 opens the
		// recharge screen.
		if (mModel.RemainingBuyLootCount <= 0) {
			GlobalEvent.dispatch (eEventName.MessageBoxShow,
				new MessageBoxInfo () {
					content = Lang.get ("tips_countOver2"),
					btns = Lang.get ("ScriptLang_138"),
					callback = (type, args1) => {
						if (type == 0) {
							GlobalEvent.dispatch (eEventName.ReChargeShow, 1);
						}
					}
				});
			return;
		}

		//如果已经是最大行动原,则返回
		if (mModel.CurLootCount <= 0) {
			return;
		}

		GlobalEvent.dispatch (eEventName.MessageBoxShow,
			new MessageBoxInfo () {
				content = Lang.get ("Relic_BuyLootCount"),
				btns = Lang.get ("cancelOrSure"),
				tip = Lang.get ("tips_leftBuyCount", mModel.RemainingBuyLootCount),
				conditionIconType = Def.GoodsResType.rmb,
				conditionNum = "x" + mModel.BuyLootMoney,
				conditionLabel = " ",
				callback = (type, args1) => {
					if (type != 1) {
						return;
					}
		
					// The counters and the money change only inside the server's success callback.
					RelicNet.Inst.BuyLootCount (() => {
		
						UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, mModel.BuyLootMoney);
		
						mModel.CurBuyLootCount ++;
						mModel.CurLootCount --;
		
						InitBaseData ();
		
						//更新界面
						RelicPointInfoView view = (RelicPointInfoView)GetShowedWidgets (typeof(RelicPointInfoView).Name, false);
		
						if (view != null) {
							view.InitData(null);
						}
		
						GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("ScriptLang_66"),Vector3.zero);
					});
				}
			}
		);
	}

	void OnClickRefresh (GameObject go)
	{
		//未刷新次数>0
		if (mModel.RemainingRefreshCount <= 0) {
			if(mModel.RemainingBuyRefreshCount<=0)
			{
				GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get ("BuyRefreshCountLimit"));
			}
			else{
				find<FUIButton>(UI_BuyRefreshCountPanel, "5").isEnabled=mModel.RemainingBuyRefreshCount >= 5;
				UI_BuyRefreshCountPanel.gameObject.SetActive(true);
			}
			return;
		}

		// Passes true to get a new set of points, and one refresh is counted when the reply
		// arrives.
		RelicNet.Inst.GetRoomData (true, RelicModel.Inst.CurSelectedRoom, v => {
			mPoints = v;
			mModel.CurRefreshCount++;
			InitBaseData();
			InitPoints ();
		});
	}

	private void OnClickPointItem (GameObject go)
	{
		// Point items are named 0 to 5 by InitPoints, so the name indexes mPoints.
		var index = go.name.ToInt();
		var data = mPoints[index];

		BaseView.LockUI (this, true, "", 1f);
		GetWidgets<RelicPointInfoView>("Relic/PointInfo",v=>{
			BaseView.LockUI (this, false);
			v.InitData (data);
			AddEventListenerTarget (v, eEventName.ViewDestroy, args=>{
				InitCapturePoint (0);
				InitCapturePoint (1);
			}, true, false);
		},transform,false);
	}

	private void OnRedUpdate (object[] args)
	{
		// The battle-log dot shows while Reds[3] is positive.
		find(UI_BattleLog.transform,"Red").SetActive(RelicModel.Inst.Reds[3] > 0);
	}

	private void OnResetData (object[] args)
	{
		// A reset replaces the data and redraws the point items and counters.
		RelicNet.Inst.GetRoomData (false, RelicModel.Inst.CurSelectedRoom, v => {
			mPoints = v;
			InitBaseData ();
			InitPoints ();
		});
	}

	private void onTriggerPointRefreshTime(object[] args)
	{
		InitCapturePoint (0);
		InitCapturePoint (1);
	}

	public void InitBaseData ()
	{
		// Enabled only while CurLootCount is above 0, which matches the early return in
		// OnClickLootAdd.
		UI_LootAddBtn.isEnabled = mModel.CurLootCount > 0;
		UI_LootCount.text = Lang.get ("LootCount") + mModel.RemainingLootCount.ToString ();

		UI_RefreshCount.text = Lang.get ("tips_update", mModel.RemainingRefreshCount, GameConfig.get<RelicCfg> ("RefreshCount").num);
	}

	public void InitCapturePoint (int index)
	{
		var data = mModel.TeamData [index];
		// A null DB means the slot holds no captured point, so the NoCapture node is shown
		// instead.
		var bUseData = data.DB != null;

		var content = find ("CapturePoints/" + index + "/Content");
		var noHave = find ("CapturePoints/" + index + "/NoCapture");

		content.SetActive (bUseData);
		noHave.SetActive (!bUseData);

		if (!bUseData) {
			return;
		}
		find<FUILabel>("CapturePoints/" + index + "/Content/Name").text = data.Name;
		find<FUILabel>("CapturePoints/" + index + "/Content/Explore").text = mModel.RemainingExploreCount.ToString ();
		// Turns seconds into whole minutes. For example, 5399 s becomes 89.
		find<FUILabel>("CapturePoints/" + index + "/Content/WorkTime").text = Lang.get ("Minute", data.WorkTime / 60);

		var parent = find<Transform> ("CapturePoints/" + index + "/Content/WorkAward");
		// Clears the old award widget first so that repeated redraws, such as those from the
		// timer, do not stack copies.
		GameUtils.TransfClearChilds (parent);
		GetWidgets<RelicWorkAwardView>(RootView.ViewInfo.DicGet("WorkAward"),parent).InitData (data,true);
		// The handlers are assigned again on every redraw; each assignment replaces the previous
		// one.
		find<FUIButton> ("CapturePoints/" + index + "/Content/Go").OnClickCallback = OnClickGo;
		find<FUIButton> ("CapturePoints/" + index + "/Content/Get").OnClickCallback = OnClickGet;
	}

	public void InitPoints ()
	{
		// Draws a fixed six items, so mPoints needs at least six entries, each with a non-null DB.
		for (int i = 0; i < 6; i++) {
			var parent = find<Transform>(UI_PointRoot, i.ToString());

			GameUtils.TransfClearChilds (parent);
			var item = Utils.addChild (UI_PointItem, parent).transform;
			item.gameObject.SetActive (true);
			var data = mPoints[i];
			// The index name is what OnClickPointItem reads to find its data.
			item.name = i.ToString ();
			find<FUILabel>(item, "Num").text = data.Id;
			find<FUILabel>(item, "Name").text = data.CaptureUserName;
			find<FUILabel>(item, "Server").text = data.CaptureUserServer;
			find<FUITexture>(item, "Tex").Set_LoadedAutoPixel = true;
			find<FUITexture>(item, "Tex").load (data.DB.tex);
			//工资
			var view = GetWidgets<RelicWorkAwardView>(RootView.ViewInfo.DicGet("WorkAward"),find<Transform>(item, "WorkAward"));
			// Called without the extra true that the capture-slot award view passes.
			view.InitData (data);
			find<FUITexture>(item, "Icon/icon").load (GameUtils.GetUserIcon(data.CaptureUserStyle));

			UIEventListener.Get (item.gameObject).onClick = OnClickPointItem;
		}
	}
}
