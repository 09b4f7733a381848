/*
 * Loads and reports tutorial-guide progress. GetInfo stores one callback, which Read fires with
 * the reply's msg array converted into a list of id strings. InitData applies the same conversion
 * to an array the caller already has. The finish methods send ids and pass any reply handler
 * straight to Access.
 */
using System.Collections.Generic;

public class GuideNet : GameNetBase
{
    public GuideNet()
    {
        ReconnectAutoAccessList = new System.Collections.Generic.HashSet<string>()
        {
            "/sgame/guide/finish_guide"
        };//重连后需要重新跑的协议
    }

    private CallBack<List<string>> mCallBack;
    public void GetInfo(CallBack<List<string>> call)
    {
        mCallBack = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/guide/get_guide");
        Access(msg);
    }

    public void BIFinish(string guideid)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guide/bi_finish_guide");
        msg.addValue("sid", new ErlString(guideid));
        Access(msg);
    }

    public void Finish(string id,string bi,CallBack<ErlKVMessage> call=null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guide/finish_guide");

        // An empty id or bi omits that key, so with both empty the path is sent with no values.
        if (!string.IsNullOrEmpty(id)) msg.addValue("sid", new ErlString(id));
        if (!string.IsNullOrEmpty(bi)) msg.addValue("bi_sid", new ErlString(bi));

        Access(msg, call);
    }

    //后台测试要求 上传引导是必发的，需要同时确保同步与BI
    public void FinishGuides(string ids, CallBack<ErlKVMessage> call = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/guide/finish_guide");

        // The whole ids string is sent as one sid value, with no splitting here.
        if (!string.IsNullOrEmpty(ids)) msg.addValue("sid", new ErlString(ids));

        Access(msg, call);
    }

    public override void Read(ErlKVMessage message)
    {
        // Read does nothing unless a GetInfo call is pending, and it clears the callback after one
        // use. The direct cast throws if msg is not an ErlArray.
        if (mCallBack != null)
        {
            ErlArray erlArray = (ErlArray)message.getValue("msg");
            mCallBack(GetFinishList(erlArray));
            mCallBack = null;
        }
    }

    public void InitData(ErlArray msg, CallBack<List<string>> call)
    {
        // A null array returns without calling call, while an empty array calls it with an empty
        // list.
        if (msg == null) return;

        call(GetFinishList(msg));
        return;
    }

    List<string> GetFinishList(ErlArray arr)
    {
        List<string> ids = new List<string>();
        // A null or empty array yields an empty list, never null.
        if (arr != null && arr.Value.Length != 0)
        {
            for (int i = 0; i < arr.Value.Length; i++)
            {
                ids.Add(arr.Value[i].getValueString());
            }
        }

        return ids;
    }
}
