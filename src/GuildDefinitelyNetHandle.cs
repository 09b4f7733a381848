/*
 * Handles reconnects for the GuildDefinitely connection. Disconnect and closeAndReconnect defer to
 * GameNetHandler. After a reconnect, onConnectSuccess logs into the game center again through
 * GuildDefinitelyNet.CreateGDConn, but only if the model records a prior login. The login callback
 * then has SendReconnectData resend every queued message to this handler's address.
 */
using UnityEngine;

public class GuildDefinitelyNetHandle : GameNetHandler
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
        // The login flag stays false from here until the CreateGDConn callback sets it back to
        // true. AccessMsgCount takes the current queue length before the login starts.
        if (GuildDefinitelyModel.inst.IsGameCenterLogined)
        {
            GuildDefinitelyModel.inst.IsGameCenterLogined = false;
            AccessMsgCount = mMsgList.Count;
            mIsReconnectLogining = true;
            GameNetBase.getNet<GuildDefinitelyNet>().CreateGDConn(() =>
            {

                GuildDefinitelyModel.inst.IsGameCenterLogined = true;
                mIsReconnectLogining = false;
                mView.SetLoadingShow(false);
                mIsReconnectDataSending = true;
                Log.l("server " + mIp + ":" + mPort + " reconnect success");
                SendReconnectData();
            }, 1);
        }

        ReconnectCount = 0;
    }

    protected override void SendReconnectData()
    {
        int count = mMsgList.Count;
        Log.l("reconnect send data", count, mIp + ":" + mPort);

        if (count <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
            return;
        }

        // No command is skipped here; each message is sent to mIp and mPort explicitly, with its
        // net marked IsReconnectSending first.
        for (int i = 0; i < count; ++i)
        {
            Log.l("Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort);
            mMsgList[i].Net.IsReconnectSending = true;
            mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback, mIp, mPort);
        }
    }
}
