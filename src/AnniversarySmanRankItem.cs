/*
 * One row of the ranking reward list. It shows a MagicMirAwardData record's show text, a medal for
 * ranks 1 to 3, and the record's reward icons.
 */
using UnityEngine;

public class AnniversarySmanRankItem : BaseViewWidgets
{
	private UISprite mIcon;
	private FUILabel mRank;
	private UIGrid mGrid;
	private Transform mItemPre;

	private MagicMirAwardData mData;

	protected override void Awake()
	{
		base.Awake();
		Transform trans_0 = base.transform;
		this.mIcon = this.find<UISprite>(trans_0, "medal");
		this.mRank = this.find<FUILabel>(trans_0, "rank");
		this.mGrid = this.find<UIGrid>(trans_0, "ScrollRect/Offset");

		this.mItemPre = BaseView.getView<AnniversarySnowmanView>().ViewInfo.TransfDic["item"];
	}

	public void UpdateItem(MagicMirAwardData cfg)
	{
		this.mData = cfg;
		this.SetRank();
		this.SetAwards();
	}

	/// <summary>
	/// Ranks 1 to 3 show the medal and pin the label to the right. Any other rank, zero included,
	/// hides the medal and centres the label.
	/// </summary>
	private void SetRank()
	{
		if (this.mData.rank < 4 && this.mData.rank > 0)
		{
			this.mIcon.gameObject.SetActive(true);
			this.mIcon.spriteName = this.GetStr(this.mData.rank);
			this.mRank.pivot = UIWidget.Pivot.Right;
		}
		else
		{
			this.mIcon.gameObject.SetActive(false);
			this.mRank.pivot = UIWidget.Pivot.Center;
		}
		this.mRank.text = this.mData.show;
	}

	/// <summary>
	/// Only called for ranks 1 to 3, so rank 3 is the one that falls through to bronze.
	/// </summary>
	private string GetStr(int rank)
	{
		if (rank == 1) return "medal_gold";
		else if (rank == 2) return "medal_silver";
		else return "medal_bronze";
	}

	/// <summary>
	/// Clears old icons so a reused row drops the previous record's rewards, then adds one icon per
	/// award and resets the layout.
	/// </summary>
	private void SetAwards()
	{
		Utils.clearChild(this.mGrid.transform);
		CommonItem item;
		GeneralCommonInfo info = new GeneralCommonInfo();
		info.C_IsClick = true;
		info.C_Scroll = true;
		for (int i = 0; i < this.mData.awards.Count; i++)
		{
			item = this.GetWidgets<CommonItem>(this.mItemPre, this.mGrid.transform);
			ItemUtils.LoadAwardItem(item, this.mData.awards[i], info);
		}
		this.mGrid.Reposition();
		this.mGrid.GetComponentInParent<UIScrollView>().ResetPosition();
	}
}
