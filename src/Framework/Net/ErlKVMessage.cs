using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// One protocol message: a route or push name (Cmd) and ordered key -> value pairs.
/// A request carries the route; a reply has Cmd r_ok / r_err / r_timeOut, the answered route
/// under "sendMsgCmd" and the payload under "msg"; a push has the push name as Cmd.
/// Byte form: term {Cmd, Id, [{Key, Value}, ...]} in the external term format (ErlCodec);
/// Id is the request number a reply echoes (0 for pushes).
/// </summary>
public class ErlKVMessage
{
    public string Cmd;
    public int Id;
    public List<string> Key = new List<string>();
    public List<object> Value = new List<object>();

    public ErlKVMessage(string cmd)
    {
        Cmd = cmd;
    }

    public void addValue(string key, ErlType value)
    {
        int i = Key.IndexOf(key);
        if (i >= 0)
        {
            Value[i] = value;
            return;
        }
        Key.Add(key);
        Value.Add(value);
    }

    public ErlType getValue(string key)
    {
        int i = Key.IndexOf(key);
        return i < 0 ? null : Value[i] as ErlType;
    }

    public ErlType toErlType()
    {
        ErlType[] pairs = new ErlType[Key.Count];
        for (int i = 0; i < Key.Count; i++)
            pairs[i] = new ErlArray(new ErlType[] { new ErlString(Key[i]), Value[i] as ErlType });
        return new ErlArray(new ErlType[] { new ErlString(Cmd), new ErlInt(Id), new ErlList(pairs) });
    }

    public byte[] toBytes()
    {
        return ErlCodec.encode(toErlType());
    }

    public static ErlKVMessage fromErlType(ErlType term)
    {
        ErlArray t = term as ErlArray;
        if (t == null || t.Value.Length < 3) throw new FormatException("kv message: not {Cmd, Id, Pairs}");
        ErlKVMessage msg = new ErlKVMessage(t.Value[0].getValueString());
        msg.Id = int.Parse(t.Value[1].getValueString());
        ErlArray pairs = (ErlArray)t.Value[2];
        for (int i = 0; i < pairs.Value.Length; i++)
        {
            ErlArray kv = (ErlArray)pairs.Value[i];
            msg.Key.Add(kv.Value[0].getValueString());
            msg.Value.Add(kv.Value[1]);
        }
        return msg;
    }

    public static ErlKVMessage fromBytes(byte[] data)
    {
        return fromErlType(ErlCodec.decode(data));
    }

    /// <summary>The message as it goes on the wire: a 4-byte big-endian length, then its bytes.</summary>
    public byte[] toFrame()
    {
        byte[] body = toBytes();
        byte[] frame = new byte[body.Length + 4];
        frame[0] = (byte)(body.Length >> 24);
        frame[1] = (byte)(body.Length >> 16);
        frame[2] = (byte)(body.Length >> 8);
        frame[3] = (byte)body.Length;
        Buffer.BlockCopy(body, 0, frame, 4, body.Length);
        return frame;
    }

    /// <summary>Reads one framed message; EndOfStreamException once the other end has closed.</summary>
    public static ErlKVMessage readFrame(Stream s)
    {
        byte[] head = readFully(s, new byte[4]);
        return fromBytes(readFully(s, new byte[(head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3]]));
    }

    static byte[] readFully(Stream s, byte[] buf)
    {
        for (int got = 0; got < buf.Length;)
        {
            int n = s.Read(buf, got, buf.Length - got);
            if (n <= 0) throw new EndOfStreamException("connection closed");
            got += n;
        }
        return buf;
    }

    public string getLogStr()
    {
        StringBuilder sb = new StringBuilder(Cmd).Append(" {");
        for (int i = 0; i < Key.Count; i++)
        {
            if (i > 0) sb.Append(", ");
            ErlType v = Value[i] as ErlType;
            sb.Append(Key[i]).Append(": ").Append(v == null ? "null" : v.toTermText());
        }
        return sb.Append('}').ToString();
    }

    public string toJsonString()
    {
        StringBuilder sb = new StringBuilder("{\"cmd\":");
        json(sb, new ErlString(Cmd));
        for (int i = 0; i < Key.Count; i++)
        {
            sb.Append(',');
            json(sb, new ErlString(Key[i]));
            sb.Append(':');
            json(sb, Value[i] as ErlType);
        }
        return sb.Append('}').ToString();
    }

    static void json(StringBuilder sb, ErlType v)
    {
        if (v == null) { sb.Append("null"); return; }
        if (v is ErlInt || v is ErlLong) { sb.Append(v.getValueString()); return; }
        if (v is ErlArray && !(v is ErlNullList))
        {
            ErlType[] items = ((ErlArray)v).Value;
            sb.Append('[');
            for (int i = 0; i < items.Length; i++)
            {
                if (i > 0) sb.Append(',');
                json(sb, items[i]);
            }
            sb.Append(']');
            return;
        }
        string s = v.getValueString();
        sb.Append('"');
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        sb.Append('"');
    }
}

/// <summary> Decodes a whole KV message from its byte form (packed battle logs inside binaries). </summary>
public static class LorbebexKVMsgUtils
{
    public static ErlKVMessage ParseMessage(byte[] data)
    {
        return ErlKVMessage.fromBytes(data);
    }
}
