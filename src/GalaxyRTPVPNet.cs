/*
 * Handles the client side of a cross-server real-time PvP mode: the constructor hooks server push
 * messages, and the public methods send requests either through ConnectManager to the PvP server
 * address or through Access. A session runs CreatePVPConn (connect, log in, ask for run info),
 * then either joins the queue or restores a running fight. After that, pushes for match, fight
 * start, frame commands, next round and game over drive the battle scene. State is shared through
 * GalaxyRTPVPModel.Inst, GalaxyRTPVPBattleModel.Inst and BattleSceneManager.inst.PVPNetMng. Every
 * ConnectManager request reads PvpServerData, which only ReadInfo sets, so GetInfo must succeed
 * before any PvP-server call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorbebex;
using UnityEngine;
using BattleSystem;
using static BattleSystem.BattleDef;
using static BattleSystem.BattleRoleDef;

/// <summary>
/// 标记:银河之战 实时pvp信息接收
/// </summary>
public class GalaxyRTPVPNet : GameNetBase
{
    /// <summary>
    /// Each handler is keyed by the push message name that GlobalNet routes, and each constructed
    /// instance registers the whole set again.
    /// </summary>
    public GalaxyRTPVPNet()
    {
        GlobalNet.addEvent("single_cross_pvp_msg_match", OnReceiveMatchOk);
        GlobalNet.addEvent("single_cross_pvp_msg_fight", OnReceiveBattleStart);
        GlobalNet.addEvent("center_single_cross_pvp_cmd", OnReceiveFrameSync);
        GlobalNet.addEvent("single_cross_pvp_msg_next", OnNextBattle);
        GlobalNet.addEvent("single_cross_pvp_msg_over", OnServerGameOver);
        GlobalNet.addEvent("single_cross_pvp_msg_giveup", OnReceiveGiveUp);
        GlobalNet.addEvent("single_cross_pvp_msg_emoji", OnReceiveEmoji);
        GlobalNet.addEvent("single_cross_pvp_msg_ready", OnReceiveOpponentReady);
        GlobalNet.addEvent("single_cross_pvp_msg_exit_match", OnReceiveExitMatch);
        GlobalNet.addEvent("single_cross_pvp_msg_start", OnReceiveMsgStart);
        GlobalNet.addEvent("single_cross_pvp_msg_over_error", onWebError);
    }

    /// <summary>
    /// Nothing is torn down when the push arrives; teardown waits for the message box button, and
    /// the same steps then run in order.
    /// </summary>
    private void onWebError(ErlKVMessage pack, Connect conn)
    {
        GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo() 
        { 
            content = Lang.get("ScriptLang_24"),
            btns = Lang.get("sureSpace"),
            callback = (type, args) =>
            {
                DestoryPVPConn(null);
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);
                // Both MainUIController fields are assigned before ExitScene(true), so they
                // already hold these values while the scene exit runs.
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
                BattleSceneManager.inst.ExitScene(true);
            }
        });
    }

    private void OnReceiveOpponentReady(ErlKVMessage pack, Connect conn)
    {
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPOpponentReady); 
    }


    private void OnReceiveGiveUp(ErlKVMessage pack, Connect conn)
    {
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleOnGiveUp);
    }

    /// <summary>
    /// The payload is an array whose second element carries the emoji text; the first element is
    /// not read.
    /// </summary>
    private void OnReceiveEmoji(ErlKVMessage pack, Connect conn)
    {
        ErlArray emojiList = (ErlArray)pack.getValue("msg");
        string emoji = emojiList.Value[1].getValueString();
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleOnEmoji, emoji); 
    }

    private void OnReceiveExitMatch(ErlKVMessage pack, Connect conn)
    {
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPOnExitMatch);
    }

    private void OnReceiveMsgStart(ErlKVMessage pack, Connect conn)
    {
        //准备对阵界面发起的销毁倒计时
        GlobalEvent.dispatch(eEventName.OnBeginBattleFightStart); 
    }

    /// <summary>
    /// Byte-array actions are decoded and queued for SyncFrame. String actions carry a user uid and
    /// are executed on the scene at once as a camp AI command, so they never enter the queued list.
    /// </summary>
    private void OnReceiveFrameSync(ErlKVMessage pack, Connect conn)
    {
        // The frame number arrives as a string value and is parsed with ToInt.
        int frame = (pack.getValue("frame").getValueString()).ToInt();
        ErlArray actions = pack.getValue("actions") as ErlArray;
        List<BattleCmdDataItem> items = new List<BattleCmdDataItem>();
        for (int i = 0; i < actions.Value.Length; i++)
        {
            ErlType ty = actions.Value[i];

            if (ty is ErlByteArray)
            {
                // Fields are read as int head, int body, string role uid, string args, which is
                // the same order ExecuteCmd writes them; changing one side alone would misread
                // every command.
                ByteBuffer by = (ty as ErlByteArray).Value;
                items.Add(new BattleCmdDataItem()
                {
                    CmdHead = (eBattleCmdHead)by.readInt(),
                    CmdBody = (eBattleCmdBody)by.readInt(),
                    RoleUid = by.readString(),
                    Args = by.readString()
                });
            }
            else if (ty is ErlString)
            {
                string sUid = ty.getValueString();
                string camp;
                // The camp is chosen by whose uid came in. Example: MineCamp = 1 and the uid is
                // the opponent's, so camp becomes "0"; the same uid with MineCamp = 0 gives "1".
                if (sUid == UserInfoModel.inst.Uid)
                {
                    camp = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "0" : "1";
                }
                else
                {
                    camp = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? "1" : "0";
                }

                BattleSceneManager.inst.Scene.ExecuteCmd(new BattleCmdDataItem()
                {
                    Args = camp + "," + eAIAutoBattle.PVPOverTime,
                    CmdHead = eBattleCmdHead.Camp,
                    CmdBody = eBattleCmdBody.AI,
                });
            }
        }

        // Only decoded byte-array commands are passed, so the array is empty when every action was
        // a uid string.
        BattleSceneManager.inst.PVPNetMng.SyncFrame(frame, items.ToArray());
    }

    /// <summary>
    /// The payload is [mineTeam, opponentTeam?], each team being [uid, hpRate]. When only one team
    /// is present, the opponent uid stays empty and its rate stays 0.
    /// </summary>
    private void OnNextBattle(ErlKVMessage pack, Connect conn)
    {
        // The loading flag is cleared before the old scene is disposed and the next round is
        // built.
        BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = false;
        ErlArray array = pack.getValue("msg") as ErlArray;
        ErlArray mineTeam = array.Value[0] as ErlArray;
        ErlArray opponentTeam = null;
        if (array.Value.Length >= 2)
        {
            opponentTeam = array.Value[1] as ErlArray;
        }
        string mineUid = mineTeam.Value[0].getValueString();
        int mineHpRate = mineTeam.Value[1].getValueString().ToInt();

        string opponentUid = string.Empty;
        int opponentHpRate = 0;
        if (opponentTeam != null)
        {
            opponentUid = opponentTeam.Value[0].getValueString();
            opponentHpRate = opponentTeam.Value[1].getValueString().ToInt();
        }

        // The old scene is disposed and PVPNetMng is cleared before InitBattleScene, so no
        // commands from the finished round carry into the next one.
        BattleSceneManager.inst.DisposeBattleScene();
        BattleSceneManager.inst.PVPNetMng.Clear();
        // The third argument passes whether GalaxyRTPVPBattleView is currently shown.
        BattleSceneManager.inst.InitBattleScene(GalaxyRTPVPBattleModel.Inst.NextBattle(), false,BaseView.isShow<GalaxyRTPVPBattleView>());
        // Team results and the next-round event are only recorded when the new scene and its
        // script were created.
        if (BattleSceneManager.inst.Scene != null && BattleSceneManager.inst.Scene.SceneScript != null)
        {
            GalaxyRTPVPModel.Inst.OnTeamOver(mineUid, mineHpRate, opponentUid, opponentHpRate);
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleNext);
        }
    }

    /// <summary>
    /// The command is packed as int head, int body, string role uid, string args;
    /// OnReceiveFrameSync and getCmdDic decode it in that order.
    /// </summary>
    public void ExecuteCmd(string roleUid, eBattleCmdHead head, eBattleCmdBody body, string args, CallBack<ErlKVMessage> call = null)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/fight_cmd");
        ByteBuffer cmd1 = new ByteBuffer();
        cmd1.writeInt((int)head);
        cmd1.writeInt((int)body);
        cmd1.writeString(roleUid);
        cmd1.writeString(args);

        send.addValue("actions", new ErlByteArray(cmd1));

        // For skill commands the first comma field of args is also sent as skill_id. Example: args
        // "1203,5" sends skill_id 1203.
        if (body == eBattleCmdBody.UseSkill || body == eBattleCmdBody.UseSkillWithOpponent)
            send.addValue("skill_id", new ErlInt(args.Split(',')[0].ToInt()));

        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }

    /// <summary>
    /// The request has no payload and no callback; any reply goes only to Receive.
    /// </summary>
    public void BattleGameOver()
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/over");
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive);
    }
    /// <summary>
    /// Unlike OnNextBattle, this tolerates an empty payload: any missing team keeps an empty uid
    /// and a rate of 0.
    /// </summary>
    private void OnServerGameOver(ErlKVMessage pack, Connect conn)
    {
        ErlArray array = pack.getValue("msg") as ErlArray;
        ErlArray mineTeam = null;
        if (array.Value.Length >= 1)
        {
            mineTeam = array.Value[0] as ErlArray;
        }
        ErlArray opponentTeam = null;
        if (array.Value.Length >= 2)
        {
            opponentTeam = array.Value[1] as ErlArray;
        }

        string mineUid = string.Empty;
        int mineHpRate = 0;
        string opponentUid = string.Empty;
        int opponentHpRate = 0;

        if (mineTeam != null)
        {
            mineUid = mineTeam.Value[0].getValueString();
            mineHpRate = mineTeam.Value[1].getValueString().ToInt();
        }
        if (opponentTeam != null)
        {
            opponentUid = opponentTeam.Value[0].getValueString();
            opponentHpRate = opponentTeam.Value[1].getValueString().ToInt();
        }

        GalaxyRTPVPModel.Inst.OnTeamOver(mineUid, mineHpRate, opponentUid, opponentHpRate);
        // DestoryPVPConn invokes its callback synchronously at its end, so IsGameOver is true only
        // while the over event is dispatched and the connection is torn down, then is reset to
        // false.
        GalaxyRTPVPBattleModel.Inst.IsGameOver = true;
        GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleOver);

        //停止战斗播放·
        Time.timeScale = 1f;
        DestoryPVPConn(new CallBack(delegate { GalaxyRTPVPBattleModel.Inst.IsGameOver = false; }));
    }
    /// <summary>
    /// The opponent is stored on the model before the event fires, and OnReceiveBattleStart later
    /// reads it from there as CurrentOpponen.
    /// </summary>
    private void OnReceiveMatchOk(ErlKVMessage pack, Connect conn)
    {
        TeamFightUser user = new TeamFightUser();
        user.InitGalaxyRTPVP((ErlArray)pack.getValue("msg"));
        GalaxyRTPVPModel.Inst.CurrentOpponen = user;
        GlobalEvent.dispatch(eEventName.OnMatchOpponentSuccess, user);
    }
    private void OnReceiveBattleStart(ErlKVMessage pack, Connect conn)
    {
        ErlArray array = pack.getValue("msg") as ErlArray;
        // The first payload element is the uid of the camp-0 side. Matching our own uid gives
        // MineCamp 0, and any other uid gives 1.
        BattleSceneManager.inst.PVPNetMng.MineCamp = array.Value[0].getValueString() == UserInfoModel.inst.Uid ? 0 : 1;
        GalaxyRTPVPBattleModel.Inst.CurrentBount = 0;
        // The second payload element holds three battle datas, one per round. CurrentBount is
        // reset to 0 so that index 0 is the first round loaded below.
        GalaxyRTPVPBattleModel.Inst.BattleDatas = new ErlArray[]{
            (ErlArray)((ErlArray)array.Value[1]).Value[0],
            (ErlArray)((ErlArray)array.Value[1]).Value[1],
            (ErlArray)((ErlArray)array.Value[1]).Value[2],

        };


        TeamFightLoadingInfo loadingInfo = new TeamFightLoadingInfo();
        loadingInfo.LevelDB = GameConfig.get<LevelConfig>(GalaxyRTPVPModel.Inst.BATTLE_SCENE_ID);
        loadingInfo.FightType = Def.eLoadTeamFightType.GalaxyRTPVP;
        // Team is the one-based round number, paired with BattleDatas[0].
        loadingInfo.Team = 1;
        loadingInfo.IsLoadNewScene = true;
        loadingInfo.BattleData = GalaxyRTPVPBattleModel.Inst.BattleDatas[0];
        TeamFightUser player = new TeamFightUser();
        player.Uid = UserInfoModel.inst.Uid;
        player.Model = player.Icon = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
        player.Lv = UserInfoModel.inst.Lv;
        // Our own team comes from SaveTeamRoles, which ReadInfo fills from the last saved
        // formation.
        player.Teams = player.FromatTeam(GalaxyRTPVPModel.Inst.SaveTeamRoles);
        player.Name = UserInfoModel.inst.Nickname;
        player.Server = UserInfoModel.inst.ServerName;
        player.Integral = GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral;

        loadingInfo.Enemy = GalaxyRTPVPModel.Inst.CurrentOpponen;
        // Owner always ends up as the camp-0 user and Enemy as the camp-1 user, whichever of them
        // is local.
        loadingInfo.Owner = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? player : GalaxyRTPVPModel.Inst.CurrentOpponen;
        loadingInfo.Enemy = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? GalaxyRTPVPModel.Inst.CurrentOpponen : player;
        GalaxyRTPVPModel.Inst.CurrentPlayer = player;
        // Frame sync stays paused while loading; EnterBattleLoadSuccess or onReceiveGetBattleCmd
        // set it back to false.
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;

        loadingInfo.ShowCompleteCall = new CallBack(delegate
        {
            BaseView.closeAllView("TeamFightLoadingView");
        });
        SyncUiEvent e = new SyncUiEvent(loadingInfo);
        GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, e);

        e.TryFinish();
    }


    /// <summary>
    /// Resets the reconnect and loading flags, keeps ConnectManager as the PvP connection, and
    /// creates a handler only if none exists yet.
    /// </summary>
    public void CreatePVPConn(bool isReConn,CallBack call)
    {
        GalaxyRTPVPModel.Inst.IsReconnectEnter = false;
        BattleSceneManager.inst.PVPNetMng.IsLoadingBeginFight = false;
        GalaxyRTPVPModel.Inst.mPvPConnect = ConnectManager.manager();
        if (GalaxyRTPVPModel.Inst.mPvPConnectHandler == null) GalaxyRTPVPModel.Inst.mPvPConnectHandler = new GamePVPNetHandler();
        CallBackHandle handle = new CallBackHandle(delegate
        {
            Log.l("连接PVP 服务器成功");

            LoginPvPServer(UserInfoModel.inst.Uid, new CallBack<ErlKVMessage>((msg1) =>
            {
                string sResult = msg1.getValue("msg").getValueString();
                if (sResult.Equals("ok"))
                {
                    Log.l("登录PVP 服务器成功0");

                    //上一次的匹配状态
                    GetRunInfo(new CallBack<ErlKVMessage>((msg) =>
                    {
                        Log.l("登录PVP 服务器成功1");

                        ErlType bountType = msg.getValue("msg");
                        // A string run-info reply leads to joining the queue; an array reply is
                        // treated as a fight in progress and restored.
                        if (bountType is ErlString) MatchOpponent(call);
                        else
                        {
                            // Outside an explicit reconnect the caller's callback is dropped, so
                            // it only runs after queue join or a requested reconnect.
                            if (!isReConn) call = null;
                            ReconnectEnterPVP(bountType as ErlArray, call);
                        }
                    }));
                }
                else
                {
                    // On a failed login the handler is disposed, the socket is closed and the
                    // connection references are dropped. The server's reply text is shown as the tip.
                    DestoryPVPConn(null);
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, sResult);
                }
            }));
        });

        // A status of 0 is treated as already connected and runs handle directly; any other status
        // opens the connection with handle as its completion.
        if (ConnectManager.manager().getConnectStatus(GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port) != 0)
            GalaxyRTPVPModel.Inst.mPvPConnect.getInstance(GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, handle);
        else
            handle();
    }
    /// <summary>
    /// The payload is [own user, opponent, fight info, camp uids]. Fight info holds [score pairs,
    /// one-based round, three battle datas].
    /// </summary>
    public void ReconnectEnterPVP(ErlArray msg, CallBack call)
    {
        GalaxyRTPVPModel.Inst.IsReconnectEnter = true;
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = true;
        //自己信息
        TeamFightUser player = getFightUser(msg.Value[0] as ErlArray);
        //对手信息
        GalaxyRTPVPModel.Inst.CurrentOpponen = getFightUser(msg.Value[1] as ErlArray);
        GalaxyRTPVPModel.Inst.CurrentPlayer = player;
        //战局信息
        ErlArray fightMsg = msg.Value[2] as ErlArray;
        ErlArray scoreArray = fightMsg.Value[0] as ErlArray;
        // Exactly two score pairs are read. Each side is reported separately, with the other side
        // left blank ("" and 0).
        for (int i = 0; i < 2; i++)
        {
            ErlArray teamHp = scoreArray.Value[i] as ErlArray;
            string uid = teamHp.Value[0].getValueString().ToString();
            int rate = teamHp.Value[1].getValueString().ToInt();
            if (uid == UserInfoModel.inst.Uid)
                GalaxyRTPVPModel.Inst.OnTeamOver(uid, rate, "", 0);
            else
                GalaxyRTPVPModel.Inst.OnTeamOver("", 0, uid, rate);
        }

        // The server round is one-based. Example: "2" gives currentBount 1, which then indexes
        // BattleDatas.
        int currentBount = fightMsg.Value[1].getValueString().ToInt() - 1;
        ErlArray fight = fightMsg.Value[2] as ErlArray;
        GalaxyRTPVPBattleModel.Inst.BattleDatas = new ErlArray[]{
            (ErlArray)fight.Value[0],
            (ErlArray)fight.Value[1],
            (ErlArray)fight.Value[2],
        };

        TeamFightLoadingInfo loadInfo = new TeamFightLoadingInfo();

        // When a scene is already loaded but the server is on a later round than the local one,
        // the scene is rebuilt for the next battle before the round index is overwritten below.
        if (BattleSceneManager.inst.Scene != null && currentBount > GalaxyRTPVPBattleModel.Inst.CurrentBount)
        {

            BattleSceneManager.inst.DisposeBattleScene();
            BattleSceneManager.inst.PVPNetMng.Clear();
            BattleSceneManager.inst.InitBattleScene(GalaxyRTPVPBattleModel.Inst.NextBattle(), false, BaseView.isShow<GalaxyRTPVPBattleView>());
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleNext);
        }

        GalaxyRTPVPBattleModel.Inst.CurrentBount = currentBount;

        ErlArray campArray = msg.Value[3] as ErlArray;
        string[] campUid = new string[] { campArray.Value[0].getValueString(), campArray.Value[1].getValueString() };
        // Camp follows the first camp uid: if that uid is our own we are camp 0, otherwise camp 1.
        BattleSceneManager.inst.PVPNetMng.MineCamp = campUid[0] == UserInfoModel.inst.Uid ? 0 : 1;

        // With no scene, a full load is shown and commands are replayed from frame 0 once loading
        // completes. With a scene, commands are requested from the current server frame divided by
        // 3 (for example ServerFrame 90 requests 30).
        if (BattleSceneManager.inst.Scene == null)
        {
            loadInfo.LevelDB = GameConfig.get<LevelConfig>(GalaxyRTPVPModel.Inst.BATTLE_SCENE_ID);
            loadInfo.FightType = Def.eLoadTeamFightType.GalaxyRTPVP;
            loadInfo.Team = GalaxyRTPVPBattleModel.Inst.CurrentBount + 1;
            loadInfo.IsLoadNewScene = true;
            loadInfo.BattleData = GalaxyRTPVPBattleModel.Inst.BattleDatas[GalaxyRTPVPBattleModel.Inst.CurrentBount];
            loadInfo.Owner = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? player : GalaxyRTPVPModel.Inst.CurrentOpponen;
            loadInfo.Enemy = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ? GalaxyRTPVPModel.Inst.CurrentOpponen : player;
            loadInfo.LoadCompleteCall = new CallBack(delegate
            {
                // The scene is paused before the replay request; onReceiveGetBattleCmd unpauses it
                // after applying the commands.
                BattleSceneManager.inst.Pause(true, true);
                GetBattleCmd(0);
            });

            if (GalaxyRTPVPModel.Inst.IsReconnectEnter) { 
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVPReconnect"));
            }

            loadInfo.ShowCompleteCall = new CallBack(delegate
            {
                BaseView.closeAllView("TeamFightLoadingView");
            });

            SyncUiEvent e = new SyncUiEvent(loadInfo);
            GlobalEvent.dispatch(eEventName.TeamFightLoadingShow, e);

            e.TryFinish();
        }
        else
        {
            GetBattleCmd(BattleSceneManager.inst.PVPNetMng.ServerFrame / 3);
        }

        // The callback runs as soon as the load is dispatched or the command request is sent, not
        // after either finishes.
        if (call != null) call();


    }
    private TeamFightUser getFightUser(ErlArray erl)
    {
        TeamFightUser user = new TeamFightUser();
        user.InitGalaxyRTPVP(erl);
        return user;
    }
    /// <summary>
    /// The reply is handled by onReceiveGetBattleCmd, which feeds the command history to PVPNetMng.
    /// </summary>
    public void GetBattleCmd(int currentFrame)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/get_fight_cmd");
        send.addValue("frame", new ErlInt(currentFrame));
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, new CallBack<ErlKVMessage>(onReceiveGetBattleCmd));
    }
    private void onReceiveGetBattleCmd(ErlKVMessage msg)
    {
        ErlArray listObj = msg.getValue("msg") as ErlArray;
        if (listObj != null)
        {
            // Index 0 always holds the camp-0 uid, which getCmdDic uses to map a uid string to
            // camp "0".
            string[] uids = BattleSceneManager.inst.PVPNetMng.MineCamp == 0 ?
                    new string[] { GalaxyRTPVPModel.Inst.CurrentPlayer.Uid, GalaxyRTPVPModel.Inst.CurrentOpponen.Uid } :
                    new string[] { GalaxyRTPVPModel.Inst.CurrentOpponen.Uid, GalaxyRTPVPModel.Inst.CurrentPlayer.Uid };
            int frame = listObj.Value[0].getValueString().ToInt();
            Dictionary<int, BattleCmdDataItem[]> dic = getCmdDic(listObj.Value[1] as ErlArray, uids);
            // The reply is [current frame, per-frame command list], and it is applied at once
            // through ImmediateSyncFrame.
            BattleSceneManager.inst.PVPNetMng.ImmediateSyncFrame(frame, dic);
        }

        // Scene pause and frame-sync pause are lifted even when the reply carried no array.
        BattleSceneManager.inst.Pause(false, true);
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;

        // The UI lock is released only when the scene has already advanced past frame 0.
        if (BattleSceneManager.inst.Scene.Frame > 0) BaseView.LockUI(false, this + "-> OnShow", 1f);
    }
    /// <summary>
    /// Builds a map from frame number to that frame's commands. If a frame appears twice, the later
    /// entry replaces the earlier one.
    /// </summary>
    private Dictionary<int, BattleCmdDataItem[]> getCmdDic(ErlArray arr, string[] uids)
    {
        Dictionary<int, BattleCmdDataItem[]> dic = new Dictionary<int, BattleCmdDataItem[]>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray cmdMsg = arr.Value[i] as ErlArray;
            int cmdFrame = cmdMsg.Value[0].getValueString().ToInt();
            ErlArray cmdarr = cmdMsg.Value[1] as ErlArray;
            dic[cmdFrame] = new BattleCmdDataItem[cmdarr.Value.Length];
            for (int j = 0; j < cmdarr.Value.Length; j++)
            {
                BattleCmdDataItem cmdData;
                cmdData = new BattleCmdDataItem();
                // Entries that are neither a byte array nor a string are left as a default
                // BattleCmdDataItem in their slot.
                if (cmdarr.Value[j] is ErlByteArray)
                {
                    ByteBuffer by = (cmdarr.Value[j] as ErlByteArray).Value;
                    cmdData.CmdHead = (eBattleCmdHead)by.readInt();
                    cmdData.CmdBody = (eBattleCmdBody)by.readInt();
                    cmdData.RoleUid = by.readString();
                    cmdData.Args = by.readString();
                }
                else if (cmdarr.Value[j] is ErlString)
                {
                    string sUid = cmdarr.Value[j].getValueString();
                    string camp;
                    if (sUid == uids[0])
                    {
                        camp = "0";
                    }
                    else
                    {
                        camp = "1";
                    }
                    cmdData.CmdHead = eBattleCmdHead.Camp;
                    cmdData.CmdBody = eBattleCmdBody.AI;
                    // Replayed uid entries use PVPOverTimeX3, while the live push in
                    // OnReceiveFrameSync uses PVPOverTime.
                    cmdData.Args = camp + "," + eAIAutoBattle.PVPOverTimeX3;
                }
                dic[cmdFrame][j] = cmdData;
            }
        }
        return dic;
    }

    /// <summary>
    /// The null checks let this run when nothing is open. Both references are nulled either way,
    /// and the callback runs synchronously at the end.
    /// </summary>
    public void DestoryPVPConn(CallBack call)
    {
        Log.l("断开PVP 服务器成功");

        if (GalaxyRTPVPModel.Inst.mPvPConnectHandler != null) GalaxyRTPVPModel.Inst.mPvPConnectHandler.Dispose();
        GalaxyRTPVPModel.Inst.mPvPConnectHandler = null;
        if (GalaxyRTPVPModel.Inst.mPvPConnect != null) GalaxyRTPVPModel.Inst.mPvPConnect.closeConnect(GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port);
        GalaxyRTPVPModel.Inst.mPvPConnect = null;

        if (call != null)
        {
            call.Invoke();
        }
    }

    /// <summary>
    /// Teardown happens only after both exit steps reply r_ok and the final message is "ok"; on any
    /// other reply the connection stays open and call never runs.
    /// </summary>
    public void DestoryPVPConnForExitFight(CallBack call)
    {
        ExitCenterMatch(new CallBack<ErlKVMessage>((msg) =>
        {
            if (msg.Cmd.Equals("r_ok"))
            {
                string sResult = msg.getValue("msg").getValueString();
                if (sResult.Equals("ok"))
                {
                    Log.l("断开PVP 服务器成功");
                    DestoryPVPConn(call);
                }
            }
        }));
    }

    /// <summary>
    /// The center queue is left first, and the game-server queue exit is chained from its reply.
    /// </summary>
    public void ExitCenterMatch(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/center_single_cross_pvp_port/exit_queue");

        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, new CallBack<ErlKVMessage>((kvMsg) =>
        {
            ExitGameServerMatch(kvMsg, call);
        }));
    }
    private void ExitGameServerMatch(ErlKVMessage reMsg, CallBack<ErlKVMessage> call)
    {
        // The game-server exit request is sent only when the center reply was r_ok; otherwise the
        // caller's callback is never invoked.
        if (reMsg.Cmd.Equals("r_ok"))
        {
            ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/exit_queue");
            Access(send, call);
        }
    }

    /// <summary>
    /// The login carries the role uid, a fixed type of 2 and the client language taken from
    /// Main.inst.LangType.
    /// </summary>
    public void LoginPvPServer(string uid, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/center_login/login");
        send.addValue("role_uid", new ErlString(uid));
        send.addValue("type", new ErlInt(2));
        send.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }

    public void GetRunInfo(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/get_run_info");
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }
    public void EnterBattleReady(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/ready");
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }
    public void EnterBattleLoadSuccess(CallBack<ErlKVMessage> call)
    {
        // Frame sync is unpaused before the load message is sent, so commands pushed after it are
        // processed.
        BattleSceneManager.inst.PVPNetMng.IsPauseSyncFrame = false;
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/load");
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }
    public void StartBattle(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/start");
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }
    public void GiveUp()
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/giveup");
        Access(send, null, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port);
    }
    public void SendEmoji(string emoji, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame_center/single_cross_pvp/send_emoji");
        send.addValue("emoji", new ErlString(emoji));
        ConnectManager.manager().sendMessage(this, GalaxyRTPVPModel.Inst.PvpServerData.ip, GalaxyRTPVPModel.Inst.PvpServerData.port, send, Receive, call);
    }

    /// <summary>
    /// 对银河之战信息进行请求
    /// </summary>
    public void GetInfo(CallBack call, CallBack noOpenCall = null)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/get_info");
        Access(send, new CallBack<ErlKVMessage>((kvMsg) =>
        {
            if (kvMsg.Cmd.Equals("r_ok"))
            {
                object msg = kvMsg.getValue("msg");
                if (msg is ErlArray)
                {
                    ErlArray array = (ErlArray)kvMsg.getValue("msg");
                    ReadInfo(array);
                    if (call != null) call();
                    GlobalEvent.dispatch(eEventName.UpdateMainUiBattleGroundRedPoint, 3);
                }
                else
                {
                    if(noOpenCall != null)
                        noOpenCall();
                }
            }
        }));
    }
    /// <summary>
    /// 申请进入匹配
    /// </summary>
    /// <param name="call">响应成功回调</param>
    public void MatchOpponent(CallBack call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/join_queue");
        Access(send, new CallBack<ErlKVMessage>((kvMsg) =>
        {
            if (kvMsg.Cmd.Equals("r_ok"))
            {
                string sResult = kvMsg.getValue("msg").getValueString();
                if (sResult.Equals("ok"))
                {
                    call();
                }
                else
                {
                    FeedBackCmdConfig feedBack = GameConfig.get<FeedBackCmdConfig>(sResult);
                    if (feedBack != null)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, feedBack.content);
                    }
                    DestoryPVPConn(null);
                }
            }
        }));
    }
    /// <summary>
    /// 保存布阵
    /// </summary>
    public void SetTeam(string team, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/set_array");
        send.addValue("array", new ErlString(team));
        Access(send, call);
    }
    /// <summary>
    /// 保存宣言
    /// </summary>
    public void SetVoice(string url, int time, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/update_declaration");
        send.addValue("declaration", new ErlString(url + "|" + time));
        Access(send, call);
    }
    /// <summary>
    /// The reply layout is [mode config, user info, score, week award, unclaimed award]. Mode
    /// config is [server data, [id, start, end], open begin, open end].
    /// </summary>
    public void ReadInfo(ErlArray arr)
    {
        #region 解析玩法配置
        ErlArray playtypeArr = (ErlArray)arr.Value[0];
        GalaxyRTPVPModel.Inst.PvpServerData = new PVPServerData((ErlArray)playtypeArr.Value[0]);
        //玩法ID、开始时间、结束时间
        ErlArray playType = (ErlArray)playtypeArr.Value[1];
        string id = playType.Value[0].getValueString();
        long startTime = playType.Value[1].getValueString().ToLong();
        long endTime = playType.Value[2].getValueString().ToLong();


        GalaxyRTPVPModel.Inst.FunOpenBeginTime = playtypeArr.Value[2].getValueString().ToLong();
        GalaxyRTPVPModel.Inst.FunOpenEndTime = playtypeArr.Value[3].getValueString().ToLong();
        #endregion

        #region 个人信息数据
        ErlArray userInfoArr = (ErlArray)arr.Value[1];
        int rankIndex = userInfoArr.Value[0].getValueString().ToInt();
        int fightTimes = userInfoArr.Value[1].getValueString().ToInt(); //当周挑战次数
        int getWeekAwardTimes = userInfoArr.Value[2].getValueString().ToInt();  //当前领取记录
        ErlArray team = (ErlArray)userInfoArr.Value[3]; //上一次的战斗编队
        // The saved team is replaced only when at least three entries came back; otherwise the
        // previous SaveTeamRoles is kept.
        if (team.Value.Length >= 3)
        {
            Dictionary<Def.eChooseTeam, RoleData> lastTeamDic = new Dictionary<Def.eChooseTeam, RoleData>();
            lastTeamDic[Def.eChooseTeam.TeamOne] = BagModel.inst.GetRoleDataBySid(team.Value[0].getValueString());
            lastTeamDic[Def.eChooseTeam.TeamTwo] = BagModel.inst.GetRoleDataBySid(team.Value[1].getValueString());
            lastTeamDic[Def.eChooseTeam.TeamThree] = BagModel.inst.GetRoleDataBySid(team.Value[2].getValueString());
            GalaxyRTPVPModel.Inst.SaveTeamRoles = lastTeamDic;
        }
        string playTypeVoice = userInfoArr.Value[4].getValueString();
        // An empty voice value or the literal "[]" means no declaration is saved, and the previous
        // voice fields are left as they were.
        if (!string.IsNullOrEmpty(playTypeVoice) && playTypeVoice != "[]")
        {
            string[] voiceInfo = playTypeVoice.Split('|');
            GalaxyRTPVPModel.Inst.mVoiceUrl = voiceInfo[0];
            GalaxyRTPVPModel.Inst.mVoiceTime = voiceInfo[1].ToInt();
        }
        int score = arr.Value[2].getValueString().ToInt();
        ErlArray award = (ErlArray)arr.Value[3];
        ErlArray noClearArr = (ErlArray)arr.Value[4];

        int oldIntegral = 0;
        // UserInfoData is rebuilt on every call, so MyOldIntegral is carried over from the old
        // object; on the first call it is 0.
        if (GalaxyRTPVPModel.Inst.UserInfoData != null)
        {
            oldIntegral = GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral;
        }

        GalaxyRTPVPModel.Inst.UserInfoData = new GalaxyRTPVPUserInfoData(rankIndex, fightTimes, getWeekAwardTimes, score);
        GalaxyRTPVPModel.Inst.UserInfoData.MyOldIntegral = oldIntegral;
        GalaxyRTPVPModel.Inst.PlayTypeData = new GalaxyRTPVPPlayTypeData(id, startTime, endTime);

        #region 解析昨日排名奖励数据
        // WeekAward is cleared on every call and rebuilt only when the award array is non-empty.
        // Note that its first field is the end rank and its second is the start rank.
        GalaxyRTPVPModel.Inst.WeekAward = null;
        if (award.Value.Length > 0)
        {
            int endRank = award.Value[0].getValueString().ToInt();
            int startRank = award.Value[1].getValueString().ToInt();
            int awardNum = award.Value[2].getValueString().ToInt();
            ErlArray awards = (ErlArray)award.Value[3];
            List<AwardData> aws = new List<AwardData>();

            for (int i = 0; i < awards.Value.Length; i++)
            {
                aws.Add(new AwardData((ErlArray)awards.Value[i]));
            }

            int leftType = award.Value[4].getValueString().ToInt();
            GalaxyRTPVPModel.Inst.WeekAward = new GalaxyRTPVPWeekAwardData(endRank, startRank, awardNum, leftType, aws);
        }
        #endregion
        #region 解析未领取昨日奖励数据
        // NoClearAward is cleared and replaced only when this array is non-empty; otherwise the
        // previous value stays. Its layout is [new flag "1", awards, score].
        if (noClearArr.Value.Length > 0)
        {
            GalaxyRTPVPModel.Inst.NoClearAward = null;
            bool isNew = noClearArr.Value[0].getValueString().Equals("1");
            int nowScore = noClearArr.Value[2].getValueString().ToInt();
            ErlArray awards = (ErlArray)noClearArr.Value[1];
            List<AwardData> aws = new List<AwardData>();

            for (int i = 0; i < awards.Value.Length; i++)
            {
                aws.Add(new AwardData((ErlArray)awards.Value[i]));
            }

            // This overwrites the integral on the freshly built UserInfoData with the
            // unclaimed-award score.
            GalaxyRTPVPModel.Inst.UserInfoData.MyIntegral = nowScore;
            GalaxyRTPVPModel.Inst.NoClearAward = new GalaxyRTPVPNoClearAwardData(isNew, nowScore, aws);
        }
        #endregion

        #endregion
    }

    public void GetRank(CallBack callBack)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/get_rank");
        Access(send, new CallBack<ErlKVMessage>((kvMsg) =>
        {
            GetRankCallBack(kvMsg);
            if (callBack != null) callBack();
        }));
    }

    /// <summary>
    /// The rank list is cleared on r_ok before parsing, so a reply that is not an array leaves it
    /// empty.
    /// </summary>
    private void GetRankCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            GalaxyRTPVPModel statueModel = GalaxyRTPVPModel.Inst;
            statueModel.rankList.Clear();

            ErlType array = msg.getValue("msg");
            if (array is ErlArray)
            {
                ErlArray ary = array as ErlArray;
                // The first element is the total rank count; the second is the list of entries,
                // each with nine fields.
                statueModel.rankCount = ary.Value[0].getValueString().ToInt();

                if (ary.Value[1] is ErlList)
                {
                    ErlList list = ary.Value[1] as ErlList;
                    for (int i = 0; i < list.Value.Length; i++)
                    {
                        GalaxyRTPVPRankData data = new GalaxyRTPVPRankData();
                        ErlArray val = list.Value[i] as ErlArray;

                        data.uid = val.Value[0].getValueString();
                        data.serverName = val.Value[1].getValueString();
                        data.name = val.Value[2].getValueString();
                        data.iconId = val.Value[3].getValueString();
                        // The fifth field is an experience value, turned into a level through the
                        // user config.
                        data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), val.Value[4].getValueString().ToInt());
                        data.integral = val.Value[5].getValueString().ToInt();
                        data.fightNum = val.Value[6].getValueString().ToInt();
                        data.winNum = val.Value[7].getValueString().ToInt();
                        data.peakPwoer = val.Value[8].getValueString().ToInt();
                        // A fight count of 0 gives "0%" and avoids dividing by zero. Example: 3
                        // wins of 4 fights rounds to 0.75 and shows "75%".
                        data.winpercent = data.fightNum <= 0 ? "0%" : string.Format("{0}%", Math.Round(data.winNum / (float)data.fightNum, 2) * 100);
                        // Rank is the one-based position in the received list, so the server's
                        // order decides it.
                        data.rank = i + 1;
                        statueModel.rankList.Add(data);
                    }
                }
            }
        }
    }

    public void GetStoreInfo(CallBack callBack)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/shop_single_cross_pvp/get");
        Access(send, new CallBack<ErlKVMessage>((ksg) =>
        {
            GetStoreInfoCallBack(ksg);
            if (callBack != null) callBack();
        }));
    }

    private void GetStoreInfoCallBack(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            CountdownStoreModel statueModel = CountdownStoreModel.instance;
            // The store list is cleared on r_ok before entries are added, so a reply that is not a
            // list leaves it empty.
            statueModel.ClearList();

            if (msg.getValue("msg") is ErlList)
            {
                ErlArray val = null;
                ErlList erlist = msg.getValue("msg") as ErlList;
                for (int i = 0; i < erlist.Value.Length; i++)
                {
                    val = erlist.Value[i] as ErlArray;
                    // Each entry's second field is a Unix end time, turned into remaining seconds
                    // before SeverSet receives it.
                    statueModel.SeverSet(val.Value[0].getValueString().ToInt(), GetCountdownTime(val.Value[1].getValueString().ToLong()), val.Value[2].getValueString().ToInt());
                }
            }
        }
    }

    /// <summary>
    /// Returns the whole seconds from the current server time to the given Unix time, clamped at 0.
    /// Example: 100 seconds ahead gives 100, and any past time gives 0.
    /// </summary>
    private int GetCountdownTime(long t)
    {
        int remainTime = 0;
        DateTime endTime = Utils.UnixTimeToDateTime(t);
        remainTime = (int)(endTime - STime.getNowDateTime(0)).TotalSeconds;
        if (remainTime < 0)
            remainTime = 0;

        return remainTime;
    }

    public void BuyStore(string storeId, CallBack callback)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/shop_single_cross_pvp/buy");
        send.addValue("goods_id", new ErlInt(storeId.ToInt()));

        Access(send, new CallBack<ErlKVMessage>((ksg) =>
        {
            if (ksg.Cmd.Equals("r_ok"))
            {
                // The callback runs only for r_ok with the string "ok"; every other reply is
                // dropped without notice.
                if (ksg.getValue("msg") is ErlString && (ksg.getValue("msg") as ErlString).getValueString().Equals("ok"))
                {
                    if(callback != null) callback();
                }
            }
        }));
    }

    /// <summary>
    /// 领取上一周的奖励
    /// </summary>
    public void GetLastWeekAward(CallBack callback)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/single_cross_pvp/get_week_rank_award");
        Access(send, new CallBack<ErlKVMessage>((ksg) =>
        {
            if (ksg.Cmd.Equals("r_ok"))
            {
                // Same rule as BuyStore: only r_ok carrying the string "ok" invokes the callback.
                if (ksg.getValue("msg") is ErlString && (ksg.getValue("msg") as ErlString).getValueString().Equals("ok"))
                {
                    if (callback != null) callback();
                }
            }
        }));
    }

    /// <summary>
    /// 保存宣言
    /// </summary>
    public void SaveVoice(string url, int time)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/center_single_cross_choice_fight_port/declaration");
        // This endpoint takes "url,time" joined by a comma, not the '|' form used by SetVoice and
        // ReadInfo.
        send.addValue("declaration", new ErlString(string.Format("{0},{1}", url, time)));
        Access(send);
    }

    /// <summary>
    /// 其玩家 在战斗时请求宣言数据
    /// </summary>
    public void BattleSendVoice(string uid)
    {
        ErlKVMessage send = new ErlKVMessage("/sgame/center_single_cross_choice_fight_port/declaration");
        send.addValue("uid", new ErlString(uid));
        GalaxyRTPVPModel model = GalaxyRTPVPModel.Inst;
        ConnectManager.manager().sendMessage(this, model.PvpServerData.ip, model.PvpServerData.port, send, Receive);
    }
}
