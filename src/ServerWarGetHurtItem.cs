/*
 * Shows one hurt-award row: the damage threshold, a claim state derived from the model's
 * hurtCount, and the award items. A claim sends GetHurtAward for this entry, marks it claimed,
 * asks the parent ServerWarAwardWidget to re-sort, and shows the rewards in a popup.
 */
using UnityEngine;

/// <summary>
/// 服战积分奖励项
/// </summary>
public class ServerWarGetHurtItem : BaseViewWidgets
{
	
	private FUILabel mNum;
	private FUIButton mBtn;
	private FUILabel mHint;
	private UIGrid mGrid;
	private UIScrollView mScrollRect;
	private GameObject mGet;
	private SwHurtAwardData mData;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		mNum = find<FUILabel> (mTransform, "PointsValue/Num");
		mBtn = find<FUIButton> (mTransform, "GetReward/BtnGetReward");
		mHint = find<FUILabel> (mTransform, "GetReward/Label");
		mGrid = find<UIGrid> (mTransform, "ScrollRect/Offset");
		mScrollRect = find<UIScrollView> (mTransform, "ScrollRect");
		mGet = mTransform.Find ("hasGet").gameObject;
	}
	
	protected override void Start ()
	{
		base.Start ();
		mBtn.OnClickCallback = OnClickGetAward;
	}
	
	public void UpdateView (SwHurtAwardData data)
	{
		mData = data;
		mNum.text = mData.baseData.hurt.ToString ();
		CheckGet ();
		ShowAwards ();
	}
	
	private void CheckGet ()
	{
		// There are three visible states when claiming is enabled: already claimed shows the
		// hasGet mark, reached shows the claim button, and not reached shows a hint. For example,
		// with hurtCount 500, a threshold of 300 shows the button and a threshold of 800 shows the
		// hint.
		if (ServerWarModel.inst.ShowAwardGetBtn) {
			if (mData.isGet) {
				mGet.SetActive (true);
				mBtn.gameObject.SetActive (false);
				mHint.gameObject.SetActive (false);
			} else {
				if (ServerWarModel.inst.hurtCount >= mData.baseData.hurt && !(mData.isGet)) {
					mGet.SetActive (false);
					mBtn.gameObject.SetActive (true);
					mHint.text = Lang.get ("get");
					mHint.effectStyle = UILabel.Effect.Outline;
					mHint.gameObject.SetActive (true);
				} else {
					mGet.SetActive (false);
					mBtn.gameObject.SetActive (false);
					mHint.text = Lang.get ("serverWar_tips_35");
					mHint.effectStyle = UILabel.Effect.None;
					mHint.gameObject.SetActive (true);
				}
			}
		} else {
			// When claiming is disabled, only the hint text is cleared and the button hidden. mGet
			// keeps whatever state it had before.
			mHint.text=string.Empty;
			mBtn.gameObject.SetActive (false);
		}
		
	}
	
	private void ShowAwards ()
	{
		// Rows are recycled by the scroll, so old award icons are removed before the current
		// entry's list is built.
		mGrid.transform.clearChild ();
		Transform item = RootView.ViewInfo.TransfDic ["item"];
		
		for (int i = 0; i < mData.getList.Count; i++) {
			var commonItem = GetWidgets<CommonItem> (item, mGrid.transform);
			commonItem.LoadAwardItem (mData.getList [i], new GeneralCommonInfo () { C_IsClick = true,C_Scroll=true});
		}	
		mGrid.Reposition ();
		mScrollRect.ResetPosition ();
	}
	
	/// <summary>
	/// Blocks repeated clicks until either the response arrives or DelayRun clears it after 2.
	/// </summary>
	private bool get=false;
	private void OnClickGetAward (GameObject go)
	{
		if (get)
			return;
		get = true;
		DelayRun (2, delegate {
			get=false;		
			});
		// The clicked entry is captured locally so the callback updates that entry even if the row
		// is rebound to another entry before the response arrives.
		var data = mData;
		GameNetBase.getNet<ServerWarNet> ().GetHurtAward (data.id, new CallBack (delegate {
			get=false;	
			data.isGet = true;
			
			// The re-sort is requested only when the row sits inside ServerWarAwardWidget. In any
			// other parent, only the popup is shown.
			if(ParentView is ServerWarAwardWidget)
				(ParentView as ServerWarAwardWidget).onHurtAwardChange();
			
			var widget = GetWidgets<CommonGetAwardView> (RootView.ViewInfo.DicGet ("get"), RootView.transform);
			widget.ShowAwards (data.getList);
			
		}));
	}
}
