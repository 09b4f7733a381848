/*
 * Requests the PVE purchase counts and buys one, with both replies going through a single Read
 * handler. Each request stores its callback, and Read invokes whichever callback is set. Read then
 * clears both, so each callback fires for one reply at most.
 */
using System.Collections.Generic;

public class BuyPveNet : GameNetBase {
    private CallBack<Dictionary<string, int>> mCallback1;
    private CallBack<ErlKVMessage> mCallback2;
    public void GetBuyPve(CallBack<Dictionary<string, int>> callback) {
        mCallback1 = callback;
        ErlKVMessage kv = new ErlKVMessage("/sgame/storage/get_buy_pve");
        Access(kv);
    }

    public void BuyPve(CallBack<ErlKVMessage> callback) {
        mCallback2 = callback;
        ErlKVMessage kv = new ErlKVMessage("/sgame/storage/buy_pve");
        Access(kv);
    }

    public override void Read(ErlKVMessage message) {
        if(mCallback1!=null){
            ErlArray arr = message.getValue("msg").As<ErlArray>();
            mCallback1(GetPve(arr));
        }
        mCallback1 = null;
        if (mCallback2 != null) {
            mCallback2.Invoke(message);
        }
        mCallback2 = null;
    }

    public void InitData(ErlArray msg,CallBack<Dictionary<string, int>> callback) 
    {
        // A null array returns without calling the callback.
        if(msg == null) return;
        callback(GetPve(msg));

    }

    /// <summary>
    /// An empty array gives an empty dictionary. Otherwise element 0 is totalNum and element 1 is
    /// buyNum, so ["5","2"] yields totalNum 5 and buyNum 2.
    /// </summary>
    private Dictionary<string, int> GetPve(ErlArray arr)
    {
        Dictionary<string, int> pveNum = new Dictionary<string, int>();
        if (arr.Value.Length != 0)
        {
            pveNum.Add("totalNum", int.Parse(arr.Value[0].getValueString()));
            pveNum.Add("buyNum", int.Parse(arr.Value[1].getValueString()));
        }
        return pveNum;
    }
}
