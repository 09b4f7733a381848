/*
 * Sends two kinds of request keyed by a string id. Both share one callback field, which Read runs
 * once and then clears, so only the most recent request's callback is kept.
 */
using Lorbebex;


public class BlessingNet : GameNetBase {

	CallBack<ErlKVMessage> call;
	
	public void getActivePve(string id,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_pve_port/get_active_pve");
		msg.addValue("sid", new ErlString(id));
		Access(msg);
	}
	
	public void getActivePveInfo(string id,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_pve_port/get_active_pve_info");
		msg.addValue("sid", new ErlString(id));
		Access(msg);
	}
	
	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}
	
}
