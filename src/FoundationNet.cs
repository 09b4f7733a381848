/*
 * Handles a growth fund and related welfare requests. fCall belongs to GetGrowth, whose reply Read
 * parses into FoundationData. call belongs to buying and claiming, whose reply Read passes on raw.
 * GetWelfareAward and GetBuyCount skip both fields and give their callback to Access.
 */
using System;
using Lorbebex;


public class FoundationNet : GameNetBase {

	CallBack<FoundationData> fCall;
	CallBack<ErlKVMessage> call;


	/// <summary>
	/// 领取成长基金详情数据
	/// </summary>
	public void GetGrowth(CallBack<FoundationData> callBack) {

		fCall = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_growth_port/get");
		Access(msg);
	}
	

	public void BuyGrowth(CallBack<ErlKVMessage> callBack) {
		
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_growth_port/buy");
		Access(msg);

	}

	public void GetGrowthAward(int sid, CallBack<ErlKVMessage> callBack) {
		
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_growth_port/active_growth_award");
		msg.addValue("sid", new ErlInt(sid));
		Access(msg);
	}

	//领取福利
	public void GetWelfareAward(int aid, int sid, CallBack<ErlKVMessage> callBack) {
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get");
		msg.addValue("active_sid", new ErlInt(aid));
		msg.addValue("sid", new ErlInt(sid));
		Access(msg, callBack);
	}

	//查询福利购买次数
	public void GetBuyCount(CallBack<ErlKVMessage> callBack) {
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_welfare_growth");
		Access(msg, callBack);
	}
	
	/// <summary>
	/// Only one stored callback runs per reply, and fCall takes precedence over call.
	/// </summary>
	public override void Read(ErlKVMessage msg) {
		if (fCall != null) {
			fCall(ReadGetInfo(msg));
			fCall=null;
		}else if (call != null) {
			call(msg);
			call=null;
		}
	}

	/// <summary>
	/// Builds the item list from config before reading the reply, so an error or string reply still
	/// gives the caller every configured item, with none marked as claimed.
	/// </summary>
	FoundationData ReadGetInfo(ErlKVMessage msg){

		FoundationData data=new FoundationData();
		FoundationConfig ms = GameConfig.get<FoundationConfig>("1");
		data.baseData=ms;
		for(int i=0;i<ms.items.Length;i++)
		{
			FoundationItemConfig wd = GameConfig.get<FoundationItemConfig>(ms.items[i]);
			data.ItemList.Add(wd.id,new FoundationDataItem(wd,false));
		}
		if (msg.Cmd.Equals("r_ok")) {
				
			if (msg.getValue("msg") is ErlString) {
				ErlString erl = (ErlString)msg.getValue("msg");
				Log.l (erl.getValueString ());
			} else if (msg.getValue ("msg") is ErlArray) {
				ErlArray skillArr = (ErlArray)msg.getValue ("msg");
				// On success, msg is [claimed sids, buy count, buy flag]. A flag of "0" means not
				// bought and any other value means bought. Claimed sids with no configured item
				// are skipped.
				ErlArray list = (ErlArray)skillArr.Value [0];
				data.buyCount=skillArr.Value[1].getValueString();
				data.isBuy=skillArr.Value[2].getValueString().Equals("0")?false:true;
				for (int i=0; i<list.Value.Length; i++) {
					string sid = list.Value [i].getValueString ();
					if (data.ItemList.ContainsKey(sid))
						data.ItemList[sid].isGet=true;
					
				}
			}

		} else {
			Log.l ("服务器错误");
		}
		return data;
	}
	
}
