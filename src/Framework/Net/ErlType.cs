using System.Collections.Generic;
using System.Text;

/// <summary>
/// A value of the server protocol. Each subclass maps onto one Erlang term kind (see ErlCodec).
/// getValueString gives the plain value for scalars and Erlang term text for containers.
/// </summary>
public abstract class ErlType
{
    public abstract string getValueString();

    public T As<T>() where T : ErlType
    {
        return this as T;
    }

    /// <summary> Erlang term text of the value, as used in logs and reply files. </summary>
    public virtual string toTermText()
    {
        return getValueString();
    }

    public override string ToString()
    {
        return toTermText();
    }

    internal static string Quote(string s, char q = '"')
    {
        return q + s.Replace("\\", "\\\\").Replace(q.ToString(), "\\" + q) + q;
    }

    /// <summary>A character of an atom written without quotes (the term text parser reads the same ones).</summary>
    internal static bool IsAtomChar(char c)
    {
        return char.IsLetterOrDigit(c) || c == '_' || c == '@';
    }
}

/// <summary> Tuple {A, B, ...}. </summary>
public class ErlArray : ErlType
{
    public ErlType[] Value;

    public ErlArray()
    {
        Value = new ErlType[0];
    }

    public ErlArray(int count)
    {
        Value = new ErlType[count];
    }

    public ErlArray(ErlType[] value)
    {
        Value = value ?? new ErlType[0];
    }

    protected virtual string Open { get { return "{"; } }
    protected virtual string Close { get { return "}"; } }

    public override string getValueString()
    {
        return toTermText();
    }

    public override string toTermText()
    {
        StringBuilder sb = new StringBuilder(Open);
        for (int i = 0; i < Value.Length; i++)
        {
            if (i > 0) sb.Append(',');
            sb.Append(Value[i] == null ? "undefined" : Value[i].toTermText());
        }
        return sb.Append(Close).ToString();
    }
}

/// <summary> List [A, B, ...]. Read like a tuple by position, so it derives from ErlArray. </summary>
public class ErlList : ErlArray
{
    public ErlList() { }
    public ErlList(ErlType[] value) : base(value) { }
    protected override string Open { get { return "["; } }
    protected override string Close { get { return "]"; } }
}

/// <summary> The empty list [] (also what an empty Erlang string is). </summary>
public class ErlNullList : ErlList
{
}

/// <summary> String, sent as STRING_EXT (UTF-8 bytes). </summary>
public class ErlString : ErlType
{
    public string Value;

    public ErlString()
    {
        Value = "";
    }

    public ErlString(string value)
    {
        Value = value ?? "";
    }

    public override string getValueString()
    {
        return Value;
    }

    public override string toTermText()
    {
        return Quote(Value);
    }
}

/// <summary> Atom such as ok or login_ok. Derives from ErlString so tag checks through ErlString still see it. </summary>
public class ErlAtom : ErlString
{
    public ErlAtom(string value) : base(value) { }

    public override string toTermText()
    {
        bool plain = Value.Length > 0 && char.IsLower(Value[0]);
        foreach (char c in Value) if (!IsAtomChar(c)) plain = false;
        return plain ? Value : Quote(Value, '\'');
    }
}

/// <summary> 32-bit integer (INTEGER_EXT). </summary>
public class ErlInt : ErlType
{
    public int Value;

    public ErlInt(int value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return Value.ToString();
    }
}

/// <summary> Integer 0..255 (SMALL_INTEGER_EXT). Usable as an ErlInt. </summary>
public class ErlByte : ErlInt
{
    public ErlByte(int value) : base(value & 0xFF) { }
}

/// <summary> 64-bit integer (SMALL_BIG_EXT). </summary>
public class ErlLong : ErlType
{
    public long Value;

    public ErlLong() { }

    public ErlLong(long value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return Value.ToString();
    }
}
