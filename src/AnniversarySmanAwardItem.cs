/*
 * One row of the snowman reward list. UpdateItem stores a MagicMirAwardData record and redraws the
 * row's rank label, reward icons and claim state. The claim button sends a request, and its reply
 * marks the record claimed and raises AnniversarySnowmanChildUpdateParent so the owning list can
 * re-sort.
 */
using UnityEngine;

public class AnniversarySmanAwardItem : BaseViewWidgets
{
	private FUILabel mRank;
	private UIGrid mGrid;
	private Transform mItemPre;
	private FUIButton mGetBtn;
	private GameObject mGeted;

	private MagicMirAwardData mData;

	protected override void Awake()
	{
		base.Awake();
		Transform trans_0 = base.transform;
		this.mRank = this.find<FUILabel>(trans_0, "rank");
		this.mGetBtn = this.find<FUIButton>(trans_0, "get");
		this.mGrid = this.find<UIGrid>(trans_0, "ScrollRect/Offset");
		this.mGeted = trans_0.Find("geted").gameObject;

		// The icon template is the open snowman view's TransfDic entry "item", which the other row
		// types use as well.
		this.mItemPre = BaseView.getView<AnniversarySnowmanView>().ViewInfo.TransfDic["item"];
	}

	protected override void Start()
	{
		base.Start();
		this.mGetBtn.OnClickCallback = this.OnClickGet;
	}

	/// <summary>
	/// Set when a claim request is sent and cleared only in its reply, so repeated clicks send one
	/// request.
	/// </summary>
	private bool mIsClick = false;

	public void UpdateItem(MagicMirAwardData cfg)
	{
		this.mData = cfg;
		this.SetRank();
		this.SetAwards();
		this.SetButtonState();
	}

	private void SetRank()
	{
		this.mRank.text = this.mData.sid;
	}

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

	private void SetButtonState()
	{
		if (this.mData.isGet)
		{
			this.mGeted.SetActive(true);
			this.mGetBtn.gameObject.SetActive(false);
		}
		else
		{
			this.mGeted.SetActive(false);
			this.mGetBtn.gameObject.SetActive(true);
			// The sid, read as a number, is the count the player must reach. For sid "50" and
			// playerCount 30, check is true. The two flags passed below are always opposite.
			bool check = this.mData.sid.ToInt() > AnniversarySnowmanModel.inst.playerCount;
			if (check)
				FunOpenManager.GetInstance().SetButtonState(this.mGetBtn, check, false);
			else
				FunOpenManager.GetInstance().SetButtonState(this.mGetBtn, check, true);
		}
	}

	private void OnClickGet(GameObject go)
	{
		if (this.mIsClick) return;
		this.mIsClick = true;
		GameNetBase.getNet<AnniversarySnowmanNet>().GetGiveAward(this.mData.sid, () =>
			{
				this.mIsClick = false;
				this.mData.isGet = true;
				GlobalEvent.dispatch(eEventName.AnniversarySnowmanChildUpdateParent, this.mData.awards);
			});
	}
}
