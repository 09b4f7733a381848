/*
 * Converts protocol values to and from bytes in the Erlang external term format, which
 * ErlKVMessage uses for each message body. encode writes the version byte and then hands the value
 * tree to write, which recurses into tuple and list items. decode checks the version byte and
 * walks the buffer with read, passing one position index by ref so each nested call continues
 * where the previous one stopped. The class holds no state between calls; the only fixed data is
 * the tag constants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Erlang external term format (version byte 131), big-endian. Mapping:
/// ErlByte = SMALL_INTEGER_EXT, ErlInt = INTEGER_EXT, ErlLong = SMALL_BIG_EXT,
/// ErlAtom = SMALL_ATOM_UTF8_EXT (ATOM_EXT/ATOM_UTF8_EXT also read), ErlString = STRING_EXT (UTF-8),
/// ErlArray = SMALL/LARGE_TUPLE_EXT, ErlList = LIST_EXT, ErlNullList = NIL_EXT, ErlByteArray = BINARY_EXT.
/// </summary>
public static class ErlCodec
{
    public const byte VERSION = 131;
    const byte SMALL_INTEGER_EXT = 97, INTEGER_EXT = 98, ATOM_EXT = 100, SMALL_TUPLE_EXT = 104,
        LARGE_TUPLE_EXT = 105, NIL_EXT = 106, STRING_EXT = 107, LIST_EXT = 108, BINARY_EXT = 109,
        SMALL_BIG_EXT = 110, LARGE_BIG_EXT = 111, ATOM_UTF8_EXT = 118, SMALL_ATOM_UTF8_EXT = 119;

    public static byte[] encode(ErlType value)
    {
        MemoryStream ms = new MemoryStream();
        ms.WriteByte(VERSION);
        write(ms, value);
        return ms.ToArray();
    }

    public static ErlType decode(byte[] data)
    {
        int pos = 0;
        // Input not led by the version byte is rejected with FormatException before any term is
        // read.
        if (data[pos] != VERSION) throw new FormatException("erl term: bad version " + data[pos]);
        pos++;
        return read(data, ref pos);
    }

    static void write(MemoryStream ms, ErlType v)
    {
        // A null value, for example a tuple slot left empty by ErlArray(int count), goes on the
        // wire as the atom undefined.
        if (v == null) { writeAtom(ms, "undefined"); return; }
        // ErlByte derives from ErlInt, so it must be tested before ErlInt or it would be written
        // as a 4-byte INTEGER_EXT.
        if (v is ErlByte) { ms.WriteByte(SMALL_INTEGER_EXT); ms.WriteByte((byte)((ErlByte)v).Value); return; }
        // The cast to uint keeps the two's-complement bits, so -1 is written as FF FF FF FF and
        // readU32 turns it back into -1.
        if (v is ErlInt) { ms.WriteByte(INTEGER_EXT); writeU32(ms, (uint)((ErlInt)v).Value); return; }
        if (v is ErlLong)
        {
            long l = ((ErlLong)v).Value;
            // Writing -(l + 1) + 1 instead of -l keeps long.MinValue from overflowing: for l = -5
            // the magnitude is 4 + 1 = 5, and for long.MinValue it is 2^63.
            ulong mag = l < 0 ? (ulong)(-(l + 1)) + 1 : (ulong)l;
            List<byte> digits = new List<byte>();
            // Digits go out least significant first, so 300 is written as 2C 01 with count 2 and
            // sign byte 0, and 0 is written with count 0.
            while (mag != 0) { digits.Add((byte)(mag & 0xFF)); mag >>= 8; }
            ms.WriteByte(SMALL_BIG_EXT);
            ms.WriteByte((byte)digits.Count);
            ms.WriteByte((byte)(l < 0 ? 1 : 0));
            foreach (byte d in digits) ms.WriteByte(d);
            return;
        }
        // ErlAtom derives from ErlString, so this test has to come before the string branch or
        // atoms would be written as strings.
        if (v is ErlAtom) { writeAtom(ms, ((ErlAtom)v).Value); return; }
        if (v is ErlString)
        {
            byte[] b = Encoding.UTF8.GetBytes(((ErlString)v).Value);
            ms.WriteByte(STRING_EXT);
            writeU16(ms, b.Length);
            ms.Write(b, 0, b.Length);
            return;
        }
        // ErlNullList derives from ErlList, so it is matched first. An empty ErlList is also
        // written as NIL_EXT and therefore decodes as ErlNullList.
        if (v is ErlNullList) { ms.WriteByte(NIL_EXT); return; }
        if (v is ErlList)
        {
            ErlType[] items = ((ErlList)v).Value;
            if (items.Length == 0) { ms.WriteByte(NIL_EXT); return; }
            ms.WriteByte(LIST_EXT);
            writeU32(ms, (uint)items.Length);
            foreach (ErlType e in items) write(ms, e);
            ms.WriteByte(NIL_EXT);
            return;
        }
        if (v is ErlArray)
        {
            ErlType[] items = ((ErlArray)v).Value;
            // Tuples with fewer than 256 items fit the one-byte count of SMALL_TUPLE_EXT; larger
            // ones take the four-byte count.
            if (items.Length < 256) { ms.WriteByte(SMALL_TUPLE_EXT); ms.WriteByte((byte)items.Length); }
            else { ms.WriteByte(LARGE_TUPLE_EXT); writeU32(ms, (uint)items.Length); }
            foreach (ErlType e in items) write(ms, e);
            return;
        }
        if (v is ErlByteArray)
        {
            byte[] b = ((ErlByteArray)v).getBytes();
            ms.WriteByte(BINARY_EXT);
            writeU32(ms, (uint)b.Length);
            ms.Write(b, 0, b.Length);
            return;
        }
        throw new ArgumentException("erl term: cannot encode " + v.GetType().Name);
    }

    static void writeAtom(MemoryStream ms, string s)
    {
        byte[] b = Encoding.UTF8.GetBytes(s);
        // The limit is counted in UTF-8 bytes, not characters, so a short atom made of multi-byte
        // characters can still need ATOM_UTF8_EXT.
        if (b.Length < 256) { ms.WriteByte(SMALL_ATOM_UTF8_EXT); ms.WriteByte((byte)b.Length); }
        else { ms.WriteByte(ATOM_UTF8_EXT); writeU16(ms, b.Length); }
        ms.Write(b, 0, b.Length);
    }

    static void writeU16(MemoryStream ms, int n)
    {
        ms.WriteByte((byte)(n >> 8));
        ms.WriteByte((byte)n);
    }

    static void writeU32(MemoryStream ms, uint n)
    {
        ms.WriteByte((byte)(n >> 24));
        ms.WriteByte((byte)(n >> 16));
        ms.WriteByte((byte)(n >> 8));
        ms.WriteByte((byte)n);
    }

    static int readU16(byte[] d, ref int p)
    {
        int n = (d[p] << 8) | d[p + 1];
        p += 2;
        return n;
    }

    static int readU32(byte[] d, ref int p)
    {
        int n = (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3];
        p += 4;
        return n;
    }

    static string readText(byte[] d, ref int p, int len)
    {
        string s = Encoding.UTF8.GetString(d, p, len);
        p += len;
        return s;
    }

    static ErlType read(byte[] d, ref int p)
    {
        byte tag = d[p++];
        switch (tag)
        {
            case SMALL_INTEGER_EXT:
                return new ErlByte(d[p++]);
            case INTEGER_EXT:
                return new ErlInt(readU32(d, ref p));
            case SMALL_BIG_EXT:
            case LARGE_BIG_EXT:
            {
                int n = tag == SMALL_BIG_EXT ? d[p++] : readU32(d, ref p);
                bool neg = d[p++] != 0;
                ulong mag = 0;
                for (int i = 0; i < n; i++)
                {
                    // Only the first eight digit bytes feed the 64-bit magnitude; p still moves
                    // past any further digits so the next term is read from the right place.
                    if (i < 8) mag |= (ulong)d[p] << (8 * i);
                    p++;
                }
                return new ErlLong(neg ? -(long)mag : (long)mag);
            }
            case ATOM_EXT:
            case ATOM_UTF8_EXT:
                // ATOM_EXT text is decoded as UTF-8 too, which reads plain ASCII atoms the same
                // way.
                return new ErlAtom(readText(d, ref p, readU16(d, ref p)));
            case SMALL_ATOM_UTF8_EXT:
                return new ErlAtom(readText(d, ref p, d[p++]));
            case STRING_EXT:
                return new ErlString(readText(d, ref p, readU16(d, ref p)));
            case NIL_EXT:
                return new ErlNullList();
            case LIST_EXT:
            {
                int n = readU32(d, ref p);
                ErlType[] items = new ErlType[n];
                for (int i = 0; i < n; i++) items[i] = read(d, ref p);
                // The list tail is read to move past it and then dropped, so only the items are
                // kept.
                read(d, ref p); // tail, [] for a proper list
                return new ErlList(items);
            }
            case SMALL_TUPLE_EXT:
            case LARGE_TUPLE_EXT:
            {
                int n = tag == SMALL_TUPLE_EXT ? d[p++] : readU32(d, ref p);
                ErlType[] items = new ErlType[n];
                for (int i = 0; i < n; i++) items[i] = read(d, ref p);
                return new ErlArray(items);
            }
            case BINARY_EXT:
            {
                int n = readU32(d, ref p);
                byte[] b = new byte[n];
                Buffer.BlockCopy(d, p, b, 0, n);
                p += n;
                return new ErlByteArray(b);
            }
        }
        // Any tag not handled above, such as a float or a map, ends the decode with
        // FormatException.
        throw new FormatException("erl term: unsupported tag " + tag);
    }
}
