/*
 * Serializes objects to JSON with MiniJSON by reflecting over their public instance fields and
 * storing every field value as a string, and rebuilds them by parsing those strings back according
 * to each field's type. ObjFormatAttribute tunes each field: IsCanEncode false leaves it out, and
 * IsComplexObj stores its value as a nested encoded object. Lists of objects are encoded item by
 * item into a JSON array of strings. Decode depends on the string forms Encode writes, so the two
 * must change together.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

//序列化某对象的格式化
public class ObjFormatAttribute : Attribute
{
    /// <summary>
    /// 此字段普通对象可以直接转换成字符串
    /// </summary>
    public bool IsCanEncode = true;
    /// <summary>
    /// 此字段是复杂对象,能不能更细的解析 (父级必须是CanEncode)
    /// </summary>
    public bool IsComplexObj = false;
}

//对象的序列化工具,暂时只支持object的序列化
public class ObjFormat
{
    /// <summary>
    /// Example: two items become a JSON array of two strings, each of them a JSON object, which
    /// DecodeList reads back by decoding each string.
    /// </summary>
    public static string EncodeList<T>(List<T> list)
    {
        string[] result = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
            result[i] = Encode(list[i]);
        return Json.Encode(result);
    }

    public static string Encode(object obj)
    {
        FieldInfo[] fis = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        for (int i = 0; i < fis.Length; i++)
        {
            var v = fis[i].GetValue(obj);
            // Null fields are left out, so on Decode those fields keep their constructor values.
            if (v == null)
                continue;
            var attrs = fis[i].GetCustomAttributes(typeof(ObjFormatAttribute), true);
            ObjFormatAttribute attr = null;
            if (attrs != null && attrs.Length > 0) attr = attrs[0] as ObjFormatAttribute;
            if (attr != null && !attr.IsCanEncode) continue;

            // Arrays and lists are stored as JSON text nested inside the outer JSON, so an int[]
            // {1, 2} becomes the string "[1,2]".
            if (v is Array || v is IList)
                dic.Add(fis[i].Name, Json.Encode(v));
            else if (attr == null || !attr.IsComplexObj)
                dic.Add(fis[i].Name, v is float ? ((float)v).ToString("R") : v is double ? ((double)v).ToString("R") : v.ToString());
            else
                dic.Add(fis[i].Name, Encode(v));
        }
        return Json.Encode(dic);
    }

    public static List<T> DecodeList<T>(string str)
    {
        // When the IsNullOrEmpty extension reports the input empty, an empty list comes back.
        // Otherwise each element must be a string as EncodeList writes it.
        if (str.IsNullOrEmpty()) return new List<T>();
        List<object> result = Json.Decode(str) as List<object>;
        return result.ConvertAll<T>(i => { return Decode<T>((string)i); });
    }

    public static T Decode<T>(string str)
    {
        if (str.IsNullOrEmpty()) return default(T);
        return (T)Decode(typeof(T), str);
    }

    public static object Decode(Type t, string str)
    {
        // Activator.CreateInstance needs a parameterless constructor on t, and fields absent from
        // the JSON keep the values it sets.
        object result = System.Activator.CreateInstance(t);
        Dictionary<string, object> dic = Json.Decode(str) as Dictionary<string, object>;
        foreach (var row in dic)
        {
            var fi = t.GetField(row.Key);
            // JSON keys without a matching public field are skipped.
            if (fi == null) continue;
            var attrs = fi.GetCustomAttributes(typeof(ObjFormatAttribute), true);
            ObjFormatAttribute attr = null;
            if (attrs != null && attrs.Length > 0) attr = attrs[0] as ObjFormatAttribute;
            // As in Encode, the attribute decides the path: a complex field's string is decoded
            // recursively as the field's own type.
            if (attr != null && attr.IsComplexObj)
            {
                fi.SetValue(result, Decode(fi.FieldType, (string)row.Value));
            }
            else
            {
                if (fi.FieldType.IsEnum)
                    fi.SetValue(result, Enum.Parse(fi.FieldType, (string)row.Value));
                else
                switch (Type.GetTypeCode(fi.FieldType))
                {
                    case TypeCode.String:
                        fi.SetValue(result, (string)row.Value);
                        break;
                    case TypeCode.Int32:
                        fi.SetValue(result, ((string)row.Value).ToInt());
                        break;
                    case TypeCode.Int64:
                        fi.SetValue(result, ((string)row.Value).ToLong());
                        break;
                    case TypeCode.Boolean:
                        // Matches the True or False that bool.ToString writes, ignoring case.
                        fi.SetValue(result, ((string)row.Value).ToUpperInvariant() == "TRUE");
                        break;
                    case TypeCode.Single:
                        fi.SetValue(result, ((string)row.Value).ToFloat());
                        break;
                    case TypeCode.Double:
                        fi.SetValue(result, ((string)row.Value).ToDouble());
                        break;
                    default:
                        // Array and List<> values are JSON arrays inside the string, and each
                        // element goes through ToString and then the matching parse, so "[1,2]"
                        // for an int[] gives the array {1, 2}. Element types not listed leave the
                        // field at its default without logging; only other field types reach the
                        // Not Support log.
                        if (fi.FieldType.IsArray)
                        {
                            //支持基本类型数组
                            if (fi.FieldType.GetElementType() == typeof(long))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToLong(); }).ToArray());
                            else if (fi.FieldType.GetElementType() == typeof(int))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToInt(); }).ToArray());
                            else if (fi.FieldType.GetElementType() == typeof(float))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToFloat(); }).ToArray());
                            else if (fi.FieldType.GetElementType() == typeof(double))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToDouble(); }).ToArray());
                            else if (fi.FieldType.GetElementType() == typeof(string))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString(); }).ToArray());
                        }
                        else if (fi.FieldType.IsGenericType && fi.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            //支持基本类型数组
                            if (fi.FieldType.GetGenericArguments()[0] == typeof(string))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString(); }));
                            else if (fi.FieldType.GetGenericArguments()[0] == typeof(int))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToInt(); }));
                            else if (fi.FieldType.GetGenericArguments()[0] == typeof(long))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToLong(); }));
                            else if (fi.FieldType.GetGenericArguments()[0] == typeof(float))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToFloat(); }));
                            else if (fi.FieldType.GetGenericArguments()[0] == typeof(double))
                                fi.SetValue(result, ((Json.Decode((string)row.Value)) as List<object>).ConvertAll(i => { return i.ToString().ToDouble(); }));
                        }
                        else
                            Log.error("Not Support", row.Key, row.Value);
                        break;
                }
            }
        }
        return result;
    }
}
