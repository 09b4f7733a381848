/*
 * Shows the anniversary gift ranking in a pooled scroll view. Start wires the close button and
 * title, requests ranks over the net, stores the list and reloads the scroll with one row per
 * entry. Init creates a row from the template and records it in nodeList, and UpdateItem refills a
 * reused row. Both pass through itemShow, which reads mYGrankinfo by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnniversaryGiftRankWidget : BaseViewWidgets
{
	private FUIButton closeBtn;
	private FUILabel title;
	private GameObject item;
	private FUIScrollView mFUIScroll;
	private List<YGRankInfo> mYGrankinfo;

	protected override void Awake ()
	{
		base.Awake ();
		Transform content = transform.Find ("Content").transform;
		closeBtn = content.Find ("closeBtn").GetComponent<FUIButton> ();
		title = content.Find ("tittleBg/title").GetComponent<FUILabel> ();
		item = content.Find ("itemRoot/hurtAwardItem").gameObject;
		mFUIScroll = content.Find ("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView> ();
	}

	protected override void Start ()
	{
		base.Start ();
		closeBtn.OnClickCallback = go => {
			Close ();
		};
		title.setText (Lang.get ("YearGift0"));
		mFUIScroll.AddEvent (eFUIScrollViewEvent.Init, OnintRankAward, false, false);
		mFUIScroll.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdatRankAward, false, false);
		GameNetBase.getNet<AnniversaryGiftNet> ().GetRank (ranks => {
			mYGrankinfo = ranks;
			// The list is stored before reLoad because the row callbacks read it by index.
			mFUIScroll.cleanAll ();
			mFUIScroll.reLoad (ranks.Count);
		});
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// The handlers are removed here because they were added to the scroll view in Start.
		mFUIScroll.RemoveEvent (eFUIScrollViewEvent.Init, OnintRankAward);
		mFUIScroll.RemoveEvent (eFUIScrollViewEvent.UpdateItem, UpdatRankAward);
	}

	private void OnintRankAward (params object[] obj)
	{
		int index = (int)obj [0];
		GameObject node = itemShow (index, null);
		mFUIScroll.nodeList [index] = node;
	}

	private void UpdatRankAward (params object[] args)
	{
		int index = (int)args [0];
		GameObject node = (GameObject)args [1];
		itemShow (index, node);
	}

	private GameObject itemShow (int index, GameObject obj)
	{
		if (obj == null) {
			obj = NGUITools.AddChild (mFUIScroll.gameObject, item);
		}
		obj.SetActive (true);

		//Medals for the top three
		UISprite medal = obj.transform.Find ("medal").GetComponent<UISprite> ();
		// Hidden first because rows are reused; a row that showed a medal would otherwise keep it
		// after moving below third place.
		medal.gameObject.SetActive (false);
		if (index == 0) {
			medal.gameObject.SetActive (true);
			medal.spriteName = "medal_gold";
		}
		if (index == 1) {
			medal.gameObject.SetActive (true);
			medal.spriteName = "medal_silver";
		}
		if (index == 2) {
			medal.gameObject.SetActive (true);
			medal.spriteName = "medal_bronze";
		}

		YGRankInfo info = mYGrankinfo [index];
		obj.transform.Find ("name").GetComponent<FUILabel> ().setText (info.nickName);
		// Shows the entry's sendCount through the YearGift_numnber text template.
		obj.transform.Find ("index").GetComponent<FUILabel> ().setText (Lang.get ("YearGift_numnber", info.sendCount));
		obj.transform.Find ("VIPlv/index").GetComponent<FUILabel> ().setText (info.vip);
		obj.transform.Find ("IconBG/LV").GetComponent<FUILabel> ().setText (info.lv);
		obj.transform.Find ("IconBG/Texture").GetComponent<FUITexture> ().load (GameUtils.GetUserIcon (info.icon), null, true);
		// Ranks are 1-based and come from the row index, so entries are ranked in the order
		// GetRank returned them.
		obj.transform.Find ("rank").GetComponent<FUILabel> ().setText ((index + 1).ToString ());
		return obj;
	}
}
