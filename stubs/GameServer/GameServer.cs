// Stand-in for the game server (no game rules). Listens on 127.0.0.1, decodes each request frame
// (4-byte big-endian length + KV message in the external term format, see src/Framework/Net) and
// answers its route with the reply written for it in ReplyDir: <route>.txt (or <route>.<field>=<value>.txt
// for the requests with that field value; <route>.after=<earlier route, '/' as '.'>.txt when, of the routes its
// after= variants name, that one is the one its connection sent last since this route's last request: a fight's
// result that carries no sid follows the fight that started it) holds Erlang term text that becomes the reply's
// "msg" under Cmd "r_ok" (<reply file without .txt>+<key>.txt beside it: another key of the reply); a route without a
// file gets Cmd "r_err". A reply names what its request named with $field
// (see fill).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

public class GameServer
{
    public const int DefaultPort = 18801;

    /// <summary> Folder of reply files: ReplyDir/sgame/user_login.txt answers "/sgame/user_login". </summary>
    public string ReplyDir = FindDefaultReplyDir();
    /// <summary> The port listened on (the real one when Start was given 0): the first Start's. </summary>
    public int Port { get; private set; }
    /// <summary> The port of the battle server that the cross-server replies name (127.0.0.1 too): Start it beside Port. </summary>
    public const int BattlePort = 18802;
    /// <summary> Every request received, as ErlKVMessage.getLogStr() text, in arrival order. </summary>
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
    public bool Verbose;

    private readonly List<TcpListener> mListeners = new List<TcpListener>();
    private readonly List<Stream> mClients = new List<Stream>(); // the one that sent the last request last

