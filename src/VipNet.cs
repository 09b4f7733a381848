/*
 * Sends VIP gift purchase requests through the base Access call: one fetches purchase state, and
 * one buys the gift with sid.
 */
using UnityEngine;

public class VipNet : GameNetBase {
	public void GetVipGiftBuy (CallBack<ErlKVMessage> callBack)
	{
		ErlKVMessage kvmsg = new ErlKVMessage("/sgame/vip/vip_buy/get");
		Access(kvmsg, callBack);
	}

	public void VipGiftBuy (int sid, CallBack<ErlKVMessage> callBack)
	{
		ErlKVMessage kvmsg = new ErlKVMessage("/sgame/vip/vip_buy");
		kvmsg.addValue("sid", new ErlInt(sid));
		Access(kvmsg, callBack);
	}
}
