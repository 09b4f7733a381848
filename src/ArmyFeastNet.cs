/*
 * Keeps the client's army banquet state in ArmyFeastModel.inst in step with the server in two
 * ways: push handlers registered in the constructor, and request methods that call Access with a
 * route and parse the reply in a callback. Push payloads and replies are positional ErlArray
 * values read by index. They update the table records in AllTableData (seats, call time and end
 * time), and GlobalEvent notifications tell views to redraw. Opening a table and sending an
 * invite, whether pushed or returned as a reply, also build a ChatBaseData entry for team chat.
 * Most request methods clear IsRefresh before sending and set it again on an r_ok reply, while
 * status strings in a reply become tip messages or an early return.
 */
using System;
using System.Collections.Generic;


public class ArmyFeastNet : GameNetBase
{
    /// <summary>
    /// Shared singleton model. Every handler and reply callback in this class reads and writes this
    /// same instance, so the table lists and counters that views read come from here.
    /// </summary>
    private ArmyFeastModel model = ArmyFeastModel.inst;

    /// <summary>
    /// Registers one push handler per server message name with GlobalNet. Most handlers only update
    /// tables already in AllTableData; only the open handler adds one. So pushes for a table take
    /// effect once GetInfo or an open message has added it.
    /// </summary>
    public ArmyFeastNet()
    {
        GlobalNet.addEvent("army_banquet_open_msg", FeastOpen);
        GlobalNet.addEvent("army_banquet_join_msg", FeastJoin);
        GlobalNet.addEvent("army_banquet_invite_msg", FeastCall);
        // The end message is routed to FeastStart, which records a table's end time.
        GlobalNet.addEvent("army_banquet_end_msg", FeastStart);
        GlobalNet.addEvent("army_banquet_close_msg", FeastOver);
        GlobalNet.addEvent("army_banquet_award_msg", FeastAward);
    }

    /// <summary>
    /// Handles the end message, whose payload is [tableId, endTime]. The matching table takes its
    /// endTime from the server and views are told to refresh. A push for a table id not in
    /// AllTableData changes nothing and raises no event.
    /// </summary>
    private void FeastStart(ErlKVMessage msg, Connect arg1)
    {
        ErlArray array = msg.getValue("msg") as ErlArray;
        foreach (var b in model.AllTableData)
        {
            if (b.id == array.Value[0].getValueString())
            {
                b.endTime = array.Value[1].getValueString().ToDouble();
                // The event argument is the string form of the whole payload array.
                GlobalEvent.dispatch(eEventName.ArmyFeastViewRefresh, array.getValueString());
                break;
            }
        }
    }

    /// <summary>
    /// Handles the award message by re-fetching the award lists through GetAwardInfo.
    /// ArmyFeastViewAwardRefresh fires from that callback, which runs on any reply except the two
    /// status strings that return early.
    /// </summary>
    private void FeastAward(ErlKVMessage msg, Connect arg1)
    {
        ErlArray array = msg.getValue("msg") as ErlArray;
        GetAwardInfo(
        new CallBack(
            () =>
            {
                GlobalEvent.dispatch(eEventName.ArmyFeastViewAwardRefresh);
            }));
    }

    /// <summary>
    /// Handles the close message, whose payload is the closed table id as a single value. The table
    /// is removed from AllTableData, and if it is the table the local player joined, JoinFeastId is
    /// reset to 0.
    /// </summary>
    private void FeastOver(ErlKVMessage msg, Connect arg1)
    {
        // The payload is a single value, so its ToString form is compared directly with each table
        // id.
        string arr = msg.getValue("msg").ToString();
        foreach (var b in model.AllTableData)
        {
            if (b.id == arr)
            {
                // JoinFeastId is an int compared as text, so a JoinFeastId of 12 matches the id
                // "12". Setting it to 0 drops the link to the removed table.
                if (model.JoinFeastId.ToString() == arr)
                    model.JoinFeastId = 0;
                // The break right after Remove ends the foreach before the changed list is stepped
                // again; List enumeration would throw if it were.
                model.AllTableData.Remove(b);
                GlobalEvent.dispatch(eEventName.ArmyFeastViewFeastOver, arr);
                break;
            }
        }
    }

