// Stand-in for MiniJSON (Json.Decode/Encode); parsing is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects -> Dictionary<string,object>, arrays -> List<object>, integers -> long, other numbers -> double.
        // Text that is not JSON gives null.
        public static object Decode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
                    return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (var i in e.EnumerateArray()) l.Add(Convert(i));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    // Here a number that fits a long comes back as a long, and one with an
                    // exponent comes back as a double (1e5 gives 100000.0); MiniJSON only looks
                    // for a dot, so it gives the long 0 for 1e5.
                    if (e.TryGetInt64(out long n)) return n;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        static readonly JsonSerializerOptions Opts = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Encode(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object o)
        {
            switch (o)
            {
                case null: sb.Append("null"); break;
                case string s: sb.Append(JsonSerializer.Serialize(s, Opts)); break;
                case char c: sb.Append(JsonSerializer.Serialize(c.ToString(), Opts)); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case IDictionary dict:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry kv in dict)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Write(sb, kv.Key.ToString());
                        sb.Append(':');
                        Write(sb, kv.Value);
                    }
                    sb.Append('}');
                    break;
                case IList list:
                    sb.Append('[');
                    bool f = true;
                    foreach (var item in list)
                    {
                        if (!f) sb.Append(',');
                        f = false;
                        Write(sb, item);
                    }
                    sb.Append(']');
                    break;
                case float fl: sb.Append(fl.ToString("R", CultureInfo.InvariantCulture)); break;
                case double db: sb.Append(db.ToString("R", CultureInfo.InvariantCulture)); break;
                case decimal dc: sb.Append(dc.ToString(CultureInfo.InvariantCulture)); break;
                case IConvertible cv when o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong:
                    sb.Append(cv.ToString(CultureInfo.InvariantCulture)); break;
                default: Write(sb, o.ToString()); break;
            }
        }
    }
}
