/*
 * Tracks the requests sent over one server connection and drives reconnection for them. The
 * constructor subscribes to the global network events, and each handler drops events whose
 * connection fails IsMineConn against the ip and port taken from the first ConnectStart. Accessed
 * messages are kept in mMsgList until their reply arrives, and AccessMsgCount counts outstanding
 * replies so the loading mask can hide. On disconnect or failure it prompts through
 * GameNetTipsView and calls closeAndReconnect. A later success outside the login screen re-runs
 * the login Access, then replays the pending messages through SendReconnectData and dispatches
 * Reconnect once the list empties. Dispose must be called to undo the subscriptions.
 */
using System;
using System.Collections.Generic;

public class GameNetHandler
{
    /// <summary>
    /// One pending request: the message, the net object that sent it and its optional reply
    /// callback, kept so the same request can be resent after a reconnect.
    /// </summary>
    public struct MsgPackageInfo
    {
        public ErlKVMessage Msg;
        public GameNetBase Net;
        public CallBack<ErlKVMessage> Callback;
    }
    /// <summary>
    /// Replies still awaited. onAccessMsg raises it, onReceiveMsg lowers it, and onConnectSuccess
    /// resets it to mMsgList.Count; the loading mask hides when it reaches zero or below.
    /// </summary>
    public int AccessMsgCount = 0;
    protected List<MsgPackageInfo> mMsgList;
    protected GameNetTipsView mView;
    protected string mIp;
    protected int mPort;
    /// <summary>
    /// Reconnect attempts so far. onDisconnect sets it to 1 only from 0, the retry prompts add one,
    /// and a successful connect resets it to 0; at 4 or more a failure sends the player to the
    /// login screen instead of offering a retry.
    /// </summary>
    public int ReconnectCount = 0;
    /// <summary>
    /// True from the start of the replay until the last replayed reply removes the final entry from
    /// mMsgList.
    /// </summary>
    protected bool mIsReconnectDataSending = false;
    /// <summary>
    /// True while the login Access after a reconnect is pending, so further success events are
    /// ignored until it completes.
    /// </summary>
    protected bool mIsReconnectLogining = false;

    public int ConnectStatus { get { return ConnectManager.manager().getConnectStatus(mIp, mPort); } }