    /// <summary> Listens on port; a second call listens on another port too, with the same replies and requests. </summary>
    public void Start(int port)
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        lock (mListeners)
        {
            if (mListeners.Count == 0) Port = ((IPEndPoint)l.LocalEndpoint).Port;
            mListeners.Add(l);
        }
        Thread t = new Thread(() => acceptLoop(l)) { IsBackground = true, Name = "GameServer accept" };
        t.Start();
    }

    public void Stop()
    {
        lock (mListeners)
        {
            foreach (TcpListener l in mListeners) l.Stop();
            mListeners.Clear();
        }
        lock (mClients)
        {
            foreach (Stream s in mClients) s.Close();
            mClients.Clear();
        }
    }

    /// <summary>
    /// Sends a push once, on the connection that sent the last request (the request that triggers it;
    /// the client's game-server and center-server links each get their own pushes): Cmd = cmd,
    /// "msg" = the term, then any extra key/term-text pairs.
    /// </summary>
    public void Push(string cmd, string termText, params string[] extraKeyTermPairs)
    {
        ErlKVMessage msg = new ErlKVMessage(cmd);
        msg.addValue("msg", ErlTermText.Parse(termText));
        for (int i = 0; i + 1 < extraKeyTermPairs.Length; i += 2)
            msg.addValue(extraKeyTermPairs[i], ErlTermText.Parse(extraKeyTermPairs[i + 1]));
        Stream last;
        lock (mClients) last = mClients.Count == 0 ? null : mClients[mClients.Count - 1];
        if (last != null) { send(last, msg); System.Threading.Interlocked.Increment(ref Pushes); }
    }

    /// <summary> Pushes sent so far. </summary>
    public int Pushes;

    /// <summary> The reply for one request (also usable without a socket); earlier: the routes its connection sent before, in order. </summary>
    public ErlKVMessage Answer(ErlKVMessage request, IList<string> earlier = null)
    {
        string route = Path.Combine(ReplyDir, request.Cmd.TrimStart('/'));
        string file = route + ".txt";
        // A route that several screens read in other layouts: <route>.<field>=<value>.txt answers the requests
        // whose field has that value (the first such file of the request's fields), before <route>.txt.
        for (int i = 0; i < request.Key.Count; i++)
        {
            ErlType v = request.Value[i] as ErlType;
            string keyed = v == null ? null : route + "." + request.Key[i] + "=" + v.getValueString() + ".txt";
            if (keyed != null && keyed.IndexOfAny(new[] { '"', '[', '{', '\n' }) < 0 && File.Exists(keyed)) { file = keyed; break; }
        }
        // A request that carries a field its route's other requests lack (the board fight's heroes, whichever they are):
        // <route>.<field>.txt answers it, after the <field>=<value> variants.
        for (int i = 0; file == route + ".txt" && i < request.Key.Count; i++)
        {
            string carried = route + "." + request.Key[i] + ".txt";
            if (File.Exists(carried)) file = carried;
        }
        // A request that names nothing that tells it apart (a fight's result with no sid): <route>.after=<route>.txt for the
        // route, of those its after= variants name, that this connection sent last since this route's last request.
        string[] afters = file != route + ".txt" || earlier == null || !Directory.Exists(Path.GetDirectoryName(route)) ? new string[0]
            : Directory.GetFiles(Path.GetDirectoryName(route), Path.GetFileName(route) + ".after=*.txt").Select(Path.GetFileName).ToArray();
        for (int i = (earlier?.Count ?? 0) - 1; afters.Length > 0 && i >= 0 && earlier[i] != request.Cmd; i--)
        {
            string after = Path.GetFileName(route) + ".after=" + earlier[i].TrimStart('/').Replace('/', '.') + ".txt";
            if (afters.Contains(after)) { file = route + after.Substring(Path.GetFileName(route).Length); break; }
        }
        ErlKVMessage reply;
        if (File.Exists(file))
        {
            reply = new ErlKVMessage("r_ok");
            reply.addValue("sendMsgCmd", new ErlString(request.Cmd));
            Func<string, string> field = name =>
            {
                int i = request.Key.IndexOf(name);
                return i < 0 ? "" : (request.Value[i] as ErlType)?.getValueString() ?? "";
            };
            reply.addValue("msg", fill(ErlTermText.Parse(File.ReadAllText(file)), field));
            // A reply's other keys beside "msg": <reply file without .txt>+<key>.txt holds that key's term.
            string stem = Path.GetFileNameWithoutExtension(file) + "+";
            foreach (string extra in Directory.GetFiles(Path.GetDirectoryName(file), stem + "*.txt"))
                reply.addValue(Path.GetFileNameWithoutExtension(extra).Substring(stem.Length), fill(ErlTermText.Parse(File.ReadAllText(extra)), field));
        }
        else
        {
            reply = new ErlKVMessage("r_err");
            reply.addValue("sendMsgCmd", new ErlString(request.Cmd));
            reply.addValue("msg", new ErlString("no_reply"));
        }
        reply.Id = request.Id;
        return reply;
    }

    /// <summary>
    /// Where a reply names what its request named: "$field" in a string of the reply becomes the text of the
    /// request's field ("" when the request has none), "$field.N" its Nth part of those that commas or semicolons separate. A list of one element that names a field (in its string,
    /// or in the strings of its tuples, not of a list it holds) holds that element once for each part of the field
    /// that commas or semicolons (a lineup's teams) separate, "$field" there being the part: ["$first"] for first "101,102" is ["101","102"];
    /// such a list alone in a list is a list a team (the parts that semicolons separate) of that team's parts. A bare
    /// $field (the atom '$field') is the field's text as an integer: $fight_over for fight_over "0" is 0.
    /// </summary>
    private static ErlType fill(ErlType t, Func<string, string> field)
    {
        if (t is ErlAtom && ((ErlAtom)t).Value.StartsWith("$"))
            return ErlTermText.Integer(long.Parse(field(((ErlAtom)t).Value.Substring(1))));
        if (t is ErlString && !(t is ErlAtom))
            return new ErlString(Regex.Replace(((ErlString)t).Value, @"\$(\w+)(?:\.(\d+))?", m => !m.Groups[2].Success ? field(m.Groups[1].Value)
                : field(m.Groups[1].Value).Split(',', ';').ElementAtOrDefault(int.Parse(m.Groups[2].Value) - 1) ?? "")); // "$array.2" for "1,103": "103"
        ErlArray a = t as ErlArray;
        if (a == null || t is ErlNullList) return t;
        ErlList inner = a is ErlList && a.Value.Length == 1 ? a.Value[0] as ErlList : null;
        string teams = inner != null && inner.Value.Length == 1 ? named(inner.Value[0]) : null;
        ErlType[] lists = teams == null ? null : field(teams).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(team => fill(inner, name => name == teams ? team : field(name))).ToArray(); // [["$array"]] for "101,102;103": [["101","102"],["103"]]
        if (lists != null) return lists.Length == 0 ? new ErlNullList() : (ErlType)new ErlList(lists);
        string each = a is ErlList && a.Value.Length == 1 ? named(a.Value[0]) : null;
        if (each == null)
        {
            ErlType[] v = a.Value.Select(e => fill(e, field)).ToArray();
            return a is ErlList ? new ErlList(v) : new ErlArray(v);
        }
        ErlType[] parts = field(each).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(part => fill(a.Value[0], name => name == each ? part : field(name))).ToArray();
        return parts.Length == 0 ? new ErlNullList() : (ErlType)new ErlList(parts);
    }

    /// <summary> The first field that a string, or a tuple's strings (not in its lists), name; null for none. </summary>
    private static string named(ErlType t)
    {
        if (t is ErlString && !(t is ErlAtom))
        {
            Match m = Regex.Match(((ErlString)t).Value, @"\$(\w+)\b(?!\.\d)"); // not "$field.N"
            return m.Success ? m.Groups[1].Value : null;
        }
        if (!(t is ErlArray) || t is ErlList) return null;
        return ((ErlArray)t).Value.Select(named).FirstOrDefault(n => n != null);
    }

    private void acceptLoop(TcpListener l)
    {
        try
        {
            while (true)
            {
                TcpClient c = l.AcceptTcpClient();
                c.NoDelay = true;
                Stream s = c.GetStream();
                lock (mClients) mClients.Add(s);
                Thread t = new Thread(() => serve(s)) { IsBackground = true, Name = "GameServer client" };
                t.Start();
            }
        }
        catch (Exception) { }
    }

    private void serve(Stream s)
    {
        List<string> sent = new List<string>(); // this connection's routes, in order
        try
        {
            while (true)
            {
                ErlKVMessage req = ErlKVMessage.readFrame(s);
                string log = req.getLogStr();
                lock (mClients) { mClients.Remove(s); mClients.Add(s); }
                Requests.Enqueue(log);
                ErlKVMessage reply = Answer(req, sent);
                sent.Add(req.Cmd);
                if (Verbose) Console.WriteLine("<< " + log + "\n>> " + reply.getLogStr());
                send(s, reply);
            }
        }
        catch (Exception e)
        {
            if (Verbose) Console.WriteLine("client gone: " + e.Message);
        }
        lock (mClients) mClients.Remove(s);
        s.Close();
    }

    private static void send(Stream s, ErlKVMessage msg)
    {
        byte[] frame = msg.toFrame();
        lock (s) s.Write(frame, 0, frame.Length);
    }

    /// <summary> GAME_SERVER_REPLIES, else stubs/GameServer/replies above the current or program folder, else ./replies next to the program. </summary>
    public static string FindDefaultReplyDir()
    {
        string env = Environment.GetEnvironmentVariable("GAME_SERVER_REPLIES");
        if (!string.IsNullOrEmpty(env)) return env;
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "stubs", "GameServer", "replies");
                if (Directory.Exists(p)) return p;
            }
        }
        return Path.Combine(AppContext.BaseDirectory, "replies");
    }

    /// <summary>
    /// Usage: GameServer [port[,port...]] [replyDir]. Port defaults to env GAME_SERVER_PORT, else 18801.
    /// Stdin lines "push &lt;cmd&gt; &lt;term text&gt;" send a push; "quit" stops.
    /// </summary>
    public static int Main(string[] args)
    {
        string ports = DefaultPort.ToString();
        string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (args.Length > 0) ports = args[0];
        else if (!string.IsNullOrEmpty(env)) ports = env;
        GameServer server = new GameServer { Verbose = true };
        if (args.Length > 1) server.ReplyDir = args[1];
        foreach (string port in ports.Split(',')) server.Start(int.Parse(port));
        Console.WriteLine("GameServer on 127.0.0.1:" + ports + ", replies in " + server.ReplyDir);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit") { server.Stop(); return 0; }
            string[] parts = line.Split(new[] { ' ' }, 3);
            if (parts.Length == 3 && parts[0] == "push")
            {
                try { server.Push(parts[1], parts[2]); }
                catch (Exception e) { Console.WriteLine("push failed: " + e.Message); }
            }
        }
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
