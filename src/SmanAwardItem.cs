/*
 * Shows one award row: a label taken from the entry's sid, its reward icons in a scrolling grid,
 * and either a claim button or a claimed marker. UpdateItem must run before any click, because
 * OnClickGet reads mData. A successful claim marks the data as claimed and broadcasts
 * SnowmanChildUpdateParent, which makes the parent list re-sort and rebuild its rows.
 */
using UnityEngine;

public class SmanAwardItem : BaseViewWidgets 
{
	private FUILabel mRank;
	private UIGrid mGrid;
	private Transform mItemPre;
	private FUIButton mGetBtn;
	private GameObject mGeted;
	private MagicMirAwardData mData;

	protected override void Awake ()
	{
		base.Awake ();
		Transform root = transform;

		mRank = find<FUILabel>(root, "rank");
		mGetBtn = find<FUIButton>(root, "get");
		mGrid = find<UIGrid>(root, "ScrollRect/Offset");
		mGeted = root.Find ("geted").gameObject; 

		// The icon template comes from the open SnowmanView's transform dictionary, so that view
		// must exist when this row wakes.
		mItemPre = BaseView.getView<SnowmanView> ().ViewInfo.TransfDic["item"];
	}

	protected override void Start ()
	{
		base.Start ();
		mGetBtn.OnClickCallback = OnClickGet;
	}

	public void UpdateItem(MagicMirAwardData cfg)
	{
		mData = cfg;
		SetRank ();
		SetAwards ();
		SetButtonState ();
	}

	void SetRank()
	{
		mRank.text = mData.sid;
	}

	void SetAwards()
	{
		// Old icons are removed first because the scroll view reuses rows for different entries.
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

	void SetButtonState()
	{
		if (mData.isGet) {
			mGeted.SetActive (true);
			mGetBtn.gameObject.SetActive (false);
		} else {
			mGeted.SetActive (false);
			mGetBtn.gameObject.SetActive (true);
			// The sid is parsed as a number and compared with playerCount. For example, sid "50"
			// with playerCount 30 gives true, and with playerCount 60 gives false. The third
			// argument passed to SetButtonState differs between the two branches.
			bool active = mData.sid.ToInt () > SnowmanModel.inst.playerCount;	
				if(active)
					FunOpenManager.GetInstance().SetButtonState (mGetBtn, active, false);
			else
					FunOpenManager.GetInstance().SetButtonState (mGetBtn, active, true);
		}
	}


	bool mIsClick=false;
	void OnClickGet(GameObject go)
	{
		// mIsClick blocks repeat requests until the server callback clears it.
		if (mIsClick)
			return;
		mIsClick = true;
		GameNetBase.getNet<SnowmanNet> ().GetGiveAward (mData.sid, () => { 
			mIsClick = false;
			mData.isGet = true;
			GlobalEvent.dispatch(eEventName.SnowmanChildUpdateParent, mData.awards);
		});
	}
}
