/*
 * Sets the player's displayed title on the server and loads title state from initial data into
 * TitleModel.inst. OnSetTitle passes ParseSetTitle to Access as the reply handler. ParseSetTitle
 * invokes the stored callback only when the reply command is r_ok and its msg is the string ok.
 */
using UnityEngine;

public class TitleNet : GameNetBase
{
    private CallBack mSetTitleCall;

    public void OnSetTitle(int id, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/achievement/set_title");
        msg.addValue("id", new ErlInt(id));
        mSetTitleCall = call;
        Access(msg, ParseSetTitle);
    }

    public void ReadInitInfo(ErlArray arr)
    {
        var model = TitleModel.inst;
        model.CurShowTitle = arr.Value[0].getValueString();
        if (model.CurShowTitle == null)
            model.CurShowTitle = "";
        ErlArray titlelist = arr.Value[1] as ErlArray;
        model.HadGetTitle.Clear();
        int d = titlelist.Value.Length;
        for (int i = 0; i < d; i++)
        {
            model.HadGetTitle.Add(titlelist.Value[i].getValueString(), 1);
        }
        // InitProp runs after the owned titles are rebuilt, so it sees the complete list.
        model.InitProp();
    }

    private void ParseSetTitle(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
            return;

        var t = msg.getValue("msg");
        if (t is ErlString)
        {
            var type = t.getValueString();
            if (type.Equals("ok"))
            {
                if (mSetTitleCall != null)
                    mSetTitleCall();
            }
        }
    }
}
