using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// A link to one server address. LocalAddress/LocalPort hold the address it was opened for,
/// which is how handlers tell their own link apart (GameNetHandler.IsMineConn).
/// </summary>
public class Connect
{
    /// <summary> Set from the system config; opens the socket as IPv6 (dual mode). </summary>
    public static bool IsUseIPV6 = false;

    public string LocalAddress;
    public int LocalPort;
}

/// <summary>
/// TCP link carrying KV messages: each frame is a 4-byte big-endian length followed by the
/// message's byte form (ErlKVMessage.toBytes). Socket work runs on a background thread; every
/// result is posted to ConnectManager and handled on the main thread in ConnectManager.update.
/// </summary>
public class ErlConnect : Connect
{
    internal class Request
    {
        public ErlKVMessage Msg;
        public GameNetBase Net;
        public ReceiveFun Receive;
        public CallBack<ErlKVMessage> Callback;
        public DateTime SentAt;
        public bool TimedOut;
    }

    /// <summary> 0 open, 1 none, 2 connecting or dropped (ConnectManager.STATUS_*). </summary>
    internal int Status = ConnectManager.STATUS_BROKEN;
    /// <summary> Set once the connect failed or the open link was lost. </summary>
    internal bool Dropped;
    internal List<CallBackHandle> OnOpen = new List<CallBackHandle>();
    internal Dictionary<int, Request> Pending = new Dictionary<int, Request>();
    internal List<Request> Queue = new List<Request>();

    private TcpClient mClient;
    private Stream mStream;
    private bool mClosed;
    private readonly object mSendLock = new object();

    public ErlConnect(string ip, int port)
    {
        LocalAddress = ip;
        LocalPort = port;
    }

    internal void open()
    {
        Thread t = new Thread(run);
        t.IsBackground = true;
        t.Name = "ErlConnect " + LocalAddress + ":" + LocalPort;
        t.Start();
    }

    private void run()
    {
        ConnectManager mng = ConnectManager.manager();
        try
        {
            IPAddress addr;
            if (!IPAddress.TryParse(LocalAddress, out addr))
                addr = Dns.GetHostAddresses(LocalAddress)[0];
            TcpClient client;
            if (IsUseIPV6)
            {
                client = new TcpClient(AddressFamily.InterNetworkV6);
                client.Client.DualMode = true;
                if (addr.AddressFamily == AddressFamily.InterNetwork) addr = addr.MapToIPv6();
            }
            else
            {
                client = new TcpClient(addr.AddressFamily);
            }
            client.NoDelay = true;
            client.Connect(addr, LocalPort);
            lock (mSendLock)
            {
                if (mClosed) { client.Close(); return; }
                mClient = client;
                mStream = client.GetStream();
            }
        }
        catch (Exception e)
        {
            if (!mClosed) mng.post(() => mng.onConnectFail(this, e.Message));
            return;
        }
        mng.post(() => mng.onConnectOpen(this));
        try
        {
            while (true)
            {
                ErlKVMessage msg = ErlKVMessage.readFrame(mStream);
                mng.post(() => mng.onMessage(this, msg));
            }
        }
        catch (Exception e)
        {
            if (!mClosed) mng.post(() => mng.onConnectLost(this, e.Message));
        }
    }

    internal void send(ErlKVMessage msg)
    {
        byte[] frame = msg.toFrame();
        lock (mSendLock)
        {
            mStream.Write(frame, 0, frame.Length);
            mStream.Flush();
        }
    }

    internal void close()
    {
        lock (mSendLock)
        {
            mClosed = true;
            if (mClient != null) mClient.Close();
            mClient = null;
        }
        Status = ConnectManager.STATUS_NONE;
        Pending.Clear();
        Queue.Clear();
        OnOpen.Clear();
    }
}
