/*
 * One row of the magic mirror award list: a medal icon for ranks 1 to 3, a rank label, and a grid
 * of reward items. Awake finds the widgets and takes the item template from the open
 * MagicMirrorView, so that view must already exist. UpdateItem stores the data, then fills in the
 * rank and rebuilds the rewards.
 */
using UnityEngine;

public class MiagicMirAwardItem : BaseViewWidgets
{
	UISprite mIcon;

	FUILabel mRank;

	UIGrid mGrid;
	Transform mItemPre;

	MagicMirAwardData mData;
	protected override void Awake()
	{
		base.Awake();
		var tran = transform;
		mIcon = find<UISprite>(tran, "medal");
		mRank = find<FUILabel>(tran, "rank");
		mGrid = find<UIGrid>(tran, "ScrollRect/Offset");
		mItemPre = BaseView.getView<MagicMirrorView>().ViewInfo.TransfDic["item"];
	}

	public void UpdateItem(MagicMirAwardData cfg)
	{
		mData = cfg;
		SetRank();
		SetAwards();
	}

	private void SetRank()
	{
		// Only ranks 1, 2 and 3 get a medal, with the label right-pivoted beside it; ranks of 0,
		// below 0 or above 3 hide the icon and centre the label.
		if(mData.rank < 4 && mData.rank > 0)
		{
			mIcon.gameObject.SetActive(true);
			mIcon.spriteName = GetStr(mData.rank);
			mRank.pivot = UIWidget.Pivot.Right;
		}
		else
		{
			mIcon.gameObject.SetActive(false);
			mRank.pivot = UIWidget.Pivot.Center;
		}

		mRank.text = mData.show;
	}

	private string GetStr(int rank)
	{
		// It is only reached with ranks 1 to 3, so 3 maps to bronze here.
		if(rank == 1) 
			return "medal_gold";
		else if(rank == 2) 
			return "medal_silver";
		else 
			return "medal_bronze";
	}

	private void SetAwards()
	{
		// Old children are cleared first so that rewards from a previous row do not remain.
		Utils.clearChild(mGrid.transform);
		CommonItem item;

		var info = new GeneralCommonInfo();
		info.C_IsClick = true;
		info.C_Scroll = true;
		for(var i = 0; i < mData.awards.Count; i++)
		{
			// One CommonItem is created from the template for each award, all sharing the same
			// clickable and scrollable settings.
			item = GetWidgets<CommonItem>(mItemPre, mGrid.transform);
			ItemUtils.LoadAwardItem(item, mData.awards[i], info);
		}

		// Repositioning after all items are added lays them out in the grid.
		mGrid.Reposition();
	}
}
