/*
 * Tabbed window that lists either rank rewards or claimable awards in one virtualized
 * FUIScrollView; type records the active tab (0 before any tab opens, 1 for rank, 2 for award).
 * Both lists are read from SnowmanModel in Start. The scroll view calls onInitItem to create rows
 * and onUpdateItem to refill reused ones, and both pick the row class and the list by type. A
 * SnowmanChildUpdateParent event from a claimed row re-sorts and reloads the award tab. Handlers
 * added in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SmanAwardWidget : BaseViewWidgets 
{
	private FUILabel mTitleLab;
	private FUILabel mHintLab;
	private FUIButton mBuBtn;
	private FUIButton mRankBtn;
	private FUIButton mExitBtn;

	private FUIScrollView mF;
	private Transform mRankPre;
	private Transform mAwardPre;

	private List<MagicMirAwardData> mRankList;
	private List<MagicMirAwardData> mAwardList;

	int type=0;

	protected override void Awake ()
	{
		base.Awake ();
		Transform root = transform;

		mTitleLab = find<FUILabel> (root, "title/Label");
		mHintLab = find<FUILabel> (root, "hint");

		mBuBtn = find<FUIButton> (root, "tab/buBtn");
		mRankBtn = find<FUIButton> (root, "tab/rankBtn");
		mExitBtn = find<FUIButton> (root, "exitBtn");
		mF = find<FUIScrollView> (root, "ScrollRect/View");
		mRankPre = root.Find ("Prefab/rank");
		mAwardPre = root.Find ("Prefab/award");
	}

	protected override void Start ()
	{
		base.Start ();
		mF.AddEvent (eFUIScrollViewEvent.Init, this.onInitItem);
		mF.AddEvent (eFUIScrollViewEvent.UpdateItem, this.onUpdateItem);
		GlobalEvent.add (eEventName.SnowmanChildUpdateParent, this.onChangeAwardMessage);

		mBuBtn.OnClickCallback = OnClickAward;
		mExitBtn.OnClickCallback = OnClickClose;
		mRankBtn.OnClickCallback = OnClickRank;

		mRankList = SnowmanModel.inst.rankList;
		mAwardList = SnowmanModel.inst.awardList;

		InitView ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		mF.RemoveEvent (eFUIScrollViewEvent.Init, this.onInitItem);
		mF.RemoveEvent (eFUIScrollViewEvent.UpdateItem, this.onUpdateItem);
		GlobalEvent.remove (eEventName.SnowmanChildUpdateParent, this.onChangeAwardMessage);
	}

	/// <summary>
	/// Shows the tab's selected look by swapping its normalBg and selectBg children, so both
	/// children must exist under the button.
	/// </summary>
	void BtnChnageBtn(FUIButton btn,bool click)
	{
		GameObject normalBg = btn.transform.Find("normalBg").gameObject;
		GameObject selectBg = btn.transform.Find("selectBg").gameObject;
		normalBg.SetActive (!click);
		selectBg.SetActive (click);
	}

	void InitView()
	{
		OnClickAward (null);
	}

	void OnClickAward(GameObject go)
	{
		// Returning early on the active tab skips the re-sort and rebuild. InitView depends on
		// type starting at 0 so that its first call goes through.
		if (type == 2)
			return;
		type = 2;

		SortAward ();

		mHintLab.text = Lang.get ("snowman_award_hint");
		mTitleLab.text = Lang.get ("snowman_btn_name1");
		BtnChnageBtn (mRankBtn,false);
		BtnChnageBtn (mBuBtn, true);

		mF.cleanAll ();
		mF.reLoad (mAwardList.Count);
	}

	/// <summary>
	/// Builds a new sorted list. Unclaimed entries whose sid is at or below playerCount (key 1)
	/// come first, then unreached entries (key 0), then claimed ones (key -1), with ties ordered by
	/// ascending numeric sid. The model's own list is left in its order because mAwardList is only
	/// reassigned.
	/// </summary>
	void SortAward()
	{
		var temp = from child in mAwardList
			orderby Sort (child) descending, child.sid.ToInt () ascending
				select child;

		mAwardList = temp.ToList<MagicMirAwardData> ();
	}

	/// <summary>
	/// Example with playerCount 40: unclaimed sid "30" gives 1, unclaimed sid "50" gives 0, and any
	/// claimed entry gives -1.
	/// </summary>
	int Sort(MagicMirAwardData data)
	{
		if (data.isGet)
			return -1;
		else if (!(SnowmanModel.inst.playerCount < data.sid.ToInt ()))
			return 1;
		else
			return 0;
	}

	void OnClickRank(GameObject go)
	{
		if (type == 1)
			return;
		type = 1;

		SetRank ();
		mTitleLab.text = Lang.get ("Question_rankAwardTittle");
		BtnChnageBtn (mRankBtn, true);
		BtnChnageBtn (mBuBtn,false);

		mF.cleanAll ();
		mF.reLoad (mRankList.Count);
	}

	void SetRank()
	{
		// A rankCount above zero shows the player's rank; zero or less shows the not-in-rank text.
		int rank = SnowmanModel.inst.rankCount;
		if (rank > 0) {
			mHintLab.text = Lang.get ("rank_MyRank2", new string[]{ rank.ToString () });
		} else {
			mHintLab.text = Lang.get ("TimeLimit_curNotInRank");
		}
	}

	void OnClickClose(GameObject go)
	{
		Close ();
		((SnowmanView)RootView).SetAwardRedPoint ();
	}

	void onInitItem(params object[] args)
	{
		// args[0] is the row index; an index at or past the current list count creates no row.
		int idx = (int)args [0];

		if (type == 1) {
			if (idx >= mRankList.Count)
				return;
			
			SmanRankItem item = GetWidgets<SmanRankItem> (mRankPre, mF.transform);
			item.UpdateItem(mRankList [idx]);
			mF.nodeList [idx] = item.gameObject;
		} else {
			if (idx >= mAwardList.Count)
				return;

			SmanAwardItem item = GetWidgets<SmanAwardItem> (mAwardPre, mF.transform);
			item.UpdateItem (mAwardList [idx]);
			mF.nodeList [idx] = item.gameObject;
		}
	}

	void onUpdateItem(params object[] args)
	{
		int idx = (int)args [0];
		// args[1] is a row GameObject previously created by onInitItem. Its component is fetched
		// by the current tab's type, so it must match what onInitItem built for that tab.
		GameObject go = (GameObject)args [1];

		if (type == 1) {
			if (idx >= mRankList.Count)
				return;
			
			SmanRankItem item = go.GetComponent<SmanRankItem> ();
			item.UpdateItem (mRankList [idx]);
		} else {
			if (idx >= mAwardList.Count)
				return;

			SmanAwardItem item = go.GetComponent<SmanAwardItem> ();
			item.UpdateItem (mAwardList [idx]);
		}
	}

	void onChangeAwardMessage(params object[] args)
	{
		// The rank tab ignores the event. The award tab re-sorts because a claim moves an entry's
		// sort key from 1 to -1.
		if (type == 2) {
			SortAward ();
			mF.cleanAll ();
			mF.reLoad (mAwardList.Count);
		}
	}
}
