/*
 * Drives the Saintia activity panel. It opens on an intro page with role portraits and the overall
 * schedule, switches one way to a list of activity entries, and opens an activity's child widget
 * after ActivityNet fetches that activity's data. Entry and portrait children are matched to model
 * data by a number in their object names. Entries are refreshed on Start and each time
 * SaintiaActivityRedPointShow fires. OnDestroy releases that listener and the auto-close timeout
 * set in InitView.
 */
using UnityEngine;
using System;
using Lorbebex;

public class SaintiaActivityView : BaseView {

	[ViewComponentBind(AbsolutePath = "Widgets")]
	public Transform Widgets;
	[ViewComponentBind(ParentPath = "Content/")]
	public FUIButton UI_Close;
	[ViewComponentBind(ParentPath = "Content/")]
	public GameObject UI_BG;
	[ViewComponentBind(AbsolutePath = "Content/ActivityRoot")]
	public Transform UI_ActivityRoot;
	[ViewComponentBind(AbsolutePath = "Content/ActivityInfo")]
	public GameObject UI_ActivityInfo;
	[ViewComponentBind(AbsolutePath = "Content/ActivityInfo/RoleRoot")]
	public Transform UI_ActiveRoleRoot;
	[ViewComponentBind(AbsolutePath = "Content/ActivityInfo/ActivityTime")]
	public FUILabel UI_ActivityTime;
	[ViewComponentBind(AbsolutePath = "Content/AdvInfo")]
	public GameObject UI_AdvInfo;
	[ViewComponentBind(AbsolutePath = "Content/AdvInfo/UserTitle")]
	public Transform UI_UserTitle;
	[ViewComponentBind(AbsolutePath = "Content/AdvInfo/SwitchBtn")]
	public FUIButton UI_SwitchBtn;

	public SaintiaActivityModel Model;

	/// <summary>
	/// The single child widget now open; ChildView destroys it before installing a new one.
	/// </summary>
	public BaseViewWidgets CurChildView;

	public Transform[] UI_Activitys;

    protected override void Start()
    {
		base.Start();
		// InitView reads Model, so Model must be assigned before it runs.
		Model = SaintiaActivityModel.Inst;
		InitView ();
		UI_Close.OnClickCallback = (g) =>{
			this.CloseAndDispatchFullView();
		};
		UI_SwitchBtn.OnClickCallback = OnClickSwitch;
		UI_Activitys = new Transform[UI_ActivityRoot.childCount];
		// Registering and then calling at once gives the entries their labels, click handlers and
		// red points without waiting for the event.
		GlobalEvent.add(eEventName.SaintiaActivityRedPointShow, RedPointShow);
		RedPointShow();
    }
	protected override void OnDestroy ()
	{
		GlobalEvent.remove(eEventName.SaintiaActivityRedPointShow, RedPointShow);
		// Removing the pending timeout keeps DelayClose from firing on a destroyed view.
		SetTimeout.remove(DelayClose);
		base.OnDestroy ();
	}
	void RedPointShow(params object[] args){
		for(int i=0;i<UI_ActivityRoot.childCount;i++){
			Transform child = UI_ActivityRoot.GetChild(i);
			int index = int.MinValue;
			// The index is the text after the first '_', so "Item_2" gives 2. Names that don't
			// parse, and indices without data, leave the entry unbound, with no click handler.
			if (!int.TryParse(child.name.Split('_')[1], out index)) {
				continue;
			}
			SaintiaActivityData actData = Model.GetActivityDataWithIndex(index);
			if(actData != null)SetActivityInfo(child, actData);
		}
	}
	void InitView(){


		UI_AdvInfo.SetActive (true);
		UI_ActivityInfo.SetActive (false);

		UI_ActivityRoot.gameObject.SetActive (false);

		UI_SwitchBtn.gameObject.SetActive (true);

		UI_BG.SetActive(false);

		DateTime startDAT = STime.ConvertLongDateTime(
			Model.m_ActivityData.startTime);
		// The end date is startTime + operationTime, the same rule SetActivityInfo uses per entry.
		DateTime endDAT = STime.ConvertLongDateTime(Model.m_ActivityData.startTime + Model.m_ActivityData.operationTime);
		UI_ActivityTime.setText (Lang.get ("SaintiaActivity_ActivityView_ActivityTimeDesc",
		                                   startDAT.Month,startDAT.Day,
		                                   endDAT.Month,endDAT.Day));

		long remianTime = STime.getRemainingTime (Model.m_ActivityData.startTime + Model.m_ActivityData.operationTime);
		if(remianTime > 0){
			// Removing before adding keeps a single pending DelayClose; if the end time has
			// passed, no timer is set.
			SetTimeout.remove(DelayClose);
			SetTimeout.add (remianTime, DelayClose,true,true);
		}

		//设置人物
		for (int i = 0; i < UI_ActiveRoleRoot.childCount; i++) {
			Transform temp = UI_ActiveRoleRoot.GetChild(i);
			
			if (temp == null) {
				continue;
			}
			int index = int.MinValue;
			string[] nameSplit = temp.name.Split ('_');
			// A child named like "Role_1" is paired with the first config whose index is 1;
			// children without a match keep their current look.
			if (nameSplit.Length < 2 || !int.TryParse(temp.name.Split ('_') [1], out index)) {
				continue;
			}
			SaintiaMainAdvConfig roleCon = null;
			foreach (SaintiaMainAdvConfig adv in Model.m_SaintiaAdvConfig.Values) {
				if (adv.index != index) {
					continue;
				}
				roleCon = adv;
				break;
			}
			if (roleCon == null) {
				continue;
			}
			FUITexture icon = temp.GetComponent<FUITexture> ();
			FUILabel nameLab = this.find<FUILabel> (temp, "Name");
			
			icon.load (roleCon.icon);
			nameLab.setText (roleCon.name);
		}
	}

