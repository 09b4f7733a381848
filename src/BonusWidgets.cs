/*
 * Shows the fishing activity's award panel with three tabs: score awards, rank awards and luck
 * awards, all drawn into one recycling scroll view. The integer field type picks the tab (1, 2 or
 * 3). InitItem, UpdateItem and GiveAwardMessage branch on it to choose the prefab, the row widget
 * class and the list that row indices read from. Awake finds the child nodes and caches the
 * model's three lists, then Start wires the buttons and scroll events and builds the first view.
 * Claiming from a row calls RefreshAwards, which re-sorts the score list and reloads the scroll
 * view, and a global timed event re-requests activity data and rebuilds the view the same way.
 */
using UnityEngine;
using System;
using Lorbebex;
using System.Collections.Generic;
using System.Linq;

public class BonusWidgets : BaseViewWidgets
{
	public enum WidgetType
	{
		integral = 0,
		rank
	}

	private FUILabel title;
	private Transform mTransform;
	private FUIButton integralBtn;
	private GameObject mTabRoot;
	private FUIButton mrankBtn;
	private FUIButton mluckBtn;
	private FUILabel mValueTitleLab;
	private FUILabel myValue;
	private FUILabel Value;
	private GameObject mLastSelectBtn;
	private FUIButton mCloseBtn;
	private UIGrid mTabGrid;
	private FUIScrollView mViewScroll;
	private FishingModel mModel;
	private List<SFAwardData> mDataList;
	private List<FWAwardRankData> mDataRankList;
    private List<FWAwardRankData> mDataLuckList;
	/// <summary>
	/// Active tab: 1 is score awards, 2 is rank awards and 3 is luck awards. It starts at 1 to
	/// match the tab that Awake marks as selected.
	/// </summary>
	private int type = 1;
	public UIScrollView ScrollRect;
	private Transform mPrefabs;
	private Transform mPrefabs2;
	private Transform mCommontItem;
	private Transform mGetAwardItem;

	private FUIButton mExitBtn;

	protected override void Awake ()
	{
		base.Awake ();
		mTransform = transform;
		title = this.find<FUILabel>("Content/title/Label");
		mTabRoot = mTransform.Find ("Content/tabBtns").gameObject;
		mTabGrid = this.find<UIGrid>(mTabRoot, "Content/Grid");
		integralBtn = mTransform.Find ("Content/tabBtns/Grid/integralBtn").GetComponent<FUIButton> ();
		mrankBtn = mTransform.Find ("Content/tabBtns/Grid/rankBtn").GetComponent<FUIButton> ();
        mluckBtn = mTransform.Find("Content/tabBtns/Grid/luckBtn").GetComponent<FUIButton>();
		mCloseBtn = mTransform.Find ("Content/exitBtn").GetComponent<FUIButton> ();
		mPrefabs = mTransform.Find ("Content/PrefabRoot/prefab");
		mPrefabs2 = mTransform.Find ("Content/PrefabRoot/prefab2");
		mValueTitleLab = this.find<FUILabel>(mTransform, "Content/valueTitle");
		myValue = this.find<FUILabel>(mTransform, "Content/myvalue");
		Value = this.find<FUILabel>(mTransform, "Content/value");
		mExitBtn = this.find<FUIButton>(mTransform, "exitBtn");
		// Rows receive these two shared templates from the view's transform table rather than
		// finding them under this panel.
		mCommontItem = ViewInfo.TransfDic ["Item"];
		mGetAwardItem = ViewInfo.TransfDic ["GetAwardView"];
		ScrollRect = this.find<UIScrollView>(mTransform, "Content/ScrollRect/View");
		mViewScroll = this.find<FUIScrollView>(mTransform, "Content/ScrollRect/View");
		// Marks the score tab as selected before any click, so a first click on it returns early
		// in SetBtnState instead of reloading.
		SetBtnState (integralBtn.gameObject);
		mModel = FishingModel.inst;
		// These fields keep the list references the model holds at this moment. OrderByData later
		// swaps mDataList for a sorted copy, and if the model is later given new lists, these
		// fields still point at the ones taken here.
		mDataList = mModel.SAwardList;
		mDataRankList = mModel.fwAwardRankData;
        mDataLuckList = mModel.fwAwardLuckData;
	}

