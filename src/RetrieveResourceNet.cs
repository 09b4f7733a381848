/// <summary>
/// Requests recovery info and claims, and writes the info reply into RetrieveResourceModel.inst. On
/// r_ok, a string msg marks the feature closed. A non-empty array [time, [grade, multiple], claimed
/// types] replaces the claimed set, sets isopen and dispatches the timing event that starts the
/// controller's countdown; an empty array leaves the model untouched, and a repeated claimed type
/// makes Dictionary.Add throw. getawards stores its callback in the shared call field, so a second
/// claim made before the first reply arrives replaces it. A string claim reply shows the tip found
/// under "Find_Resources_" plus its content, and an array reply invokes call with true.
/// </summary>
public class RetrieveResourceNet : GameNetBase
{
    public CallBack<object> call;
    public RetrieveResourceModel Model;
    /// <summary>
    /// 获取玩家资源找回信息
    /// </summary>
    public void getinfo()
    {
        ErlKVMessage message = new ErlKVMessage("/sgame/resource_recovery/get_resource_recovery_info");
        Access(message, getinfo);
    }

    /// <summary>
    /// 领取资源找回
    /// </summary>
    public void getawards(string type, CallBack<object> call)
    {
        ErlKVMessage message = new ErlKVMessage("/sgame/resource_recovery/get_resource_recovery_award");
        message.addValue("type", new ErlString(type));
        Access(message, getawards);
        this.call = call;
    }

    void getinfo(ErlKVMessage msg)
    {
        Model = RetrieveResourceModel.inst;
        if (msg.Cmd == "r_ok")
        {
            ErlType sData = msg.getValue("msg");
            if (sData is ErlString)
            {

                Model.isopen = false;
            }
            else if(sData is ErlArray)
            {
                ErlArray sInfo = msg.getValue("msg") as ErlArray;
                int i = 0;
                if (sInfo.Value.Length == 0)
                    return;

                RetrieveResourceModel.inst.time = sInfo.Value[i++].getValueString().ToLong();
                ErlArray grade = sInfo.Value[i++] as ErlArray;
                RetrieveResourceModel.inst.usergrade = grade.Value[0].getValueString().ToInt();
                RetrieveResourceModel.inst.awardsmultiple = grade.Value[1].getValueString().ToInt();
                ErlArray awardsedtype = sInfo.Value[i++] as ErlArray;
                RetrieveResourceModel.inst.awardsedtypedic.Clear();
                for(var j = 0; j < awardsedtype.Value.Length; j++)
                {
                    RetrieveResourceModel.inst.awardsedtypedic.Add(awardsedtype.Value[j].getValueString(), awardsedtype.Value[j].getValueString());
                }

                Model.isopen = true;
                GlobalEvent.dispatch(eEventName.RetrieverResourceTiming);
            }
        }
        else
        {
            Log.error("The server sends a data exception in RetrieveResourceNet");
        }
    }

    void getawards(ErlKVMessage msg)
    {

        if(msg.Cmd == "r_ok")
        {
            ErlType sData = msg.getValue("msg");
            if (sData is ErlString)
            {
                ErlString sContent = msg.getValue("msg") as ErlString;
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Find_Resources_" + sContent.getValueString()));
            }
            if (sData is ErlArray)
            {
                call.Invoke(true);
            }
        }
    }
}
