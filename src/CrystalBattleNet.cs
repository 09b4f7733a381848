/*
 * Handles the client side of the cross-server crystal battle. Public methods build ErlKVMessage
 * requests for either the game server port or a separate center server at
 * CrystalBattleModel.Inst.CenterIp/CenterPort, and private Parse methods decode each reply into
 * CrystalBattleModel.Inst and then invoke the caller's callback. A request method stores its
 * callback in a field before calling Access, and the matching parser reads that field when the
 * reply comes back. Center requests depend on the address written by ParseBattleInfo (status
 * "fight") or ParseIntoBattle, and on the connect, login and GetCenterInfo chain that
 * ConnectCenterServer starts. Server pushes reach CsBroadcast, which patches the model and raises
 * GlobalEvent events; error replies are an ErlString under "msg", usually shown as a tip keyed
 * "CrystalBattle_" plus that string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds on GameNetBase's Access, which sends a message and hands the reply to a handler. Calls
/// that also pass CenterIp and CenterPort go to the center server connection. Calls without them go
/// to the default game connection.
/// </summary>
public class CrystalBattleNet : GameNetBase
{
    /// <summary>
    /// These fields hold one pending callback per request kind, not one per call. Each request
    /// method overwrites its field and the parser reads it when the reply lands. If the same
    /// request is sent again before the first reply, the first caller's callback is replaced.
    /// </summary>
    CallBack m_GetBattleInfoBack = null;
    CallBack m_SignUpBack = null;
    CallBack m_IntoBattleBack = null;
    CallBack m_GetEventBack = null;
    CallBack m_FightBack = null;
    CallBack m_BuyAirTicketBack = null;
    CallBack m_UseAirTicketBack = null;
    CallBack m_BuyInspireBack = null;
    CallBack m_TaskAwardBack = null;
    #region 中控消息回调
    /// <summary>
    /// Move's callback can receive three things. On a plain "ok" it gets null. On the not-move
    /// error it gets an empty ErlArray. When the server answers with an array, it gets that array.
    /// </summary>
    CallBack<ErlArray> m_Move = null;
    /// <summary>
    /// Receives the battle log message decoded from the center server's byte array, not the raw
    /// reply. ParseCsFight and ParseInterviewEvent set it to their own lambdas through
    /// GetCenterBattleLog.
    /// </summary>
    CallBack<ErlKVMessage> m_BattleLogBack = null;
    CallBack m_CenterInfoBack = null;
    /// <summary>
    /// These are the two outputs of the three-argument GetCenterBattleRank. Only one of them is
    /// invoked per reply, chosen by centerRankType.
    /// </summary>
    CallBack<List<CsArmyRank>> m_ArmyRankBack = null;
    CallBack<List<CsPlayerRank>> m_HurtRankBack = null;
    /// <summary>
    /// Shared by both string-returning GetCenterBattleRank overloads. If either one is called, it
    /// replaces the callback of the other.
    /// </summary>
    CallBack<string> m_ArmyRankBack1 = null;
    CallBack m_GetChatBack = null;
    CallBack m_SendChatBack = null;
    CallBack m_MakeMarkBack = null;
    CallBack<List<CSBattleLogInfo>> m_GetCenterLogBack = null;
    /// <summary>
    /// Receives a freshly built guild list. The sign-info reply does not write the model.
    /// </summary>
    CallBack<List<GfResultData>> m_GetSignInfoBack = null;
    /// <summary>
    /// Receives the error string when the event query fails, and an empty string when the reply was
    /// parsed into the model.
    /// </summary>
    CallBack<string> m_GetEventInfo = null;
    CallBack m_GetTeamHpInfo = null;
    CallBack m_MarkBack = null;
    #endregion
    /// <summary>
    /// Created lazily by ConnectCenterServer and disposed and cleared by CloseCenterServer. A null
    /// value means no center session has been set up since the last close.
    /// </summary>
    CrystalBattleNetHandler NetHandler;
    /// <summary>
    /// Holds the type passed to the last three-argument GetCenterBattleRank. ParseGetCenterRank
    /// uses it to choose the reply layout. The string-callback overloads never set it, so a reply
    /// they trigger would be read with whatever type was stored before.
    /// </summary>
    int centerRankType;
    public CrystalBattleNet()
    {
        // Subscribes CsBroadcast to pushed "cross_crystal_battle_msg" messages as soon as the
        // object is built. Broadcasts are therefore handled whether or not any request method has
        // been called.
        GlobalNet.addEvent("cross_crystal_battle_msg", new CallBack<ErlKVMessage, Connect>(CsBroadcast), false);
    }

    /// <summary>
    /// 获取战斗信息
    /// </summary>
    /// <param name="call"></param>
    public void GetBattleInfo(CallBack call = null)
    {
        // Starts the battle-status fetch. ParseBattleInfo fills period, state, times, server
        // names, honor and status-specific data, then calls this callback.
        m_GetBattleInfoBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/get_info");
        Access(send, new CallBack<ErlKVMessage>(ParseBattleInfo));
    }
    /// <summary>
    /// 提交军队信息并且报名
    /// </summary>
    /// <param name="commander"></param>
    /// <param name="call"></param>
    public void SignUp(string commander, CallBack call = null)
    {
        m_SignUpBack = call;
        // Enrollment sends only the commander string. ParseSignUp calls back on "ok" and turns any
        // other reply into a tip.
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/enrollment");
        send.addValue("command",new ErlString(commander));
        Access(send, new CallBack<ErlKVMessage>(ParseSignUp));
    }
    /// <summary>
    /// 进入战场
    /// </summary>
    /// <param name="call"></param>
    public void IntoBattle(string array,string guardArray,CallBack call = null)
    {
        // The callback is not called when the reply arrives. On success ParseIntoBattle hands it
        // to ConnectCenterServer, so it runs only after the center login has finished and
        // GetCenterInfo has replied.
        m_IntoBattleBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/into_battle");
        // Sends both the altar guard array and the main array as strings. The server's expected
        // formats are not checked here.
        send.addValue("altarguardarray", new ErlString(guardArray));
        send.addValue("array", new ErlString(array));
        Access(send, new CallBack<ErlKVMessage>(ParseIntoBattle));
    }
    /// <summary>
    /// 预先接触战斗
    /// </summary>
    /// <param name="call"></param>
    public void Interview(int arrayId, int evetid, int type, int x, int y, string data = "", CallBack call = null)
    {
        // Sends an interaction with a map event at x,y for one army. The reply can be "ok", an
        // error code, a "target_info" array or a "fight" array, and ParseInterviewEvent handles
        // all four.
        m_GetEventBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/event");
        send.addValue("arrayid", new ErlInt(arrayId));
        send.addValue("evetid", new ErlInt(evetid));
        send.addValue("type", new ErlInt(type));
        send.addValue("x", new ErlInt(x));
        send.addValue("y", new ErlInt(y));
        // The optional data field is left out entirely when it is null or empty, rather than being
        // sent as an empty string.
        if(!string.IsNullOrEmpty(data))send.addValue("data", new ErlString(data.ToString()));
        Access(send, new CallBack<ErlKVMessage>(ParseInterviewEvent));
    }
    /// <summary>
    /// Fights another player's team. enemyId is sent as the string "tuid" and enemyTeamid as the
    /// int "tid". On success ParseCsFight fetches the battle log from the center server before
    /// calling back.
    /// </summary>
    public void CsFight(int myTeamId,string enemyId,int enemyTeamid, CallBack call = null)
    {
        m_FightBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/fight");
        send.addValue("arrayid", new ErlInt(myTeamId));
        send.addValue("tuid", new ErlString(enemyId));
        send.addValue("tid",new ErlInt(enemyTeamid));
        Access(send,new CallBack<ErlKVMessage>(ParseCsFight));
    }
    /// <summary>
    /// 购买飞艇票
    /// </summary>
    /// <param name="call"></param>
    public void BuyAirTicket(CallBack call = null)
    {
        m_BuyAirTicketBack = call;
        // Buying an airship ticket does not change myAirTickets locally. The caller needs a later
        // GetBattleInfo (which reads the count in status "fight") to see the new total.
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/buy_fly");
        Access(send, new CallBack<ErlKVMessage>(ParseBuyAirTicket));
    }
    /// <summary>
    /// 使用飞艇票
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="call"></param>
    public void UseAirTicket(int teamId,int x,int y,CallBack call = null)
    {
        m_UseAirTicketBack = call;
        // Flies a team to x,y by using one ticket. ParseUseAirTicket decreases the local ticket
        // count on "ok" instead of fetching it again.
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/fly");
        send.addValue("arrayid", new ErlInt(teamId));
        send.addValue("x", new ErlInt(x));
        send.addValue("y", new ErlInt(y));
        Access(send, new CallBack<ErlKVMessage>(ParseUseAirTicket));
    }
    /// <summary>
    /// 购买鼓舞
    /// </summary>
    /// <param name="call"></param>
    public void BuyInspire(string id, CallBack call = null)
    {
        m_BuyInspireBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/buy_inspire");
        // The inspire id arrives as a string and is converted with ClassStaticEx.ToInt before
        // being sent as an ErlInt.
        send.addValue("id", new ErlInt(ClassStaticEx.ToInt(id)));
        Access(send, new CallBack<ErlKVMessage>(ParesBuyInspire));
    }

    /// <summary>
    /// Fetches the enrolled guild list. Unlike the guild lists in ParseBattleInfo, the result goes
    /// only to the callback and not into CrystalBattleModel.
    /// </summary>
    public void GetSignInfo(CallBack<List<GfResultData>> call = null)
    {
        m_GetSignInfoBack = call;
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/get_enrollment_info");
        Access(send, new CallBack<ErlKVMessage>(ParesSignInfo));
    }
    /// <summary>
    /// 领取任务奖励
    /// </summary>
    /// <param name="id"></param>
    public void TaskAward(string id, CallBack call)
    {
        m_TaskAwardBack = call;
        // The task id is converted from string to int the same way as in BuyInspire.
        ErlKVMessage send = new ErlKVMessage("/sgame/cross_crystal_battle_port/task_award");
        send.addValue("id", new ErlInt(ClassStaticEx.ToInt(id)));
        Access(send, new CallBack<ErlKVMessage>(ParesTaskAward));
    }
    /// <summary>
    /// Maps eight known error codes to tips CrystalBattle_Mission_Tips1 to Tips8 and returns
    /// without calling back. Any other string falls through to the "ok" test. A string that is
    /// neither a known code nor "ok" ends with no tip and no callback.
    /// </summary>
    void ParesTaskAward(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            if (content.getValueString() == "cross_crystal_battle_task_condition_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips1"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_not_task_award")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips2"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_server_error")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips3"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_yes_task_award")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips4"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_not_into")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips5"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_not_state")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips6"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_not_army")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips7"));
                return;
            }
            else if (content.getValueString() == "cross_crystal_battle_not_open")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_Mission_Tips8"));
                return;
            }
        }

        // Reads the same "msg" value a second time. By this point the known error codes have
        // already returned.
        var result = msg.getValue("msg");
        var resultstr = result.getValueString();
        if (resultstr == "ok")
        {
            if (m_TaskAwardBack != null)
                m_TaskAwardBack();
        }
    }
    /// <summary>
    /// The array reply holds: [0] status word, [1] period, [2] battle state, [3] start time, [4]
    /// end time, [5] server names, [6] honor score, [7] activity value, and [8] data that depends
    /// on the status. A string reply is stored in etype and ends the parse early.
    /// </summary>
    void ParseBattleInfo(ErlKVMessage msg)
    {
        var cbModel = CrystalBattleModel.Inst;
        var content = msg.getValue("msg");
        // etype is cleared first, so after an array reply it is null. Callers can tell an
        // error-string reply apart by checking it for non-null.
        cbModel.etype = null;
        if (content is ErlString)
        {
            cbModel.etype = msg.getValue("msg") as ErlString;
            // For a string reply the callback runs straight away, and none of the other model
            // fields are touched.
            if (m_GetBattleInfoBack != null) m_GetBattleInfoBack();
            return;
        }
        ErlArray contentArray = msg.getValue("msg") as ErlArray;
        // A reply that is neither a string nor an array returns here without calling back.
        if (contentArray == null)
        {
            return;
        }
        var str = contentArray.Value[0].getValueString();
        cbModel.Period = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
        // The integer state is cast straight to eCsBattleState. Its numbering must match the
        // server's values.
        cbModel.CurrentBattleState = (eCsBattleState)ClassStaticEx.ToInt(contentArray.Value[2].getValueString());
        cbModel.StartingTime = ClassStaticEx.ToLong(contentArray.Value[3].getValueString());
        cbModel.EndTime = ClassStaticEx.ToLong(contentArray.Value[4].getValueString());

        var tempArray = contentArray.Value[5] as ErlArray;
        // ServerNameList is cleared and rebuilt from [5], so servers dropped by the server side do
        // not linger.
        cbModel.ServerNameList.Clear();
        for (int i = 0, max = tempArray.Value.Length; i < max; i++)
        {
            cbModel.ServerNameList.Add(tempArray.Value[i].getValueString());
        }
        var honorScore = ClassStaticEx.ToInt(contentArray.Value[6].getValueString());
        cbModel.myArmyHonorScore = honorScore;
        // The honor level is derived from the raw score through the model's GetCurrentHonorLevel,
        // not sent by the server.
        cbModel.myArmyHonorLevel = cbModel.GetCurrentHonorLevel(honorScore);
        cbModel.myActivityValue = contentArray.Value[7].getValueString();
        // CurrentMyState is reset to Null on every array reply. Only "notenrollment",
        // "enrollment_end" and "notinto" set it to something else.
        cbModel.CurrentMyState = eCsMyState.Null;
        
        switch (str)
        {
            case "notenrollment":
                cbModel.CurrentMyState = eCsMyState.NotSign;
                break;
            case "yesenrollment":
                // Being enrolled clears the refresh red-point flag. No state change is made for
                // this status.
                CrystalBattleModel.Inst.RefreshRedPoint = false;
                break;
            case "fightshow":
                break;
            case "enrollment_end":
                cbModel.CurrentMyState = eCsMyState.NoJoin;
                break;
            case "beginmatch":
                break;
            case "matchend":
                // In "matchend" and "notinto", [8] is the matched guild list, and GuildInfoList is
                // cleared before refilling. Each guild entry is [id, honor level, name, icon,
                // guild exp, joined count, integral, server]. The exp is turned into a guild level
                // through SociatyExpConfig.
                var g1Array = contentArray.Value[8] as ErlArray;
                CrystalBattleModel.Inst.GuildInfoList.Clear();
                for (int i = 0, max = g1Array.Value.Length; i < max; i++)
                {
                    var subArray = g1Array.Value[i] as ErlArray;
                    GfResultData result = new GfResultData();
                    result.GId = subArray.Value[0].getValueString();
                    result.honorLv = ClassStaticEx.ToInt(subArray.Value[1].getValueString());
                    result.guildName = subArray.Value[2].getValueString();
                    result.guildIcon = ClassStaticEx.ToInt(subArray.Value[3].getValueString());
                    result.guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), ClassStaticEx.ToInt(subArray.Value[4].getValueString()));
                    result.joinNum = ClassStaticEx.ToInt(subArray.Value[5].getValueString());
                    result.integral = ClassStaticEx.ToInt(subArray.Value[6].getValueString());
                    result.server = subArray.Value[7].getValueString();
                    cbModel.GuildInfoList.Add(result);
                }
                break;
            case "notinto":
                // "notinto" parses the same guild list as "matchend" and also marks the player as
                // not yet having set a team.
                cbModel.CurrentMyState = eCsMyState.NoSetTeam;
                var g2Array = contentArray.Value[8] as ErlArray;
                CrystalBattleModel.Inst.GuildInfoList.Clear();
                for (int i = 0, max = g2Array.Value.Length; i < max; i++)
                {
                    var subArray = g2Array.Value[i] as ErlArray;
                    GfResultData result = new GfResultData();
                    result.GId = subArray.Value[0].getValueString();
                    result.honorLv = ClassStaticEx.ToInt(subArray.Value[1].getValueString());
                    result.guildName = subArray.Value[2].getValueString();
                    result.guildIcon = ClassStaticEx.ToInt(subArray.Value[3].getValueString());
                    result.guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), ClassStaticEx.ToInt(subArray.Value[4].getValueString()));
                    result.joinNum = ClassStaticEx.ToInt(subArray.Value[5].getValueString());
                    result.integral = ClassStaticEx.ToInt(subArray.Value[6].getValueString());
                    result.server = subArray.Value[7].getValueString();
                    cbModel.GuildInfoList.Add(result);
                }
                break;
            case "fight":
                // In "fight", [8] is [[center ip, port], ticket count, tickets bought,
                // inspirations, commander id, mission ids]. The ip and port written here are what
                // ConnectCenterServer and every center request later use.
                var g3Array = contentArray.Value[8] as ErlArray;
                var g3sub1Array = g3Array.Value[0] as ErlArray;
                cbModel.CenterIp = g3sub1Array.Value[0].getValueString();
                cbModel.CenterPort = ClassStaticEx.ToInt(g3sub1Array.Value[1].getValueString());
                cbModel.myAirTickets = ClassStaticEx.ToInt(g3Array.Value[1].getValueString());
                cbModel.airTickesBuyNum = ClassStaticEx.ToInt(g3Array.Value[2].getValueString());
                // Each inspiration is an [id, end time] pair. The list is cleared first so expired
                // ones from an earlier fetch do not stay.
                cbModel.InspirationList.Clear();
                var g3sub4Array = g3Array.Value[3] as ErlArray;
                for (int j = 0, max = g3sub4Array.Value.Length; j < max; j++)
                {
                    var subArray = g3sub4Array.Value[j] as ErlArray;
                    CsInspirationData data = new CsInspirationData();
                    data.id = ClassStaticEx.ToInt(subArray.Value[0].getValueString());
                    data.endTime = ClassStaticEx.ToLong(subArray.Value[1].getValueString());
                    cbModel.InspirationList.Add(data);
                }
                cbModel.CommanderID = g3Array.Value[4].getValueString();
                // Mission ids are kept as strings and MissionId is cleared before refilling.
                ErlArray missionArray = (ErlArray)g3Array.Value[5];
                cbModel.MissionId.Clear();
                for (int i = 0; i < missionArray.Value.Length; i++)
                {
                    cbModel.MissionId.Add(missionArray.Value[i].getValueString());
                }
                break;
        }
        // Reached for every status word, including ones with no case, so the callback runs once
        // per array reply.
        if (m_GetBattleInfoBack != null) m_GetBattleInfoBack();
    }
    void ParseSignUp(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        // The same "msg" value is read as a string. For any reply other than "ok", the string
        // becomes a Lang key suffix; for example a code "abc" looks up "CrystalBattle_abc".
        var content = msg.getValue("msg").getValueString();
        if (content == "ok")
        {
            if (m_SignUpBack != null) m_SignUpBack();
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
    }
    /// <summary>
    /// A string reply is an error tip. In an array reply, [0] is either the add-army-time marker
    /// with a remaining-seconds value in [1], or the center server ip with its port in [1].
    /// </summary>
    void ParseIntoBattle(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        if (result is ErlString)
        {
            var content = result.getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
        }
        else
        {
            var contentArray = result as ErlArray;
            var first = contentArray.Value[0].getValueString();
            if (first.Equals("cross_crystal_battle_add_army_time"))
            {
                // leftTime is the remaining wait in seconds. It is formatted with the "deltatime"
                // pattern and inserted into the Crystal_Battle_NewArmyError tip.
                long leftTime = Utils.StrToLong(contentArray.Value[1].getValueString());
                // A negative remaining time returns quietly, with neither a tip nor a connection.
                if (leftTime < 0) return;
                var timeStr = Utils.SecondFormat(leftTime, Lang.get("deltatime"));
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Crystal_Battle_NewArmyError", timeStr));
            }
            else
            {
                // The center address is written to the model before connecting, because
                // ConnectCenterServer and LoginCenterServer read it from there.
                CrystalBattleModel.Inst.CenterIp = first;
                CrystalBattleModel.Inst.CenterPort = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                // Passes the IntoBattle callback along so it fires at the end of the connect,
                // login and GetCenterInfo chain. The connection type passed is 0.
                ConnectCenterServer(m_IntoBattleBack, 0);
            }
        }
    }
    /// <summary>
    /// The array reply holds [1] a win flag where "1" means victory, [2] the battle log id, [3]
    /// boss damage and [4] awards; [0] is not read. The model is updated first, then the log is
    /// fetched from the center server to play the battle replay.
    /// </summary>
    void ParseCsFight(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        if (result is ErlString)
        {
            var index = result.getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + index));
        }
        else
        {
            var contentArray = result as ErlArray;
            
            CrystalBattleModel.Inst.CurrentFightResult = contentArray.Value[1].getValueString() == "1" ? true : false;
            var logid = contentArray.Value[2].getValueString();
            // A direct player fight is marked as not a boss fight, and FightAwards is cleared so
            // that only this fight's rewards remain.
            CrystalBattleModel.Inst.IsBoos = false;
            CrystalBattleModel.Inst.FightBossHurtVal = ClassStaticEx.ToLong(contentArray.Value[3].getValueString());
            CrystalBattleModel.Inst.FightAwards.Clear();
            ErlArray data7 = (ErlArray)contentArray.Value[4];
            for (int i = 0; i < data7.Value.Length; i++)
            {
                // Each award entry is handed whole to the AwardData constructor, which does its
                // own parsing.
                AwardData data = new AwardData((ErlArray)data7.Value[i]);
                CrystalBattleModel.Inst.FightAwards.Add(data);
            }
            // GetCenterBattleLog replaces m_BattleLogBack with this lambda, and logid is captured
            // for the replay info. If the log request fails, ParseGetBattleLog shows its own tip
            // and this lambda never runs, so m_FightBack is not called.
            GetCenterBattleLog(logid, battlemsg =>
            {
                var logcontent = battlemsg.getValue("msg");

                // This checks the decoded log message's own "msg" value. When it is a string, that
                // text is shown as the tip directly, without a Lang lookup.
                if (logcontent is ErlString)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, (logcontent as ErlString).getValueString());
                }
                else
                {
                    // The replay's result camp is 1 for a win and 0 for a loss, taken from
                    // CurrentFightResult set above.
                    BattleBackModel.inst.GameOverCamp = CrystalBattleModel.Inst.CurrentFightResult?1:0;
                    var syncUi = new SyncUiEvent(new BattleLogInfo() { logId = logid, type = Def.eSceneType.CrystalBattle, logMsg = battlemsg });
                    var controller = Facade.getModule<CrystalBattleController>();
                    var view = controller.GetView();
                    // The crystal battle view is marked to close every other view before
                    // BattleBackShow is dispatched. If the view is missing, only an error is
                    // logged and the replay still goes ahead.
                    if (view != null)
                        view.CloseAllViewButMe = true;
                    else
                        Log.error("怎么水晶战役的View就没有了呢？检查！");
                    GlobalEvent.dispatch(eEventName.BattleBackShow, syncUi);
                    // The fight callback runs after BattleBackShow has been dispatched but before
                    // TryFinish. Listeners of that event have therefore already received the sync
                    // event by the time the caller is notified.
                    if (m_FightBack!=null)
                        m_FightBack();
                    syncUi.TryFinish();
                }
            });
        }
    }
    /// <summary>
    /// A string reply is either "ok", which calls back, or an error tip. An array reply starts with
    /// an event name; the fight result handled here does not invoke m_GetEventBack.
    /// </summary>
    void ParseInterviewEvent(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        if (result is ErlString)
        {
            var content = result.getValueString();
            if (content == "ok")
            {
                if (m_GetEventBack != null) m_GetEventBack();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
            }
        }
        else
        {
            var array = result as ErlArray;
            var eventName = array.Value[0].getValueString();
            switch (eventName)
            {
                case "target_info":
                    // In "target_info", [1] is the target player [uid, name, server, icon, exp,
                    // vip exp], [2] the team id and [3] a pair of fight and guard role lists.
                    // Player and VIP levels are derived from exp through UserConfig and VipConfig.
                    var targetData = array.Value[1]  as ErlArray;
                    var teamInfo = new PlayerTeamInfo();
                    var teamPlayer = new PlayerInfo()
                    {
                        uid = targetData.Value[0].getValueString(),
                        playerName = targetData.Value[1].getValueString(),
                        severName = targetData.Value[2].getValueString(),
                        icon = targetData.Value[3].getValueString(),
                        lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(targetData.Value[4].getValueString())),
                        vipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(targetData.Value[5].getValueString())),
                    };
                    teamInfo.player = teamPlayer;
                    teamInfo.teamId = ClassStaticEx.ToInt(array.Value[2].getValueString());
                    teamInfo.teamFightList = new List<TeamFightRole>();
                    teamInfo.teamGuardList = new List<TeamFightRole>();
                    ErlArray teamArrayData = array.Value[3] as ErlArray;
                    // The roles array is a pair: index 0 holds the fighting roles and index 1 the
                    // guard roles. ParseTeam appends each into its own freshly created list.
                    ErlArray teamFightData = teamArrayData.Value[0] as ErlArray;
                    ErlArray teamGuardData = teamArrayData.Value[1] as ErlArray;
                    ParseTeam(teamFightData, teamInfo.teamFightList);
                    ParseTeam(teamGuardData, teamInfo.teamGuardList);
                    break;
                case "fight":
                    // "fight" uses the same layout as the ParseCsFight array, [1] win flag, [2]
                    // log id, [3] boss damage, [4] awards. Here IsBoos is left unchanged.
                    CrystalBattleModel.Inst.CurrentFightResult = array.Value[1].getValueString() == "1" ? true : false;
                    var logid = array.Value[2].getValueString();
                    CrystalBattleModel.Inst.FightBossHurtVal = ClassStaticEx.ToLong(array.Value[3].getValueString());
                    CrystalBattleModel.Inst.FightAwards.Clear();
                    var d7 = (ErlArray)array.Value[4];
                    for (int i = 0; i < d7.Value.Length; i++)
                    {
                        AwardData temp = new AwardData((ErlArray)d7.Value[i]);
                        CrystalBattleModel.Inst.FightAwards.Add(temp);
                    }
                    // As in ParseCsFight, the replay is built inside the log callback. Here
                    // CsSnapCloseView is dispatched after BattleBackShow instead of a caller
                    // callback being invoked.
                    GetCenterBattleLog(logid, battlemsg =>
                    {
                        var logcontent = battlemsg.getValue("msg");

                        if (logcontent is ErlString)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, (logcontent as ErlString).getValueString());
                        }
                        else
                        {
                            BattleBackModel.inst.GameOverCamp = CrystalBattleModel.Inst.CurrentFightResult ? 1 : 0;
                            var syncUi = new SyncUiEvent(new BattleLogInfo() { logId = logid, type = Def.eSceneType.CrystalBattle, logMsg = battlemsg });
                            var controller = Facade.getModule<CrystalBattleController>();
                            var view = controller.GetView();
                            if (view != null)
                                view.CloseAllViewButMe = true;
                            else
                                Log.error("怎么水晶战役的View就没有了呢？检查！");
                            GlobalEvent.dispatch(eEventName.BattleBackShow, syncUi);
                            GlobalEvent.dispatch(eEventName.CsSnapCloseView);
                            syncUi.TryFinish();
                        }
                    });
                    break;
            }
        }

    }
    /// <summary>
    /// Buying tickets only reports success. The ticket count is not changed here.
    /// </summary>
    void ParseBuyAirTicket(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        var content = result.getValueString();
        if (content == "ok")
        {
            if (m_BuyAirTicketBack != null) m_BuyAirTicketBack();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
        }
    }
    /// <summary>
    /// "ok" decrements the local ticket count and raises CrystalTickesChange before calling back.
    /// The out-of-fly-times error opens the buy view instead of showing a tip. An array reply
    /// describes a team found at the destination.
    /// </summary>
    void ParseUseAirTicket(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        if (result is ErlString)
        {
            var content = result.getValueString();
            if (content == "ok")
            {
                // The count is only decremented on the client. For example, 3 tickets become 2
                // without the server being asked again.
                CrystalBattleModel.Inst.myAirTickets--;
                GlobalEvent.dispatch(eEventName.CrystalTickesChange);
                if (m_UseAirTicketBack != null) m_UseAirTicketBack();
            }
            else if (content.Equals("cross_crystal_battle_not_fly_times"))
            {
                GlobalEvent.dispatch(eEventName.CrystalOpenBuyFlyView);
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
            }
        }
        else
        {
            var contentArray = result as ErlArray;
            var teamArray = contentArray.Value[1] as ErlArray;

            var flyTeamInfo = new PlayerTeamInfo();
            // This player array puts the server name at [1] and the player name at [2], the
            // reverse of the "target_info" layout in ParseInterviewEvent.
            var flyPlayer = new PlayerInfo()
            {
                uid = teamArray.Value[0].getValueString(),
                playerName = teamArray.Value[2].getValueString(),
                severName = teamArray.Value[1].getValueString(),
                icon = teamArray.Value[3].getValueString(),
                lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(teamArray.Value[4].getValueString())),
                vipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(teamArray.Value[5].getValueString())),
            };
            flyTeamInfo.player = flyPlayer;
            flyTeamInfo.teamId = ClassStaticEx.ToInt(contentArray.Value[2].getValueString());
            flyTeamInfo.teamFightList = new List<TeamFightRole>();
            flyTeamInfo.teamGuardList = new List<TeamFightRole>();
            ErlArray teamArrayData = contentArray.Value[3] as ErlArray;
            ErlArray teamFightData = teamArrayData.Value[0] as ErlArray;
            ErlArray teamGuardData = teamArrayData.Value[1] as ErlArray;
            ParseTeam(teamFightData, flyTeamInfo.teamFightList);
            ParseTeam(teamGuardData, flyTeamInfo.teamGuardList);
        }
    }
    /// <summary>
    /// A simple "ok" or error-code reply. Inspiration state is not refreshed here.
    /// </summary>
    void ParesBuyInspire(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        var content = result.getValueString();
        if (content == "ok")
        {
            if (m_BuyInspireBack != null) m_BuyInspireBack();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
        }
    }
    #region 报名信息
    /// <summary>
    /// A string reply shows a tip and returns without calling back. An array reply is a list of
    /// guild entries in the same eight-field layout as ParseBattleInfo's guild list.
    /// </summary>
    void ParesSignInfo(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        if (result is ErlString)
        {
            ErlString data = result as ErlString;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + data.getValueString()));
            return;
        }
        ErlArray data2 = result as ErlArray;
        // A new list is built on each reply, so the caller owns it and
        // CrystalBattleModel.GuildInfoList is left untouched.
        List<GfResultData> tempList = new List<GfResultData>();
        for (int j = 0; j < data2.Value.Length; j++)
        {

            ErlArray data3 = (ErlArray)data2.Value[j];
            GfResultData data4 = new GfResultData();
            data4.GId = data3.Value[0].getValueString();
            data4.honorLv = ClassStaticEx.ToInt(data3.Value[1].getValueString());
            data4.guildName = data3.Value[2].getValueString();
            data4.guildIcon = ClassStaticEx.ToInt(data3.Value[3].getValueString());
            data4.guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), ClassStaticEx.ToInt(data3.Value[4].getValueString()));
            data4.joinNum = ClassStaticEx.ToInt(data3.Value[5].getValueString());
            data4.integral = ClassStaticEx.ToInt(data3.Value[6].getValueString());
            data4.server = data3.Value[7].getValueString();
            tempList.Add(data4);
        }
        if (m_GetSignInfoBack != null) m_GetSignInfoBack(tempList);
    }
    #endregion
    /// <summary>
    /// Appends to teamList without clearing it, so callers pass a freshly created list. Role
    /// entries are [id, icon, stage, role exp, star, fight value]; the exp becomes a level string
    /// through RoleExpConfig.
    /// </summary>
    void ParseTeam(ErlArray teamGuardData, List<TeamFightRole> teamList)
    {
        for (int i = 0; i < teamGuardData.Value.Length; i++)
        {
            var roleData = teamGuardData.Value[i] as ErlArray;
            // Empty role entries are skipped, so the resulting list can be shorter than the array
            // sent by the server.
            if (roleData.Value.Length == 0) continue;
            TeamFightRole info = new TeamFightRole()
            {
                id = roleData.Value[0].getValueString(),
                icon = roleData.Value[1].getValueString(),
                stage = ClassStaticEx.ToInt(roleData.Value[2].getValueString()),
                level = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), ClassStaticEx.ToLong(roleData.Value[3].getValueString())).ToString(),
                star = ClassStaticEx.ToInt(roleData.Value[4].getValueString()),
                fightVal = ClassStaticEx.ToInt(roleData.Value[5].getValueString()),
            };
            teamList.Add(info);
        }
    }
    /// <summary>
    /// A log team array is [uid, server, name, icon, exp, vip exp, [fight roles, guard roles],
    /// fight power]. Unlike the other team parsers, teamId is not set here.
    /// </summary>
    PlayerTeamInfo ParseLogTeam(ErlArray teamArr)
    {
        PlayerTeamInfo tempInfo = new PlayerTeamInfo();
        PlayerInfo player = new PlayerInfo()
        {
            uid = teamArr.Value[0].getValueString(),
            severName = teamArr.Value[1].getValueString(),
            playerName = teamArr.Value[2].getValueString(),
            icon = teamArr.Value[3].getValueString(),
            lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(teamArr.Value[4].getValueString())),
            vipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(teamArr.Value[5].getValueString())),
        };
        tempInfo.player = player;
        tempInfo.teamFightList = new List<TeamFightRole>();
        tempInfo.teamGuardList = new List<TeamFightRole>();
        ErlArray teamArrayData = teamArr.Value[6] as ErlArray;
        tempInfo.fightPower = teamArr.Value[7].getValueString();
        ErlArray teamFightData = teamArrayData.Value[0] as ErlArray;
        ErlArray teamGuardData = teamArrayData.Value[1] as ErlArray;
        ParseTeam(teamFightData, tempInfo.teamFightList);
        ParseTeam(teamGuardData, tempInfo.teamGuardList);
        return tempInfo;
    }
    /// <summary>
    /// A log entry is [attacker team, defender team, is-attack flag, win flag, log id, version,
    /// fight time]. Both flags count as true only when the value is the string "1".
    /// </summary>
    CSBattleLogInfo ParseBattleLog(ErlArray logData)
    {
        var aTeam = logData.Value[0] as ErlArray;
        var dTeam = logData.Value[1] as ErlArray;
        CSBattleLogInfo battleLog = new CSBattleLogInfo()
        {
            isAttack = logData.Value[2].getValueString() == "1" ? true : false,
            win = logData.Value[3].getValueString() == "1" ? true : false,
            logId = logData.Value[4].getValueString(),
            version = logData.Value[5].getValueString(),
            fightTime = ClassStaticEx.ToLong(logData.Value[6].getValueString()),
        };
        PlayerTeamInfo aPlayer = ParseLogTeam(aTeam);
        battleLog.Attacker = aPlayer;
        PlayerTeamInfo dPlayer = ParseLogTeam(dTeam);
        battleLog.defend = dPlayer;
        return battleLog;
    }

    #region 中控消息
    /// <summary>
    /// Each connect status value is handled differently. For 1, the logged-in flag is cleared and a
    /// connection is opened, with login run when it completes. For 2, NetHandler reconnects and
    /// login is not started from here. Any other value goes straight to login.
    /// </summary>
    public void ConnectCenterServer(CallBack call,int connType)
    {
        // Stores the connection manager on the model so that CloseCenterServer can later close
        // this address through it.
        CrystalBattleModel.Inst.connectManager = ConnectManager.manager();
        if (NetHandler == null)
            NetHandler = new CrystalBattleNetHandler();
        // Wraps the login in a completion handle. In the status 1 path it then runs only after
        // getInstance reports the connection ready.
        var deleFinish = new CallBackHandle(() => LoginCenterServer(call,connType));
        int status = ConnectManager.manager().getConnectStatus(CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
        Log.l(status);
        if (status == 1)
        {
            CrystalBattleModel.Inst.IsGameCenterLogined = false;
            CrystalBattleModel.Inst.connectManager.getInstance(CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort, deleFinish);
        }
        else if (status == 2)
        {
            NetHandler.closeAndReconnect();
        }
        else
            deleFinish();
    }
    /// <summary>
    /// Sends a login only if IsGameCenterLogined is false. Either way it continues to
    /// GetCenterInfo, whose reply calls the given callback.
    /// </summary>
    public void LoginCenterServer(CallBack call,int loginType)
    {
        Log.l("LoginCenterServer", CrystalBattleModel.Inst.IsGameCenterLogined);
        if (CrystalBattleModel.Inst.IsGameCenterLogined == false)
        {
            // The login carries the player's uid, a fixed type of 14 and the current language. It
            // goes through the center address overload of Access.
            ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_login/login");
            msg.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
            msg.addValue("type", new ErlInt(14));
            msg.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
            Access(msg, sMsg =>
            {
                string value = sMsg.getValue("msg").getValueString();
                if (value == "ok")
                {
                    Log.l("登录PVP 服务器成功0");
                    // The flag is set before GetCenterInfo runs, so a later ConnectCenterServer
                    // that finds the connection already up skips the login.
                    CrystalBattleModel.Inst.IsGameCenterLogined = true;
                    GetCenterInfo(call);
                }
                else
                {
                    // A failed login tears down the center connection. The caller's callback is
                    // dropped, because CloseCenterServer is given null.
                    CloseCenterServer(null);
                }
            }, CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
        }
        else
        {
            GetCenterInfo(call);
        }
    }
    /// <summary>
    /// The flag is cleared first, so any later connect logs in again. Then the connection is closed
    /// through the stored manager, NetHandler is disposed, and the manager reference is dropped.
    /// The callback runs last.
    /// </summary>
    public void CloseCenterServer(CallBack call = null)
    {
        Log.l("断开中控链接");
        CrystalBattleModel.Inst.IsGameCenterLogined = false;
        if (CrystalBattleModel.Inst.connectManager != null)
            CrystalBattleModel.Inst.connectManager.closeConnect(CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
        if (NetHandler != null)
        {
            NetHandler.Dispose();
            NetHandler = null;
        }
        CrystalBattleModel.Inst.connectManager = null;
        if (call != null)
            call();
    }
    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="arrayid"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="call"></param>
    public void Move(int arrayid, int x, int y, CallBack<ErlArray> call = null)
    {
        // Moves a team. ParseMove reports the outcome through the three-way callback described at
        // m_Move.
        m_Move = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/move");
        msg.addValue("arrayid", new ErlInt(arrayid));
        msg.addValue("x", new ErlInt(x));
        msg.addValue("y", new ErlInt(y));
        Access(msg, new CallBack<ErlKVMessage>(ParseMove), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 中控内获取战报
    /// </summary>
    /// <param name="logid"></param>
    public void GetCenterBattleLog(string logid, CallBack<ErlKVMessage> call = null)
    {
        // Requests a battle log by its string id. The reply is a byte array that ParseGetBattleLog
        // decodes before calling back.
        m_BattleLogBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_battle_log");
        msg.addValue("id", new ErlString(logid));
        Access(msg, new CallBack<ErlKVMessage>(ParseGetBattleLog), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取中控信息
    /// </summary>
    /// <param name="call"></param>
    public void GetCenterInfo(CallBack call = null)
    {
        // Fetches the full battlefield snapshot (banners, own teams, other players and events).
        // This is the last step of the login chain.
        m_CenterInfoBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_info");
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterInfo), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取战斗贡献or伤害排行
    /// </summary>
    /// <param name="type"></param>
    /// <param name="call"></param>
    public void GetCenterBattleRank(int type, CallBack<List<CsArmyRank>> call = null, CallBack<List<CsPlayerRank>> call2 = null)
    {
        // The requested type is remembered in centerRankType so that the parser knows which layout
        // to read. Type 1 returns army ranks; any other type returns player damage ranks.
        m_ArmyRankBack = call;
        m_HurtRankBack = call2;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_rank");
        msg.addValue("type", new ErlInt(type));
        centerRankType = type;
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterRank), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    public void GetCenterMarkInfo(CallBack call = null)
    {
        m_MarkBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_sign");
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterMark), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取战斗贡献or伤害排行
    /// </summary>
    /// <param name="type"></param>
    /// <param name="call"></param>
    public void GetCenterBattleRank(int type, CallBack<string> call = null)
    {
        // This overload reads the reply with ParseGetCenterRank1 and only returns the player's own
        // guild value as a string.
        m_ArmyRankBack1 = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_rank");
        msg.addValue("type", new ErlInt(type));
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterRank1), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    public void GetCenterBattleRank(CallBack<string> call = null)
    {
        // Always asks for type 1. ParseGetCenterRank2 also rebuilds
        // CrystalBattleModel.GuildInfoList from the reply.
        m_ArmyRankBack1 = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_rank");
        msg.addValue("type", new ErlInt(1));
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterRank2), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取聊天信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="call"></param>
    public void GetChatInfo(int type, CallBack call = null)
    {
        m_GetChatBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_chat");
        // Maps the client channel to the server's numbering. 0 becomes 2, and 1 is sent as 1; any
        // other value is sent unchanged. For example, GetChatInfo(0) requests server channel 2.
        if (type == 0)
        {
            type = 2;
        }
        else if (type == 1)
        {
            type = 1;
        }
        msg.addValue("type", new ErlInt(type));
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCenterChat), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 发送聊天
    /// </summary>
    /// <param name="type"></param>
    /// <param name="str"></param>
    /// <param name="audioTime"></param>
    /// <param name="call"></param>
    public void SendChat(int type, string str, int audioTime = 0, CallBack call = null)
    {
        m_SendChatBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/chat");
        // Uses the same channel mapping as GetChatInfo. CsBroadcast's "chat" case maps server
        // channel 2 back to 0.
        if (type == 0)
        {
            type = 2;
        }
        else if (type == 1)
        {
            type = 1;
        }
        msg.addValue("type", new ErlInt(type));
        msg.addValue("msgs", new ErlString(str));
        // audioTime is sent as the "voice" value and defaults to 0 for text messages.
        msg.addValue("voice", new ErlInt(audioTime));
        Access(msg, new CallBack<ErlKVMessage>(SendChatMessage), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 在地图定点标记与取消
    /// </summary>
    /// <param name="markid"></param>
    /// <param name="pos"></param>
    /// <param name="content"></param>
    /// <param name="call"></param>
    public void CsMakeMark(int markid, string pos, string content, CallBack call = null)
    {
        m_MakeMarkBack = call;
        // Commas become '+' to match the "x+y" form that ParseGetCenterMark and the "sign"
        // broadcast split on; for example "12,34" is sent as "12+34". pos must not be null because
        // Replace runs before the empty check. An empty pos simply omits "xy".
        pos = pos.Replace(',','+');
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/sign");
        msg.addValue("id", new ErlInt(markid));
        if (!string.IsNullOrEmpty(pos))
            msg.addValue("xy", new ErlString(pos));
        // Empty content leaves "msgs" out of the request.
        if (!string.IsNullOrEmpty(content))
            msg.addValue("msgs", new ErlString(content));
        Access(msg, new CallBack<ErlKVMessage>(ParseMakeMark), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取日志
    /// </summary>
    /// <param name="call"></param>
    public void GetCentLog(CallBack<List<CSBattleLogInfo>> call = null)
    {
        // Fetches the center battle log list. Each entry is parsed by ParseBattleLog into a new
        // list handed to the callback.
        m_GetCenterLogBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_log");
        Access(msg, new CallBack<ErlKVMessage>(ParseGetCentLog), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取事件信息
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="call"></param>
    public void GetEventInfo(int eventId, int arrayID, CallBack<string> call = null)
    {
        // Asks about one event for one army. The result is written into model fields that depend
        // on the event kind, and the callback then gets "" for success or the error string.
        m_GetEventInfo = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_event_info");
        msg.addValue("eventid", new ErlInt(eventId));
        msg.addValue("arrayid", new ErlInt(arrayID));
        Access(msg, new CallBack<ErlKVMessage>(ParseGetEvent), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }
    /// <summary>
    /// 获取队伍血量信息
    /// </summary>
    /// <param name="call"></param>
    public void GetTeamHpInfo(CallBack call = null)
    {
        // Fetches HP and walk values for the player's own teams. They are merged into
        // CrystalBattleModel.MyTeam by team id.
        m_GetTeamHpInfo = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_crystal_battle_scene_port/get_array_hp_info");
        Access(msg, new CallBack<ErlKVMessage>(ParseTeamHpInfo), CrystalBattleModel.Inst.CenterIp, CrystalBattleModel.Inst.CenterPort);
    }

    /// <summary>
    /// 移动返回
    /// </summary>
    /// <param name="msg"></param>
    void ParseMove(ErlKVMessage msg)
    {
        // On success the callback gets null, so callers must check for null before reading the
        // array.
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string error = content.getValueString();
            if (error == "ok")
            {
                if (m_Move != null) m_Move(null);
                return;
            }
            else
            {
                // The empty-array signal is used only when a callback is present. Without one, the
                // not-move code is shown as a tip like any other error.
                if (m_Move != null && error.Equals("center_cross_crystal_battle_scene_not_move"))
                    m_Move(new ErlArray());
                else
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + error));
            }

        }
        else
        {
            ErlArray data = content as ErlArray;
            // A non-string reply is passed through unparsed; interpreting the array is left to the
            // caller.
            if (m_Move != null) m_Move(data);
        }
    }
    /// <summary>
    /// An error string shows a tip and skips the callback, so the fight replay chains in
    /// ParseCsFight and ParseInterviewEvent stop here on failure.
    /// </summary>
    void ParseGetBattleLog(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            // The success value is an ErlByteArray. Its bytes are decoded by
            // LorbebexKVMsgUtils.ParseMessage into an ErlKVMessage, which is logged and then
            // passed on.
            var logdata = LorbebexKVMsgUtils.ParseMessage((content as ErlByteArray).Value.toArray());
            Log.l("CRYSTALBATTLE_VIDEO", logdata.getLogStr());

            if (m_BattleLogBack != null)
                m_BattleLogBack(logdata);
        }
    }
    /// <summary>
    /// The array reply is [banner ids, own teams, [other player groups, events]]. Banners, teams,
    /// other players and events are all rebuilt from it in that order before the callback runs.
    /// </summary>
    void ParseGetCenterInfo(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
            return;
        }

        var model = CrystalBattleModel.Inst;
        var contentArray = content as ErlArray;
        var bannerArray = contentArray.Value[0] as ErlArray;
        model.GuildBanner.Clear();
        model.CircleSpirtesDic.Clear();
        model.HeadBgSpirtesDic.Clear();
        // Banner i is paired with the i-th entry of BannerSpirtes, CircleSpirtes and
        // HeadBgSpirtes. Those arrays must therefore be at least as long as the banner list, and
        // banner ids must be unique, since Dictionary.Add rejects duplicates.
        for (int i = 0; i < bannerArray.Value.Length; i++)
        {
            var banner = bannerArray.Value[i].getValueString();
            model.GuildBanner.Add(banner, model.BannerSpirtes[i]);
            model.CircleSpirtesDic.Add(banner, model.CircleSpirtes[i]);
            model.HeadBgSpirtesDic.Add(banner, model.HeadBgSpirtes[i]);
        }

        var teamArray = contentArray.Value[1] as ErlArray;
        var teamLen = teamArray.Value.Length;
        model.TeamCount = teamLen;
        // MyTeam is replaced by a new array sized to this reply. Any references held to the old
        // array, or to teams in it, stop being updated.
        model.MyTeam = new MyCsTeam[teamLen];
        for (int i = 0; i < teamLen; i++)
        {
            var data = teamArray.Value[i] as ErlArray;
            var info = new MyCsTeam();
            var xyData = data.Value[0];
            // The position is either an ErlInt or an [x, y] pair. An ErlInt is kept as a string in
            // eventPos and x and y are left unset; a pair fills x and y.
            if (xyData is ErlInt)
            {
                info.eventPos = xyData.getValueString();
            }
            else
            {
                var xyArray = xyData as ErlArray;
                info.x = ClassStaticEx.ToInt(xyArray.Value[0].getValueString());
                info.y = ClassStaticEx.ToInt(xyArray.Value[1].getValueString());
            }
            info.teamId = ClassStaticEx.ToInt(data.Value[1].getValueString());
            info.teamFightList = new List<TeamFightRole>();
            info.teamGuardList = new List<TeamFightRole>();
            var teamRoles = data.Value[2] as ErlArray;
            var teamFightData = teamRoles.Value[0] as ErlArray;
            ErlArray teamGuardData = teamRoles.Value[1] as ErlArray;
            ParseTeam(teamFightData, info.teamFightList);
            ParseTeam(teamGuardData, info.teamGuardList);

            // Each buff is an [id, end time] pair appended to the team's BuffData.
            var buffArray = data.Value[3] as ErlArray;
            for (int j = 0; j < buffArray.Value.Length; j++)
            {
                var buffData = buffArray.Value[j] as ErlArray;
                CsBuffData buff = new CsBuffData();
                buff.id = ClassStaticEx.ToInt(buffData.Value[0].getValueString());
                buff.endTime = ClassStaticEx.ToLong(buffData.Value[1].getValueString());
                info.BuffData.Add(buff);
            }

            model.MyTeam[i] = info;
            // fightBossTime is written after the team is stored in the array. This still works
            // because the array slot refers to the same MyCsTeam object.
            info.fightBossTime = ClassStaticEx.ToLong(data.Value[4].getValueString());
        }

        // [2][0] holds groups of player entries, and [2][1] holds the event list. Each player
        // entry is [uid, army id, team id, [x, y], first hero id, fight power].
        var oherArray = contentArray.Value[2] as ErlArray;
        var player = oherArray.Value[0] as ErlArray;
        var eventArray = oherArray.Value[1] as ErlArray;
        model.OtherPlayers.Clear();
        for (int i = 0; i < player.Value.Length; i++)
        {
            var subData = player.Value[i] as ErlArray;
            for (int j = 0; j < subData.Value.Length; j++)
            {
                var playerData = subData.Value[j] as ErlArray;
                var uid = playerData.Value[0].getValueString();
                // The local player's own teams are skipped, because they are already held in
                // MyTeam.
                if (uid == UserInfoModel.inst.Uid)
                {
                    continue;
                }
                var tempInfo = new CsOtherTeam();
                tempInfo.uid = uid;
                tempInfo.armyId = playerData.Value[1].getValueString();
                tempInfo.teamId = ClassStaticEx.ToInt(playerData.Value[2].getValueString());
                ErlArray XYarray = playerData.Value[3] as ErlArray;
                tempInfo.x = ClassStaticEx.ToInt(XYarray.Value[0].getValueString());
                tempInfo.y = ClassStaticEx.ToInt(XYarray.Value[1].getValueString());
                tempInfo.firstHeroId = playerData.Value[4].getValueString();
                tempInfo.fightPower = playerData.Value[5].getValueString();
                // Other teams are keyed by uid followed by team id; for example uid "abc" with
                // team 2 gives "abc2". A repeated key is logged and the later entry dropped, so
                // the first one sent is kept.
                if (model.OtherPlayers.ContainsKey(uid + tempInfo.teamId))
                    Log.error("获取中控信息中，服务器发送的玩家有重复，id为：" + uid + "队伍：" + tempInfo.teamId);
                else
                    model.OtherPlayers.Add(uid + tempInfo.teamId, tempInfo);
            }
        }

        // Events are [id, army id, start time], keyed by id. A repeated id would make Add throw.
        model.CsEventDic.Clear();
        for (int i = 0; i < eventArray.Value.Length; i++)
        {
            var data = eventArray.Value[i] as ErlArray;
            var tempInfo = new CsEvent()
            {
                id = ClassStaticEx.ToInt(data.Value[0].getValueString()),
                armyId = data.Value[1].getValueString(),
                startTime = ClassStaticEx.ToLong(data.Value[2].getValueString()),
            };
            model.CsEventDic.Add(tempInfo.id, tempInfo);
        }
        Log.l("获取了战场信息");
        if (m_CenterInfoBack != null) m_CenterInfoBack();
    }
    /// <summary>
    /// The array reply's [1] is a list of [guild info, value] pairs. GuildInfoList is rebuilt from
    /// all of them, and the value for the player's own guild (m_sociatyID) is returned. If that
    /// guild is absent the result is "0".
    /// </summary>
    void ParseGetCenterRank2(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            var contentArray = content as ErlArray;
            var tempArray = contentArray.Value[1] as ErlArray;
            CrystalBattleModel.Inst.GuildInfoList.Clear();
            var tempStr = "0";
            for (int i = 0; i < tempArray.Value.Length; i++)
            {
                var tempSubArray = tempArray.Value[i] as ErlArray;
                var subArray= tempSubArray.Value[0] as ErlArray;
                GfResultData tempData = new GfResultData()
                {
                    GId = subArray.Value[0].getValueString(),
                    honorLv = ClassStaticEx.ToInt(subArray.Value[1].getValueString()),
                    guildName = subArray.Value[2].getValueString(),
                    guildIcon = ClassStaticEx.ToInt(subArray.Value[3].getValueString()),
                    guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), ClassStaticEx.ToInt(subArray.Value[4].getValueString())),
                    joinNum = ClassStaticEx.ToInt(subArray.Value[5].getValueString()),
                    integral = ClassStaticEx.ToInt(subArray.Value[6].getValueString()),
                    server = subArray.Value[7].getValueString()
                };
                CrystalBattleModel.Inst.GuildInfoList.Add(tempData);
                // The loop does not stop at the player's guild, because every entry still has to
                // be added to GuildInfoList.
                if(tempData.GId == SociatySystemModel.s_instance.m_sociatyID)
                    tempStr = tempSubArray.Value[1].getValueString();

            }
            if (m_ArmyRankBack1 != null)
                m_ArmyRankBack1(tempStr);
            
        }
    }
    /// <summary>
    /// Reads the same [guild info, value] list as ParseGetCenterRank2 but does not write the model.
    /// A string reply is dropped with no tip and no callback.
    /// </summary>
    void ParseGetCenterRank1(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            return;
        }
        else
        {
            var contentArray = content as ErlArray;
            var tempArray = contentArray.Value[1] as ErlArray;
            // The result defaults to "4" when the player's guild is not in the list. The loop
            // stops at the first match.
            var tempStr = "4";
            for (int i = 0; i < tempArray.Value.Length; i++)
            {
                var tempSubArray = tempArray.Value[i] as ErlArray;
                var tempGuildArray = tempSubArray.Value[0] as ErlArray;
                var guildId = tempGuildArray.Value[0].getValueString();
                if (guildId == SociatySystemModel.s_instance.m_sociatyID)
                {
                    tempStr = tempSubArray.Value[1].getValueString();
                    break;
                }
            }
            if (m_ArmyRankBack1 != null)
                m_ArmyRankBack1(tempStr);
        }
    }
    /// <summary>
    /// [0] is the player's own rank and [1] the rank list. For type 1 the entries are [guild info,
    /// crystal value]. For any other type the entries are [player info, damage value], and [2]
    /// holds the player's own damage.
    /// </summary>
    void ParseGetCenterRank(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            var contentArray = content as ErlArray;
            var myRank = ClassStaticEx.ToInt(contentArray.Value[0].getValueString());
            var tempArray = contentArray.Value[1] as ErlArray;
            if (centerRankType == 1)
            {
                // The army rank goes to myArmyCenterRank. A type-1 reply does not write myHurtRank
                // or myHurtValue.
                CrystalBattleModel.Inst.myArmyCenterRank = myRank;
                List<CsArmyRank> result = new List<CsArmyRank>();
                for (int i = 0; i < tempArray.Value.Length; i++)
                {
                    var tempSubArray = tempArray.Value[i] as ErlArray;
                    var guildObj = tempSubArray.Value[0] as ErlArray;
                    CsArmyRank tempRank = new CsArmyRank()
                    {
                        GId = guildObj.Value[0].getValueString(),
                        honorLv = ClassStaticEx.ToInt(guildObj.Value[1].getValueString()),
                        guildName = guildObj.Value[2].getValueString(),
                        guildIcon = ClassStaticEx.ToInt(guildObj.Value[3].getValueString()),
                        guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), ClassStaticEx.ToInt(guildObj.Value[4].getValueString())),
                        joinNum = ClassStaticEx.ToInt(guildObj.Value[5].getValueString()),
                        integral = ClassStaticEx.ToInt(guildObj.Value[6].getValueString()),
                        server = guildObj.Value[7].getValueString(),
                        crystalValue = tempSubArray.Value[1].getValueString(),
                    };
                    result.Add(tempRank);
                }
                if (m_ArmyRankBack != null) m_ArmyRankBack(result);
            }
            else
            {
                // A damage reply updates myHurtRank and myHurtValue and leaves myArmyCenterRank as
                // it was.
                CrystalBattleModel.Inst.myHurtRank = myRank;
                CrystalBattleModel.Inst.myHurtValue = ClassStaticEx.ToLong(contentArray.Value[2].getValueString());
                List<CsPlayerRank> result = new List<CsPlayerRank>();
                for (int i = 0; i < tempArray.Value.Length; i++)
                {
                    var tempSubArray = tempArray.Value[i] as ErlArray;
                    CsPlayerRank tempRank = new CsPlayerRank();
                    ErlArray uPlayer = tempSubArray.Value[0] as ErlArray;
                    tempRank.uid = uPlayer.Value[0].getValueString();
                    tempRank.playerName = uPlayer.Value[1].getValueString();
                    tempRank.severName = uPlayer.Value[2].getValueString();
                    tempRank.icon = uPlayer.Value[3].getValueString();
                    tempRank.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(uPlayer.Value[4].getValueString()));
                    tempRank.vipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(uPlayer.Value[5].getValueString()));
                    tempRank.hurtValue = tempSubArray.Value[1].getValueString();
                    result.Add(tempRank);
                }
                if (m_HurtRankBack != null) m_HurtRankBack(result);
            }
        }
    }
    /// <summary>
    /// The array reply is [marks, log red-point flag, missions]. MarkList and MissionDic are
    /// cleared and rebuilt before m_MarkBack runs.
    /// </summary>
    void ParseGetCenterMark(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            var model = CrystalBattleModel.Inst;
            var contentArray = content as ErlArray;
            model.MarkList.Clear();
            var arrayMarks = contentArray.Value[0] as ErlArray;
            for (int i = 0; i < arrayMarks.Value.Length; i++)
            {
                CsMark tempMark = new CsMark();
                var arrayMark = arrayMarks.Value[i] as ErlArray;
                tempMark.markId = ClassStaticEx.ToInt(arrayMark.Value[0].getValueString());
                var valString = arrayMark.Value[1].getValueString();
                int temp = 0;
                // A mark target that parses as an int is an event id. Otherwise it is split on
                // '+'; for example "12+34" gives x 12 and y 34. A value that is neither would make
                // int.Parse throw.
                if (int.TryParse(valString, out temp))
                    tempMark.eventId = temp;
                else
                {
                    string[] tempStrs = valString.Split('+');
                    tempMark.x = int.Parse(tempStrs[0]);
                    tempMark.y = int.Parse(tempStrs[1]);
                }
                tempMark.content = arrayMark.Value[2].getValueString();
                model.MarkList.Add(tempMark);
            }

            // The log red point is on only when the flag is exactly the string "1".
            model.LogRedPoint = contentArray.Value[1].getValueString().Equals("1");

            model.MissionDic.Clear();
            var dataArray = (ErlArray)contentArray.Value[2];
            for (int i = 0; i < dataArray.Value.Length; i++)
            {
                var data = (ErlArray)dataArray.Value[i];
                var id = data.Value[0].getValueString();
                var num = ClassStaticEx.ToFloat(data.Value[1].getValueString());
                // A mission id that appears twice keeps the last progress value read.
                if (model.MissionDic.ContainsKey(id))
                    model.MissionDic[id] = num;
                else
                    model.MissionDic.Add(id, num);
            }
            if (m_MarkBack != null) m_MarkBack();
        }
    }
    /// <summary>
    /// The current chat list is cleared and refilled. Messages are filed under
    /// model.m_CurrentChatType, not under the type that GetChatInfo sent, so that model field must
    /// match the requested channel.
    /// </summary>
    void ParseGetCenterChat(ErlKVMessage msg)
    {
        var model = CrystalBattleModel.Inst;
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            var contentArray = content as ErlArray;
            model.ClearCurrentChat();
            for (int i = 0; i < contentArray.Value.Length; i++)
            {
                var tempSubArray = contentArray.Value[i] as ErlArray;
                var tempInfo = GetChatData(tempSubArray);
                model.AddChat(tempInfo, (int)model.m_CurrentChatType);
            }
            if (m_GetChatBack != null) m_GetChatBack();
        }
    }
    /// <summary>
    /// A chat entry is [[uid, name, server, style, exp, vip exp], send time, text, audio seconds].
    /// tempInt walks the player fields in order, so their sequence must not change. Levels are
    /// derived from exp through UserConfig and VipConfig.
    /// </summary>
    GfChatData GetChatData(ErlArray sub)
    {
        GfChatData tempInfo = new GfChatData();
        var playerArray = sub.Value[0] as ErlArray;
        int tempInt = 0;
        tempInfo.Uid = playerArray.Value[tempInt++].getValueString();
        tempInfo.name = playerArray.Value[tempInt++].getValueString();
        tempInfo.server = playerArray.Value[tempInt++].getValueString();
        tempInfo.style = playerArray.Value[tempInt++].getValueString();
        var expVal = ClassStaticEx.ToLong(playerArray.Value[tempInt++].getValueString());
        tempInfo.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), expVal);
        expVal = ClassStaticEx.ToLong(playerArray.Value[tempInt++].getValueString());
        tempInfo.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), expVal);
        tempInfo.sendTime = ClassStaticEx.ToLong(sub.Value[1].getValueString());
        // The Unix send time becomes a bracketed hour:minute label with zero padding. For example,
        // 9:05 gives "[09:05]".
        DateTime temp = Utils.UnixTimeToDateTime(tempInfo.sendTime);
        var strHor = string.Format("[{0:D2}:{1:D2}]", temp.Hour, temp.Minute);
        tempInfo.time = strHor;
        tempInfo.chatStr = sub.Value[2].getValueString();
        tempInfo.audioTime = ClassStaticEx.ToInt(sub.Value[3].getValueString());
        return tempInfo;
    }
    /// <summary>
    /// Reports whether the chat was accepted. The message itself is expected to come back through
    /// the "chat" broadcast.
    /// </summary>
    void SendChatMessage(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        var content = result.getValueString();
        if (content == "ok")
        {
            if (m_SendChatBack != null) m_SendChatBack();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
        }
    }
    /// <summary>
    /// Only reports success. MarkList changes arrive through the "sign" and "deletesign"
    /// broadcasts.
    /// </summary>
    void ParseMakeMark(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        var content = result.getValueString();
        if (content == "ok")
        {
            if (m_MakeMarkBack != null) m_MakeMarkBack();
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content));
        }
    }
    void ParseGetCentLog(ErlKVMessage msg)
    {
        // An error string shows its tip and calls no callback.
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + content.getValueString()));
            return;
        }
        // Each entry is a full battle log array for ParseBattleLog. The result is a new list and
        // the model is not written.
        var contentArray = content as ErlArray;
        List<CSBattleLogInfo> result = new List<CSBattleLogInfo>();
        for (int i = 0; i < contentArray.Value.Length; i++)
        {
            var tempSubArray = contentArray.Value[i] as ErlArray;
            result.Add(ParseBattleLog(tempSubArray));
        }
        if (m_GetCenterLogBack != null) m_GetCenterLogBack(result);
    }
    /// <summary>
    /// CurrentEventType is reset to None before anything else. An error reply, or an event name
    /// with no case, therefore leaves it at None. The error string goes to the callback rather than
    /// being shown as a tip, so the caller decides how to report it.
    /// </summary>
    void ParseGetEvent(ErlKVMessage msg)
    {
        CrystalBattleModel model = CrystalBattleModel.Inst;
        model.CurrentEventType = eCsEventType.None;
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            if (m_GetEventInfo != null) m_GetEventInfo(val);
        }
        else
        {
            var contentArray = content as ErlArray;
            var eventName = contentArray.Value[0].getValueString();
            switch (eventName)
            {
                case "uids":
                    // "uids" gives a list of [uid, name] pairs. It replaces CsMemeberArr with an
                    // array of exactly that size.
                    model.CurrentEventType = eCsEventType.Origin;
                    var member = contentArray.Value[1] as ErlArray;
                    var memberLen = member.Value.Length;
                    model.CsMemeberArr = new CsMember[memberLen];
                    for (int i = 0; i < memberLen; i++)
                    {
                        var data = member.Value[i] as ErlArray;
                        CsMember tempMember = new CsMember()
                        {
                            uid = data.Value[0].getValueString(),
                            name = data.Value[1].getValueString(),
                        };
                        model.CsMemeberArr[i] = tempMember;
                    }
                    break;
                case "boos":
                    model.CurrentEventType = eCsEventType.boss;
                    // For a boss event, [1] is the event id, [2] is [max hp, current hp] as
                    // doubles, and [3] is the cooldown. The id must already be a key in
                    // CsEventDic, or the indexer throws.
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    ErlArray hp = contentArray.Value[2] as ErlArray;
                    model.BossMaxHp = ClassStaticEx.ToDouble(hp.Value[0].getValueString());
                    model.BossCurrentHp = ClassStaticEx.ToDouble(hp.Value[1].getValueString());
                    model.CsEventDic[model.CurrentEventId].cd = ClassStaticEx.ToLong(contentArray.Value[3].getValueString());
                    break;
                case "crystal":
                    model.CurrentEventType = eCsEventType.crystal;
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    // For a crystal event, [2] is production, [3] the garrison list and [4] the
                    // production time. Garrison entries are [slot key, player name, [fight roles,
                    // guard roles], uid], keyed by the int slot. A repeated slot would make Add
                    // throw.
                    model.crystalProduction = ClassStaticEx.ToInt(contentArray.Value[2].getValueString());
                    ErlArray GarrisonArray = contentArray.Value[3] as ErlArray;
                    model.crystalProductTime = ClassStaticEx.ToLong(contentArray.Value[4].getValueString());
                    model.EventGarrisonDic.Clear();
                    for (int i = 0; i < GarrisonArray.Value.Length; i++)
                    {
                        var sub = GarrisonArray.Value[i] as ErlArray;
                        var temp = new PlayerTeamInfo();
                        temp.player = new PlayerInfo();
                        int tempInt = ClassStaticEx.ToInt(sub.Value[0].getValueString());
                        temp.player.playerName = sub.Value[1].getValueString();
                        temp.player.uid = sub.Value[3].getValueString();
                        temp.teamFightList = new List<TeamFightRole>();
                        temp.teamGuardList = new List<TeamFightRole>();
                        var teamRoles = sub.Value[2] as ErlArray;
                        var teamFightArr = teamRoles.Value[0] as ErlArray;
                        ErlArray teamGuardArr = teamRoles.Value[1] as ErlArray;
                        ParseTeam(teamFightArr, temp.teamFightList);
                        ParseTeam(teamGuardArr, temp.teamGuardList);
                        model.EventGarrisonDic.Add(tempInt, temp);
                    }
                    break;
                case "crystal_target":
                    model.CurrentEventType = eCsEventType.crystalFight;
                    // m_CurrentFightPlayer is cleared before parsing, so it stays null unless the
                    // target array parses completely. The layout is [1] player info, [2] team id,
                    // [3] roles and [4] fight power; castleArray is the same array as
                    // contentArray.
                    model.m_CurrentFightPlayer = null;
                    var castleArray = content as ErlArray;
                    var tArray = castleArray.Value[1] as ErlArray;
                    var tPlayer = new PlayerTeamInfo();
                    var crystalPlayer = new PlayerInfo()
                    {
                        uid = tArray.Value[0].getValueString(),
                        playerName = tArray.Value[1].getValueString(),
                        severName = tArray.Value[2].getValueString(),
                        icon = tArray.Value[3].getValueString(),
                        lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToLong(tArray.Value[4].getValueString())),
                        vipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), ClassStaticEx.ToLong(tArray.Value[5].getValueString())),
                    };
                    tPlayer.player = crystalPlayer;
                    tPlayer.teamId = ClassStaticEx.ToInt(castleArray.Value[2].getValueString());
                    tPlayer.teamFightList = new List<TeamFightRole>();
                    tPlayer.teamGuardList = new List<TeamFightRole>();
                    ErlArray teamArrayData = castleArray.Value[3] as ErlArray;
                    tPlayer.fightPower = castleArray.Value[4].getValueString();
                    ErlArray teamFightData = teamArrayData.Value[0] as ErlArray;
                    ErlArray teamGuardData = teamArrayData.Value[1] as ErlArray;
                    ParseTeam(teamFightData, tPlayer.teamFightList);
                    ParseTeam(teamGuardData, tPlayer.teamGuardList);
                    model.m_CurrentFightPlayer = tPlayer;
                    break;
                case "portal_1":
                    // For "portal_1", only the event id and the cooldown in [2] are read. The id
                    // must already exist in CsEventDic.
                    model.CurrentEventType = eCsEventType.otherPortal;
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    model.CsEventDic[model.CurrentEventId].cd = ClassStaticEx.ToLong(contentArray.Value[2].getValueString());
                    break;
                case "portal_2":
                    model.CurrentEventType = eCsEventType.ownPortal;
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    // For "portal_2" and "portal_3", [2] is the list of destinations, stored as
                    // strings in PortalList after clearing it, and [3] is the cooldown.
                    ErlArray arr = (contentArray.Value[2] as ErlArray);
                    model.PortalList.Clear();
                    for (int i = 0; i < arr.Value.Length; i++)
                    {
                        model.PortalList.Add(arr.Value[i].getValueString());
                    }
                    model.CsEventDic[model.CurrentEventId].cd = ClassStaticEx.ToLong(contentArray.Value[3].getValueString());
                    break;
                case "portal_3":
                    model.CurrentEventType = eCsEventType.publicPortal;
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    ErlArray to = (contentArray.Value[2] as ErlArray);
                    model.PortalList.Clear();
                    for (int i = 0; i < to.Value.Length; i++)
                    {
                        model.PortalList.Add(to.Value[i].getValueString());
                    }
                    model.CsEventDic[model.CurrentEventId].cd = ClassStaticEx.ToLong(contentArray.Value[3].getValueString());
                    break;
                case "event":
                    // A generic event gives only its id and cooldown. As with the other event
                    // kinds, the id must already be in CsEventDic.
                    model.CurrentEventType = eCsEventType.otherEvent;
                    model.CurrentEventId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                    model.CsEventDic[model.CurrentEventId].cd = ClassStaticEx.ToLong(contentArray.Value[2].getValueString());
                    break;
            }
            // The empty string signals success to the caller, even when the event name matched no
            // case.
            if (m_GetEventInfo != null) m_GetEventInfo("");
        }
    }
    /// <summary>
    /// Entries are [team id, max hp, hp, walk value] and are matched against MyTeam by team id. Ids
    /// that do not match are ignored. MyTeam must already have been built by ParseGetCenterInfo.
    /// </summary>
    void ParseTeamHpInfo(ErlKVMessage msg)
    {
        var content = msg.getValue("msg");
        var model = CrystalBattleModel.Inst;
        if (content is ErlString)
        {
            string val = (content as ErlString).getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("CrystalBattle_" + val));
        }
        else
        {
            var contentArray = content as ErlArray;
            for (int i = 0; i < contentArray.Value.Length; i++)
            {
                var tempArray = contentArray.Value[i] as ErlArray;
                var teamId = ClassStaticEx.ToInt(tempArray.Value[0].getValueString());
                for (int j = 0; j < model.MyTeam.Length; j++)
                {
                    if (model.MyTeam[j].teamId == teamId)
                    {
                        model.MyTeam[j].maxHp = ClassStaticEx.ToLong(tempArray.Value[1].getValueString());
                        model.MyTeam[j].hp = ClassStaticEx.ToLong(tempArray.Value[2].getValueString());
                        model.MyTeam[j].walkValue = ClassStaticEx.ToInt(tempArray.Value[3].getValueString());
                    }
                }

            }
            if (m_GetTeamHpInfo != null) m_GetTeamHpInfo();
        }
    }
    #endregion

    #region 广播消息
    /// <summary>
    /// 广播消息
    /// </summary>
    /// <param name="msg"></param>
    void CsBroadcast(ErlKVMessage msg, Connect con)
    {
        // String broadcasts are ignored. An array broadcast starts with a type word that selects
        // how the rest is read and which GlobalEvent is raised.
        var content = msg.getValue("msg");
        if (content is ErlString)
        {
            return;
        }
        var model = CrystalBattleModel.Inst;
        var contentArray = content as ErlArray;
        var broType = contentArray.Value[0].getValueString();
        switch (broType)
        {
            case "move":
                // The move broadcasts forward the whole array, type word included, so listeners
                // parse the positions themselves.
                GlobalEvent.dispatch(eEventName.CsPlayerMove, contentArray);
                break;
            case "move1":
                GlobalEvent.dispatch(eEventName.CsPlayerMoveAndCreate, contentArray);
                break;
            case "intobattle":
                //生成其他玩家队伍
                var subArray = contentArray.Value[1] as ErlArray;
                // "intobattle" replaces ChangeTeams with the teams that entered, in the same
                // six-field layout as the other teams in ParseGetCenterInfo. OtherPlayers is not
                // updated here; CsIntoBattle listeners read ChangeTeams.
                model.ChangeTeams = new CsOtherTeam[subArray.Value.Length];
                for (int i = 0; i < subArray.Value.Length; i++)
                {
                    var sub = subArray.Value[i] as ErlArray;
                    CsOtherTeam temp = new CsOtherTeam();
                    temp.uid = sub.Value[0].getValueString();
                    temp.armyId = sub.Value[1].getValueString();
                    temp.teamId = ClassStaticEx.ToInt(sub.Value[2].getValueString());
                    var tempArray = (sub.Value[3] as ErlArray);
                    temp.x = ClassStaticEx.ToInt(tempArray.Value[0].getValueString());
                    temp.y = ClassStaticEx.ToInt(tempArray.Value[1].getValueString());
                    temp.firstHeroId = sub.Value[4].getValueString();
                    temp.fightPower = sub.Value[5].getValueString();
                    model.ChangeTeams[i] = temp;
                }
                GlobalEvent.dispatch(eEventName.CsIntoBattle);
                break;
            case "updatehero":
                //更新首发武将和战力
                var uid = contentArray.Value[1].getValueString();
                // Hero updates are matched to known teams by uid plus team id. Entries for teams
                // not in OtherPlayers are skipped, and the rest get their army, position, first
                // hero and fight power overwritten.
                var metionData = contentArray.Value[2] as ErlArray;
                for (int i = 0; i < metionData.Value.Length; i++)
                {
                    var data = metionData.Value[i] as ErlArray;
                    var teamId = ClassStaticEx.ToInt(data.Value[2].getValueString());
                    var key = uid + teamId;
                    if (!model.OtherPlayers.ContainsKey(key))
                        continue;
                    model.OtherPlayers[key].firstHeroId = data.Value[0].getValueString();
                    model.OtherPlayers[key].armyId = data.Value[1].getValueString();
                    var xyArray = data.Value[3] as ErlArray;
                    model.OtherPlayers[key].x = ClassStaticEx.ToInt(xyArray.Value[0].getValueString());
                    model.OtherPlayers[key].y = ClassStaticEx.ToInt(xyArray.Value[1].getValueString());
                    model.OtherPlayers[key].firstHeroId = data.Value[4].getValueString();
                    model.OtherPlayers[key].fightPower = data.Value[5].getValueString();
                }
                GlobalEvent.dispatch(eEventName.CsUpdateTeam, uid);
                break;
            case "brightxy":
                var interArray = contentArray.Value[1] as ErlArray;
                // "brightxy" adds newly revealed teams to OtherPlayers and ChangeTeams. An already
                // known key is logged and skipped, leaving its ChangeTeams slot null, so
                // CsBrightArea listeners must allow null entries.
                model.ChangeTeams = new CsOtherTeam[interArray.Value.Length];
                for (int i = 0; i < interArray.Value.Length; i++)
                {
                    var subInter = interArray.Value[i] as ErlArray;
                    var uidInter = subInter.Value[0].getValueString();
                    CsOtherTeam temp = new CsOtherTeam();
                    temp.uid = uidInter;
                    temp.armyId = subInter.Value[1].getValueString();
                    temp.teamId = ClassStaticEx.ToInt(subInter.Value[2].getValueString());
                    var tempArray = (subInter.Value[3] as ErlArray);
                    temp.x = ClassStaticEx.ToInt(tempArray.Value[0].getValueString());
                    temp.y = ClassStaticEx.ToInt(tempArray.Value[1].getValueString());
                    temp.firstHeroId = subInter.Value[4].getValueString();
                    temp.fightPower = subInter.Value[5].getValueString();
                    var key = temp.uid + temp.teamId;
                    if (model.OtherPlayers.ContainsKey(key))
                    {
                        Log.error("点亮推送的玩家已经存在于战场：" + key);
                        continue;
                    }
                    model.OtherPlayers.Add(key, temp);
                    model.ChangeTeams[i] = temp;
                    Log.l("点亮推送生成玩家：" + key);
                }
                GlobalEvent.dispatch(eEventName.CsBrightArea);
                break;
            case "deleteevent":
                // Only the event id is forwarded. CsEventDic is not changed here.
                var id = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                GlobalEvent.dispatch(eEventName.CsDelteEvent, id);
                break;
            case "addevent":
                // An added event starts with army id "0". Adding an id already present in
                // CsEventDic makes Add throw.
                CsEvent tempInfo = new CsEvent()
                {
                    id = ClassStaticEx.ToInt(contentArray.Value[1].getValueString()),
                    startTime = ClassStaticEx.ToLong(contentArray.Value[2].getValueString()),
                    armyId = "0"
                };
                model.CsEventDic.Add(tempInfo.id, tempInfo);
                GlobalEvent.dispatch(eEventName.CsAddEvent, tempInfo.id);
                break;
            case "deletebattle":
                //玩家出关删除玩家
                var arrayTemp = contentArray.Value[1] as ErlArray;
                // "deletebattle" lists departing teams with only uid, army, team and position.
                // OtherPlayers is not changed here; CsOutBattle listeners read ChangeTeams.
                model.ChangeTeams = new CsOtherTeam[arrayTemp.Value.Length];
                for (int i = 0; i < arrayTemp.Value.Length; i++)
                {
                    var subTemp = arrayTemp.Value[i] as ErlArray;
                    var subTempUid = subTemp.Value[0].getValueString();
                    CsOtherTeam temp = new CsOtherTeam();
                    temp.uid = subTempUid;
                    temp.armyId = subTemp.Value[1].getValueString();
                    temp.teamId = ClassStaticEx.ToInt(subTemp.Value[2].getValueString());
                    var tempArray = (subTemp.Value[3] as ErlArray);
                    temp.x = ClassStaticEx.ToInt(tempArray.Value[0].getValueString());
                    temp.y = ClassStaticEx.ToInt(tempArray.Value[1].getValueString());
                    model.ChangeTeams[i] = temp;
                }
                GlobalEvent.dispatch(eEventName.CsOutBattle);
                break;
            case "event_army":
                //事件拥有者改变
                CsEvent info = new CsEvent()
                {
                    id = ClassStaticEx.ToInt(contentArray.Value[1].getValueString()),
                    armyId = contentArray.Value[2].getValueString(),
                };
                GlobalEvent.dispatch(eEventName.CsEventArmy, info);
                break;
            case "chat":
                // [1] is the server channel and [2] a chat entry in GetChatData's layout. Server
                // channel 2 maps back to client channel 0 and 1 stays 1, mirroring GetChatInfo and
                // SendChat.
                var tempArray1 = contentArray.Value[2] as ErlArray;
                var channel = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                if (channel == 1)
                {
                    channel = 1;
                }
                else if (channel == 2)
                {
                    channel = 0;
                }
                var tInfo = GetChatData(tempArray1);
                model.InsertChat(tInfo, channel, 0);
                GlobalEvent.dispatch(eEventName.CsChat, channel);
                break;
            case "deletesign":
                // Removes the mark with this id from MarkList and then raises CsDeleteMark with
                // the id.
                var markId = contentArray.Value[1];
                var markValueId = ClassStaticEx.ToInt(markId.getValueString());
                for (int i = 0; i < model.MarkList.Count; i++)
                {
                    var tempMark = model.MarkList[i];
                    if (tempMark.markId == markValueId)
                    {
                        model.MarkList.Remove(tempMark);
                        continue;
                    }
                }
                GlobalEvent.dispatch(eEventName.CsDeleteMark, markValueId);
                break;
            case "sign":
                // [1] is the mark id, [2] an event id or "x+y", and [3] the text. Unlike
                // ParseGetCenterMark, a target with fewer than two '+' parts leaves x and y at
                // their defaults instead of throwing.
                CsMark tempMark1 = new CsMark();
                tempMark1.markId = ClassStaticEx.ToInt(contentArray.Value[1].getValueString());
                var valString = contentArray.Value[2].getValueString();
                int tempId = 0;
                if (int.TryParse(valString, out tempId))
                    tempMark1.eventId = tempId;
                else
                {
                    var tempStrs = contentArray.Value[2].getValueString().Split('+');
                    if(tempStrs.Length>1)
                    {
                        tempMark1.x = ClassStaticEx.ToInt(tempStrs[0]);
                        tempMark1.y = ClassStaticEx.ToInt(tempStrs[1]);
                    }
                }
                tempMark1.content = contentArray.Value[3].getValueString();
                // An existing mark with the same id is removed before the new one is appended. An
                // updated mark therefore moves to the end of MarkList.
                for (int i = 0; i < model.MarkList.Count; i++)
                {
                    if (model.MarkList[i].markId == tempMark1.markId)
                    {
                        model.MarkList.RemoveAt(i);
                    }
                }
                model.MarkList.Add(tempMark1);
                GlobalEvent.dispatch(eEventName.CsAddMark, tempMark1);
                break;
            case "onattacked":
                // These two broadcasts carry no data that is read here and are only forwarded as
                // events.
                GlobalEvent.dispatch(eEventName.CsAttacked);
                break;
            case "update_state":
                GlobalEvent.dispatch(eEventName.CsUpdateState);
                break;
        }
    }
    #endregion
}
