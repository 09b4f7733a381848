/// <summary>
/// Fetches a cross-server hero ranking and unpacks each row into the parallel lists of the shared
/// HOFModel instance, adding one entry per ranked row. Own and All send the same route. They differ
/// only in the type argument (0 or 1) and in where the fourth column goes: Own overwrites the
/// single ownName, while All appends to allName. Both call ClearData first, so the lists hold only
/// the latest reply. Both call back with null after parsing, and only on an "r_ok" reply. Index i
/// of each filled list describes the same row.
/// </summary>
public class HOFNet : GameNetBase
{
    /// <summary>
    /// The singleton model is captured once, when this object is created, and both requests write
    /// into it.
    /// </summary>
    HOFModel model = HOFModel.inst;
    public void Own(CallBack<ErlArray> call,int sid)
    {
        // Clearing happens before the request is sent, so the lists are already empty if the reply
        // never arrives or is not "r_ok".
        ClearData();
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_hero_rank/get_rank");
        // Type 0 is the only request difference from All, which sends 1; the sid is passed through
        // unchanged.
        msg.addValue("type",new ErlInt(0));
        msg.addValue("hero_sid",new ErlInt(sid));

        Access(msg, kvmsg =>
        {
            // Any other command skips parsing and never calls back, so a caller waiting on call
            // gets no signal on failure.
            if(kvmsg.Cmd == "r_ok")
            {
                var resp = kvmsg.getValue("msg");
                var arr = (ErlArray)resp;
                // Each element of msg is one ranked row; an empty array leaves every list empty
                // but still triggers the callback.
                for(int i = 0; i < arr.Value.Length; i++)
                {
                    // idx walks the row's columns in a fixed order: id, name, icon, a name column,
                    // server id, fighting, lv, star, stage, thirteen stat strings, one int stat,
                    // then the equipment array. An inserted or reordered server column shifts
                    // every later field.
                    int idx = 0;
                    // ownName and sid are single values, not lists, so after the loop they hold
                    // the last row's values; ClearData does not reset them.
                    var data = (ErlArray)arr.Value[i];
                    //ownerID
                    model.roleID.Add(data.Value[idx++].getValueString());           
                    //ownerName
                    model.roleName.Add(data.Value[idx++].getValueString());
                    //Icon
                    model.icon.Add(data.Value[idx++].getValueString().ToInt());
                    //ownname
                    model.ownName = data.Value[idx++].getValueString();
                    //servid
                    model.sid = data.Value[idx++].getValueString();
                    //zhanli
                    model.fighting.Add(data.Value[idx++].getValueString());
                    //lv
                    model.lv.Add(data.Value[idx++].getValueString());
                    //star
                    model.star.Add(data.Value[idx++].getValueString().ToInt());
                    //stage
                    model.stage.Add(data.Value[idx++].getValueString().ToInt());
                    //attribute
                    model.SM.Add(data.Value[idx++].getValueString());
                    model.GJ.Add(data.Value[idx++].getValueString());
                    model.WF.Add(data.Value[idx++].getValueString());
                    model.MF.Add(data.Value[idx++].getValueString());
                    model.MZ.Add(data.Value[idx++].getValueString());
                    model.SB.Add(data.Value[idx++].getValueString());
                    model.GD.Add(data.Value[idx++].getValueString());
                    model.PG.Add(data.Value[idx++].getValueString());
                    model.BG.Add(data.Value[idx++].getValueString());
                    model.BGDK.Add(data.Value[idx++].getValueString());
                    model.SMHF.Add(data.Value[idx++].getValueString());
                    model.NLHF.Add(data.Value[idx++].getValueString());
                    model.PF.Add(data.Value[idx++].getValueString());
                    model.ZZ.Add(data.Value[idx++].getValueString().ToInt());
                    //equios
                    var equips = new RoleEquipCard.CardData[5];
                    // The equipment column is either empty or a pair whose second element holds
                    // the slot entries; element 0 of the pair is not read.
                    var equipArr = (ErlArray)data.Value[idx++];
                    if(equipArr.Value.Length != 0)
                    {
                        var equip = (ErlArray)equipArr.Value[1];
                        for(int j = 0; j < equip.Value.Length; j++)
                        {
                            var equipData = (ErlArray)equip.Value[j];
                            var equipCard = new RoleEquipCard.CardData(equipData.Value[1].getValueString(), equipData.Value[2].getValueString(), equipData.Value[3].getValueString().ToInt(), equipData.Value[4].getValueString().ToInt());
                            // Slot numbers are 1-based, so an entry whose first value is "3" lands
                            // in equips[2]. Slots therefore run 1 to 5, and any slot missing from
                            // the reply stays null.
                            equips[equipData.Value[0].getValueString().ToInt() - 1] = equipCard;
                        }
                    }
                    // Card gets one array per row even when the row has no equipment, which keeps
                    // it aligned with the other lists.
                    model.Card.Add(equips);
                }
                // The callback receives null; results are read from the model, not from the
                // argument.
                if(call != null)
                    call(null);
            }
        });
    }

