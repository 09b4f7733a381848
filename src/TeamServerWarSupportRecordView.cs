/*
 * Lists the player's support records for the team server war final fight. Each row shows either a
 * claim button with the award icon, a claimed or failed label, or a pending award icon with no
 * button. Awake wires the scroll view's Init and UpdateItem events. Every OnShow resets the labels
 * and rebuilds the ordered list from TeamServerWarModel.SupportData before reloading the scroll. A
 * row's claim button calls TeamServerWarNet.GetBetAward, shows the award popup and redraws that
 * row as claimed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TeamServerWarSupportRecordView : BaseViewWidgets
{
	private Transform mContent;
	private FUILabel mTittle;
	private FUIButton mCloseBtn;
	private FUILabel mSchedule;
	private FUILabel mAwardLabel;
	/// <summary>
	/// Replaced as a whole by each InitData call. The scroll callbacks index into whichever list is
	/// current.
	/// </summary>
	private List<TeamServerWarSupportRecordData> mData = new List<TeamServerWarSupportRecordData>();
	private GameObject mItem; 
	private FUIScrollView mScroll;
	private TeamServerWarModel mModel;

	protected override void Awake()
	{
		base.Awake();
		mContent = this.transform.Find("Content");
		mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
		mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
		mSchedule = mContent.Find("contentBg/schedule").GetComponent<FUILabel>();
		mAwardLabel = mContent.Find("contentBg/award").GetComponent<FUILabel>();
		mItem = mContent.Find("item").gameObject;
		mScroll = mContent.Find("scrollRoot/scroll").GetComponent<FUIScrollView>();
		mScroll.AddEvent(eFUIScrollViewEvent.Init , new GameEventHandler(OnInitItem));
		mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem , new GameEventHandler(OnUpdateItem));
		mModel = TeamServerWarModel.Inst;
	}

	protected override void Start()
	{
		base.Start();
		BaseView.LockUI(this + " -> Start", false); // the opener's lock, held until this list is laid out
		mCloseBtn.OnClickCallback = OnCloseClick;
	}

	/// <summary>
	/// Runs on every show, so labels and records are rebuilt from the model each time the view
	/// appears.
	/// </summary>
	protected override void OnShow()
	{
		base.OnShow();
		InitLabel();
		InitData();
	}

	private void InitData()
	{
		// Builds the list in four passes over SupportData, which groups rows by state in this
		// order: state 0, then any state other than 0, 1 or 2, then 1, then 2. Within a group,
		// rows keep the model's order; for example, states [2, 0, 1, 4] become [0, 4, 1, 2].
		List<TeamServerWarSupportRecordData> list = new List<TeamServerWarSupportRecordData>();
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 0)
			{
				list.Add(mModel.SupportData[i]);
			}
		}

		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state != 0 && mModel.SupportData[i].state != 1 && mModel.SupportData[i].state != 2)
			{
				list.Add(mModel.SupportData[i]);
			}
		}

		//已领取的
		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 1)
			{
				list.Add(mModel.SupportData[i]);
			}
		}

		for(int i = 0; i < mModel.SupportData.Count; i++)
		{
			if(mModel.SupportData[i].state == 2)
			{
				list.Add(mModel.SupportData[i]);
			}
		}
		mData = list;
		mScroll.reLoad(mData.Count);
	}

	/// <summary>
	/// Compares two records by state only, ascending, and returns 0 when the states are equal.
	/// </summary>
	private int SortList(TeamServerWarSupportRecordData x , TeamServerWarSupportRecordData y)
	{
		int tempX = 0;
		if(x.state > y.state)
		{
			tempX = 1;
		}
		else if(x.state < y.state)
		{
			tempX = -1;
		}
		return tempX;
	}
	private void InitLabel()
	{
		mTittle.setText(Lang.get("HonourWar_supportLabel"));
		mSchedule.setText(Lang.get("HonourWar_scheduleLabel"));
		mAwardLabel.setText(Lang.get("HonourWar_preAwardLabel"));
	}

	/// <summary>
	/// ParentView is cast to TeamServerWarFinalFightView, so this view must be opened under that
	/// parent or the cast throws. SetGuessRed is called before the view closes.
	/// </summary>
	private void OnCloseClick(GameObject go)
	{
		((TeamServerWarFinalFightView)this.ParentView).SetGuessRed();
		this.Close();
	}

	private void OnHelpClick(GameObject go)
	{
		// Opens the rule widget under mContent first and then reads HWSupportRuleConfig. With a
		// null config, it returns without giving the widget any data.
		CommonRuleWidget ui = this.GetWidgets<CommonRuleWidget>(this.RootView.ViewInfo.DicGet("CommonRuleWidget"), mContent);
		var dic = Config.getConfig<HWSupportRuleConfig>();
		if ((dic == null)) return;

		ui.SetData(dic);
	}

	private void OnInitItem(params object[] args)
	{
		int index = (int)args[0];
		if(index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}

		TeamServerWarSupportRecordData data = mData[index];
		GameObject item = InitOneItem(data , null);
		mScroll.nodeList[index] = item;
	}

	private void OnUpdateItem(params object[] args)
	{
		int index = (int)args[0];
		if(index >= mData.Count)
		{
			Log.error("item错误");
			return;
		}

		TeamServerWarSupportRecordData data = mData[index];
		GameObject obj = args[1] as GameObject;
		InitOneItem(data , obj);
	}

	private GameObject InitOneItem(TeamServerWarSupportRecordData data , GameObject obj)
	{
		if(obj == null)
			obj = NGUITools.AddChild(mScroll.gameObject , mItem);
		
		obj.SetActive(true);
		Transform trans = obj.transform;
		FUILabel tips = trans.Find("tips").GetComponent<FUILabel>();
		// The stage maps to a final-fight label key by subtracting 6: stage 7 uses
		// "TeamServerWar_FinalFight1" and stage 8 uses "TeamServerWar_FinalFight2".
		tips.setText(Lang.get("TeamServerWar_FinalFight" + (data.stage - 7 + 1)) + Lang.get("HonourWar_surportMatch1") + data.name);
		FUITexture awardIcon = trans.Find("awardIcon").GetComponent<FUITexture>();
		FUIButton btn = trans.Find("getBtn").GetComponent<FUIButton>();
		btn.transform.Find("label").GetComponent<FUILabel>().setText(Lang.get("get"));
		FUILabel failLabel = trans.Find("fail").GetComponent<FUILabel>();
		// A state-0 record for the model's current stage whose BeginTime is still in the future is
		// set to state 4. This changes the record itself, and it then takes the final branch
		// below.
		if(data.state == 0)
		{
			//最后一届预选赛案显示	
			if(data.stage == (int)mModel.State && mModel.BeginTime > STime.getNowUnixTime())
				data.state = 4;
		}

		if(data.state == 0)
		{
			SetAward(awardIcon , data);
			// The claimable layout places the icon beside the claim button; the pending layout at
			// the end places it further right, because no button is shown there.
			awardIcon.transform.localPosition = new Vector3(105,-10,0);
			failLabel.gameObject.SetActive(false);
			btn.gameObject.SetActive(true);
			btn.OnClickCallback = go =>
			{
				// On success, the popup shows the model's SupportAwardList. The record is then set
				// to state 1 and the same row object is redrawn, which hides the button and shows
				// the claimed label.
				GameNetBase.getNet<TeamServerWarNet>().GetBetAward(data.stage , data.uid , () =>
					{
						CommonGetAwardView awardView = this.GetWidgets<CommonGetAwardView>(this.RootView.ViewInfo.DicGet("CommonGetAwardView"), this.transform.root);
						awardView.ShowAwards(mModel.SupportAwardList);
						data.state = 1;
						InitOneItem(data , obj);
					});		
			};
		}
		else if(data.state == 2)
		{
			awardIcon.gameObject.SetActive(false);
			failLabel.gameObject.SetActive(true);
			failLabel.setText(Lang.get("HonourWar_surportFail"));
			btn.gameObject.SetActive(false);
		}
		else if(data.state == 1)
		{
			awardIcon.gameObject.SetActive(false);
			failLabel.gameObject.SetActive(true);
			failLabel.setText(Lang.get("Army_getted"));
			btn.gameObject.SetActive(false);
		}
		else
		{
			failLabel.gameObject.SetActive(false);
			btn.gameObject.SetActive(false);
			SetAward(awardIcon , data);
			awardIcon.transform.localPosition = new Vector3(166.57f,-10,0);
		}
		return obj;
	}

	private void SetAward(FUITexture awardIcon , TeamServerWarSupportRecordData data)
	{
		awardIcon.gameObject.SetActive(true);
		// Only the first award entry's goods type sets the icon, so data.award must have at least
		// one entry. The number shown comes from awardCount.
		awardIcon.load(GameUtils.GetIconPathByGoodsResType(data.award[0].mGoodsType));
		awardIcon.transform.Find("count").GetComponent<FUILabel>().setText(data.awardCount.ToString());
	}
}
