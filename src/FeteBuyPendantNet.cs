/*
 * Asks the server to buy one statue pendant, sent as strap_id. RequsetBuyPendant stores the
 * callback, packs the temple, statue and pendant ids (parsed from strings to ints) and the
 * purchase type, then sends the message. Read runs the stored callback only when the reply's msg
 * value is the string ok.
 */
using System;
using System.Collections.Generic;


public class FeteBuyPendantNet : GameNetBase
{
    private CallBack mCallBack;

    public FeteBuyPendantNet()
    {
        ReconnectAutoAccessList = new HashSet<string>();
    }

    public void RequsetBuyPendant(string templeId, string statueId, string pendantId, int type,CallBack callBack)
    {
        mCallBack = callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/sacrifice/buy_statue_strap");
        msg.addValue("temple_id", new ErlInt(Utils.StrToInt(templeId)));
        msg.addValue("statue_id", new ErlInt(Utils.StrToInt(statueId)));
        msg.addValue("strap_id", new ErlInt(Utils.StrToInt(pendantId)));
        msg.addValue("type", new ErlInt(type));
        this.Access(msg);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        ErlType msgType = msg.getValue("msg");
        if (msgType.getValueString().Equals("ok"))
        {
            if (mCallBack != null) mCallBack();
        }
    }
}
