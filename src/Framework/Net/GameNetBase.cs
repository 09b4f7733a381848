using System;
using System.Collections.Generic;

/// <summary>
/// Base of the feature Net classes: one cached instance per type (getNet), requests sent to the
/// game server at Ip:Port unless an address is given. A reply goes to the callback passed with
/// the request, or to Read when there is none.
/// </summary>
public class GameNetBase
{
    public static string Ip;
    public static int Port;

    private static readonly Dictionary<Type, GameNetBase> sNets = new Dictionary<Type, GameNetBase>();

    /// <summary> Routes this net lets wait for a dropped link to come back (see ConnectManager.sendMessage). </summary>
    public HashSet<string> ReconnectAutoAccessList = new HashSet<string>();
    /// <summary> Set by the net handlers while they resend pending requests after a reconnect. </summary>
    public bool IsReconnectSending = false;
    /// <summary> Whether a request of this net shows the waiting mask. </summary>
    public bool WaitShowMask = true;

    public static T getNet<T>() where T : GameNetBase
    {
        return (T)getNet(typeof(T));
    }

    public static GameNetBase getNet(Type type)
    {
        GameNetBase net;
        if (!sNets.TryGetValue(type, out net))
        {
            net = (GameNetBase)Activator.CreateInstance(type, true);
            sNets[type] = net;
        }
        return net;
    }

    /// <summary> Drops every cached net, so the next getNet builds a fresh one (game reset). </summary>
    public static void Dispose()
    {
        sNets.Clear();
    }

    public void Access(ErlKVMessage msg)
    {
        Access(msg, null, Ip, Port);
    }

    public void Access(ErlKVMessage msg, CallBack<ErlKVMessage> callBack)
    {
        Access(msg, callBack, Ip, Port);
    }

    public void Access(ErlKVMessage msg, CallBack<ErlKVMessage> callBack, string ip, int port)
    {
        ConnectManager.manager().sendMessage(this, ip, port, msg, Receive, callBack);
    }

    /// <summary> Reply entry (a ReceiveFun): args[0] is the request's callback or null. </summary>
    public void Receive(Connect c, object obj, object[] args)
    {
        ErlKVMessage msg = (ErlKVMessage)obj;
        CallBack<ErlKVMessage> callBack = (args != null && args.Length > 0) ? args[0] as CallBack<ErlKVMessage> : null;
        if (callBack != null) callBack(msg);
        else Read(msg);
    }

    public virtual void Read(ErlKVMessage msg)
    {
    }
}
