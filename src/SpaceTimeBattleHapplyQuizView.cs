/*
 * Shows the betting award panel: win-type award configs in a grid, the player's bet entries in a
 * scroll list, and a claim button. Awake binds the scroll view's Init and UpdateItem handlers and
 * subscribes to the match-type change event. Start then builds the award lists, sets the button
 * state and reloads the list with one node per BettingLsit entry. A claim runs GetAwred, then
 * QuizTips(0), then AwardsNum, then the server GetAwards request. The first BettingLsit entry's
 * GetState works as the claimed flag for the whole panel, and the caller passes a completion
 * callback through Inst.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SpaceTimeBattleHapplyQuizView : BaseViewWidgets
{
	/// <summary>
	/// Template from ViewInfo.TransfDic["CommonItem"], cloned once per win award into UI_Grid.
	/// </summary>
	private GameObject commonAwards;
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public UIGrid UI_Grid;

	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_Close;

	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIScrollView UI_SV;

	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public GameObject UI_item;

	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_getbtn;

	[ViewComponentBindAttribute(ParentPath = "Content/getbtn")]
	public FUILabel UI_getbtnLabel;

	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUILabel UI_Label;
	/// <summary>
	/// Award triples [type, id, total] built by Analysis; AwardsNum clears the list before it is
	/// rebuilt.
	/// </summary>
	public List<string[]> list = new List<string[]> ();

	/// <summary>
	/// Every quiz config entry; InstAwards appends to it without clearing first.
	/// </summary>
	public  List< SpaceTBHapplyQuizCfg > fgs = new List< SpaceTBHapplyQuizCfg >();

	/// <summary>
	/// Entries whose issuccess is exactly "0"; any other value goes to WinCfgs.
	/// </summary>
	public List< SpaceTBHapplyQuizCfg > FailCfgs  = new List< SpaceTBHapplyQuizCfg >();

	public List< SpaceTBHapplyQuizCfg > WinCfgs = new List< SpaceTBHapplyQuizCfg >();

	/// <summary>
	/// Merged awards shown in the popup after a successful claim.
	/// </summary>
	private List<AwardData> LastDatas = new List<AwardData>();

	/// <summary>
	/// Set by Inst and invoked only after the server confirms a claim.
	/// </summary>
	public CallBack call;

	/// <summary>
	/// The handlers must be registered here, before Start calls reLoad, so that list nodes get
	/// built; OnDestroy removes the event subscription.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		commonAwards = ViewInfo.TransfDic ["CommonItem"].gameObject;
		UI_SV.lineCount = 3;
		UI_SV.nodeHeight = 145;
		UI_SV.nodeWidth = 0;
		UI_SV.AddEvent (eFUIScrollViewEvent.Init, InitItem);
		UI_SV.AddEvent (eFUIScrollViewEvent.UpdateItem, UPdateItem);
		GlobalEvent.add (eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
	}
		


	protected override void Start ()
	{
		base.Start ();
		UI_Close.OnClickCallback = (go) => Close ();
		InstAwards ();
		AwardsBtnState ();
		UI_SV.reLoad (SpaceTimeBattleModel.Inst.BettingLsit.Count);
		UI_getbtn.OnClickCallback = GetAwred;
		LastDatas.Clear ();
	}
	public void Inst (CallBack call)
	{
		this.call = call;
	}
	/// <summary>
	/// args[0] is the node index: clones UI_item, binds it to the matching bet entry and this view,
	/// and stores it in nodeList.
	/// </summary>
	private void InitItem (params object [] args)
	{ 
		if (args == null || SpaceTimeBattleModel.Inst.BettingLsit.Count <= 0)
			return;
		int index = (int)args [0];
		var item = UI_SV.gameObject.AddChild (UI_item);
		item.SetActive (true);
		var showmess = item.AddComponent <SpaceTBHapplyQuizItem> ();
		showmess.SetMessage (SpaceTimeBattleModel.Inst.BettingLsit [index], this);
		UI_SV.nodeList [index] = item;
		UI_SV.GetComponent <UIScrollView> ().ResetPosition ();
	
	}

	private void UPdateItem (params object [] args)
	{
		if (args == null)
			return;
		int index = (int)args [0];
		GameObject item = (GameObject)args [1];
		
	}
	/// <summary>
	/// Splits the configs into fail and win lists, then clones one award cell per win config.
	/// maxPerLine equals the win count, so every cell sits on one row, 100 wide and drawn at 0.8
	/// scale.
	/// </summary>
	public void InstAwards ()
	{
		foreach (var item in Config.getConfig< SpaceTBHapplyQuizCfg > ()) {
			fgs.Add (item.Value as SpaceTBHapplyQuizCfg); 
			
		}
		for (int i = 0; i < fgs.Count; i++) {
			if (fgs [i].issuccess == "0") {
				FailCfgs.Add (fgs [i]); 
			} else {
				WinCfgs.Add (fgs [i]);
			}

		}
		UI_Grid.maxPerLine = WinCfgs.Count;
		UI_Grid.cellWidth = 100;
		UI_Label.text =  Lang.get ("SpaceTimeBattle_Quiz_Tits");
		for (int i = 0; i < WinCfgs.Count; i++) {
			GameObject temp = UI_Grid.gameObject.AddChild (commonAwards);
			temp.SetActive (true);
			InitstanceObj (temp, Utils.FormatCfgAward (WinCfgs [i].Awards), 0.8f, null);

		}
		UI_Grid.Reposition (); 		
	}
	/// <summary>
	/// Loads one award into the CommonItem on temp; when a handle is given it is finished once the
	/// load callback fires.
	/// </summary>
	private void InitstanceObj (GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
	{
		CommonItem item = GameUtils.GetScript<CommonItem> (temp.transform);
		ItemUtils.LoadAwardItem (item, award, new GeneralCommonInfo () {
			C_IsClick = true,
			C_Size = size,
			C_Scroll = true
		}, (g, info) => {
			if (handle != null) {
				handle.Finish ();
			}
		});
	}

	/// <summary>
	/// Passes false to SetButtonState only when the first entry is unclaimed, picks exist and
	/// betting has ended; otherwise it passes true. A GetState of 1 then replaces the label with
	/// "got".
	/// </summary>
	public void AwardsBtnState ()
	{
		if (SpaceTimeBattleModel.Inst.BettingLsit.Count == 0)
			return;
		if (SpaceTimeBattleModel.Inst.BettingLsit [0].GetState == 0 && SpaceTimeBattleModel.Inst.UidDic.Count > 0 && STime.getNowUnixTime () >= SpaceTimeBattleModel.Inst.BettingEndTime) {

			FunOpenManager.GetInstance ().SetButtonState (UI_getbtn, false);
			UI_getbtnLabel.text =  Lang.get ("get");
		} else {
			FunOpenManager.GetInstance ().SetButtonState (UI_getbtn, true);
			UI_getbtnLabel.text = Lang.get ("get");
		}
		if (SpaceTimeBattleModel.Inst.BettingLsit [0].GetState == 1) {
			UI_getbtnLabel.text = Lang.get ("got");
		}
	}

	/// <summary>
	/// winCount is the number of WinList entries found among the UidDic values, and failCount is
	/// the rest of UidDic. Example: 3 picks with 2 in WinList gives 2 and 1, so each win award
	/// amount is doubled and each fail award is taken once.
	/// </summary>
	public void AwardsNum ()
	{
		list.Clear ();
		LastDatas.Clear ();
		double winCount = 0;
		double failCount = 0;
		for (int i = 0; i < SpaceTimeBattleModel.Inst.WinList.Count; i++) {
			if (SpaceTimeBattleModel.Inst.UidDic.ContainsValue (SpaceTimeBattleModel.Inst.WinList [i])) {
				winCount++;
			}

		}
		failCount = SpaceTimeBattleModel.Inst.UidDic.Count - winCount;
		if (winCount > 0) {
			for (int i = 0; i < WinCfgs.Count; i++) {
				Analysis (WinCfgs [i].Awards, winCount);
			}
			
		}
		
		if (failCount > 0) {
			for (int i = 0; i < FailCfgs.Count; i++) {
				Analysis (FailCfgs [i].Awards, failCount);
			}
			
		}
		// LastDatas is rebuilt on each call, so it holds only the current totals.
		foreach (KeyValuePair< string, AwardData > item in Utils.FormatCfgAward (list)) {
			LastDatas.Add (item.Value);
		}

		
		
	}

	/// <summary>
	/// Expects at least [type, id, count]; count goes through ToInt and is scaled, so
	/// ["a","b","50"] with 2 becomes total "100". A null array is skipped.
	/// </summary>
	public void Analysis (string [] awStrings, double multiple)
	{
		if (awStrings == null)
			return;
		string awardtype = awStrings [0];
		string id = awStrings [1];
		double total = awStrings [2].ToInt () * multiple;
		string [] award = new string[3]{ awardtype, id, total.ToString () };
		list.Add (award);
		
	}

	/// <summary>
	/// Mode 0 checks claim rules (betting over, picks exist, not yet claimed); mode 1 checks
	/// betting rules (betting open, fewer than 3 picks). The first failing check shows its tip and
	/// returns false; any other mode passes. The third mode-0 check needs BettingLsit to be
	/// non-empty.
	/// </summary>
	public bool QuizTips (int mode)
	{
		string tipKey = string.Empty;
		bool passed = false;
		if (mode == 0) {
			if (STime.getNowUnixTime () < SpaceTimeBattleModel.Inst.BettingEndTime)
				tipKey = "SpaceTimeBattle_cross_time_fight_bet_not_end";
			else if (SpaceTimeBattleModel.Inst.UidDic.Count <= 0)
				tipKey = "SpaceTimeBattle_NotUID";
			else if (SpaceTimeBattleModel.Inst.BettingLsit [0].GetState == 1)
				tipKey = "SpaceTimeBattle_GotAwards";
		}
		if (mode == 1) {
			
			if (STime.getNowUnixTime () >= SpaceTimeBattleModel.Inst.BettingEndTime)
				tipKey = "SpaceTimeBattle_cross_time_fight_bet_not_time";
			else if (SpaceTimeBattleModel.Inst.UidDic.Count >= 3)
				tipKey = "SpaceTimeBattle_cross_time_fight_yes_bet";
			
		}
		if (tipKey != string.Empty)
			GlobalEvent.dispatch (eEventName.SmallTipsShow, Lang.get (tipKey));
		else
			passed = true;
		return passed;
	}

	/// <summary>
	/// LastDatas is computed before the request so the popup has data when the callback arrives.
	/// </summary>
	public void GetAwred (GameObject go)
	{
		if (!QuizTips (0))
			return;
		AwardsNum (); 
		// Day is one-based: 90000 seconds after StartingTime gives 90000/86400 = 1, so day 2.
		int day = (int)((STime.getNowUnixTime () - SpaceTimeBattleModel.Inst.StartingTime) / 86400) + 1;
		Log.l ("领取第几天的奖励" + day);
		GameNetBase.getNet<SpaceTimeBattleNet> ().GetAwards (day, (ge) => {
			if ((bool)ge) {
				var getAwardView = GetWidgets <CommonGetAwardView> (ViewInfo.TransfDic ["CommonGetAwardView"], transform.parent, null);
				if (LastDatas != null)
					getAwardView.ShowAwards (LastDatas, null);
				FunOpenManager.GetInstance ().SetButtonState (UI_getbtn, true);
				UI_getbtnLabel.text = Lang.get ("got");
				// Marks the panel claimed so that later QuizTips(0) calls return the already-got
				// tip.
				SpaceTimeBattleModel.Inst.BettingLsit [0].GetState = 1;
				if (call != null)
					call ();
				
			}
			
		});
	}
	public void GetQuizMessage ()
	{
		GameNetBase.getNet<SpaceTimeBattleNet> ().GetQuizMessage (1);
	
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove (eEventName.SpaceTimeBattleTypeChage, ChangMatchType);
	}
	/// <summary>
	/// Closes the panel when the match type changes.
	/// </summary>
	private void ChangMatchType (object [] args)
	{
		Close ();
		
	}
}