    /// <summary>
    /// Handles the invite push, with payload [callTime, tableId, senderUid, style, level, vip,
    /// text, nickname]. It stamps the table's callTime and posts the invite into team chat.
    /// CallOtherRole's reply is parsed the same way, so a change to this layout must be made in
    /// both places.
    /// </summary>
    private void FeastCall(ErlKVMessage msg, Connect arg1)
    {
        ErlArray array = msg.getValue("msg") as ErlArray;
        foreach (OneTableData dd in model.AllTableData)
        {
            if (dd.id == array.Value[1].getValueString())
            {
                dd.callTime = array.Value[0].getValueString().ToDouble();
                GlobalEvent.dispatch(eEventName.ArmyFeastViewFeastCall, array.Value[1].getValueString());

                ChatBaseData chatBaseData = new ChatBaseData();
                chatBaseData.user.Uid = array.Value[2].getValueString();
                chatBaseData.user.Style = array.Value[3].getValueString();
                chatBaseData.user.Lv = array.Value[4].getValueString().ToInt();
                chatBaseData.user.vip = array.Value[5].getValueString().ToInt();
                chatBaseData.ArmyFeastID = -1;
                // The chat text is the server-sent text followed by the localized
                // ArmyFeast_award_str4 suffix. ArmyFeastID is -1 on every chat entry built in this
                // class.
                chatBaseData.chatContent = array.Value[6].getValueString() + Lang.get("ArmyFeast_award_str4");
                chatBaseData.user.Nickname = array.Value[7].getValueString();
                chatBaseData.time = STime.getNowUnixTime();
                DateTime date = STime.getNowDateTime(0);
                chatBaseData.sendTime = Utils.FormatDateTime(date);

                // ChatTeamRec is raised only when AddUserToList returns false; when it returns
                // true, no event is raised here.
                if (!ChatModel.inst.ChatTeam.AddUserToList(chatBaseData))
                {
                    // ReceiverMsg is set only for entries whose sender uid differs from the local
                    // player's, so the player's own message does not set it.
                    if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
                        ChatModel.inst.ReceiverMsg = true;
                    GlobalEvent.dispatch(eEventName.ChatTeamRec, chatBaseData);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Handles the join push, with payload [tableId, name, icon, level, seatId, uid]. The guest is
    /// placed in the seat, the table's end timer may start, and the guest is removed from the
    /// OtherRole list that GetOtherRole fills.
    /// </summary>
    private void FeastJoin(ErlKVMessage msg, Connect arg1)
    {
        ErlArray erlarr = msg.getValue("msg") as ErlArray;
        ArmyFeastRoleData r = new ArmyFeastRoleData()
        {
            name = erlarr.Value[1].getValueString(),
            icon = erlarr.Value[2].getValueString(),
            lv = erlarr.Value[3].getValueString().ToInt(),
            id = erlarr.Value[4].getValueString(),
            uid = erlarr.Value[5].getValueString()
        };
        OneTableData tableDataOld = model.AllTableData.Find(da => da.id == erlarr.Value[0].getValueString());
        // Seat ids are 1-based, so seat "3" goes to roles[2]. A seat that is already filled is
        // left as it is and no event fires. A seat id outside 1..OneTableNum throws when roles is
        // indexed.
        if (tableDataOld != null && tableDataOld.roles[r.id.ToInt() - 1] == null)
        {
            tableDataOld.roles[r.id.ToInt() - 1] = r;
            // The end time is set only once, when this join fills the table and no end time exists
            // yet. For example, now 1000 plus a config tableTime of 600 gives an endTime of 1600.
            // An end message handled by FeastStart overwrites it.
            if (ArmyFeastModel.inst.CheckTableRoleIsMax(tableDataOld)
                && tableDataOld.endTime <= 0)
                tableDataOld.endTime = STime.getNowUnixTime()
                                     + ArmyFeastModel.inst.GetFeastCfgBuyType(tableDataOld.type.ToString()).tableTime;
            // Matches on the uid from payload slot 5, the same value stored in r.uid.
            foreach (ArmyFeastRoleData a in model.OtherRole)
            {
                if (a.uid == erlarr.Value[5].getValueString())
                {
                    // The break right after Remove keeps the foreach from stepping the changed
                    // list.
                    model.OtherRole.Remove(a);
                    break;
                }
            }
            GlobalEvent.dispatch(eEventName.ArmyFeastViewRefresh, erlarr.Value[0].getValueString());
        }
    }

    /// <summary>
    /// Handles the open push, with payload [tableId, type, name, uid, style, level, vip, text]. A
    /// table not yet known is added with empty seats and callTime set to now, the red point flag is
    /// raised, and the opening is posted to team chat. A repeated message for a known id changes
    /// nothing.
    /// </summary>
    private void FeastOpen(ErlKVMessage msg, Connect arg1)
    {
        ErlArray erlarr = msg.getValue("msg") as ErlArray;
        OneTableData tableData = new OneTableData()
        {
            id = erlarr.Value[0].getValueString(),
            type = erlarr.Value[1].getValueString().ToInt(),
            name = erlarr.Value[2].getValueString(),
            callTime = STime.getNowUnixTime(),
            roles = new ArmyFeastRoleData[model.OneTableNum]
        };

        // Guards against duplicates by table id. HoldFeast's reply runs the same guard, so a table
        // that arrives by both paths is added only once.
        bool tableExists = false;
        foreach (OneTableData d in model.AllTableData)
        {
            if (d.id == tableData.id)
            {
                tableExists = true;
                break;
            }
        }
        if (!tableExists)
        {
            model.AllTableData.Add(tableData);
            model.ShowRedPoint = true;

            ChatBaseData chatBaseData = new ChatBaseData();
            chatBaseData.user.Uid = erlarr.Value[3].getValueString();
            chatBaseData.user.Style = erlarr.Value[4].getValueString();
            chatBaseData.user.Lv = erlarr.Value[5].getValueString().ToInt();
            chatBaseData.user.vip = erlarr.Value[6].getValueString().ToInt();
            chatBaseData.ArmyFeastID = -1;
            chatBaseData.chatContent = erlarr.Value[7].getValueString() + Lang.get("ArmyFeast_award_str4");
            // The chat nickname comes from payload slot 2, the same slot used for the table name.
            chatBaseData.user.Nickname = erlarr.Value[2].getValueString();
            chatBaseData.time = STime.getNowUnixTime();
            DateTime date = STime.getNowDateTime(0);
            chatBaseData.sendTime = Utils.FormatDateTime(date);

            if (!ChatModel.inst.ChatTeam.AddUserToList(chatBaseData))
            {
                if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
                    ChatModel.inst.ReceiverMsg = true;
                GlobalEvent.dispatch(eEventName.ChatTeamRec, chatBaseData);
            }
            // Raised without an argument, unlike the join and end refreshes, which pass a table id
            // or payload.
            GlobalEvent.dispatch(eEventName.ArmyFeastViewRefresh);
        }
    }

    /// <summary>
    /// Full reload: loads the feast config, clears every table, then asks for get_info. The reply
    /// layout is [joinFeastId, joinCount, [tables], maxJoinCount]. Each table is [id, name, type,
    /// [seats], callTime, endTime] and each seat is [seatId, name, icon, level, uid]. The callback
    /// runs after parsing or when the reply is not r_ok, but not when a status string returns
    /// early.
    /// </summary>
    public void GetInfo(CallBack call)
    {
        model.InitFeastCfg();
        model.IsRefresh = false;
        // Tables are cleared before the request is sent, so the list is empty until the reply
        // arrives, and it stays empty if the reply is a status string.
        model.AllTableData.Clear();
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/get_info");
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                // IsRefresh returns to true only on r_ok; any other reply leaves it false.
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    // The two status strings arrive in place of an array. Returning here leaves
                    // the tables empty and also skips the callback.
                    if (erlarr.getValueString().Equals("army_banquet_not_army"))
                        return;

                    if (erlarr.getValueString().Equals("army_banquet_open_fun_condition"))
                        return;

                    ErlArray arrayMeg = erlarr as ErlArray;

                    model.JoinFeastId = arrayMeg.Value[0].getValueString().ToInt();
                    model.JoinCount = arrayMeg.Value[1].getValueString().ToInt();
                    ErlArray allData = arrayMeg.Value[2] as ErlArray;
                    for (int i = 0; i < allData.Value.Length; i++)
                    {
                        ErlArray itemData = allData.Value[i] as ErlArray;

                        // Seats the reply does not list stay null in this OneTableNum-long array;
                        // FeastJoin tests for null to accept a new guest.
                        ArmyFeastRoleData[] roles = new ArmyFeastRoleData[model.OneTableNum];
                        ErlArray roleData = itemData.Value[3] as ErlArray;
                        for (int j = 0; j < roleData.Value.Length; j++)
                        {
                            ErlArray role = roleData.Value[j] as ErlArray;
                            ArmyFeastRoleData roleArrayMeg = new ArmyFeastRoleData()
                            {
                                id = role.Value[0].getValueString(),
                                name = role.Value[1].getValueString(),
                                icon = role.Value[2].getValueString(),
                                lv = role.Value[3].getValueString().ToInt(),
                                uid = role.Value[4].getValueString()
                            };
                            // Seat ids are 1-based, as in FeastJoin, so seat id "1" lands in
                            // roles[0].
                            roles[roleArrayMeg.id.ToInt() - 1] = roleArrayMeg;
                        }

                        OneTableData oneTableData = new OneTableData()
                        {
                            id = itemData.Value[0].getValueString(),
                            name = itemData.Value[1].getValueString(),
                            type = itemData.Value[2].getValueString().ToInt(),
                            roles = roles,
                            callTime = itemData.Value[4].getValueString().ToDouble(),
                            endTime = itemData.Value[5].getValueString().ToDouble()
                        };
                        model.AllTableData.Add(oneTableData);
                    }

                    // MaxJoinCount is read last, from slot 3 after the table list.
                    model.MaxJoinCount = arrayMeg.Value[3].getValueString().ToInt();
                }
                if (call != null)
                {
                    call.Invoke();
                }
            }));
    }

