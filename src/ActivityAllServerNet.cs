
/// <summary>
/// Requests all server-wide activities and, once base.Read has handled the reply, invokes the
/// stored callback without parsing anything itself.
/// </summary>
public class ActivityAllServerNet : GameNetBase
{	
	private enum alltype {
		initAllActivity,
	};
	
	private alltype mType;
	private CallBack mCallBack;

	
	public void InitAllServerActivityData(CallBack _callback){
		mType = alltype.initAllActivity;
		mCallBack = _callback;
		ErlKVMessage kv = new ErlKVMessage("/sgame/server_active_port/get_all_active");
		Access(kv);
	}

	public override void Read(ErlKVMessage msg)
	{
		base.Read(msg);
		switch(mType){
		case alltype.initAllActivity:
            if (mCallBack != null) mCallBack();
			break;	
		}
	}
}
