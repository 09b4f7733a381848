/*
 * Drives a two-tab award popup over one shared FUIScrollView: tab 1 lists rank awards from the
 * model's GetRankAwards, and tab 2 lists hurt awards from hurtAwards. mType holds the open tab and
 * picks which list, prefab and item component the scroll callbacks use. Switching tabs clears the
 * scroll and reloads it with the new list's count. The popup opens on tab 2. The claim-all button
 * sends one GetHurtAward request, then marks entries claimed, re-sorts the list and shows the
 * merged rewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ServerWarAwardWidget : BaseViewWidgets
{
	protected override void Awake ()
	{
		base.Awake ();
		// The model is cached here because Start reads both award lists from it, so Start depends
		// on Awake having run first.
		mModel = ServerWarModel.inst;
		Transform trans = mTransform;
		
		mHintLab = find<FUILabel> (trans, "hintLab");
		mFuiScroll = find<FUIScrollView> (trans, "ScrollRect/F");
		mRankBtn = find<FUIButton> (trans, "tab/2");
		mIntegralBtn = find<FUIButton> (trans, "tab/1");
		// Each tab background has its own red dot, and SetHurtAwardRedPoint toggles both together,
		// so the dot shows whichever background is active.
		mRedPoint = mIntegralBtn.transform.Find("normalBg/red").gameObject;
		mRedPoint2 = mIntegralBtn.transform.Find("selectBg/red").gameObject;
		mTitleLab = find<FUILabel> (trans, "title/Label");
		
		mOneKeyBtn = find<FUIButton> (trans, "oneKeyBtn");
		
		find<FUIButton> (trans, "exitBtn").OnClickCallback = OnClickClose;
		mRankPre = ViewInfo.DicGet ("rank");
		mIntegralPre = ViewInfo.DicGet ("int");
	}
	
	protected override void Start ()
	{
		base.Start ();
		mRankBtn.OnClickCallback = OnClickRankShow;
		mOneKeyBtn.OnClickCallback = OnClickOneKeyGetAward;
		mIntegralBtn.OnClickCallback = OnClickIntegralShow;
		// Both handlers are registered before InitView reloads the scroll for the first time.
		mFuiScroll.AddEvent (eFUIScrollViewEvent.Init, onInitItem);
		mFuiScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
		mRank = mModel.GetRankAwards ();
		// mIntegral starts as the model's list, but onHurtAwardChange replaces it with a sorted
		// copy made by ToList. After that, the elements are shared with the model but list
		// membership is not.
		mIntegral = mModel.hurtAwards;
		InitView ();
	}
	private void InitView ()
	{
		// mType starts at 0, so the guard in OnClickIntegralShow passes on this first call and the
		// hurt tab is built.
		OnClickIntegralShow (null);
		
	}
	
	private void ShowChangeBtnState (FUIButton btn, bool click)
	{
		var nor = btn.transform.Find ("normalBg").gameObject;
		var sel = btn.transform.Find ("selectBg").gameObject;
		
		nor.SetActive (!click);
		sel.SetActive (click);
	}
	private GameObject InitRankMessage (ServerWarRankData data)
	{
		var item = GetWidgets<ServerWarRankItem> (mRankPre, mFuiScroll.transform);
		item.UpdateView (data);
		return item.gameObject;
	}
	
	private GameObject InitIntegralMessage (SwHurtAwardData data)
	{
		var item = GetWidgets<ServerWarGetHurtItem> (mIntegralPre, mFuiScroll.transform);
		item.UpdateView (data);
		return item.gameObject;
	}
	
	/// <summary>
	/// args[0] is the row index. Indices past the open tab's list are ignored. Any mType other than
	/// 1, including 0, uses the hurt-award list, and the new row is stored in nodeList at that
	/// index.
	/// </summary>
	private void onInitItem (params object[] args)
	{
		int index = (int)args [0];
		if (mType == 1) {
			if (index >= mRank.Count)
				return;
			
			mFuiScroll.nodeList [index] = InitRankMessage (mRank [index]);
		} else {
			if (index >= mIntegral.Count)
				return;
			
			mFuiScroll.nodeList [index] = InitIntegralMessage (mIntegral [index]);
		}
		
		
		
	}
	/// <summary>
	/// Rebinds a recycled row (args[1]) to a new index by fetching the item component that
	/// onInitItem's prefab carries for the open tab.
	/// </summary>
	private void onUpdateItem (params object[] args)
	{
		int index = (int)args [0];
		var item = (GameObject)args [1];
		if (mType == 1) {
			if (index >= mRank.Count)
				return;
			item.GetComponent<ServerWarRankItem> ().UpdateView (mRank [index]);
		}else {
			if (index >= mIntegral.Count)
				return;
			item.GetComponent<ServerWarGetHurtItem> ().UpdateView (mIntegral [index]);
		}
		
	}
	/// <summary>
	/// The claim-all button is hidden whenever the model hides claim buttons or the rank tab is
	/// open. On the hurt tab, it stays visible and its state is set from the inverse of the
	/// claimable check.
	/// </summary>
	private void ShowOneKeyBtnActive ()
	{
		if (mModel.ShowAwardGetBtn) {
			if (mType == 1) {
				mOneKeyBtn.gameObject.SetActive (false);
			} else {
				var b = mModel.CheckHurtAwardRedPoint ();
				FunOpenManager.GetInstance ().SetButtonState (mOneKeyBtn, !b, true);
				mOneKeyBtn.gameObject.SetActive (true);
			}
		} else {
			mOneKeyBtn.gameObject.SetActive (false);
		}
		
	}

	private void OnClickClose (GameObject go)
	{
		Close ();
		// The event goes out after the popup closes, so listeners can refresh hurt-related
		// displays.
		GlobalEvent.dispatch (eEventName.ServerWarHurtValueChange);
	}
	
	private void OnClickOneKeyGetAward (GameObject go)
	{
		//一键领取
		if (mModel.CheckHurtAwardRedPoint ()) {
			GameNetBase.getNet<ServerWarNet> ().GetHurtAward (mModel.GetHurtAwardNetStr (), new CallBack( delegate {
				List<AwardData> data;
				List<AwardData> list=new List<AwardData>();
				List<SwHurtAwardData> datas = mModel.GetHurtAwards();
				// Every entry from GetHurtAwards is marked claimed, and each entry's reward list
				// is merged into one list. For example, two entries with two rewards each yield up
				// to four items, fewer if MergeToList combines matching ones.
				for (int i = 0; i < datas.Count; i++) {
					datas[i].isGet = true;
					data = datas[i].getList;
					for (int j = 0; j < data.Count; j++) {
						data[j].MergeToList(ref list);
					}
				}
				// Re-sorting happens before the button refresh and the popup, so the list already
				// shows the claimed entries at the bottom.
				onHurtAwardChange();
				ShowOneKeyBtnActive();
				var widget = GetWidgets<CommonGetAwardView> (RootView.ViewInfo.DicGet ("get"), RootView.transform);
				widget.ShowAwards (list);
			}));
		}
	}
	
	/// <summary>
	/// 0 means no tab is built yet, 1 means the rank tab and 2 means the hurt-award tab.
	/// </summary>
	private int mType=0;
	
	private void OnClickRankShow (GameObject go)
	{
		// Clicking the already open tab does nothing, which avoids a needless rebuild.
		if (mType == 1)
			return;
		mType = 1;
		mTitleLab.text = Lang.get ("galaxtRealRankAwardTittle");
		mHintLab.text = Lang.get ("serverWar_tips_08");
		ShowOneKeyBtnActive ();
		
		ShowChangeBtnState (mRankBtn, true);
		ShowChangeBtnState (mIntegralBtn, false);
		// The red dots are refreshed on the rank tab too, because they sit on the hurt tab's
		// button.
		SetHurtAwardRedPoint ();
		// cleanAll runs first so rows built from the other tab's prefab are not passed to
		// onUpdateItem, where GetComponent would not find the expected item type.
		mFuiScroll.cleanAll ();
		mFuiScroll.reLoad (mRank.Count);
		
	}
	
	private void SetHurtAwardRedPoint()
	{
		var b = mModel.CheckHurtAwardRedPoint ();
		mRedPoint.SetActive (b);
		mRedPoint2.SetActive (b);
	}
	
	private void OnClickIntegralShow (GameObject go)
	{
		if (mType == 2)
			return;
		mType = 2;
		mTitleLab.text = Lang.get ("ArmyBoss_HurtAwardTitle");
		mHintLab.text = Lang.get ("serverWar_tips_07");
		ShowOneKeyBtnActive ();
		
		ShowChangeBtnState (mRankBtn, false);
		ShowChangeBtnState (mIntegralBtn, true);
		onHurtAwardChange ();
		
	}
	
	/// <summary>
	/// This is also called by ServerWarGetHurtItem after a single claim. OrderBy on isGet puts
	/// unclaimed (false) entries first, and ThenBy orders each group by numeric id. For example,
	/// ids 3 unclaimed, 1 claimed and 2 unclaimed become 2, 3, 1.
	/// </summary>
	public void onHurtAwardChange(){
		if (mIntegral.Count > 0) {
			var list = mIntegral.OrderBy (child => child.isGet).ThenBy (child => child.id.ToInt ());
			mIntegral = list.ToList ();
		}
		// On an empty list the sort is skipped, but the scroll is still cleared and reloaded with
		// 0 rows.
		mFuiScroll.cleanAll ();
		mFuiScroll.reLoad (mIntegral.Count);
		SetHurtAwardRedPoint();
	}
	
	private FUILabel mHintLab;
	private FUIScrollView mFuiScroll;
	private Transform mRankPre;
	private Transform mIntegralPre;
	
	private FUILabel mTitleLab;
	private GameObject mRedPoint;
	private GameObject mRedPoint2;
	private FUIButton mRankBtn;
	private FUIButton mIntegralBtn;
	
	private FUIButton mOneKeyBtn;
	private List<ServerWarRankData> mRank;
	private List<SwHurtAwardData> mIntegral;
	private ServerWarModel mModel;
}