    public GameNetHandler()
    {
        Log.l("GameNetHandler Create");
        mView = BaseView.getView<GameNetTipsView>();
        GlobalEvent.add(eYKNetEvent.Disconnect, onDisconnect);
        GlobalEvent.add(eYKNetEvent.ConnectStart, onConnectStart);
        GlobalEvent.add(eYKNetEvent.ConnectFail, onConnectFail);
        GlobalEvent.add(eYKNetEvent.ConnectSuccessComplete, onConnectSuccess);
        GlobalEvent.add(eYKNetEvent.ReceiveGlobalMsg, onReceiveGlobalMsg);
        GlobalEvent.add(eYKNetEvent.AccessMsg, onAccessMsg);
        GlobalEvent.add(eYKNetEvent.SendMsg, onSendMsg);
        GlobalEvent.add(eYKNetEvent.ReceiveMsg, onReceiveMsg);
        // The timeout is registered through GlobalNet rather than GlobalEvent, so Dispose removes
        // it the same way.
        GlobalNet.addEvent("r_timeOut", onReceiveMsgTimeout);
        mMsgList = new List<MsgPackageInfo>();
    }
    protected virtual void onReceiveMsgTimeout(ErlKVMessage msg, Connect conn)
    {
        if (!IsMineConn(conn)) return;
        // Prompts only when no reconnect is under way; confirming treats the timeout as a
        // disconnect of this connection.
        if (ReconnectCount == 0)
        {
            mView.PauseBattle(true);
            mView.SetLoadingShow(false);
            mView.MessageBox(Lang.get("tips_reConect"), Lang.get("NetworkTimeout"), () =>
            {
                // A Connect passed here becomes the single element of onDisconnect's params array;
                // a null conn is treated as this handler's own connection.
                onDisconnect(conn);
            });
        }
    }
    protected virtual void onConnectStart(object[] args)
    {
        ErlConnect _conn = (ErlConnect)args[0];
        string _ip = (string)args[1];
        int _port = (int)args[2];
        // The first ConnectStart fixes this handler's endpoint; later starts for any other ip or
        // port return before touching the flags or the mask.
        if (mIp == null)
        {
            mIp = _ip;
            mPort = _port;
        }
        else
        {
            if (mIp != _ip || mPort != _port) return;
        }
        mIsReconnectLogining = false;
        mView.SetLoadingShow(true);
        Log.l("server " + _ip + ":" + _port + " connect start");
    }
    protected virtual void onConnectFail(object[] args)
    {
        ErlConnect _conn = (ErlConnect)args[0];
        if (!IsMineConn(_conn)) return;
        Log.l("onConnectFail", ReconnectCount);
        mIsReconnectLogining = false;
        mView.SetLoadingShow(false);
        // For example, after four retries ReconnectCount is 4 and the player is sent to login.
        // Otherwise a non-negative count reaches the retry branch, whose button adds one before
        // reconnecting.
        if (ReconnectCount >= 4 || BaseView.isShow<LoginView>())
        {
            mView.MessageBox(Lang.get("ScriptLang_262"), Lang.get("NetworkAnomaly"), () =>
            {
                mView.ReleaseAndShowLogin(false);
            });
        }
        else if (ReconnectCount >= 0)
        {
            mView.MessageBox(Lang.get("tips_reConect"), Lang.get("NetworkAnomaly"), () =>
            {
                ReconnectCount++;
                closeAndReconnect();
            });
        }
    }
    protected virtual void onConnectSuccess(object[] args)
    {
        ErlConnect _conn = (ErlConnect)args[0];
        // Skipped while a re-login Access is already pending, so a duplicate success event cannot
        // start a second login.
        if (mIsReconnectLogining || !IsMineConn(_conn)) return;
        if (!GameStoryManager.s_instance.IsPlayStory)
        {
            mView.PauseBattle(false);
        }
        Log.l("onConnectSuccess[" + _conn.LocalAddress + ":" + _conn.LocalPort + "]", ReconnectCount);
        // On the login screen nothing is replayed. Elsewhere AccessMsgCount is preset to the list
        // size, because replayed messages have IsReconnectSending set and are neither counted nor
        // re-added by onAccessMsg.
        if (!BaseView.isShow<LoginView>())
        {
            AccessMsgCount = mMsgList.Count;
            mIsReconnectLogining = true;
            GameNetBase.getNet<LoginNet>().Access((bool a) =>
            {
                mIsReconnectLogining = false;
                mView.SetLoadingShow(false);
                mIsReconnectDataSending = true;
                LoginModel.inst.IsLogined = true;
                Log.l("server " + mIp + ":" + mPort + " reconnect success");
                SendReconnectData();
            }, 1);
        }
        // Reset as soon as the connection succeeds, before the login Access callback runs.
        ReconnectCount = 0;
    }
    protected virtual void onDisconnect(params object[] args)
    {
        // args is null only when the method is called with an explicit null; then no connection
        // check is made.
        if (args != null)
        {
            ErlConnect _conn = (ErlConnect)args[0];
            if (_conn != null && !IsMineConn(_conn)) return;
        }
        Log.l("onDisconnect", ReconnectCount, mIp + ":" + mPort);
        mIsReconnectLogining = false;
        if (BaseView.isShow<LoginView>())
        {
            mView.MessageBox(Lang.get("ScriptLang_262"), Lang.get("NetworkAnomaly"), () =>
            {
                mView.ReleaseAndShowLogin(false);
            });
        }
        else
        {
            mView.PauseBattle(true);
            // Only the first disconnect starts an automatic reconnect. While ReconnectCount is
            // nonzero, further disconnects only pause the battle and leave retries to the prompts.
            if (ReconnectCount == 0)
            {
                ReconnectCount = 1;
                mView.SetLoadingShow(true);
                closeAndReconnect();
            }
        }
    }
    protected virtual void onReceiveGlobalMsg(object[] args)
    {
        ErlKVMessage _msg = (ErlKVMessage)args[0];
        Connect _conn = (Connect)args[1];
        if (!IsMineConn(_conn)) return;
        // These commands are excluded from the global-message log.
        if (_msg.Cmd != "r_timeOut" && _msg.Cmd != "center_single_cross_pvp_cmd" && _msg.Cmd != "choice_fight_cmd" && _msg.Cmd != "center_cross_arena_cmd")
        {
            if (Log.LogEnableType == Log.eLogEnableType.All)
                Log.l("ReceiveGlobalMsg[", _msg.Cmd, "]", _msg.getLogStr(), mIp + ":" + mPort);
        }

    }
    protected virtual void onAccessMsg(object[] args)
    {
        ErlKVMessage _msg = (ErlKVMessage)args[0];
        GameNetBase _net = (GameNetBase)args[1];
        Connect _conn = args[2] as Connect;
        object[] _args = (object[])args[3];
        // The reply callback, when given, is the first of the extra arguments.
        CallBack<ErlKVMessage> _callback = (_args.Length > 0) ? (CallBack<ErlKVMessage>)_args[0] : null;
        if (!IsMineConn(_conn)) return;
        // Replayed messages are already in mMsgList, so skipping them here keeps the list free of
        // duplicates and the count unchanged.
        if (!_net.IsReconnectSending)
        {
            if (Log.LogEnableType == Log.eLogEnableType.All)
                Log.l("Access Msg", _msg.getLogStr(), mIp + ":" + mPort);
            AccessMsgCount++;
            mMsgList.Add(new MsgPackageInfo() { Msg = _msg, Net = _net, Callback = _callback });
        }
        // The mask shows for any message whose net asks for it, replayed ones included.
        if (_net.WaitShowMask) mView.SetLoadingShow(true);
    }
    protected virtual void onSendMsg(object[] args)
    {
        ErlKVMessage _msg = (ErlKVMessage)args[0];
        GameNetBase _net = (GameNetBase)args[1];
        Connect _conn = (Connect)args[2];
        if (!IsMineConn(_conn)) return;
        if (Log.LogEnableType == Log.eLogEnableType.All)
            Log.l("Send Msg", _msg.getLogStr(), mIp + ":" + mPort);
    }
    protected virtual void onReceiveMsg(object[] args)
    {
        ErlKVMessage _msg = (ErlKVMessage)args[0];
        GameNetBase _net = (GameNetBase)args[1];
        Connect _conn = (Connect)args[2];
        if (!IsMineConn(_conn)) return;
        // The reply is matched by its sendMsgCmd value, which names the request it answers, not by
        // its own Cmd.
        string _cmd = _msg.getValue("sendMsgCmd").getValueString();
        if (Log.LogEnableType == Log.eLogEnableType.All)
            Log.l("ReceiveMsg[" + _cmd + "]", _msg.getLogStr(), mIp + ":" + mPort);
        AccessMsgCount--;
        if (AccessMsgCount <= 0)
        {
            mView.SetLoadingShow(false);
        }
        // Only the first entry with the same net and command is removed, so two pending identical
        // requests are cleared one per reply in send order.
        for (int i = 0; i < mMsgList.Count; i++)
        {
            if (mMsgList[i].Net == _net && mMsgList[i].Msg.Cmd == _cmd)
            {
                mMsgList[i].Net.IsReconnectSending = false;
                mMsgList.RemoveAt(i);
                break;
            }
        }
        // The Reconnect event fires once, when a reply empties the list during a replay.
        if (mIsReconnectDataSending && mMsgList.Count <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
        }
        GameNetTipsView.ReceiveTipsHandler(_msg);
    }
    protected virtual void SendReconnectData()
    {
        int _msgCount = mMsgList.Count;
        Log.l("reconnect send data", _msgCount,mIp+":"+mPort);
        // With nothing pending, Reconnect is dispatched at once instead of waiting for replies.
        if (_msgCount <= 0)
        {
            mIsReconnectDataSending = false;
            GlobalEvent.dispatch(eYKNetEvent.Reconnect);
        }
        else
        {
            for (int i = 0; i < _msgCount; i++)
            {
                if (Log.LogEnableType == Log.eLogEnableType.All)
                    Log.l("Reconnect Access Msg", mMsgList[i].Msg.getLogStr(), mIp + ":" + mPort);
                // Set before Access so onAccessMsg recognises the resend and does not add it to
                // mMsgList again.
                mMsgList[i].Net.IsReconnectSending = true;
                if (mMsgList[i].Callback == null)
                    mMsgList[i].Net.Access(mMsgList[i].Msg);
                else
                    mMsgList[i].Net.Access(mMsgList[i].Msg, mMsgList[i].Callback);
            }
        }
    }
    public virtual void closeAndReconnect()
    {
        // Marks the player logged out, closes the connection and then requests a new one for the
        // same endpoint; the resulting ConnectStart and success events drive the rest.
        LoginModel.inst.IsLogined = false;
        ConnectManager.manager().closeConnect(mIp, mPort);
        ConnectManager.manager().getInstance(mIp, mPort, null);
    }
    public virtual bool IsMineConn(Connect conn)
    {
        // A null connection counts as this handler's own; && binds tighter than ||, so the
        // endpoint check applies only to a non-null connection.
        return conn == null || conn.LocalAddress == mIp && conn.LocalPort == mPort;
    }
    public virtual void Release()
    {
        // Drops all pending requests; AccessMsgCount is left as it is.
        mMsgList.Clear();
    }

    public void Dispose()
    {
        Log.l("GameNetHandler Dispose");
        GlobalEvent.remove(eYKNetEvent.Disconnect, onDisconnect);
        GlobalEvent.remove(eYKNetEvent.ConnectStart, onConnectStart);
        GlobalEvent.remove(eYKNetEvent.ConnectFail, onConnectFail);
        GlobalEvent.remove(eYKNetEvent.ConnectSuccessComplete, onConnectSuccess);
        GlobalEvent.remove(eYKNetEvent.ReceiveGlobalMsg, onReceiveGlobalMsg);
        GlobalEvent.remove(eYKNetEvent.AccessMsg, onAccessMsg);
        GlobalEvent.remove(eYKNetEvent.SendMsg, onSendMsg);
        GlobalEvent.remove(eYKNetEvent.ReceiveMsg, onReceiveMsg);
        GlobalNet.removeEvent("r_timeOut", onReceiveMsgTimeout);
        // Release runs after the unsubscriptions, and the view reference is cleared so later
        // callbacks cannot reach it through this object.
        Release();
        mView = null;
        //release pvp NetHanderl
        SummitPVPNet.Inst.NetHandler = null;
    }
};
