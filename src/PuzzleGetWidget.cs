/*
 * Reward list popup built on a virtual scroll view. Start registers the Init and UpdateItem
 * events, takes PuzzleModel.progressAwards and calls InitView. InitView sorts the tiers, then
 * clears and reloads the view with that count. Each visible row is a PuzzleGetItem bound to mList
 * at its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PuzzleGetWidget : BaseViewWidgets {
	Transform mPre;
	FUIScrollView mF;
	List<PuzzleAwardData> mList;
	protected override void Awake ()
	{
		base.Awake ();
		mPre = transform.Find("Prefab/rank");
        mF = find<FUIScrollView>(transform, "ScrollRect/View");
        find<FUIButton>(transform, "exitBtn").OnClickCallback = (go) => OnBackClicked(go);
	}

	protected override void Start ()
	{
		base.Start ();
		mF.AddEvent (eFUIScrollViewEvent.Init,onInitItem);
		mF.AddEvent (eFUIScrollViewEvent.UpdateItem,onUpdateItem);
		mList = PuzzleModel.inst.progressAwards;
		InitView();
	}

	void OnBackClicked(GameObject obj)
	{
		PuzzleView view = Facade.getModuleView<PuzzleController, PuzzleView>();
		if (view != null)
		{
			// Closing turns the puzzle effects node back on in PuzzleView.
			view.setPuzzleFXNode(true);
		}
		Close();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		mF.RemoveEvent (eFUIScrollViewEvent.Init,onInitItem);
		mF.RemoveEvent(eFUIScrollViewEvent.UpdateItem,onUpdateItem);
	}

	public void InitView()
	{
        // Claimable tiers come first (1), then locked ones (0), then claimed ones (-1), each group
        // ordered by numeric sid.
        var sortMountData = mList.OrderByDescending(child => Stor(child)).ThenBy(child => child.sid.ToInt());
		// The sorted sequence is turned into a new list held in mList.
		mList = sortMountData.ToList();

		mF.cleanAll ();
		mF.reLoad (mList.Count);
	}

    int Stor(PuzzleAwardData data)
    {
        if (data.isGet) return -1;
        if (PuzzleModel.inst.maxPassLevelCount < data.sid.ToInt()) return 0;
        return 1;
    }

	public void GetAward(List<AwardData> list)
	{
		var award = GetWidgets<CommonGetAwardView>(ViewInfo.TransfDic["award"], transform);
		award.ShowAwards(list);
	}

	void onInitItem(params object[] args)
	{
		var itemIndex = (int)args [0];
		// Indexes at or past the list length get no row.
		if (itemIndex >= mList.Count) return;
		var rankItem = GetWidgets<PuzzleGetItem>(mPre, mF.transform);
		rankItem.UpdateItem (mList[itemIndex]);
		// The created row is recorded in nodeList at its index.
		mF.nodeList [itemIndex] = rankItem.gameObject;
	}

	void onUpdateItem(params object[] args)
	{
		var itemIndex = (int)args [0];
		if (itemIndex >= mList.Count) return;
		GameObject go = (GameObject)args [1];
		PuzzleGetItem rankItem = go.GetComponent<PuzzleGetItem> ();
		rankItem.UpdateItem (mList[itemIndex]);
	}

}
