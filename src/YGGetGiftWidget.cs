/*
 * Shows one tab's red gifts, army or buddy, as a scroll view of YGGiftWidget rows cloned from the
 * "Gift" template. InitView points lGiftsData at the matching model list, clears the scroll view
 * and reloads it with that list's count. The scroll view then calls InitItem to build each row and
 * UpdateItem to refill a reused one. Button clicks and server replies go back to the parent
 * YearGiftView, which opens the send and show widgets and triggers list reloads.
 */
using UnityEngine;


using System;

using System.Collections.Generic;

using Lorbebex;



public class YGGetGiftWidget : BaseViewWidgets

{

	public Transform tGift;

	public GiftType ShowType;



	public FUIScrollView fGiftsList;

	public List<RedGiftData> lGiftsData;



	public FUIButton bSendGift;

	public FUIButton bOneGet;



	public FUILabel lLeftTime;



	protected override void Awake ()

	{

		base.Awake ();

		// Template transform that InitItem clones once per row.
		tGift = ViewInfo.TransfDic ["Gift"];

        fGiftsList = find<FUIScrollView>(transform, "List/ScrollView");

        bSendGift = find<FUIButton>(transform, "Btns/SendGift");

        bOneGet = find<FUIButton>(transform, "Btns/OneGet");

        lLeftTime = find<FUILabel>(transform, "LeftTime");

	}

	

	protected override void Start ()

	{

		base.Start ();

		// Both callbacks must be registered before reLoad fires them; OnDestroy removes the same
		// pair.
		fGiftsList.AddEvent (eFUIScrollViewEvent.Init, InitItem, false, false);

		fGiftsList.AddEvent (eFUIScrollViewEvent.UpdateItem, UpdateItem, false, false);



		AddEventListenerTarget (GlobalEvent.inst, eEventName.YearGiftSendGiftSuc, OnSendGiftSuc, false, false);



		bSendGift.OnClickCallback = OnClickSendGift;





		// Reads ShowType as already set, for example by InitView, so the one-get button only
		// appears for buddy gifts and only then gets a click handler.
		if (ShowType == GiftType.ArmyGift) {

			bOneGet.gameObject.SetActive(false);

		} else if (ShowType == GiftType.BuddyGift) {

			bOneGet.gameObject.SetActive(true);

			bOneGet.OnClickCallback = OnClickBuddyOneGet;

		}

	}



	protected override void OnDestroy ()

	{

		base.OnDestroy ();

		fGiftsList.RemoveEvent (eFUIScrollViewEvent.Init, InitItem);

		fGiftsList.RemoveEvent (eFUIScrollViewEvent.UpdateItem, UpdateItem);

	}



	void OnClickBuddyOneGet (GameObject arg0)

	{

		// Requires at least one buddy gift. On reply the model list is emptied, and num and awards
		// are shown without a blessing. The buddy tab is then reloaded and the remaining count
		// redrawn.
		if (YearGiftModel.inst.buddyRedGifts.Count > 0) {

			GameNetBase.getNet<YearGiftNet> ().OneGetBuddyGift (delegate(int num, List<AwardData> awards) {

				YearGiftModel.inst.buddyRedGifts.Clear ();

				(ParentView as YearGiftView).ShowShowGift (ShowType, num, null, awards);

				(ParentView as YearGiftView).RefreshBuddyGift (null);

				SetLeftTimeShow ();

			});

		} else {

			GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get ("YG_one_get_not"));

		}

	}



	void OnClickSendGift (GameObject arg0)

	{

		(ParentView as YearGiftView).ShowSendGift (ShowType);

	}





	void InitItem (object[] args)

	{

		int index = (int)args [0];



		YGGiftWidget gift = (ParentView as YearGiftView).GetWidgets<YGGiftWidget> (tGift, fGiftsList.transform);



		// index is supplied by the scroll view and lies within the count passed to reLoad.
		gift.InitGift (ShowType, gift.transform, lGiftsData[index]);



		// Recording the node lets the scroll view later hand this GameObject to UpdateItem for
		// reuse.
		fGiftsList.nodeList [index] = gift.gameObject;

	}



	void UpdateItem (object[] args)

	{

		int index = (int)args [0];

		GameObject gift = (GameObject)args [1];



		YGGiftWidget gWidget = gift.GetComponent<YGGiftWidget> ();

		gWidget.InitGift (ShowType, gWidget.transform, lGiftsData[index]);

	}



	public void InitView (GiftType type)

	{

		ShowType = type;

		// lGiftsData refers to the model's own list, so removals and clears made elsewhere appear
		// only after the next InitView reloads the count.
		fGiftsList.cleanAll ();

		switch (ShowType) {

		case GiftType.ArmyGift:

			lGiftsData = YearGiftModel.inst.armyRedGifts;

			SetLeftTimeShow ();

			break;

		case GiftType.BuddyGift:

			lGiftsData = YearGiftModel.inst.buddyRedGifts;

			SetLeftTimeShow ();

			break;

		}

		fGiftsList.reLoad (lGiftsData.Count);

	}

	

	public void SetLeftTimeShow ()

	{

		switch (ShowType) {

		case GiftType.ArmyGift:

			// Remaining equals the limit minus the number already taken; with a limit of 10 and 3
			// taken, the label shows "7".
			lLeftTime.text = Lang.get("YG_today_army_gift_left_time", (YearGiftModel.inst.armyLimitCfg.canGetCountLimit-YearGiftModel.inst.haveGetArmyCount).ToString());

			break;

		case GiftType.BuddyGift:

			lLeftTime.text = Lang.get("YG_today_buddy_gift_left_time",(YearGiftModel.inst.buddyLimitCfg.canGetCountLimit-YearGiftModel.inst.haveGetBuddyCount).ToString());

			break;

		}

	}



	/// <summary>
	/// Redraws the remaining count whenever the send-success event fires.
	/// </summary>
	private void OnSendGiftSuc (params object[] args)

	{

		SetLeftTimeShow ();

	}

}