	void SetActivityInfo(Transform trans, SaintiaActivityData data){
		FUIButton btn = trans.GetComponent<FUIButton> ();
		btn.OnClickCallback = OnClickActivity;

		FUILabel name = this.find<FUILabel> (trans, "Name");
		name.setText (data.baseData.name);

		FUILabel time = this.find<FUILabel> (trans, "Time");
		DateTime startDAT = STime.ConvertLongDateTime(
			data.startTime);
		DateTime endDAT = STime.ConvertLongDateTime(data.startTime + data.operationTime);
		time.setText (Lang.get ("SaintiaActivity_ActivtiyItem_TimeDesc",
		                       startDAT.Month,startDAT.Day,
		                       endDAT.Month,endDAT.Day));

		GameObject redPoint = trans.Find ("RedPoint").gameObject;

		// None and any unlisted type leave the red point in its current state.
		switch (data.baseData.ActivityType) {
		case SaintiaActivtyType.None:
			break;
		case SaintiaActivtyType.SignIn:
			redPoint.SetActive(SaintiaActivityModel.Inst.CheckLoginRed());
			break;
		case SaintiaActivtyType.Lottery:
			redPoint.SetActive(SaintiaLotteryModel.Inst.CheckRed());
			break;
		case SaintiaActivtyType.Title:
			redPoint.SetActive(SaintiaActivityModel.Inst.getTitileRed());
			break;
		case SaintiaActivtyType.Copy:
			redPoint.SetActive(SaintiaCopyModel.Inst.CheckRed());
			break;
		case SaintiaActivtyType.Vote:
			redPoint.SetActive(SaintiaActivityModel.Inst.CheckVoteRed());
			break;
		}
	}

	void DelayClose(){
		this.CloseAndDispatchFullView();
	}

	void OnClickSwitch(GameObject gameObj){

		// Nothing in this view hides the list again, so the switch is one-way.
		if (UI_ActivityRoot.gameObject.activeSelf) {
			return;
		}

		UI_AdvInfo.SetActive (false);
		UI_BG.SetActive (true);
		UI_ActivityInfo.SetActive (true);

		UI_ActivityRoot.gameObject.SetActive (true);

		UI_SwitchBtn.gameObject.SetActive (false);

	}

	void OnClickActivity(GameObject gameObj){
		int index = int.MinValue;
		// Only the final character is parsed, so the index is a single digit; a name ending in "3"
		// gives 3.
		if (!int.TryParse ("" + gameObj.name [gameObj.name.Length - 1], out index)) {
			return;
		}
		SaintiaActivityData actData = Model.GetActivityDataWithIndex (index);
		if (actData == null)
			return;
		// Each branch first fetches data through GetActivityMessage and opens the view only in
		// that callback. Lottery and Copy dispatch events instead of calling ChildView.
		switch (actData.baseData.ActivityType) {
		case SaintiaActivtyType.SignIn:
			GameNetBase.getNet<ActivityNet>().GetActivityMessage(actData.activityID, ()=>{
				ChildView<SaintiaLoginView>();
			});
			break;
		case SaintiaActivtyType.Lottery:
			GameNetBase.getNet<ActivityNet>().GetActivityMessage(actData.activityID, ()=>{
				GlobalEvent.dispatch(eEventName.SaintiaLotteryShow);
			});
			break;
		case SaintiaActivtyType.Vote:
			GameNetBase.getNet<ActivityNet>().GetActivityMessage(actData.activityID, ()=>{
				ChildView<SaintiaVoteView>();
			});
			break;
		case SaintiaActivtyType.Copy:
			GameNetBase.getNet<ActivityNet>().GetActivityMessage(actData.activityID, ()=>{
				GlobalEvent.dispatch(eEventName.SaintiaCopyViewShow);
			});
			break;
		case SaintiaActivtyType.Title:
			GameNetBase.getNet<ActivityNet>().GetActivityMessage(actData.activityID, ()=>{
				ChildView<SaintiaTitleView>();
			});
			break;
		}
	}
	
	public void ChildView<T>(CallBack<T> call = null) where T : BaseViewWidgets {
		string name = typeof(T).Name;

		// With a cached transform, the widget is created synchronously. Otherwise it loads from
		// "SaintiaActivityView/<TypeName>", and the old child is destroyed only when the new one
		// arrives.
		Transform widgetPath = ViewInfo.DicGet(name);
		if (widgetPath == null) {
			GetWidgets<T>("SaintiaActivityView/"+name, delegate(T v) {
				if (CurChildView != null) {
					GameObject.Destroy(CurChildView.gameObject);
				}
				CurChildView = v;
				if (call != null) call(v);
			}, Widgets);
		} else {
			if (CurChildView != null) GameObject.Destroy(CurChildView.gameObject);
			CurChildView = GetWidgets<T>(widgetPath, Widgets);
			if (call != null) call((T)CurChildView);
		}
	}

}