    /// <summary>
    /// Rebuilds the join and hold award lists from get_award_info. Join entries are [id, name,
    /// type, [awards], fold] and hold entries are [id, type, [awards]]. The callback runs after
    /// parsing or on a non-r_ok reply, but not after a status string.
    /// </summary>
    public void GetAwardInfo(CallBack call = null)
    {
        model.IsRefresh = false;
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/get_award_info");
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("army_banquet_not_army"))
                        return;

                    if (erlarr.getValueString().Equals("army_banquet_open_fun_condition"))
                        return;

                    ErlArray arrayMeg = erlarr as ErlArray;

                    // The lists are cleared only after the status checks pass, so a status reply
                    // keeps the previous lists.
                    model.JoinAwardData.Clear();
                    ErlArray joinAwardList = arrayMeg.Value[0] as ErlArray;
                    for (int i = 0; i < joinAwardList.Value.Length; i++)
                    {
                        ErlArray a = joinAwardList.Value[i] as ErlArray;
                        List<AwardData> temp = new List<AwardData>();
                        ErlArray b = a.Value[3] as ErlArray;

                        for (int k = 0; k < b.Value.Length; k++)
                        {
                            // Each award is built from its own sub-array by the AwardData
                            // constructor.
                            AwardData aData = new AwardData(b.Value[k] as ErlArray);
                            temp.Add(aData);
                        }
                        PartyAwardData paData = new PartyAwardData()
                        {
                            id = a.Value[0].getValueString().ToInt(),
                            name = a.Value[1].getValueString(),
                            type = a.Value[2].getValueString().ToInt(),
                            fold = a.Value[4].getValueString().ToFloat() / 10f,
                            award = temp
                        };
                        model.JoinAwardData.Add(paData);
                    }

