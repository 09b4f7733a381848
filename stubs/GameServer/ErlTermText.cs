// Stand-in for the game server: reads Erlang term text (the reply files) into the client's Erl types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Parses {tuples}, [lists], atoms (bare or 'quoted'), "strings", integers and
/// &lt;&lt;"binaries"&gt;&gt; / &lt;&lt;1,2,3&gt;&gt; / &lt;&lt;{a,term}&gt;&gt; (its external term format). A % starts a comment to
/// the end of the line. A bare $field is kept as the atom '$field', which the server fills with that request field as an integer.
/// </summary>
public static class ErlTermText
{
    public static ErlType Parse(string text)
    {
        int p = 0;
        ErlType t = value(text, ref p);
        skip(text, ref p);
        if (p < text.Length && text[p] == '.') { p++; skip(text, ref p); }
        if (p < text.Length) throw error(text, p, "trailing text");
        return t;
    }

    static FormatException error(string s, int p, string what)
    {
        return new FormatException("term text: " + what + " at " + p);
    }

    static void skip(string s, ref int p)
    {
        while (p < s.Length)
        {
            if (char.IsWhiteSpace(s[p])) p++;
            else if (s[p] == '%') { while (p < s.Length && s[p] != '\n') p++; }
            else break;
        }
    }

    static void expect(string s, ref int p, char c)
    {
        skip(s, ref p);
        if (p >= s.Length || s[p] != c) throw error(s, p, "expected '" + c + "'");
        p++;
    }

    static List<ErlType> items(string s, ref int p, char close)
    {
        List<ErlType> list = new List<ErlType>();
        skip(s, ref p);
        if (p < s.Length && s[p] == close) { p++; return list; }
        while (true)
        {
            list.Add(value(s, ref p));
            skip(s, ref p);
            if (p < s.Length && s[p] == ',') { p++; continue; }
            expect(s, ref p, close);
            return list;
        }
    }

    static ErlType value(string s, ref int p)
    {
        skip(s, ref p);
        if (p >= s.Length) throw error(s, p, "unexpected end");
        char c = s[p];
        if (c == '{') { p++; return new ErlArray(items(s, ref p, '}').ToArray()); }
        if (c == '[')
        {
            p++;
            List<ErlType> l = items(s, ref p, ']');
            return l.Count == 0 ? new ErlNullList() : (ErlType)new ErlList(l.ToArray());
        }
        if (c == '"') return new ErlString(quoted(s, ref p, '"'));
        if (c == '\'') return new ErlAtom(quoted(s, ref p, '\''));
        if (c == '<' && p + 1 < s.Length && s[p + 1] == '<') return binary(s, ref p);
        if (c == '-' || char.IsDigit(c))
        {
            int start = p++;
            while (p < s.Length && char.IsDigit(s[p])) p++;
            return Integer(long.Parse(s.Substring(start, p - start), CultureInfo.InvariantCulture));
        }
        if (char.IsLetter(c) || c == '$')
        {
            int start = p++;
            while (p < s.Length && ErlType.IsAtomChar(s[p])) p++;
            return new ErlAtom(s.Substring(start, p - start));
        }
        throw error(s, p, "unexpected '" + c + "'");
    }

    /// <summary> An integer as the wire sends it: ErlByte to 255, ErlInt, else ErlLong. </summary>
    public static ErlType Integer(long n)
    {
        if (n >= 0 && n <= 255) return new ErlByte((int)n);
        if (n >= int.MinValue && n <= int.MaxValue) return new ErlInt((int)n);
        return new ErlLong(n);
    }

    static string quoted(string s, ref int p, char q)
    {
        StringBuilder sb = new StringBuilder();
        p++;
        while (p < s.Length && s[p] != q)
        {
            if (s[p] == '\\' && p + 1 < s.Length)
            {
                p++;
                char e = s[p];
                sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
            }
            else sb.Append(s[p]);
            p++;
        }
        if (p >= s.Length) throw error(s, p, "unterminated " + q);
        p++;
        return sb.ToString();
    }

    static ErlType binary(string s, ref int p)
    {
        p += 2;
        List<byte> bytes = new List<byte>();
        skip(s, ref p);
        while (!(p + 1 < s.Length && s[p] == '>' && s[p + 1] == '>'))
        {
            ErlType part = value(s, ref p);
            if (part is ErlInt) bytes.Add((byte)((ErlInt)part).Value);
            else if (part is ErlArray) bytes.AddRange(ErlCodec.encode(part)); // a term: its external format (a packed message)
            else bytes.AddRange(Encoding.UTF8.GetBytes(part.getValueString()));
            skip(s, ref p);
            if (p < s.Length && s[p] == ',') { p++; skip(s, ref p); }
            if (p >= s.Length) throw error(s, p, "unterminated binary");
        }
        p += 2;
        return new ErlByteArray(bytes.ToArray());
    }
}
