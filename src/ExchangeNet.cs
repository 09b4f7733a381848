/*
 * Sends two kinds of exchange request for an activity, each carrying the activity id, item sid and
 * quantity. No callback field is kept here; each callback goes straight to Access with its
 * message, so two exchanges in flight do not overwrite each other's callback.
 */
using Lorbebex;


public class ExchangeNet : GameNetBase {

	/// <summary>
	/// 交换
	/// </summary>
	/// <param name="aid">Aid.</param>
	/// <param name="sid">Sid.</param>
	/// <param name="num">Number.</param>
	public void Exchange(int aid,int sid,int num,CallBack<ErlKVMessage> callBack) {
				
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/exchange");
		msg.addValue("active_sid", new ErlInt(aid) );
		msg.addValue("sid", new ErlInt(sid) );
		msg.addValue("num", new ErlInt(num) );
		Access(msg,callBack);
	}
	
	/// <summary>
	/// 超级神将交换
	/// </summary>
	/// <param name="aid">Aid.</param>
	/// <param name="sid">Sid.</param>
	/// <param name="num">Number.</param>
	public void SuperExchange(int aid,int sid,int num,CallBack<ErlKVMessage> callBack) {
		
		ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/super_draw_exchange");
		msg.addValue("active_sid", new ErlInt(aid) );
		msg.addValue("sid", new ErlInt(sid) );
		msg.addValue("num", new ErlInt(num) );
		Access(msg,callBack);
	}
}
