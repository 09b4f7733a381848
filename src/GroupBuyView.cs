/*
 * Displays a menu of open group-buy activities next to a detail panel for the one currently
 * selected. InitView adds or refreshes a menu item for each open activity in GroupBuyModel, then
 * selects the first grid child. Selection goes through the CurActiveActivityID setter, which shows
 * the detail widget and highlights the matching item. A server activity update clears the grid and
 * rebuilds it, while a GroupBuyRefresh event rebuilds in place, reusing items found by their name.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using Lorbebex;
using static Def;


public class GroupBuyView : BaseView
{
	public GroupBuyModel model;

	public Transform mWidgetRootTran;
	public FUIButton mCloseBtn;
	public UIGrid mGrid;
	public Transform mActivityItemTran;


	protected override void Awake()
	{
		base.Awake();
		model = GroupBuyModel.inst;
		Utils.FindObj<FUITexture>(transform, "Content/BGTexture").load("BgTexture/tex_0");
		mWidgetRootTran = transform.Find("WidgetRoot");
		mCloseBtn = find<FUIButton>(transform, "Content/act/Close");
		mGrid = find<UIGrid>(transform, "Content/act/menu/Scroll/Grid");
		mActivityItemTran = transform.Find("Content/Template/MenuItem");
		
		// Registered in Awake and removed in OnDestroy.
		GlobalEvent.add(eEventName.ActivityServerUpdate, ActivityServerUpdateHandler);
	}

	private void ActivityServerUpdateHandler(params object[] args)
	{
		Utils.clearChild(mGrid.gameObject.transform);
		InitView();
		// Rebuilding may select the same id again, which the setter ignores, so the detail is
		// redrawn explicitly here.
		ShowActivityDetail(curActiveActivityID);
	}

	protected override void Start()
	{

		base.Start();
		//自定义关闭事件
		mCloseBtn.OnClickCallback = (go) => CloseAndDispatchFullView();
		// The base view's close callback runs the same handler as the close button.
		CloseCallBack = mCloseBtn.OnClickCallback;
		InitView();
		AddEventListenerTarget(GlobalEvent.inst, eEventName.GroupBuyRefresh, OnReceiveRefresh);
	}
	private void OnReceiveRefresh(params object[] args)
	{
		InitView();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvent.remove(eEventName.ActivityServerUpdate, ActivityServerUpdateHandler);
	}

	public void InitView()
	{
		foreach(var item in model.ActivityDatas)
		{
			if(item.Value.IsOpen){
				var actId = item.Key.ToString();
				AddToList(actId,item.Value.tabTilte,item.Value.ActivityData.headIcon);
			}
		}
		ResetDefaultWidget();
	}


	/// <summary>
	/// Starts at a value no activity uses, so the first selection always passes the setter's
	/// equality check.
	/// </summary>
	int curActiveActivityID = -123456;

	public int CurActiveActivityID {
		get{
			return curActiveActivityID;
		}
		set{
			// Selecting the id that is already selected does nothing, neither refreshing the
			// detail nor the highlight.
			if (curActiveActivityID == value) {
				return;
			}
			curActiveActivityID = value;
			ShowActivityDetail(value);
			List<Transform> mList = mGrid.GetChildList ();
			foreach (var item in mList) {
				SetActivityItemState(item, item.name.Equals (value.ToString ()));
			}
		}
	}


	/// <summary>
	/// Menu items are named by activity id. An existing active item is reused, and a new one is
	/// cloned from the template when it is missing or inactive.
	/// </summary>
	public void AddToList(string ActivityId,string headIcon,string title){
		
		Transform activytyItemTran = mGrid.transform.Find(ActivityId);
		if(activytyItemTran == null || !activytyItemTran.gameObject.activeSelf)
		{
			GameObject go = NGUITools.AddChild(mGrid.gameObject,mActivityItemTran.gameObject);
			go.SetActive(true);
			go.name = ActivityId;
			activytyItemTran = go.transform;
			mGrid.repositionNow = true;
		}
		var activityData = new ActivityData();
		if(GroupBuyModel.inst.ActivityDatas.ContainsKey(int.Parse(ActivityId))){
			activityData = GroupBuyModel.inst.ActivityDatas[int.Parse(ActivityId)].ActivityData;
		}
		else{
			// An id missing from the model leaves any newly created item in the grid without text
			// or icon.
			return;
		}

		activytyItemTran.GetComponentInChildren<FUILabel>().setText(activityData.name);
		FUITexture icon = activytyItemTran.transform.Find("Content/icon").GetComponent<FUITexture>();
		icon.load(activityData.headIcon, ()=>{
			// Skips the resize if the view was destroyed before the icon finished loading.
			if(null == this)return;
				icon.MakePixelPerfect();
				// Scales to a height of 60 while keeping the aspect ratio. For example, a 120x80
				// texture becomes 90x60.
				var width = (float)1*(icon.width)/(icon.height)*(60);
				icon.height = 60;
				icon.width = (int)width;
		});
		activytyItemTran.transform.Find ("Content/redPoint").gameObject.SetActive (activityData.isGet);
		if (activityData.type == "active_exchange"||activityData.type == "active_super_draw") 
		{
			if(!ActivityModel.inst.CheckFirstRedPoint(activityData.id))
			{
				// For exchange and super-draw types, the red point is also forced on when
				// CheckFirstRedPoint is false.
				activytyItemTran.transform.Find ("Content/redPoint").gameObject.SetActive (true);
			}
		}
		if(!String.IsNullOrEmpty(activityData.tipIcon))
			activytyItemTran.transform.Find("Content/tipIcon").GetComponent<FUITexture>().load(activityData.tipIcon);
		activytyItemTran.transform.Find ("Content/normal").gameObject.SetActive (true);
		SetActivityItemState(activytyItemTran, ActivityId == curActiveActivityID.ToString());
		var state = this.find<UISprite>(activytyItemTran.transform, "Content/state");
		// Example: startTime 1000, getTime 100 and operationTime 500 give openTime 1100 and
		// endTime 1500. At now 1200 the state sprite is hidden. At now 1600 it is set to "over".
		long openTime = activityData.startTime + activityData.getTime;
		long endTime = activityData.startTime + activityData.operationTime;
		// Base type "1" never shows the state sprite. For other types, it stays visible only when
		// the current time is outside both windows below.
		state.gameObject.SetActive(!activityData.baseData.type.Equals("1")); 
		if(openTime >= (int)STime.getNowUnixTime() && (int)STime.getNowUnixTime() > activityData.startTime )
		{
			state.gameObject.SetActive(false); 
		}else 
		{
			if((int)STime.getNowUnixTime() > openTime && (int)STime.getNowUnixTime() <= endTime)
			{
				state.gameObject.SetActive(false); 
			}
			else
			{
				state.spriteName = "over";
			}
			 
		}
		FUIButton btn = activytyItemTran.GetComponent<FUIButton>();
		btn.OnClickCallback = (go) => 
		{
			//ClikMenu
		 	CurActiveActivityID= ClassStaticEx.ToInt(go.name);
		};
	}

	public void SetActivityItemState(Transform item,bool isActive){
		GameObject selectImage = item.Find ("Content/Select").gameObject;

		// The selected item shifts 15 units right after a 0.005 s DelayRun. Deselected items
		// return to x 0 at once.
		if (isActive) {
			DelayRun(0.005f, ()=>{
				item.localPosition = new Vector3 (15, item.localPosition.y);
				selectImage.SetActive (true);
			});
		} else {
			item.localPosition =new Vector3 (0, item.localPosition.y);
			selectImage.SetActive (false);
		}
	}


	public  void RemoveActivity(int ActivityId)
	{
		Transform item = mGrid.transform.Find (ActivityId.ToString());
		if(item == null)return;
		// DestroyImmediate removes the item from the hierarchy right away, so ResetDefaultWidget
		// picks one of the remaining items.
		DestroyImmediate (item.gameObject);
		mGrid.repositionNow = true;
		if(CurActiveActivityID == ActivityId)
		{
			ResetDefaultWidget();
		}
	}

	public void ResetDefaultWidget(){
	
		// If the grid has no first child, the id becomes 0, and ShowActivityDetail then clears the
		// widget root.
		var item = mGrid.GetChild (0);
		if (item != null)
			CurActiveActivityID = ClassStaticEx.ToInt(item.name);
		else
			CurActiveActivityID = 0;
	}

	public void ShowActivityDetail(int activityId){
		
		if(activityId == 0)
		{
			Utils.clearChild(mWidgetRootTran);
			return;
		}
		// Reuses the detail widget that is already shown. It is only updated when its transform
		// name differs from the requested id.
		GroupBuyDetailWidget tmp = (GroupBuyDetailWidget)GetShowedWidgets(typeof(GroupBuyDetailWidget).Name);
		if(tmp==null)
		{
			GroupBuyDetailWidget mActivityDetailWidget = this.GetWidgets<GroupBuyDetailWidget> (ViewInfo.TransfDic ["Detail"], mWidgetRootTran);
			mActivityDetailWidget.UpdateView (model.GetActivityData(activityId));
			UpdateRoleShow(activityId);
		}else
		{
			if(ClassStaticEx.ToInt(tmp.transform.name) != activityId)
			{
				tmp.UpdateView (model.GetActivityData(activityId));
				UpdateRoleShow(activityId);
			}	
		}
	}

	public void ShowCommonAwardWidget(List<AwardData> awards,CallBack call = null){
		// Builds the award popup under the widget root. Awards are shown only if a widget was
		// returned.
		CommonGetAwardView commonAwardWidgets = this.GetWidgets<CommonGetAwardView> (ViewInfo.TransfDic ["GAwards"], mWidgetRootTran);
		if(commonAwardWidgets != null)
			commonAwardWidgets.ShowAwards(awards,call);
	}

	public void UpdateRoleShow(int actId){
		GroupBuyActivityData actData = model.GetActivityData(actId);
	}

}
