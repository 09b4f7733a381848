/*
 * Sends a purchase request for an item in an activity and passes the raw reply once to the
 * callback saved by Buy, clearing it afterward.
 */
using Lorbebex;


public class ConsumeBuyNet : GameNetBase {

	CallBack<ErlKVMessage> call;


	/// <summary>
	/// 购买
	/// </summary>
	/// <param name="sid">sid.</param>
	public void Buy(int aid,int sid,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/buy");
		msg.addValue("active_sid", new ErlInt(aid));
		msg.addValue("sid", new ErlInt(sid));
		Access(msg);
	}
	
	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}
	
}