    public void All(CallBack<ErlArray> call,int sid)
    {
        ClearData();
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_hero_rank/get_rank");
        msg.addValue("type",new ErlInt(1));
        msg.addValue("hero_sid",new ErlInt(sid));

        Access(msg, kvmsg =>
        {
            if(kvmsg.Cmd == "r_ok")
            {
                var resp = kvmsg.getValue("msg");
                var arr = (ErlArray)resp;
                for(int i = 0; i < arr.Value.Length; i++)
                {
                    int idx = 0;
                    var data = (ErlArray)arr.Value[i];
                    model.roleID.Add(data.Value[idx++].getValueString());
                    model.roleName.Add(data.Value[idx++].getValueString());
                    model.icon.Add(data.Value[idx++].getValueString().ToInt());
                    // Unlike Own, this column is appended to the allName list, one entry per row.
                    model.allName.Add(data.Value[idx++].getValueString());
                    model.sid = data.Value[idx++].getValueString();
                    model.fighting.Add(data.Value[idx++].getValueString());
                    model.lv.Add(data.Value[idx++].getValueString());
                    model.star.Add(data.Value[idx++].getValueString().ToInt());
                    model.stage.Add(data.Value[idx++].getValueString().ToInt());
                    model.SM.Add(data.Value[idx++].getValueString());
                    model.GJ.Add(data.Value[idx++].getValueString());
                    model.WF.Add(data.Value[idx++].getValueString());
                    model.MF.Add(data.Value[idx++].getValueString());
                    model.MZ.Add(data.Value[idx++].getValueString());
                    model.SB.Add(data.Value[idx++].getValueString());
                    model.GD.Add(data.Value[idx++].getValueString());
                    model.PG.Add(data.Value[idx++].getValueString());
                    model.BG.Add(data.Value[idx++].getValueString());
                    model.BGDK.Add(data.Value[idx++].getValueString());
                    model.SMHF.Add(data.Value[idx++].getValueString());
                    model.NLHF.Add(data.Value[idx++].getValueString());
                    model.PF.Add(data.Value[idx++].getValueString());
                    model.ZZ.Add(data.Value[idx++].getValueString().ToInt());
                    var equipArr = (ErlArray)data.Value[idx++];
                    var equips = new RoleEquipCard.CardData[5];
                    if(equipArr.Value.Length != 0)
                    {
                        var equip = (ErlArray)equipArr.Value[1];
                        for(int j = 0; j < equip.Value.Length; j++)
                        {
                            var equipData = (ErlArray)equip.Value[j];
                            var equipCard = new RoleEquipCard.CardData(equipData.Value[1].getValueString(), equipData.Value[2].getValueString(), equipData.Value[3].getValueString().ToInt(), equipData.Value[4].getValueString().ToInt());
                            equips[equipData.Value[0].getValueString().ToInt() - 1] = equipCard;
                        }
                    }
                    model.Card.Add(equips);
                }
                if(call != null)
                    call(null);
            }
        });
    }

    /// <summary>
    /// Resets every list that either request fills, including allName; ownName and sid are left as
    /// they are.
    /// </summary>
    void ClearData()
    {
        model.roleID.Clear();
        model.roleName.Clear();
        model.icon.Clear();
        model.allName.Clear();
        model.fighting.Clear();
        model.lv.Clear();
        model.star.Clear();
        model.stage.Clear();
        model.SM.Clear();
        model.GJ.Clear();
        model.WF.Clear();
        model.MF.Clear();
        model.MZ.Clear();
        model.SB.Clear();
        model.GD.Clear();
        model.PG.Clear();
        model.BG.Clear();
        model.BGDK.Clear();
        model.SMHF.Clear();
        model.NLHF.Clear();
        model.PF.Clear();
        model.ZZ.Clear();
        model.Card.Clear();
    }
}