                    // Hold entries carry the award array at slot 2 rather than slot 3, and have no
                    // name or fold.
                    model.HoldAwardData.Clear();
                    ErlArray holdAwardList = arrayMeg.Value[1] as ErlArray;
                    for (int i = 0; i < holdAwardList.Value.Length; i++)
                    {
                        ErlArray a = holdAwardList.Value[i] as ErlArray;
                        List<AwardData> temp = new List<AwardData>();
                        ErlArray b = a.Value[2] as ErlArray;
                        for (int k = 0; k < b.Value.Length; k++)
                        {
                            AwardData aData = new AwardData(b.Value[k] as ErlArray);
                            temp.Add(aData);
                        }
                        PartyAwardData paData = new PartyAwardData()
                        {
                            id = a.Value[0].getValueString().ToInt(),
                            type = a.Value[1].getValueString().ToInt(),
                            award = temp
                        };
                        model.HoldAwardData.Add(paData);
                    }
                }

                if (call != null)
                    call.Invoke();
            }));
    }

    /// <summary>
    /// Claims one award by id and type. The two id and type error strings show a tip. Otherwise the
    /// reply is a plain award array that is turned into AwardData items and passed to the callback.
    /// The callback runs only on that success path, so callers get no call on errors or on non-r_ok
    /// replies.
    /// </summary>
    public void GetAward(int id, int type, CallBack<List<AwardData>> call)
    {
        model.IsRefresh = false;
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/get_award");
        sendMsg.addValue("id", new ErlInt(id));
        sendMsg.addValue("type", new ErlInt(type));
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    // These status strings differ from the ones GetInfo and GetAwardInfo check;
                    // each request matches its own set.
                    if (erlarr.getValueString().Equals("not_army"))
                        return;

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                        return;

                    if (erlarr.getValueString().Equals("army_banquet_award_id_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips21"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_award_type_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips22"));
                    }
                    else
                    {
                        ErlArray arrayMeg = erlarr as ErlArray;
                        List<AwardData> temp = new List<AwardData>();
                        for (int i = 0; i < arrayMeg.Value.Length; i++)
                        {
                            AwardData aData = new AwardData(arrayMeg.Value[i] as ErlArray);
                            temp.Add(aData);
                        }
                        if (call != null)
                        {
                            call.Invoke(temp);
                        }
                    }
                }
            }));
    }

    /// <summary>
    /// Sends an invite for the table at index. The success reply has the same layout as the invite
    /// push handled by FeastCall and is parsed the same way: callTime is stamped and the invite is
    /// posted to team chat. The callback runs on success even when no table in AllTableData matches
    /// the returned id.
    /// </summary>
    public void CallOtherRole(int index, CallBack call)
    {
        model.IsRefresh = false;
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/invite");
        sendMsg.addValue("index", new ErlInt(index));
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("not_army"))
                    {
                        return;
                    }

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                    {
                        return;
                    }

                    // index_error and invite_time_error each show their own tip and skip the
                    // callback.
                    if (erlarr.getValueString().Equals("army_banquet_index_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips23"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_invite_time_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips24"));
                    }
                    else
                    {
                        ErlArray array = erlarr as ErlArray;
                        foreach (OneTableData d in model.AllTableData)
                        {
                            if (d.id == array.Value[1].getValueString())
                            {
                                d.callTime = array.Value[0].getValueString().ToDouble();
                                GlobalEvent.dispatch(eEventName.ArmyFeastViewFeastCall,
                                                     array.Value[1].getValueString());

                                ChatBaseData chatBaseData = new ChatBaseData();
                                chatBaseData.user.Uid = array.Value[2].getValueString();
                                chatBaseData.user.Style = array.Value[3].getValueString();
                                chatBaseData.user.Lv = array.Value[4].getValueString().ToInt();
                                chatBaseData.user.vip = array.Value[5].getValueString().ToInt();
                                chatBaseData.ArmyFeastID = -1;
                                chatBaseData.chatContent =
                                    array.Value[6].getValueString() + Lang.get("ArmyFeast_award_str4");
                                chatBaseData.user.Nickname = array.Value[7].getValueString();
                                chatBaseData.time = STime.getNowUnixTime();
                                DateTime date = STime.getNowDateTime(0);
                                chatBaseData.sendTime = Utils.FormatDateTime(date);

                                if (!ChatModel.inst.ChatTeam.AddUserToList(chatBaseData))
                                {
                                    if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
                                        ChatModel.inst.ReceiverMsg = true;
                                    GlobalEvent.dispatch(eEventName.ChatTeamRec, chatBaseData);
                                }
                                break;
                            }
                        }
                        if (call != null)
                        {
                            call.Invoke();
                        }
                    }
                }
            }));
    }

    /// <summary>
    /// Opens a new table of the given type. Four error strings each map to their own tip. Otherwise
    /// the reply has the same layout as the open push and goes through the same duplicate guard,
    /// but callTime is not set on this path. The callback runs on success whether or not the table
    /// was new.
    /// </summary>
    public void HoldFeast(int type, CallBack call)
    {
        model.IsRefresh = false;
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/open");
        sendMsg.addValue("type", new ErlInt(type));
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("not_army"))
                        return;

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                        return;

                    if (erlarr.getValueString().Equals("army_banquet_max_num"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips25"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_prop_not_enough"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips31"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_type_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips26"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_time_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips27"));
                    }
                    else
                    {
                        ErlArray arrayMeg = erlarr as ErlArray;
                        OneTableData tableData = new OneTableData()
                        {
                            id = arrayMeg.Value[0].getValueString(),
                            type = arrayMeg.Value[1].getValueString().ToInt(),
                            name = arrayMeg.Value[2].getValueString(),
                            roles = new ArmyFeastRoleData[model.OneTableNum]
                        };

                        bool tableExists = false;
                        foreach (OneTableData d in model.AllTableData)
                        {
                            if (d.id == tableData.id)
                            {
                                tableExists = true;
                                break;
                            }
                        }
                        // When the open push has already added this table, this block is skipped,
                        // so the chat entry and red point are raised only once.
                        if (!tableExists)
                        {
                            model.AllTableData.Add(tableData);
                            model.ShowRedPoint = true;

                            ChatBaseData chatBaseData = new ChatBaseData();
                            chatBaseData.user.Uid = arrayMeg.Value[3].getValueString();
                            chatBaseData.user.Style = arrayMeg.Value[4].getValueString();
                            chatBaseData.user.Lv = arrayMeg.Value[5].getValueString().ToInt();
                            chatBaseData.user.vip = arrayMeg.Value[6].getValueString().ToInt();
                            chatBaseData.ArmyFeastID = -1;
                            chatBaseData.chatContent =
                                arrayMeg.Value[7].getValueString() + Lang.get("ArmyFeast_award_str4");
                            chatBaseData.user.Nickname = arrayMeg.Value[2].getValueString();
                            chatBaseData.time = STime.getNowUnixTime();
                            DateTime date = STime.getNowDateTime(0);
                            chatBaseData.sendTime = Utils.FormatDateTime(date);

                            if (!ChatModel.inst.ChatTeam.AddUserToList(chatBaseData))
                            {
                                if (!chatBaseData.user.Uid.Equals(UserInfoModel.inst.Uid))
                                    ChatModel.inst.ReceiverMsg = true;
                                GlobalEvent.dispatch(eEventName.ChatTeamRec, chatBaseData);
                            }
                            GlobalEvent.dispatch(eEventName.ArmyFeastViewRefresh);
                        }

                        if (call != null)
                        {
                            call.Invoke();
                        }
                    }
                }
            }));
    }

    /// <summary>
    /// Asks to sit at table id in seat pos. Eight error strings each show a tip, and any other r_ok
    /// payload counts as success and runs the callback. Seats and tables are not updated here; seat
    /// data changes through FeastJoin when the join push arrives.
    /// </summary>
    public void JoinFeast(int id, int pos, CallBack call)
    {
        model.IsRefresh = false;
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/join");
        // The table id is sent under the key "index", the same key used by invite and end_info.
        sendMsg.addValue("index", new ErlInt(id));
        sendMsg.addValue("position", new ErlInt(pos));
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    model.IsRefresh = true;
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("not_army"))
                        return;

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                        return;

                    if (erlarr.getValueString().Equals("army_banquet_max_role_times"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips28"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_position_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips29"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_position_role_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips30"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_max_role_list"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips19"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_index_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips23"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_already_join"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips17"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_already_join2"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips34"));
                    }
                    else if (erlarr.getValueString().Equals("army_banquet_add_time_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyFeast_Tips35"));
                    }
                    else if (call != null)
                    {
                        call.Invoke();
                    }
                }
            }));
    }

    /// <summary>
    /// Replaces OtherRole with the players listed by get_role_online, each as [uid, name, icon,
    /// level]. FeastJoin removes a player from this list when they take a seat. IsRefresh is not
    /// touched here, and the callback runs only after a successful parse.
    /// </summary>
    public void GetOtherRole(CallBack call)
    {
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/get_role_online");
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("not_army"))
                        return;

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                        return;

                    // A new list is assigned rather than the old one being cleared, so any
                    // reference held to the old list keeps its old content.
                    model.OtherRole = new List<ArmyFeastRoleData>();
                    ErlArray arrayMeg = erlarr as ErlArray;
                    for (int i = 0; i < arrayMeg.Value.Length; i++)
                    {
                        ErlArray roleData = arrayMeg.Value[i] as ErlArray;
                        ArmyFeastRoleData r = new ArmyFeastRoleData()
                        {
                            uid = roleData.Value[0].getValueString(),
                            name = roleData.Value[1].getValueString(),
                            icon = roleData.Value[2].getValueString(),
                            lv = roleData.Value[3].getValueString().ToInt()
                        };
                        model.OtherRole.Add(r);
                    }

                    if (call != null)
                    {
                        call.Invoke();
                    }
                }
            }));
    }

    /// <summary>
    /// Sends end_info with the table index under the key index; the reply is only checked against
    /// the status strings and "ok".
    /// </summary>
    public void FeastOverRefresh(int id, CallBack call)
    {
        ErlKVMessage sendMsg = new ErlKVMessage("/sgame/army_banquet_port/end_info");
        sendMsg.addValue("index", new ErlInt(id));
        Access(sendMsg,
        new CallBack<ErlKVMessage>(
            (ErlKVMessage kvmsg) =>
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    ErlType erlarr = kvmsg.getValue("msg");
                    if (erlarr.getValueString().Equals("not_army"))
                        return;

                    if (erlarr.getValueString().Equals("open_fun_condition"))
                        return;

                    if (!erlarr.getValueString().Equals("ok"))
                        return;
                }
            }));
    }
}
