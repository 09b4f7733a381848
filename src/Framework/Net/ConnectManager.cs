using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one ErlConnect per ip:port, sends requests, matches replies to them by request id and
/// hands everything else to DataAccess.defaultHandle. All callbacks and eYKNetEvent events run on
/// the main thread from update(), which the component added by init(GameObject) calls each frame.
/// A request with no reply after TimeOut seconds raises a synthesised "r_timeOut" push.
/// </summary>
public class ConnectManager
{
    public const int STATUS_OPEN = 0;
    public const int STATUS_NONE = 1;
    public const int STATUS_BROKEN = 2;

    /// <summary> Seconds a request may wait for its reply before r_timeOut is pushed. </summary>
    public static float TimeOut = 15f;

    private static ConnectManager sInst;
    private readonly Dictionary<string, ErlConnect> mConnects = new Dictionary<string, ErlConnect>();
    private readonly Queue<Action> mPosted = new Queue<Action>();
    private readonly HashSet<string> mOpened = new HashSet<string>();
    private int mNextId = 1;

    public static ConnectManager manager()
    {
        if (sInst == null) sInst = new ConnectManager();
        return sInst;
    }

    public void init(GameObject go)
    {
        if (go.GetComponent<ConnectManagerPump>() == null) go.AddComponent<ConnectManagerPump>();
    }

    private static string key(string ip, int port)
    {
        return ip + ":" + port;
    }

    private ErlConnect find(string ip, int port)
    {
        ErlConnect c;
        if (ip == null || !mConnects.TryGetValue(key(ip, port), out c)) return null;
        return c;
    }

    public int getConnectStatus(string ip, int port)
    {
        ErlConnect c = find(ip, port);
        return c == null ? STATUS_NONE : c.Status;
    }

    /// <summary>
    /// Opens (or reuses) the link to ip:port. callBack runs once the link is open; at once when it
    /// already is.
    /// </summary>
    public ErlConnect getInstance(string ip, int port, CallBackHandle callBack)
    {
        ErlConnect c = find(ip, port);
        if (c != null && c.Status == STATUS_OPEN)
        {
            if (callBack != null) callBack();
            return c;
        }
        if (c != null && c.Status == STATUS_BROKEN && !c.Dropped)
        {
            if (callBack != null) c.OnOpen.Add(callBack);
            return c;
        }
        if (c != null) c.close();
        c = new ErlConnect(ip, port);
        mConnects[key(ip, port)] = c;
        if (callBack != null) c.OnOpen.Add(callBack);
        GlobalEvent.dispatch(eYKNetEvent.ConnectStart, c, ip, port);
        c.open();
        return c;
    }

    public void closeConnect(string ip, int port)
    {
        ErlConnect c = find(ip, port);
        if (c == null) return;
        mConnects.Remove(key(ip, port));
        c.close();
    }

    public void closeAllConnects()
    {
        foreach (ErlConnect c in mConnects.Values) c.close();
        mConnects.Clear();
        mOpened.Clear();
    }

    /// <summary>
    /// Sends msg on the link to ip:port. The reply goes to receive(conn, reply, [callBack]);
    /// GameNetBase.Receive passes it on to callBack or Read.
    /// </summary>
    public void sendMessage(GameNetBase net, string ip, int port, ErlKVMessage msg, ReceiveFun receive = null, CallBack<ErlKVMessage> callBack = null)
    {
        ErlConnect c = find(ip, port);
        if (c == null) c = getInstance(ip, port, null);
        GlobalEvent.dispatch(eYKNetEvent.AccessMsg, msg, net, c, new object[] { callBack });
        // The same message object is not sent twice while it still waits on this link.
        foreach (ErlConnect.Request p in c.Pending.Values) if (p.Msg == msg) return;
        foreach (ErlConnect.Request p in c.Queue) if (p.Msg == msg) return;
        ErlConnect.Request req = new ErlConnect.Request { Msg = msg, Net = net, Receive = receive, Callback = callBack };
        if (c.Status == STATUS_OPEN)
        {
            send(c, req);
        }
        else if (!mOpened.Contains(key(ip, port)) || (net != null && net.ReconnectAutoAccessList != null && net.ReconnectAutoAccessList.Contains(msg.Cmd)))
        {
            // Before the first open everything waits for the link. On a re-connect only the net's
            // listed routes wait; the others stay with the net handler, which resends them after
            // the re-login.
            c.Queue.Add(req);
        }
    }

