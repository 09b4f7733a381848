/*
 * Row in the rank reward tab: a medal for ranks 1 to 3, the entry's show text, and its reward
 * icons. Each UpdateItem call rebuilds the whole row, because the scroll view reuses rows for
 * different entries.
 */
using UnityEngine;

public class SmanRankItem : BaseViewWidgets 
{
	private UISprite mIcon;
	private FUILabel mRank;
	private UIGrid mGrid;
	private Transform mItemPre;
	private MagicMirAwardData mData;

	protected override void Awake ()
	{
		base.Awake ();
		Transform root = transform;

		mIcon = find<UISprite> (root, "medal");
		mRank = find<FUILabel>(root, "rank");
		mGrid = find<UIGrid>(root, "ScrollRect/Offset");

		mItemPre = BaseView.getView<SnowmanView> ().ViewInfo.TransfDic["item"];
	}


	public void UpdateItem(MagicMirAwardData cfg)
	{
		mData = cfg;
		SetRank ();
		SetAwards ();
	}

	void SetRank()
	{
		// Ranks 1 to 3 show a medal and pivot the label to the right. Every other rank, including
		// 0 and negatives, hides the medal and centres the label.
		if (mData.rank < 4 && mData.rank > 0) {
			mIcon.gameObject.SetActive (true);
			mIcon.spriteName = GetStr (mData.rank);
			mRank.pivot = UIWidget.Pivot.Right;
		} else {
			mIcon.gameObject.SetActive (false);
			mRank.pivot = UIWidget.Pivot.Center;
		}

		mRank.text = mData.show;
	}

	string GetStr(int rank)
	{
		// This is only called with ranks 1 to 3, so rank 3 falls to the final branch.
		if (rank == 1)
			return "medal_gold";
		else if(rank == 2)
			return "medal_silver";
		else
			return "medal_bronze";
		
	}

	void SetAwards()
	{
		// Clearing first stops icons from a previously shown entry from carrying over into the
		// reused grid.
		Utils.clearChild (mGrid.transform);
		CommonItem item;
		GeneralCommonInfo info = new GeneralCommonInfo ();
		info.C_IsClick = true;
		info.C_Scroll = true;
		for (int i = 0; i < mData.awards.Count; i++) {
			item = GetWidgets<CommonItem>(mItemPre, mGrid.transform);
			ItemUtils.LoadAwardItem (item, mData.awards[i], info);
		}
		mGrid.Reposition ();
		mGrid.GetComponentInParent<UIScrollView> ().ResetPosition ();
	}
}
