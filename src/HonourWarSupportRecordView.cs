/*
 * Lists the player's support bets for the honour war in a recycled scroll list and lets unclaimed
 * rewards be claimed. On each show, the model's records are copied into mData in a fixed order of
 * states, and the scroll is reloaded with that count. The scroll's init and update events pass an
 * index into mData, and the matching row is built or refilled from the row template. mRowData
 * remembers which record each row object currently displays, so an asynchronous claim result
 * redraws a row only if it still shows the same record.
 */
using System.Collections.Generic;
using UnityEngine;

public class HonourWarSupportRecordView : BaseViewWidgets
{ 
	List<HonourWarSupportInfo> mData = new List<HonourWarSupportInfo>();
	string mCurStage = "";
	Transform mContent;
	
	FUILabel mTittle;
	FUIButton mCloseBtn;
	FUIButton mHelpBtn;
	FUILabel mSchedule;
	FUILabel mAwardLabel;
	GameObject mItem;
	FUIScrollView mScroll;
	HonourWarModel mModel;
	/// <summary>
	/// Maps each live row object to the record it last displayed. It is updated on every fill, so
	/// recycled rows always point at their newest record.
	/// </summary>
	Dictionary<GameObject, HonourWarSupportInfo> mRowData = new Dictionary<GameObject, HonourWarSupportInfo>();
	
	protected  override void Awake() 
	{
		base.Awake();
		
		mContent = transform.Find("Content");
		
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mHelpBtn = mContent.Find("helpBtn").GetComponent<FUIButton>();
		mSchedule = mContent.Find("contentBg/schedule").GetComponent<FUILabel>();
		mAwardLabel = mContent.Find("contentBg/award").GetComponent<FUILabel>();
		mItem = mContent.Find("item").gameObject;
		mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
		mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
		mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

		mModel = HonourWarModel.inst;

	}
	
	protected override void Start()
	{
		base.Start();
		mCloseBtn.OnClickCallback = OnCloseClick;
		mHelpBtn.OnClickCallback = OnHelpClick;
	}
	
	protected override void OnShow()
	{
		base.OnShow();
		InitLabel();
		InitData();
	}
	
