/*
 * Network layer for a multi-server battle mode with cities, teams, bosses, chat, battle logs and
 * damage rankings. It sends requests, reads the nested ErlArray replies and pushes by fixed
 * element positions, and writes the results into the shared ServerWarModel.inst singleton before
 * raising GlobalEvent events or running the caller's callback. GetInfo goes through the base
 * Access call, and ReadInfo parses its reply into the state, the own team list and, once matched
 * during makeWar, the center controller address. LoginCenter then connects and logs in to that
 * address. Every later request uses SendMessageToCenter, which reads centerControllerUrl directly.
 * Server pushes arrive through NetPushCallBack, which the constructor registers, and
 * CloseLoginCenter tears the center handle and connection down again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Declares no fields of its own; all state lives in ServerWarModel.inst, ChatModel.inst and the
/// connection objects stored on the model, so every instance reads and writes the same data.
/// </summary>
public class ServerWarNet : GameNetBase
{
    /// <summary>
    /// Registers NetPushCallBack for the cross_honor_fight_msg push key when the object is built,
    /// so pushes are only handled once an instance exists, and they go to that instance's method.
    /// </summary>
    public ServerWarNet()
    {
        GlobalNet.addEvent("cross_honor_fight_msg", new CallBack<ErlKVMessage, Connect>(NetPushCallBack), false);
    }
	
	/// <summary>
	/// Handles a pushed message whose msg value is an array of the form [type, payload, ...]. The
	/// type string picks the case. Non-array messages and unknown type strings are ignored without
	/// any event.
	/// </summary>
	private void NetPushCallBack (ErlKVMessage msg, Connect con)
	{
		ErlType err = msg.getValue ("msg");
		
		if (err is ErlArray) 
		{
            ErlArray temp = null;
            ErlArray t = err as ErlArray;
            ServerWarModel model = ServerWarModel.inst;
            string type = t.Value[0].getValueString();
            // temp stays null when the payload is a scalar. That is the case for array_kill,
            // update_state and boss_kill, which read t.Value[1] and later elements as strings
            // instead.
            if (t.Value[1] is ErlArray)
                temp = t.Value[1] as ErlArray;
            switch (type)
            {
                case "chat":
                    // A chat push is one row in GetChat's layout. Pushes pass true as the third
                    // AddChat argument, while the bulk loaders further down pass false.
                    model.AddChat(GetChat(temp), true, true);
                    break;
                case "array_kill":
                    {
                        // The payload is a team id. When GetTeamWithId returns null nothing
                        // happens, and ServerWarGetCenterInfo is not dispatched.
                        ServerWarTeamData dt = model.GetTeamWithId(t.Value[1].getValueString());
                        if (dt != null)
                        {
                            // Every role of the team is flagged dead before the event is raised,
                            // so listeners that re-read the center info see the team already
                            // marked.
                            dt.SetAllRoleDead(true);
                            GlobalEvent.dispatch(eEventName.ServerWarGetCenterInfo);
                        }
                        break;
                    }
                case "log":
                    // The log row becomes report chat text through the GetSystemChat(ErlArray)
                    // overload. Report type "0" also carries a city capture, so the model's city
                    // owner is changed and ServerWarCityOccupy is raised with the city id and the
                    // new owner type.
                    ServerWarChatData re = GetSystemChat(temp);
                    model.AddChat(re, true, true);
                    if (re.ReportType.Equals("0"))
                    {
                        model.ChangeCityPlayerType(re.cityID, re.type);
                        GlobalEvent.dispatch(eEventName.ServerWarCityOccupy, re.cityID, re.type);
                    }
                    // The second text, built from the serverWar_chat_PMD_ keys, is dispatched for
                    // every log push, whatever its report type.
                    GlobalEvent.dispatch(eEventName.ServerWarReportPMD, ParsePmdContent(temp));
                    break;
                case "update_state":
                    {
                        // The state arrives as a numeric string and is cast straight to StateType.
                        // For example "2" becomes the member with value 2, and no range check is
                        // made.
                        int m = t.Value[1].getValueString().ToInt();
                        model.currentState = (ServerWarModel.StateType)m;
                        GlobalEvent.dispatch(eEventName.ServerWarStateChange);
                        break;
                    }
                case "fight_log":
                    {
                        // Only a flag and an event are set here; the log entries themselves are
                        // fetched later by GetBattleLogInfo.
                        model.NewLogMessage = true;
                        GlobalEvent.dispatch(eEventName.ServerWarZhanBaoRedPoint);
                        break;
                    }
                case "boss_kill":
                    // boss_kill carries three scalars after the type, in this order: the city id,
                    // the new buff id and the killer's name.
                    string cityId = t.Value[1].getValueString();
                    string newBuffId = t.Value[2].getValueString();
                    string userName = t.Value[3].getValueString();
                    model.KillBoss(cityId, newBuffId, userName);
                    break;
			}		
		}
	}

    /// <summary>
    /// Parses the info reply that GetInfoCallBack hands over. callBack runs only for an array reply
    /// and only after all model fields are set; a non-array reply can at most show a tip.
    /// </summary>
    public void ReadInfo(ErlType erl, CallBack callBack = null)
    {
        if (erl is ErlArray)
        {
            ErlArray t = erl as ErlArray;
            ServerWarModel model = ServerWarModel.inst;
            // The model is marked as initialised from the server as soon as an array reply
            // arrives, before any field is parsed.
            model.isNetInitOk = true;
            //战场状态
            int winState = t.Value[0].getValueString().ToInt();
            model.currentState = (ServerWarModel.StateType)winState;
            //结束时间
            model.stateOver = Utils.UnixTimeToDateTime(t.Value[1].getValueString().ToLong());
            // The two AddSeconds calls push stateOver 35 seconds past the server end time. For
            // example, a Unix value of 1000 yields the DateTime for 1035.
            model.stateOver = model.stateOver.AddSeconds(30);
            model.stateOver = model.stateOver.AddSeconds(5);
            //开始时间
            model.stateStart = Utils.UnixTimeToDateTime(t.Value[2].getValueString().ToLong());
            // The match server list is cleared before the refill, so a missing or non-array fourth
            // element leaves it empty rather than holding the previous entries.
            model.ClearMatchServers();
            ErlArray arrayList = t.Value[3] as ErlArray;
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Value.Length; i++)
                {
                    model.AddToMatchServer(arrayList.Value[i].getValueString());
                }
            }

            // Elements 4 to 7 are read only in some states. none reads nothing past 3, enterFor
            // and waitWar read 4 and 5, and makeWar reads 6 and 7 only when matched. Any StateType
            // not listed here leaves isMatchOk and isGotoMainBattle as they were.
            switch (model.currentState)
            {
                case ServerWarModel.StateType.none:
                    //比赛状态
                    model.isMatchOk = false;
                    //是否跳转到战场
                    model.isGotoMainBattle = false;
                    break;
                case ServerWarModel.StateType.enterFor:
                    //比赛状态
                    model.isMatchOk = t.Value[4].getValueString().Equals("1");
                    //是否跳转到战场
                    model.isGotoMainBattle = false;
                    AnalysisMyTeamData(t.Value[5] as ErlArray);
                    break;
                case ServerWarModel.StateType.waitWar:
                    //比赛状态
                    model.isMatchOk = t.Value[4].getValueString().Equals("1");
                    AnalysisMyTeamData(t.Value[5] as ErlArray);
                    model.isGotoMainBattle = false;
                    break;
                case ServerWarModel.StateType.makeWar:
                    //比赛状态
                    model.isMatchOk = t.Value[4].getValueString().Equals("1");
                    // Only a matched makeWar reply carries the team list, the go-to-battle flag
                    // and the center address. Without a match, centerControllerUrl keeps whatever
                    // value it already had.
                    if (model.isMatchOk)
                    {
                        AnalysisMyTeamData(t.Value[5] as ErlArray);
                        model.isGotoMainBattle = t.Value[6].getValueString().Equals("1");
                        CenterControllerUrl(t.Value[7] as ErlArray);
                    }
                    else
                        model.isGotoMainBattle = false;
                    break;
            }
            if (callBack != null)
                callBack();
        }
        else
        {
            // A non-array reply is a status string. Only cross_honor_fight_not_open has an effect,
            // a localised small tip, and callBack does not run.
            if (erl.getValueString().Equals("cross_honor_fight_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("serverWar_tips_31"), Vector3.zero);
        }
    }

    /// <summary>
    /// Rebuilds the model's own team list from entries of the form [teamId, [heroRows, guardIds]],
    /// and each team takes its list position as its index. ReadInfo is the only caller.
    /// </summary>
    private void AnalysisMyTeamData(ErlArray root)
    {
        ErlArray t;
        ErlArray ii;
        ServerWarModel model = ServerWarModel.inst;
        // Because the list is cleared first, an empty root leaves no teams. GuardHeros is not
        // cleared, so slots of teams that are absent or have no guard keep their earlier values.
        model.ClearMyTeams();
        for (int j = 0; j < root.Value.Length; j++)
        {
            t = root.Value[j] as ErlArray;
            {
                // t is reused for the hero rows below. teamId is read from t before that reuse,
                // and the next iteration reassigns t from root, so each team still reads its own
                // id.
                ErlArray p = t.Value[1] as ErlArray;
                ii = p.Value[0] as ErlArray;
                ServerWarTeamData teamData = new ServerWarTeamData();
                //队伍位置
                teamData.index = j;
                //队伍Id
                teamData.teamId = t.Value[0].getValueString();
                //战士
                for (int i = 0; i < ii.Value.Length; i++)
                {
                    t = ii.Value[i] as ErlArray;
                    // Hero rows are [sid, skin sid, stage, experience, star, fight value]. Level
                    // is derived from the experience through RoleExpConfig, and id mirrors
                    // HeroSid.
                    ServerWarHeroData hero = new ServerWarHeroData();
                    //战士Id
                    hero.HeroSid = t.Value[0].getValueString();
                    hero.id = hero.HeroSid;
                    //战士皮肤Id
                    hero.SkinSid = t.Value[1].getValueString();         
                    //战士阶段
                    hero.stage = t.Value[2].getValueString().ToInt();
                    //战士等级
                    hero.lv = GameUtils.expToLv<RoleExpConfig>(Config.getConfig<RoleExpConfig>(), t.Value[3].getValueString().ToInt());
                    //战士星级
                    hero.star = t.Value[4].getValueString().ToInt();
                    //战斗力
                    hero.fightValue = t.Value[5].getValueString().ToLong();
                    teamData.heroDatas.Add(hero);
                }
                //战士守护
                ErlArray guard = p.Value[1] as ErlArray;
                for (int i = 0; i < guard.Value.Length; i++)
                {
                    // Only the first guard entry that is neither empty nor "0" is kept, stored at
                    // the team's list position j. For example, guards ["0", "105"] store "105" in
                    // GuardHeros[j].
                    if (!string.IsNullOrEmpty(guard.Value[i].getValueString()) && !guard.Value[i].getValueString().Equals("0"))
                    {
                        model.GuardHeros[j] = guard.Value[i].getValueString();
                        break;
                    }
                }
                //添加队伍
                model.AddToMyTeams(teamData);
            }
        }
        // Sorting runs after all teams are added, so index records the server's order while the
        // list order comes from SortMyTeam.
        model.SortMyTeam();
    }

    /// <summary>
    /// Stores the center controller endpoint from an array [ip, port]. The Url object is created
    /// once and afterwards overwritten in place, so anyone holding the same reference sees the new
    /// ip and port.
    /// </summary>
    private void CenterControllerUrl(ErlArray root)
    {
        ServerWarModel model = ServerWarModel.inst;
        if (model.centerControllerUrl == null)
            model.centerControllerUrl = new ServerWarModel.Url();
        model.centerControllerUrl.ip = root.Value[0].getValueString();
        // The port arrives as a string and is converted with ToInt before LoginCenter,
        // SendMessageToCenter and CloseLoginCenter use it.
        model.centerControllerUrl.port = root.Value[1].getValueString().ToInt();
    }

    /// <summary>
    /// Requests the data that ReadInfo parses. It goes through the base Access call, not
    /// SendMessageToCenter, so it does not depend on a center login or on centerControllerUrl.
    /// </summary>
    public void GetInfo(CallBack callBack = null)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame/cross_honor_fight_port/get_info");
        Access(kvl, (ErlKVMessage t1) => { GetInfoCallBack(t1, callBack); });
    }

    private void GetInfoCallBack(ErlKVMessage msg, CallBack callBack)
    {
        // Any reply command other than r_ok is dropped, and callBack never runs in that case.
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            ReadInfo(state, callBack);
        }
    }

    /// <summary>
    /// Enrols with the team string the caller supplies plus a guard string that HeroGuardModel
    /// builds from the GuardHeros slots as they stand at call time.
    /// </summary>
    public void MatchServerWar(string str, CallBack callBack)
    {
        string[] guards = ServerWarModel.inst.GuardHeros;
        ErlKVMessage kvl = new ErlKVMessage("/sgame/cross_honor_fight_port/enrollment");
        kvl.addValue("array", new ErlString(str));
        kvl.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(guards, 2)));
        Access(kvl, (ErlKVMessage t1) => { MatchServerWarCallBack(t1, callBack); });
    }

    private void MatchServerWarCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            // callBack runs only for an r_ok reply whose msg is exactly ok; every other result is
            // silent.
            if (state.getValueString().Equals("ok"))
                if (callBack != null)
                    callBack();
        }
    }

    /// <summary>
    /// Sends over the connection at centerControllerUrl and passes this object's Receive as the
    /// receive handler. The URL is dereferenced without a check, so CenterControllerUrl must have
    /// stored it first.
    /// </summary>
    private void SendMessageToCenter(ErlKVMessage msg, CallBack<ErlKVMessage> callback)
    {
        ServerWarModel.Url url = ServerWarModel.inst.centerControllerUrl;
        ConnectManager.manager().sendMessage(this, url.ip, url.port, msg, this.Receive, callback);
    }
    /// <summary>
    ///  登陆到中控服务器
    /// </summary>
    /// <param name="loginType"></param>
    public void LoginCenter(int loginType, CallBack callBack)
    {
        // Stores the connection manager on the model and creates the center message handle only
        // when none exists yet. handle0 then sends the login, and an ok reply sets
        // IsGameCenterLogined before callBack runs.
        ServerWarModel model = ServerWarModel.inst;
        //缓存重登PVP 服务器的参数
        model.IsReconnectEnter = false;
        model.ConnectManager = ConnectManager.manager();
        if (model.NetHandle == null)
            model.NetHandle = new ServerWarNetHandle();
        CallBackHandle handle0 = new CallBackHandle(() =>
        {
            Log.l("连接PVP 服务器成功");
            LoginPvPServer(UserInfoModel.inst.Uid,
                          (ErlKVMessage msg1) =>
                          {
                              string result = msg1.getValue("msg").getValueString();
                              if (result.Equals("ok"))
                              {
                                  Log.l("登录PVP 服务器成功0");
                                  model.IsGameCenterLogined = true;
                                  if (callBack != null)
                                      callBack();
                              }
                              else
                              {
                                  // On any non-ok login reply, the stored manager and handle are
                                  // dropped and the result string is shown raw as a small tip;
                                  // callBack does not run.
                                  model.ConnectManager = null;
                                  model.NetHandle = null;
                                  GlobalEvent.dispatch(eEventName.SmallTipsShow, result);
                              }
                          },
                          loginType);
        });
        // A connection status of zero runs handle0 at once. Any other status passes handle0 to
        // getInstance for the same ip and port instead of running it directly.
        if (ConnectManager.manager().getConnectStatus(model.centerControllerUrl.ip, model.centerControllerUrl.port) != 0)           
            model.ConnectManager.getInstance(model.centerControllerUrl.ip, model.centerControllerUrl.port, handle0);
        else
            handle0();
    }

    /// <summary>
    /// 登录中控
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void LoginPvPServer(string uid, CallBack<ErlKVMessage> call, int loginType)
    {
        // army is the numeric value of hordeType written as a string, so a CliqueType with value 2
        // is sent as "2". hordeType is set by GetCenterInfoCallBack, so on a first login it holds
        // the model's starting value.
        ServerWarModel model = ServerWarModel.inst;
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_login/login");
        kvl.addValue("role_uid", new ErlString(uid));
        string str = ((int)model.hordeType).ToString();
        kvl.addValue("army", new ErlString(str));
        kvl.addValue("type", new ErlInt(5));
        kvl.addValue("login_type", new ErlInt(loginType));
        // The language id is sent as the ToString form of Main.inst.LangType, and type is always
        // the integer 5 for this login.
        kvl.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        SendMessageToCenter(kvl, call);
    }

    /// <summary>
    /// 关闭中控的连接
    /// </summary>
    public void CloseLoginCenter()
    {
        {//中控消息句柄
            // Dispose runs before the reference is cleared, so the handle is released once. When
            // the handle is already null this block is skipped.
            ServerWarModel model = ServerWarModel.inst;
            if (model.NetHandle != null)
            {
                Log.l("断开PVP 服务器成功");
                model.NetHandle.Dispose();
                model.NetHandle = null;
            }
        }
        //登陆中控服务器标识
        ServerWarModel.inst.IsGameCenterLogined = false;
        // Closing looks up the connection by centerControllerUrl, so the URL is still needed while
        // a manager is held. Afterwards the manager is null, and a repeated call only resets the
        // login flag.
        if (ServerWarModel.inst.ConnectManager != null)
        {
            //中控服务器
            ServerWarModel.inst.ConnectManager.closeConnect(ServerWarModel.inst.centerControllerUrl.ip, ServerWarModel.inst.centerControllerUrl.port);
            ServerWarModel.inst.ConnectManager = null;
        }
    }

    /// <summary>
    /// Loads the full battlefield snapshot from the center. GetCenterInfoCallBack then replaces the
    /// force ranking, buffs, bosses, own teams and cities in that order, marks hurt awards and sets
    /// hurtCount.
    /// </summary>
    public void GetCenterInfo(CallBack callBack = null)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_info");
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetCenterInfoCallBack(t1, callBack); });
    }

    private void GetCenterInfoCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            // A non-array r_ok reply closes the whole center connection through CloseLoginCenter,
            // and callBack does not run.
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                ServerWarModel model = ServerWarModel.inst;
                //势力排名
                ErlArray r0 = root.Value[0] as ErlArray;
                model.forceRanks.Clear();
                for (int i = 0; i < r0.Value.Length; i++)
                {
                    ErlArray t1 = r0.Value[i] as ErlArray;
                    ServerWarRankData re = new ServerWarRankData();
                    re.rank = i + 1;
                    re.rankStr = re.rank.ToString();
                    re.type = t1.Value[0].getValueString();
                    re.count = t1.Value[1].getValueString().ToInt();
                    re.forceName = model.GetCliqueTypeName(re.type);
                    model.forceRanks.Add(re);
                }
                //BuFF
                r0 = root.Value[1] as ErlArray;
                // Buffs are reset first, and then each row [id, long value, string] is applied
                // through ChangeBuff.
                model.RestBuff();
                for (int i = 0; i < r0.Value.Length; i++)
                {
                    ErlArray t1 = r0.Value[i] as ErlArray;
                    model.ChangeBuff(t1.Value[0].getValueString(), t1.Value[1].getValueString().ToLong(), t1.Value[2].getValueString());
                }
                //Boss数据
                r0 = root.Value[2] as ErlArray;
                // The boss block is [[startUnix, endUnix], bossRows]. Each boss row is [cityId,
                // the constructor argument, buffId, hpPermillage].
                ErlArray t2 = r0.Value[0] as ErlArray;
                model.bossStart = Utils.UnixTimeToDateTime(t2.Value[0].getValueString().ToLong());
                model.bossOver = Utils.UnixTimeToDateTime(t2.Value[1].getValueString().ToLong());
                model.ClearBoss();
                t2 = r0.Value[1] as ErlArray;
                for (int i = 0; i < t2.Value.Length; i++)
                {
                    ErlArray t3 = t2.Value[i] as ErlArray;
                    ServerWarBossData boss = new ServerWarBossData(t3.Value[1].getValueString());
                    boss.cityId = t3.Value[0].getValueString();
                    boss.buffId = t3.Value[2].getValueString();
                    boss.hpPermillage = t3.Value[3].getValueString().ToInt();
                    model.AddToBoss(boss);
                }
                //队列展示
                r0 = root.Value[3] as ErlArray;
                // hordeType, the player's own side, is the first element of the team block and is
                // cast to CliqueType from its integer with no range check.
                model.hordeType = (ServerWarModel.CliqueType)r0.Value[0].getValueString().ToInt();
                r0 = r0.Value[1] as ErlArray;
                model.ClearMyTeams();
                for (int i = 0; i < r0.Value.Length; i++)
                {
                    t2 = r0.Value[i] as ErlArray;  
                    // Team rows come in reverse position order: with three rows, i = 0 gets index
                    // 2 and i = 2 gets index 0. The layout is [teamId, cityId, [heroRows, guards],
                    // maxFight, hasFight, maxRelife, hasRelife, blood, reliveUnix].
                    ServerWarTeamData teamData = new ServerWarTeamData();
                    //队伍位置 从小到大序列
                    teamData.index = r0.Value.Length - i - 1;
                    //队伍Id
                    teamData.teamId = t2.Value[0].getValueString();
                    //队伍城池Id
                    teamData.cityId = t2.Value[1].getValueString();
                    //队伍最大战斗次数
                    teamData.maxFightCount = t2.Value[3].getValueString().ToInt();
                    //队伍已战斗次数
                    teamData.hasFightCount = t2.Value[4].getValueString().ToInt();
                    //队伍最大复活次数
                    teamData.maxRelifeCount = t2.Value[5].getValueString().ToInt();
                    //队伍已复活次数
                    teamData.hasRelifeCount = t2.Value[6].getValueString().ToInt();
                    //队伍血量百分比
                    teamData.blood = t2.Value[7].getValueString().ToInt();
                    //队伍复活时间
                    teamData.reLifeTime = Utils.UnixTimeToDateTime(t2.Value[8].getValueString().ToLong());
                    // t2 is reused for the hero rows only after every scalar team field has been
                    // read, and the outer loop reassigns it from r0 on each pass.
                    ErlArray p = t2.Value[2] as ErlArray;
                    t2 = p.Value[0] as ErlArray;
                    //战士
                    for (int j = 0; j < t2.Value.Length; j++)
                    {
                        ErlArray t3 = t2.Value[j] as ErlArray;
                        ServerWarHeroData hero = new ServerWarHeroData();
                        //战士Id
                        hero.HeroSid = t3.Value[0].getValueString();
                        hero.id = hero.HeroSid;
                        //战士皮肤Id
                        hero.SkinSid = t3.Value[1].getValueString();
                        //战士阶段
                        hero.stage = t3.Value[2].getValueString().ToInt();
                        //战士等级
                        hero.lv = GameUtils.expToLv<RoleExpConfig>(Config.getConfig<RoleExpConfig>(), t3.Value[3].getValueString().ToInt());
                        //战士星级
                        hero.star = t3.Value[4].getValueString().ToInt();
                        //战斗力
                        hero.fightValue = t3.Value[5].getValueString().ToLong();
                        teamData.heroDatas.Add(hero);
                    }
                    //战士守护
                    ErlArray t5 = p.Value[1] as ErlArray;
                    for (int j = 0; j < t5.Value.Length; j++)
                    {
                        if (!string.IsNullOrEmpty(t5.Value[j].getValueString()) && !t5.Value[j].getValueString().Equals("0"))
                        {
                            // The guard slot is keyed by the team position teamData.index. Only the
                            // first entry that is not empty and not "0" is stored.
                            model.GuardHeros[teamData.index] = t5.Value[j].getValueString();
                            break;
                        }
                    }
                    //添加队伍
                    model.AddToMyTeams(teamData);
                }
                // Sorting runs only after all teams are added, so the reversed index values, not
                // the row order, carry the position.
                model.SortMyTeam();
                //城池数据
                r0 = root.Value[4] as ErlArray;
                model.ClearCitys();
                for (int i = 0; i < r0.Value.Length; i++)
                {
                    t2 = r0.Value[i] as ErlArray;
                    ServerWarCityData city = new ServerWarCityData(t2.Value[0].getValueString());
                    city.type = t2.Value[1].getValueString();
                    city.teamCount = t2.Value[2].getValueString().ToInt();     
                    // A city of type "0" has no player owner. A main city takes its configured
                    // type instead. Any other such city gets the NPC users, and teamCount becomes
                    // their count, so three NPCs give 3 whatever the server sent.
                    if (city.type.Equals("0"))
                    {
                        if (model.IsMainCity(city))
                        {
                            city.type = city.City.type.ToString();
                        }
                        else
                        {
                            city.users = model.GetNpcs(city.City.npc);
                            city.teamCount = city.users.Count;
                        }
                    }
                    model.AddToCity(city);
                }
                //伤害排名奖励
                r0 = root.Value[5] as ErlArray;
                // Each entry is an award id passed to ChangeHurtAwardGet. The award state is not
                // cleared before these calls.
                for (int i = 0; i < r0.Value.Length; i++)
                {
                    model.ChangeHurtAwardGet(r0.Value[i].getValueString());
                }
                //战场个人伤害总计
                model.hurtCount = root.Value[6].getValueString().ToInt();
                // callBack runs only after all seven blocks have been parsed into the model.
                if (callBack != null)
                    callBack();
            }
            else
            {
                Log.l("服战 获取战场数据失败,清除中控连接");
                CloseLoginCenter();
            }
        }
    }
    
    /// <summary>
    /// The city id is sent as an integer but kept as a string for the callback, which uses it to
    /// find the city or, failing that, a boss.
    /// </summary>
    public void GetCityInfo(string cityId, CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_city_info");
        kvl.addValue("cityid", new ErlInt(cityId.ToInt()));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetCityInfoCallBack(cityId, t1, callBack); });
    }

    private void GetCityInfoCallBack(string cityId, ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ServerWarModel model = ServerWarModel.inst;
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray temp = state as ErlArray;
                // A known city has its user list rebuilt from [userRows, attackCd, guardCd,
                // ownerType]. An id with no city entry is taken as a boss city, and Value[0] is
                // read as that boss's hpPermillage.
                ServerWarCityData city = model.GetCity(cityId);
                if (city != null)
                {
                    city.users.Clear();
                    city.teamCount = 0;
                    city.attackCd = temp.Value[1].getValueString().ToInt();
                    city.guardCd = temp.Value[2].getValueString().ToInt();
                    string afterState = temp.Value[3].getValueString();
                    // ServerWarUpdateAllCityTeamMsg is raised only when the owner type actually
                    // changed, and this happens before the users are parsed.
                    if (!afterState.Equals(city.type))
                    {
                        city.type = afterState;
                        GlobalEvent.dispatch(eEventName.ServerWarUpdateAllCityTeamMsg);
                    }
                    ErlArray t;
                    ErlArray t0 = temp.Value[0] as ErlArray;
                    for (int j = 0; j < t0.Value.Length; j++)
                    {
                        // User rows are [uid, teamId, name, server, userExp, vipExp, an unread
                        // element, icon, fightValue]. Level and VIP level come from the experience
                        // tables, and every user takes the city's current owner type.
                        t = t0.Value[j] as ErlArray;
                        ServerWarUser user = new ServerWarUser();
                        user.uid = t.Value[0].getValueString();
                        user.teamId = t.Value[1].getValueString();
                        user.nameStr = t.Value[2].getValueString();
                        user.serverStr = t.Value[3].getValueString();
                        user.level = GameUtils.expToLv(Config.getConfig<UserConfig>(), t.Value[4].getValueString().ToLong());
                        user.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), t.Value[5].getValueString().ToLong());
                        //称号
                        user.iconStr = t.Value[7].getValueString();
                        user.fightValue = t.Value[8].getValueString().ToLong();
                        user.type = (ServerWarModel.CliqueType)city.type.ToInt();
                        model.AllCityCheckOldUser(cityId, user);

                        city.AddToUser(user);
                    }
                }
                else
                {
                    int m = temp.Value[0].getValueString().ToInt();
                    List<ServerWarBossData> bossList = model.GetBossList();
                    // Only the first boss whose cityId matches is updated. With no match nothing
                    // changes, but callBack still runs.
                    for (int j = 0; j < bossList.Count; j++)
                    {
                        if (bossList[j].cityId == cityId)
                        {
                            bossList[j].hpPermillage = m;
                            break;
                        }
                    }
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    /// <summary>
    /// GetTeamInfo and GetMyTeamInfo share the request path and the parser. The only difference is
    /// that GetTeamInfo also sends array_id, the team id converted to an integer.
    /// </summary>
    public void GetTeamInfo(string uid, string teamArray, CallBack<List<ServerWarHeroData>> callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_array_info");
        kvl.addValue("target_uid", new ErlString(uid));
        kvl.addValue("array_id", new ErlInt(teamArray.ToInt()));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetTeamInfoCallBack(t1, callBack); });
    }

    public void GetMyTeamInfo(string uid, CallBack<List<ServerWarHeroData>> callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_array_info");
        kvl.addValue("target_uid", new ErlString(uid));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetTeamInfoCallBack(t1, callBack); });
    }

    private void GetTeamInfoCallBack(ErlKVMessage msg, CallBack<List<ServerWarHeroData>> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ServerWarModel model = ServerWarModel.inst;
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                List<ServerWarHeroData> teamFighter = new List<ServerWarHeroData>();
                string tempStr = null;
                ErlArray p, t, ii, temp;
                // EnemyGuardHero is reset before parsing. Each team whose guard list is not empty
                // then overwrites it, so the first guard of the last such team wins.
                model.EnemyGuardHero = "";
                // Heroes from all teams go into one flat list, each tagged with its team id. hp
                // starts at 1000 and is replaced when the HP list names the hero.
                for (int i = 0; i < root.Value.Length; i++)
                {
                    p = root.Value[i] as ErlArray;
                    //队伍Id
                    tempStr = p.Value[0].getValueString();
                    ErlArray p1 = p.Value[1] as ErlArray;
                    t = p1.Value[0] as ErlArray;
                    //战士
                    for (int j = 0; j < t.Value.Length; j++)
                    {
                        ii = t.Value[j] as ErlArray;
                        ServerWarHeroData hero = new ServerWarHeroData();
                        hero.teamId = tempStr;
                        //战士Id
                        hero.HeroSid = ii.Value[0].getValueString();
                        hero.id = hero.HeroSid;
                        //战士皮肤Id
                        hero.SkinSid = ii.Value[1].getValueString();
                        //战士阶段
                        hero.stage = ii.Value[2].getValueString().ToInt();
                        //战士等级
                        hero.lv = GameUtils.expToLv<RoleExpConfig>(Config.getConfig<RoleExpConfig>(), ii.Value[3].getValueString().ToInt());
                        //战士星级
                        hero.star = ii.Value[4].getValueString().ToInt();
                        //战斗力
                        hero.fightValue = ii.Value[5].getValueString().ToLong();
                        hero.hp = 1000;
                        teamFighter.Add(hero);
                    }
                    //战士守护
                    temp = p1.Value[1] as ErlArray;
                    if (temp.Value.Length != 0)
                        model.EnemyGuardHero = temp.Value[0].getValueString();
                    //战士HP
                    if (p.Value[2] is ErlList)
                    {
                        ErlList p3 = p.Value[2] as ErlList;
                        for (int j = 0; j < p3.Value.Length; j++)
                        {
                            ii = p3.Value[j] as ErlArray;
                            // tempStr now holds the sid, and the Find lambda runs immediately, so
                            // it compares against the current pair.
                            tempStr = ii.Value[0].getValueString();
                            ServerWarHeroData findHero = teamFighter.Find((ServerWarHeroData k) => k.HeroSid.Equals(tempStr));
                            if (findHero != null)
                            {
                                findHero.hp = ii.Value[1].getValueString().ToInt();
                            }
                        }
                    }
                }
                if (callBack != null)
                    callBack(teamFighter);
            }
        }
    }

    /// <summary>
    /// Starts a fight for a team in a city. Both ids are converted with Utils.StrToInt rather than
    /// ToInt.
    /// </summary>
    public void OnFight(string cityid, string team, CallBack<ErlType> callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/fight");
        kvl.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        kvl.addValue("arrayid", new ErlInt(Utils.StrToInt(team)));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { OnFightCallBack(cityid, t1, callBack); });
    }

    private void OnFightCallBack(string cityId, ErlKVMessage msg, CallBack<ErlType> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ServerWarModel model = ServerWarModel.inst;
            ErlType state = msg.getValue("msg");                       
            if (state is ErlArray)
            {
                ErlArray f;
                ErlArray root = state as ErlArray;
                GameOverData gameOverData = new GameOverData();
                // The reply layout is [result, occupy flag, array for callBack, awards, hurt,
                // opponent info]. Awards are built from each element of the fourth entry.
                gameOverData.Result = root.Value[0].getValueString().ToInt();
                f = root.Value[3] as ErlArray;
                for (int i = 0; i < f.Value.Length; i++)
                    gameOverData.Awards.Add(new AwardData(f.Value[i] as ErlArray));
                model.Over = gameOverData;
                // occupyCity is true only for the exact value 1.
                model.occupyCity = root.Value[1].getValueString().ToInt() == 1;
                // Element 2 is kept to choose the callback value at the end. Each fight adds
                // tempHurt to hurtCount, so hurts of 300 and then 200 raise it by 500 over the
                // value last loaded.
                ErlArray temp = root.Value[2] as ErlArray;
                //本次战斗对方损失的血量百分比
                model.tempHurt = root.Value[4].getValueString().ToLong();
                //本次战斗对方损失的血量累加值
                model.hurtCount += model.tempHurt;
                //对方队伍控制信息
                f = root.Value[5] as ErlArray;
                // Opponent info is [uid, name, icon, userExp, [heroRows, ...]]. A uid of npc
                // leaves Opponent, FightEnemyHerosList and isBossFight untouched.
                if (f != null && f.Value.Length != 0)
                {
                    string uid = f.Value[0].getValueString();
                    //对方不是NPC
                    if (uid != "npc")
                    {
                        model.isBossFight = false;
                        TeamFightUser user = new TeamFightUser();
                        //战斗用户Uid
                        user.Uid = uid;
                        user.IsNpc = false;
                        //战斗用户Name
                        user.Name = f.Value[1].getValueString();
                        //战斗用户HeadIcon
                        user.Icon = GameUtils.GetUserIcon(f.Value[2].getValueString());
                        //战斗用户Level
                        long userExp = Utils.StrToLong(f.Value[3].getValueString());
                        user.Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), userExp);
                        //战斗 对手设置
                        model.Opponent = user;

                        // Only the hero rows in the first element of the lineup are read. They are
                        // parsed in the shared hero layout with isDead set to false.
                        ErlArray i1 = f.Value[4] as ErlArray;
                        ErlArray temp2 = i1.Value[0] as ErlArray;
                        //战斗 对手数据解析
                        List<ServerWarHeroData> teamFighter = new List<ServerWarHeroData>();
                        for (int j = 0; j < temp2.Value.Length; j++)
                        {
                            ErlArray t2 = temp2.Value[j] as ErlArray;
                            ServerWarHeroData hero = new ServerWarHeroData();
                            //战士Id
                            hero.HeroSid = t2.Value[0].getValueString();
                            hero.id = hero.HeroSid;
                            //战士皮肤Id
                            hero.SkinSid = t2.Value[1].getValueString();
                            //战士阶段
                            hero.stage = t2.Value[2].getValueString().ToInt();
                            //战士等级
                            hero.lv = GameUtils.expToLv<RoleExpConfig>(Config.getConfig<RoleExpConfig>(), t2.Value[3].getValueString().ToInt());
                            //战士星级
                            hero.star = t2.Value[4].getValueString().ToInt();
                            //战斗力
                            hero.fightValue = t2.Value[5].getValueString().ToLong();
                            hero.isDead = false;
                            teamFighter.Add(hero);
                        }
                        //战斗用户信息
                        model.FightEnemyHerosList = teamFighter;
                    }
                }
                // With no follow-up array, the callback gets a marker string chosen by occupyCity.
                // Otherwise the array is wrapped in a one-element ErlArray, so [a, b] arrives as
                // [[a, b]].
                if (temp == null || temp.Value.Length == 0)
                {
                    //type 0 失败，1胜利不可占领，2占领
                    if (model.occupyCity)
                    {
                        if (callBack != null)
                            callBack(new ErlString("occupy"));
                    }
                    else
                    {
                        if (callBack != null)
                            callBack(new ErlString("mainCity"));
                    }
                }
                else
                {
                    ErlArray temp1 = new ErlArray(1);
                    temp1.Value[0] = temp;
                    if (callBack != null)
                        callBack(temp1);
                }
            }
            else
            {
                // A city_friendly_fire reply resets the city to the player's own side and clears
                // its users. callBack runs only when the type actually changed; an unknown city or
                // any other string gives no callback.
                if (state.getValueString().Equals("city_friendly_fire"))
                {
                    ServerWarCityData city = model.GetCity(cityId);
                    if (city != null && !city.type.Equals(model.hordeTypeInt.ToString()))
                    {
                        city.users.Clear();
                        city.teamCount = 0;
                        city.type = model.hordeTypeInt.ToString();
                        if (callBack != null)
                            callBack(new ErlString("city_friendly_fire"));
                    }
                }              
            }
        }
    }

    /// <summary>
    /// 移动回主基地
    /// </summary>
    /// <param name="teamId"></param>
    public void MoveToMainCity(string cityId, string teamId, CallBack callBack)
    {
        // Sends the same request as MoveTo but with type 2. Both end in MoveToCityCallBack, which
        // calls back only for an ok reply.
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/move_city_array");
        kvl.addValue("cityid", new ErlInt(Utils.StrToInt(cityId)));
        kvl.addValue("arrayid", new ErlInt(Utils.StrToInt(teamId)));
        ////city = 1是回城，city = 2是回主城。默认为1
        kvl.addValue("type", new ErlInt(2));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { MoveToCityCallBack(t1, callBack); });
    }

    public void MoveTo(string cityId, string teamId, CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/move_city_array");
        kvl.addValue("cityid", new ErlInt(Utils.StrToInt(cityId)));
        kvl.addValue("arrayid", new ErlInt(Utils.StrToInt(teamId)));
        ////是回城，city = 2是回主城。默认为1
        kvl.addValue("type", new ErlInt(1));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { MoveToCityCallBack(t1, callBack); });
    }
    private void MoveToCityCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            // Any result other than ok, including error strings, is dropped without a tip.
            if (state.getValueString().Equals("ok"))
                if (callBack != null)
                    callBack();
        }
    }

    /// <summary>
    /// Loads the damage ranking. The callback resets and refills hurtCount, hurtRankCount and
    /// hurtRanks.
    /// </summary>
    public void GetHurtRank(CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_rank");
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetHurtRankCallBack(t1, callBack); });
    }
    private void GetHurtRankCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ServerWarModel model = ServerWarModel.inst;
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray t, t0;
                ErlArray root = state as ErlArray;
                //自己伤害
                model.hurtCount = root.Value[0].getValueString().ToLong();
                // hurtRankCount stays 0 when the player's uid does not appear in the ranking.
                model.hurtRankCount = 0;
                model.hurtRanks.Clear();
                t = root.Value[1] as ErlArray;
                string uid = UserInfoModel.inst.Uid;
                for (int i = 0; i < t.Value.Length; i++)
                {
                    // Rank rows are [uid, name, icon, an unread element, userExp, vipExp, count,
                    // type, serverName]. rank is the row position plus one, so the third row gets
                    // rank 3.
                    t0 = t.Value[i] as ErlArray;
                    //伤害排名
                    ServerWarRankData rd = new ServerWarRankData();
                    rd.rank = i + 1;
                    rd.rankStr = rd.rank.ToString();
                    rd.Uid = t0.Value[0].getValueString();
                    if (uid.Equals(rd.Uid))
                        model.hurtRankCount = rd.rank;
                    rd.name = t0.Value[1].getValueString();
                    rd.icon = t0.Value[2].getValueString();
                    rd.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), t0.Value[4].getValueString().ToLong());
                    rd.vip = GameUtils.expToLv<VipConfig>(Config.getConfig<VipConfig>(), t0.Value[5].getValueString().ToInt());
                    rd.count = t0.Value[6].getValueString().ToInt();
                    rd.type = t0.Value[7].getValueString();
                    rd.serverName = t0.Value[8].getValueString();
                    model.hurtRanks.Add(rd);
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    /// <summary>
    /// Claims the award with the given id. callBack runs only for an ok reply, and the model's
    /// award state is not changed here.
    /// </summary>
    public void GetHurtAward(string id, CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_award");
        kvl.addValue("awardid", new ErlString(id));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetHurtAwardCallBack(t1, callBack); });
    }
    private void GetHurtAwardCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            if (state.getValueString().Equals("ok") && callBack != null)
                callBack();
        }
    }

    /// <summary>
    /// get_log serves three views chosen by type: 1 for system reports in GetSystemChat, 2 for one
    /// entry's data in LookBattleLog, and 3 for this battle log list.
    /// </summary>
    public void GetBattleLogInfo(CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_log");
        kvl.addValue("type", new ErlInt(3));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { BattleLogInfoCallBack(t1, callBack); });
    }

    private void BattleLogInfoCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                ErlArray temp;
                ServerWarModel model = ServerWarModel.inst;
                // The log list is cleared even when the reply holds no rows.
                model.ClearBattleLog();

                for (int i = 0; i < root.Value.Length; i++)
                {
                    temp = root.Value[i] as ErlArray;
                    model.AddToBattleLog(GetBattleLog(temp));
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    private ServerWarLogData GetBattleLog(ErlArray temp)
    {
        // Reads a log row with a running index: result, state, logSid, name and icon at 0 to 4, a
        // skipped element at 5, the level from experience at 6, the server at 7, two lineups at 8
        // and 9, and the time at 10.
        int index = 0;

        ServerWarLogData log = new ServerWarLogData();
        //战报结果
        log.result = temp.Value[index++].getValueString();
        //战报状态 0为进攻 1为防守
        log.state = temp.Value[index++].getValueString();
        //战报关联Id
        log.logSid = temp.Value[index++].getValueString();
        //战报敌人昵称
        log.nameStr = temp.Value[index++].getValueString();
        //战报敌人图标
        log.iconStr = temp.Value[index++].getValueString();
        //战报敌人称号
        index++;
        //战报敌人等级
        log.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), temp.Value[index++].getValueString().ToLong());
        //战报敌人服务器
        log.serverStr = temp.Value[index++].getValueString();
        //战报双方队伍integer stage, integer level, integer star, integer skin}]]
        if (log.state.Equals("0"))
        {
            // With state "0", the first lineup is stored as the guard team and the second as the
            // attack team; any other state swaps them. Each lineup's heroes are in its first
            // element.
            ErlArray p = temp.Value[index++] as ErlArray;
            log.GuardTeamHeros = GetHeroInfo(p.Value[0] as ErlArray);
            p = temp.Value[index++] as ErlArray;
            log.AttackTeamHeros = GetHeroInfo(p.Value[0] as ErlArray);
        }
        else
        {
            ErlArray p = temp.Value[index++] as ErlArray;
            log.AttackTeamHeros = GetHeroInfo(p.Value[0] as ErlArray);
            p = temp.Value[index++] as ErlArray;
            log.GuardTeamHeros = GetHeroInfo(p.Value[0] as ErlArray);
        }
        //战报打斗时间
        log.time = Utils.UnixTimeToDateTime(temp.Value[index++].getValueString().ToLong());

        return log;
    }

    /// <summary>
    /// Parses hero rows in the shared layout and marks each hero alive. An empty array gives an
    /// empty list.
    /// </summary>
    private List<ServerWarHeroData> GetHeroInfo(ErlArray cache)
    {
        List<ServerWarHeroData> heroInfos = new List<ServerWarHeroData>();
        for (int j = 0; j < cache.Value.Length; j++)
        {
            ErlArray t2 = cache.Value[j] as ErlArray;
            ServerWarHeroData hero = new ServerWarHeroData();
            //战士Id
            hero.HeroSid = t2.Value[0].getValueString();
            hero.id = hero.HeroSid;
            //战士皮肤Id
            hero.SkinSid = t2.Value[1].getValueString();
            //战士阶段
            hero.stage = t2.Value[2].getValueString().ToInt();
            //战士等级
            hero.lv = GameUtils.expToLv<RoleExpConfig>(Config.getConfig<RoleExpConfig>(), t2.Value[3].getValueString().ToInt());
            //战士星级
            hero.star = t2.Value[4].getValueString().ToInt();
            //战斗力
            hero.fightValue = t2.Value[5].getValueString().ToLong();
            hero.isDead = false;
            heroInfos.Add(hero);
        }
        return heroInfos;
    }

    public void LookBattleLog(string logid, CallBack<ErlKVMessage> callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_log");
        kvl.addValue("type", new ErlInt(2));
        kvl.addValue("log_id", new ErlString(logid));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { LookBattleLogCallBack(t1, callBack); });
    }

    private void LookBattleLogCallBack(ErlKVMessage msg, CallBack<ErlKVMessage> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // The msg payload must be a byte array holding an encoded message. It is decoded into
            // an ErlKVMessage and passed to callBack as is.
            ErlByteArray state = msg.getValue("msg") as ErlByteArray;
            ErlKVMessage erl = LorbebexKVMsgUtils.ParseMessage(state.Value.toArray());
            if (callBack != null)
                callBack(erl);
        }
    }

    /// <summary>
    /// Unlike most requests here, every r_ok reply passes its raw string to the callback, so the
    /// caller has to tell success from error codes.
    /// </summary>
    public void FuhuoTeam(string teamId, CallBack<string> callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/revive_array");
        kvl.addValue("arrayid", new ErlInt(teamId.ToInt()));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { FuhuoCallBack(t1, callBack); });
    }

    private void FuhuoCallBack(ErlKVMessage msg, CallBack<string> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            string str = state.getValueString();
            if (callBack != null)
                callBack(str);
        }
    }

    //消息发送返回值
    private void SendChatCallBack(ErlKVMessage msg, CallBack callBack)
    {
        // msg.Cmd is not checked here. callBack runs only for the codes 1 to 4, offline and ok,
        // which are also logged. shutup turns off ChatModel.inst.CanChat, the listed error codes
        // return with at most a log, and any other string is shown as a small tip.
        string state = msg.getValue("msg").getValueString();
        if (state == null)
            return;
        switch (state)
        {
            case "1":
                {
                    Log.l("chat_world_ok");
                    break;
                }
            case "2":
                {
                    Log.l("chat_team_ok");
                    break;
                }
            case "3":
                {
                    Log.l("chat_private_ok");
                    break;
                }
            case "4":
                {
                    Log.l("chat_gf_morechat_ok");
                    break;
                }
            case "offline":
                {
                    Log.l("对方不在线，您可以进行留言。");
                    break;
                }
            case "ok":
                {
                    Log.l("ok");
                    break;
                }
            case "shutup":
                {
                    ChatModel.inst.CanChat = false;
                    //"对不起，您已经被禁言。"
                    return;
                }
            case "operation_error":
                {
                    //"操作分类错误。"
                    return;
                }
            case "size_limit":
                {
                    //"超过字数限制。"
                    return;
                }
            case "info_error":
                {
                    //"发送内容与聊天类型中的内容关联有误。"
                    return;
                }
            case "uid_error":
                {
                    Log.l("玩家id错误");
                    return;
                }
            default:
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, state, Vector3.zero);
                    return;
                }
        }
        if (callBack != null)
            callBack();
    }

    /// <summary>
    /// Sends one chat line. channel and type are passed through as integers, and audioTime defaults
    /// to 0 and is sent as voice.
    /// </summary>
    public void SendChatToCenter(CallBack callBack, int channel, int type, string str, string uid, int audioTime = 0)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/fight_chat");
        kvl.addValue("channel", new ErlInt(channel));
        kvl.addValue("type", new ErlInt(type));
        kvl.addValue("msg", new ErlString(str));
        kvl.addValue("uid", new ErlString(uid));
        kvl.addValue("voice", new ErlInt(audioTime));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { SendChatCallBack(t1, callBack); });
    }

    public void GetSystemChat(CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_log");
        kvl.addValue("type", new ErlInt(1));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetSystemChatCallBack(t1, callBack); });
    }

    private void GetSystemChatCallBack(ErlKVMessage msg, CallBack callBack)
    {
        // callBack runs even when the command is not r_ok or the reply is not an array, which the
        // battleground and school loaders do not do.
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                ErlArray temp;
                ServerWarModel model = ServerWarModel.inst;
                // Only Report chats are cleared, and each row is turned into text by the
                // GetSystemChat(ErlArray) overload.
                model.ClearChat(ServerWarModel.ChatType.Report);

                for (int i = 0; i < root.Value.Length; i++)
                {
                    temp = root.Value[i] as ErlArray;
                    model.AddChat(GetSystemChat(temp), true, false);
                }
            }
        }
        if (callBack != null)
            callBack();
    }

    private ServerWarChatData GetSystemChat(ErlArray temp)
    {
        ServerWarModel model = ServerWarModel.inst;
        ServerWarChatData chatData = new ServerWarChatData();
        chatData.ReportType = temp.Value[0].getValueString();
        chatData.type = temp.Value[1].getValueString();
        chatData.name = temp.Value[2].getValueString();
        chatData.cityID = temp.Value[3].getValueString();
        chatData.server = temp.Value[4].getValueString();

        // Report rows are [reportType, side type, name, cityId, server]. The text key is
        // serverWar_chat_ plus the report type, so "0" uses serverWar_chat_0 with the city's
        // display name, while other types pass the raw cityID as the fourth argument.
        if (chatData.ReportType.Equals("0"))
        {
            chatData.chatStr = Lang.get(string.Format("serverWar_chat_{0}", chatData.ReportType),
                        chatData.server,
                        model.GetCliqueTypeName(chatData.type),
                        chatData.name,
                        model.GetCityName(chatData.cityID));
        }
        else
        {
            chatData.chatStr = Lang.get(string.Format("serverWar_chat_{0}", chatData.ReportType),
                        chatData.server,
                        model.GetCliqueTypeName(chatData.type),
                        chatData.name,
                        chatData.cityID);
        }
        // Every row built here is tagged as a Report chat, whatever type the row itself carried.
        chatData.chatType = ServerWarModel.ChatType.Report;
        return chatData;
    }

    /// <summary>
    /// Uses the same row layout and the same argument choice as GetSystemChat(ErlArray), but with
    /// the serverWar_chat_PMD_ keys. The chat object only holds intermediate values, and just the
    /// text is returned.
    /// </summary>
    public string ParsePmdContent(ErlArray temp)
    {
        ServerWarModel model = ServerWarModel.inst;
        ServerWarChatData chatData = new ServerWarChatData();
        chatData.ReportType = temp.Value[0].getValueString();
        chatData.type = temp.Value[1].getValueString();
        chatData.name = temp.Value[2].getValueString();
        chatData.cityID = temp.Value[3].getValueString();
        chatData.server = temp.Value[4].getValueString();
        if (chatData.ReportType.Equals("0"))
        {
            chatData.chatStr = Lang.get(string.Format("serverWar_chat_PMD_{0}", chatData.ReportType),
                        chatData.server,
                        model.GetCliqueTypeName(chatData.type),
                        chatData.name,
                        model.GetCityName(chatData.cityID));
        }
        else
        {
            chatData.chatStr = Lang.get(string.Format("serverWar_chat_PMD_{0}", chatData.ReportType),
                        chatData.server,
                        model.GetCliqueTypeName(chatData.type),
                        chatData.name,
                        chatData.cityID);
        }
        return chatData.chatStr;
    }

    /// <summary>
    /// Channel 1 loads Battleground chat, and channel 2, in GetSchoolChat, loads School chat. Each
    /// loader clears only its own chat type before adding rows.
    /// </summary>
    public void GetBattlegroundChat(CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_chat");
        kvl.addValue("channel", new ErlInt(1));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetBattlegroundChatCallBack(t1, callBack); });
    }

    private void GetBattlegroundChatCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                ErlArray temp;
                ServerWarModel model = ServerWarModel.inst;
                model.ClearChat(ServerWarModel.ChatType.Battleground);
                for (int i = 0; i < root.Value.Length; i++)
                {
                    temp = root.Value[i] as ErlArray;
                    model.AddChat(GetChat(temp), true, false);
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    public void GetSchoolChat(CallBack callBack)
    {
        ErlKVMessage kvl = new ErlKVMessage("/sgame_center/center_cross_honor_fight_port/get_chat");
        kvl.addValue("channel", new ErlInt(2));
        SendMessageToCenter(kvl, (ErlKVMessage t1) => { GetSchoolChatCallBack(t1, callBack); });
    }

    private void GetSchoolChatCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType state = msg.getValue("msg");
            if (state is ErlArray)
            {
                ErlArray root = state as ErlArray;
                ErlArray temp;
                ServerWarModel model = ServerWarModel.inst;
                model.ClearChat(ServerWarModel.ChatType.School);
                for (int i = 0; i < root.Value.Length; i++)
                {
                    temp = root.Value[i] as ErlArray;
                    model.AddChat(GetChat(temp), true, false);
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    /// <summary>
    /// Chat rows are [uid, style, chatType, name, userExp, sendUnix, vipExp, server, text,
    /// audioTime]. chatType is cast from its integer, and time is sendTime formatted after
    /// conversion from Unix time.
    /// </summary>
    private ServerWarChatData GetChat(ErlArray temp)
    {
        ServerWarChatData chatData = new ServerWarChatData();
        chatData.Uid = temp.Value[0].getValueString();
        chatData.style = temp.Value[1].getValueString();
        chatData.chatType = (ServerWarModel.ChatType)temp.Value[2].getValueString().ToInt();
        chatData.name = temp.Value[3].getValueString();
        chatData.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), temp.Value[4].getValueString().ToLong());
        chatData.sendTime = temp.Value[5].getValueString().ToLong();
        chatData.time = Utils.FormatDateTime(Utils.UnixTimeToDateTime(chatData.sendTime));
        chatData.vip = GameUtils.expToLv<VipConfig>(Config.getConfig<VipConfig>(), temp.Value[6].getValueString().ToInt());
        chatData.server = temp.Value[7].getValueString();
        chatData.chatStr = temp.Value[8].getValueString();
        chatData.audioTime = temp.Value[9].getValueString().ToInt();
        return chatData;
    }
}
