/*
 * One row of the stage list. UpdateItem takes an AnniversarySnowmanProData record and styles the
 * icon, name and claimed stamp by whether the stage is claimed, claimable at the model's allCount,
 * or not reached. It then rebuilds the reward icons.
 */
using UnityEngine;

public class AnniversarySmanProgressItem : BaseViewWidgets
{
	private UISprite mIcon;
	private UISprite mNameSpr;
	private FUILabel mNameLab;

	private UIGrid mGrid;
	private Transform mItemPre;

	private UISprite mGeted;
	private AnniversarySnowmanProData mData;

	protected override void Awake()
	{
		base.Awake();
		this.mIcon = this.find<UISprite>(base.transform, "icon/show");
		this.mNameSpr = this.find<UISprite>(base.transform, "icon/Sprite");
		this.mNameLab = this.find<FUILabel>(base.transform, "icon/Label");
		this.mGeted = this.find<UISprite>(base.transform, "geted");
		this.mGrid = this.find<UIGrid>(base.transform, "ScrollRect/Offset");

		// The item template is the snowman view's TransfDic entry "item", which the other rows use
		// as well.
		this.mItemPre = BaseView.getView<AnniversarySnowmanView>().ViewInfo.TransfDic["item"];
	}

	protected override void Start()
	{
		base.Start();
	}

	public void UpdateItem(AnniversarySnowmanProData data)
	{
		this.mData = data;
		this.mIcon.spriteName = this.mData.baseConfig.icon;
		// Reset to white every time, because a reused row may have been blacked out by the
		// not-reached branch below.
		this.mIcon.color = Color.white;
		if (this.mData.isGet)
		{
			this.mGeted.spriteName = "label_yilingqu";
			this.mNameLab.text = this.mData.baseConfig.name;
			this.mNameLab.effectColor = new Color32(98, 6, 4, 255);
			this.mNameLab.gradientTop = new Color32(252, 254, 191, 255);
			this.mNameLab.gradientBottom = new Color32(233, 178, 85, 255);
			this.mNameSpr.color = Color.white;
		}
		else
		{
			this.mGeted.spriteName = "label_weilingqu";
			// Claimable and claimed rows look the same apart from the stamp sprite. Only unreached
			// stages are drawn in black with a grey gradient and placeholder text.
			if (this.mData.CanGet(AnniversarySnowmanModel.inst.allCount))
			{
				this.mNameLab.text = this.mData.baseConfig.name;
				this.mNameLab.effectColor = new Color32(98, 6, 4, 255);
				this.mNameLab.gradientTop = new Color32(252, 254, 191, 255);
				this.mNameLab.gradientBottom = new Color32(233, 178, 85, 255);
				this.mNameSpr.color = Color.white;
			}
			else
			{
				this.mIcon.color = Color.black;
				this.mNameSpr.color = Color.black;
				this.mNameLab.text = Lang.get("targetNotCompleted");
				this.mNameLab.effectColor = new Color32(0, 0, 0, 255);
				this.mNameLab.gradientTop = new Color32(224, 224, 223, 255);
				this.mNameLab.gradientBottom = new Color32(138, 138, 137, 255);
			}
		}
		this.SetAwards();
	}

	/// <summary>
	/// Clears earlier icons first so a reused row does not keep the previous record's rewards. It
	/// then adds one CommonItem per award, lays out the grid and scrolls its parent back to the
	/// start.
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

	private void OnClickGet(GameObject go)
	{
		GameNetBase.getNet<AnniversarySnowmanNet>().GetAward(this.mData.sid, () =>
			{
				this.mData.isGet = true;
				AnniversarySnowmanModel.inst.CheckProgressGet(this.mData.sid);
				GlobalEvent.dispatch(eEventName.AnniversarySnowmanChildUpdateParent, this.mData.awards);
			});
	}
}
