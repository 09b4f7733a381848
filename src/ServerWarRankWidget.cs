/*
 * Drives a two-tab ranking popup over one shared FUIScrollView: tab 1 shows the force ranking with
 * ServerWarForceItem rows, and tab 2 shows the damage ranking with ServerWarHurtItem rows. mType
 * selects the list, prefab and component the scroll callbacks use, and each tab switch clears and
 * reloads the scroll. The popup opens on tab 1. The damage tab also shows the player's own damage
 * and ranking position from the model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ServerWarRankWidget : BaseViewWidgets
{
	protected override void Awake ()
	{
		base.Awake ();
		mModel = ServerWarModel.inst;
		Transform trans = mTransform;
		
		mHintLab = find<FUILabel> (trans, "hintLab");
		mFuiScroll = find<FUIScrollView> (trans, "ScrollRect/F");
		// Here tab/1 is the force ranking, whereas in ServerWarAwardWidget tab/2 is the rank tab.
		mRankBtn = find<FUIButton> (trans, "tab/1");
		mHurtBtn = find<FUIButton> (trans, "tab/2");
		mHurtLab = find<FUILabel> (trans, "hurtLab");
		
		mTitleLab = find<FUILabel> (trans, "title/Label");
		
		find<FUIButton> (trans, "exitBtn").OnClickCallback = OnClickClose;
		mRankPre = ViewInfo.DicGet ("force");
		mHurtPre = ViewInfo.DicGet ("hurt");
	}
	
	protected override void Start ()
	{
		base.Start ();
		mRankBtn.OnClickCallback = OnClickRankShow;
		mHurtBtn.OnClickCallback = OnClickHurtShow;
		mFuiScroll.AddEvent (eFUIScrollViewEvent.Init, onInitItem);
		mFuiScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, onUpdateItem);
		
		// Both lists are read once here, so changes the model makes later while the popup is open
		// are not picked up.
		mHurt = mModel.hurtRanks;
		mRank = mModel.forceRanks;
		
		InitView ();
	}
	private void InitView ()
	{
		// mType starts at 0, so this first call passes the guard and builds the force tab.
		OnClickRankShow (null);
		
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
		var item = GetWidgets<ServerWarForceItem> (mRankPre, mFuiScroll.transform);
		item.UpdateView (data);
		return item.gameObject;
	}
	
	private GameObject InitHurtMessage (ServerWarRankData data)
	{
		var item = GetWidgets<ServerWarHurtItem> (mHurtPre, mFuiScroll.transform);
		item.UpdateView (data);
		return item.gameObject;
	}
	
	/// <summary>
	/// Indices past the open list are ignored. mType values other than 1 use the damage list.
	/// </summary>
	private void onInitItem (params object[] args)
	{
		int index = (int)args [0];
		if (mType == 1) {
			if (index >= mRank.Count)
				return;
			
			mFuiScroll.nodeList [index] = InitRankMessage (mRank [index]);
		} else {
			if (index >= mHurt.Count)
				return;
			
			mFuiScroll.nodeList [index] = InitHurtMessage (mHurt [index]);
		}
		
		
		
	}
	/// <summary>
	/// A recycled row is rebound by fetching the component matching the open tab's prefab.
	/// </summary>
	private void onUpdateItem (params object[] args)
	{
		int index = (int)args [0];
		var item = (GameObject)args [1];
		if (mType == 1) {
			if (index >= mRank.Count)
				return;
			item.GetComponent<ServerWarForceItem> ().UpdateView (mRank [index]);
		}else {
			if (index >= mHurt.Count)
				return;
			item.GetComponent<ServerWarHurtItem> ().UpdateView (mHurt [index]);
		}
		
	}
	
	
	/// <summary>
	/// The damage label is shown only on tab 2, filled with the model's hurtCount at the time of
	/// the switch.
	/// </summary>
	private void ShowOneKeyBtnActive ()
	{
		if (mType == 1) {
			mHurtLab.gameObject.SetActive (false);
		} else {
			mHurtLab.gameObject.SetActive (true);
			mHurtLab.text=Lang.get ("serverWar_tips_12",mModel.hurtCount.ToString());
		}
	}

	private void OnClickClose (GameObject go)
	{
		Close ();
	}
	
	private int mType=0;
	
	private void OnClickRankShow (GameObject go)
	{
		// Repeated clicks on the open tab are ignored, so the list is not rebuilt.
		if (mType == 1)
			return;
		mType = 1;
		mTitleLab.text = Lang.get ("serverWar_tips_10");
		mHintLab.text = Lang.get ("serverWar_tips_11");
		ShowOneKeyBtnActive ();
		
		ShowChangeBtnState (mRankBtn, true);
		ShowChangeBtnState (mHurtBtn, false);
		
		// Clearing before reloading keeps rows of the other tab's prefab from reaching
		// onUpdateItem with the wrong component.
		mFuiScroll.cleanAll ();
		mFuiScroll.reLoad (mRank.Count);
		
	}
	
	private void OnClickHurtShow (GameObject go)
	{
		if (mType == 2)
			return;
		mType = 2;
		mTitleLab.text = Lang.get ("GuildFight_rankHurtTittle");
		// A positive hurtRankCount is shown as the number. Zero or below shows the not-on-rank
		// text instead, so rank 0 reads as not ranked.
		mHintLab.text = Lang.get ("serverWar_tips_13",mModel.hurtRankCount>0?mModel.hurtRankCount.ToString():Lang.get ("Question_notOnRank"));
		ShowOneKeyBtnActive ();
		
		ShowChangeBtnState (mRankBtn, false);
		ShowChangeBtnState (mHurtBtn, true);
		
		mFuiScroll.cleanAll ();
		mFuiScroll.reLoad (mHurt.Count);
		
	}
	
	private FUILabel mHintLab;
	private FUIScrollView mFuiScroll;
	private Transform mRankPre;
	private Transform mHurtPre;
	
	private FUILabel mTitleLab;
	private FUILabel mHurtLab;
	private FUIButton mRankBtn;
	private FUIButton mHurtBtn;
	
	
	private List<ServerWarRankData> mRank;
	private List<ServerWarRankData> mHurt;
	private ServerWarModel mModel;
}
