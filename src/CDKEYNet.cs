/*
 * Submits a gift code to the server and passes the raw reply once to the caller's callback through
 * Read.
 */
using Lorbebex;


public class CDKEYNet : GameNetBase {

	CallBack<ErlKVMessage> call;



	//请求领取兑换码
	public void getGiftCode(string code,CallBack<ErlKVMessage> callBack) {
		call = callBack;
		ErlKVMessage msg = new ErlKVMessage("/sgame/gift_code/award_gift_code");
		msg.addValue("giftcode", new ErlString(code));
		Access(msg);
	}
	
	public override void Read(ErlKVMessage msg) {
		if (call != null) {
			call(msg);
			call=null;
		}
	}

	
}
