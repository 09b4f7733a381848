/*
 * Sends the Relic cross-server activity requests and writes their replies into RelicModel.Inst or
 * passes them to callbacks. Requests whose path starts with /sgame/ use the default game
 * connection. Requests whose path starts with /sgame_center/ pass CenterIp and CenterPort, which
 * GetInfo reads from the game server. The usual order is GetInfo, which reads the activity times,
 * the center address and the team count and then calls GetRed; then CreateTeam or
 * ConnectCenterServer connects, logs in and calls GetCenterServerInfo to fill the counters and
 * team points. CloseCenterServer undoes the connection, and RelicNetHandler shares IsLogined to
 * log in again with type 1 after a reconnect.
 */
using System.Collections.Generic;

public class RelicNet : GameNetBase
{
    /// <summary>
    /// Set when GetCenterServerInfo starts and cleared by CloseCenterServer or by a new connection;
    /// while it is set, LoginCenterServer skips the login request and OnReceivePointUpdate accepts
    /// pushes.
    /// </summary>
    public bool IsLogined;
    public string CenterIp;
    public int CenterPort;

    public static RelicNet Inst
    {
        get
        {
            return GameNetBase.getNet<RelicNet>();
        }
    }

    public RelicNet()
        : base()
    {
        // Messages with the cross_battle_msg key are routed to OnReceivePointUpdate for the whole
        // life of this instance.
        GlobalNet.addEvent("cross_battle_msg", OnReceivePointUpdate, false);
    }

    /// <summary>
    /// 攻占红点和战斗简报有更新
    /// </summary>
    private void OnReceivePointUpdate(ErlKVMessage kv, Connect conn)
    {
        // Pushes are dropped until the center login has begun, because handling them needs the
        // center connection to refresh player info.
        if (!IsLogined)
        {
            Log.error("Receive Point Update Msg, but not login to center server");
            return;
        }

        // Any msg value other than the string "0" counts as true, and RelicBeLoot is then
        // dispatched as well as the red dot.
        bool isGuardSuccess = kv.getValue("msg").getValueString() != "0";
        // The battle-log red dot is set only after the refresh returns; the refresh also runs this
        // callback when its reply is not an array, after closing the center connection.
        GetCenterServerInfo(
            delegate()
            {
                RelicModel.Inst.SetRed(RelicModel.eRedType.BattleLog, 1);
                if (isGuardSuccess)
                {
                    GlobalEvent.dispatch(eEventName.RelicBeLoot);
                }
            }
        );
    }

    public void GetRed()
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/get_red_point");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tReds = sMsg.getValue("msg") as ErlArray;
            if (tReds == null)
                return;

            RelicModel model = RelicModel.Inst;
            // The reply must hold at least Reds.Length entries (four after GetInfo); entry i is
            // parsed from its string form into Reds[i].
            for (int i = 0; i < model.Reds.Length; i++)
                model.Reds[i] = tReds.Value[i].getValueString().ToInt();

