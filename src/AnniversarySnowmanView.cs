/*
 * Shows the snowball event screen: a progress bar in blocks of five stages, snowman pieces
 * unlocked by finished stages, the player's count, red dots, a countdown and a scrolling message
 * strip. Start reads AnniversarySnowmanModel, draws everything through InitView, and subscribes to
 * three global events, which OnDestroy removes again. mData holds the stage that contains the
 * server-wide total, so InitData must run before the bar or snowman is redrawn. onDevoteSuccess
 * does that, and both the devote event and a DelayRun(300) refresh loop redraw through it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnniversarySnowmanView : BaseView{

	/// <summary>
	/// Set while a roll message is scrolling, so that new message events do not start a second
	/// tween.
	/// </summary>
	bool mTips = false;
	FUILabel mTimeLeb,mRollLab,mCountLab;
	UIProgressBar mProgress;
	Transform mPointPre;
	Transform mSnowmanRoot,mProPointRoot;
	GameObject mItemRedPoint, mAwardRedPoint, mRollRoot;
	AnniversarySnowmanModel mModel;
	AnniversarySnowmanProData mData;
	UIPanel mRollPanel;
	
	protected override void Awake ()
	{
		base.Awake ();
		mModel = AnniversarySnowmanModel.inst;
		InitAsync ();
		InitUiWidgets ();
	}
	
	protected override void Start ()
	{
		base.Start ();
		InitSyncUiEvent ();

		GlobalEvent.add(eEventName.AnniversarySnowmanDevoteSuccess, onDevoteSuccess);
		GlobalEvent.add(eEventName.AnniversarySnowmanTipsMessage, onRollTipsMessage);
		GlobalEvent.add(eEventName.AnniversarySnowmanChildUpdateParent, onShowAwardMessage);
		UIEventListener.Get (transform.Find ("Container/OverPnael/bg").gameObject).onClick = OnClickClose;

		ChangeItemRedPoint ();
		InitRes ();
		InitView ();
		FiveMinutesUpdate ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.remove(eEventName.AnniversarySnowmanDevoteSuccess, onDevoteSuccess);
		GlobalEvent.remove(eEventName.AnniversarySnowmanTipsMessage, onRollTipsMessage);
		GlobalEvent.remove (eEventName.AnniversarySnowmanChildUpdateParent, onShowAwardMessage);
	}

	#region base method
	void InitAsync ()
	{
	}
	
	void InitSyncUiEvent(){
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// The panel becomes visible when the async combiner completes, or at once if there is
		// none.
		if(this.AsyncCombiner != null ){
			this.AsyncCombiner.AddCompletionCall( 
			                                     new CallBack(
				() => {panel.AlphaVisible = true;}
				) 
				                                 ); 
		}else{
			panel.AlphaVisible = true;
		}
	}
	void AsyncHandleTryFinish(AsyncCombiner.AsyncHandle handle)
	{
		if (handle != null) {
			handle.Finish ();
			handle = null;
		}
	}

	void InitView(){
		// Order matters here: InitData sets mData, which SetProgressBar and SetSnowmanShow read.
		InitData ();
		CheckRollTips ();
		SetProgressBar ();
		SetSnowmanShow ();
		SetItemRedPoint ();
		SetAwardRedPoint ();
		SetProgressValue ();
		SetActivityCloseTime ();
	}

	void InitData(){
		mData = mModel.GetProgress (mModel.allCount);
	}

	void InitRes(){
		Transform tr = transform.Find ("Container/res");
		CommonUserTittle cut = GetWidgets<CommonUserTittle>(ViewInfo.DicGet("res"),tr);
	}

	void InitUiWidgets(){
		Transform tr = this.transform.Find ("Container");
		mSnowmanRoot = tr.Find ("Snowman");
		mPointPre = tr.Find ("Prefab/point");
		mProPointRoot = tr.Find ("Progress/fore");
		mItemRedPoint = tr.Find ("Btn/giveBtn/point").gameObject;
		mAwardRedPoint = tr.Find ("Btn/awardBtn/point").gameObject;
		mRollRoot = tr.Find ("Roll").gameObject;
		mTimeLeb = find<FUILabel> (tr, "timeLab");
		mRollLab = find<FUILabel> (tr, "Roll/Panel/Label");
		mCountLab = find<FUILabel> (tr, "devote/Label");
		mProgress = find<UIProgressBar> (tr, "Progress");
		mRollPanel = find<UIPanel> (mRollRoot, "Panel");

		mRollRoot.gameObject.SetActive (false);
		
		find<FUIButton> (tr, "Btn/helpBtn").OnClickCallback = OnClickHelp;
		find<FUIButton> (tr, "Btn/exitBtn").OnClickCallback = OnClickClose;
		find<FUIButton> (tr, "Btn/rankBtn").OnClickCallback = OnClickRank;
		find<FUIButton> (tr, "Btn/awardBtn").OnClickCallback = OnClickAward;
		find<FUIButton> (tr, "Btn/giveBtn").OnClickCallback = OnClickDevote;
	}

	void SetSnowmanShow(){
		List<string> list = new List<string>();
		AnniversarySnowmanProData last = mModel.GetLastProgress ();
		// Until the final stage's max is reached, only the stage before the current one counts as
		// finished. A total inside the stage with index 3 shows the `open` pieces of index 2. If
		// that index is missing, `last` is null and every piece is hidden.
		if (mModel.allCount < last.baseConfig.max) last = mModel.GetProgressWithIndex (mData.index - 1);
		if (last != null) list.AddRange (last.baseConfig.open);
		
		GameObject snow;
		// Each child of mSnowmanRoot is shown only if its name appears in the `open` list.
		for (int i = 0; i < mSnowmanRoot.childCount; i++) {
			snow = mSnowmanRoot.GetChild(i).gameObject;
			if(list.Contains(snow.name)) snow.SetActive(true);
			else snow.SetActive(false);
		}
	}

	void SetProgressBar(){
		List <AnniversarySnowmanProData> data = mModel.GetProgressBy ();
		// The block's last stage decides whether the block is full; if not, the partial fill of
		// the current stage is added to the base fill.
		float beginValue = GetBeginProSliderValue (data [data.Count - 1]);
		float testValue = GetTestProSliderValue ();
		mProgress.value = Mathf.Clamp01 (beginValue + testValue);

		Utils.clearChild (mProPointRoot);
		AnniversarySmanPointItem item;
		float one = mProPointRoot.GetComponent<UISprite>().width;
		for (int i = 0; i < data.Count; i++) {
			item = GetWidgets<AnniversarySmanPointItem>(mPointPre,mProPointRoot);
			// Points are spaced evenly and end at the bar's right edge. For a width of 500 and 5
			// points, x runs -150, -50, 50, 150, 250.
			item.transform.localPosition = new Vector3( -one / 2 + (i+1) * 1.0f / data.Count * one, 0f, 0f); 
			item.UpdatePoint(data[i]);
		}
	}

	float GetBeginProSliderValue(AnniversarySnowmanProData last){
		// Counts the finished stages before the current one inside its block of five. For index 7,
		// (7-1)%5 = 1, giving a base of 0.2. If the total has reached the block's last max, the
		// bar is simply full.
		int dec = (mData.index - 1) % AnniversarySnowmanModel.MAX_PROGRESS_COUNT;
		float slider = 0f;
		if (AnniversarySnowmanModel.inst.allCount  >= last.baseConfig.max) slider = 1f;
		else slider = (dec > AnniversarySnowmanModel.MAX_PROGRESS_COUNT ? dec - AnniversarySnowmanModel.MAX_PROGRESS_COUNT : dec) * 1f / AnniversarySnowmanModel.MAX_PROGRESS_COUNT;
		return slider;
	}

	float GetTestProSliderValue(){
		// Gives the current stage's share of one fifth of the bar. With min 100, max 200 and a
		// total of 150, (50/100)/5 = 0.1, so the bar shows 0.2 + 0.1 = 0.3 in the example above.
		float testVal = (AnniversarySnowmanModel.inst.allCount - mData.baseConfig.min) * 1f / (mData.baseConfig.max - mData.baseConfig.min) * 1f / AnniversarySnowmanModel.MAX_PROGRESS_COUNT;
		return testVal;
	}

	void SetProgressValue(){
		mCountLab.text = mModel.playerCount.ToString ();
	}

	void SetActivityCloseTime(){
		float ct = mModel.GetCloseTime ();
		MissYarnRestTime mt = mTimeLeb.GetComponent<MissYarnRestTime>();
		// 显示活动时间
		if(ct > 0){
			if(mt == null) mt = mTimeLeb.gameObject.AddComponent<MissYarnRestTime>();
			// SetActivityCloseTime is also handed to CheckRest, so when it runs again with no time
			// left, the else branch shows the end text and the overlay panel.
			mt.CheckRest(ct,(t)=>{
				mTimeLeb.text = Lang.get ("Event_end_time") + STime.TimeFormatConversion (mModel.overTime);			
			},SetActivityCloseTime,1);
		}else{
			if(mt) Destroy(mt);
			mTimeLeb.text = Lang.get ("ArmyBoss_activityEnd");
			
			transform.Find("Container/OverPnael").gameObject.SetActive(true);
		}
	}

	string Str(long val){
		return string.Format("{0:D2}",val);
	}
	#endregion

	#region 红点
	public void SetItemRedPoint(){
		mItemRedPoint.SetActive (mModel.CheckItemRedPoint ());
	}

	void CloseItemRedPoint(){
		// `if (this)` uses Unity's destroyed-object check, because the timeout can fire after the
		// view is gone.
		if (this) mItemRedPoint.SetActive (false);
	}

	void ChangeItemRedPoint(){
		// Any timeout already pending is removed first, so only one hide is scheduled at the
		// event's end time.
		if (SetTimeout.contains (CloseItemRedPoint))
			SetTimeout.remove (CloseItemRedPoint, false);
		
		float closeTime = mModel.GetCloseTime ();
		if (0 < closeTime) {
			float remainTime = closeTime - 0;
			SetTimeout.add (remainTime, CloseItemRedPoint, true, true);
		}
	}

	public void SetAwardRedPoint(){
		mAwardRedPoint.SetActive (mModel.CanGetIntegralAward());
	}

	#endregion

	#region 滚动消息
	void onRollTipsMessage(params object[] args){
		if (mTips) return;
		Vector3 pos = mRollLab.transform.localPosition;
		// The label starts at the right edge of the clipping panel before each message.
		pos.x = mRollPanel.GetViewSize ().x / 2f;
		mRollLab.transform.localPosition = pos;
		if (mModel.GetRollCount () > 0) {
			mTips = true;
			mRollRoot.SetActive(true);
			mRollLab.text = mModel.GetNewRoll();
			// A label no wider than the panel scrolls to the left edge. A wider one scrolls
			// further by its overflow, so its tail also passes through, with 10 more units added
			// so it clears the edge.
			if(mRollLab.width <= mRollPanel.GetViewSize().x){
				pos.x = - mRollPanel.GetViewSize().x / 2f;
			}else{
				pos.x = - mRollPanel.GetViewSize().x / 2f - (mRollLab.width - mRollPanel.GetViewSize().x);
			}
			pos.x -= 10;
			float time = 4f;
			iTween tw = mRollLab.GetComponent<iTween>();
			if(tw) Destroy(tw);
			iTween.MoveTo(mRollLab.gameObject, iTween.Hash ("position", pos, "time", time, "easetype", iTween.EaseType.linear));
			// After the 4-second tween plus a 0.5-second pause, the flag is cleared and the
			// handler calls itself to show the next queued message. When the queue is empty, the
			// strip is hidden.
			DelayRun(time + 0.5f,()=>{
				mTips = false;
				onRollTipsMessage();
			});
		} else {
			mRollRoot.SetActive(false);
		}
	}

	void CheckRollTips(){
		onRollTipsMessage ();
	}
	#endregion

	#region on click
	void OnClickHelp(GameObject go){
		var widget = GetWidgets<CommonRuleWidget>(this.ViewInfo.DicGet ("help"), transform);
		widget.SetData(Config.getConfig<AnniversarySnowmanRuleConfig>());
	}

	void OnClickRank(GameObject go){
		// The rank is fetched before opening, so the widget reads up-to-date model data in its
		// Start.
		GameNetBase.getNet<AnniversarySnowmanNet>().GetRank(()=>{
			var profileWidget = GetWidgets<AnniversarySmanRankWidget>(this.ViewInfo.TransfDic["user"], transform);
		});
	}
	
	void OnClickAward(GameObject go){
		GameNetBase.getNet<AnniversarySnowmanNet>().GetRank(()=>{
			var wid = GetWidgets<AnniversarySmanAwardWidget>(this.ViewInfo.TransfDic["get"], transform);
		});
	}
	
	void OnClickClose(GameObject go){
		var syncEvent = new SyncUiEvent(); 
		CloseAndDispatchFullView(syncEvent); 
		syncEvent.TryFinish(); 
	}
	
	void OnClickDevote(GameObject go){
		// After the event ends, the devote widget is not opened and a small tip is shown instead.
		if (0 < mModel.GetCloseTime ()) {
			var wid = this.GetWidgets<AnniversarySmanDevoteWidget>(this.ViewInfo.TransfDic["dev"], transform);
		}else
			GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get ("snowman_dev_timeOver"), Vector3.zero);
	}

	public void OpenProgressWidget(){
		var pro = this.GetWidgets<AnniversarySmanProgressWidget>(this.ViewInfo.TransfDic["pro"], transform);
	}

	void onDevoteSuccess(params object[] args){
		// Redraws everything except the countdown and roll messages. InitData must stay first
		// because the other steps read mData.
		InitData ();
		SetProgressBar ();
		SetSnowmanShow ();
		SetItemRedPoint ();
		SetAwardRedPoint ();
		SetProgressValue ();
	}

	void onShowAwardMessage(params object[] args){
		if (args.Length != 0) {
			// Award popups are shown only when the first argument is a List<AwardData>; other
			// payloads are ignored.
			if (args [0] is List<AwardData>) {
				var wid = GetWidgets<CommonGetAwardView>(this.ViewInfo.TransfDic["award"], transform);
				wid.ShowAwards (args [0] as List<AwardData>);
			}
		}
	}
	#endregion

	void FiveMinutesUpdate(){
		// Each cycle waits, fetches the progress count, redraws, then queues the next cycle from
		// inside the reply callback.
		DelayRun(300, ()=>{
			GameNetBase.getNet<AnniversarySnowmanNet>().GetProgressCount(()=>{
				onDevoteSuccess();
				FiveMinutesUpdate();
			});
		});
	}

	public void UpdatePointMessage(){
		SetProgressBar ();
	}
}
