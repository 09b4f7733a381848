/*
 * Pop-up that lists point or grade rewards as CommonItem icons in a grid, with a progress line
 * showing the current value against the required one. Callers pick the InitWidgets overload that
 * matches their reward source. The back button and the background mask both close it.
 */
using UnityEngine;

public class KikiPrankAwardView : BaseViewWidgets
{
	private Transform 		MyTrans;
	private FUILabel 		descLabel;
	private FUILabel 		titleLabel;
	private UIScrollView 	scroll;
	private UIGrid 			grid;
	private FUIButton 		backBtn;
	private GameObject 		Item;
	private GameObject 		Mask;
	protected override void Awake ()
	{
		base.Awake ();
		MyTrans 	= transform;
		descLabel	= Utils.FindObj<FUILabel> (MyTrans, "Content/desTop");
		scroll 		= Utils.FindObj<UIScrollView> (MyTrans, "Content/sv");
		grid 		= Utils.FindObj<UIGrid> (MyTrans, "Content/sv/grid");
		backBtn 	= Utils.FindObj<FUIButton> (MyTrans, "Content/btn_back");
		titleLabel 	= Utils.FindObj<FUILabel> (MyTrans, "Content/title/lab");
		Item 		= ViewInfo.DicGet ("CommonItem").gameObject;
		Mask 		= Utils.FindObj<Transform> (MyTrans, "Mask").gameObject;
		// Paired with the revert dispatch in OnDestroy, so the point effect hidden while this
		// pop-up exists comes back when it is destroyed.
		GlobalEvent.dispatch (eEventName.EliminateHidePointEffect);
	}

	protected override void Start ()
	{
		base.Start ();
		backBtn.OnClickCallback = OnClickClose;
		titleLabel.setText (Lang.get ("KikiPrank_pointsAward"));
		UIEventListener.Get (Mask).onClick = OnClickClose;

	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		GlobalEvent.dispatch (eEventName.EliminateRevertPointEffect);
	}
	/// <param name="info">Info.</param>
	public void InitWidgets (KikiPointsInfo info)
	{
		// Progress reads, e.g., 40/100: the player's current points from KikiPrankModel over the
		// target. One grid child is created for each award.
		descLabel.setText (Lang.get ("KikiPrank_needPoints", KikiPrankModel.inst.MyPoints + "/" + info.targetPoints));
		for (int i = 0; i < info.pointsAwards.Count; i++) {
			GameObject temp = NGUITools.AddChild (grid.gameObject, Item);
			InitstanceObj (temp, info.pointsAwards [i], 1.1f);
		}
		// The grid lays out the new children on its next update.
		grid.repositionNow = true;
	}
	/// <param name="cfg">Config.</param>
	public void InitWidgets (ElimGradeAwardsCfg cfg)
	{
		// Same layout, with the player's grade over the grade the rewards need.
		descLabel.setText (Lang.get ("KikiPrank_needPoints", EliminateModel.inst.grade + "/" + cfg.grade));
		for (int i = 0; i < cfg.awards.Count; i++) {
			GameObject temp = NGUITools.AddChild (grid.gameObject, Item);
			InitstanceObj (temp, cfg.awards [i], 1.1f);
		}
		grid.repositionNow = true;
	}
	public void InitWidgets (CallAward cfg)
	{
		descLabel.setText (Lang.get ("KikiPrank_needPoints", PlayerCallModel.inst.playerReturn.jfNum + "/" + cfg.jfNum));
		for (int i = 0; i < cfg.awards.Count; i++) {
			GameObject temp = NGUITools.AddChild (grid.gameObject, Item);
			InitstanceObj (temp, cfg.awards [i], 1.1f);
		}
		grid.repositionNow = true;
	}


	/// <summary>
	/// handle is optional; when given, it is finished in the item's load callback, so a caller
	/// combining several loads learns when this one is done.
	/// </summary>
	private void InitstanceObj (GameObject temp, AwardData award, float size, AsyncCombiner.AsyncHandle handle = null)
	{
		CommonItem script = GameUtils.GetScript<CommonItem> (temp.transform);
		ItemUtils.LoadAwardItem (script, award, new GeneralCommonInfo () {
			C_IsClick = true,
			C_Size = size,
			C_Scroll = true,
		}, delegate(GameObject go, CommonInfo info) {
			if (handle != null)
				handle.Finish ();
		});
	}




	private void OnClickClose (GameObject obj)
	{
		OnClose ();
	}
}
