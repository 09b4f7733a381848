/// <summary>
/// Handles connection events for real-time PVP battles in the GalaxyRTPVP and ThreeWorldPVP scene
/// types. After a disconnect or a message timeout, it leaves the battle when no scene is loaded or
/// the opponent is an NPC, and otherwise reconnects. On a new connection it re-creates the PVP
/// session through the matching net, then replays queued messages from mMsgList via
/// SendReconnectData. The inherited flags mIsReconnectLogining and mIsReconnectDataSending and the
/// ReconnectCount counter stop these steps from running twice. checkWaitFight reads the fight-start
/// countdown from the visible battle view, and that countdown is used to lock or unlock the UI
/// around reconnects.
/// </summary>
public class GamePVPNetHandler : GameNetHandler
{
    public GamePVPNetHandler()
    {
    }

    protected override void onDisconnect(params object[] args)
    {
        // An ErlConnect argument that belongs to another handler's connection is ignored. With no
        // args, or a null connection, the disconnect is treated as this handler's own.
        if (args != null)
        {
            ErlConnect conn = (ErlConnect)(args[0]);
            if (conn != null && !IsMineConn(conn))
                return;
        }
        Log.l("onDisconnect", ReconnectCount, mIp + ":" + mPort);
        // Clearing this flag lets the next onConnectSuccess start a fresh session login instead of
        // returning early.
        mIsReconnectLogining = false;
        // With no battle scene loaded, the connection is closed and exit-match is dispatched
        // rather than reconnecting.
        if (BattleSceneManager.inst.Scene == null)
        {
            ConnectManager.manager().closeConnect(mIp, mPort);
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPOnExitMatch, 1);
            GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);
            return;
        }      
        // The GalaxyRTPVP and ThreeWorldPVP branches act the same way. Against an NPC,
        // CheckDisconnectNpcExitBattle ends the battle; otherwise loading is shown, ReconnectCount
        // becomes 1 and closeAndReconnect starts. Other scene types do nothing here.
        if(BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
        {
            if (!CheckDisconnectNpcExitBattle())
            {
                // While ReconnectCount is nonzero, onReceiveMsgTimeout skips its handling, until
                // onConnectSuccess resets the count to 0.
                ReconnectCount = 1;
                mView.SetLoadingShow(true);
                closeAndReconnect();
            }
            return;
        }        
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
        {
            if (!CheckDisconnectNpcExitBattle())
            {
                ReconnectCount = 1;
                mView.SetLoadingShow(true);
                closeAndReconnect();
            }
        }
    }

    /// <summary>
    /// Returns true only after tearing down the battle: it destroys the PVP session on its net,
    /// shows the network-error tip, closes the battle UI, points MainUIController at the mode's own
    /// show event and exits the scene. It returns false, with nothing changed, when the opponent is
    /// not an NPC or the scene is neither type.
    /// </summary>
    private bool CheckDisconnectNpcExitBattle()
    {
        if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP && GalaxyRTPVPModel.Inst.CurrentOpponen.IsNpc)
        {
            GameNetBase.getNet<GalaxyRTPVPNet>().DestoryPVPConn(null);

            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);
            MainUIController.onDispatchEventNoShowMainUI = true;
            MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
            BattleSceneManager.inst.ExitScene(true);
            return true;
        }
        else if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP && ThreeWorldModel.inst.CurrentOpponen.IsNpc)
        {
            GameNetBase.getNet<ThreeWorldNet>().DestoryPvPScene(null);

            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
            GlobalEvent.dispatch(eEventName.BattleUIClose);
            MainUIController.onDispatchEventNoShowMainUI = true;
            MainUIController.onShowedDispatchEvent = eEventName.ThreeWorldShow;
            BattleSceneManager.inst.ExitScene(true);
            return true;
        }
        return false;
    }

    protected override void onConnectSuccess(object[] args)
    {
        ErlConnect conn = (ErlConnect)args[0];
        // Returns early while a session login is already running, or when the connection belongs
        // to another handler.
        if (mIsReconnectLogining || !IsMineConn(conn))
            return;

        mView.PauseBattle(false);
        mView.SetLoadingShow(false);
        Log.l("onConnectSuccess[" + conn.LocalAddress + ":" + conn.LocalPort + "]", ReconnectCount);

        // In a battle, the PVP session is re-created before any queued message is resent.
        // mIsReconnectLogining stays true until the callback runs, so connect events arriving in
        // between are ignored.
        if (BattleSceneManager.inst.Scene != null)
        {
            mIsReconnectLogining = true;            
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
            {                
                GameNetBase.getNet<GalaxyRTPVPNet>().CreatePVPConn(true, () =>
                {
                    mIsReconnectLogining = false;
                    mView.SetLoadingShow(false);
                    // Set before SendReconnectData, which clears it only when the queue is empty.
                    mIsReconnectDataSending = true;
                    LoginModel.inst.IsLogined = true;
                    Log.l("server " + mIp + ":" + mPort + " reconnect success");
                    SendReconnectData();
                    // If the fight-start countdown is still running, the UI is locked for the
                    // seconds left. For example, a WaitStartFightTime 10 s ahead of now locks the
                    // UI for 10 s.
                    int remainTime = checkWaitFight();
                    if (remainTime > 0)
                        BaseView.LockUI(this + "-> OnBeginBattleFightStart____onConnectSuccess", true, "", remainTime);
                }

                );
            }
            else if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
            {
                GameNetBase.getNet<ThreeWorldNet>().CreatePvPSence(() =>
                {
                    mIsReconnectLogining = false;
                    mView.SetLoadingShow(false);
                    mIsReconnectDataSending = true;
                    LoginModel.inst.IsLogined = true;
                    Log.l("server " + mIp + ":" + mPort + " reconnect success");
                    SendReconnectData();
                    int remainTime = checkWaitFight();
                    if (remainTime > 0)
                        BaseView.LockUI(this + "-> OnBeginBattleFightStart____onConnectSuccess", true, "", remainTime);
                });
            }
        }
        else
        {
            // With no scene, exit-match is dispatched instead of logging in again.
            GlobalEvent.dispatch(eEventName.GalaxyRTPVPOnExitMatch, 1);
        }
        // Reset at once, before the login callback runs, which lets onReceiveMsgTimeout act again.
        ReconnectCount = 0;
    }

    protected override void SendReconnectData()
    {
        int count = mMsgList.Count;
        Log.l("reconnect send data", count, mIp + ":" + mPort);

        // An empty queue finishes the reconnect straight away by raising the Reconnect net event.
        if (count <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            // Login, queue-join, run-info and fight-command requests are left out of the replay,
            // because the session was just re-created in onConnectSuccess. Every other queued
            // message is resent through its own net, with its original callback when it has one.
            if (mMsgList[i].Msg.Cmd == "/sgame_center/center_login/login"
                || mMsgList[i].Msg.Cmd == "/sgame_center/single_cross_pvp/get_run_info"
                || mMsgList[i].Msg.Cmd == "/sgame/single_cross_pvp/join_queue"
                || mMsgList[i].Msg.Cmd == "/sgame_center/single_cross_pvp/get_fight_cmd"
                || mMsgList[i].Msg.Cmd == "/sgame_center/center_login/login"
                || mMsgList[i].Msg.Cmd == "/sgame_center/single_cross_choice_fight/get_run_info"
                || mMsgList[i].Msg.Cmd == "/sgame/single_cross_choice_fight/join_queue"
                || mMsgList[i].Msg.Cmd == "/sgame_center/single_cross_choice_fight/get_fight_cmd")
                continue;

            Log.l("Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort);
            mMsgList[i].Net.IsReconnectSending = true;
            if (mMsgList[i].Callback == null)
                mMsgList[i].Net.Access(mMsgList[i].Msg);
            else
                mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback);

        }
    }
    override public void closeAndReconnect()
    {
        Log.l("PVPNet closeAndReconnect");
        // Drops every queued message except the "/sgame_center/single_cross_pvp/load" request.
        // That request is kept for replay, with its net's IsReconnectSending cleared.
        // AccessMsgCount is then zeroed before the base class closes and reconnects.
        mMsgList.RemoveAll((MsgPackageInfo item) =>
        {
            bool flag = item.Msg.Cmd != "/sgame_center/single_cross_pvp/load";
            if (!flag) item.Net.IsReconnectSending = false;
            return flag;
        });
        AccessMsgCount = 0;
        base.closeAndReconnect();
    }

    public void closeAndExit()
    {
        // The exit runs only after the player confirms the failed-reconnect message box. It
        // destroys the session, closes the mode's battle view, routes the main UI to the mode's
        // view and exits the scene. For other scene types it does nothing.
        mView.MessageBox(Lang.get("Exit"), Lang.get("FailReconnect"), () =>
        {
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP)
            {
                GameNetBase.getNet<GalaxyRTPVPNet>().DestoryPVPConn(null);
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
                BattleSceneManager.inst.ExitScene(true);
            }
            else if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP)
            {
                GameNetBase.getNet<ThreeWorldNet>().DestoryPvPScene(null);
                GlobalEvent.dispatch(eEventName.TwBattleViewClose);
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEvent = eEventName.ThreeWorldShow;
                BattleSceneManager.inst.ExitScene(true);
            }
        });
    }

    protected override void onReceiveMsgTimeout(ErlKVMessage msg, Connect conn)
    {
        // Releases the fight-start lock before the ownership check, so the release happens even
        // for another handler's timeout.
        if (checkWaitFight() > 0)
            BaseView.LockUI(this + "-> OnBeginBattleFightStart____onReceiveMsgTimeout", false, "", 0);
        if (!IsMineConn(conn)) return;

        // Without a battle scene, the pending count is cleared and the connection closed, with no
        // reconnect.
        if (BattleSceneManager.inst.Scene == null)
        {
            AccessMsgCount = 0;
            ConnectManager.manager().closeConnect(mIp, mPort);
            GlobalEvent.dispatch(eEventName.TwEnemyEscapeHaHa);

            return;
        }
        // Acts only when no reconnect is under way. An NPC battle ends at once with the same
        // teardown as CheckDisconnectNpcExitBattle. A human battle pauses and asks the player, and
        // reconnects only on confirm.
        if (ReconnectCount == 0)
        {
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.GalaxyRTPVP && GalaxyRTPVPModel.Inst.CurrentOpponen.IsNpc)
            {
                GameNetBase.getNet<GalaxyRTPVPNet>().DestoryPVPConn(null);

                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
                GlobalEvent.dispatch(eEventName.GalaxyRTPVPBattleClose);
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEvent = eEventName.GalaxyRTPVPShow;
                BattleSceneManager.inst.ExitScene(true);
            }
            else if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.ThreeWorldPVP && ThreeWorldModel.inst.CurrentOpponen.IsNpc)
            {
                GameNetBase.getNet<ThreeWorldNet>().DestoryPvPScene(null);

                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxyRTPVP_netdown_battle_error"));
                GlobalEvent.dispatch(eEventName.BattleUIClose);
                MainUIController.onDispatchEventNoShowMainUI = true;
                MainUIController.onShowedDispatchEvent = eEventName.ThreeWorldShow;
                BattleSceneManager.inst.ExitScene(true);
            }
            else
            {
                mView.PauseBattle(true);
                mView.SetLoadingShow(false);
                mView.MessageBox(Lang.get("tips_reConect"), Lang.get("NetworkTimeout"), () =>
                {
                    closeAndReconnect();
                });
            }
        }
    }

    protected override void onConnectFail(object[] args)
    {
        // The fight-start lock is released before the base class handles the failure.
        if (checkWaitFight() > 0)
            BaseView.LockUI(this + "-> OnBeginBattleFightStart____onConnectFail", false, "", 0);
        base.onConnectFail(args);
    }

    /// <summary>
    /// Returns the seconds until the fight starts on the visible battle view, checking
    /// GalaxyRTPVPBattleView first. The value goes negative once the start time has passed, and is
    /// 0 when neither view is shown.
    /// </summary>
    private int checkWaitFight()
    {
        if (BaseView.isShow<GalaxyRTPVPBattleView>())
            return (int)(BaseView.getView<GalaxyRTPVPBattleView>().WaitStartFightTime - STime.getNowUnixTime());
        else if (BaseView.isShow<BattleView>())
            return (int)(BaseView.getView<BattleView>().WaitStartFightTime - STime.getNowUnixTime());
        else
            return 0;
    }
}
