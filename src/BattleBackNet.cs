/// <summary>
/// Fetches a stored battle log by its uid. When a callback is pending, it unpacks the reply's byte
/// payload into a new message with LorbebexKVMsgUtils.ParseMessage, logs it and passes that parsed
/// message to the callback.
/// </summary>
public class BattleBackNet : GameNetBase
{	
	public BattleBackNet ()
	{
		
	}

	private CallBack<ErlKVMessage> mCall;

	public void GetLogInfo(string logId, CallBack<ErlKVMessage> call)
	{
		mCall = call;
		var message = new ErlKVMessage ("/sgame/battle_log/show");
		message.addValue ("uid", new ErlString (logId));
		Access (message);
	}

	public override void Read (ErlKVMessage msg)
	{
		base.Read(msg);
		if (mCall != null)
		{
			var logMessage = LorbebexKVMsgUtils.ParseMessage (((ErlByteArray)msg.getValue ("msg")).Value.toArray ());
			Log.l ("BattleRecordsNet Receive Format Msg", logMessage.getLogStr());

			mCall (logMessage);
		}
	}
}
