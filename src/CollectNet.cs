/*
 * Sends activity reward claims and records of items collected or consumed. Only Get stores a
 * callback for Read to run once. CollectProp stores none, and ConsumeProp passes an empty callback
 * straight to Access.
 */
using Lorbebex;


public class CollectNet : GameNetBase {

	CallBack<ErlKVMessage> call;


	/// <summary>
	/// 领取奖励
	/// </summary>
	/// <param name="sid">sid.</param>
	public void Get(int aid,int sid,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get");
		msg.addValue("active_sid", new ErlInt(aid));
		msg.addValue("sid", new ErlInt(sid));
		Access(msg);
	}


	/// <summary>
	/// 记录获取道具
	/// </summary>
	/// <param name="sid">道具的sid.</param>
	/// <param name="num">获取的数量</param>
	public void CollectProp(int sid, int num) {

		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/collect_prop");
		msg.addValue("prop_sid", new ErlInt(sid));
		msg.addValue("num", new ErlInt(num));
		Access(msg);
	}


	/// <summary>
	/// Unlike Get, this passes its own do-nothing callback to Access and leaves the shared callback
	/// field untouched.
	/// </summary>
	public void ConsumeProp(int sid, int num) {
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/consume_prop");
		msg.addValue("prop_sid", new ErlInt(sid));
		msg.addValue("num", new ErlInt(num));
		Access(msg, (ErlKVMessage m) => {
		});
	}
	
	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}
	
}
