/*
 * Drives the client side of a cross-server one-on-one mode where players pick heroes and then
 * fight. Requests on /sgame/ routes go to the game server through the inherited Access, and
 * requests on /sgame_center/ routes go through ConnectManager to the center server address stored
 * in ThreeWorldModel. Server pushes are bound in the constructor to handlers that write into
 * ThreeWorldModel and BattleSceneManager.inst.PVPNetMng and then raise GlobalEvent events for the
 * views. The normal order is GetInfo, which fills in the center address, then CreatePvPSence
 * (connect, log in, GetRunInfo), then the match, pick and fight pushes, then frame-synced
 * commands, and finally OnServerGameOver, which tears down the connection. Many requests share the
 * single mCallBack slot, so a newer request replaces the callback of any earlier one that has not
 * yet had its reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Lorbebex;
using BattleSystem;

/// <summary>
/// Every ConnectManager.sendMessage call here passes this class's inherited Receive together with
/// the center address read from ThreeWorldModel at the moment of sending.
/// </summary>
public class ThreeWorldNet : GameNetBase
{
    /// <summary>
    /// Shared completion slot. GetInfo, the shop, rank, connect, exit, practice-match, NPC and
    /// enemy-check requests each overwrite it, and their reply handlers read it later.
    /// GetRunInfoCallBack also passes it on, so the callback given to CreatePvPSence ends up
    /// running after matching or reconnecting.
    /// </summary>
    CallBack mCallBack;

    /// <summary>
    /// Each GetInfo call overwrites this flag, and its default is false. Only GetInfoCallBack reads
    /// it, to decide whether the "not open" tip is shown.
    /// </summary>
    bool isFromMainUIToHere = false;  //表示这次请求是从主界面那边发起的
    /// <summary>
    /// Binds each push name to one handler. Every name shares the single_cross_choice_fight_msg_
    /// prefix except choice_fight_cmd, which carries the per-frame battle commands.
    /// </summary>
    public ThreeWorldNet()
    {
        GlobalNet.addEvent("single_cross_choice_fight_msg_escape", new CallBack<ErlKVMessage, Connect>(MyExitMath));
        GlobalNet.addEvent("single_cross_choice_fight_msg_match", new CallBack<ErlKVMessage, Connect>(OnReceiveMatchOk));
        GlobalNet.addEvent("single_cross_choice_fight_msg_choice_ready", new CallBack<ErlKVMessage, Connect>(GotoSelectRoleCallBack));
        GlobalNet.addEvent("single_cross_choice_fight_msg_choice", new CallBack<ErlKVMessage, Connect>(NetSendRoleMessage));
        GlobalNet.addEvent("single_cross_choice_fight_msg_fight", new CallBack<ErlKVMessage, Connect>(OnReceiveBattleStart));
        GlobalNet.addEvent("single_cross_choice_fight_msg_over", new CallBack<ErlKVMessage, Connect>(OnServerGameOver));
        GlobalNet.addEvent("choice_fight_cmd", new CallBack<ErlKVMessage, Connect>(OnReceiveFrameSync));
        GlobalNet.addEvent("single_cross_choice_fight_msg_start", new CallBack<ErlKVMessage, Connect>(OnReceiveMsgStart));
        GlobalNet.addEvent("single_cross_choice_fight_msg_exit_match", new CallBack<ErlKVMessage, Connect>(ExitMathCallBack));
        GlobalNet.addEvent("single_cross_choice_fight_msg_giveup", new CallBack<ErlKVMessage, Connect>(onReceiveGiveUp));
        GlobalNet.addEvent("single_cross_choice_fight_msg_emoji", new CallBack<ErlKVMessage, Connect>(onBattlePlayVoice));
    }

    #region max 进入战斗后,进入战斗倒计时
    /// <summary>
    /// Push that starts a fight. msg is [uid, battle data], and the local camp is 0 when that uid
    /// is our own and 1 otherwise. Owner always holds camp 0's user and Enemy holds camp 1's, so
    /// with MineCamp 1 the local player is placed in Enemy. The enemy's details come from
    /// ThreeWorldModel, which OnReceiveMatchOk filled in earlier.
    /// </summary>
    void OnReceiveBattleStart(ErlKVMessage pack, Connect conn)
    {
        var member = pack.getValue("msg") as ErlArray; //roleuid, 双方信息
        // Example: if the first element equals UserInfoModel.inst.Uid, MineCamp is 0; any other
        // uid gives MineCamp 1.
        BattleSceneManager.inst.PVPNetMng.MineCamp = member.Value[0].getValueString() == UserInfoModel.inst.Uid ? 0 : 1;
        var bdata = (ErlArray)member.Value[1]; //战报
        var newFightInfo = new TeamFightLoadingInfo();
        // ReconnectEnterPVP uses the same level key, fight type and team, so a fresh start and a
        // reconnect load the same scene.
        newFightInfo.LevelDB = GameConfig.get<LevelConfig>("10119");
        newFightInfo.FightType = Def.eLoadTeamFightType.ThreeWorldPVP;
        newFightInfo.Team = 1;
        newFightInfo.IsLoadNewScene = true;
        newFightInfo.BattleData = bdata;

        // Describes the local user from account data plus the mode's current integral and the
        // heroes picked for this match.
        var me = new TeamFightUser();
        me.Uid = UserInfoModel.inst.Uid;
        me.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
        me.Icon = me.Model;
        me.Lv = UserInfoModel.inst.Lv;
        me.Name = UserInfoModel.inst.Nickname;
        me.Server = UserInfoModel.inst.ServerName;
        me.Integral = ThreeWorldModel.inst.integralCount;
        me.Teams = ThreeWorldModel.inst.GetMyTeamFightRole();
        newFightInfo.Enemy = ThreeWorldModel.inst.GetEnemyTeamFightUser();
        // Swap by camp. With MineCamp 1, Owner becomes the model's enemy user and Enemy becomes
        // me. CurrentPlayer and CurrentOpponen then follow Owner and Enemy, meaning camp 0 and
        // camp 1 rather than local and remote.
        newFightInfo.Owner = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? me : newFightInfo.Enemy;
        newFightInfo.Enemy = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? newFightInfo.Enemy : me;
        ThreeWorldModel.inst.CurrentOpponen = newFightInfo.Enemy;
        ThreeWorldModel.inst.CurrentPlayer = newFightInfo.Owner;
        // Frame sync is held while the loading view runs. EnterBattleLoadSuccess clears the flag
        // again, and so does onReceiveGetBattleCmd on the reconnect path.
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;
        newFightInfo.ShowCompleteCall = delegate ()
        {            
            BaseView.closeAllView("TeamFightLoadingView");           
        };
        // The loading view receives the fight info through the TeamFightLoadingShow event, and
        // TryFinish is called right after the dispatch.
        var ui = new SyncUiEvent(newFightInfo);
        GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, ui);
        ui.TryFinish();
    }

    /// <summary>
    /// The start push carries no data that is read here. It is only turned into the
    /// TwOnBeginBattleFightStart event.
    /// </summary>
    void OnReceiveMsgStart(ErlKVMessage pack, Connect conn)
    {
        GlobalEvent.dispatch(eEventName.TwOnBeginBattleFightStart);
    }

    //创建战斗
    public void EnterBattleLoadSuccess(CallBack<ErlKVMessage> call)
    {
        // The pause flag is cleared before the load-done message goes out, so frame sync is
        // already running again when the center server reacts to it.
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/load");
        ConnectManager.manager().sendMessage(this, ThreeWorldModel.inst.severIp, ThreeWorldModel.inst.severPort.ToInt(), message, Receive, call);
    }

    public void StartBattle(CallBack<ErlKVMessage> call)
    {
		// The reply goes to the caller's callback, and nothing else happens here.
		ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/start");
		ConnectManager.manager().sendMessage(this, ThreeWorldModel.inst.severIp, ThreeWorldModel.inst.severPort.ToInt(), message, Receive, call);
	}

    /// <summary>
    /// Sends one player command to the center server. The ByteBuffer layout is head int, body int,
    /// roleUid string, args string. OnReceiveFrameSync and getCmdDic read it back in the same
    /// order.
    /// </summary>
    public void ExecuteCmd(string roleUid, BattleSystem.BattleDef.eBattleCmdHead head, BattleSystem.BattleDef.eBattleCmdBody body, string args,
        CallBack<ErlKVMessage> call = null)
    {
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/fight_cmd");
        var buf = new ByteBuffer();
        buf.writeInt((int)head);
        buf.writeInt((int)body);
        buf.writeString(roleUid);
        buf.writeString(args);
        message.addValue("actions", new ErlByteArray(buf));
        // For skill and rage commands, the first comma field of args is also sent as skill_id.
        // Example: args "1203,5" gives skill_id 1203. With no comma, the whole string is
        // converted.
        if (body == BattleSystem.BattleDef.eBattleCmdBody.RoleUseSkill ||
            body == BattleSystem.BattleDef.eBattleCmdBody.RoleUseRage)
            message.addValue("skill_id", new ErlInt(args.Split(',')[0].ToInt()));
        ConnectManager.manager().sendMessage(this, ThreeWorldModel.inst.severIp, ThreeWorldModel.inst.severPort.ToInt(), message, Receive, call);
    }

    /// <summary>
    /// Per-frame push. "frame" is the server frame number, and "actions" mixes two element kinds.
    /// Byte arrays are player commands that are collected and handed over together. Bare strings
    /// are role uids that are turned into an AI command and executed immediately. Elements of any
    /// other type are skipped.
    /// </summary>
    void OnReceiveFrameSync(ErlKVMessage pack, Connect conn)
    {
        var serverFrame = pack.getValue("frame").getValueString().ToInt();
        var cmdArray = pack.getValue("actions") as ErlArray;
        var cmdItems = new List<BattleSystem.BattleDef.BattleCmdDataItem>();
        for (var i = 0; i < cmdArray.Value.Length; ++i)
        {
            ErlType erl = cmdArray.Value[i];
            if (erl is ErlByteArray)
            {
                var buf = (erl as ErlByteArray).Value;
                cmdItems.Add(new BattleSystem.BattleDef.BattleCmdDataItem()
                {
                    CmdHead = (BattleSystem.BattleDef.eBattleCmdHead)buf.readInt(),
                    CmdBody = (BattleSystem.BattleDef.eBattleCmdBody)buf.readInt(),
                    RoleUid = buf.readString(),
                    Args = buf.readString(),
                });
            }
            else if (erl is ErlString)
            {
                // The camp string is built from the local side's view. Example with MineCamp 1:
                // our own uid gives "1" and any other uid gives "0".
                var roleUid = erl.getValueString();
                string mineCampStr = "";
                if (roleUid == UserInfoModel.inst.Uid)
                    mineCampStr = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "0" : "1";
                else
                    mineCampStr = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "1" : "0";
                // This command goes straight to Scene.ExecuteCmd instead of the frame batch, so it
                // runs before SyncFrame receives the frame's collected commands.
                BattleSceneManager.inst.Scene.ExecuteCmd(new BattleSystem.BattleDef.BattleCmdDataItem()
                {
                    Args = mineCampStr + "," + BattleSystem.BattleRoleDef.eAIAutoBattle.Role,
                    CmdHead = BattleSystem.BattleDef.eBattleCmdHead.BattleRoleAI,
                    CmdBody = BattleSystem.BattleDef.eBattleCmdBody.BattleRoleAI
                });
            }
        }
        // All byte-array commands from this push are passed as one array tagged with the server
        // frame.
        BattleSceneManager.inst.PVPNetMng.SyncFrame(serverFrame, cmdItems.ToArray());
    }

    #endregion

    #region 模型转换

    /// <summary> 获取当前界面信息 </summary>
    public void GetInfo(CallBack call, bool isMain = false)
    {
        // Both values are stored for GetInfoCallBack, because the reply arrives later.
        mCallBack = call;
        this.isFromMainUIToHere = isMain;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/single_cross_choice_fight/get_info");
        Access(kvMsg, GetInfoCallBack);
    }

    /// <summary>
    /// Replies other than r_ok are ignored entirely. When r_ok carries an array in Value[1], the
    /// model is filled in, then the callback runs, then the red-point event fires. Otherwise the
    /// mode is treated as closed, the tip appears only for main-UI requests, and mCallBack is not
    /// invoked.
    /// </summary>
    void GetInfoCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (msg.Value[1] is ErlArray)
            {
                ErlArray root = msg.Value[1] as ErlArray;
                ReadInfoErlArray(root);

                if (mCallBack != null) mCallBack.Invoke();
                GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint, 4);
            }
            else
            {
                Log.l("===========>>未开启三界对决");
                if (isFromMainUIToHere)
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("single_cross_choice_fight_not_open"));
            }
        }
    }

    /// <summary>
    /// Parses the mode info tree. root[0] = [[ip, port], play info, start unix, end unix]. root[1]
    /// = [integral, fights, wins, "url,time" voice, opened card ids]. root[2] = daily count.
    /// root[3] = optional last-week award. root[4] = optional unsettled battle. MatchOpponent also
    /// calls this for a fight_return reply. The address written here is the one every center
    /// request and DestoryPvPScene use.
    /// </summary>
    void ReadInfoErlArray(ErlArray root)
    {
        ThreeWorldModel tmodel = ThreeWorldModel.inst;
        tmodel.isGetInfo = true;

        ErlArray erl;
        //活动时间段信息
        ErlArray matchArr = root.Value[0] as ErlArray;
        //服务器信息
        erl = matchArr.Value[0] as ErlArray;
        // The port is kept as a string and converted with ToInt at each send.
        tmodel.severIp = erl.Value[0].getValueString();
        tmodel.severPort = erl.Value[1].getValueString();

        //玩法信息
        TWPlayData twPlay = new TWPlayData();
        erl = matchArr.Value[1] as ErlArray;
        // Only the second field of the play info is kept, as the play id.
        twPlay.id = erl.Value[1].getValueString();
        tmodel.playMsg = twPlay;


        //活动开始-结束 时间
        tmodel.startTime = Utils.UnixTimeToDateTime(matchArr.Value[2].getValueString().ToLong());

        // Both times are converted from Unix seconds with Utils.UnixTimeToDateTime.
        tmodel.endTime = Utils.UnixTimeToDateTime(matchArr.Value[3].getValueString().ToLong());

        //用户信息
        var userArr = root.Value[1] as ErlArray;
        //积分
        tmodel.integralCount = userArr.Value[0].getValueString().ToInt();
        //挑战次数
        tmodel.fightCount = userArr.Value[1].getValueString().ToInt();
        //胜利次数
        tmodel.winCount = userArr.Value[2].getValueString().ToInt();
        //缓存
        tmodel.integralOldCount = tmodel.integralCount;

        // The voice is parsed only when the string contains a comma. Example: "x,12" sets voiceUrl
        // "x" and voiceTime 12. Without a comma, the previous voice values stay.
        string tempVoide = userArr.Value[3].getValueString();
        if (tempVoide.Contains(","))
        {
            string[] tt = tempVoide.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            tmodel.voiceUrl = tt[0];
            tmodel.voiceTime = tt[1].ToInt();
        }

      

        //初始化状态信息
        tmodel.InitState();

        //玩家卡牌开启状态
        erl = userArr.Value[4] as ErlArray;
        // This runs after InitState, so the server's opened card ids are applied on top of a
        // freshly reset state. An empty list leaves the reset state as it is.
        if (erl.Value.Length != 0)
        {
            for (int i = 0; i < erl.Value.Length; i++)
            {
                tmodel.ChangeState(erl.Value[i].getValueString());
            }
        }

        //每天挑战次数
        tmodel.playCount = root.Value[2].getValueString().ToInt();

        //上周排名奖励 可能为空
        if (root.Value[3] is ErlArray)
        {
            // Last-week layout is [integral, fights, wins, awards, rank]. Each award entry is an
            // ErlArray handed to AwardData. An empty or non-array value leaves LastWeekAward
            // unchanged instead of clearing it.
            erl = root.Value[3] as ErlArray;
            if (erl.Value.Length != 0)
            {
                TwWeekData twLastData = new TwWeekData();
                twLastData.Integral = erl.Value[0].getValueString().ToInt();
                twLastData.FightNum = erl.Value[1].getValueString().ToInt();
                twLastData.WinNum = erl.Value[2].getValueString().ToInt();
                ErlArray tempArr = (ErlArray)erl.Value[3];
                twLastData.Awards = new List<AwardData>();
                for (int i = 0; i < tempArr.Value.Length; i++)
                {
                    twLastData.Awards.Add(new AwardData((ErlArray)tempArr.Value[i]));
                }
                twLastData.LastRank = erl.Value[4].getValueString().ToInt();
                tmodel.LastWeekAward = twLastData;
            }
        }

        //上次活动如果有错误内容，需要获取未算结果
        if (root.Value[4] is ErlArray)
        {
            erl = root.Value[4] as ErlArray;
            if (erl.Value.Length != 0)
            {
                // The unsettled-battle layout differs from the last-week one: [result, awards,
                // integral]. Result is true only for the exact string "1".
                TwWeekData twErrorData = new TwWeekData();
                // 1/0
                twErrorData.Result = erl.Value[0].getValueString().Equals("1");

                //获得的积分
                twErrorData.Integral = erl.Value[2].getValueString().ToInt();

                ErlArray tempArr = (ErlArray)erl.Value[1];// ["item 数量","item id"]
                twErrorData.Awards = new List<AwardData>();
                for (int i = 0; i < tempArr.Value.Length; i++)
                {
                    twErrorData.Awards.Add(new AwardData((ErlArray)tempArr.Value[i]));
                }
                tmodel.ErrorBattle = twErrorData;
                // This overwrites integralCount after integralOldCount was cached above, so the
                // pair shows the change. Example: cached 100 and unsettled 120 give old 100 and
                // current 120.
                tmodel.integralCount = twErrorData.Integral;
            }
        }

    }
    #endregion

    #region max 商店部分

    public void GetStoreInfo(CallBack call)
    {
        // The shared slot is overwritten, so a pending request's callback is replaced.
        mCallBack = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/shop_single_cross_choice_fight/get");
        Access(kvMsg, StoreInfoCallBack);
    }
    /// <summary>
    /// The shop list is cleared before parsing, so an r_ok whose msg is not a list leaves the shop
    /// empty and still runs the callback. Each entry is [cost, unix limit, item id] and becomes
    /// SeverSet(cost, remaining seconds, id).
    /// </summary>
    void StoreInfoCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            CountdownStoreModel model = CountdownStoreModel.instance;
            model.ClearList();
            if (msg.getValue("msg") is ErlList)
            {

                ErlArray tempErl = null;
                ErlList erl1 = msg.getValue("msg") as ErlList;
                for (int i = 0; i < erl1.Value.Length; i++)
                {   //[消耗终讯矿数量， 时间限制 ， 物品ID]
                    tempErl = erl1.Value[i] as ErlArray;
                    model.SeverSet(tempErl.Value[0].getValueString().ToInt(), GetCountdownTime(tempErl.Value[1].getValueString().ToLong()), tempErl.Value[2].getValueString().ToInt());
                }
            }
            if (mCallBack != null) mCallBack.Invoke();
        }
    }

    //处理 活动配置表 更新时间
    int GetCountdownTime(long t)
    {
        // Returns the seconds from the server clock (STime.getNowDateTime(0)) until the given Unix
        // time, truncated to int and clamped at 0. Example: a limit one hour ahead gives 3600, and
        // a limit already passed gives 0.
        int time = 0;
        System.DateTime date;
        date = Utils.UnixTimeToDateTime(t); //截图时间

        time = (int)(date - STime.getNowDateTime(0)).TotalSeconds; ;
        if (time < 0) time = 0;
        return time;
    }

    //购买物品
    public void BuyStore(string storeId, CallBack callback)
    {
        mCallBack = callback;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/shop_single_cross_choice_fight/buy");
        // The goods id string is converted to an int before sending.
        kvMsg.addValue("goods_id", new ErlInt(storeId.ToInt()));
        Access(kvMsg, BuyItemCallBack);
    }

    /// <summary>
    /// The callback runs only for r_ok with the exact string "ok". Any other reply is silent.
    /// </summary>
    void BuyItemCallBack(ErlKVMessage ksg)
    {
        if (ksg.Cmd.Equals("r_ok"))
        {
            if (ksg.getValue("msg") is ErlString)
                if (((ErlString)ksg.getValue("msg")).getValueString().Equals("ok"))
                {
                    if (mCallBack != null) mCallBack.Invoke();
                }
        }
    }

    #endregion

    #region 排行榜信息

    public void GetRank(CallBack callBack)
    {
        mCallBack = callBack;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/single_cross_choice_fight/get_rank");
        Access(kvMsg, GetRankCallBack);
    }

    /// <summary>
    /// rankList is cleared on every r_ok before parsing. Payload is [total count, list of [uid,
    /// server, name, style, exp, points, fights, wins, power]]. Each rank is the 1-based position
    /// in the server's list, so the list order defines the ranks.
    /// </summary>
    void GetRankCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ThreeWorldModel tmodel = ThreeWorldModel.inst;
            tmodel.rankList.Clear();
            var msgErl = msg.getValue("msg");
            if (msgErl is ErlArray)
            {
                var array = msgErl as ErlArray;  // [rankCount, [["uid","server_name","name","style","lv","point","times","wintimes","peakPwoer"]] ]
                // This is the board's total count, which can differ from the number of entries
                // received.
                tmodel.rankCount = array.Value[0].getValueString().ToInt();  //排行榜总人数
                if (array.Value[1] is ErlList)
                {
                    ErlList erl2 = array.Value[1] as ErlList;   //玩家列表
                    for (int i = 0; i < erl2.Value.Length; i++)
                    {
                        TwRankData data = new TwRankData();
                        var array1 = erl2.Value[i] as ErlArray;
                        data.uid = array1.Value[0].getValueString();
                        data.serverName = array1.Value[1].getValueString();
                        data.name = array1.Value[2].getValueString();
                        data.iconId = array1.Value[3].getValueString();
                        // The server sends experience, which is converted to a level with the user
                        // config table.
                        data.lv = GameUtils.expToLv( Config.getConfig<UserConfig>(), array1.Value[4].getValueString().ToInt());
                        data.integral = array1.Value[5].getValueString().ToInt();
                        data.fightNum = array1.Value[6].getValueString().ToInt();
                        data.winNum = array1.Value[7].getValueString().ToInt();
                        data.peakPwoer = array1.Value[8].getValueString().ToInt();
                        // The ratio is rounded to two decimals and then scaled. Example: 3 wins in
                        // 4 fights gives 0.75, then 75, then "75%". Zero fights gives "0%" and
                        // avoids the division.
                        data.winpercent = data.fightNum <= 0 ? "0%" : string.Format("{0}%", System.Math.Round((float)data.winNum / data.fightNum, 2) * 100);
                        data.rank = i + 1;
                        tmodel.rankList.Add(data);
                    }
                }
            }
            if (mCallBack != null) mCallBack.Invoke();
        }
    }
    /// <summary> 获取上周排名奖励 </summary>
    public void GetLastWeekAward(CallBack callback)
    {
        // The callback is captured in the lambda instead of mCallBack, so this request does not
        // replace another pending callback. It runs only on r_ok with "ok".
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/single_cross_choice_fight/get_week_rank_award");
        Access(kvMsg, delegate (ErlKVMessage ksg) {
            if (ksg.Cmd.Equals("r_ok"))
            {
                if (ksg.getValue("msg") is ErlString)
                    if (((ErlString)ksg.getValue("msg")).getValueString().Equals("ok"))
                    {
                        if (callback != null) callback.Invoke();
                    }
            }
        });
    }

    #endregion

    #region 创建连接 初次整场流程

    /// <summary>
    /// 整个流程的 起始入口
    /// </summary>
    public void CreatePvPSence(CallBack callBack)
    {
        // Entry point of the whole flow. It needs severIp/severPort from an earlier GetInfo. The
        // callback is stored for GetRunInfoCallBack, and the handler is created only if the model
        // lacks one.
        mCallBack = callBack;
        ThreeWorldModel model = ThreeWorldModel.inst;

        BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = false;

        model.IsReconnectEnter = false;
        model.mPvPConnect = ConnectManager.manager();
        if (model.mPvPConnectHandler == null) model.mPvPConnectHandler = new GamePVPNetHandler();

        CallBackHandle call = new CallBackHandle(delegate ()
        {
            Log.l("连接PVP 服务器成功");
            LoginPvPServer();
        });

        // A status of 0 is taken to mean an existing connection, so login starts at once. Any
        // other status opens a connection first and logs in from its callback.
        if (ConnectManager.manager().getConnectStatus(model.severIp, model.severPort.ToInt()) != 0)
            model.mPvPConnect.getInstance(model.severIp, model.severPort.ToInt(), call);
        else call.Invoke();
    }

    public void ExitMathing(CallBack call)
    {
        // Public wrapper around the queue-exit request.
        ExitBossMathing(call);
    }

    /// <summary>
    ///退出训练赛匹配
    /// </summary>
    public void ExitTryMathing(CallBack back)
    {
        mCallBack = back;
        ThreeWorldModel model = ThreeWorldModel.inst;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/center_single_cross_choice_fight_port/exit_exercise");
        // The practice exit shares its reply handler with the queue exit, so both end in the same
        // teardown or tip.
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, new CallBack<ErlKVMessage>(ExitBossMathCallBack));
    }

    //退出 Boss匹配
    /// <summary> 退出匹配，可能失败 </summary>
    void ExitBossMathing(CallBack call)
    {
        mCallBack = call;
        ThreeWorldModel model = ThreeWorldModel.inst;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/center_single_cross_choice_fight_port/exit_queue");
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, new CallBack<ErlKVMessage>(ExitBossMathCallBack));
    }

    /// <summary>
    /// With "ok", the connection is torn down and then mCallBack runs. With "already_match", only a
    /// tip is shown: the connection stays open and mCallBack is not invoked. Other codes are
    /// ignored.
    /// </summary>
    void ExitBossMathCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var code = msg.getValue("msg").getValueString();
            if (code.Equals("ok"))
            {
                DestoryPvPScene(mCallBack);
            }
            else if (code.Equals("already_match")) //因为挑战对手，导致现在切断这个匹配流程
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_tips_01"));
            }
        }
    }

    /// <summary>  退出匹配，不会失败 </summary>
    void ExitMathingMy(CallBack call)
    {
        // Unlike the other exits, this goes through Access with the bare push name. It invokes
        // mCallBack on r_ok without checking the payload.
        mCallBack = call;
        ErlKVMessage kvMsg = new ErlKVMessage("single_cross_choice_fight_msg_exit_match");  //匹配的时候是game server发给我的 不再需要匹配
        Access(kvMsg, delegate (ErlKVMessage ksg) {
            if (ksg.Cmd.Equals("r_ok"))
            {
                if (mCallBack != null) mCallBack.Invoke();
            }
        });
    }

    /// <summary>
    /// 登陆发起连接
    /// </summary>
    void LoginPvPServer()
    {
        // Login identifies the role, uses login type TLT_Three and sends the client language. The
        // reply continues the flow in LoginPvPServerCallBack.
        ThreeWorldModel model = ThreeWorldModel.inst;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/center_login/login");
        message.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
        message.addValue("type", new ErlInt((int)TCenterLoginType.TLT_Three));
        message.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        CallBack<ErlKVMessage> call = LoginPvPServerCallBack;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, call);
    }

    /// <summary>
    /// Sends the same login as the private overload, but the reply goes to the caller's callback,
    /// so GetRunInfo is not chained.
    /// </summary>
    public void LoginPvPServer(CallBack<ErlKVMessage> call)
    {
        var model = ThreeWorldModel.inst;
        var message = new ErlKVMessage("/sgame_center/center_login/login");
        message.addValue("role_uid", new ErlString(UserInfoModel.inst.Uid));
        message.addValue("type", new ErlInt((int)TCenterLoginType.TLT_Three));
        message.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, call);
	}

    /// <summary>   进入匹配环节 </summary>
    void LoginPvPServerCallBack(ErlKVMessage msg)
    {
        // Cmd is not checked. Only the exact string "ok" continues to GetRunInfo.
        var code = msg.getValue("msg").getValueString();
        if (code.Equals("ok"))
        {
            Log.l("登录PVP 服务器成功0");
            GetRunInfo();
        }
        else
        {
            // A failed login closes the connection and drops the references; the raw code string
            // is shown as the tip.
            DestoryPvPScene(null);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, code);
        }
    }

    void GetRunInfo()
    {
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/get_run_info");
        // The reply decides whether to start matching or resume a match that is already running.
        CallBack<ErlKVMessage> call = GetRunInfoCallBack;
        var model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, call);
    }

    /// <summary>
    /// A string msg means no match is running: isTryPlay chooses the practice or ranked queue, and
    /// the CreatePvPSence callback is passed along. An array msg is tagged at [0]. "choice"
    /// rebuilds the pick screen without invoking mCallBack, and "fight" reconnects into the battle.
    /// Any other tag does nothing.
    /// </summary>
    void GetRunInfoCallBack(ErlKVMessage msg)
    {
        Log.l("登录PVP 服务器成功1");
        var msgErl = msg.getValue("msg");
        if (msgErl is ErlString)  //当前还没有匹配的情况，可能还在匹配中或者没有开始
        {
            if (ThreeWorldModel.inst.isTryPlay)
                TryMatchOpponent(mCallBack);
            else MatchOpponent(mCallBack);
        }
        else //游戏中
        {
            var erl = msgErl as ErlArray;
            if (erl.Value[0].getValueString().Equals("choice"))    //重登陆到选人界面
                AgainGotoSelectRole(erl);
            else if (erl.Value[0].getValueString().Equals("fight")) //重登陆到战斗界面
                ReconnectEnterPVP(erl, mCallBack);
        }
    }

    /// <summary>  ,以重新进去获得数据 </summary>
    void AgainGotoSelectRole(ErlArray root)
    {
        // Rebuilds the pick screen after a re-login. root = [tag, enemy [uid, name, style, exp,
        // integral, server, voice], enemy unpicked ids, own unpicked ids, current picker uid, pick
        // start unix, picked lists]. AskEnemyIsOkCallBack also uses this.
        ThreeWorldModel tmodel = ThreeWorldModel.inst;
        ErlArray erl;
        //对方信息
        TWUserData enemy = new TWUserData();
        erl = root.Value[1] as ErlArray;
        enemy.uid = erl.Value[0].getValueString();
        enemy.name = erl.Value[1].getValueString();
        enemy.style = erl.Value[2].getValueString();  //头像
        enemy.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), erl.Value[3].getValueString().ToLong());
        enemy.integral = erl.Value[4].getValueString().ToInt();
        enemy.serverName = erl.Value[5].getValueString();
        // The voice is stored as the raw string here, while OnReceiveMatchOk splits its "url,time"
        // form.
        enemy.voiceUrl = erl.Value[6].getValueString();
        enemy.isNpc = false;

        tmodel.enemyUser = enemy;
        // All four hero lists are cleared, including cacheHeros, so nothing from a previous pick
        // state is left over.
        tmodel.myRoles.Clear();
        tmodel.allHeros.Clear();
        tmodel.enmyRoles.Clear();
        tmodel.cacheHeros.Clear();

        //初始化卡牌信息
        erl = root.Value[2] as ErlArray;
        // Every hero on both sides starts with the same lv/star/stage from ThreeWorldConfig. The
        // trailing true marks heroes on the local side.
        int initLv = GameConfig.get<ThreeWorldConfig>("lv").val.ToInt();
        int initStar = GameConfig.get<ThreeWorldConfig>("star").val.ToInt();
        int initStage = GameConfig.get<ThreeWorldConfig>("stage").val.ToInt();
        for (int i = 0; i < erl.Value.Length; i++)
        {//对方未选择英雄
            tmodel.allHeros.Add(new TWHeroData(erl.Value[i].getValueString(), initLv, initStar, initStage));
        }
        erl = root.Value[3] as ErlArray;  //是己方未选择英雄
        for (int i = 0; i < erl.Value.Length; i++)
        {
            tmodel.allHeros.Add(new TWHeroData(erl.Value[i].getValueString(), initLv, initStar, initStage, true));
        }

        //当前选人roleUid
        string roleuid = root.Value[4].getValueString();
        // Our turn to pick only when the server's current picker uid equals our own.
        tmodel.isMySelect = UserInfoModel.inst.Uid.Equals(roleuid);

        tmodel.startSelectTime = Utils.UnixTimeToDateTime(root.Value[5].getValueString().ToLong());

        erl = root.Value[6] as ErlArray;  //己方已选英雄 ，对方已选英雄
        // Each picked entry is [uid, [role ids]] and is sorted to one side by CheckErlArray.
        if (erl.Value.Length != 0)
        {
            for (int i = 0; i < erl.Value.Length; i++)
            {
                CheckErlArray(erl.Value[i] as ErlArray);
            }
        }
        // The picks are restored first, because these model steps run on the rebuilt lists before
        // the view is told to open.
        tmodel.RandomRole();
        tmodel.CheckNowUserSelect();
        tmodel.InitMySelectCount();

        GlobalEvent.dispatch(eEventName.TwGotoSelectRoleWidget);
    }

    public void GiveUp()
    {
        var message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/giveup");
        var model = ThreeWorldModel.inst;
        // Sent with no receive or reply callback, so nothing in this method reacts to the result.
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message);
    }
    #endregion

    #region 训练赛

    /// <summary>  开始匹配 </summary>
    void MatchOpponent(CallBack call)
    {
        // Joins the ranked queue on the game server. On "ok", call is invoked without a null
        // check, so it must be non-null. Other codes show the FeedBackCmdConfig text when one
        // exists and then tear down the connection.
        ErlKVMessage message = new ErlKVMessage("/sgame/single_cross_choice_fight/join_queue");
        Access(message, delegate (ErlKVMessage kvMsg)
        {
            if (kvMsg.Cmd.Equals("r_ok"))
            {
                var msgErl = kvMsg.getValue("msg");
                if (msgErl is ErlString)  //返回错误码
                {
                    var feedCode = msgErl.getValueString();
                    if (feedCode.Equals("ok"))  //加入匹配成功
                    {
                        call.Invoke();
                    }
                    else
                    {
                        var fb = GameConfig.get<FeedBackCmdConfig>(feedCode);
                        if (fb != null)
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, fb.content);
                        }
                        DestoryPvPScene(null);  //退出战斗
                    }
                }
                else if (msgErl is ErlArray) //战斗异常中断，之前的结算还没有完成  包含错误信息
                {
                    var erl = msgErl as ErlArray;
                    // A fight_return reply is [tag, mode info tree]. The info is re-read, which
                    // also applies any unsettled result, and then the main view is refreshed after
                    // teardown. Any other tag leaves the connection open.
                    if (erl.Value[0].getValueString().Equals("fight_return"))
                    {
                        Log.l("====================>> 三界对决: 匹配的时候有 未结算消息");
                        erl = erl.Value[1] as ErlArray;
                        ReadInfoErlArray(erl);
                        DestoryPvPScene(delegate ()
                       {
                           GlobalEvent.dispatch(eEventName.TwUpdateMainViewMessage);
                       });
                    }
                }
            }
        });
    }

    void TryMatchOpponent(CallBack call)
    {
        mCallBack = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/single_cross_choice_fight/exercise");
        Access(kvMsg, TryMatchOpponentCall);
    }

    /// <summary>
    /// Same handling as MatchOpponent's string branch, except the success callback comes from
    /// mCallBack and msg is read as a string directly.
    /// </summary>
    void TryMatchOpponentCall(ErlKVMessage kvMsg)
    {
        if (kvMsg.Cmd.Equals("r_ok"))
        {
            var feedCode = kvMsg.getValue("msg").getValueString();
            if (feedCode.Equals("ok"))  //加入匹配成功
            {
                if (mCallBack != null) mCallBack.Invoke();
            }
            else
            {
                var fb = GameConfig.get<FeedBackCmdConfig>(feedCode);
                if (fb != null)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, fb.content);
                }
                DestoryPvPScene(null);  //退出战斗
            }
        }

    }

    /// <summary> NPC ； 作为训练赛的对手 </summary>
    public void GetTryPlayNpc(CallBack call = null)
    {
        // The reply is routed to TryPlayNpcCall, and the passed callback only replaces mCallBack.
        mCallBack = call;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/center_single_cross_choice_fight_port/exercise_npc");
        ThreeWorldModel model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, TryPlayNpcCall);
    }

    void TryPlayNpcCall(ErlKVMessage msg)
    {
    }


    /// <summary> 关闭PVP 战斗环节-其中有 退出连接 </summary>
    public void DestoryPvPScene(CallBack call = null)
    {
        // Disposes the handler and closes the connection at the model's current address, then
        // clears both references. A repeated call finds them null and only runs call. The callback
        // runs synchronously after teardown.
        Log.l("断开PVP 服务器成功");
        ThreeWorldModel model = ThreeWorldModel.inst;
        if (model.mPvPConnectHandler != null) model.mPvPConnectHandler.Dispose();  //释放内存
        model.mPvPConnectHandler = null;
        if (model.mPvPConnect != null) model.mPvPConnect.closeConnect(model.severIp, model.severPort.ToInt());
        model.mPvPConnect = null;

        if (call != null)
        {
            call.Invoke();
        }
    }


    #endregion

    #region 选人

    public void TryGotoSelectRole()
    {
        // Reports readiness for picking. The reply is only logged, and the pick data arrives
        // through the choice_ready push handled by GotoSelectRoleCallBack.
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/choice_ready");
        ThreeWorldModel model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, TryGotoSelectRoleCallBack);
    }

    void TryGotoSelectRoleCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var erl = msg.getValue("msg");
            if (erl.getValueString().Equals("ok"))
            {
                Log.l("进入选人界面成功 0");
            }
        }
    }

    /// <summary> 请求对方是否正常在线 </summary>
    public void AskEnemyIsOk(CallBack call)
    {
        // Asks the center server whether the opponent is still in the match. The result is handled
        // in AskEnemyIsOkCallBack.
        mCallBack = call;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/center_single_cross_choice_fight_port/target_escape");
        ThreeWorldModel model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, AskEnemyIsOkCallBack);
    }

    /// <summary>
    /// Cmd is not checked. "ok" only runs the callback. The not-joined code runs the callback,
    /// shows the fight-over tip and raises the escape event. Any other string does nothing and
    /// skips the callback. An array rebuilds the pick screen when tagged "choice", and the callback
    /// runs whatever the tag.
    /// </summary>
    void AskEnemyIsOkCallBack(ErlKVMessage msg)
    {
        var erl = msg.getValue("msg");
        if (erl is ErlString)  //ok/center_single_cross_choice_fight_not_join_scene
        {
            var str = erl.getValueString();
            if (str.Equals("ok"))
            {
                Log.l("=============================>> 中控: 对面掉线，等待服务器自动选人推送");
                if (mCallBack != null) mCallBack.Invoke();
            }
            else if (str.Equals("center_single_cross_choice_fight_not_join_scene"))
            {
                if (mCallBack != null) mCallBack.Invoke();
                Log.l("====================================>>   选人的时候,发现本场战斗已经不存在");
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_fightOver"));
                GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);
            }
        }
        else
        {
            var erl1 = erl as ErlArray;
            if (erl1.Value[0].getValueString().Equals("choice"))    //重登陆到选人界面
                AgainGotoSelectRole(erl1);
            if (mCallBack != null) mCallBack.Invoke();
        }
    }

    /// <summary> 开始选人 ： 数值表示 role1，role2， ***，  roleArr: 1,2,3,4,5,6 </summary>
    public void ChooseRole(string ids)
    {
        // ids is one comma-separated string of role ids. Example: "1,2,3".
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/choice");
        message.addValue("choice", new ErlString(ids));
        ThreeWorldModel model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive, ChooseRoleCallBack);
    }

    /// <summary>
    /// Only the not-joined code is acted on. Any other non-null value, including a success reply,
    /// only reaches the log. The model's pick lists change only through NetSendRoleMessage and
    /// AgainGotoSelectRole.
    /// </summary>
    void ChooseRoleCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            var erl = msg.getValue("msg");
            if (erl != null)
            {
                var erl1 = erl;
                if (erl1.getValueString().Equals("center_single_cross_choice_fight_not_join_scene"))
                {
                    Log.l("====================================>>   选人的时候,发现本场战斗已经不存在");
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_fightOver"));
                    GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);
                }
                else
                {
                    Log.l("====================================>>   选人的时候,异常返回" + erl1.getValueString());
                }
            }
        }
    }

    public void SaveVoice(string url, int time)
    {
        ErlKVMessage message = new ErlKVMessage("/sgame/center_single_cross_choice_fight_port/declaration");                   
        // Joins the values in the same "url,time" form that ReadInfoErlArray and OnReceiveMatchOk
        // split. Example: "a" and 12 give "a,12". Access is called without a reply handler.
        message.addValue("declaration", new ErlString(url + "," + time));
        Access(message);
    }
    #endregion

    #region vip emoji 战斗语音
    public void BattleSendVoice(string uid)  //注意，这条消息没有回复！
    {
        // The opponent's client learns of it through the emoji push handled by onBattlePlayVoice.
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/send_emoji");
        message.addValue("uid", new ErlString(uid));
        ThreeWorldModel model = ThreeWorldModel.inst;
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive);
    }
    #endregion

    #region 每日奖励
    //领取每日奖励
    public void GetEveryDayAward(string id, CallBack callBack)
    {
        // The award id string is sent as an int. This does not touch mCallBack, and callBack runs
        // only for r_ok with "ok".
        var message = new ErlKVMessage("/sgame/center_single_cross_choice_fight_port/get_daily_award");
        message.addValue("sid", new ErlInt(id.ToInt()));
        Access(message, delegate (ErlKVMessage pack)
        {
            if (pack.Cmd.Equals("r_ok"))
            {
                var erl = pack.getValue("msg");
                if (erl.getValueString().Equals("ok"))
                {
                    if (callBack != null) callBack.Invoke();
                }
            }
        });
    }
    #endregion

    /// <summary> 断线重连处理 ： erl 中ArrayErlType 下标从2开始 </summary>
    void ReconnectEnterPVP(ErlArray msg, CallBack call)
    {
        // msg is the "fight" array [tag, user, user, battle data, camp-0 uid]. MineCamp is 0 when
        // [4] is our uid. With no live scene, the full loading flow runs and then fetches every
        // command from frame 0. With a live scene, commands are fetched from the current point.
        // call runs at the end, before any of this completes.
        ThreeWorldModel model = ThreeWorldModel.inst;
        model.IsReconnectEnter = true;
        // Frame sync stays paused until onReceiveGetBattleCmd has replayed the missed commands.
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;

        TeamFightUser owner = getFightUser(msg.Value[1] as ErlArray);
        TeamFightUser enemy = getFightUser(msg.Value[2] as ErlArray);
        ErlArray bdata = msg.Value[3] as ErlArray;

        var newFightInfo = new TeamFightLoadingInfo();
        // The same camp rule as OnReceiveBattleStart, but the uid comes from the reconnect
        // payload's fifth element.
        BattleSceneManager.inst.PVPNetMng.MineCamp = msg.Value[4].getValueString() == UserInfoModel.inst.Uid ? 0 : 1;
        ThreeWorldModel.inst.CurrentPlayer = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? owner : enemy;
        ThreeWorldModel.inst.CurrentOpponen = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? enemy : owner;

        if (BattleSceneManager.inst.Scene == null) //离开界面直接去的战斗界面，这个界面其他地方有反初始化 比较特殊，可以尝试这样使用
        {
            newFightInfo.LevelDB = GameConfig.get<LevelConfig>("10119");
            newFightInfo.FightType = Def.eLoadTeamFightType.ThreeWorldPVP;
            newFightInfo.Team = 1;
            newFightInfo.IsLoadNewScene = true;
            newFightInfo.BattleData = bdata;
            newFightInfo.Owner = ThreeWorldModel.inst.CurrentPlayer;
            newFightInfo.Enemy = ThreeWorldModel.inst.CurrentOpponen;
            newFightInfo.LoadCompleteCall = delegate ()
            {
                // After loading, the battle is paused and all commands from frame 0 are requested.
                // onReceiveGetBattleCmd unpauses it once they are applied.
                BattleSceneManager.inst.Pause(true, true);
                GetBattleCmd(0);
            };
            // IsReconnectEnter was set true at the top of this method, so on this path the
            // reconnect tip is always shown.
            if (ThreeWorldModel.inst.IsReconnectEnter)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPReconnect"));
            }
            newFightInfo.ShowCompleteCall = delegate ()
            {
                BaseView.closeAllView("TeamFightLoadingView");
            };
            var ui = new SyncUiEvent(newFightInfo);
            GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, ui);
            ui.TryFinish();
        }
        else
        {
            // Integer division. Example: ServerFrame 30 or 31 both request from 10.
            GetBattleCmd(BattleSceneManager.inst.PVPNetMng.ServerFrame / 3);
        }
        // This runs synchronously, so the caller resumes before the scene loads or the commands
        // arrive.
        if (call != null) call.Invoke();
    }

    TeamFightUser getFightUser(ErlArray erl)
    {
        var user = new TeamFightUser();
        // The user fields are filled by InitThreeWorld from the server array.
        user.InitThreeWorld(erl);
        return user;
    }

    /// <summary> 重进进来 同步战斗 </summary>
    public void GetBattleCmd(int currentFrame)
    {
        var message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/get_fight_cmd");
        // The frame is sent as an int, and the server replies with its command history from that
        // point.
        message.addValue("frame", new ErlInt(currentFrame));
        ConnectManager.manager().sendMessage(this,ThreeWorldModel.inst.severIp,
            ThreeWorldModel.inst.severPort.ToInt(),message,Receive,onReceiveGetBattleCmd);
    }

    /// <summary>
    /// msg is [server frame, [[frame, [cmds]], ...]]. A valid payload is replayed at once through
    /// ImmediateSyncFrame. Whatever the payload, the battle and frame sync are unpaused afterwards.
    /// Scene must exist here, and the UI is unlocked only once the scene has advanced past frame 0.
    /// </summary>
    void onReceiveGetBattleCmd(ErlKVMessage msg)
    {
        var erlCmd = msg.getValue("msg") as ErlArray;
        if (erlCmd != null)
        {
            // uids[0] is always camp 0's uid, which getCmdDic needs to map AI commands to camps.
            var uids = ( BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ) ? new string[] { ThreeWorldModel.inst.CurrentPlayer.Uid, ThreeWorldModel.inst.CurrentOpponen.Uid } :new string[] { ThreeWorldModel.inst.CurrentOpponen.Uid, ThreeWorldModel.inst.CurrentPlayer.Uid };;
            var serverFrame = erlCmd.Value[0].getValueString().ToInt();
            var syncCmd = getCmdDic(erlCmd.Value[1] as ErlArray, uids);
            BattleSceneManager.inst.PVPNetMng.ImmediateSyncFrame(serverFrame, syncCmd);
        }
        BattleSceneManager.inst.Pause(false, true);
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;
        if (BattleSceneManager.inst.Scene.Frame > 0)
            BaseView.LockUI(this + "-> OnShow", false);
    }

    /// <summary>
    /// Builds one command array per server frame. Frames with empty command lists still get an
    /// empty array, as the note below requires. If a frame number repeats, the later entry
    /// overwrites the earlier one.
    /// </summary>
    Dictionary<int, BattleSystem.BattleDef.BattleCmdDataItem[]> getCmdDic(ErlArray arr, string[] uids)
    {
        var dic = new Dictionary<int, BattleSystem.BattleDef.BattleCmdDataItem[]>();
        //!Note: 命令是分帧的 [[0,[命令]],[1,[命令]],[2,[命令]]] 这儿是每三毫秒同步一次，因此每一次是三个数组，0，1，2,因此是空数组也需要
        for (var i = 0; i < arr.Value.Length; ++i)
        {
            ErlArray erlError = arr.Value[i] as ErlArray;
            var serverFrame = erlError.Value[0].getValueString().ToInt();
            var erlCmd = erlError.Value[1] as ErlArray;
            dic[serverFrame] = new BattleSystem.BattleDef.BattleCmdDataItem[erlCmd.Value.Length];
            for (var j = 0; j < erlCmd.Value.Length; ++j)
            {
                var newCmd = new BattleSystem.BattleDef.BattleCmdDataItem();
                // Byte arrays are decoded in the same head, body, uid, args order ExecuteCmd
                // writes. Elements of other types stay as a default BattleCmdDataItem.
                if (erlCmd.Value[j] is ErlByteArray)
                {
                    var erl = erlCmd.Value[j] as ErlByteArray;
                    var buf = erl.Value;
                    newCmd.CmdHead = (BattleSystem.BattleDef.eBattleCmdHead)buf.readInt();
                    newCmd.CmdBody = (BattleSystem.BattleDef.eBattleCmdBody)buf.readInt();
                    newCmd.RoleUid = buf.readString();
                    newCmd.Args = buf.readString();
                }
                else if (erlCmd.Value[j] is ErlString)
                {
                    var roleuid = erlCmd.Value[j].getValueString();
                    // Example: uids ["A","B"] with roleuid "B" gives "1". Unlike live frames, the
                    // reconnect AI mode is used, and RoleUid is left unset.
                    var mineCamp = roleuid == uids[0] ? "0" : "1";
                    newCmd.CmdHead = BattleSystem.BattleDef.eBattleCmdHead.BattleRoleAI;
                    newCmd.CmdBody = BattleSystem.BattleDef.eBattleCmdBody.BattleRoleAI;
                    newCmd.Args = mineCamp + "," + BattleSystem.BattleRoleDef.eAIAutoBattle.Reconnect;
                }
                dic[serverFrame][j] = newCmd;
            }
        }
        return dic;
    }

    #region BattleOver

    /// <summary> 提交战斗数据 </summary>
    public void BattleGameOver()
    {
        // Reports the finished camp and the command-record text to the center server, with no
        // reply handler. The md5 field carries the plain text from getBattleRecordMd5, and no
        // hashing happens in this method.
        ThreeWorldModel model = ThreeWorldModel.inst;
        ErlKVMessage message = new ErlKVMessage("/sgame_center/single_cross_choice_fight/over");
        message.addValue("fight_over", new ErlString(BattleSceneManager.inst.GameOverCamp.ToString()));
        message.addValue("md5", new ErlString(getBattleRecordMd5()));
        ConnectManager.manager().sendMessage(this, model.severIp, model.severPort.ToInt(), message, Receive);
    }

    /// <summary>
    /// Each record becomes "{frame,head,body,uid,args}|" after the scene frame and " |CMD: ".
    /// Example: scene frame 120 and one record (10, H, B, "u", "a") give "120 |CMD: {10,H,B,u,a}|".
    /// An empty record list gives just the prefix.
    /// </summary>
    string getBattleRecordMd5()
    {
        string result = string.Empty;
        for (var i = 0; i < BattleSceneManager.inst.Scene.CmdRecordsList.Count; ++i)
        {
            result += "{" + BattleSceneManager.inst.Scene.CmdRecordsList[i].ExecuteFrame + ",";
            result += BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.CmdHead + ",";
            result += BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.CmdBody + ",";
            result += BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.RoleUid + ",";
            result += BattleSceneManager.inst.Scene.CmdRecordsList[i].CmdDataItem.Args + "}";
            result += "|"; //Note: 血的教训，分隔符必须加，不然两个10帧 会被辨别为 一个20帧
        }
        return BattleSceneManager.inst.Scene.Frame + " |CMD: " + result;
    }

    #endregion

    #region 三界对决 pvp 服务器消息
    /// <summary>  收到对方的匹配数据 </summary>
    void OnReceiveMatchOk(ErlKVMessage pack, Connect conn)
    {
        // msg is [enemy, first picker uid]. An array enemy is a real player. Any other value is an
        // NPC id, and its profile is generated locally. Both isMySelect and isMy take the
        // first-picker check before the pick counts are initialised.
        ThreeWorldModel model = ThreeWorldModel.inst;

        TWUserData enemy = new TWUserData();
        var erl = pack.getValue("msg") as ErlArray;  // uid 对手角色； isWMySelect 是否是先手选人；  uid 区分npc, uid 0123 为NPC信息
        if (erl.Value[0] is ErlArray)
        {
            ErlArray array1 = erl.Value[0] as ErlArray;
            enemy.uid = array1.Value[0].getValueString();
            enemy.name = array1.Value[1].getValueString();
            enemy.style = array1.Value[2].getValueString();  //头像
            enemy.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), array1.Value[3].getValueString().ToLong());
            enemy.integral = array1.Value[4].getValueString().ToInt();
            enemy.serverName = array1.Value[5].getValueString();
            var eVoiceStr = array1.Value[6].getValueString();
            // The same "url,time" split as ReadInfoErlArray. Example: "v,8" gives voiceUrl "v" and
            // voiceTime 8.
            if (eVoiceStr.Contains(","))
            {
                string[] tt = eVoiceStr.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                enemy.voiceUrl = tt[0];
                enemy.voiceTime = tt[1].ToInt();
            }
            enemy.isNpc = false;
        }
        else
        {
            UserInfoModel u = UserInfoModel.inst;
            enemy.npcStr = erl.Value[0].getValueString();
            enemy.uid = enemy.npcStr;
            // Random.Range with ints excludes the maximum. Example: Lv 30 gives 25 to 35, and the
            // result is then capped at MaxLevel.
            int temp = UnityEngine.Random.Range(u.Lv - 5, u.Lv + 6);
            enemy.lv = temp > u.MaxLevel ? u.MaxLevel : temp;
            enemy.name = GameUtils.GetRandomRoleName();
            enemy.style = GameUtils.GetRandomIcon();
            enemy.serverName = u.ServerName;
            enemy.integral = model.integralCount;
            // NPCs get the "none" voice and copy the player's own server and integral, so the
            // match screen shows equal standing.
            enemy.voiceUrl = "none";
            enemy.isNpc = true;
        }
        var myInfo = erl.Value[1].getValueString();
        model.isMySelect = UserInfoModel.inst.Uid.Equals(myInfo);
        model.isMy = model.isMySelect;
        model.enemyUser = enemy;
        model.InitMySelectCount();
        GlobalEvent.dispatch(eEventName.TwMatchStateIsOk);
    }

    /// <summary> 进入选人界面</summary>
    void GotoSelectRoleCallBack(ErlKVMessage msg, Connect con)
    {
        ThreeWorldModel model = ThreeWorldModel.inst;

        // msg is [[enemy unpicked ids, own unpicked ids], pick start unix].
        var erl = msg.getValue("msg") as ErlArray;  //[[],] 1 己方 2 对面 

        ErlArray array1 = erl.Value[0] as ErlArray; //[]
        ErlArray erlHero = array1.Value[0] as ErlArray;
        // Unlike AgainGotoSelectRole, cacheHeros is not cleared here. The whose-turn flag is left
        // as OnReceiveMatchOk set it.
        model.allHeros.Clear();
        model.myRoles.Clear();
        model.enmyRoles.Clear();
        //初始化卡牌信息
        int initLv = GameConfig.get<ThreeWorldConfig>("lv").val.ToInt();
        int initStar = GameConfig.get<ThreeWorldConfig>("star").val.ToInt();
        int initStage = GameConfig.get<ThreeWorldConfig>("stage").val.ToInt();
        for (int i = 0; i < erlHero.Value.Length; i++)
        {//对方未选择英雄
            model.allHeros.Add(new TWHeroData(erlHero.Value[i].getValueString(), initLv, initStar, initStage));
        }
        erlHero = array1.Value[1] as ErlArray;   //自己未选择英雄
        for (int i = 0; i < erlHero.Value.Length; i++)
        {
            model.allHeros.Add(new TWHeroData(erlHero.Value[i].getValueString(), initLv, initStar, initStage, true));
        }

        model.startSelectTime = Utils.UnixTimeToDateTime(erl.Value[1].getValueString().ToLong()); //选择简单事件
        model.RandomRole(); //玩家

        GlobalEvent.dispatch(eEventName.TwGotoSelectRoleWidget);
    }

    ///  <summary> 对方/己方选人推送 </summary>
    void NetSendRoleMessage(ErlKVMessage pack, Connect conn)
    {
        // An array msg is a full pick snapshot, [[[uid, [roles]], ...], next start unix]. Both
        // pick lists are rebuilt from scratch, the timer is reset and cacheHeros is cleared. A
        // string msg is an error code from the center server.
        var erlError = pack.getValue("msg");
        if (erlError is ErlArray)
        {
            var erl = pack.getValue("msg") as ErlArray;  //[[user:[role1,role2],[user:[role3,role4]]

            var erlrole = erl.Value[0] as ErlArray; //选择的角色数据
            ThreeWorldModel model = ThreeWorldModel.inst;

            model.myRoles.Clear();
            model.enmyRoles.Clear();
            for (int i = 0; i < erlrole.Value.Length; i++)
                CheckErlArray((ErlArray)erlrole.Value[i]);

            model.startSelectTime = Utils.UnixTimeToDateTime(erl.Value[1].getValueString().ToLong()); //[["角色roleid1","角色roleid1"],["角色2","角色2"]]

            model.cacheHeros.Clear(); //这个在选人协议推送的时候清空

            GlobalEvent.dispatch(eEventName.TwSelectRoleSucess);
        }
        else //rn 名字：中控选人超时返回错误
        {
            // The not-joined code means the match is gone: the fight-over tip and the escape event
            // follow. Other codes are only logged.
            if (erlError.getValueString().Equals("center_single_cross_choice_fight_not_join_scene"))
            {
                Log.l("====================================>>   选人的时候,发现本场战斗已经不存在");
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_fightOver"));
                GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);
            }
            else
            {
                Log.l("匹配选人：  " + erlError.getValueString());
            }
        }

    }

    /// <summary>
    /// The entry is [uid, [role ids]], and an empty entry is skipped. Our own uid fills myRoles,
    /// and every other uid is treated as the opponent's.
    /// </summary>
    void CheckErlArray(ErlArray array)
    {
        if (array.Value.Length == 0) return;
        ErlArray e1;
        ThreeWorldModel model = ThreeWorldModel.inst;
        var uid = array.Value[0].getValueString();
        if (uid.Equals(UserInfoModel.inst.Uid))
        {
            e1 = array.Value[1] as ErlArray;
            for (int i = 0; i < e1.Value.Length; i++)
            {
                model.AddToMyRole(e1.Value[i].getValueString());
            }
        }
        else
        {
            e1 = array.Value[1] as ErlArray;
            for (int i = 0; i < e1.Value.Length; i++)
            {
                model.AddToEnmyRole(e1.Value[i].getValueString());
            }
        }
    }

    /// <summary> 战斗结算 pvp</summary>
    void OnServerGameOver(ErlKVMessage pack, Connect conn)
    {
        // msg is [tag, winner uid]. "fight" clears isTryPlay. "exercise" sets it and also stores a
        // GameOverData whose Result is 1 when the winner is us and 0 otherwise. GameOverCamp is
        // then MyTeam only when the winner uid is ours.
        ThreeWorldModel model = ThreeWorldModel.inst;
        string campStr = string.Empty;
        var erlError = pack.getValue("msg");
        if (erlError is ErlArray) //exercise, 训练赛结算 ；
        {
            var erl = erlError as ErlArray;
            var str = erl.Value[0].getValueString();
            if (str.Equals("fight"))
            {
                model.isTryPlay = false;
                campStr = erl.Value[1].getValueString();
            }
            else if (str.Equals("exercise"))
            {
                model.isTryPlay = true;
                GameOverData data = new GameOverData();
                campStr = erl.Value[1].getValueString();
                data.Result = campStr.Equals(UserInfoModel.inst.Uid) ? 1 : 0;
                GameOverController.m_overData = data;
                Log.l("===========>>三界对决 训练赛结算");
            }
        }
        BattleSceneManager.inst.GameOverCamp = (campStr.Equals(UserInfoModel.inst.Uid)? (int)BattleSystem.BattleDef.eTeam.MyTeam : (int)BattleSystem.BattleDef.eTeam.EnemyTeam);
        GlobalEvent.dispatch(eEventName.SkillBannerViewClose);
        model.IsGameOver = true;
        GlobalEvent.dispatch(eEventName.TwBattleOver);
        // The time scale is forced back to normal so later screens do not inherit a battle speed
        // change.
        UnityEngine.Time.timeScale = 1.0f;
        // DestoryPvPScene runs its callback synchronously, so IsGameOver is true only during the
        // TwBattleOver dispatch and the teardown.
        DestoryPvPScene( delegate ()  {  model.IsGameOver = false;  });
    }

    /// <summary>
    /// The pushed payload is ignored, and the opponent's exit is handled as an escape.
    /// </summary>
    void ExitMathCallBack(ErlKVMessage pack, Connect conn)
    {
        //对方退出战斗,提示对方逃跑
        ErrorClosePvP();
    }

    /// <summary> 发生错误 或者 对方主动 退出战斗 </summary>
    void ErrorClosePvP()
    {
        // The tip appears before teardown, and the escape event is raised only after the
        // connection is closed.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_enemyRun"), Vector3.zero);
        DestoryPvPScene(delegate () {
            GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);
        });
    }

    /// <summary> 己方超时提示匹配失败 </summary>
    void MyExitMath(ErlKVMessage pack, Connect conn)
    {
        // Shows the timeout tip and, if ThreeWorldView is open, calls its TimeToTwelveClock. The
        // connection is not torn down here.
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_getout"), Vector3.zero);
        //收到匹配超时消息回复，退出选人界面
        ThreeWorldView view = BaseView.getView<ThreeWorldView>();
        if (view)
            view.TimeToTwelveClock();
    }

    void onReceiveGiveUp(ErlKVMessage pack, Connect conn)
    {
        // No payload is read; the give-up push is only turned into the TwGiveUp event.
        GlobalEvent.dispatch(eEventName.TwGiveUp);
    }

    void onBattlePlayVoice(ErlKVMessage msg, Connect conn)
    {
        //!Note: 语音消息只有一个uid参数
        var erl = msg.getValue("msg") as ErlArray;
        // The sender's uid from BattleSendVoice is forwarded so the view can play that player's
        // voice.
        var uid = erl.Value[0].getValueString();
        GlobalEvent.dispatch(eEventName.TwBattlePlayVoice, uid);
    }
    #endregion
}