	protected override void Start ()
	{
		base.Start ();
		integralBtn.OnClickCallback = OnIntegralClick;
		mrankBtn.OnClickCallback = OnRankClick;
        mluckBtn.OnClickCallback = OnLuckClick;
		mCloseBtn.OnClickCallback = OnCLoseClick;
		title.text = Lang.get ("RankTitle");
		mValueTitleLab.text = Lang.get ("Fishing_WeightCount" , mModel.integralCount);
		// Both handlers are registered before InitView runs its first reload, so rows made by that
		// reload go through InitItem.
		mViewScroll.AddEvent (eFUIScrollViewEvent.Init, InitItem);
		mViewScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdateItem);
		InitView ();
		GetRemainTimes ();
	}

	private void InitItem (params object[] args)
	{
		// args[0] is the row index into the current type's list, so it must stay below the count
		// that was passed to reLoad for that list.
		int curitem = (int)args [0];
		if (type == 1) {
			FishPointsItem nodescript = new FishPointsItem ();
			// Score rows use the first prefab with FishPointsItem, while rank and luck rows share
			// the second prefab with FishingRankAwardItem. The new object is stored in nodeList at
			// the row index so the scroll view can hand it back later through UpdateItem.
			nodescript = GetWidgets<FishPointsItem> (mPrefabs, ScrollRect.transform);
			nodescript.InitWidgets (mDataList [curitem], mCommontItem, mGetAwardItem, RefreshAwards);
			mViewScroll.nodeList [curitem] = nodescript.gameObject;
		} else if (type == 2) {
			FishingRankAwardItem nodescript = new FishingRankAwardItem ();
			nodescript = GetWidgets<FishingRankAwardItem> (mPrefabs2, ScrollRect.transform);
			nodescript.InitRankWidgets (mDataRankList [curitem], mCommontItem, mGetAwardItem, RefreshAwards);
			mViewScroll.nodeList [curitem] = nodescript.gameObject;
		} else if (type == 3) {
            FishingRankAwardItem nodescript = new FishingRankAwardItem();
            nodescript = GetWidgets<FishingRankAwardItem>(mPrefabs2, ScrollRect.transform);
            nodescript.InitRankWidgets(mDataLuckList[curitem], mCommontItem, mGetAwardItem, RefreshAwards);
            mViewScroll.nodeList[curitem] = nodescript.gameObject;
        }
	}

	private void UpdateItem (params object[] args)
	{
		// Rebinds an existing row object from args[1] to the data at the given index instead of
		// building a new one. The component fetched must match the prefab that the current type
		// uses.
		int curitem = (int)args [0];
		if (type == 1) {
			GameObject curNode = (GameObject)args [1];
			FishPointsItem nodescript = curNode.GetComponent<FishPointsItem> ();
			nodescript.InitWidgets (mDataList [curitem], mCommontItem, mGetAwardItem, RefreshAwards);
		} else if (type == 2) {
			GameObject curNode = (GameObject)args [1];
			FishingRankAwardItem nodescript = curNode.GetComponent<FishingRankAwardItem> ();
			nodescript.InitRankWidgets (mDataRankList [curitem], mCommontItem, mGetAwardItem, RefreshAwards);
		} else if (type == 3) {
            GameObject curNode = (GameObject)args[1];
            FishingRankAwardItem nodescript = curNode.GetComponent<FishingRankAwardItem>();
            nodescript.InitRankWidgets(mDataLuckList[curitem], mCommontItem, mGetAwardItem, RefreshAwards);
        }
	}

	private void GetRemainTimes ()
	{
        // Each time the global five-o'clock event fires, UpdateItemData re-fetches the activity
        // data.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.TimeToFiveClock, UpdateItemData);
	}

	private void UpdateItemData (params object[] args)
	{
        // InitView runs only in the completion callback, after the activity request has returned.
        GameNetBase.getNet<ActivityNet>().InitActivityData(delegate
        {
            InitView();
        });
	}

	private void InitView ()
	{
		OrderByData ();
		GiveAwardMessage ();
	}

	/// <summary>
	/// Reloads using the count of the list that the active tab's callbacks index.
	/// </summary>
	private void GiveAwardMessage ()
	{
		mViewScroll.cleanAll ();
		List<FWAwardRankData> rankList = type == 2 ? mDataRankList : (type == 3 ? mDataLuckList : null);
		mViewScroll.reLoad (type == 1 ? mDataList.Count : (rankList != null ? rankList.Count : 0));
	}

	private void RefreshAwards ()
	{
		OrderByData ();
		GiveAwardMessage ();
	}

	private void OrderByData ()
	{
		// OrderBy on a bool puts false before true, so unclaimed tiers come first, and the sort is
		// stable, so tiers keep their order within each group. For example, scores [50,100,200]
		// with 50 claimed become [100,200,50]. ToList builds a new list, so mDataList no longer
		// refers to the model's list.
		mDataList = mDataList.OrderBy (o => mModel.IsGet (o.score)).ToList<SFAwardData> ();
	}

	private void OnIntegralClick (GameObject go)
	{
		// A click on the tab that is already selected returns here and leaves the current rows as
		// they are.
		if (SetBtnState (go))
			return;
		type = 1;
		title.text = Lang.get ("RankTitle");
		mViewScroll.cleanAll ();
		mValueTitleLab.gameObject.SetActive (true);
		Value.gameObject.SetActive (false);
		myValue.gameObject.SetActive (false);
		// A null or empty list skips reLoad, so the view stays empty after cleanAll.
		if (mDataList != null && mDataList.Count > 0) {
			mViewScroll.reLoad (mDataList.Count);
		}
	}

    private void OnRankClick(GameObject go)
	{
		if (SetBtnState (go))
			return;
		type = 2;
		title.text = Lang.get ("IntegralTitle");
		mViewScroll.cleanAll ();
		if (mDataRankList != null && mDataRankList.Count > 0) {
			mViewScroll.reLoad (mDataRankList.Count);
		}
		// A rank of 0 means the player is not ranked, so the not-in-rank text replaces the number.
		if (mModel.mRank == 0) {
			myValue.text = Lang.get ("Fishing_curNotInRank");
		} else
			myValue.text = Lang.get ("FishQuestion_myRank" , mModel.mRank);
		mValueTitleLab.gameObject.SetActive (false);
		Value.gameObject.SetActive (true);
		myValue.gameObject.SetActive (true);
	}

    private void OnLuckClick(GameObject go)
    {
        if (SetBtnState(go))
            return;
        type = 3;
        title.text = Lang.get("luckTitle");
        mViewScroll.cleanAll();
        if (mDataLuckList != null && mDataLuckList.Count > 0)
        {
            mViewScroll.reLoad(mDataLuckList.Count);
        }
        // The luck tab reuses the rank tab's text keys and fills in mLuck instead of mRank.
        if (mModel.mLuck == 0)
        {
            myValue.text = Lang.get("Fishing_curNotInRank");
        }
        else
            myValue.text = Lang.get("FishQuestion_myRank", mModel.mLuck);
        mValueTitleLab.gameObject.SetActive(false);
        Value.gameObject.SetActive(true);
        myValue.gameObject.SetActive(true);
    }

	private void OnCLoseClick (GameObject go)
	{
		Close ();
	}

	private bool SetBtnState (GameObject go)
	{
		// Returns true only when the same button is chosen again. The first call has no previous
		// button, so it always goes on.
		if (mLastSelectBtn != null && mLastSelectBtn == go)
			return true;
		// 设置新选中的值
		Transform nodeTransform = go.transform;
		// The new button gets its normal child shown, select hidden and red shown, and the
		// previous button below gets the reverse. Both have x and z reset to 0 while y is kept.
		nodeTransform.Find ("normal").gameObject.SetActive (true);
		nodeTransform.Find ("select").gameObject.SetActive (false);
		nodeTransform.Find ("red").gameObject.SetActive (true);
		nodeTransform.localPosition = new Vector3 (0, nodeTransform.localPosition.y, 0);
		// 设置旧的选中的值
		if (mLastSelectBtn != null) {
			nodeTransform = mLastSelectBtn.transform;
			nodeTransform.Find ("normal").gameObject.SetActive (false);
			nodeTransform.Find ("select").gameObject.SetActive (true);
			nodeTransform.Find ("red").gameObject.SetActive (false);
			nodeTransform.localPosition = new Vector3 (0, nodeTransform.localPosition.y, 0);
		}
		mLastSelectBtn = go;
		return false;
	}

}
