/// <summary>
/// Handles connection events for the summit PVP network on top of the base network handler. A
/// failed connect before login disposes the handler and announces the close. A disconnect closes
/// the connection outside battle and starts a reconnect inside one. A reconnect during battle that
/// follows a login logs into the center server again, then replays queued messages through
/// SendReconnectData. mIsReconnectLogining blocks repeated success handling while that login is
/// pending. closeAndReconnect keeps only the queued load messages, and a timeout either closes the
/// connection or asks the player to reconnect.
/// </summary>
public class SummitNetHandler : GameNetHandler
{
    protected override void onConnectFail(object[] args)
    {
        // Once logged in, failure handling is left to the base class; before login, the loading
        // display is hidden, the handler is disposed and two events report the failure.
        if (SummitPVPNet.Inst.IsLogined)
            base.onConnectFail(args);
        else
        {
            mView.SetLoadingShow(false);
            Dispose();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_netConnectFailed"));
            GlobalEvent.dispatch(eEventName.SummitPVPnetClose);
        }
    }

    protected override void onDisconnect(params object[] args)
    {
        // A null args skips the ownership check, while a disconnect on another handler's
        // connection is ignored.
        if (args != null)
        {
            ErlConnect conn = (ErlConnect)args[0];
            if (conn != null && !IsMineConn(conn))
                return;
        }

        Log.l(new object[] { "onDisconnect", ReconnectCount, mIp + ":" + mPort });

        mIsReconnectLogining = false;
        //说明连接到单服了
        if (BattleSceneManager.inst.Scene == null)
        {
            ConnectManager.manager().closeConnect(mIp, mPort);
        }
        else
        {
            // Setting ReconnectCount to 1 keeps onReceiveMsgTimeout from opening its reconnect
            // prompt while this retry runs.
            ReconnectCount = 1;
            mView.SetLoadingShow(true);
            closeAndReconnect();
        }
    }

    protected override void onConnectSuccess(object[] args)
    {
        ErlConnect conn = (ErlConnect)args[0];
        // A success is ignored while a re-login is pending or when it belongs to another
        // connection.
        if (mIsReconnectLogining || !IsMineConn(conn))
            return;

        mView.PauseBattle(false);
        Log.l(new object[] { "onConnectSuccess[" + conn.LocalAddress + ":" + conn.LocalPort + "]", ReconnectCount });

        if (BattleSceneManager.inst.Scene != null)
        {
            if (SummitPVPNet.Inst.IsLogined)
            {
                // IsLogined stays false until the center server accepts the new login. The
                // callback marks replay as running before SendReconnectData resends the queue.
                SummitPVPNet.Inst.IsLogined = false;
                AccessMsgCount = mMsgList.Count;
                mIsReconnectLogining = true;
                SummitPVPNet.Inst.ConnectCenterServer(
                    delegate()
                    {
                        SummitPVPNet.Inst.IsLogined = true;
                        mIsReconnectLogining = false;
                        mView.SetLoadingShow(false);
                        mIsReconnectDataSending = true;
                        Log.l(new object[] { "server " + mIp + ":" + mPort + " reconnect success" });
                        SendReconnectData();
                    }, null, 1);//战斗中先不显示了断开战斗的提示
            }
        }

        // Reached for every handled success, so the timeout prompt can appear again.
        ReconnectCount = 0;
    }

    protected override void SendReconnectData()
    {
        int msgCount = mMsgList.Count;
        Log.l(new object[] { "reconnect send data", msgCount, mIp + ":" + mPort });
        //没有要发送的数据，就不发送规则信息等
        if (msgCount > 0)
        {
            for (int i = 0; i < msgCount; ++i)
            {
                // These three commands are skipped; every other queued message is sent again to
                // this handler's address with IsReconnectSending set on its net.
                if (mMsgList[i].Msg.Cmd == "/sgame_center/center_login/login" || mMsgList[i].Msg.Cmd == "/sgame_center/center_cross_arena_port/get_run_info"
                    || mMsgList[i].Msg.Cmd == "/sgame_center/center_cross_arena_port/get_fight_cmd")
                    continue;

                Log.l(new object[] { "Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort });
                mMsgList[i].Net.IsReconnectSending = true;
                mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback, mIp, mPort);
            }
        }
        else
        {
            // With nothing queued, replay ends at once and the Reconnect event is dispatched.
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
        }
    }

    public override void closeAndReconnect()
    {
        Log.l(new object[] { "PVPNet closeAndReconnect" });

        // RemoveAll drops every message whose command is not the load command; the load messages
        // that stay have IsReconnectSending cleared before the base reconnect.
        mMsgList.RemoveAll(delegate(MsgPackageInfo item)
        {
            bool flag = (item.Msg.Cmd != "/sgame_center/center_cross_arena_port/load");
            if (!flag)
                item.Net.IsReconnectSending = false;

            return flag;
        });

        AccessMsgCount = 0;

        base.closeAndReconnect();
    }

    public void closeAndExit()
    {
        mView.MessageBox(
            Lang.get("Exit"),
            Lang.get("FailReconnect"),
            delegate()
            {
                // Only the two summit PVP scene types act on the confirm: the center server is
                // closed, the main UI flags are set for SummitPVPNetShow, and the scene exits.
                if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetMult || BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SummitPVPNetSolo)
                {
                    SummitPVPNet.Inst.CloseCenterServer();
                    MainUIController.onDispatchEventNoShowMainUI = true;
					MainUIController.onShowedDispatchEvent = eEventName.SummitPVPNetShow;
                    BattleSceneManager.inst.ExitScene(true);
                }
            });
    }

    protected override void onReceiveMsgTimeout(ErlKVMessage msg, Connect conn)
    {
        // Both LockUI calls run before the connection check, so they also happen on timeouts for
        // another handler's connection.
        if(checkWaitFight() > 0 )
        {
            BaseView.LockUI(this + "-> OnBeginBattleFightStart____onReceiveMsgTimeout", false, "", 0f);
            BaseView.LockUI(this, false, "BattleViewPVPNet", 0f);  
        }
        if (!IsMineConn(conn))
            return;

        if (BattleSceneManager.inst.Scene == null)
        {
            AccessMsgCount = 0;
            ConnectManager.manager().closeConnect(mIp, mPort);
        }
        else if (ReconnectCount == 0)
        {
            // The prompt opens only when no retry is counted; the battle is paused, and confirming
            // calls closeAndReconnect.
            mView.PauseBattle(true);
            mView.SetLoadingShow(false);

            mView.MessageBox(
               Lang.get("tips_reConect"),
               Lang.get("NetworkTimeout"),
               delegate()
               {
                   closeAndReconnect();
               }
            );
        }
    }
    private int checkWaitFight()
    {
        // Returns the seconds left until the battle view's fight start, truncated to int. It is
        // zero when the battle view is not shown and negative once that time has passed.
        if (BaseView.isShow<BattleView>())
            return (int)(BaseView.getView<BattleView>().WaitStartFightTime - STime.getNowUnixTime());

        return 0;
    }
}
