/*
 * Connects the anniversary gift model to global events. The constructor registers the model and
 * its handlers. Those handlers route incoming gift messages into AnniversaryGiftModel, copy a name
 * into the model once the bag finishes loading, and schedule refresh timers when activity info
 * arrives. SetTimer turns each gift and module period's relative start and length into two
 * countdowns, one to its start and one to its end, and each dispatches a refresh event when it
 * fires. The model's IsSetTimer flag is shared state that keeps the timers from being scheduled
 * twice.
 */
using System.Collections.Generic;

internal class AnniversaryGiftController : BaseController
{
	public AnniversaryGiftController () : base (typeof (AnniversaryGiftView), eEventName.AnniversaryGiftShow, eEventName.AnniversaryGiftClose)
	{
		SetModel<AnniversaryGiftModel> ();
		GlobalEvent.add (eEventName.AnniversaryGiftReceiveMsg, OnReceiveGift, false);
		GlobalEvent.add (eEventName.AnniversaryGiftGetInfo, OnGetInfo, false);
		GlobalEvent.add (eEventName.BagInitComplete, OnRecordArmy, false);
	}

	/// <summary>
	/// args[0] selects the message kind, and args[1] (plus args[2] for rolling tips) carries its
	/// payload; kinds not listed here are ignored.
	/// </summary>
	private void OnReceiveGift (object[] args)
	{
		RedGiftData gift;
		switch ((YearGiftNet.YGMsgType)args [0]) {
		case YearGiftNet.YGMsgType.ReceiveArmyGift:
			gift = (RedGiftData)args [1];
			AnniversaryGiftModel.inst.ReceiveArmyGift (gift);
			break;
		case YearGiftNet.YGMsgType.ReceiveBuddyGift:
			gift = (RedGiftData)args [1];
			AnniversaryGiftModel.inst.ReceiveBuddyGift (gift);
			break;
		case YearGiftNet.YGMsgType.ArmyGiftOver:
			AnniversaryGiftModel.inst.DelArmyGift ((int)args [1]);
			break;
		case YearGiftNet.YGMsgType.RollingTips:
			AnniversaryGiftModel.inst.ReceiveRollingTips ((string)args [1], (List<AwardData>)args [2]);
			break;
		}
	}

	private void OnRecordArmy (object[] args)
	{
		AnniversaryGiftModel.inst.armyName = SociatySystemModel.s_instance.m_sociatyName;
	}

	private void OnGetInfo (params object[] args)
	{
		SetTimer ();
		GlobalEvent.dispatch (eEventName.AnniversaryGiftRefreshActivity);
	}

	//Schedule refreshes for the start and end of every gift and module period
	public void SetTimer ()
	{
		AnniversaryGiftModel model = AnniversaryGiftModel.inst;
		if (model.activityData == null)
			return;
		if (model.systemGiftCfg == null)
			return;
		// Returns early until both activity data and system gift configs are present. The flag is
		// set only at the end, so a call made too early still lets a later call schedule the
		// timers.
		if (model.IsSetTimer)
			return;

		long activityStart = model.activityData.startTime;
		long now = STime.getNowUnixTime ();

		foreach (YGSystemRedGiftCfgData cfg in model.systemGiftCfg) {
			if (cfg == null)
				continue;
			// Offsets are relative to the activity start. Example: activity start 1000,
			// cfg.startTime 600, cfg.time 300 and now 1200 give a start delay of 400 and an end
			// delay of 700. A delay of zero or less means that edge has passed, so no timer is
			// added.
			double delay = cfg.startTime + activityStart - now;
			if (delay > 0d)
				SetTimeout.add ((float)delay, OnTimeToRefreshEffect, true, true);
			delay = cfg.startTime + activityStart + cfg.time - now;
			if (delay > 0d)
				SetTimeout.add ((float)delay, OnTimeToRefreshEffect, true, true);
		}

		AddModuleTimers (model.armyLimitCfgs, activityStart, now);
		AddModuleTimers (model.buddyLimitCfgs, activityStart, now);
		AddModuleTimers (model.AwardBtnLimitCfgs, activityStart, now);
		AddModuleTimers (model.RankBtnLimitCfgs, activityStart, now);

		model.IsSetTimer = true;
	}

	private void AddModuleTimers (List<AGModuleLimitCfg> cfgs, long activityStart, long now)
	{
		foreach (AGModuleLimitCfg cfg in cfgs) {
			if (cfg == null)
				continue;
			double delay = cfg.startTime + activityStart - now;
			if (delay > 0d)
				SetTimeout.add ((float)delay, OnTimeToRefreshModule, true, true);
			delay = cfg.startTime + activityStart + cfg.time - now;
			if (delay > 0d)
				SetTimeout.add ((float)delay, OnTimeToRefreshModule, true, true);
		}
	}

	private void OnTimeToRefreshEffect ()
	{
		GlobalEvent.dispatch (eEventName.AnniversaryGiftRefreshEffect);
	}

	private void OnTimeToRefreshModule ()
	{
		GlobalEvent.dispatch (eEventName.AnniversaryGiftRefreshModule);
	}
}
