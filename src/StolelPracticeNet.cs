/*
 * Sends three activity requests: claiming a score award, fetching the rank list, and recording a
 * combo and point result. Each stores its callback in the shared mCallBack and gives Access a
 * private handler. The handlers call mCallBack only on an "r_ok" reply of the expected shape, and
 * the rank handler first refills StolelPracticeModel.inst.rankList. A later request replaces any
 * callback still pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StolelPracticeNet : GameNetBase
{
	CallBack mCallBack = null;

	public void GetAward(int activityID , int lvSid, CallBack call)
	{
		mCallBack = call;
		ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
		_msg.addValue("active_sid", new ErlInt(activityID));
		_msg.addValue("score", new ErlInt(lvSid));
		Access(_msg, GetAwardCallBack);
	}

	void GetAwardCallBack(ErlKVMessage msg)
	{
		if (msg.Cmd.Equals("r_ok"))
		{
			// The callback fires only when the second reply value is an array; any other content
			// is ignored.
			ErlArray array = msg.Value[1] as ErlArray;
			if (array is ErlArray)
			{
				if (this.mCallBack != null)
					this.mCallBack();
			}
		}
	}

	public void GetRank(int activityID ,  CallBack call)
	{
		this.mCallBack = call;
		ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/get_rank");
		_msg.addValue("active_sid", new ErlInt(activityID));
		this.Access(_msg, this.GetRankCallBack);
	}

	void GetRankCallBack(ErlKVMessage msg)
	{
		if (msg.Cmd.Equals("r_ok"))
		{
			StolelPracticeModel cpm = StolelPracticeModel.inst;
			// The list is cleared before parsing, so a reply without a rank list still fires the
			// callback with an empty list.
			cpm.rankList.Clear();
			ErlArray array = msg.Value[1] as ErlArray;
			if (array.Value[1] is ErlList)
			{
				ErlList meterial = array.Value[1] as ErlList;

				for (int i = 0; i < meterial.Value.Length; i++)
				{
					ErlArray tempArray = meterial.Value[i] as ErlArray;
					SPRankData windSpiritInfo = new SPRankData();
                    // Rank comes from list position, starting at 1. Each row is uid, name, icon,
                    // level, vip and count.
                    windSpiritInfo.rank = i+1;
					windSpiritInfo.Uid = tempArray.Value[0].getValueString();
					windSpiritInfo.name = tempArray.Value[1].getValueString();
					windSpiritInfo.icon = tempArray.Value[2].getValueString();
					windSpiritInfo.lv = tempArray.Value[3].getValueString().toInt();
					windSpiritInfo.vip = tempArray.Value[4].getValueString().toInt();
                    windSpiritInfo.count = tempArray.Value[5].getValueString().toInt();
                    cpm.rankList.Add(windSpiritInfo);
				}
			}
			if (this.mCallBack != null)
				this.mCallBack();
		}
	}


	public void PushToNet(int activityID, int hit, int value, CallBack call)
	{
		this.mCallBack = call;
		ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/seiya_fist_record");
		_msg.addValue("active_sid", new ErlInt(activityID));
		_msg.addValue("combo", new ErlInt(hit));
		_msg.addValue("point", new ErlInt(value));
		this.Access(_msg, this.PushToNetCallBack);
	}

	void PushToNetCallBack(ErlKVMessage msg)
	{
		if (msg.Cmd.Equals("r_ok"))
		{
			// A string in the second value marks a failed record, and the callback is skipped.
			if (!(msg.Value[1] is ErlString))
			{
				if (this.mCallBack != null)
					this.mCallBack();
			}
		}
	}
}
