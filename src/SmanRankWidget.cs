/*
 * Shows the event ranking in a recycled scroll view and refreshes it every ten minutes.
 * SmanRankWidget fills the header label from SnowmanModel.inst.rankCount and the rows from
 * SnowmanModel.inst.rankUsers. Each row is a SmanUserItem created from a prefab. The scroll view
 * asks for an item by index through the Init and UpdateItem events. Every ten minutes the widget
 * asks SnowmanNet for the rank again and redraws both parts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SmanRankWidget : BaseViewWidgets
{
	FUILabel mRankLab;

	Transform mRankPre;

	FUIScrollView mF;

	/// <summary>
	/// Row source, taken from the model in Start; both item callbacks ignore indexes at or beyond
	/// its count.
	/// </summary>
	List<MYRankData> mList;

	protected override void Awake ()
	{
		base.Awake ();

		Transform container = transform;
		mRankLab = find<FUILabel> (container, "hint");
		mF = find<FUIScrollView> (container, "ScrollRect/View");
		mRankPre = container.Find ("Prefab/man");

		find<FUIButton> (container, "exitBtn").OnClickCallback = delegate(GameObject arg0) {
			Close ();
		};
	}

	protected override void Start ()
	{
		base.Start ();

		// The handlers are registered here and removed in OnDestroy. Init builds a new node for an
		// index, and UpdateItem refills a node that already exists.
		mF.AddEvent (eFUIScrollViewEvent.Init, onInitItem);
		mF.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
		mList = SnowmanModel.inst.rankUsers;
		SetRank ();
		// Clears the scroll view first, then reloads it with one entry per rank user.
		mF.cleanAll ();
		mF.reLoad (mList.Count);
		UpdateTenMinute ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		mF.RemoveEvent (eFUIScrollViewEvent.Init, onInitItem);
		mF.RemoveEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
	}

	void SetRank ()
	{
		int count = SnowmanModel.inst.rankCount;
		if (count > 0) {
			mRankLab.text = Lang.get ("rank_MyRank2", count.ToString ());
		} else {
			mRankLab.text = Lang.get ("TimeLimit_curNotInRank");
		}
	}

	/// <summary>
	/// args[0] is the row index. A new row is cloned from mRankPre under the scroll view and stored
	/// in nodeList[index], so later UpdateItem events can hand the same GameObject back.
	/// </summary>
	void onInitItem (params object[] args)
	{
		int index = (int)args [0];
		if (mList.Count > index) {
			SmanUserItem item = GetWidgets<SmanUserItem> (mRankPre, mF.transform);
			item.UpdateItem (mList [index]);
			mF.nodeList [index] = item.gameObject;
		}
	}

	/// <summary>
	/// args[1] is the existing row object, which is refilled in place instead of creating a new
	/// one.
	/// </summary>
	void onUpdateItem (params object[] args)
	{
		int index = (int)args [0];
		if (mList.Count > index) {
			GameObject go = (GameObject)args [1];
			SmanUserItem item = go.GetComponent<SmanUserItem> ();
			item.UpdateItem (mList [index]);
		}
	}

	#region 10 minute

	/// <summary>
	/// Waits 600 seconds, fetches the rank, redraws the header and list, then calls itself again to
	/// schedule the next refresh.
	/// </summary>
	void UpdateTenMinute ()
	{
		DelayRun (10 * 60, delegate() {
			GameNetBase.getNet<SnowmanNet> ().GetRank(delegate() {
				SetRank ();
				mF.cleanAll ();
				mF.reLoad (mList.Count);

				UpdateTenMinute ();
			});
		});
	}

	#endregion 10 minute
}

public class SmanUserItem : BaseViewWidgets
{
	UISprite mIcon;

	FUILabel mRank;

	FUILabel mName;

	FUILabel mLv;

	FUILabel mVaule;

	FUILabel mVauleHint;

	FUILabel mVip;

	FUITexture mRoleIcon;

	MYRankData mData;

	protected override void Awake ()
	{
		base.Awake ();

		Transform container = transform;
		mIcon = find<UISprite> (container, "medal");
		mRank = find<FUILabel> (container, "rank");
		mName = find<FUILabel> (container, "name");
		mVip = find<FUILabel> (container, "vip/Label");
		mLv = find<FUILabel> (container, "user/lv");
		mVaule = find<FUILabel> (container, "val/Label");
		mVauleHint = find<FUILabel>(container, "val");
		mRoleIcon = find<FUITexture> (container, "user/icon");
	}

    /// <summary>
    /// type 0 (the default, used by SmanRankWidget) shows the snowman hint, and type 1 shows the
    /// anniversary hint. Any other value leaves the hint text unchanged.
    /// </summary>
    public void UpdateItem (MYRankData data, int type = 0)
    {
        mData = data;
        SetRank ();
        mName.text = mData.name;
        mLv.text = mData.lv.ToString ();
        mVaule.text = mData.count.ToString ();
        mRoleIcon.load ( GameUtils.GetUserIcon (mData.icon), null , true);
        mVip.text = mData.vip.ToString ();
        if (type == 0)
            mVauleHint.text = Lang.get ("snowman_rank_hint");
        else if (type == 1)
            mVauleHint.text = Lang.get("anniversary_snowman_rank_hint");
    }

	/// <summary>
	/// Ranks below 4 show a medal and pivot the number to the right beside it. All other ranks hide
	/// the medal and center the number.
	/// </summary>
	void SetRank ()
	{
		if (mData.rank < 4) {
			mIcon.gameObject.SetActive (true);
			mIcon.spriteName = GetStr (mData.rank);
			mRank.pivot = global::UIWidget.Pivot.Right;
		} else {
			mIcon.gameObject.SetActive (false);
			mRank.pivot = global::UIWidget.Pivot.Center;
		}
		mRank.text = mData.rank.ToString ();
	}

	/// <summary>
	/// 1 gives gold and 2 gives silver. Any other value gives bronze, and SetRank only calls this
	/// for ranks below 4.
	/// </summary>
	string GetStr (int rank)
	{
		if (rank == 1) {
			return "medal_gold";
		} else if (rank == 2) {
			return "medal_silver";
		} else {
			return "medal_bronze";
		}
	}
}
