/*
 * Fetches month-card state and claims a card's daily award. GetCard stores a callback that Read
 * runs once with the parsed result; GetCardAward gives its callback straight to Access.
 * ReadGetInfo builds card entries from config, marks the bought cards from the reply, updates the
 * recharge model's buy state and returns a list of at most two cards chosen by cost.
 */
using System.Collections.Generic;
using System;
using Lorbebex;


public class MonthCardNet : GameNetBase {

	CallBack<BetterList<MonthCardData>> fCall;


	/// <summary>
	/// 领取月卡数据
	/// </summary>
	public void GetCard(CallBack<BetterList<MonthCardData>> callBack) {
		
		fCall = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/month_card_port/get_month");
		Access(msg);
	}


	public void GetCardAward(string sid, CallBack<ErlKVMessage> callBack) {
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/month_card_port/get_daily_award");
		msg.addValue("item", new ErlString(sid));
		Access(msg, callBack);
	}
	
	public override void Read(ErlKVMessage msg) {
		if (fCall != null) {
			fCall(ReadGetInfo(msg));
			fCall=null;
		}
	}



	BetterList<MonthCardData> ReadGetInfo(ErlKVMessage msg){

		BetterList<MonthCardData> bGet=new BetterList<MonthCardData>();
		
		BetterList<MonthCardData> returnData = new BetterList<MonthCardData>();

		Dictionary<int,MonthCardData> tmpDic=new Dictionary<int, MonthCardData>();

		var monthConfig=GameConfig.getConfig<MonthCardConfig>();
		foreach (var item in monthConfig) {
			MonthCardConfig config = item.Value as MonthCardConfig;
			// Only configs for four listed platforms become entries. The first two of them seed
			// the returned list before any reply data is applied.
			if(config.platform.Equals("onestore")||config.platform.Equals("ios")||config.platform.Equals("GooglePlay")||config.platform.Equals("DenaStore")){
				MonthCardData mcd=new MonthCardData(config);
				bGet.Add(mcd);
				if(returnData.size<2)returnData.Add(mcd);
			}
		}

		if (msg.Cmd.Equals("r_ok")) {
			
			// A string reply means no card is bought, so the buy state is reset to false and the
			// buy time to -1.
			if (msg.getValue("msg") is ErlString) {
				ErlString erl = (ErlString)msg.getValue("msg");
				Log.l (erl.getValueString ());

				ReChargeModel.Inst.monthIsBuy=false;
				ReChargeModel.Inst.monthBuyTime=-1;

			} else if (msg.getValue ("msg") is ErlArray) {
				ErlArray arr = (ErlArray)msg.getValue ("msg");

				for (int i=0; i<arr.Value.Length; i++) {

					// Each entry is [card id, time, claimed flag]. The flag goes through
					// bool.Parse, so it must read true or false.
					ErlArray erlArr = (ErlArray)arr.Value[i];

					string id=erlArr.Value[0].getValueString();
					long getTime=Utils.StrToLong(erlArr.Value[1].getValueString());
					bool isGet = bool.Parse(erlArr.Value[2].getValueString());

					// With several entries, the model keeps the last entry's time, cast to int.
					ReChargeModel.Inst.monthIsBuy=true;
					ReChargeModel.Inst.monthBuyTime=(int)getTime;

					MonthCardConfig cardConfig=GameConfig.get<MonthCardConfig>(id);

					for(int j=0;j<bGet.size;j++){
						if(bGet[j].baseData.id == id){
							bGet[j].time=getTime;
							bGet[j].isGet=isGet;
							bGet[j].isBuy=true;
							// A card with cost 30 goes to slot 0 and any other cost to slot 1. The
							// first card of each cost keeps its slot, unless a later card of the
							// same cost is claimed while the kept card is not. For example, an
							// unclaimed card followed by a claimed card of equal cost leaves the
							// claimed card in the slot.
							if(!tmpDic.ContainsKey(cardConfig.cost)){
								tmpDic.Add(cardConfig.cost,bGet[j]);
								if(cardConfig.cost == 30 )returnData[0]=bGet[j];
								else returnData[1]=bGet[j];
							}else if(isGet&&!tmpDic[cardConfig.cost].isGet){
								tmpDic[cardConfig.cost]=bGet[j];
								if(cardConfig.cost == 30 )returnData[0]=bGet[j];
								else returnData[1]=bGet[j];
							}

							break;
						}
					}

				}
			}


		} else {
			Log.l ("服务器错误");
		}

		if(returnData!=null)for(int i=0;i<returnData.size;i++){
			Log.l("月卡"+returnData[i].baseData.id+"   "+returnData[i].isBuy.ToString());
		}

		return returnData;
	}
	
}