    private void send(ErlConnect c, ErlConnect.Request req)
    {
        req.Msg.Id = mNextId++;
        req.SentAt = DateTime.UtcNow;
        c.Pending[req.Msg.Id] = req;
        try
        {
            c.send(req.Msg);
        }
        catch (Exception e)
        {
            c.Pending.Remove(req.Msg.Id);
            onConnectLost(c, e.Message);
            return;
        }
        GlobalEvent.dispatch(eYKNetEvent.SendMsg, req.Msg, req.Net, c);
    }

    /// <summary> Runs posted socket results and checks reply timeouts. Called once per frame. </summary>
    public void update()
    {
        while (true)
        {
            Action a;
            lock (mPosted)
            {
                if (mPosted.Count == 0) break;
                a = mPosted.Dequeue();
            }
            a();
        }
        DateTime now = DateTime.UtcNow;
        List<ErlConnect.Request> late = null;
        List<ErlConnect> owners = null;
        foreach (ErlConnect c in mConnects.Values)
        {
            foreach (ErlConnect.Request r in c.Pending.Values)
            {
                if (r.TimedOut || (now - r.SentAt).TotalSeconds < TimeOut) continue;
                r.TimedOut = true;
                if (late == null) { late = new List<ErlConnect.Request>(); owners = new List<ErlConnect>(); }
                late.Add(r);
                owners.Add(c);
            }
        }
        if (late == null) return;
        for (int i = 0; i < late.Count; i++)
        {
            ErlKVMessage push = new ErlKVMessage("r_timeOut");
            push.addValue("sendMsgCmd", new ErlString(late[i].Msg.Cmd));
            deliverPush(owners[i], push);
        }
    }

    internal void post(Action a)
    {
        lock (mPosted) mPosted.Enqueue(a);
    }

    private bool isCurrent(ErlConnect c)
    {
        return find(c.LocalAddress, c.LocalPort) == c;
    }

    internal void onConnectOpen(ErlConnect c)
    {
        if (!isCurrent(c)) return;
        c.Status = STATUS_OPEN;
        mOpened.Add(key(c.LocalAddress, c.LocalPort));
        Log.l("connect success " + key(c.LocalAddress, c.LocalPort));
        List<ErlConnect.Request> queued = new List<ErlConnect.Request>(c.Queue);
        c.Queue.Clear();
        foreach (ErlConnect.Request r in queued) send(c, r);
        GlobalEvent.dispatch(eYKNetEvent.ConnectSuccessComplete, c);
        List<CallBackHandle> calls = new List<CallBackHandle>(c.OnOpen);
        c.OnOpen.Clear();
        foreach (CallBackHandle cb in calls) cb();
    }

    internal void onConnectFail(ErlConnect c, string reason)
    {
        if (!isCurrent(c)) return;
        Log.warning("connect fail " + key(c.LocalAddress, c.LocalPort), reason);
        c.Dropped = true;
        c.OnOpen.Clear();
        GlobalEvent.dispatch(eYKNetEvent.ConnectFail, c);
    }

    internal void onConnectLost(ErlConnect c, string reason)
    {
        if (!isCurrent(c) || c.Dropped) return;
        Log.warning("disconnect " + key(c.LocalAddress, c.LocalPort), reason);
        c.Dropped = true;
        c.Status = STATUS_BROKEN;
        c.Pending.Clear();
        GlobalEvent.dispatch(eYKNetEvent.Disconnect, c);
    }

    internal void onMessage(ErlConnect c, ErlKVMessage msg)
    {
        if (!isCurrent(c)) return;
        ErlConnect.Request req;
        if (msg.Id != 0 && c.Pending.TryGetValue(msg.Id, out req))
        {
            c.Pending.Remove(msg.Id);
            GlobalEvent.dispatch(eYKNetEvent.ReceiveMsg, msg, req.Net, c);
            if (req.Receive != null) req.Receive(c, msg, new object[] { req.Callback });
            else if (req.Callback != null) req.Callback(msg);
            return;
        }
        deliverPush(c, msg);
    }

    private void deliverPush(ErlConnect c, ErlKVMessage msg)
    {
        ReceiveFun handle = DataAccess.getInstance().defaultHandle;
        if (handle != null) handle(c, msg, null);
    }
}

/// <summary> Pumps ConnectManager on the main thread. </summary>
public class ConnectManagerPump : MonoBehaviour
{
    void Update()
    {
        ConnectManager.manager().update();
    }
}
