/*
 * Requests and parses a lottery activity: claiming point awards, drawing, fetching the draw log
 * and reading the initial activity info into LapaActivityModel.Inst. Each request passes Access a
 * lambda that closes over the caller's callback, so no callback is stored on the instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class LapaActivityNet : GameNetBase
{
	public void GetAward(int activityId, int awardId, CallBack call)
	{
		// Uses the same route and keys as KikiPrankNet.GetPointsAward and sends the award id as
		// "score".
		var kv = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
		kv.addValue("active_sid", new ErlInt(activityId));
		kv.addValue("score", new ErlInt(awardId));
		
		Access(kv, m => ParseGetAward(m, call));
	}
	
	public void LapaLottery(int activityId, CallBack<string> call)
	{
		var kv = new ErlKVMessage("/sgame/active_port/active_lucky_fruit");
		kv.addValue("active_sid", new ErlInt(activityId));
		
		Access(kv, m => ParseLapaLottery(m, call));
	}
	
	public void LotteryLog(int auid, CallBack call)
	{
		var kv = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
		kv.addValue("active_sid", new ErlInt(auid));
		kv.addValue("type", new ErlInt(0));
		
		Access(kv, kvmsg => 
		{
			if (kvmsg.Cmd == "r_ok")
			{
				var array = kvmsg.getValue("msg");
				if (array is ErlArray)
				{
					var list = new List<AwardLogInfo>();
					var data1 = array as ErlArray;
					for (int i = 0; i < data1.Value.Length; i ++)
					{
						var data2 = data1.Value[i] as ErlArray;
						var log = new AwardLogInfo();
						
						int index = 0;
						// Each log row is [unix time, name, type, reward]. Type 1 turns the reward
						// into an item name and count. Type 2 takes a name from the reward's first
						// field and a hero name looked up in RoleConfig by its second field. Other
						// types leave arg1 and arg2 unset.
						log.time = Utils.UnixTimeToDateTime(data2.Value[index ++].getValueString().ToLong());//time
						log.name = data2.Value[index ++].getValueString();
						log.type = data2.Value[index ++].getValueString().ToInt();
						//奖励列表, 第1种是物品列表, 第2种是送英雄, 格式以及第二种如下
						//[["role",英雄id,主角名字]]
						var t = data2.Value[index ++] as ErlArray;
						if (log.type == 1) //物品列表
						{
							var ad = new AwardData(t);
							log.arg1 = GameUtils.GetItemAndResourceName(ad);
							log.arg2 = ad.mCount.ToString();
						}
						else if (log.type == 2) //送英雄
						{
							log.arg1 = t.Value[0].getValueString();
							log.arg2 = GameConfig.@get<RoleConfig>(t.Value[1].getValueString()).name;
						}
						
						list.Add(log);
					}
					// The model's log is replaced only when the reply is an array; other replies
					// log an error and skip the callback.
					LapaActivityModel.Inst.LogInfo.Clear();
					LapaActivityModel.Inst.LogInfo = list;
					if (call != null) call();
				}
				else Log.error("type err");
			}
		});
	}
	
	private void ParseGetAward(ErlKVMessage msg, CallBack call)
	{
		var ret = msg.getValue("msg");
		if (ret is ErlArray)
		{
			// Only array replies clear and refill the point award list and call back; anything
			// else leaves the model untouched and calls nothing.
			LapaActivityModel.Inst.GetPointAward.Clear();
			var array = ret as ErlArray;
			for (int i = 0; i < array.Value.Length; i ++)
			{
				AwardData itemReward = new AwardData(array.Value[i] as ErlArray);
				
				LapaActivityModel.Inst.GetPointAward.Add(itemReward);
			}
			if (call != null) call();
		}
	}

	private void ParseLapaLottery(ErlKVMessage msg, CallBack<string> call)
	{
		var ret = msg.getValue("msg");
		if (ret is ErlArray)
		{
			var info = ret as ErlArray;
			// The reply is [id grid, points, awards]; row i, column j of the grid becomes
			// LotteryId[i, j].
			var ids = info.Value[0] as ErlArray;
			for (int i = 0; i < ids.Value.Length; i ++)
			{
				var idArr = ids.Value[i] as ErlArray;
				for (int j = 0; j < idArr.Value.Length; j ++)
				{
					LapaActivityModel.Inst.LotteryId[i, j] = idArr.Value[j].getValueString();
				}
			}
			LapaActivityModel.Inst.Point = info.Value[1].getValueString().ToInt();
			LapaActivityModel.Inst.LotteryAward.Clear();
			var awards = info.Value[2] as ErlArray;
			for (int i = 0; i < awards.Value.Length; i ++)
			{
				var item = new AwardData(awards.Value[i] as ErlArray);
				LapaActivityModel.Inst.LotteryAward.Add(item);
			}
			// The callback gets "" on success and "1" for any non-array reply; a tip is shown only
			// for "condition_err".
			if (call != null) call("");
		}
		else
		{
			if (ret is ErlString)
				if (ret.getValueString().Equals("condition_err"))
				GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("store_consume_not_enough"));
			if (call != null) call("1");
		}
	}
	
	public void ParseGetInfo(ErlArray arr)
	{
		var awards = (arr.Value[0] as ErlArray).Value[8] as ErlArray;
		var length = awards.Value.Length;
		LapaActivityModel.Inst.PointAward = new LapaPointAwardData[length];
		for (int i = 0; i < length; i ++)
		{
			var item = awards.Value[i] as ErlArray;
			LapaPointAwardData itemReward = default(LapaPointAwardData);
			// The id and the point threshold both come from the first field, so an entry [100,
			// awards] gets id "100" and point 100.
			itemReward.id = item.Value[0].getValueString();
			itemReward.point = item.Value[0].getValueString().ToInt();
			
			var state = item.Value[1] as ErlArray;
			itemReward.award = new List<AwardData>();
			for (int j = 0; j < state.Value.Length; j ++)
			{
				AwardData award = new AwardData(state.Value[j] as ErlArray);
				itemReward.award.Add(award);
			}
			
			LapaActivityModel.Inst.PointAward[i] = itemReward;
		}
		//获取状态
		var info1 = arr.Value[1] as ErlArray;
		// The second element is [current points, claimed award ids]; the claimed set is cleared
		// and refilled with 0 as each value.
		LapaActivityModel.Inst.Point = info1.Value[0].getValueString().ToInt();
		var getArr = info1.Value[1] as ErlArray;
		LapaActivityModel.Inst.HadGetAward.Clear();
		for (int i = 0; i < getArr.Value.Length; i ++)
			LapaActivityModel.Inst.HadGetAward.Add(getArr.Value[i].getValueString(), 0);
	}
}
