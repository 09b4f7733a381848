/*
 * Each instance is one gift row. InitGift stores the type and data, fills the title and count
 * labels, and wires the background button. A click claims that gift by id through YearGiftNet and
 * hands the reply to the parent YearGiftView, which shows the result and reloads the list.
 */
using UnityEngine;


using System.Collections.Generic;

using Lorbebex;



public class YGGiftWidget : BaseViewWidgets

{

	public GiftType type;

	public RedGiftData rData;

	public void InitGift (GiftType type, Transform item, RedGiftData data)

	{

		this.type = type;

		this.rData = data;



        FUILabel labelName = find<FUILabel>(transform, "Title");

		labelName.text = Lang.get ("YG_gift_title", rData.nickName);



        FUILabel labelCount = find<FUILabel>(transform, "Count");

		labelCount.text = Lang.get ("YG_gift_count", rData.count.ToString());



        FUIButton btn = find<FUIButton>(transform, "Bg");

		btn.OnClickCallback = OnClickGift;

	}



	void OnClickGift (GameObject arg0)

	{

		switch (type) {

		case GiftType.ArmyGift:

			// Army gifts can be claimed only while under the daily limit; with a limit of 5 and 5
			// taken, a tip appears instead. The reply's count is added to the taken total before
			// the result is shown.
			if (YearGiftModel.inst.armyLimitCfg.canGetCountLimit > YearGiftModel.inst.haveGetArmyCount) {

				GameNetBase.getNet<YearGiftNet> ().GetArmyGift (rData.id, delegate(int iNum, string sBless, List<AwardData> lAwards) {

					YearGiftModel.inst.haveGetArmyCount += iNum;

					(ParentView as YearGiftView).ShowShowGift (type, iNum, sBless, lAwards);

                    (ParentView as YearGiftView).RefreshArmyGift(null);

				});

			}else

				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get ("YearGift17"));

			break;

		case GiftType.BuddyGift:

			GameNetBase.getNet<YearGiftNet> ().GetBuddyGift (rData.id, delegate(int iNum, string sBless, List<AwardData> lAwards) {

				// No limit check is made for buddy gifts. On reply the gift is removed from the
				// model by id, so the list reload that follows no longer contains it.
				YearGiftModel.inst.RemoveBuddyRedGifts (rData.id);

				(ParentView as YearGiftView).ShowShowGift (type, iNum, sBless, lAwards);

				(ParentView as YearGiftView).RefreshBuddyGift(null);

			});

			break;

		default:

			Log.error ("红包类型错误");

			break;

		}

	}

}
