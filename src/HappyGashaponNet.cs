/*
 * Loads the happy gashapon activity settings into HappyGashaponModel.inst and talks to two
 * activity routes: a draw request and a log request. ReadInfo has to run first, because both
 * requests read activityData.id from the model. On an "active_no_active" reply, both requests
 * dispatch the close event and then the main UI show event carrying a SyncUiEvent. Begin ignores
 * every other string reply. Login ignores "type_error" and logs any reply that is not an array.
 */
using System.Collections.Generic;

public class HappyGashaponNet : GameNetBase
{
    /// <summary>
    /// This offset is added to each log entry's type, turning server types 1, 2 and 3 into 3, 4 and
    /// 5, which pick the three egg labels in Login.
    /// </summary>
    int num = 2;

    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        // A null argument leaves the model untouched, and no info event is dispatched.
        if(activityArr == null || data == null) return;
        var model = HappyGashaponModel.inst;
        model.actId = data.id;
        model.activityData = data;
        model.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end time is the start plus operationTime seconds; for example, a 10:00 start with
        // 7200 gives 12:00.
        model.overTime = model.startTime.AddSeconds(data.operationTime);

        var datearr = (ErlArray)activityArr.Value[0];
        model.description = datearr.Value[7].getValueString();

        // Only the first packet is read: its element 0 holds the two cost entries and its element
        // 1 holds the reward tiers.
        var packets = (ErlArray)activityArr.Value[1];
        var packet = (ErlArray)packets.Value[0];
        var propData = (ErlArray)packet.Value[0];
        var woundArr = (ErlArray)packet.Value[1];
        model.range = new string[woundArr.Value.Length];
        for (int i = 0; i < woundArr.Value.Length; i++)
        {
            var wound = (ErlArray)woundArr.Value[i];
            // Each tier becomes a "low-high" label built from its elements 1 and 2, so 1 and 10
            // give "1-10"; element 0 is not used.
            model.range[i] = wound.Value[1].getValueString() + "-" + wound.Value[2].getValueString();
        }

        var consume1 = (ErlArray)propData.Value[0];
        var consume2 = (ErlArray)propData.Value[1];

        // The two cost entries may arrive in either order. Whichever has "prop" as its kind fills
        // the coin fields (kind, item id, amount at index 2), and the other fills the diamond
        // fields, with its amount at index 1.
        if(consume1.Value[0].getValueString() == "prop")
        {
            model.type1 = consume1.Value[0].getValueString();
            model.propId = consume1.Value[1].getValueString();
            model.gashaponCoinConsume = consume1.Value[2].getValueString().ToInt();
            model.type2 = consume2.Value[0].getValueString();
            model.diamondConsume = consume2.Value[1].getValueString().ToInt();
        }
        else
        {
            model.type2 = consume1.Value[0].getValueString();
            model.diamondConsume = consume1.Value[1].getValueString().ToInt();
            model.type1 = consume2.Value[0].getValueString();
            model.propId = consume2.Value[1].getValueString();
            model.gashaponCoinConsume = consume2.Value[2].getValueString().ToInt();
        }
        GlobalEvent.dispatch(eEventName.HappyGashaponGetInfo);
    }
    public void Begin(CallBack<ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_happy_egg");
        msg.addValue("active_sid",new ErlInt(HappyGashaponModel.inst.activityData.id));

        Access(msg, kvmsg =>
        {
            if(kvmsg.Cmd == "r_ok")
            {
                var resp = kvmsg.getValue("msg");
                if(resp.getValueString() == "active_no_active")
                {
                    var sync = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.HappyGashaponClose);
                    GlobalEvent.dispatch(eEventName.MainUIShow,sync);
                    sync.TryFinish();
                }
                else if(resp.getValueString() == "role_money_not_enough")
                {

                }
                else if(resp.getValueString() == "type_error")
                {

                }
                else if(resp.getValueString() == "rmb_not_enough")
                {

                }
                else if(resp.getValueString() == "egg_not_enough")
                {

                }

                else if(resp is ErlString)
                {
                    string a = resp.getValueString();
                }
                else
                {
                    // Only a reply that is not a string reaches this branch, and it is treated as
                    // the draw result array.
                    var arr = (ErlArray)resp;
                    if(call != null)
                        call(arr);
                }
            }
        });
    }
    public void Login(CallBack<List<AwardLogInfo>> call)
    {

        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_happy_egg_log");
        msg.addValue("active_sid", new ErlInt(HappyGashaponModel.inst.activityData.id));

        Access(msg, kvmsg =>
        {
            if(kvmsg.Cmd == "r_ok")
            {
                var resp = kvmsg.getValue("msg");
                if(resp.getValueString() == "active_no_active")
                {
                    var sync = new SyncUiEvent();
                    GlobalEvent.dispatch(eEventName.HappyGashaponClose);
                    GlobalEvent.dispatch(eEventName.MainUIShow,sync);
                    sync.TryFinish();
                }
                else if(resp.getValueString() == "type_error")
                {

                }
                else if(resp is ErlArray)
                {
                    var infoList = new List<AwardLogInfo>();
                    var arr = (ErlArray)resp;
                    for(int i = 0; i < arr.Value.Length; i++)
                    {
                        var infoData = (ErlArray)arr.Value[i];
                          
                        var info = new AwardLogInfo();
                        var idx = 0;
                        info.time = Utils.UnixTimeToDateTime(infoData.Value[idx++].getValueString().ToLong());
                        info.name = infoData.Value[idx++].getValueString();
                        // The type is the server value plus num, so a raw 1 becomes 3 and selects
                        // the Gashapon1 label; values outside 3 to 5 leave eggs unset.
                        info.type = infoData.Value[idx++].getValueString().ToInt()+num;
                        var award = (ErlArray)infoData.Value[idx++];
                        if(info.type == 3) info.eggs = Lang.get("Gashapon1");
                        else if(info.type == 4) info.eggs = Lang.get("Gashapon2");
                        else if(info.type == 5) info.eggs = Lang.get("Gashapon3");
                        // The award column is wrapped in AwardData to produce a display name and a
                        // count string.
                        AwardData ad = new AwardData(award);
                        info.arg1 = GameUtils.GetItemAndResourceName(ad);
                        info.arg2 = ad.mCount.ToString();
                        infoList.Add(info);
                    }
                    if(call != null)
                        call(infoList);
                }
                else
                {
                    Log.error("type err");
                }
            }
        });
    }
}