            //暂无布防
            if (model.TeamData == null && model.IsVisible() == true)
                model.Reds[0] = 1;
        });
    }

    public void GetInfo()
    {
        // Returns without touching any model field when the Relic function is not open for the
        // player.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Relic) == false)
            return;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/get_info");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tInfo = sMsg.getValue("msg") as ErlArray;
            if (tInfo == null)
                return;

            // Element 0 is itself an array of five fields read with a moving cursor: play mode,
            // begin time, end time, center IP and center port.
            ErlArray tSInfo = (ErlArray)tInfo.Value[0];
            int i = 0;
            RelicModel model = RelicModel.Inst;
            model.PlayMode = tSInfo.Value[i++].getValueString();
            model.BeginTime = tSInfo.Value[i++].getValueString().ToLong();
            model.EndTime = tSInfo.Value[i++].getValueString().ToLong();
            this.CenterIp = tSInfo.Value[i++].getValueString();
            this.CenterPort = tSInfo.Value[i++].getValueString().ToInt();

            // Element 1 is the team count; a positive count allocates TeamData with empty slots,
            // and GetRed and GetCenterServerInfo rely on TeamData being non-null.
            int tNum = tInfo.Value[1].getValueString().ToInt();
            if (tNum > 0)
                model.TeamData = new RelicPointData[tNum];
            // The red dots are reset to four zeros before GetRed fills them, so GetRed reads
            // exactly four reply entries.
            model.Reds = new int[4];

            if (model.IsVisible())
                GetRed(); // 活动开放才拿红点
        });
    }

    /// <summary>
    /// 布防, team are array of hero ID
    /// </summary>
    public void CreateTeam(string team1, string team2, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/create_team");
        msg.addValue("array_one", new ErlString(team1));
        msg.addValue("array_two", new ErlString(team2));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlType msgType = sMsg.getValue("msg");
            // On ok, two team slots are allocated to match the two arrays just sent, and the
            // center connection opens with type 0; on any other reply call runs at once, so call
            // must not be null here.
            if (msgType.getValueString() == "ok")
            {
                RelicModel.Inst.TeamData = new RelicPointData[2];
                ConnectCenterServer(call, 0);
            }
            else
                call.Invoke();
        });
    }

    /// <param name="connType">0进入活动时连接 1断线重连</param>
    public void ConnectCenterServer(CallBack call, int connType)
    {
        // The login is wrapped so it can run either right away or after the connection manager
        // reports the new connection.
        CallBackHandle cbh = new CallBackHandle(() => LoginCenterServer(call, connType));
        // The handler is created once and reused; CloseCenterServer disposes it and clears the
        // field.
        if (RelicModel.Inst.Net == null)
            RelicModel.Inst.Net = new RelicNetHandler();

        // A nonzero status opens a new connection, and IsLogined is cleared first so the login
        // request is sent again instead of skipped.
        if (ConnectManager.manager().getConnectStatus(CenterIp, CenterPort) != 0)
        {
            IsLogined = false;
            ConnectManager.manager().getInstance(CenterIp, CenterPort, cbh);
        }
        else
            cbh();
    }

    /// <param name="loginType">0进入活动时连接 1断线重连</param>
    public void LoginCenterServer(CallBack call, int loginType)
    {
        // The login request is sent only when not logged in; otherwise the method goes straight to
        // refreshing player info.
        if (!IsLogined)
        {
            ServerWarModel model = ServerWarModel.inst;
            ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_login/login"); // login
            msg.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
            msg.addValue("type", new ErlInt(8)); // 混乱星镜传8
            // login_type carries the 0 or 1 passed down from ConnectCenterServer.
            msg.addValue("login_type", new ErlInt(loginType));
            msg.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));

            Access(msg, delegate(ErlKVMessage sMsg)
            {
                string result = sMsg.getValue("msg").getValueString();
                // Any reply other than ok closes the center connection and still runs call, so the
                // caller's flow continues.
                if (result == "ok")
                    GetCenterServerInfo(call);
                else
                {
                    CloseCenterServer();
                    if (call != null)
                        call.Invoke();
                }
            }, CenterIp, CenterPort);
        }
        else
        {
            GetCenterServerInfo(call);
        }
    }

    public void GetCenterServerInfo(CallBack call)
    {
        // The flag is set before the reply arrives, so pushes are accepted from this point on.
        IsLogined = true;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/get_player_info");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tInfo = sMsg.getValue("msg") as ErlArray;
            // A non-array reply counts as failure: the connection is closed, which also clears
            // IsLogined, and call still runs.
            if (tInfo == null)
            {
                CloseCenterServer();
                if (call != null)
                    call.Invoke();
                return;
            }

            // Element 0 holds nine counters in order: loot, bought loot, refresh, bought refresh
            // and explore, then attack, attack win, defense and defense win; the last four are
            // copied into every team point.
            ErlArray tSInfo = (ErlArray)tInfo.Value[0];
            RelicModel model = RelicModel.Inst;
            int i = 0;
            model.CurLootCount = tSInfo.Value[i++].getValueString().ToInt();
            model.CurBuyLootCount = tSInfo.Value[i++].getValueString().ToInt();
            model.CurRefreshCount = tSInfo.Value[i++].getValueString().ToInt();
            model.CurBuyRefreshCount = tSInfo.Value[i++].getValueString().ToInt();
            model.CurExploreCount = tSInfo.Value[i++].getValueString().ToInt();

            int tAtkCount = tSInfo.Value[i++].getValueString().ToInt();
            int tAtkWinCount = tSInfo.Value[i++].getValueString().ToInt();
            int tDefCount = tSInfo.Value[i++].getValueString().ToInt();
            int tDefWinCount = tSInfo.Value[i++].getValueString().ToInt();

            // TeamData must already be allocated by GetInfo or CreateTeam. Reply elements 1 to
            // TeamData.Length each hold [point id, work begin time, roles], so with two teams
            // elements 1 and 2 fill slots 0 and 1, and each point is marked as held by the local
            // player.
            for (int j = 1; j <= model.TeamData.Length; j++)
            {
                ErlArray tPoint = (ErlArray)tInfo.Value[j];
                string tTeam = tPoint.Value[0].getValueString();
                RelicPointData tData = new RelicPointData(tPoint.Value[0].getValueString()) { 
                    AttackCount = tAtkCount, 
                    AttackWinCount = tAtkWinCount, 
                    GuardCount = tDefCount, 
                    GuardWinCount = tDefWinCount, 
                    CaptureUserStyle = UserInfoModel.inst.Style, 
                    CaptureUserId = UserInfoModel.inst.Uid, 
                    CaptureUserLv = UserInfoModel.inst.Lv, 
                    CaptureUserName = UserInfoModel.inst.Nickname, 
                    CaptureUserServer = UserInfoModel.inst.ServerName, 
                    WorkBeginTime = tPoint.Value[1].getValueString().ToLong(),
                    Roles = ParsePointRoleDatas((ErlArray)tPoint.Value[2])
                };
                model.TeamData[j - 1] = tData;
            }

            // 有新的资源收集
            if (tInfo.Value[3].getValueString() == "1")
            {
                // Element 3 is a flag; the string "1" makes the client call ExchangeAwards, which
                // adds the returned awards through ItemUtils.
                ExchangeAwards();
            }

            // call may be null here, as it is on the failure paths.
            if (call != null)
                call.Invoke();
        }, CenterIp, CenterPort);
    }

    public void CloseCenterServer()
    {
        Log.l("Relic CloseCenterServer");
        // IsLogined is cleared before the close, so pushes that arrive afterwards are dropped.
        IsLogined = false;
        ConnectManager.manager().closeConnect(CenterIp, CenterPort);
        
        // The handler is disposed and nulled, so the next ConnectCenterServer creates a fresh one.
        if (RelicModel.Inst.Net != null)
        {
            RelicModel.Inst.Net.Dispose();
            RelicModel.Inst.Net = null;
        }
    }

    public void GetServerList(CallBack<string[]> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/get_server_list");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tarr = sMsg.getValue("msg") as ErlArray;
            // A non-array reply leaves call uninvoked; otherwise each entry is turned into its
            // string and passed in reply order.
            if (tarr == null)
                return;

            string[] tServerNames = new string[tarr.Value.Length];
            for (int i = 0; i < tServerNames.Length; i++) tServerNames[i] = tarr.Value[i].getValueString();
            call.Invoke(tServerNames);
        }, CenterIp, CenterPort);
    }

    public void GetRoomData(bool isRefresh, int roomId, CallBack<RelicPointData[]> call)
    {
        // isRefresh chooses between the refresh path and the plain fetch; roomId is sent as type
        // in both.
        ErlKVMessage msg = new ErlKVMessage(isRefresh ? "/sgame_center/center_cross_battle/refresh_targers" : "/sgame_center/center_cross_battle/get_battle");
        msg.addValue("type", new ErlInt(roomId));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tarr = sMsg.getValue("msg") as ErlArray;
            if (tarr == null)
                return;

            RelicPointData[] tList = new RelicPointData[tarr.Value.Length];
            ErlArray tPoint;
            RelicPointData tData;
            int tIndex;
            for (int i = 0; i < tList.Length; i++)
            {
                tPoint = (ErlArray)tarr.Value[i];
                tIndex = 0;

                // Each entry starts with a type tag. "npc" entries carry an npc id and a level;
                // any other tag carries a point id and a detail array of [player fields, roles].
                string tType = tPoint.Value[0].getValueString();
                if (tType == "npc")
                {
                    string tNpcId = tPoint.Value[1].getValueString();
                    string tLv = tPoint.Value[2].getValueString();
                    tData = RelicModel.CreatePointNpc(tNpcId, tLv);
                }
                else
                {
                    tData = new RelicPointData(tPoint.Value[1].getValueString());

                    ErlArray tDetail = tPoint.Value[2] as ErlArray;
                    ErlArray uPoint = tDetail.Value[0] as ErlArray;
                    // Player fields are uid, name, style, exp and server, then four battle
                    // counters. For the local player the cursor skips name, style and exp (1 + 3 =
                    // 4) and the local profile fills them, so both branches read server at index
                    // 4.
                    tData.CaptureUserId = uPoint.Value[tIndex++].getValueString();
                    if (tData.CaptureUserId == UserInfoModel.inst.Uid)
                    {
                        tIndex += 3;
                        tData.CaptureUserName = UserInfoModel.inst.Nickname;
                        tData.CaptureUserStyle = UserInfoModel.inst.Style;
                        tData.CaptureUserLv = UserInfoModel.inst.Lv;
                    }
                    else
                    {
                        tData.CaptureUserName = uPoint.Value[tIndex++].getValueString();
                        tData.CaptureUserStyle = uPoint.Value[tIndex++].getValueString();
                        // A remote player's exp is converted to a level through the UserConfig
                        // table.
                        tData.CaptureUserLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), uPoint.Value[tIndex++].getValueString().ToInt());
                    }
                    tData.CaptureUserServer = uPoint.Value[tIndex++].getValueString();
                    tData.AttackCount = uPoint.Value[tIndex++].getValueString().ToInt();
                    tData.AttackWinCount = uPoint.Value[tIndex++].getValueString().ToInt();
                    tData.GuardCount = uPoint.Value[tIndex++].getValueString().ToInt();
                    tData.GuardWinCount = uPoint.Value[tIndex++].getValueString().ToInt();
                    // 阵容信息
                    uPoint = tDetail.Value[1] as ErlArray;
                    tData.Roles = ParsePointRoleDatas(uPoint);

                    tList[i] = tData;
                }
                tList[i] = tData;
            }
            string tSelfId = UserInfoModel.inst.Uid;
            if (tList[0].CaptureUserId == tSelfId) // 自己在首位时需要换过来显示自己
                tList.swap(0, 5);
            // Entries held by the local player keep their slots, and all others are ordered by
            // numeric Id ascending; for example [3, 1, self, 2] becomes [1, 2, self, 3].
            for (int i = 0; i < tList.Length; i++)
            {
                if (tList[i].CaptureUserId == tSelfId)
                    continue;
                for (int j = i; j < tList.Length; j++)
                {
                    if (tList[j].CaptureUserId == tSelfId)
                        continue;
                    RelicPointData dataI = tList[i], dataJ = tList[j];
                    if (dataI.Id.ToInt() > dataJ.Id.ToInt())
                    {
                        tList[i] = dataJ;
                        tList[j] = dataI;
                    }
                }
            }

            call.Invoke(tList);
        }, CenterIp, CenterPort);
    }

    public void GetBattleLog(CallBack<RelicBattleLogData[]> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/get_battle_log");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tarr = sMsg.getValue("msg") as ErlArray;
            if (tarr == null)
                return;

            RelicBattleLogData[] tLogs = new RelicBattleLogData[tarr.Value.Length];
            for (int i = 0; i < tLogs.Length; i++)
            {
                // Each log is read with a moving cursor in this order: id, game-over camp, target
                // name, icon, exp (converted to a level), time, attack flag "1", battle version
                // and a relic-point array.
                ErlArray log = tarr.Value[i] as ErlArray;
                int tIndex = 0;
                RelicBattleLogData data = new RelicBattleLogData();
                data.Id = log.Value[tIndex++].getValueString();
                data.GameOverCamp = log.Value[tIndex++].getValueString().ToInt();
                data.TargetName = log.Value[tIndex++].getValueString();
                data.TargetIcon = log.Value[tIndex++].getValueString();
                data.TargetLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), log.Value[tIndex++].getValueString().ToInt());
                data.Time = log.Value[tIndex++].getValueString().ToLong();
                data.IsAtk = log.Value[tIndex++].getValueString() == "1";
                data.BattleVersion = log.Value[tIndex++].getValueString();
                ErlArray relicLog = log.Value[tIndex++] as ErlArray;
                // An empty relic-point array leaves both point values at their defaults; otherwise
                // it holds the pre-war value and then the post-war value.
                if (relicLog.Value.Length != 0)
                {
                    data.PrewarRelicPoint = relicLog.Value[0].getValueString().ToInt();
                    data.PostwarRelicPoint = relicLog.Value[1].getValueString().ToInt();
                }
                tLogs[i] = data;
            }
            call.Invoke(tLogs);
        }, CenterIp, CenterPort);
    }

    public void GoBattleLog(CallBack<ErlKVMessage> call, int logId)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/show_video");
        msg.addValue("uid", new ErlInt(logId));
        Access(msg, delegate(ErlKVMessage sErl)
        {
            // The msg value must be an ErlByteArray; its bytes are parsed into an ErlKVMessage
            // that is passed to call.
            call(LorbebexKVMsgUtils.ParseMessage(((ErlByteArray)sErl.getValue("msg")).Value.toArray()));
        }, CenterIp, CenterPort);
    }

    public void GetAssetsLog(CallBack<RelicAssetLogData[]> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/get_battle_res_log");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tarr = sMsg.getValue("msg") as ErlArray;
            if (tarr == null)
                return;

            RelicAssetLogData[] tLogs = new RelicAssetLogData[tarr.Value.Length];
            for (int i = 0; i < tLogs.Length; i++)
            {
                ErlArray log = tarr.Value[i] as ErlArray;
                int tIndex = 0;
                RelicAssetLogData data = new RelicAssetLogData();
                // Each entry holds the npc tag (compared with "npc"), type, target name, target
                // point id, point id, work time and event time.
                data.IsNpc = log.Value[tIndex++].getValueString() == "npc";
                data.Type = log.Value[tIndex++].getValueString().ToInt();
                data.TargetName = log.Value[tIndex++].getValueString();
                data.TargetPointId = log.Value[tIndex++].getValueString();
                data.PointId = log.Value[tIndex++].getValueString();
                data.WorkTime = log.Value[tIndex++].getValueString().ToInt();
                data.EventTime = log.Value[tIndex++].getValueString().ToLong();
                tLogs[i] = data;
            }
            call.Invoke(tLogs);
        }, CenterIp, CenterPort);
    }

    public void BuyRefreshCount(int buyCount, CallBack call)
    {
        // buyCount is sent as num. call runs only when the reply is ok; otherwise nothing happens,
        // and this method changes no model counter.
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/buy_refresh_times");
        msg.addValue("num", new ErlInt(buyCount));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlType result = sMsg.getValue("msg");
            if (result.getValueString() == "ok")
                call.Invoke();
        });
    }

    public void BuyLootCount(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/buy_fight_times");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlType result = sMsg.getValue("msg");
            if (result.getValueString() == "ok")
                call.Invoke();
        });
    }

    public void AdjustTeam(CallBack call)
    {
        // As with the purchases, only an ok reply reaches call.
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/exchange_team");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlType result = sMsg.getValue("msg");
            if (result.getValueString() == "ok")
                call.Invoke();
        });
    }

    public void Loot(int target, int roomId, int teamIndex, string targetName, CallBack<int, ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/fight");
        // teamIndex is zero-based on the client and sent one-based, so team 0 goes out as index 1;
        // the work, explore and cancel requests use the same shift.
        msg.addValue("index", new ErlInt(teamIndex + 1));
        msg.addValue("type", new ErlInt(roomId));
        msg.addValue("rank", new ErlInt(target));
        msg.addValue("name", new ErlString(targetName));
        Access(msg, delegate(ErlKVMessage sMsg)
        { 
            ErlArray arr = sMsg.getValue("msg") as ErlArray;
            if (arr == null)
                return;

            // The reply is [result code, array]; the code is parsed from its string form and the
            // array is passed through unchanged.
            int result = arr.Value[0].getValueString().ToInt();
            call.Invoke(result, (ErlArray)arr.Value[1]);
        }, CenterIp, CenterPort);
    }

    public void GetLootAwards(CallBack<ErlArray> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/fight_award");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            // The reply array is passed on as it is, so call receives null when msg is not an
            // array.
            ErlArray arr = sMsg.getValue("msg") as ErlArray;
            call.Invoke(arr);
        });
    }

    public void GetWorkAwards(int teamIndex, CallBack<List<AwardData>> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/gain_resource");
        msg.addValue("index", new ErlInt(teamIndex + 1));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray arr = sMsg.getValue("msg") as ErlArray;
            // When the award array is missing or empty, call is never invoked.
            if (arr == null || arr.Value.Length == 0)
                return;
            call.Invoke(AwardData.ParseServerAwards(arr));
        });
    }

    public void ExecuteExplore(int teamIndex, string exploreId, string teams, CallBack<object> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/action_explore");
        msg.addValue("index", new ErlInt(teamIndex + 1));
        // exploreId is sent as a number but looked up in RelicExploreCfg by its string form.
        msg.addValue("explore_id", new ErlInt(exploreId.ToInt()));
        msg.addValue("array", new ErlString(teams));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray arr = sMsg.getValue("msg") as ErlArray;
            if (arr == null)
                return;

            RelicExploreCfg tExploreCfg = GameConfig.get<RelicExploreCfg>(exploreId);
            // Config type 1 yields an object[] of {result int, record array, bases array}; every
            // other type yields the parsed award list, so the receiver must check which one it
            // got.
            if (tExploreCfg.type == 1) // 战斗
            {
                int result = arr.Value[0].getValueString().ToInt();
                ErlArray record = arr.Value[1] as ErlArray;
                ErlArray bases = arr.Value[2] as ErlArray;
                call(new object[] { result, record, bases });
            }
            else
            {
                call(AwardData.ParseServerAwards(arr));
            }
        });
    }

    public void GetExploreInfo(int teamIndex, CallBack<int, string> call, CallBack error)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/explore");
        msg.addValue("index", new ErlInt(teamIndex + 1));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray arr = sMsg.getValue("msg") as ErlArray;
            // A non-array reply goes to error instead of call; otherwise call gets [int, string]
            // from elements 0 and 1.
            if (arr == null)
                error.Invoke();
            else
                call.Invoke(arr.Value[0].getValueString().ToInt(), arr.Value[1].getValueString());
        }, CenterIp, CenterPort);
    }

    public void CancelExplore(int teamIndex, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_battle/delete_explore");
        msg.addValue("index", new ErlInt(teamIndex + 1));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            // The is check is false for a null msg, so a missing value counts as failure; only ok
            // runs call.
            if (sMsg.getValue("msg") is ErlType && sMsg.getValue("msg").getValueString() == "ok")
                call.Invoke();
        }, CenterIp, CenterPort);
    }

    public void ShopGetData(CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_cross_battle/get");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            var tShopModel = CountdownStoreModel.instance;
            // The store list is cleared before parsing, so any reply that is not a list leaves it
            // empty; call runs in both cases.
            tShopModel.ClearList();
            if (sMsg.getValue("msg") is ErlList)
            {
                ErlArray entry = null;
                ErlList list = sMsg.getValue("msg") as ErlList;
                for (var i = 0; i < list.Value.Length; i++)
                {
                    entry = list.Value[i] as ErlArray;
                    // Each entry is [goods id, end time, third integer]. The end time becomes
                    // seconds remaining; for example, an end of 1000 at now 400 gives 600.
                    tShopModel.SeverSet(entry.Value[0].getValueString().ToInt(),
                        (int)(entry.Value[1].getValueString().ToLong() - STime.getNowUnixTime()), 
                        entry.Value[2].getValueString().ToInt());
                }
            }
            call.Invoke();
        });
    }

    public void ShopBuy(string storeId, CallBack callback)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_cross_battle/buy");
        msg.addValue("goods_id", new ErlInt(storeId.ToInt()));
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            // Only an ErlString whose value is ok runs callback, and callback may be null.
            if (sMsg.getValue("msg") is ErlString && ((ErlString)sMsg.getValue("msg")).getValueString() == "ok")
            {
                if (callback != null)
                    callback.Invoke();
            }
        });
    }

    public void ExchangeAwards()
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_battle_port/exchange_resource");
        Access(msg, delegate(ErlKVMessage sMsg)
        {
            ErlArray tArr = sMsg.getValue("msg") as ErlArray;
            if (tArr == null)
                return;
            List<AwardData> tAwards = AwardData.ParseServerAwards(tArr);
            // Each parsed award is added through ItemUtils.AddAward with no callback.
            for (int i = 0; i < tAwards.Count; i++)
            {
                ItemUtils.AddAward(tAwards[i], null);
            }
        });
    }

    private List<RoleData> ParsePointRoleDatas(ErlArray arr)
    {
        List<RoleData> tDatas = new List<RoleData>();
        // Each element must be an array; the list keeps the reply order.
        for (int i = 0; i < arr.Value.Length; i++)
            tDatas.Add(ParsePointRoleData((ErlArray)arr.Value[i]));
        return tDatas;
    }

    private RoleData ParsePointRoleData(ErlArray arr)
    {
        var data = new RoleData();
        // Fields are [hero sid, exp, stage, star, fighting]; the sid is used both to look up
        // RoleConfig and as HeroSid.
        data.baseData = GameConfig.get<RoleConfig>(arr.Value[0].getValueString());
        data.HeroSid = arr.Value[0].getValueString();
        // Every parsed role gets MaxLv one above the local player's MaxLevel.
        data.MaxLv = UserInfoModel.inst.MaxLevel + 1;
        data.DisplayExp = arr.Value[1].getValueString().ToInt();
        data.Stage = arr.Value[2].getValueString().ToInt();
        data.Star = arr.Value[3].getValueString().ToInt();
        data.Fighting = arr.Value[4].getValueString().ToInt();
        return data;
    }
}

