/*
 * Hooks the honour war box draw into the shared small lottery base, with data from HonourWarModel
 * and rules from HWBoxRuleConfig.
 */
using UnityEngine;
using System.Collections.Generic;

public class HonourWarBoxView : CommonSmallLottery
{
	public override SmallLotteryData GetLotteryData ()
	{
		return HonourWarModel.inst.LotteryData;
	}

	public override Dictionary<string, ConfigData> GetRuleConfig ()
	{
		return Config.getConfig <HWBoxRuleConfig>();
	}

	public override void OnBeginClick (GameObject go)
	{
		base.OnBeginClick (go);

		if (mIsStart || !mIsCanClick)
			return;

		// The spin starts only once the server replies, and the reply also lowers the shown box
		// count by one.
		GameNetBase.getNet<HonourWarNet> ().OnOpenBox ((object o) => {
			Log.l ("抽奖结果",mData.BoxTruelyId);
			mCurTime = mTime1;
			mPassItemCount = 0;
			ChangeItemState (mCurIndex);
			mIsStart = true;
			mIsCanClick = false;

			mData.BoxCount --;
			mBoxCount.setText (mData.BoxCount.ToString ());
			GlobalEvent.dispatch (eEventName.HonourWarBoxCounyRefresh);
		});
	}
}
