/// <summary>
/// Queries and buys skill points; each request stores its callback. Read parses the reply's msg as
/// an int for the query. For the purchase, an ok reply calls UserInfoModel.inst.RevertBuySkillPoint
/// before the callback. Read then clears both callbacks.
/// </summary>
public class BuySkillPointNet:GameNetBase {

	private CallBack<int> mCallback1;
	private CallBack mCallback2;

	public void GetBuyPoint(CallBack<int> callback) {
		mCallback1 = callback;
		ErlKVMessage kv=new ErlKVMessage("/sgame/storage/get_buy_skill_point");
		Access(kv);
	}

	public void BuyPoint(CallBack callback) {
		mCallback2 = callback;
		ErlKVMessage kv=new ErlKVMessage("/sgame/storage/buy_skill_point");
		Access(kv);
	}

	public override void Read(ErlKVMessage message) {
		if(mCallback1!=null){
			ErlType arr=message.getValue("msg").As<ErlType>();
			mCallback1(int.Parse(arr.getValueString()));
		}
		mCallback1 = null;
		if(mCallback2!=null){
			ErlType arr=message.getValue("msg").As<ErlType>();
			if(arr.getValueString().Equals("ok"))
			{
				UserInfoModel.inst.RevertBuySkillPoint();
				mCallback2();
			}
		}
		mCallback2 = null;
	}
}
