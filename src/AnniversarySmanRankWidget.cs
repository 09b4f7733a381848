/*
 * Shows the snowball event ranking: a label with the player's own rank and a scroll list of ranked
 * users from AnniversarySnowmanModel.rankUsers. The scroll view raises Init events to create rows
 * and UpdateItem events to refill rows it reuses. After the first fill, a DelayRun(600) loop asks
 * the server for the rank again and then rebuilds both the label and the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnniversarySmanRankWidget : BaseViewWidgets {

	FUILabel mRankLab;
	Transform mRankPre;
	FUIScrollView mF;
	List<MYRankData> mList;

	protected override void Awake(){
		base.Awake ();
		Transform tr = transform;
		mRankLab = find<FUILabel> (tr, "hint");
		mF = find<FUIScrollView> (tr, "ScrollRect/View");
		mRankPre = tr.Find ("Prefab/man");
		find<FUIButton> (tr, "exitBtn").OnClickCallback = (go) => Close ();
	}

	protected override void Start(){
		base.Start ();
		// Handlers are registered before reLoad, so the scroll view's first Init and UpdateItem
		// events already reach them.
		mF.AddEvent (eFUIScrollViewEvent.Init, onInitItem);
		mF.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
		mList = AnniversarySnowmanModel.inst.rankUsers;
		SetRank ();
		mF.cleanAll ();
		mF.reLoad (mList.Count);
		UpdateTenMinute ();
	}

	protected override void OnDestroy(){
		base.OnDestroy ();
		mF.RemoveEvent (eFUIScrollViewEvent.Init, onInitItem);
		mF.RemoveEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
	}

	private void SetRank(){
		// A rank of 0 or below means the player is not ranked, so the "not in rank" text is shown
		// instead of a number.
		int r = AnniversarySnowmanModel.inst.rankCount;
		if (r > 0){
			mRankLab.text = Lang.get("rank_MyRank2", r.ToString ());
		} else {
			mRankLab.text = Lang.get("TimeLimit_curNotInRank");
		}
	}

	void onInitItem(params object[] args){
		int index = (int)args [0];
		// The index guard skips any row index that the list no longer covers.
		if (mList.Count > index) {
			SmanUserItem item = GetWidgets<SmanUserItem> (mRankPre, mF.transform);
			item.UpdateItem (mList [index], 1);
			// The new row is stored in nodeList at its index so the scroll view can hand it back
			// to onUpdateItem for reuse.
			mF.nodeList[index] = item.gameObject;
		}
	}
	
	void onUpdateItem(params object[] args){
		int index = (int)args [0];
		if (mList.Count > index) {
			GameObject go = (GameObject)args[1];
			SmanUserItem profile = go.GetComponent<SmanUserItem> ();
			profile.UpdateItem (mList [index], 1);
		}
	}

	private void UpdateTenMinute(){
		// The next delay is queued only inside the GetRank reply callback, so each refresh cycle
		// starts after the previous reply has been handled.
		DelayRun(600, ()=>{
			GameNetBase.getNet<AnniversarySnowmanNet>().GetRank(()=>{
				SetRank();
				mF.cleanAll ();
				mF.reLoad (mList.Count);
				UpdateTenMinute();
			});
		});
	}




}
