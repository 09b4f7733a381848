/*
 * Fills one rank-award row: a medal for ranks below 4, the rank text, and a grid of award items
 * built from the entry's reward list.
 */
using UnityEngine;

public class ServerWarRankItem : BaseViewWidgets
{
	
	private UIGrid mGrid;
	private UISprite mRank;
	private FUILabel mRankLab;
	private UIScrollView mScrollRect;
	
	protected override void Awake ()
	{
		base.Awake ();
		mRank = find<UISprite> (mTransform, "medal");
		mRankLab = find<FUILabel> (mTransform, "rank");
		mGrid = find<UIGrid> (mTransform, "ScrollRect/Offset");
		mScrollRect = find<UIScrollView> (mTransform, "ScrollRect");
	}
	private ServerWarRankData mData;
	public void UpdateView (ServerWarRankData data)
	{
		mData = data;
		// Ranks below 4 show the medal. GetStr gives gold for 1, silver for 2 and bronze for any
		// other value.
		if (mData.rank < 4) {
			mRank.gameObject.SetActive (true);
			mRank.spriteName = GetStr (mData.rank);
		} else {
			mRank.gameObject.SetActive (false);
		}
		mRankLab.text = mData.rankStr;
		ShowAwards ();
	}
	
	private string GetStr (int rank)
	{
		if (rank == 1)
			return "medal_gold";
		else if (rank == 2) {
			return "medal_silver";
		} else {
			return "medal_bronze";
		}
	}
	
	private void ShowAwards ()
	{
		// Old icons are cleared before rebuilding, because the scroll recycles rows for different
		// entries.
		mGrid.transform.clearChild ();
		Transform item = RootView.ViewInfo.TransfDic ["item"];
		
		for (int i = 0; i < mData.getList.Count; i++) {
			var commonItem = GetWidgets<CommonItem> (item, mGrid.transform);
			commonItem.LoadAwardItem (mData.getList [i], new GeneralCommonInfo () { C_IsClick = true,C_Scroll=true});
		}
		mGrid.Reposition ();
		mScrollRect.ResetPosition ();
	}
}