public class RelicNetHandler : GameNetHandler
{
    protected override void onConnectFail(object[] args)
    {
        // Once logged in, the base class handles the failure; before login a tip is shown and the
        // activity is closed.
        if (RelicNet.Inst.IsLogined)
            base.onConnectFail(args);
        else // 未登录获取不到当前活动信息直接关闭
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_netConnectFailed"));
            GlobalEvent.dispatch(eEventName.RelicClose);
        }
    }

    protected override void onConnectSuccess(object[] args)
    {
        ErlConnect tNet = (ErlConnect)args[0];
        // Ignored while a reconnect login is already running, or when the connection belongs to
        // another handler.
        if (mIsReconnectLogining || !IsMineConn(tNet))
            return;

        mView.PauseBattle(false);
        Log.l("onConnectSuccess[" + tNet.LocalAddress + ":" + tNet.LocalPort + "]", ReconnectCount);
        if (RelicNet.Inst.IsLogined)
        {
            // Clearing IsLogined makes ConnectCenterServer send a fresh login with type 1; the
            // count of queued messages is recorded first.
            RelicNet.Inst.IsLogined = false;
            AccessMsgCount = mMsgList.Count;
            mIsReconnectLogining = true;
            RelicNet.Inst.ConnectCenterServer(delegate()
            {
                // Runs when the connect, login and info chain calls back; it restores the flag,
                // hides the loading view and replays the queue.
                RelicNet.Inst.IsLogined = true;
                mIsReconnectLogining = false;
                mView.SetLoadingShow(false);
                mIsReconnectDataSending = true;
                Log.l("server " + mIp + ":" + mPort + " reconnect success");
                SendReconnectData();
            }, 1);
        }
        // The retry counter resets on every accepted connection, whether or not a re-login was
        // needed.
        ReconnectCount = 0;
    }

    protected override void SendReconnectData()
    {
        // Only the messages queued when this method starts are replayed; when there are none, the
        // sending flag is cleared and Reconnect is dispatched at once.
        int tSendMsgCount = mMsgList.Count;
        Log.l("reconnect send data", tSendMsgCount, mIp + ":" + mPort);
        if (tSendMsgCount <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
            return;
        }

        for (int i = 0; i < tSendMsgCount; i++)
        {
            Log.l("Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort);
            mMsgList[i].Net.IsReconnectSending = true;
            // Each message goes back through the GameNetBase that queued it, with its original
            // callback, to this handler's address, marked as a reconnect send.
            mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback, mIp, mPort);
        }
    }
}
