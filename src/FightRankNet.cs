/*
 * Requests a role ranking of the given type and passes the raw reply once to the callback saved by
 * GetRank.
 */
using Lorbebex;


public class FightRankNet : GameNetBase {
	
	CallBack<ErlKVMessage> call;
	

	public void GetRank(int type,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/rank/get_role_rank");
		
		msg.addValue("type", new ErlInt(type));
		
		Access(msg);
	}
	
	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}
	
}
