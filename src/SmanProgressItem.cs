/*
 * Row in the progress reward list, showing the milestone icon, its name or a not-completed text, a
 * claimed or unclaimed label sprite, and its reward icons. UpdateItem restyles every element on
 * each call because rows are reused for different entries. There are three states: claimed,
 * reachable at the current SnowmanModel.allCount, and not reached. The icon template is read from
 * the open SnowmanView in Awake.
 */
using UnityEngine;

public class SmanProgressItem : BaseViewWidgets 
{
	private UISprite mIcon;
	private UISprite mNameSpr;
	private FUILabel mNameLab;
	private UIGrid mGrid;
	private Transform mItemPre;
	private UISprite mGeted;
	private SnowmanProData mData;

	protected override void Awake ()
	{
		base.Awake ();
		mIcon = find<UISprite> (transform, "icon/show");
		mNameSpr = find<UISprite> (transform, "icon/Sprite");
		mNameLab = find<FUILabel> (transform, "icon/Label");
		mGeted = find<UISprite> (transform, "geted");

		mGrid = find<UIGrid>(transform, "ScrollRect/Offset");
		mItemPre = BaseView.getView<SnowmanView> ().ViewInfo.TransfDic["item"];
	}

	protected override void Start ()
	{
		base.Start ();
	}

	public void UpdateItem(SnowmanProData data)
	{
		mData = data;
		mIcon.spriteName = mData.baseConfig.icon;
		// The icon colour is reset to white up front because only the not-reached branch darkens
		// it; without this reset, a reused row could stay black.
		mIcon.color = Color.white;
		if (mData.isGet) {
			mGeted.spriteName = "label_yilingqu";
			mNameLab.text = mData.baseConfig.name;
			mNameLab.effectColor = new Color32 (98, 6, 4, 255);
			mNameLab.gradientTop = new Color32 (252, 254, 191, 255);
			mNameLab.gradientBottom = new Color32 (233, 178, 85, 255);
			mNameSpr.color = Color.white;
		} else {
			mGeted.spriteName = "label_weilingqu";
			if (mData.CanGet (SnowmanModel.inst.allCount)) {
				mNameLab.text = mData.baseConfig.name;
				mNameLab.effectColor = new Color32 (98, 6, 4, 255);
				mNameLab.gradientTop = new Color32 (252, 254, 191, 255);
				mNameLab.gradientBottom = new Color32 (233, 178, 85, 255);
				mNameSpr.color = Color.white;
			} else {
				// Entries not yet reached show black sprites and grey gradient text in place of
				// the name.
				mIcon.color = Color.black;
				mNameSpr.color = Color.black;
				mNameLab.text = Lang.get ("targetNotCompleted");
				mNameLab.effectColor = new Color32 (0, 0, 0, 255);
				mNameLab.gradientTop = new Color32 (224, 224, 223, 255);
				mNameLab.gradientBottom = new Color32 (138, 138, 137, 255);
			}
		}
		SetAwards ();
	}

	void SetAwards()
	{
		// Clearing first stops icons from a previously shown entry from piling up in the reused
		// grid.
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

	void OnClickGet(GameObject go)
	{
		// After the server confirms, the entry is marked claimed and the model is told through
		// CheckProgressGet. The broadcast SnowmanChildUpdateParent then makes the progress list
		// rebuild its rows.
		GameNetBase.getNet<SnowmanNet> ().GetAward (mData.sid, () => { 
			mData.isGet = true;
			SnowmanModel.inst.CheckProgressGet (mData.sid);
			GlobalEvent.dispatch (eEventName.SnowmanChildUpdateParent, mData.awards); });
	}
}
