/*
 * Shows one integral-rank award row: the required count, a claim state comparing the model's
 * integralCount with that count, and the row's award items laid out in a scrolling grid.
 */
using UnityEngine;

/// <summary>
/// 服战积分排名奖励项
/// </summary>
public class ServerWarIntaItem : BaseViewWidgets
{
	
	private FUILabel mNum;
	private FUIButton mBtn;
	private FUILabel mHint;
	private UIGrid mGrid;
	private UIScrollView mScrollRect;
	private GameObject mGet;
	private ServerWarRankData mData;
	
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
	
	public void UpdateView (ServerWarRankData data)
	{
		mData = data;
		// The label shows the entry's required count, which is the threshold CheckGet compares
		// against.
		mNum.text = mData.count.ToString ();
		CheckGet ();
		ShowAwards ();
	}
	
	private void CheckGet ()
	{
		// Unlike the hurt row, this row takes its state only from isGet and integralCount.
		if (mData.isGet) {
			mGet.SetActive (true);
			mBtn.gameObject.SetActive (false);
			mHint.gameObject.SetActive (false);
		} else {
			// Reaching the count exactly counts as reached. For example, integralCount 200 against
			// count 200 shows the claim button, while 199 shows the hint.
			if (ServerWarModel.inst.integralCount >= mData.count && !(mData.isGet)) {
				mGet.SetActive (false);
				mBtn.gameObject.SetActive (true);
				mHint.text = Lang.get ("get");
				mHint.effectStyle = UILabel.Effect.Outline;
				mHint.gameObject.SetActive (true);
			} else {
				mGet.SetActive (false);
				mBtn.gameObject.SetActive (false);
				mHint.text = Lang.get ("MissYarn_Hint_29");
				mHint.effectStyle = UILabel.Effect.None;
				mHint.gameObject.SetActive (true);
			}
		}
		
	}
	
	private void ShowAwards ()
	{
		// The grid is cleared first so a recycled row does not keep the previous entry's icons.
		// Reposition and ResetPosition then lay out and rewind the new items.
		mGrid.transform.clearChild ();
		Transform item = RootView.ViewInfo.TransfDic ["item"];
		
		for (int i = 0; i < mData.getList.Count; i++) {
			var commonItem = GetWidgets<CommonItem> (item, mGrid.transform);
			commonItem.LoadAwardItem (mData.getList [i], new GeneralCommonInfo () { C_IsClick = true,C_Scroll=true});
		}	
		mGrid.Reposition ();
		mScrollRect.ResetPosition ();
	}
	
	private void OnClickGetAward (GameObject go)
	{
		
	}
}
