/*
 * Sends three activity requests, each keyed by the activity id: playing a result, claiming a score
 * award and buying more plays. Access hands each reply, unparsed, to the caller's callback.
 */
using UnityEngine;

public class KikiPrankNet : GameNetBase {
	
	public void CallServerResults(int aid, int result, CallBack<ErlKVMessage> callBack)
	{
		var kv = new ErlKVMessage("/sgame/active_port/get_kiki_award");
		kv.addValue("active_sid", new ErlInt(aid));
		kv.addValue("result", new ErlInt(result));
		
		Access(kv, callBack);
	}
	
	public void GetPointsAward(int aid, int sid, CallBack<ErlKVMessage> callBack)
	{
		var kv = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
		kv.addValue("active_sid", new ErlInt(aid));
		kv.addValue("score", new ErlInt(sid));
		
		Access(kv, callBack);
	}
	
	public void BuyPlayTimes(int aid, CallBack<ErlKVMessage> callBack)
	{
		var kv = new ErlKVMessage("/sgame/active_port/buy_kiki_prop");
		kv.addValue("active_sid", new ErlInt(aid));
		
		Access(kv, callBack);
	}
}
