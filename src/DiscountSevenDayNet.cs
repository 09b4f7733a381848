/*
 * Handles purchases and the info request for a seven-day discount activity. DoBuyGoods and
 * DiscountSevendayFunBuy send different buy messages, but both set the mode to buy and store a
 * callback; GetInfo sets the mode to info. Read branches on that mode. A buy reply becomes either
 * a tip or an award list. An info reply is parsed into an ActivityData, whose goods table
 * ReadDiscountSevenAct builds, and is stored in the activity model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lorbebex;

public class DiscountSevenDayNet : GameNetBase
{
	/// <summary>
	/// Receives the parsed awards of a successful buy. Read sets it to null after its switch.
	/// </summary>
	private CallBack<List<AwardData>> mCallback;

	private  enum mEnum{
		buy,
		getInfo
	}
	/// <summary>
	/// Tells Read which kind of request the next reply belongs to. Only the latest call's mode is
	/// kept.
	/// </summary>
	private mEnum mType;


	public void DoBuyGoods(int actId, int goodsId,int dayIndex, CallBack<List<AwardData>> _callback){
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/seven_day_discount_buy");
		msg.addValue("active_sid", new ErlInt(actId));
		msg.addValue("sid", new ErlInt(goodsId));
		msg.addValue("day", new ErlInt(dayIndex));
		Access(msg);
		
		mCallback = _callback;
		mType = mEnum.buy;
	}

	//7天狂欢
	public void DiscountSevendayFunBuy(int goodsId,int dayIndex, CallBack<List<AwardData>> _callback){
		ErlKVMessage msg = new ErlKVMessage("/sgame/discount_bag/award_discount_bag");
		msg.addValue("sid", new ErlInt(goodsId));
		msg.addValue("day", new ErlInt(dayIndex));
		Access(msg);
		
		mCallback = _callback;
		mType = mEnum.buy;
	}

	public void GetInfo(){
		mType = mEnum.getInfo;
		ErlKVMessage msg = new ErlKVMessage("/sgame/discount_bag/get_discount_bag_info");
		Access(msg);
	}

	public override void Read(ErlKVMessage msg)
	{	
		base.Read(msg);
		// The msg value is either a status string or, on a successful buy, an array of awards.
		ErlType ret = msg.getValue("msg");

		switch(mType){
		case mEnum.buy:{
			// Each known status string maps to a localized small tip. A reply that matches none of
			// them and is not an array shows no tip and runs no callback.
			if(ret.getValueString().Equals("no_active")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("Activity_Close"),Vector3.zero);
			}else if(ret.getValueString().Equals("input_error")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("input_error"),Vector3.zero);
			}else if(ret.getValueString().Equals("not_open")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("notOpenCantBuy"),Vector3.zero);
			}else if(ret.getValueString().Equals("not_prop")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("dateError"),Vector3.zero);
			}else if(ret.getValueString().Equals("condition_limit")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("moneyOrRmbNotEnough"),Vector3.zero);
			}else if(ret.getValueString().Equals("not_open")){
				GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("discountsevenday_notOpen"),Vector3.zero);
			}else if(ret is ErlArray){

				ErlArray erlarr = ret as ErlArray;
				var list = new List<AwardData>();
				for(int i=0;i<erlarr.Value.Length;i++){
					list.Add(new AwardData(erlarr.Value[i] as ErlArray));
				}
				mCallback(list);

			}
			break;}
		case mEnum.getInfo:{
			// msg should be a list whose first element is the activity record. If that element is
			// not an array, the cast throws and the whole msg is used as the record.
			ErlArray erlArr = msg.getValue("msg") as ErlArray;
			
			// An empty list changes nothing and returns before the callback field is cleared.
			if(erlArr.Value.Length<1)return;
			ErlArray firstArr;
			try {
				firstArr = (ErlArray)erlArr.Value [0];
			}catch{
				Log.warning("异常处理");
				firstArr =erlArr;
			}
			ActivityData data = new ActivityData ();
			data.id = Utils.StrToInt (firstArr.Value [0].getValueString ());
			// Field 1 may hold an icon and a reference id joined by a comma. For example, "a,5"
			// gives tipIcon "a" and refId 5.
			if (firstArr.Value [1].getValueString ().Contains (",")) {
				string[] strs =firstArr.Value [1].getValueString ().Split (',');
				data.tipIcon = strs[0];
				data.refId = Utils.StrToInt (strs[1]);
			} else {
				data.tipIcon = firstArr.Value [1].getValueString ();
			}
			data.headIcon = firstArr.Value [2].getValueString ();
			
			
			// Field 2 may add role details after '^' as parts separated by '+'. Part 0 is the role
			// id, part 2 the name, part 3 the star and part 4 the description; part 1 is not read.
			string[] names = data.headIcon.Split ('^');
			if (names.Length > 1) {
				data.headIcon = names[0];
				names = names[1].Split('+');
				if(names.Length >0)data.gmRoleId = names[0];
				if(names.Length >2)data.gmRoleName = names[2];
				if(names.Length >3)data.gmRoleStar = names[3].ToInt();
				if(names.Length >4)data.gmRoleDesc = names[4];
			}
			
			data.sort = Utils.StrToInt (firstArr.Value [3].getValueString ());
			data.type = firstArr.Value [4].getValueString ();
			data.name = firstArr.Value [5].getValueString ();
			
			
			// A name containing '^' splits into the shown name and a jump spec separated by '+'.
			// The number of parts decides which main-screen fields come from the spec and which
			// fall back to the activity's own name or head icon.
			if (data.name.Contains("^")) {
				string[] infos =data.name.Split ('^');
				if (infos.Length > 0) {
					data.name = infos[0];
					string[] tos = infos [1].Split ('+');
					// With four or more parts, for example "x+y+z+1", a fourth part of "1" turns
					// the effect flag on.
					if (tos.Length >= 4) {
						ActivityModel.inst.MainShows.Add(new MainActivityShow(){
							id = data.id.ToString(), toId = tos[0], name = tos[1], icon = tos[2], effect = tos[3].Equals("1")
						});
					} else if(tos.Length == 3) {
						ActivityModel.inst.MainShows.Add(new MainActivityShow() {
							id = data.id.ToString(), toId = tos[0], name = tos[1], icon = tos[2]
						});
					} else if(tos.Length == 2) {
						ActivityModel.inst.MainShows.Add(new MainActivityShow() {
							id = data.id.ToString(), toId = tos[0], name = tos[1], icon = data.headIcon
						});
					} else {
						// With a single part, the whole text after '^' becomes the jump target.
						ActivityModel.inst.MainShows.Add(new MainActivityShow() {
							id = data.id.ToString(), toId = infos[1], name = data.name, icon = data.headIcon
						});
					}
				}
			}
			
			// Field 6 is an array of four times, read in order as start, operation, get and result
			// time.
			ErlArray eArr = (ErlArray)firstArr.Value [6];
			data.startTime = Utils.StrToLong (eArr.Value [0].getValueString ());
			data.operationTime = Utils.StrToLong (eArr.Value [1].getValueString ());
			data.getTime = Utils.StrToLong (eArr.Value [2].getValueString ());
			data.getResultTime = Utils.StrToLong (eArr.Value [3].getValueString ());
			data.desc = firstArr.Value [7].getValueString ();
			// The config is looked up by type for every type except active_wish.
			if (data.type != "active_wish") {
				data.baseData = GameConfig.get<ActivityConfig> (data.type);
			}
			bool isAssist = false;
			ErlArray erlarr = null;
			erlarr = firstArr.Value [8] as ErlArray;
			// The goods table needs both field 8, which holds the goods definitions, and the whole
			// reply list, whose second element carries the purchase counts.
			data.obj=ReadDiscountSevenAct(erlarr,erlArr);
			// The red-point check receives the data only after obj has been filled in.
			data.isGet=ActivityModel.inst.CheckDiscountSevendayRedPoint(data);
			
			if (isAssist) {
				if (ActivityModel.inst.auxiliaryActHash.ContainsKey(data.type))
					ActivityModel.inst.auxiliaryActHash [data.type] = data;
				else
					ActivityModel.inst.auxiliaryActHash.Add (data.type, data);
			} else {
				// The record replaces any earlier record with the same id, so repeated info
				// replies keep one entry per activity.
				if (ActivityModel.inst.activityHash.ContainsKey(data.id))
					ActivityModel.inst.activityHash [data.id] = data;
				else
					ActivityModel.inst.activityHash.Add (data.id, data);
			}
			break;}
		}
		mCallback = null;
	}


	/// <summary>
	/// Builds the goods table in two passes. The first pass adds every goods entry from the
	/// definitions, keyed by the day and index strings joined together. The second pass sets
	/// purchase counts from the second element of the top list, matched by the same key.
	/// </summary>
	DiscountSevenDayData ReadDiscountSevenAct(ErlArray detailData,ErlArray topData){
		
		var discountData = new DiscountSevenDayData();
		discountData.list = new Dictionary<string, DiscountSevenGoodsData>();
		ErlArray erlarray = detailData;
		// Each definition entry is [day sid, index, price list, awards, jump].
		for (int i = 0; i < erlarray.Value.Length; i++) {
			ErlArray array = erlarray.Value[i] as ErlArray;
			int sid = Utils.StrToInt (array.Value [0].getValueString ());
			int index = Utils.StrToInt (array.Value [1].getValueString ());
			
			ErlArray priceArr = array.Value[2] as ErlArray;
			AwardData[] awards = readAwardArr (array.Value [3] as ErlArray);
			DiscountSevenGoodsData goodsData = new DiscountSevenGoodsData ();
			goodsData.awardData = awards;
			goodsData.index = index;
			goodsData.dayIndex=sid;
			goodsData.jump=array.Value[4].getValueString();
			// Each price entry is tagged by its first element. A currency tag gives the current
			// and old price, vip_level gives a level limit and times gives the total count; any
			// other tag is ignored.
			for (int j = 0; j < priceArr.Value.Length; j++) {
				ErlArray pArr = priceArr.Value [j] as ErlArray;
				string type=pArr.Value[0].getValueString();
				
				if (type.Equals ("rmb") ||
				    type.Equals ("role_money") ||
				    type.Equals ("guard_money") ||
				    type.Equals ("arena_money")||
				    type.Equals ("nebula")||
				    type.Equals("army_money")||
				    type.Equals ("arena_some_money")
				    ) {

					goodsData.priceType = type;
					goodsData.nowPrice = Utils.StrToInt (pArr.Value [1].getValueString ());
					goodsData.oldPrice = Utils.StrToInt (pArr.Value [2].getValueString ());
				} else if (type.Equals ("vip_level")) {
					goodsData.vipLvLimt = Utils.StrToInt (pArr.Value [1].getValueString ());
				} else if (type.Equals ("times")) {
					goodsData.sumCount = Utils.StrToInt (pArr.Value [1].getValueString ());
				}
			}
			// The key joins day and index with no separator, so day 1 and index 2 give "12". Add
			// throws if the same key arrives twice.
			discountData.list.Add (sid+""+index, goodsData);
			// keyList groups the index strings under each day string, in the order they arrive.
			if (!discountData.keyList.ContainsKey (sid + "")) {
				List<string> keylist = new List<string> ();
				keylist.Add (index + "");
				discountData.keyList.Add (sid + "", keylist);
			} else {
				discountData.keyList [sid + ""].Add (index + "");
			}
		}
		// Each purchase entry is [[day, index], count]. The indexer throws if the key has no goods
		// entry from the first pass.
		erlarray = topData.Value [1] as ErlArray;
		for (int i = 0; i < erlarray.Value.Length; i++) {
			ErlArray array = erlarray.Value [i] as ErlArray;
			ErlArray keyArr = array.Value [0] as ErlArray;
			int sid = Utils.StrToInt (keyArr.Value [0].getValueString ());
			int index = Utils.StrToInt (keyArr.Value [1].getValueString ());
			int count = Utils.StrToInt (array.Value [1].getValueString ());
			string key = sid + "" + index;

			discountData.list [key].purchasedCount = count;
		}
		return discountData;
	}
	
	/// <summary>
	/// Turns each element of the array into one AwardData, keeping the order.
	/// </summary>
	AwardData[] readAwardArr(ErlArray erlArr)
	{
		var arr = new BetterList<AwardData>();
		for (int i = 0; i < erlArr.Value.Length; i++)
		{
			ErlArray event_award = (ErlArray)erlArr.Value[i];
			var ed = readAward(event_award);
			arr.Add(ed);
		}
		return arr.ToArray();
	}
	AwardData readAward(ErlArray erlArr)
	{
		return new AwardData(erlArr);
	}



}
