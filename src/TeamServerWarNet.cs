/*
 * Client side of a cross-server team battle: it sends requests through the inherited Access call
 * and reads the Erlang-term replies by position into the shared TeamServerWarModel, then runs the
 * caller's callback or raises a GlobalEvent. The constructor registers two server push handlers,
 * and getInfo picks a getInfoParse_ method by reflection from the reply's leading tag. Most
 * replies follow one shape: a string under "msg" is an error key shown through NetTips, and an
 * array is the payload. Every parser walks its array with a running index, so each field read must
 * stay in the server's order. Later fields shift if a read is added or removed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Object = UnityEngine.Object;

/// <summary>
/// Each request method builds an ErlKVMessage for one server route and hands its reply to a private
/// parser. The parsers write shared state into TeamServerWarModel, CountdownStoreModel, ChatModel
/// or TeamFightLoadingModel rather than returning it.
/// </summary>
public class TeamServerWarNet : GameNetBase
{

    /// <summary>
    /// Resolves the instance through GameNetBase.getNet, so this class holds no static field of its
    /// own.
    /// </summary>
    public static TeamServerWarNet Inst
    {
        get
        {
            return GameNetBase.getNet<TeamServerWarNet>();
        }
    }

    /// <summary>
    /// Push handlers are registered once per constructed instance. They run whenever the server
    /// sends the matching event name, independent of any request made here.
    /// </summary>
    public TeamServerWarNet()
    {
        // The state push reads nothing from the message. It only tells listeners to re-read or
        // re-request the state.
        GlobalNet.addEvent("cross_team_state", (ErlKVMessage msg, Connect con) =>
        {
            GlobalEvent.dispatch(eEventName.TeamServerWarStateChange);
        }, false);

        // The payload under "msg" is an array whose element 0 is a tag string and element 1 (or 2)
        // carries the data. Tags other than the six handled below are ignored without any event.
        GlobalNet.addEvent("cross_team_msg", (ErlKVMessage msg, Connect conn) =>
        {
            ErlArray data = msg.getValue("msg") as ErlArray;
            if (data.Value[0].getValueString().Equals("please_all"))
            {
                //世界招募推送           
                ErlArray reqMsg = data.Value[1] as ErlArray;
                // A world recruit entry is read from four positions: team uid, player name,
                // required level and required fight value. The last two are parsed with ToInt.
                TeamWarWorldReq newReq = new TeamWarWorldReq();
                newReq.teamUid = reqMsg.Value[0].getValueString();
                newReq.playerName = reqMsg.Value[1].getValueString();
                newReq.needLv = reqMsg.Value[2].getValueString().ToInt();
                newReq.needFight = reqMsg.Value[3].getValueString().ToInt();
                // Insert(0) puts the newest pushed request first. ReadWorldReq instead rebuilds
                // the list in server order.
                TeamServerWarModel.Inst.WorldReqs.Insert(0, newReq);
                GlobalEvent.dispatch(eEventName.TeamServerWarInviteWorldUpdate);
            }
            else if (data.Value[0].getValueString() == "chat")
            {
                ErlArray erlArr = (ErlArray)data.Value[1];
                // The record has the same layout as the records of GetTeamChatMsg, so both paths
                // share ResolveChatRecord.
                ChatBaseData newData = ResolveChatRecord(erlArr);
                // The cursor is taken before the record is added, so it is the count at that
                // moment. With 4 records already listed, the new one gets cursor 4.
                newData.cursor = ChatModel.inst.ChatTeamWar.ChatList.Count;
                bool ret = ChatModel.inst.ChatTeamWar.AddUserToList(newData);
                // The received-chat event is raised only when AddUserToList returns false.
                if (!ret)
                {
                    GlobalEvent.dispatch(eEventName.ChatTeamWarRec, newData);
                }
            }
            else if (data.Value[0].getValueString() == "please")
            {
                ErlArray userInfo = data.Value[1] as ErlArray;
                // An invite push can arrive before GetInvite with type 0 has filled the list, so
                // the list is created on demand here.
                if (TeamServerWarModel.Inst.BeInviteList == null)
                    TeamServerWarModel.Inst.BeInviteList = new List<TeamServerWarBeInviteData>();
                // The invite item uses the same field order as GetBeInviteResult type 0: team uid,
                // team name, players, fight value.
                TeamServerWarModel.Inst.BeInviteList.Add(parseBeInvite(userInfo));
                GlobalEvent.dispatch(eEventName.TeamServerWarBeInvite);
            }
            else if (data.Value[0].getValueString() == "set_point")
            {
                // The point comes from element 2, and element 1 is not read. The state-change
                // event is reused so the same listeners refresh.
                int point = data.Value[2].getValueString().ToInt();
                TeamServerWarModel.Inst.MyTodayPoint = point;
                GlobalEvent.dispatch(eEventName.TeamServerWarStateChange);
            }
            else if (data.Value[0].getValueString() == "no_please")
            {
                // Every invite whose TeamUid equals this uid is dropped, not just the first one.
                string teamUid = data.Value[1].getValueString();
                bool need = false;
                if (TeamServerWarModel.Inst.BeInviteList != null)
                {
                    int count = TeamServerWarModel.Inst.BeInviteList.Count;
                    // The loop walks backwards so that removing an item does not shift entries it
                    // has yet to visit.
                    for (int i = TeamServerWarModel.Inst.BeInviteList.Count - 1; i >= 0; i--)
                    {
                        if (TeamServerWarModel.Inst.BeInviteList[i].TeamUid.Equals(teamUid))
                        {
                            TeamServerWarModel.Inst.BeInviteList.Remove(TeamServerWarModel.Inst.BeInviteList[i]);
                            need = true;
                        }
                    }
                }
                // The cancel event fires only if at least one invite was removed, so an unknown
                // uid produces no event.
                if (need)
                    GlobalEvent.dispatch(eEventName.TeamServerWarCancelInvite);
            }
            else if (data.Value[0].getValueString() == "update_team")
            {
                // The model is not touched here. The string in element 1 is passed on as the event
                // argument for listeners to act on.
                GlobalEvent.dispatch(eEventName.TeamServerWarUpdateMyTeam, data.Value[1].getValueString());
            }

        }, false);
    }
    /// <summary>
    /// Element 0 equal to "1" turns the red-dot flag on, and any other value turns it off. The flag
    /// is set even when the rest is missing.
    /// </summary>
    public void ParseUserInfoNet(ErlArray erlArr)
    {
        bool IsShowRed = erlArr.Value[0].getValueString() == "1";

        TeamServerWarModel.Inst.IsShowRed = IsShowRed;

        // With a single element only the flag is updated, and state and times keep their old
        // values.
        if (erlArr.Value.Length < 2)
            return;
        ErlArray erlArr2 = erlArr.Value[1] as ErlArray;
        // Inside the nested array, element 0 is skipped. Elements 1, 2 and 3 are state, begin time
        // and end time.
        TeamServerWarModel.Inst.State = (eTeamServerWarState)(erlArr2.Value[1].getValueString().ToInt());
        TeamServerWarModel.Inst.BeginTime = erlArr2.Value[2].getValueString().ToLong();
        TeamServerWarModel.Inst.EndTime = erlArr2.Value[3].getValueString().ToLong();
    }

    /// <summary>
    /// 跨服竞技场商店
    /// </summary>
    /// <param name="id"></param>
    /// <param name="call"></param>
    public void OnShopBuy(string id, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_shop_cross_team_fight/buy");
        // The goods id arrives as a string and is sent as an ErlInt after ToInt.
        msg.addValue("goods_id", new ErlInt(id.ToInt()));
        // The callback runs only when BuyItemCallBack sees an "ok" reply. A failed purchase ends
        // without any callback or tip.
        this.Access(msg, (m) => this.BuyItemCallBack(m, call));
    }

    /// <summary>
    /// 邀请指定玩家（需要传uid）
    /// </summary>
    /// <param name="uid">玩家Uid</param>
    /// <param name="type">0：队伍邀请   1：战队邀请</param>
    /// <param name="call"></param>
    public void InvitePlayer(string uid, int type, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/please_role");
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("type", new ErlInt(type));
        // Nothing happens unless Cmd is "r_ok". Inside that, an "ok" value runs the callback and
        // any other string becomes a NetTips key.
        this.Access(msg, (m) =>
        {
            if (m.Cmd.Equals("r_ok"))
            {
                ErlType data = m.getValue("msg");
                if (data.getValueString().Equals("ok"))
                {
                    call();
                }
                else
                {
                    NetTips(data.getValueString());
                }
            }
        });
    }

    /// <summary>
    /// 获取商店信息
    /// </summary>
    /// <param name="call"></param>
    public void GetStoreInfo(CallBack call)
    {                               
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_shop_cross_team_fight/get");
        // The reply is handled by ParseStoreInfoCallBack, which rebuilds CountdownStoreModel.
        this.Access(msg, (m) => this.ParseStoreInfoCallBack(m, call));
    }

    /// <summary>
    /// 获取跨服竞技场信息
    /// </summary>
    public void getInfo(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_info");
        // The reply is handled by getInfoResult, which routes to one getInfoParse_ method by tag.
        this.Access(msg, (m) => getInfoResult(m, call));
    }
    /// <summary>
    /// 获取跨服竞技场信息并解析
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void getInfoResult(ErlKVMessage msg, CallBack call)
    {
        // A string reply is an error key, so it is shown and parsing stops.
        ErlType err = msg.getValue("msg");
        if (err is ErlString)
        {
            NetTips(err.getValueString());
            return;
        }
        ErlArray data = msg.getValue("msg") as ErlArray;
        // A reply that is neither a string nor an array is shown as a tip as is, without going
        // through NetTips.
        if (data == null)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, msg.getValue("msg"));
            return;
        }
        // The method name is "getInfoParse_" plus the string in element 0, matched
        // case-insensitively among private instance methods. For example, tag
        // "cross_team_fight_team" reaches getInfoParse_cross_team_fight_team. Renaming any
        // getInfoParse_ method breaks the match with the server tag.
        System.Reflection.MethodInfo method = this.GetType().GetMethod("getInfoParse_" + data.Value[0].getValueString(), BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
        // The whole array, tag included, is passed in. Each parser therefore starts reading at
        // index 1 or skips index 0 itself.
        method.Invoke(this, new object[] { data });
        // The callback runs after the model has been updated, and only when one was given.
        if(call != null)
            call.Invoke();
        
    }
    /// <summary>
    /// 获取跨服竞技场每日奖状态
    /// </summary>
    public void GetDailyAward(int id, int state, CallBack<List<AwardData>> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_point_award");
        // The award id and state both go to get_point_award. The reply is a plain award list read
        // by ParseGetDailyAward.
        msg.addValue("id", new ErlInt(id));
        msg.addValue("state", new ErlInt(state));
        this.Access(msg, (m) => this.ParseGetDailyAward(m, call));
    }
    /// <summary>
    /// 获取阶段宝箱
    /// </summary>
    /// <param name="call"></param>
    public void GetBoxAward(CallBack<List<AwardData>> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_day_award");
        // The stage box reply has the same award-list shape as the daily award, so it reuses
        // ParseGetDailyAward.
        this.Access(msg, (m) => this.ParseGetDailyAward(m, call));
    }
    /// <summary>
    /// 获取跨服竞技场战报
    /// </summary>
    /// <param name="call"></param>
    public void GetLog(int state, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_log");
        msg.addValue("state", new ErlInt(state));
        // The requested state is carried into ParseGetLog, where it picks the group or final
        // record dictionary and its key.
        this.Access(msg, (m) => ParseGetLog(m, state, call));
    }
    /// <summary>
    /// 解析战报并请求具体一场战斗
    /// </summary>
    /// <param name="recordUid"></param>
    /// <param name="state"></param>
    /// <param name="call"></param>
    public void PlayRecord(string recordUid, int state, CallBack<ErlKVMessage> call)
    {
        // This request uses the same get_log route as GetLog, but adds a battle uid. The reply is
        // a hero lineup plus battle data, read by ParsePlayRecord instead of ParseGetLog.
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_log");
        // The record uid is a string on the client but is sent as an integer after ToInt.
        msg.addValue("bettleuid", new ErlInt(recordUid.ToInt()));
        msg.addValue("state", new ErlInt(state));
        this.Access(msg, (m) => this.ParsePlayRecord(m, call));
    }
    /// <summary>
    /// 获取跨服竞技场排行榜
    /// </summary>
    /// <param name="level"></param>
    /// <param name="call"></param>
    public void GetRank(int level, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_rank");
        // The level is sent as the grading field and is reused as the key in GroupRank.
        msg.addValue("grading", new ErlInt(level));
        this.Access(msg, (m) => this.ParseGetRank(m, level, call));
    }

    //response
    /// <summary>
    /// 跨服竞技开战之前
    /// </summary>
    /// <param name="msg"></param>
    void getInfoParse_cross_team_fight_show(ErlArray msg)
    {
        // The shared header fills server names, state, times and play mode, and returns the index
        // of the first field after it.
        int index = parseEnrollErlBaseData(msg);
        // Before the event and outside any team, the team, lobby and enrollment selections are
        // cleared. Screens that read them must handle null.
        TeamServerWarModel.Inst.MyTeam = null;
        TeamServerWarModel.Inst.TeamLobbyList = null;
        TeamServerWarModel.Inst.EnrollTeamRoles = null;

        ErlArray champion = (ErlArray)msg.Value[index++];
        // The array is sized to the champion count, and every slot is filled in order.
        TeamServerWarModel.Inst.ChampionShowTeams = new TeamServerWarTeamData[champion.Value.Length];
        for (int i = 0; i < champion.Value.Length; i++)
            TeamServerWarModel.Inst.ChampionShowTeams[i] = ParseGetChampionShowTeamData(champion.Value[i] as ErlArray);
    }

    /// <summary>
    /// The not-enrolled tag has the same layout as the show tag, so it is parsed the same way.
    /// </summary>
    void getInfoParse_cross_team_fight_not_enrollment(ErlArray msg)
    {
        getInfoParse_cross_team_fight_show(msg);
    }

    /// <summary>
    /// The recommended list is stored in the model as well as returned. Through the reflection call
    /// in getInfoResult, only the model assignment has any effect.
    /// </summary>
    TeamServerWarTeamData[] getInfoParse_cross_team_fight_recommend(ErlArray msg)
    {
        int index = parseEnrollErlBaseData(msg);
        ErlArray recommend = msg.Value[index++] as ErlArray;
        TeamServerWarTeamData[] recommendList = new TeamServerWarTeamData[recommend.Value.Length];
        for (int i = 0; i < recommend.Value.Length; i++)
            recommendList[i] = ParseGetTeamData((ErlArray)recommend.Value[i]);
        TeamServerWarModel.Inst.TeamLobbyList = recommendList;

        ErlArray worldReqs = msg.Value[index++] as ErlArray;
        // World recruit requests follow the lobby list and replace the stored ones.
        ReadWorldReq(worldReqs);
        return recommendList;
    }
    /// <summary>
    /// Having no team needs no data, so the model keeps whatever it held before.
    /// </summary>
    void getInfoParse_cross_team_fight_not_team(ErlArray msg)
    {
    }

    void getInfoParse_cross_team_fight_team(ErlArray msg)
    {
        int index = parseEnrollErlBaseData(msg);

        ErlArray myTeam = msg.Value[index++] as ErlArray;
        // The player's own team comes right after the header. Recommended teams and world requests
        // follow it, as in the recommend tag.
        TeamServerWarModel.Inst.MyTeam = ParseGetTeamData(myTeam);

        ErlArray recommend = msg.Value[index++] as ErlArray;
        TeamServerWarTeamData[] recommendList = new TeamServerWarTeamData[recommend.Value.Length];
        for (int i = 0; i < recommend.Value.Length; i++)
            recommendList[i] = ParseGetTeamData((ErlArray)recommend.Value[i]);
        TeamServerWarModel.Inst.TeamLobbyList = recommendList;

        ErlArray worldReqs = msg.Value[index++] as ErlArray;
        ReadWorldReq(worldReqs);

        // A value of "0" means the player may force team changes, and any other value means they
        // may not.
        TeamServerWarModel.Inst.IsMyCanForceModifyTeam = msg.Value[index++].getValueString() == "0";

    }

    private void cross_team_fight_group(ErlArray msg)
    {
        // This uses the begin layout, which starts at index 0 rather than reusing the enrollment
        // header.
        getInfoParse_cross_team_fight_begin(msg);
    }
    /// <summary>
    /// 报名(上传allRoles)
    /// </summary>
    public void Enrolled(CallBack call)
    {
        // EnrollTeamRoles is read as a grid: columns are joined with "," and rows with ";". For a
        // 3x2 grid with sids a–f the result is "a,b;c,d;e,f". It needs at least one row and one
        // column, and every cell must be filled.
        string roleSid = "";
        for (int i = 0; i < TeamServerWarModel.Inst.EnrollTeamRoles.GetLength(0); i++)
        {
            for (int j = 0; j < TeamServerWarModel.Inst.EnrollTeamRoles.GetLength(1); j++)
            {
                roleSid = roleSid + TeamServerWarModel.Inst.EnrollTeamRoles[i, j].Sid + ",";
            }
            // This swaps the row's trailing comma for a semicolon. After row 0 the string "a,b,"
            // becomes "a,b;".
            roleSid = roleSid.Substring(0, roleSid.Length - 1) + ";";
        }
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/enrollment");
        // The final trailing semicolon is cut before sending.
        msg.addValue("array", new ErlString(roleSid.Substring(0, roleSid.Length - 1)));
        this.Access(msg, (erl) => this.EnrolledResult(erl, call));
    }
    void EnrolledResult(ErlKVMessage msg, CallBack call)
    {
        // Only the exact string "ok" counts as success. Anything else, including an array's string
        // form, goes to NetTips.
        string result = msg.getValue("msg").getValueString();
        if (result == "ok")
        {
            call();
        }
        else NetTips(result);
    }

    /// <summary>
    /// 刷新推荐队伍
    /// </summary>
    /// <param name="call"></param>
    public void RefreshTeam(CallBack call)
    {
        // The uids of the teams currently shown in the lobby are sent so the server can return
        // different ones. TeamLobbyList must not be null. For teams "11" and "12" the string is
        // "11,12".
        string uids = "";
        for (int i = 0; i < TeamServerWarModel.Inst.TeamLobbyList.Length; i++)
            uids += TeamServerWarModel.Inst.TeamLobbyList[i].TeamUid + ",";
        // An empty lobby is sent as "0" rather than an empty string.
        if (uids.Length > 0)
            uids = uids.Substring(0, uids.Length - 1);
        else if (!(uids.Length > 0))
            uids = "0";
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/update_recommend");
        msg.addValue("uids", new ErlString(uids));
        this.Access(msg, (erl) => this.RefreshTeamResult(erl, call));
    }
    void RefreshTeamResult(ErlKVMessage msg, CallBack call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {
            NetTips(errType.getValueString());
            return;
        }
        // An array reply replaces the lobby wholesale. Any other non-string reply ends without a
        // callback.
        ErlArray arr = msg.getValue("msg") as ErlArray;

        if (arr != null)
        {
            TeamServerWarTeamData[] newTeamLobbyList = new TeamServerWarTeamData[arr.Value.Length];
            for (int i = 0; i < arr.Value.Length; i++)
                newTeamLobbyList[i] = ParseGetTeamData((ErlArray)arr.Value[i]);
            TeamServerWarModel.Inst.TeamLobbyList = newTeamLobbyList;
            call();
        }
    }

    /// <summary>
    /// 加入一个队伍(需要输入teamUid,从大厅点击列表进入)
    /// </summary>
    public void JoinTeam(string teamUid, int type, CallBack call, CallBack fail = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/add_team");
        msg.addValue("uid", new ErlString(teamUid));
        msg.addValue("type", new ErlInt(type));
        // The optional fail callback is passed through so the caller can react to a refused join.
        this.Access(msg, (erl) => this.JoinTeamResult(erl, call, fail));
    }
    void JoinTeamResult(ErlKVMessage msg, CallBack call, CallBack fail)
    {
        // The string form is read before the type check, but it is only used when the reply is a
        // string.
        string result = msg.getValue("msg").getValueString();
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {
            if (result == "ok")
            {
                call();
            }
            else
            {
                NetTips(result);
                // The fail callback runs only for string errors, after the tip is shown.
                if (fail != null)
                {
                    fail.Invoke();
                }
            }
        }
        else if (errType is ErlArray)
        {
            ErlArray retTeam = errType as ErlArray;
            // An array reply holds the joined team at element 0 and the force-modify flag at
            // element 1.
            TeamServerWarModel.Inst.MyTeam = ParseGetTeamData(retTeam.Value[0] as ErlArray);
            // This flag marks that the player has just joined, for use by whichever screen shows
            // the team next.
            TeamServerWarModel.Inst.IsFirstJoinShowMyTeam = true;

            // Uses the same rule as the team tag: "0" allows force modification.
            TeamServerWarModel.Inst.IsMyCanForceModifyTeam = retTeam.Value[1].getValueString() == "0";
            call();
        }
    }
    /// <summary>
    /// 查看队伍详情（需要输入teamUid）
    /// </summary>
    public void GetTeamInfo(string teamUid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_team");
        msg.addValue("uid", new ErlString(teamUid));
        this.Access(msg, (erl) => this.GetTeamInfoResult(erl, call));
    }
    void GetTeamInfoResult(ErlKVMessage msg, CallBack call)
    {
        // "ok" means the player is not in a team, and the callback runs without touching the
        // model. An array reply replaces MyTeam. Any other string is dropped without a tip or
        // callback.
        string result = msg.getValue("msg").getValueString();
        ErlArray retTeam = msg.getValue("msg") as ErlArray;
        if (result == "ok")
        {
            call();//不在队伍里->排行-小组进展-返回 
        }
        else if (retTeam != null)
        {
            TeamServerWarModel.Inst.MyTeam = ParseGetTeamData(retTeam);//有德胜的队伍->排行-小组进展-返回为我的队伍
            call();
        }
    }

    /// <summary>
    /// 退出队伍---> 在队伍界面右上角退出
    /// </summary>
    /// <param name="call"></param>
    public void ExitTeam(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/exit_team");
        this.Access(msg, (erl) => this.ExitTeamResult(erl, call));
    }
    /// <summary>
    /// Only "ok" changes anything, and other replies are ignored silently. MyTeam must still be
    /// set, with a valid MyTeamPlayerIndex.
    /// </summary>
    void ExitTeamResult(ErlKVMessage msg, CallBack call)
    {
        string result = msg.getValue("msg").getValueString();
        if (result == "ok")
        {
            // The player's own entry is removed from the team object before the reference to it is
            // dropped.
            TeamServerWarModel.Inst.MyTeam.TeamPlayer.RemoveAt(TeamServerWarModel.Inst.MyTeam.MyTeamPlayerIndex);
            // The index is reset on the old team object, in case another reference to it still
            // exists.
            TeamServerWarModel.Inst.MyTeam.MyTeamPlayerIndex = -1;
            TeamServerWarModel.Inst.MyTeam = null;
            call();
        }
    }
    /// <summary>
    /// 获取我的邀请/有人加入队伍申请
    /// </summary>
    /// <param name="type">0：查询加入我队伍的人员，1：查询请求加入我队人员</param>
    /// <param name="call"></param>
    public void GetInvite(CallBack call, int type)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_please");
        msg.addValue("type", new ErlInt(type));
        // The type value is also forwarded to the parser, which uses it to choose the target list.
        this.Access(msg, (erl) => this.GetBeInviteResult(erl, type, call));
    }
    void GetBeInviteResult(ErlKVMessage msg, int type, CallBack call)
    {
        ErlArray retTeamArr = msg.getValue("msg") as ErlArray;
        // A non-array reply, such as an error string, returns quietly without a tip or callback.
        if (retTeamArr == null)
            return;
        int index = 0;
        if (type == 0)
        {
            // Type 0 rebuilds BeInviteList from scratch, and pushed invites already in it are
            // discarded.
            TeamServerWarModel.Inst.BeInviteList = new List<TeamServerWarBeInviteData>();
            for (int i = 0; i < retTeamArr.Value.Length; i++)
            {
                // Each entry is its own array, so the field index starts from zero again for every
                // item.
                index = 0;
                TeamServerWarBeInviteData item = new TeamServerWarBeInviteData();
                ErlArray erlItem = retTeamArr.Value[i] as ErlArray;
                // Uses the same field order as parseBeInvite: team uid, team name, players, fight
                // value.
                item.TeamUid = erlItem.Value[index++].getValueString();
                item.TeamName = erlItem.Value[index++].getValueString();
                ErlArray erlArrPlayers = erlItem.Value[index++] as ErlArray;
                item.Players = new TeamServerWarPlayerData[erlArrPlayers.Value.Length];
                for (int j = 0; j < item.Players.Length; j++)
                    item.Players[j] = ParseGetPlayerData(erlArrPlayers.Value[j] as ErlArray);
                item.FightValue = erlItem.Value[index++].getValueString().ToLong();
                TeamServerWarModel.Inst.BeInviteList.Add(item);
            }
        }
        else if (type == 1)
        {
            // Type 1 rebuilds InviteList. Any other type parses nothing, but the callback below
            // still runs.
            TeamServerWarModel.Inst.InviteList = new List<TeamServerWarInviteData>();
            for (int i = 0; i < retTeamArr.Value.Length; i++)
            {
                index = 0;
                ErlArray erlItem = retTeamArr.Value[i] as ErlArray;
                TeamServerWarInviteData item = new TeamServerWarInviteData();
                // Type 1 fields: 0 uid, 1 nickname, 2 skipped, 3 experience, 4 icon, 5 skipped, 6
                // invited flag.
                item.Uid = erlItem.Value[index++].getValueString();
                item.Nickname = erlItem.Value[index++].getValueString();
                index++;
                // The level is not sent directly. It is derived from experience through
                // GameUtils.expToLv with the UserConfig table.
                item.Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), erlItem.Value[index++].getValueString().ToLong());
                item.Icon = erlItem.Value[index++].getValueString();
                index++;
                // Only "1" marks the player as already invited.
                item.IsAlreadyInvite = erlItem.Value[index++].getValueString() == "1" ? true : false;
                TeamServerWarModel.Inst.InviteList.Add(item);
            }

        }
        if (call != null)
            call();
    }
    /// <summary>
    /// 队长修改队内英雄排序
    /// </summary>
    /// <param name="playerUid">队员uid</param>
    /// <param name="roles">队员的新阵容排序（传roles下标）</param>
    /// <param name="call"></param>
    public void ModifyTeamRoles(string playerUid, RoleData[,] roles, CallBack<bool> call)
    {
        // The grid is flattened as in Enrolled, so a 3x2 lineup becomes "a,b;c,d;e,f". Every cell
        // must be non-null.
        string roleStr = "";
        for (int i = 0; i < roles.GetLength(0); i++)
        {
            for (int j = 0; j < roles.GetLength(1); j++)
            {
                roleStr = roleStr + roles[i, j].Sid + ",";
            }
            roleStr = roleStr.Substring(0, roleStr.Length - 1) + ";";
        }
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/update_arrays");
        // The uid names the team member whose lineup the leader is reordering.
        msg.addValue("uid", new ErlString(playerUid));
        msg.addValue("array", new ErlString(roleStr.Substring(0, roleStr.Length - 1)));
        this.Access(msg, (erl) => this.ModifyTeamRolesResult(erl, call));
    }
    /// <summary>
    /// The callback always runs, with true on "ok" and false after the tip on any other reply.
    /// </summary>
    void ModifyTeamRolesResult(ErlKVMessage msg, CallBack<bool> call)
    {
        string result = msg.getValue("msg").getValueString();
        if (result == "ok")
        {
            call(true);
        }
        else
        {
            NetTips(result);
            call(false);
        }
    }
    /// <summary>
    /// 创建队伍
    /// </summary>
    /// <param name="isModifyLeader">队长排序开关 0不允许、1允许</param>
    /// <param name="isShow">是否大厅可见，0可见 1不可见</param>
    /// <param name="limitLv">队伍等级限制，val两位数即可</param>
    /// <param name="limitFv">队伍战力限制，数值5位数</param>
    /// <param name="name">队伍名字</param>
    public void CreateTeam(CallBack call, int isModifyLeader, int isShow, int limitLv, int limitFv, string name)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/creat_team");
        // The parameters are mapped onto the server's field names: isheader, isshow, lv, power and
        // name.
        msg.addValue("isheader", new ErlInt(isModifyLeader));
        msg.addValue("isshow", new ErlInt(isShow));
        msg.addValue("lv", new ErlInt(limitLv));
        msg.addValue("power", new ErlInt(limitFv));
        msg.addValue("name", new ErlString(name));

        this.Access(msg, (erl) => this.CreateTeamResult(erl, call));
    }
    void CreateTeamResult(ErlKVMessage msg, CallBack call)
    {

        // An error string stops here. An array reply becomes MyTeam before the callback runs.
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {
            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray retTeam = errType as ErlArray;
            TeamServerWarModel.Inst.MyTeam = ParseGetTeamData(retTeam);
            call();
        }
    }

    private void ParseStoreInfoCallBack(ErlKVMessage msg, CallBack call)
    {
        // Non-"r_ok" replies leave the store model untouched, and no callback runs.
        if (msg.Cmd.Equals("r_ok"))
        {
            CountdownStoreModel model = CountdownStoreModel.instance;
            // The store list is cleared before parsing, so a reply that is not an ErlList leaves
            // the store empty.
            model.ClearList();
            if (msg.getValue("msg") is ErlList)
            {

                ErlArray data = null;
                ErlList list = msg.getValue("msg") as ErlList;
                for (int i = 0; i < list.Value.Length; i++)
                {
                    data = list.Value[i] as ErlArray;
                    // Each goods entry holds an id, an end time as a Unix timestamp and a third
                    // integer. The end time is turned into seconds remaining.
                    model.SeverSet(data.Value[0].getValueString().ToInt()
                        , GetCountdownTime(data.Value[1].getValueString().ToLong())
                        , data.Value[2].getValueString().ToInt());
                }
            }

            // The callback runs for any "r_ok" reply, even when no goods list was present.
            if (call != null)
                call();
        }
    }

    private void BuyItemCallBack(ErlKVMessage ksg, CallBack call)
    {
        if (ksg.Cmd.Equals("r_ok"))
        {
            // Success requires both "r_ok" and a string value "ok". Anything else ends without a
            // callback.
            if (ksg.getValue("msg") is ErlString && ksg.getValue("msg").getValueString().Equals("ok"))
            {
                if (call != null)
                    call();
            }
        }
    }
    /// <summary>
    /// The Unix end time is converted to a DateTime, the current server-side time from STime is
    /// subtracted, and whole seconds are kept. An end 100.7 s ahead gives 100, and an end 30 s in
    /// the past is clamped to 0.
    /// </summary>
    private int GetCountdownTime(long t)
    {
        int time = 0;
        DateTime endTime = Utils.UnixTimeToDateTime(t);
        time = (int)(endTime - STime.getNowDateTime(0)).TotalSeconds;

        if (time < 0)
            time = 0;
        return time;
    }

    /// <summary>
    /// The records are parsed for every state, but only states 3–6 (group stage) and 7–11 (finals)
    /// are stored. Any other state parses the records, stores nothing and still runs the callback.
    /// </summary>
    void ParseGetLog(ErlKVMessage msg, int state, CallBack call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {
            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray arr = errType as ErlArray;
            List<TeamServerWarGroupRecordData> records = new List<TeamServerWarGroupRecordData>();
            int count = arr.Value.Length;
            for (int i = 0; i < count; i++)
            {
                ErlArray erlRecordArr = arr.Value[i] as ErlArray;
                TeamServerWarGroupRecordData recordData = ParseGetLogData(erlRecordArr);
                records.Add(recordData);
            }

            TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;

            if ((state >= 3) && (state <= 6))
            {
                // Each state keeps one list: a later request for the same state replaces it
                // instead of adding to it.
                if (teamServerWarModel.GroupRecord.ContainsKey(state))
                    teamServerWarModel.GroupRecord[state] = records;
                else
                    teamServerWarModel.GroupRecord.Add(state, records);
            }
            else if ((state >= 7) && (state <= 11))
            {
                if (teamServerWarModel.FinalRecord.ContainsKey(state))
                    teamServerWarModel.FinalRecord[state] = records;
                else
                    teamServerWarModel.FinalRecord.Add(state, records);
            }
            if (call != null)
                call();
        }
    }
    //ErlArray{/ErlArray{11},/ErlArray{12},12id12,1，1}
    TeamServerWarGroupRecordData ParseGetLogData(ErlArray arr)
    {
        // An empty entry yields an empty record rather than null, so callers can add it to a list
        // without a null check.
        TeamServerWarGroupRecordData record = new TeamServerWarGroupRecordData();
        if (arr.Value.Length == 0)
            return record;
        int index = 0;
        ErlArray erlArrTeamLeft = arr.Value[index++] as ErlArray;
        // Each side is a team array read by ParseGetLogTeamData. Either side can come back null if
        // its array is empty.
        record.TeamLeft = ParseGetLogTeamData(erlArrTeamLeft, record.LeftRole);
        ErlArray erlArrTeamRight = arr.Value[index++] as ErlArray;
        record.TeamRight = ParseGetLogTeamData(erlArrTeamRight, record.RightRole);
        record.RecordUid = arr.Value[index++].getValueString();
        record.BattleVersion = arr.Value[index++].getValueString();
        return record;
    }
    /// <summary>
    /// Returns null for an empty array. Otherwise the fields are uid, name, server name, players,
    /// fight value and win count. The heros argument is not read here.
    /// </summary>
    TeamServerWarTeamData ParseGetLogTeamData(ErlArray arr, List<RoleData>[] heros)
    {
        TeamServerWarTeamData team = new TeamServerWarTeamData();
        if (arr.Value.Length == 0)
            return null;
        int index = 0;
        team.TeamUid = arr.Value[index++].getValueString();
        team.TeamName = arr.Value[index++].getValueString();
        team.ServerName = arr.Value[index++].getValueString();
        team.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArr = arr.Value[index++] as ErlArray;
        int len = erlArr.Value.Length;
        for (int i = 0; i < len; i++)
        {
            TeamServerWarPlayerData p = ParseGetPlayerData(erlArr.Value[i] as ErlArray);
            team.TeamPlayer.Add(p);
        }
        // Fight value and win count come from the server, not summed from the players as in
        // ParseGetTeamData.
        team.FightValue = arr.Value[index++].getValueString().ToInt();
        team.WinCount = arr.Value[index++].getValueString().ToInt();
        return team;
    }
    /// <summary>
    /// The two lineups are written into TeamFightLoadingModel's CurrentBattleInfo. That object,
    /// with its Owner and Enemy, must exist before this reply arrives.
    /// </summary>
    void ParsePlayRecord(ErlKVMessage msg, CallBack<ErlKVMessage> call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray arr = errType as ErlArray;
            TeamFightLoadingModel.inst.CurrentBattleInfo.Owner.Teams = ParsePlayRecordHeros(arr.Value[0] as ErlArray);
            TeamFightLoadingModel.inst.CurrentBattleInfo.Enemy.Teams = ParsePlayRecordHeros(arr.Value[1] as ErlArray);
            // Element 2 is a byte array holding an encoded message.
            // LorbebexKVMsgUtils.ParseMessage decodes it into the ErlKVMessage passed to the
            // callback.
            ErlKVMessage battleData = LorbebexKVMsgUtils.ParseMessage(((ErlByteArray)arr.Value[2]).Value.toArray());
            if (call != null)
                call(battleData);
        }
    }

    List<TeamFightRole>[] ParsePlayRecordHeros(ErlArray arr)
    {
        // One list is built per outer entry, one for each team member.
        List<TeamFightRole>[] ret = new List<TeamFightRole>[arr.Value.Length];
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray erlHeros = arr.Value[i] as ErlArray;
            List<TeamFightRole> heros = new List<TeamFightRole>();
            for (int j = 0; j < erlHeros.Value.Length; j++)
            {
                ErlArray erlArr = erlHeros.Value[j] as ErlArray;

                //实例化上阵的卡牌
                int index = 0;

                TeamFightRole tfRole = new TeamFightRole();

                // Field 0 of each hero entry is skipped. Sid, experience, stage, star and fight
                // value follow.
                index++;
                tfRole.HeroSid = erlArr.Value[index++].getValueString();
                long DisplayExp = erlArr.Value[index++].getValueString().ToLong();
                // The hero level is derived from experience with the RoleExpConfig table and kept
                // as a string.
                tfRole.level = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), DisplayExp).ToString();
                tfRole.stage = erlArr.Value[index++].getValueString().ToInt();
                tfRole.star = erlArr.Value[index++].getValueString().ToInt();
                tfRole.fightVal = erlArr.Value[index++].getValueString().ToInt();
                tfRole.id = tfRole.HeroSid;
                // The id reuses the hero sid, and the icon is looked up in IconConfig by that id.
                tfRole.icon = Config.get<IconConfig>(tfRole.id).icon;
                heros.Add(tfRole);
            }
            ret[i] = heros;
        }
        return ret;
    }

    /// <summary>
    /// 跨服战开启中
    /// </summary>
    private void getInfoParse_cross_team_fight_begin(ErlArray msg)
    {
        // Fields read: 0 tag and 1 server ids (both skipped), 2 state, 3 begin, 4 end, 5 play
        // mode, 6 own team, 7 fight data, 8 award flag, 9 level, 10 award stage, 11 today's point,
        // 12 claimed award ids, 13 partition.
        TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
        int index = 0;
        index++;//type = begin
        index++;//战斗服务器Ids
        teamServerWarModel.State = (eTeamServerWarState)msg.Value[index++].getValueString().ToInt();
        teamServerWarModel.BeginTime = msg.Value[index++].getValueString().ToLong();//要注意战斗第一阶段的时间跟这个时间不一样   
        teamServerWarModel.EndTime = msg.Value[index++].getValueString().ToLong();

        teamServerWarModel.PlayMode = msg.Value[index++].getValueString();

        //对阵信息
        teamServerWarModel.GroupFightData = new TeamServerWarGroupFightData();
        teamServerWarModel.GroupFightData.TeamLeft = ParseGetTeamData(msg.Value[index++] as ErlArray);
        // MyTeam and the left side of the match are the same object, so a change through either is
        // seen by both.
        teamServerWarModel.MyTeam = teamServerWarModel.GroupFightData.TeamLeft;
        ErlArray erlArrFightData = msg.Value[index++] as ErlArray;
        // Fight data is an inner array holding the current round, the enemy team and the start
        // countdown.
        teamServerWarModel.GroupFightData.CurRounds = erlArrFightData.Value[0].getValueString().ToInt();
        // A round of 0 is shown as round 1.
        if (teamServerWarModel.GroupFightData.CurRounds == 0)
            teamServerWarModel.GroupFightData.CurRounds = 1;

        //对战队伍
        teamServerWarModel.GroupFightData.TeamRight = ParseGetEnemyTeamData(erlArrFightData.Value[1] as ErlArray);
        //开战倒计时
        teamServerWarModel.GroupFightData.BeginTime = erlArrFightData.Value[2].getValueString().ToInt();

        // Only 1 marks today's award as taken.
        teamServerWarModel.GroupFightData.IsGetTodayAward = (msg.Value[index++].getValueString().ToInt() == 1 ? true : false);

        teamServerWarModel.MyLevel = msg.Value[index++].getValueString().ToInt();

        teamServerWarModel.GroupFightAwardStage = msg.Value[index++].getValueString().ToInt();

        teamServerWarModel.MyTodayPoint = msg.Value[index++].getValueString().ToInt();

        // The claimed ids are rebuilt from scratch. Each id is stored as a key with a placeholder
        // value of 0.
        teamServerWarModel.GroupHadGetAwardId.Clear();
        ErlArray erlArrHadGetAwardId = msg.Value[index++] as ErlArray;
        for (int i = 0; i < erlArrHadGetAwardId.Value.Length; i++)
        {
            teamServerWarModel.GroupHadGetAwardId.Add(erlArrHadGetAwardId.Value[i].getValueString(), 0);
        }

        teamServerWarModel.GroupPartition = msg.Value[index++].getValueString().ToInt();

    }
    void ParseGetDailyAward(ErlKVMessage msg, CallBack<List<AwardData>> call)
    {
        // Error strings become tips. Each array element is turned into an AwardData and the list
        // goes to the callback.
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {


            ErlArray erlArr = errType as ErlArray;
            List<AwardData> awards = new List<AwardData>();
            for (int i = 0; i < erlArr.Value.Length; i++)
            {
                AwardData award = new AwardData(erlArr.Value[i] as ErlArray);
                awards.Add(award);
            }
            if (call != null)
                call(awards);
        }
    }
    void ParseGetRank(ErlKVMessage msg, int level, CallBack call)
    {
        // Element 0 is the player's team rank today. Element 1 lists teams in rank order.
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {


            TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
            List<TeamServerWarGroupRankData> ranks = new List<TeamServerWarGroupRankData>();
            ErlArray erlArr = errType as ErlArray;
            teamServerWarModel.GroupTodayRank = erlArr.Value[0].getValueString().ToInt();

            ErlArray erlArrTeamInfo = erlArr.Value[1] as ErlArray;
            int len = erlArrTeamInfo.Value.Length;
            for (int i = 0; i < len; i++)
            {
                TeamServerWarGroupRankData team = new TeamServerWarGroupRankData();
                // Rank comes from list position, not from the server. The third entry gets Rank 3.
                team.Rank = i + 1;
                ErlArray erlArrRankTeam = erlArrTeamInfo.Value[i] as ErlArray;
                // ParseGetRankTeamData fills Point and SmallPoint on this rank record while
                // returning the team. An empty team array gives a null Team and leaves the points
                // at their defaults.
                team.Team = ParseGetRankTeamData(erlArrRankTeam, team);
                ranks.Add(team);
            }
            // GroupRank keeps one list per level, and a repeat request replaces it.
            if (teamServerWarModel.GroupRank.ContainsKey(level))
                teamServerWarModel.GroupRank[level] = ranks;
            else
                teamServerWarModel.GroupRank.Add(level, ranks);

            if (call != null)
                call();
        }
    }
    /// <summary>
    /// The fields are uid, name, server name, players and fight value. The two score fields are
    /// written onto the rank record passed in, not onto the team.
    /// </summary>
    TeamServerWarTeamData ParseGetRankTeamData(ErlArray arr, TeamServerWarGroupRankData team)
    {
        TeamServerWarTeamData t = new TeamServerWarTeamData();
        if (arr.Value.Length == 0)
            return null;
        int index = 0;
        t.TeamUid = arr.Value[index++].getValueString();
        t.TeamName = arr.Value[index++].getValueString();
        t.ServerName = arr.Value[index++].getValueString();
        t.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArr = arr.Value[index++] as ErlArray;
        int len = erlArr.Value.Length;
        for (int i = 0; i < len; i++)
        {
            TeamServerWarPlayerData p = ParseGetPlayerData(erlArr.Value[i] as ErlArray);
            t.TeamPlayer.Add(p);
        }
        t.FightValue = arr.Value[index++].getValueString().ToInt();
        team.Point = arr.Value[index++].getValueString().ToInt();
        team.SmallPoint = arr.Value[index++].getValueString().ToInt();
        return t;
    }
    /// <summary>
    /// 跨服战进入16强阶段
    /// </summary>
    /// <param name="msg"></param>
    void getInfoParse_cross_team_fight_finals(ErlArray msg)
    {
       // Fields read: 0 tag (skipped), 1 state, 2 begin, 3 end, 4 play mode, 5 bracket, 6 support
       // times left, 7 supported teams, 8 support log, 9 own team.
       TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
        int index = 0;
        int i = 0;
        index++;//type = begin
        teamServerWarModel.State = (eTeamServerWarState)msg.Value[index++].getValueString().ToInt();
        teamServerWarModel.BeginTime = msg.Value[index++].getValueString().ToLong();//要注意战斗第一阶段的时间跟这个时间不一样
        teamServerWarModel.EndTime = msg.Value[index++].getValueString().ToLong();

        teamServerWarModel.PlayMode = msg.Value[index++].getValueString();

        // The bracket is a flat list of match records, grouped in pairs by
        // ParseGetFinalFightGroupData.
        teamServerWarModel.FinalGroupData = ParseGetFinalFightGroupData(msg.Value[index++] as ErlArray);

        teamServerWarModel.FinalLeftSupportTimes = msg.Value[index++].getValueString().ToInt();

        ErlArray erlArrHadSupports = msg.Value[index++] as ErlArray;
        // Supported teams are rebuilt, keyed by element 0 of each entry with a placeholder value
        // of 0.
        teamServerWarModel.HadSupportTeam.Clear();
        for (i = 0; i < erlArrHadSupports.Value.Length; i++)
        {
            ErlArray erlArr = erlArrHadSupports.Value[i] as ErlArray;
            teamServerWarModel.HadSupportTeam.Add(erlArr.Value[0].getValueString(), 0);
        }

        // SupportData is rebuilt from the support log. Each log entry is [stage, supports], and
        // every support record is tagged with that stage. ParseGetBetInfo rebuilds the same list
        // from the same shape.
        teamServerWarModel.SupportData.Clear();
        ErlArray erlFinalLog = msg.Value[index++] as ErlArray;
        int count = erlFinalLog.Value.Length;
        for (i = 0; i < count; i++)
        {
            ErlArray erlOneStage = erlFinalLog.Value[i] as ErlArray;

            int curStag = erlOneStage.Value[0].getValueString().ToInt();

            ErlArray erlSupport = erlOneStage.Value[1] as ErlArray;
            for (int j = 0; j < erlSupport.Value.Length; j++)
            {
                TeamServerWarSupportRecordData data = ParseAllSupportData(curStag, erlSupport.Value[j] as ErlArray);
                teamServerWarModel.SupportData.Add(data);
            }

        }

        teamServerWarModel.FinalMyTeam = ParseGetTeamData(msg.Value[index++] as ErlArray);
        // MyTeam is aliased to the finals team, the same way the group stage aliases it to the
        // left team.
        teamServerWarModel.MyTeam = teamServerWarModel.FinalMyTeam;
    }

    /// <summary>
    /// The fields are uid, name, state and an optional award list. If the fourth element is not an
    /// ErlList, the record has no awards.
    /// </summary>
    TeamServerWarSupportRecordData ParseAllSupportData(int stage, ErlArray arr)
    {
        TeamServerWarSupportRecordData data = new TeamServerWarSupportRecordData();
        data.stage = stage;
        int index = 0;
        data.uid = arr.Value[index++].getValueString();
        data.name = arr.Value[index++].getValueString();
        data.state = arr.Value[index++].getValueString().ToInt();
        ErlList awardList = arr.Value[index++] as ErlList;
        if (awardList != null)
        {
            for (int i = 0, Lenth = awardList.Value.Length; i < Lenth; i++)
            {
                AwardData award = new AwardData(awardList.Value[i] as ErlArray);
                data.award.Add(award);
                // awardCount is overwritten on each pass, so it ends as the count of the last
                // award. With counts 5 then 8 it holds 8.
                data.awardCount = (int)award.mCount;
            }
        }
        return data;
    }
    /// <summary>
    /// Consecutive records are paired into groups, and an odd count leaves the last group with one
    /// record. With 5 records there are (5 + 1) / 2 = 3 groups: [0,1], [2,3] and [4].
    /// </summary>
    List<TeamServerWarGroupRecordData>[] ParseGetFinalFightGroupData(ErlArray arr)
    {
        int len = arr.Value.Length;
        int count = (len + 1) / 2;   //组数,这两个要分开 要注意当len&2 !=2的值时，创建数组要是 index  [count]，不然抛出异常
        int index = 0;
        List<TeamServerWarGroupRecordData>[] ret = new List<TeamServerWarGroupRecordData>[count];
        for (int i = 0; i < len; i++)
        {

            //创建第一支队伍;
            List<TeamServerWarGroupRecordData> ls = new List<TeamServerWarGroupRecordData>();
            TeamServerWarGroupRecordData firData = ParseGetFinalLogData(arr.Value[i] as ErlArray);
            ls.Add(firData);
            if (i + 1 < len)
            {
                TeamServerWarGroupRecordData secData = ParseGetFinalLogData(arr.Value[i + 1] as ErlArray);
                ls.Add(secData);
            }
            ret[index] = ls;
            index++;
            // Together with the loop's own increment this advances by two, so each iteration takes
            // one pair.
            i++;
        }
        return ret;
    }

    /// <summary>
    /// 拉取两强队伍投注比
    /// </summary>
    /// <param name="call"></param>
    /// <param name="team1Uid"></param>
    /// <param name="team2Uid"></param>
    public void GetRate(string team1Uid, string team2Uid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_odds");
        msg.addValue("uid1", new ErlString(team1Uid));
        msg.addValue("uid2", new ErlString(team2Uid));
        this.Access(msg, (m) => this.ParseGetRate(m, call));
    }
    void ParseGetRate(ErlKVMessage msg, CallBack call)
    {
        // On an array reply the two ratios are stored as floats from elements 0 and 1, in that
        // order, replacing the old ones.
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray erlArr = errType as ErlArray;
            TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
            teamServerWarModel.SupportRate.Clear();
            teamServerWarModel.SupportRate.Add(erlArr.Value[0].getValueString().ToFloat());
            teamServerWarModel.SupportRate.Add(erlArr.Value[1].getValueString().ToFloat());
            if (call != null)
                call();
        }
    }
    /// <summary>
    /// 请求投注
    /// </summary>
    /// <param name="type"></param>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void SetSupportBet(int type, string uid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/set_bet");
        // Type and team uid are passed as given. The result is handled only as an "ok" or error
        // string.
        msg.addValue("type", new ErlInt(type));
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg, (m) => this.ParseSetBet(m, call));
    }
    /// <summary>
    /// 解析投注结果
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    void ParseSetBet(ErlKVMessage msg, CallBack call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            string result = errType.getValueString();
            if (result.Equals("ok"))
            {
                if (call != null)
                    call();
            }
            else NetTips(errType.getValueString());
            return;
        }

    }
    /// <summary>
    /// 获取自己投注内容
    /// </summary>
    /// <param name="call"></param>
    public void GetBetInfo(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_bet");
        this.Access(msg, (m) => this.ParseGetBetInfo(m, call));
    }
    /// <summary>
    /// 解析获取自己投注结果
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    void ParseGetBetInfo(ErlKVMessage msg, CallBack call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
            teamServerWarModel.SupportData.Clear();
            ErlArray erlArr = errType as ErlArray;
            for (int i = 0, Len = erlArr.Value.Length; i < Len; i++)
            {
                ErlArray erlItem = erlArr.Value[i] as ErlArray;
                int stage = erlItem.Value[0].getValueString().ToInt();
                ErlArray erlSup = erlItem.Value[1] as ErlArray;
                for (int j = 0; j < erlSup.Value.Length; j++)
                {
                    TeamServerWarSupportRecordData record = ParseAllSupportData(stage, erlSup.Value[j] as ErlArray);
                    teamServerWarModel.SupportData.Add(record);
                }
            }
            if (call != null)
                call();
        }
    }
    /// <summary>
    /// 获取投注结算
    /// </summary>
    /// <param name="state"></param>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void GetBetAward(int state, string uid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_bet_award");
        // State and team uid select which bet to settle. The reply is a list of AwardData.
        msg.addValue("state", new ErlInt(state));
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg, (m) => this.ParseGerBetAward(m, call));

    }
    /// <summary>
    /// 解析投注奖励
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    void ParseGerBetAward(ErlKVMessage msg, CallBack call)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray erlArr = errType as ErlArray;
            int Len = erlArr.Value.Length;
            TeamServerWarModel teamServerWarModel = TeamServerWarModel.Inst;
            // The award list is cleared before refilling, so it holds only the awards from this
            // reply.
            teamServerWarModel.SupportAwardList.Clear();
            for (int i = 0; i < Len; i++)
            {
                AwardData data = new AwardData(erlArr.Value[i] as ErlArray);
                teamServerWarModel.SupportAwardList.Add(data);
            }
            if (call != null)
                call();
        }
    }
    /// <summary>
    /// 获取淘汰赛的上阵数据------针对谁的就传值
    /// </summary>
    /// <param name="state"></param>
    /// <param name="tData"></param>
    /// <param name="bettleuid"></param>
    /// <param name="call"></param>
    public void GetFinalHeros(int state, TeamServerWarTeamData tData, int bettleuid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_log");
        msg.addValue("state", new ErlInt(state));
        msg.addValue("uid", new ErlString(tData.TeamUid));
        // A battle uid of 0 means none, so the field is left out of the request.
        if (bettleuid != 0)
            msg.addValue("bettleuid", new ErlInt(bettleuid));
        this.Access(msg, (m) => this.ParseGetFinalHeros(m, call, tData));
    }
    /// <summary>
    /// 解析淘汰赛上阵数据
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    /// <param name="tData"></param>
    void ParseGetFinalHeros(ErlKVMessage msg, CallBack call, TeamServerWarTeamData tData)
    {
        ErlType errType = msg.getValue("msg");
        if (errType is ErlString)
        {

            NetTips(errType.getValueString());
            return;
        }
        else if (errType is ErlArray)
        {
            ErlArray erlArr = errType as ErlArray;
            TeamServerWarModel.Inst.TeamHeros = GetFinalHerosDada(erlArr);
            List<RoleData>[] heroList = TeamServerWarModel.Inst.TeamHeros;
            for (int i = 0; i < tData.TeamPlayer.Count; i++)
            {
                tData.TeamPlayer[i].Roles = new RoleData[3, 2];
                for (int j = 0; j < 3; j++)
                {
                    // Row j takes heroes 2j and 2j+1. A list h0–h5 fills (0,0)=h0, (0,1)=h1,
                    // (1,0)=h2 and so on, up to (2,1)=h5.
                    tData.TeamPlayer[i].Roles[j, 0] = heroList[i][j * 2];
                    tData.TeamPlayer[i].Roles[j, 1] = heroList[i][j * 2 + 1];
                }
            }
            if (call != null)
                call();
        }
    }

    /// <summary>
    /// Same record layout as ParseGetLogData, but each side is read by ParseGetFinalLogTeamData,
    /// which also treats a "0" team uid as empty.
    /// </summary>
    TeamServerWarGroupRecordData ParseGetFinalLogData(ErlArray arr)
    {
        TeamServerWarGroupRecordData record = new TeamServerWarGroupRecordData();
        if (arr.Value.Length == 0)
            return record;
        int index = 0;
        ErlArray erlArrTeamLeft = arr.Value[index++] as ErlArray;
        record.TeamLeft = ParseGetFinalLogTeamData(erlArrTeamLeft);
        ErlArray erlArrTeamRight = arr.Value[index++] as ErlArray;
        record.TeamRight = ParseGetFinalLogTeamData(erlArrTeamRight);
        record.RecordUid = arr.Value[index++].getValueString();
        record.BattleVersion = arr.Value[index++].getValueString();
        return record;
    }
    TeamServerWarTeamData ParseGetFinalLogTeamData(ErlArray arr)
    {
        TeamServerWarTeamData team = new TeamServerWarTeamData();
        if (arr.Value.Length == 0)
            return null;
        int index = 0;
        team.TeamUid = arr.Value[index++].getValueString();
        // An empty or "0" team uid marks an empty bracket slot and yields null, so record sides
        // can be null.
        if (string.IsNullOrEmpty(team.TeamUid) || team.TeamUid == "0")
            return null;
        team.TeamName = arr.Value[index++].getValueString();
        team.ServerName = arr.Value[index++].getValueString();
        team.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArr = arr.Value[index++] as ErlArray;
        int len = erlArr.Value.Length;
        for (int i = 0; i < len; i++)
        {
            TeamServerWarPlayerData p = ParseGetPlayerData(erlArr.Value[i] as ErlArray);
            team.TeamPlayer.Add(p);
        }
        team.FightValue = arr.Value[index++].getValueString().ToInt();
        team.WinCount = arr.Value[index++].getValueString().ToInt();
        return team;
    }
    /// <summary>
    /// The grid is fixed at 3 rows by 2 columns. Each inner array fills one row, and cells the
    /// server omits stay null.
    /// </summary>
    RoleData[,] ParseHeros(ErlArray earr)
    {
        RoleData[,] heros = new RoleData[3, 2];
        int len = earr.Value.Length;
        for (int i = 0; i < len; i++)
        {
            ErlArray erlArrIndex = earr.Value[i] as ErlArray;
            for (int j = 0; j < erlArrIndex.Value.Length; j++)
            {
                heros[i, j] = ParseOneHero(erlArrIndex.Value[j] as ErlArray);
            }
        }
        return heros;
    }
    RoleData ParseOneHero(ErlArray earr)
    {
        int index = 0;
        // Element 0 is skipped, as in ParsePlayRecordHeros.
        index++;//0
        string sid = earr.Value[index++].getValueString();
        long displayExp = earr.Value[index++].getValueString().ToLong();
        int stage = earr.Value[index++].getValueString().ToInt();
        int star = earr.Value[index++].getValueString().ToInt();
        int fighting = earr.Value[index++].getValueString().ToInt();
        RoleData role = new RoleData();
        RoleConfig baseData = GameConfig.get<RoleConfig>(sid);
        role.baseData = baseData;
        // HeroSid comes from the looked-up RoleConfig, not from the raw sid string.
        role.HeroSid = baseData.Sid;
        // The level cap is set one above the user's own MaxLevel.
        role.MaxLv = UserInfoModel.inst.MaxLevel + 1;
        role.DisplayExp = displayExp;
        role.Stage = stage;
        role.Star = star;
        role.Fighting = fighting;
        return role;
    }
    /// <summary>
    /// The fields are uid, icon, experience, name, VIP experience and one skipped slot, then an
    /// optional hero grid. Level and VIP level are derived with expToLv from UserConfig and
    /// VipConfig.
    /// </summary>
    TeamServerWarPlayerData ParseGetPlayerData(ErlArray earr)
    {
        TeamServerWarPlayerData player = new TeamServerWarPlayerData();
        int index = 0;
        player.Uid = earr.Value[index++].getValueString();
        player.Icon = earr.Value[index++].getValueString();
        long Displayexp = earr.Value[index++].getValueString().ToLong();
        player.Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), Displayexp);
        player.Name = earr.Value[index++].getValueString();
        player.VipLv = GameUtils.expToLv(Config.getConfig<VipConfig>(), earr.Value[index++].getValueString().ToInt());
        index++; //for占位符
        // Entries without a hero grid return here with Roles unset and FightValue left at its
        // default.
        if (earr.Value.Length <= index)
            return player;
        ErlArray erlArrHeros = earr.Value[index++] as ErlArray;
        player.Roles = ParseHeros(erlArrHeros);
        // The player's fight value is the sum of Fighting over all non-null cells in the grid.
        for (int i = 0; i < player.Roles.GetLength(0); i++)
        {
            for (int j = 0; j < player.Roles.GetLength(1); j++)
            {
                if (player.Roles[i, j] != null)
                    player.FightValue += player.Roles[i, j].Fighting;
            }
        }
        return player;
    }

    /// <summary>
    /// The field order differs from the other team parsers: server name comes before team name.
    /// Fight value is read as a long, and the heroes come from a separate list.
    /// </summary>
    TeamServerWarTeamData ParseGetChampionShowTeamData(ErlArray erlArr)
    {
        int index = 0;
        TeamServerWarTeamData team = new TeamServerWarTeamData();
        team.TeamUid = erlArr.Value[index++].getValueString();
        team.ServerName = erlArr.Value[index++].getValueString();

        team.TeamName = erlArr.Value[index++].getValueString();
        team.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArrPlayers = erlArr.Value[index++] as ErlArray;
        for (int i = 0; i < erlArrPlayers.Value.Length; i++)
            team.TeamPlayer.Add(ParseGetPlayerData((ErlArray)erlArrPlayers.Value[i]));

        team.FightValue = erlArr.Value[index++].getValueString().ToLong();

        // TeamHeros is overwritten for each champion team, so after the show parse it holds the
        // last team's heroes.
        TeamServerWarModel.Inst.TeamHeros = GetFinalHerosDada(erlArr.Value[index++] as ErlArray);
        List<RoleData>[] heroList = TeamServerWarModel.Inst.TeamHeros;
        for (int i = 0; i < team.TeamPlayer.Count; i++)
        {
            team.TeamPlayer[i].Roles = new RoleData[3, 2];
            for (int j = 0; j < 3; j++)
            {
                team.TeamPlayer[i].Roles[j, 0] = heroList[i][j * 2];
                team.TeamPlayer[i].Roles[j, 1] = heroList[i][j * 2 + 1];
            }
        }
        return team;
    }
    TeamServerWarTeamData ParseGetTeamData(ErlArray earr)
    {
        // An empty array means no team and gives null.
        if (earr.Value.Length == 0)
            return null;
        int index = 0;
        TeamServerWarTeamData team = new TeamServerWarTeamData();
        team.TeamUid = earr.Value[index++].getValueString();
        team.TeamName = earr.Value[index++].getValueString();
        team.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArrPlayers = earr.Value[index++] as ErlArray;
        int len = erlArrPlayers.Value.Length;
        for (int i = 0; i < len; i++)
        {
            TeamServerWarPlayerData p = ParseGetPlayerData(erlArrPlayers.Value[i] as ErlArray);
            // A player is the leader when their uid equals the team uid.
            p.IsLeader = team.TeamUid == p.Uid;
            // MyTeamPlayerIndex is set only if the logged-in user is in the team. ExitTeamResult
            // relies on it to remove that entry.
            if (p.Uid == UserInfoModel.inst.Uid)
                team.MyTeamPlayerIndex = i;
            team.TeamPlayer.Add(p);
        }

        // The team's fight value is summed from the players, whose values were summed from their
        // heroes.
        for (int i = 0; i < team.TeamPlayer.Count; i++)
            team.FightValue += team.TeamPlayer[i].FightValue;

        // LimitData always exists, but its four fields are filled only when the array carries
        // them. Otherwise they keep their defaults.
        team.LimitData = new TeamServerWarTeamLimitData();
        if (earr.Value.Length <= index)
            return team;
        // For both flags, 1 means true and any other value means false.
        team.LimitData.LeaderModify = earr.Value[index++].getValueString().ToInt() == 1 ? true : false;
        team.LimitData.LobbyShow = earr.Value[index++].getValueString().ToInt() == 1 ? true : false;
        team.LimitData.LimitLv = earr.Value[index++].getValueString().ToInt();
        team.LimitData.LimitFightValue = earr.Value[index++].getValueString().ToInt();
        return team;
    }
    /// <summary>
    /// Enemy teams carry uid, name, server name and players only. Fight value and limits are not
    /// read.
    /// </summary>
    TeamServerWarTeamData ParseGetEnemyTeamData(ErlArray earr)
    {
        int index = 0;
        TeamServerWarTeamData team = new TeamServerWarTeamData();
        if (earr.Value.Length == 0)
            return null;
        team.TeamUid = earr.Value[index++].getValueString();
        team.TeamName = earr.Value[index++].getValueString();
        team.ServerName = earr.Value[index++].getValueString();
        team.TeamPlayer = new List<TeamServerWarPlayerData>();
        ErlArray erlArrPlayers = earr.Value[index++] as ErlArray;
        int len = erlArrPlayers.Value.Length;
        for (int i = 0; i < len; i++)
        {
            TeamServerWarPlayerData p = ParseGetPlayerData(erlArrPlayers.Value[i] as ErlArray);
            team.TeamPlayer.Add(p);
        }

        return team;
    }
    List<RoleData>[] GetFinalHerosDada(ErlArray heroArr)
    {

        // One hero list per entry, each a flat sequence of ParseOneHero records in server order.
        int count = heroArr.Value.Length;
        List<RoleData>[] ret = new List<RoleData>[count];
        for (int i = 0; i < count; i++)
        {
            ErlArray erlHeros = heroArr.Value[i] as ErlArray;
            List<RoleData> heros = new List<RoleData>();
            for (int j = 0; j < erlHeros.Value.Length; j++)
            {
                RoleData role = ParseOneHero(erlHeros.Value[j] as ErlArray);
                heros.Add(role);
            }
            ret[i] = heros;
        }
        return ret;
    }
    void ReadWorldReq(ErlArray msg)
    {
        // The list is cleared first, so the server's list fully replaces any earlier or pushed
        // requests.
        TeamServerWarModel.Inst.WorldReqs.Clear();
        for (int i = 0; i < msg.Value.Length; i++)
        {
            ErlArray erlItem = msg.Value[i] as ErlArray;
            TeamWarWorldReq item = new TeamWarWorldReq();
            item.teamUid = erlItem.Value[0].getValueString();
            item.playerName = erlItem.Value[1].getValueString();
            item.needLv = erlItem.Value[2].getValueString().ToInt();
            item.needFight = erlItem.Value[3].getValueString().ToInt();
            TeamServerWarModel.Inst.WorldReqs.Add(item);
        }
    }

    int parseEnrollErlBaseData(ErlArray msg)
    {
        TeamServerWarModel model = TeamServerWarModel.Inst;
        // The index starts at 1 to skip the tag in element 0. It then reads server names, state,
        // begin, end and play mode, and returns 6, the index of the first field after this header.
        int index = 1;
        ErlArray serverNames = (ErlArray)msg.Value[index++];
        model.ServerNames = new string[serverNames.Value.Length];
        for (int i = 0; i < model.ServerNames.Length; i++)
            model.ServerNames[i] = serverNames.Value[i].getValueString();

        model.State = (eTeamServerWarState)msg.Value[index++].getValueString().ToInt();
        model.BeginTime = msg.Value[index++].getValueString().ToLong();
        model.EndTime = msg.Value[index++].getValueString().ToLong();

        model.PlayMode = msg.Value[index++].getValueString();
        return index;
    }
    TeamServerWarBeInviteData parseBeInvite(ErlArray erlItem)
    {

        TeamServerWarBeInviteData item = new TeamServerWarBeInviteData();
        int index = 0;
        item.TeamUid = erlItem.Value[index++].getValueString();
        item.TeamName = erlItem.Value[index++].getValueString();
        ErlArray erlArrPlayers = erlItem.Value[index++] as ErlArray;
        item.Players = new TeamServerWarPlayerData[erlArrPlayers.Value.Length];
        for (int j = 0; j < item.Players.Length; j++)
            item.Players[j] = ParseGetPlayerData(erlArrPlayers.Value[j] as ErlArray);
        item.FightValue = erlItem.Value[index++].getValueString().ToLong();

        return item;
    }
    /// <summary>
    /// The server's key is prefixed with "TeamServerWar_NetTips_" and looked up through Lang. A
    /// reply x is shown as the text for "TeamServerWar_NetTips_x". Passing false for istips
    /// suppresses the tip.
    /// </summary>
    private void NetTips(string key, bool istips = true)
    {
        if (!istips)
        {
            return;
        }
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("TeamServerWar_NetTips_" + key));
    }


    public void SendTeamChatMsg(string str, int voice, CallBack call)
    {
        // The voice value is sent as an integer next to the text.
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/set_chat");
        msg.addValue("msg", new ErlString(str));
        msg.addValue("voice", new ErlInt(voice));
        this.Access(msg, (ErlKVMessage kvMsg) =>
        {
            ErlType errType = kvMsg.getValue("msg");
            // The callback runs only when Cmd is "r_ok" and the value is "ok". Any other case,
            // including a non-"r_ok" command, shows the value as a tip.
            if (kvMsg.Cmd.Equals("r_ok") && errType.getValueString() == "ok")
            {
                if (call != null)
                    call();
            }
            else NetTips(errType.getValueString());
        }
          );
    }


    public void GetTeamChatMsg(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_team_fight_port/get_chat");
        this.Access(msg, (ErlKVMessage kvMsg) =>
        {
            if (kvMsg.Cmd.Equals("r_ok"))
            {
                ErlType erlType = kvMsg.getValue("msg");
                if (erlType is ErlArray)
                {
                    ErlArray erlRecordList = erlType as ErlArray;
                    // The team chat list is cleared and rebuilt in server order. Each record's
                    // cursor is its position, matching the count-based cursor that pushed chat
                    // messages get.
                    ChatModel.inst.ChatTeamWar.ChatList.Clear();
                    for (int i = 0; i < erlRecordList.Value.Length; i++)
                    {
                        ErlArray erlArr = erlRecordList.Value[i] as ErlArray;

                        ChatBaseData newData = ResolveChatRecord(erlArr);
                        newData.cursor = i;
                        ChatModel.inst.ChatTeamWar.AddUserToList(newData);
                    }
                    // This callback is invoked without a null check, unlike most callbacks here,
                    // so callers must pass one.
                    call();
                }
                else NetTips(erlType.getValueString());
            }
        }
          );
    }
    /// <summary>
    /// The fields are 0 audio time, 1 uid, 2 style, 3 nickname, 4 level, 5 Unix send time, 6
    /// content, 7 VIP and an optional 8 title.
    /// </summary>
    private ChatBaseData ResolveChatRecord(ErlArray erlArr)
    {
        ChatBaseData data = new ChatBaseData();
        data.audioTime = erlArr.Value[0].getValueString().ToInt();
        data.user.Uid = erlArr.Value[1].getValueString();
        data.user.Style = erlArr.Value[2].getValueString();
        data.user.Nickname = erlArr.Value[3].getValueString();
        data.user.Lv = Utils.StrToInt(erlArr.Value[4].getValueString());
        // Element 5 is read twice: once formatted for display and once kept raw in time.
        data.sendTime = Utils.FormatDateTime(Utils.UnixTimeToDateTime(Utils.StrToLong(erlArr.Value[5].getValueString())));
        data.time = Utils.StrToLong(erlArr.Value[5].getValueString());
        data.chatContent = erlArr.Value[6].getValueString();
        data.user.vip = Utils.StrToInt(erlArr.Value[7].getValueString());
        // The title is read only when a ninth element exists. Shorter records keep the default.
        if (erlArr.Value.Length >= 9)
            data.user.Title = Utils.StrToInt(erlArr.Value[8].getValueString());
        return data;
    }
}
