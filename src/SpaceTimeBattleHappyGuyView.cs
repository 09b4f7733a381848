/*
 * Runs a lucky dial: each SpaceTimeBattleHapplyCfg award is drawn into the child of UI_AwardsPanel
 * whose name is its list index. A click on the turnplate asks the server for a spin; on success a
 * tween moves a pointer across the slots, and at the end GetAward shows the server's awards and
 * uses up one spin. UpdateTime runs every second; it shows the countdown and, through
 * GetNextMatchTime, restores spins up to a cap. isbagin is true only while no spin is in progress;
 * it gates both spinning and closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceTimeBattleHappyGuyView : BaseViewWidgets
{
	public List<SpaceTimeBattleHapplyCfg> AwardList = new List<SpaceTimeBattleHapplyCfg>();
	
	/// <summary>
	/// Key is the config index as a string, matched to a child name under UI_AwardsPanel.
	/// </summary>
	public Dictionary<string,AwardData> mAward = new Dictionary<string, AwardData>();
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_Close;
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public FUIButton UI_Help;
	
	[ViewComponentBindAttribute(ParentPath = "Content/Turnplate")]
	public Transform UI_Lottery;
	
	[ViewComponentBindAttribute(ParentPath = "Content/")]
	public Transform UI_AwardsPanel;
	
	[ViewComponentBindAttribute(ParentPath = "Content/Messages")]
	public FUILabel UI_residueTime;
	
	[ViewComponentBindAttribute(ParentPath = "Content/Messages")]
	public FUILabel UI_Timerecover;

	private Transform Item;
	
	private Transform mAwardView;
	
	/// <summary>
	/// Slot that currently shows its Pointer; each tween starts from it.
	/// </summary>
	private int mLastIndex = 0;
	
	private int mResultNum = -1;

	/// <summary>
	/// Remaining spins; every change is written back to SpaceTimeBattleModel.Inst.time as a string.
	/// </summary>
	private int Restime = -1;
	
	private bool isbagin = true;

	private int HappyDialTimeInterval = -1;

	/// <summary>
	/// Cap: spins are restored only while Restime is below this.
	/// </summary>
	private int HappyDialTime = -1;
	
	public CallBack call;
	protected override void Awake ()
	{
		base.Awake ();
		Item = ViewInfo.TransfDic ["CommonItem"];
		mAwardView = ViewInfo.TransfDic ["CommonGetAwardView"];
	}
	
	protected override void Start ()
	{	
		base.Start ();
		HappyDialTimeInterval = Config.get<SpaceTimeBattleSysCfg> ("HappyDialTimeInterval").num;
		HappyDialTime = Config.get<SpaceTimeBattleSysCfg> ("HappyDialTime").num;
		Restime = SpaceTimeBattleModel.Inst.time.ToInt ();
		UI_residueTime.setText (Lang.get ("SpaceTimeBattle_ResidueNum", SpaceTimeBattleModel.Inst.time));
		UI_Help.OnClickCallback = OnClickFailHelp;
		UI_Lottery.GetComponent<FUIButton> ().OnClickCallback = Bagin;
		UI_Close.OnClickCallback = OnClose;
		foreach (var item in Config.getConfig<SpaceTimeBattleHapplyCfg>()) {
			AwardList.Add (item.Value as SpaceTimeBattleHapplyCfg);
		}
		if (AwardList.Count > 0) {
			for (int i = 0; i < AwardList.Count; i++) {
				mAward.Add (i.ToString (), Utils.FormatCfgAward (AwardList [i].Awards));
			}
		}
		InitAward (mAward);
		// Starts immediately and repeats every second; the method is found by name, so renaming
		// UpdateTime breaks the timer.
		InvokeRepeating ("UpdateTime", 0, 1f);

		
	}
	/// <summary>
	/// Stores the callback that runs after each awarded spin.
	/// </summary>
	public void SeatBut (CallBack call)
	{
		this.call = call;
	}
	
	private void UpdateTime ()
	{
		UI_Timerecover.setText (Lang.get ("SpaceTimeBattle_RecoveryNum", GetNextMatchTime ()));
	}
	
	private void InitAward (Dictionary<string,AwardData> award, AsyncCombiner.AsyncHandle handle = null)
	{
		foreach (var item in award) {
			string name = item.Key;
			var data = item.Value;
			CommonItem widgte = GetWidgets <CommonItem> (Item, UI_AwardsPanel.Find (name));

			ItemUtils.LoadCircleAwardItem (widgte, data, new GeneralCommonInfo () {
				C_IsClick = true, 
				C_Size = 1.1f,
				C_ShowTips = true,
				C_ShowEffect = true,
				C_EffectSize = 0.6f,
				C_EffectPath = "SurroundEffect1/SurroundEffect_jinjie"
			}, (g, info) => {
			});
			
		}
	}
	
	/// <summary>
	/// isbagin is checked again inside the callback, so a response that arrives after a spin has
	/// already started is ignored. The tween goes from mLastIndex to 16 + result - 1 over 2s; for
	/// example, slot 3 and result 5 tween from 3 to 20.
	/// </summary>
	public void Bagin (GameObject go)
	{
		if (isbagin) {
			GameNetBase.getNet<SpaceTimeBattleNet> ().SedHappleCmd ((ge) => {
				if ((bool)ge && isbagin) {
					isbagin = false;
					mResultNum = SpaceTimeBattleModel.Inst.number.ToInt ();
					iTween.ValueTo (gameObject, iTween.Hash ("from", mLastIndex, "to", 16 + mResultNum - 1, "onupdate", "OnUpdateTime", "onupdateTarget", gameObject, "time", 2f, "easeType", iTween.EaseType.easeOutQuad));
					
				}
			});
		}
	}
	
	/// <summary>
	/// Called by iTween by name with the tweened float. An index past the child count wraps: with
	/// 16 slots, 20 becomes 4. The pointer moves from the old slot to the new one, and reaching the
	/// target value triggers GetAward. mLastIndex keeps the wrapped slot, which is where the next
	/// spin starts.
	/// </summary>
	private void OnUpdateTime (float time)
	{
		int index = (int)time;
		if (index >= UI_AwardsPanel.childCount)
			index %= UI_AwardsPanel.childCount;
		var cur = UI_AwardsPanel.GetChild (mLastIndex);
		cur.Find ("Pointer").gameObject.SetActive (false);
		mLastIndex = index;
		cur = UI_AwardsPanel.GetChild (index);
		cur.Find ("Pointer").gameObject.SetActive (true);
		if ((int)time == 16 + mResultNum - 1)
			GetAward ();
		
		
	}
	
	/// <summary>
	/// Ends the spin by setting isbagin back to true, then shows the model's award list, takes one
	/// spin off and runs the callback.
	/// </summary>
	public void GetAward ()
	{
		// With no awards from the server, the spin is not consumed locally.
		isbagin = true;
		if (SpaceTimeBattleModel.Inst.award.Count > 0) {
			var getAwardView = GetWidgets <CommonGetAwardView> (mAwardView, transform.parent);
			getAwardView.ShowAwards (SpaceTimeBattleModel.Inst.award);
			Restime--;
			SpaceTimeBattleModel.Inst.time = Restime.ToString ();
			UI_residueTime.setText (Lang.get ("SpaceTimeBattle_ResidueNum", SpaceTimeBattleModel.Inst.time));
			if (call != null)
				call ();
		}
	}
	
	/// <summary>
	/// Opens the rule widget filled with the dial explain configs.
	/// </summary>
	private void OnClickFailHelp (GameObject go)
	{
		CommonRuleWidget mCommonRuleWidget = RootView.GetWidgets <CommonRuleWidget> (RootView.ViewInfo.DicGet ("CommonRuleWidget"), transform);
		mCommonRuleWidget.SetData (Config.getConfig<SpaceTBHapplyDialExplainCfg>());
	}
	
	/// <summary>
	/// Ignored while a spin is in progress.
	/// </summary>
	private void OnClose (GameObject go)
	{
		if (isbagin)
			Close ();
	}

	/// <summary>
	/// Counts seconds until LastTime + interval. Once that point is reached, LastTime moves forward
	/// by one interval, and a spin is added only if Restime is below the cap. Since this runs once
	/// per second, a long backlog is caught up one interval per tick.
	/// </summary>
	public string GetNextMatchTime ()
	{

		int remainingTime = STime.getRemainingTime (SpaceTimeBattleModel.Inst.LastTime + HappyDialTimeInterval);
		if (remainingTime <= 0 && Restime < HappyDialTime) {

			Restime++;
			SpaceTimeBattleModel.Inst.time = Restime.ToString ();
			UI_residueTime.setText (Lang.get ("SpaceTimeBattle_ResidueNum", SpaceTimeBattleModel.Inst.time));
			SpaceTimeBattleModel.Inst.LastTime += HappyDialTimeInterval;
		} else if (remainingTime <= 0) {
			SpaceTimeBattleModel.Inst.LastTime += HappyDialTimeInterval;
		}
		string time = Utils.SecondFormat (remainingTime, (@"h:m:s"));
		return time;
	}
}