	private void InitData()
	{
		mCurStage = mModel.SupportCurStage.GetHashCode().ToString();
		// Four passes over the model list build the display order: state 0 first, then any state
		// other than 0, 1 and 2, then 1, then 2. Model order is kept within each group. Example:
		// states [2, 0, 1, 4] become [0, 4, 1, 2].
		List<HonourWarSupportInfo> tempList = new List<HonourWarSupportInfo>();
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 0)
			{
				tempList.Add(mModel.SupportData[i]);
			}
		}
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state != 0 && mModel.SupportData[i].state != 1 && mModel.SupportData[i].state != 2)
			{
				tempList.Add(mModel.SupportData[i]);
			}
		}
		
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 1)
			{
				tempList.Add(mModel.SupportData[i]);
			}
		}
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 2)
			{
				tempList.Add(mModel.SupportData[i]);
			}
		}
		mData = tempList;
		mScroll.reLoad(mData.Count);
	}

	/// <summary>
	/// Returns 1, -1 or 0 so that records compare in ascending state order.
	/// </summary>
	private int SortList(HonourWarSupportInfo x, HonourWarSupportInfo y){
		int i = 0;
		if(x.state > y.state)
		{
			i = 1;
		}
		else if(x.state < y.state)
		{
			i = -1;
		}
		return i;
	}
	
	private void InitLabel()
	{
		mTittle.setText(Lang.get("HonourWar_supportLabel"));
		mSchedule.setText(Lang.get("HonourWar_scheduleLabel"));
		mAwardLabel.setText(Lang.get("HonourWar_preAwardLabel"));
	}
	
	//关闭
	private void OnCloseClick(GameObject go)
	{
		// A red point refresh event with argument 2 is sent before the view closes.
		GlobalEvent.dispatch(eEventName.HonourWarRedPointRefresh, 2);
		Close();
	}
	
	//帮助
	private void OnHelpClick(GameObject go)
	{
		var widget = GetWidgets<CommonRuleWidget>(RootView.ViewInfo.DicGet("CommonRuleWidget"), mContent);
		var cfgDic = Config.getConfig<HWSupportRuleConfig>();
		// The rule widget is already created at this point; with no rule config it simply gets no
		// data.
		if(cfgDic == null)return;
		widget.SetData(cfgDic);
	}
	
	void OnInitItem(params object[] args)
	{
		// args[0] is the row index. An index past mData logs an error and leaves that nodeList
		// slot unset.
		int index = (int)args[0];
		if(index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}
		var con = mData[index];
		var obj = InitOneItem(con, null);
		mScroll.nodeList[index] = obj;
	}
	
	void OnUpdateItem(params object[] args)
	{
		int index = (int)args[0];
		if(index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}
		var con = mData[index];
		var obj = args[1] as GameObject;
		InitOneItem(con, obj);
	}
	
	GameObject InitOneItem(HonourWarSupportInfo data, GameObject obj)
 	{
		// A null obj means a new row is cloned under the scroll content; otherwise a recycled row
		// is refilled in place.
		if(obj == null)obj = NGUITools.AddChild(mScroll.gameObject, mItem);
		obj.SetActive(true);
		mRowData[obj] = data;
		
		Transform t = obj.transform;
		FUILabel tips = t.Find("tips").GetComponent<FUILabel>();
		tips.setText(Lang.get("HonourWar_finals" + data.stage) + Lang.get("HonourWar_surportMatch1") + data.name);

		FUITexture awardIcon = t.Find("awardIcon").GetComponent<FUITexture>();
		FUIButton getBtn = t.Find("getBtn").GetComponent<FUIButton>();
		getBtn.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("get"));

		FUILabel fail = t.Find("fail").GetComponent<FUILabel>();
		// A state 0 record is reclassified against the model's current stage. During Enroll it
		// stays 0. A record for a later stage than the current one becomes 4. A record for the
		// current stage becomes 4 while beginTime is still in the future. Example: current stage 2
		// and record stage 3 give state 4, shown with the award icon and no claim button. The
		// record object from the model is changed itself, and the order built in InitData is not
		// redone until the next show.
		if(data.state == 0)
		{
			if(mModel.currentStage == HonourWarStage.Enroll)
				data.state = 0;
			else if (data.stage > (int)mModel.currentStage)
				data.state = 4;
			else if(data.stage == (int)mModel.currentStage)
			{
				if(mModel.beginTime > STime.getNowUnixTime())
					data.state = 4;
			}

		}

		// State 0 shows the award at x 105 with a claim button, 2 shows the fail text, 1 shows the
		// claimed text, and any other state shows the award at x 166.57 with no button.
		if(data.state == 0)
		{
			SetAward(awardIcon, data);
			awardIcon.transform.localPosition = new Vector3(105f, -10f, 0f);
			fail.gameObject.SetActive(false);
			getBtn.gameObject.SetActive(true);
			getBtn.OnClickCallback = (go)=>{
				GameNetBase.getNet<HonourWarNet>().OnGetBetAward(data.stage, data.uid, (ob)=>{
					// After a successful claim the record is set to 1 and the row is drawn
					// again in its "already claimed" form if it still shows that record.
					data.state = 1;
					// Unity's overloaded equality makes this true once the view has been
					// destroyed, so a late server reply stops here instead of touching dead
					// widgets.
					if(this == null) return;
					var winds = GetWidgets<CommonGetAwardView>(RootView.ViewInfo.DicGet("CommonGetAwardView"), transform.root);
					winds.ShowAwards(mModel.SupportAwardList, null);
					HonourWarSupportInfo shown;
					if(obj != null && mRowData.TryGetValue(obj, out shown) && shown == data)
						InitOneItem(data, obj);
				});
			};
		}
		else if(data.state == 2)
		{
			awardIcon.gameObject.SetActive(false);
			fail.gameObject.SetActive(true);
			fail.setText(Lang.get("HonourWar_surportFail"));
			getBtn.gameObject.SetActive(false);
		}
		else if(data.state == 1)
		{
			awardIcon.gameObject.SetActive(false);
			fail.gameObject.SetActive(true);
			fail.setText(Lang.get("Army_getted"));
			getBtn.gameObject.SetActive(false);
		}
		else
		{
			fail.gameObject.SetActive(false);
			getBtn.gameObject.SetActive(false);
			SetAward(awardIcon, data);
			awardIcon.transform.localPosition = new Vector3(166.57f, -10f, 0f);
		}
		return obj;
	}
	
	private void SetAward(FUITexture awardIcon, HonourWarSupportInfo data)
	{
		awardIcon.gameObject.SetActive(true);
		// The icon texture is loaded only the first time a row object is used; the count label is
		// refreshed on every fill.
		if(awardIcon.mainTexture == null)
			awardIcon.load(GameUtils.GetIconPathByGoodsResType(Def.GoodsResType.HonourWarCoin));
		awardIcon.transform.Find("count").GetComponent<FUILabel>().setText(data.awardCount.ToString());
	}
}
