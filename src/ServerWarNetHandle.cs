/// <summary>
/// Handles reconnects for the server-war connection, following the same pattern as the
/// GuildDefinitely handler. Disconnect and closeAndReconnect defer to GameNetHandler.
/// onConnectSuccess calls ServerWarNet.LoginCenter again when ServerWarModel records a game-center
/// login, and the login callback replays the message queue through SendReconnectData.
/// </summary>
public class ServerWarNetHandle : GameNetHandler
{

    protected override void onDisconnect(params object[] args)
    {
        base.onDisconnect(args);
    }


    override public void closeAndReconnect()
    {
        base.closeAndReconnect();
    }

    protected override void onConnectSuccess(object[] args)
    {
        ErlConnect conn = (ErlConnect)(args[0]);
        if (mIsReconnectLogining || !IsMineConn(conn))
            return;
        mView.PauseBattle(false);
        Log.l("onConnectSuccess[" + conn.LocalAddress + ":" + conn.LocalPort + "]", ReconnectCount);
        ServerWarModel MODEL = ServerWarModel.inst;
        // The login flag is cleared while LoginCenter runs and set back only in its callback.
        // AccessMsgCount takes the queue length, and ReconnectCount is reset at once without
        // waiting for the login.
        if (MODEL.IsGameCenterLogined)
        {
            MODEL.IsGameCenterLogined = false;
            AccessMsgCount = mMsgList.Count;
            mIsReconnectLogining = true;
            GameNetBase.getNet<ServerWarNet>().LoginCenter(1, () =>
            {
                MODEL.IsGameCenterLogined = true;
                mIsReconnectLogining = false;
                mView.SetLoadingShow(false);
                mIsReconnectDataSending = true;
                Log.l("server " + mIp + ":" + mPort + " reconnect success");
                SendReconnectData();
            });
        }

        ReconnectCount = 0;
    }

    protected override void SendReconnectData()
    {
        int count = mMsgList.Count;
        Log.l("reconnect send data", count, mIp + ":" + mPort);

        // An empty queue ends the reconnect with the Reconnect event. Otherwise every message goes
        // back out to mIp and mPort with its callback, after its net is marked IsReconnectSending.
        if (count <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
            return;
        }

        for (int i = 0; i < count; ++i)
        {
            Log.l("Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort);
            mMsgList[i].Net.IsReconnectSending = true;
            mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback, mIp, mPort);
        }
    }
}
