/*
 * Base for game config rows that adds the VECTOR, VECTORARR and JSON column types to field parsing
 * and converts string cells to int, enum, float, Vector3 or string in Get<T>.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 游戏配置数据基类
public class GameConfigData : ConfigData
{
    protected override void exConverFieldValue(string fieldType, string v, out object o)
    {
        // The base conversion runs first, and only these three cases overwrite its result.
        base.exConverFieldValue(fieldType, v, out o);
        switch (fieldType)
        {
            case "VECTOR":
                // Underscores become minus signs before parsing, so negative coordinates can be
                // written with '_'.
                v = v.Replace('_', '-');
                o = Utils.StrToVector3(v);
                break;
            case "VECTORARR":
                if (string.IsNullOrEmpty(v)) o = new Vector3[] { };
                else
                {
                    v = v.Replace('_', '-');
                    // Vectors in an array cell are separated by '+', and an empty cell gives an
                    // empty array rather than null.
                    o = Array.ConvertAll<string, Vector3>(v.Split('+'), (a) =>
                    {
                        return Utils.StrToVector3(a);
                    });
                }
                break;
            case "JSON":
                if (string.IsNullOrEmpty(v))
                    o = null;
                else
                    o = MiniJSON.Json.Decode(v);
                break;
        }
    }

    protected void ParseError(int i, Exception err, string name, string[] fieldType, List<string> fieldName, string[] data, Type t)
    {
        Log.error(t.FullName + " Config Error ", err.Message, "\n", name, fieldName[i], fieldType[i], data[i], "\n", err.StackTrace);
    }

    public override T Get<T>(string key)
    {
        object o = null;
        if (typeof(T) == typeof(System.Int32) || typeof(T).IsSubclassOf(typeof(System.Enum)))
        {
            // An enum T is read as an int, and the final (T)o cast works because a boxed int
            // unboxes to an enum whose underlying type is int.
            o = Utils.StrToInt(Get(key));
        }
        else if (typeof(T) == typeof(System.Single))
        {
            o = Utils.StrToFloat(Get(key));
        }
        else if (typeof(T) == typeof(Vector3))
        {
            o = Utils.StrToVector3(Get(key));
        }
        else if (typeof(T) == typeof(string))
        {
            o = Get(key);
        }

        // Any other T leaves o null, which gives null for a reference type and throws when unboxed
        // to a value type.
        return (T)o;
    }
}
