/// <summary>
/// Sends an active_port get request with the activity and sid, passing the raw reply to callBack.
/// </summary>
public class TotalCashNet : GameNetBase
{

    public void Get(int aid, int sid, CallBack<ErlKVMessage> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get");
        msg.addValue("active_sid", new ErlInt(aid));
        msg.addValue("sid", new ErlInt(sid));
        Access(msg, callBack);


    }
}
