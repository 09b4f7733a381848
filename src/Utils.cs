/*
 * Static helpers shared across the game. They parse config strings into numbers, colors, vectors,
 * percentage-based property values and reward records. They also format durations, clock times,
 * relative "time ago" text and large numbers. Other helpers copy members between objects by
 * reflection, parent, instantiate, find and clear Unity objects, size and rotate NGUI line
 * sprites, and capture the screen in a coroutine. Most parsing goes through StrToFloat or
 * StrToInt, which read a null or blank string as 0 and turn "_" into "-". Most methods keep no
 * state, but the text and number formatters read the current language and clock through Lang,
 * Main.inst and STime.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using BattleSystem;

public static class Utils
{
    /// <summary>
    /// Chooses the basis from the percent marks in v. A plain number is returned as parsed. A
    /// single "%" scales by baseV, and "%%" scales by nowV. Example with the default percentage of
    /// 0.01: "20%" with baseV 350 gives 20 * 0.01 * 350 = 70, and "20%%" with nowV 123 gives 24.6,
    /// rounded to 25.
    /// </summary>
    public static float PropFormat(string v, float nowV, float baseV,float percentage = 0.01f)
    {
        float value = 0;
        if (v.IndexOf("%") == -1)
        {
            value = StrToFloat(v);
        }
        else if (v.IndexOf("%%") == -1)
        {
            // Replace strips every '%', so a "%%" value parses to the same number as a "%" value;
            // only the basis it multiplies differs.
            value = Mathf.Round(StrToFloat(v.Replace("%", "")) * percentage * baseV);
        }else
        {
            value = Mathf.Round(StrToFloat(v.Replace("%", "")) * percentage * nowV);
        }

        return value;
    }

    /// <summary>
    /// Strips any percent signs and returns the bare number without scaling, so "15%" and "15" both
    /// give 15.
    /// </summary>
    public static float PropFormat(string prop)
    {
        float value = 0;
        if (prop.IndexOf("%") == -1)
        {
            value = StrToFloat(prop);
        }
        else
        {
            value = StrToFloat(prop.Replace("%", ""));
        }

        return value;
    }


    /// <summary>
    /// Only the last character of a1 decides whether the sum is a percentage. "10%" plus "5%" gives
    /// "15%", and "10" plus "5" gives "15". In the plain branch a2 is parsed as it stands, so it
    /// must not carry a '%' there. a1 must be non-empty for the Substring call.
    /// </summary>
    public static string PropAdd(string a1, string a2)
    {
        if (a1.Substring(a1.Length - 1, 1) == "%")
        {
            return (StrToFloat(a1.Replace("%", "")) + StrToFloat(a2.Replace("%", ""))).ToString() + "%";
        }
        else
            return (StrToFloat(a1) + StrToFloat(a2)).ToString();
    }
    /// <summary>
    /// The letters d, h, m and s in format are placeholders. Each one found is filled with its
    /// share of time. When a larger unit is absent, the next smaller one keeps the overflow.
    /// Example: 3725 seconds with "h:m:s" gives "01:02:05", while with "m:s" it gives "62:05".
    /// Negative time is clamped to 0. Every occurrence of these letters is replaced, including ones
    /// meant as literal text.
    /// </summary>
    public static string SecondFormat(float time, string format)
    {
        if (time < 0)
            time = 0;
        int day = -1;
        int hour = -1;
        int min = -1;
        int sec = -1;
        if (format.IndexOf("d") != -1)
            day = (int)(time / 60 / 60 / 24);
        // With d present, hours wrap at 24. Without it, hours count the whole span, so 90000
        // seconds with "h:m" shows 25 hours.
        if (format.IndexOf("h") != -1)
            hour = (int)(day == -1 ? time / 60 / 60 : time / 60 / 60 % 24);
        if (format.IndexOf("m") != -1)
            min = (int)(hour == -1 ? time / 60 : time / 60 % 60);
        if (format.IndexOf("s") != -1)
            sec = (int)(min == -1 ? time : time % 60);
        // Days are written without padding, while hours, minutes and seconds get at least two
        // digits through "00". The digits written here contain no placeholder letters, so the
        // later Replace calls cannot alter them.
        if (day != -1)
            format = format.Replace("d", day + "");
        if (hour != -1)
            format = format.Replace("h", hour.ToString("00"));
        if (min != -1)
            format = format.Replace("m", min.ToString("00"));
        if (sec != -1)
            format = format.Replace("s", sec.ToString("00"));
        return format;
    }
    /// <param name="time">需要转换的时间</param>
    /// <returns>时间字符串 例：20:30</returns>
    public static string FormatDateTime(System.DateTime time)
    {
        // Pads hour and minute separately to two digits, so 9:05 becomes "09:05" and 14:07 becomes
        // "14:07".
        if (time.Hour < 10 && time.Minute < 10)
            return "0" + time.Hour.ToString() + ":" + "0" + time.Minute.ToString();
        else if (time.Hour < 10)
            return "0" + time.Hour.ToString() + ":" + time.Minute.ToString();
        else if (time.Minute < 10)
            return time.Hour.ToString() + ":" + "0" + time.Minute.ToString();
        else
            return time.Hour.ToString() + ":" + time.Minute.ToString();
    }
    // 计算DataTime与当前时间的时间差，改变DateTime格式
    public static string DateStringFromNow(DateTime dt)
    {
        // If dt is later than the current time, the span is negative and every test below fails,
        // so the final catch-all text is returned.
        TimeSpan span = STime.getNowDateTime() - dt;
        // Thresholds are tested from largest to smallest with strict comparisons, so a boundary
        // value falls to the next finer unit. Example: 45 days gives floor(45 / 30) = 1 for the
        // month text. Exactly 30 days gives the three-week text. Exactly one day is not more than
        // 1 day, so it shows as 24 hours.
        if (span.TotalDays > 365)
        {
            return Lang.get("ScriptLang_560", new object[] { ((int)Math.Floor(span.TotalDays / 365)).ToString() });
        }//一年前
        else if (span.TotalDays > 30)
        {
            return Lang.get("ScriptLang_561", new object[] { ((int)Math.Floor(span.TotalDays / 30)).ToString() });
        }//一个月前
        else if (span.TotalDays > 21)
        {
            return Lang.get("ScriptLang_562");
        }//3周前
        else if (span.TotalDays > 14)
        {
            return Lang.get("ScriptLang_563");
        }//2周前
        else if (span.TotalDays > 7)
        {
            return Lang.get("ScriptLang_564"); 
        }//一周前
        else if (span.TotalDays > 1)
        {
            return Lang.get("ScriptLang_565", new object[] { ((int)Math.Floor(span.TotalDays)).ToString() });
        }//n天前
        else if (span.TotalHours > 1)
        {
            return Lang.get("ScriptLang_566", new object[] { ((int)Math.Floor(span.TotalHours)).ToString() }); 
        }//hrs前
        else if (span.TotalMinutes > 1)
        {
            return Lang.get("ScriptLang_567", new object[] { ((int)Math.Floor(span.TotalMinutes)).ToString() });
        }//mins前
        else if (span.TotalSeconds >= 1)
        {
            // Unlike the other tiers this test is inclusive, so exactly one second already counts
            // as "1 second"; anything under a second gets the text below.
            return Lang.get("ScriptLang_568", new object[] { ((int)Math.Floor(span.TotalSeconds)).ToString() });
        }//ses前
        else
        {
            return Lang.get("ScriptLang_569");
        }
    }
    #region 大数处理
    /// <summary>
    /// 大数处理 传入对应的value 
    /// </summary>
    /// <param name="value">需要处理的数值</param>
    /// <param name="count">10的number的次方</param>
    /// <returns></returns>
    public static string UnitChange(long value,int count=7)
    {
        string result=string.Empty;

        // The threshold 10^count is computed as a float, and value is compared against it as a
        // float. With the default count of 7, values from ten million up are shortened and
        // anything lower is returned as its plain digits.
        if (value >= Mathf.Pow(10, count))//10^7
        {
            if (CheckValueNotShowWan())
            {
                // The "N" format adds group separators and two decimals. Removing the last three
                // characters drops the decimal separator and its two digits, e.g. 12345678 becomes
                // "12,345,678.00" and then "12,345,678". The exact separators follow the current
                // culture.
                result = (value).ToString("N");
                result = result.Remove(result.Length - 3);
            }
            else
                result = (value/10000).ToString() + Lang.get("wan");
        }
        else
            return value.ToString();//没有wan的情况..

        return result;

        
    }

     

    /// <summary>
    /// 是否展现'万'的情况 不同语言---不同资源 后期扩展
    /// </summary>
    public static bool CheckValueNotShowWan()
    {
        // Returns true only for the TW, jp and VN language types. Every other case breaks out to
        // false, as does a null Main.inst. Those three languages get the grouped full number in
        // UnitChange instead of the ten-thousand unit.
        if (Main.inst != null)
        {
            switch (Main.inst.LangType)
            {
                case Lang.EType.EnZh:

                    break;
                case Lang.EType.EN:

                    break;
                case Lang.EType.TW:
                    return true;
                case Lang.EType.NN:

                    break;
                case Lang.EType.jp:
                    return true;
                case Lang.EType.VN:
                    return true;
                case Lang.EType.THAI:

                    break;
                case Lang.EType.ES:

                    break;
                case Lang.EType.FR:

                    break;
                case Lang.EType.DT:

                    break;
                case Lang.EType.GR:

                    break;
            }
        }
        return false;
    }


    #endregion

    /// <summary>
    /// 将时间转化为hhmmss
    /// </summary>
    /// <param name="time"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static string SecondFormatTohhmmss(double time, string format = "h:m:s")
    {
        // Follows the same placeholder rules as SecondFormat but takes a double and pads single
        // digits by hand. Example: 90061 seconds with "d h:m:s" gives day 1, hour 1, minute 1 and
        // second 1, written as "1 01:01:01".
        if (time < 0)
            time = 0;
        int day = -1;
        int hour = -1;
        int min = -1;
        int sec = -1;
        if (format.IndexOf("d") != -1)
            day = (int)(time / 60 / 60 / 24);
        if (format.IndexOf("h") != -1)
            hour = (int)(day == -1 ? time / 60 / 60 : time / 60 / 60 % 24);
        if (format.IndexOf("m") != -1)
            min = (int)(hour == -1 ? time / 60 : time / 60 % 60);
        if (format.IndexOf("s") != -1)
            sec = (int)(min == -1 ? time : time % 60);
        if (day != -1)
            format = format.Replace("d", day + "");
        if (hour != -1)
        {
            string str = hour + "";
            if (hour < 10)
                str = "0" + str;
            format = format.Replace("h", str);
        }
        if (min != -1)
        {
            string str = min + "";
            if (min < 10)
                str = "0" + str;
            format = format.Replace("m", str);
        }
        if (sec != -1)
        {
            string str = sec + "";
            if (sec < 10)
                str = "0" + str;
            format = format.Replace("s", str);
        }
        return format;
    }


    public static long GetUnixTime()
    {
        // Seconds since the UTC epoch. Convert.ToInt64 rounds the fractional seconds to the
        // nearest whole number, half to even, rather than truncating.
        return Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    public static System.DateTime UnixTimeToDateTime(long unixTime)
    {
        // One second is 10,000,000 ticks of 100 ns, so unixTime is converted to ticks and added to
        // FUtils.UnifyTimestampZero. DateTimeToUnixTime subtracts that same base.
        return FUtils.UnifyTimestampZero.Add(new TimeSpan(unixTime * 10000000));
    }

    public static long DateTimeToUnixTime(System.DateTime dateTime)
    {
        // Returns the seconds from FUtils.UnifyTimestampZero to dateTime, the inverse of UnixTimeToDateTime.
        return Convert.ToInt64((dateTime - FUtils.UnifyTimestampZero).TotalSeconds);
    }

    public static T FindObj<T>(Transform taretRoot, string path) where T : Component
    {
        // Transform.Find resolves a slash-separated path relative to taretRoot. If nothing is
        // found there, default(T) is returned without calling GetComponent.
        Transform trans = taretRoot.Find(path);
        if (trans != null)
            return trans.GetComponent<T>();
        else
            return default(T);
    }

    public static void CopyFields(object toObj, object byObj)
    {
        // Walks the target's public fields and copies each one whose name also exists as a public
        // field on the source. Fields missing from the source are skipped. Nothing is caught, so a
        // type mismatch in SetValue stops the copy at that field.
        Type dataType = byObj.GetType();
        FieldInfo[] fields = toObj.GetType().GetFields();
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo finfo = dataType.GetField(fields[i].Name);
            if (finfo != null)
            {
                fields[i].SetValue(toObj, finfo.GetValue(byObj));
            }
        }
    }

    public static void CopyProps(object toObj, object byObj)
    {
        // Same name-matching copy as CopyFields, but for public properties on both sides. A
        // read-only target property or an incompatible type throws and ends the loop at that
        // point.
        Type dataType = byObj.GetType();
        PropertyInfo[] fields = toObj.GetType().GetProperties();
        for (int i = 0; i < fields.Length; i++)
        {
            PropertyInfo finfo = dataType.GetProperty(fields[i].Name);
            if (finfo != null)
            {
                fields[i].SetValue(toObj, finfo.GetValue(byObj, null), null);
            }
        }
    }

    /// <summary>
    /// Reads source fields into same-named target properties. Unlike CopyProps, each property is
    /// wrapped in its own try/catch, so one failing property is logged by name and the rest are
    /// still copied.
    /// </summary>
    public static void CopyFieldToProps(object toObj, object byObj)
    {
        Type dataType = byObj.GetType();

        PropertyInfo[] properties = toObj.GetType().GetProperties();
        for (int i = 0; i < properties.Length; i++)
        {
            try
            {
                FieldInfo finfo = dataType.GetField(properties[i].Name);
                if (finfo != null)
                {
                    properties[i].SetValue(toObj, finfo.GetValue(byObj), null);
                }
            }
            catch (Exception e)
            {
                Log.error("CopyFieldToProps Error : ", e.Message, properties[i].Name);
            }
        }
    }

    public static float ObjToFloat(object obj)
    {
        // Each recognized numeric type is widened or cast to float, and strings go through
        // StrToFloat, which can throw on bad text. Any other type, such as short, bool or decimal,
        // falls through and returns 0.
        if (obj == null)
            return 0;

        float value = 0;
        if (obj is int) value = (int)obj;
        else if (obj is string) value = StrToFloat((string)obj);
        else if (obj is Byte) value = (Byte)obj;
        else if (obj is long) value = (long)obj;
        else if (obj is ulong) value = (ulong)obj;
        else if (obj is uint) value = (uint)obj;
        else if (obj is ushort) value = (ushort)obj;
        else if (obj is double) value = (float)(double)obj;
        else if (obj is float) value = (float)obj;
        return value;
    }

    public static int ObjToInt(object obj)
    {
        if (obj == null)
            return 0;

        int value = 0;
        // Floating values are truncated toward zero, so 3.9 gives 3. long, ulong and uint values
        // are cast to int, which in the default unchecked context keeps only the low 32 bits when
        // out of range. Strings go through StrToInt, and unlisted types give 0.
        if (obj is float) value = (int)(float)obj;
        else if (obj is string) value = StrToInt((string)obj);
        else if (obj is Byte) value = (Byte)obj;
        else if (obj is long) value = (int)(long)obj;
        else if (obj is ulong) value = (int)(ulong)obj;
        else if (obj is uint) value = (int)(uint)obj;
        else if (obj is ushort) value = (ushort)obj;
        else if (obj is double) value = (int)(double)obj;
        else if (obj is int) value = (int)obj;
        return value;
    }

    public static long StrToLong(string str)
    {
        // Null or whitespace gives 0. Every "_" becomes "-" before parsing, so "_5" reads as -5.
        // Text that still isn't a valid long throws from long.Parse.
        return str == null || str.Trim() == "" ? 0 : long.Parse(str.Replace("_", "-"));
    }

    public static int StrToInt(string str)
    {
        int result;
        try
        {
            // Uses the same blank-to-0 and "_"-to-"-" rules as StrToLong, but any parse failure is
            // caught and reported as int.MaxValue. Both "abc" and "3000000000" give 2147483647.
            result = str == null || str.Trim() == "" ? 0 : int.Parse(str.Replace("_", "-"));
        }
        catch
        {
            result = int.MaxValue;
        }

        return result;
    }

    public static byte StrToByte(string str)
    {
        // Only this parser skips the "_" replacement. The text must be a plain value from 0 to
        // 255, or byte.Parse throws.
        return str == null || str.Trim() == "" ? (byte)0 : byte.Parse(str);
    }

    public static short StrToShort(string str)
    {
        return str == null || str.Trim() == "" ? (short)0 : short.Parse(str.Replace("_", "-"));
    }

    public static float StrToFloat(string str)
    {
        // float.Parse follows the current culture's number format, so the decimal separator it
        // accepts depends on the device settings.
        return str == null || str.Trim() == "" ? 0 : float.Parse(str.Replace("_", "-"));
    }

    public static Color StrToColor(string str)
    {
        // A null or empty string gives opaque black.
        if (string.IsNullOrEmpty(str))
            return Color.black;

        float r, g, b, a;
        string[] cs = str.Split(',');
        r = StrToFloat(cs[0]);
        // Each channel above 1 is read as 0-255 and divided by 255, while a channel from 0 to 1 is
        // used as is. So "1,1,1" is taken as white. "255,128,0" gives about (1, 0.502, 0) with
        // alpha 0, because every missing channel, alpha included, defaults to 0.
        if (r > 1)
            r /= 255;
        g = cs.Length > 1 ? StrToFloat(cs[1]) : 0;
        if (g > 1)
            g /= 255;
        b = cs.Length > 2 ? StrToFloat(cs[2]) : 0;
        if (b > 1)
            b /= 255;
        a = cs.Length > 3 ? StrToFloat(cs[3]) : 0;
        if (a > 1)
            a /= 255;
        return new Color(r, g, b, a);
    }
    /// <summary>
    /// 字符串转换为Vector3。ex:1.5,3.2,5.0f;1.5,3.2;
    /// </summary>
    public static Vector3 StrToVector3(string str)
    {
        // "" and "0" are shortcuts for the zero vector. Missing trailing components become 0, so
        // "1.5,3.2" gives (1.5, 3.2, 0).
        if (str == "" || str == "0")
            return Vector3.zero;

        string[] strs = str.Split(',');
        return new Vector3(StrToFloat(strs[0]), strs.Length > 1 ? StrToFloat(strs[1]) : 0, strs.Length > 2 ? StrToFloat(strs[2]) : 0);
    }
    /// <summary>
    /// 字符串转Vector2。ex:1.5,3.2;
    /// </summary>
    public static Vector2 StrToVector2(string str)
    {
        // Same rules as StrToVector3 with two components: "4" gives (4, 0).
        if (str == "" || str == "0")
            return Vector2.zero;

        string[] strs = str.Split(',');
        return new Vector2(StrToFloat(strs[0]), strs.Length > 1 ? StrToFloat(strs[1]) : 0);
    }

    /// <summary>
    /// Vector3转字符串。ex:1.5,3.2,5.0f;
    /// </summary>
    public static string Vector3ToStr(Vector3 vec)
    {
        // Writes the components joined by commas, the layout StrToVector3 reads back. Each float
        // is written with its default culture-dependent ToString.
        return vec.x + "," + vec.y + "," + vec.z;
    }

    public static string Vector2ToStr(Vector2 vec)
    {
        return vec.x + "," + vec.y;
    }

    /// <summary>
    /// 数字前面补0
    /// </summary>
    public static string getNumZeroFill(float v, int count = 2)
    {
        // Left-pads the default text of v with zeros until it has count characters. 5 with count 2
        // gives "05", while 1.5 stays "1.5" because its text already has three characters.
        string str = v.ToString();
        for (int i = str.Length; i < count; i++)
        {
            str = "0" + str;
        }
        return str;
    }

    /// <summary>
    /// 创建Dictionary
    /// </summary>
    public static Dictionary<K, V> createDic<K, V>(params object[] kv)
    {
        Dictionary<K, V> dic = new Dictionary<K, V>();
        // Arguments are read as alternating key and value. The extra i++ below makes each
        // iteration consume a pair, and a trailing key without a value is ignored. Example: ("a",
        // 1, "b", 2) gives {a:1, b:2}. A wrong type fails in the casts, and a repeated key throws
        // in Add.
        for (int i = 0; i + 1 < kv.Length; i++)
        {
            dic.Add((K)kv[i], (V)kv[i + 1]);
            i++;
        }
        return dic;
    }

    /// <summary>
    /// 裁剪字符串
    /// </summary>
    public static string clampStr(string str, int len = 1)
    {
        // Removes the last len characters when the string has at least len of them and otherwise
        // returns it unchanged. "abc" with len 1 gives "ab", and with len 3 gives "".
        if (str.Length > len - 1)
            return str.Substring(0, str.Length - len);
        else
            return str;
    }

    /// <summary>
    /// 获得一个物体看向另一个物体的角度
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public static float getAngle(Vector3 pos, Vector3 targetPos)
    {
        // Uses Atan2 on the XY plane only and converts the result to degrees in the range -180 to
        // 180, measured from +x. From (0,0) to (0,1) the angle is 90.
        return Mathf.Atan2(targetPos.y - pos.y, targetPos.x - pos.x) * 180 / Mathf.PI;
    }

    /// <summary>
    /// 中一个角色是否在(pos)前角度atkRange内
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="targetPos"></param>
    /// <param name="atkRange"></param>
    /// <returns></returns>
    public static bool inAtkRange(Transform pos, Vector3 targetPos, float atkRange)
    {
        float agl1 = getAngle(pos.transform.position, targetPos);
        float agl2 = pos.transform.eulerAngles.y;
        if (agl2 > 180)
            agl2 = 360 - agl2;
        agl2 -= Mathf.Abs(agl1);
        return agl2 < atkRange && agl2 > -atkRange;
    }

    public static float getMiddle(float p1, float p2)
    {
        // Returns half the absolute gap between the two values, so (2, 10) gives 4. The Vector3
        // overload does the same per component.
        return (Mathf.Abs(p2 - p1) / 2);
    }

    public static Vector3 getMiddle(Vector3 p1, Vector3 p2)
    {
        return (Vector3.Max(p2, p1) - Vector3.Min(p2, p1)) / 2;
    }

    public static float distance(Vector3 pos, Vector3 targetPos)
    {
        // Only the x axis is compared; y and z are ignored. All three distance overloads measure
        // the gap this way.
        return Mathf.Abs(pos.x - targetPos.x);
    }

    public static float distance(float x1, float x2)
    {
        return Mathf.Abs(x1 - x2);
    }

    public static float distance(Transform x1, Transform x2)
    {
        return Mathf.Abs(x1.position.x - x2.position.x);
    }

    /// <summary>
    /// 两物体是否在特定范围内
    /// </summary>
    /// <param name="trans1"></param>
    /// <param name="trans2"></param>
    /// <param name="atkDistance">需要的垂直距离和横向距离</param>
    /// <returns></returns>
    public static bool isAtkDistance(Transform trans1, Transform trans2, float[] atkDistance)
    {
        // atkDistance[0] is the allowed x gap and atkDistance[1] the allowed y gap. Both limits
        // are inclusive and both must hold, so the array needs at least two entries.
        return System.Math.Abs(trans1.position.x - trans2.position.x) <= atkDistance[0] && Mathf.Abs(trans1.position.y - trans2.position.y) <= atkDistance[1];
    }

    public static void setParent(Transform child, Transform parent, bool notModifyTransform = true)
    {
        if (notModifyTransform)
        {
            // Setting parent keeps the child's world pose and therefore changes its local values.
            // Saving and restoring the local position, rotation and scale instead keeps the local
            // pose under the new parent.
            Vector3 lp = child.localPosition;
            Quaternion lr = child.localRotation;
            Vector3 ls = child.localScale;
            child.parent = parent;
            child.localPosition = lp;
            child.localRotation = lr;
            child.localScale = ls;
        }
        else
        {
            child.parent = parent;
        }
    }

    /// <summary>
    /// 修改物体和子物体layer
    /// </summary>
    public static void setLayer(GameObject go, int layer)
    {
        // Passing true includes inactive descendants. The result also contains go's own Transform,
        // so the root is relabeled along with every child.
        Transform[] trans = go.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < trans.Length; i++)
        {
            trans[i].gameObject.layer = layer;
        }
    }

    /// <summary>
    /// 复制列表，过滤掉指定对象
    /// </summary>
    public static void listCopyTo<T>(List<T> source, List<T> target, T exclude)
    {
        // Appends to target without clearing it. Every element that Equals exclude is left out,
        // not only the first one.
        for (int i = 0; i < source.Count; i++)
        {
            if (!source[i].Equals(exclude))
                target.Add(source[i]);
        }
    }

    /// <summary>
    /// Array增加item
    /// </summary>
    public static void arrayAddAt<T>(ref T[] arr, T item, int index = -1)
    {
        // The array grows by one, which leaves a default slot at the end. A negative index writes
        // the item there. Otherwise elements shift right from the end down to index, so [a, b, c]
        // with x at 1 gives [a, x, b, c]. index may be at most the original length.
        Array.Resize<T>(ref arr, arr.Length + 1);
        if (index < 0)
            arr[arr.Length - 1] = item;
        else
        {
            for (int i = arr.Length - 1; i > index; i--)
                arr[i] = arr[i - 1];
            arr[index] = item;
        }
    }

    /// <summary>
    /// Array删除几个item
    /// </summary>
    public static void arrayDeleteAt<T>(ref T[] source, int index, int count)
    {
        int inew = 0;
        //每次跳过count个，挨着删除，这样速度快
        for (int i = 0; i < source.Length - count; i++)
        {
            if (i >= index && i < count + index)
            {
                source[i] = source[source.Length - inew - 1];
                inew++;
            }
        }
        Array.Resize<T>(ref source, source.Length - count);
    }

    /// <summary>
    /// 创建子对象
    /// </summary>
    public static T addChild<T>(T child, Transform parent) where T : MonoBehaviour //局部位置是零
    {
        return addChild<T>(child, parent, true);
    }
    public static T addChild<T>(T child, Transform parent, bool notModifyTransform) where T : MonoBehaviour
    {
        // With a parent, the clone is created at the parent's world position with the prefab's own
        // rotation. It is then reparented with its locals kept and its localPosition set to zero.
        // Without a parent, it is a plain Instantiate at the prefab's pose.
        T t = default(T);
        if (parent != null)
        {
            Quaternion rota = child.transform.rotation;
            t = GameObject.Instantiate(child, parent.position, rota);

            Utils.setParent(t.transform, parent);
            t.transform.localPosition = Vector3.zero;
        }
        else
        {
            t = GameObject.Instantiate(child);
        }
        return t;
    }

    /// <summary>
    /// 创建子对象
    /// </summary>
    public static GameObject addChild(GameObject child, Transform parent)
    {
        return addChild(child, parent, true);
    }
    public static GameObject addChild(GameObject child, Transform parent, bool notModifyTransform)
    {
        GameObject t;
        // A null child produces a new empty GameObject instead of a clone, both with and without a
        // parent.
        if (parent == null)
        {
            if (child == null)
                t = new GameObject("addChild New GameObject");
            else
                t = GameObject.Instantiate(child);
        }
        else
        {
            if (child == null)
                t = new GameObject("addChild New GameObject");
            else
                t = GameObject.Instantiate(child, parent.position, parent.rotation);//继承父控件的旋转角度

            // Instantiated with the parent's rotation, so once it is reparented with its locals
            // kept, it sits at the parent's origin with the parent's orientation.
            Utils.setParent(t.transform, parent);
            t.transform.localPosition = Vector3.zero;
        }
        return t;
    }

    /// <summary>
    /// 清空所有子对象
    /// </summary>
    public static void clearChild(Transform container)
    {
        // Destroy is deferred to the end of the frame, so childCount and the indexes stay stable
        // while this loop runs and every child is visited. SetActive(false) hides each one at
        // once, within the current frame.
        for (int i = 0; i < container.childCount; i++)
        {
            if (null != container.GetChild(i))
            {
                container.GetChild(i).gameObject.SetActive(false);
                GameObject.Destroy(container.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// 清除所有子对象 立即删除
    /// </summary>
    public static void clearChildImmediate(Transform container)
    {
        // 不能直接删除children，不然在update中铺layout会有问题
        foreach (Transform child in container.Cast<Transform>().ToList())
        {
            // Children are taken from the ToList snapshot, so DestroyImmediate detaching them
            // cannot disturb the enumeration.
            if (container != child)
                GameObject.DestroyImmediate(child.gameObject);
        }
    }

    // 按路径查找对象,包含子节点
    public static Transform FindInChindren(Transform root, string name)
    {
        // Matches one exact object name, not a path. The search is depth-first, testing the root,
        // then each child, then that child's subtree before its next sibling. The first hit in
        // that order wins, and null or empty input returns null.
        if (root == null || string.IsNullOrEmpty(name))
            return null;

        if (root.name == name)
            return root;

        Transform res = null;
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                res = child;
                break;
            }
            //递归调用
            Transform found = FindInChindren(child, name);
            if (found != null)
            {
                res = found;
                break;
            }
        }
        return res;
    }

    /// <summary>
    /// 得到大于原值或等于原值，小于原值加1的整数值
    /// </summary>
    /// <param name="_value"></param>
    /// <returns></returns>
    public static int CeilAndFloorToInt(float _value)
    {
        int floor = Mathf.FloorToInt(_value);
        float residue = _value - floor;

        // Rounds half up from the floor: 2.5 gives 3, 2.49 gives 2, and -2.5 gives -2 because its
        // floor is -3 with a residue of 0.5. Mathf.RoundToInt would instead give 2 for 2.5.
        return residue < 0.5f ? floor : floor + 1;
    }

    public static long CeilAndFloorToLong(double value)
    {
        // The cast to long truncates toward zero, not down. For non-negative input this matches
        // CeilAndFloorToInt, so 7.5 gives 8 and 7.4 gives 7.
        long longValue = (long)value;
        double residue = value - longValue;
        return residue < 0.5f ? longValue : longValue + 1;
    }

    /// <summary>
    /// 数据比较 
    /// </summary>
    /// <param name="startData">开始时间</param>
    /// <param name="endData">结束时间</param>
    /// <param name="nowdata">当前时间</param>
    /// <returns></returns>
    public static int ComparisonData(string startData, string endData, System.DateTime nowdata)
    {
        // Dates are "year_month_day" strings split on '_'. The window opens at 00:00:01 on the
        // start day and closes at 23:59:59 on the end day. The result is -1 before the window or
        // when either string is empty, 1 at or after the close, and 0 inside. Midnight exactly on
        // the start day still gives -1.
        if (startData.Equals("") || endData.Equals(""))
            return -1;
        string[] strBeginTime = startData.Split('_');
        string[] strEndTime = endData.Split('_');
        DateTime beginTime = new DateTime(StrToInt(strBeginTime[0]), StrToInt(strBeginTime[1]), StrToInt(strBeginTime[2]), 0, 0, 1);
        DateTime endTime = new DateTime(StrToInt(strEndTime[0]), StrToInt(strEndTime[1]), StrToInt(strEndTime[2]), 23, 59, 59);

        TimeSpan beginSpan = nowdata - beginTime;
        TimeSpan endSpan = nowdata - endTime;
        if (beginSpan.TotalSeconds < 0)
            return -1;
        else if (endSpan.TotalSeconds >= 0)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// 从某一天开始，然后加moment is sec
    /// </summary>
    /// <param name="moment">second</param>
    /// <returns></returns>
    public static DateTime ConverSecondsToDateTime(DateTime startTime, double moment)
    {
        // The time of day on startTime is discarded. moment counts from that day's midnight, so
        // 3600 gives 01:00 on the same date, and values past 86400 roll into later days.
        DateTime beginTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, 0, 0, 0, 0);
        return beginTime.AddSeconds(moment);
    }

    /// <summary>
    /// 连线调整长度
    /// </summary>
    /// <param name="beginTrans"></param>
    /// <param name="endTrans"></param>
    /// <param name="line"></param>
    public static void AutoLineDis(Transform beginTrans, Transform endTrans, UISprite line, int lineDicOff = 0)
    {


        float lineDis = 0f;

        float x1 = beginTrans.localPosition.x;
        float y1 = beginTrans.localPosition.y;
        float x2 = endTrans.localPosition.x;
        float y2 = endTrans.localPosition.y;

        // When beginTrans is a child of endTrans, their local positions are in different spaces. A
        // temporary object under endTrans's parent is placed at beginTrans's world position to
        // read the start point in the same space as endTrans, then destroyed immediately.
        if (beginTrans.parent == endTrans)
        {
            GameObject tmpobj = NGUITools.AddChild(endTrans.parent.gameObject);
            tmpobj.transform.position = beginTrans.position;
            x1 = tmpobj.transform.localPosition.x;
            y1 = tmpobj.transform.localPosition.y;
            GameObject.DestroyImmediate(tmpobj);
        }

        float dx = x2 - x1;
        float dy = y2 - y1;

        // Every branch below yields the straight-line length: |dy| or |dx| on an axis, otherwise
        // sqrt(dx² + dy²). Example: dx 3 and dy -4 give 5.
        if (dx == 0)
        {
            lineDis = Mathf.Abs(dy);
        }
        else if (dx > 0)
        {
            if (dy == 0)
            {
                lineDis = dx;
            }
            else if (dy < 0)
            {
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
            else if (dy > 0)
            {
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
        }
        else if (dx < 0)
        {
            if (dy == 0)
            {
                lineDis = -dx;
            }
            else if (dy < 0)
            {
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
            else if (dy > 0)
            {
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
        }

            // The length is truncated to an int before lineDicOff is added, so 5.9 with an offset
            // of 2 gives a width of 7.
            line.width = (int)lineDis + lineDicOff;
    }

    /// <summary>
    /// 需要将过去Component是因为getcomponent 有垢和lua无法识别
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static T UObjConver<T>(UnityEngine.Object obj) where T : UnityEngine.Object
    {
        // A direct match is returned as is. A GameObject is searched for a component of type T.
        // Any other object, such as a Transform when T is Camera, gives null without checking the
        // components beside it.
        if (obj is T)
        {
            return (T)(object)obj;
        }
        else
        {
            var gameObject = obj as GameObject;
            if (gameObject == null)
            {
                return default(T);
            }
            else
            {
                return gameObject.GetComponent(typeof(T)) as T;
            }
        }
    }

    /// <summary>
    /// 截取屏幕
    /// </summary>
    public static IEnumerator CutScreen(Rect rect, CallBack<Texture2D> callback)
    {
        // ReadPixels copies from the active render target. Waiting for the end of the frame makes
        // sure the frame has been fully drawn, so this must be run as a coroutine.
        yield return new WaitForEndOfFrame();
        // The new texture is handed to callback and not destroyed here. The rect is in screen
        // pixels with its origin at the bottom left.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);//create的图片像素格式
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        if (null != callback)
            callback(screenShot);
    }

    /// <summary>
    /// 根据Wighet大小和位置截取屏幕,上方负责碎片集市，下方需要后面梳理
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="ScreenPos"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static IEnumerator CutScreenByFit(UIWidget widget, Vector3 ScreenPos, CallBack<Texture2D> callback, UIRoot uiRoot, UIPanel baseviewUIRoot)
    {
        ///UI尺寸转换
        float UIRate = (baseviewUIRoot.height) / uiRoot.activeHeight;
        // UIRate converts widget sizes from UI units into pixels using the panel height over
        // UIRoot's active height. With a ratio of 1.5, a 200×100 widget captures 300×150 pixels.
        float fheight = widget.height * (UIRate);
        float fwidth = widget.width * (UIRate);

        ////计算Pivot是偏移，影响X,Y的位置
        float fxpos = 0, fypos = 0;

        // ScreenPos is taken as the widget's pivot point on screen. Each branch shifts it to the
        // bottom-left corner that Rect needs. Example: a Center pivot at (500, 300) with 200×100
        // pixels gives a rect starting at (400, 250).
        if (widget.pivot == UIWidget.Pivot.Center)
        {
            fxpos = ScreenPos.x - fwidth / 2;
            fypos = ScreenPos.y - fheight / 2;
        }
        else if (widget.pivot == UIWidget.Pivot.TopLeft)
        {
            fxpos = ScreenPos.x;
            fypos = ScreenPos.y - fheight;
        }
        else if (widget.pivot == UIWidget.Pivot.Top)
        {
            fxpos = ScreenPos.x - fwidth / 2;
            fypos = ScreenPos.y - fheight;
        }
        else if (widget.pivot == UIWidget.Pivot.TopRight)
        {
            fxpos = ScreenPos.x - fwidth;
            fypos = ScreenPos.y - fheight;
        }
        else if (widget.pivot == UIWidget.Pivot.Left)
        {
            fxpos = ScreenPos.x;
            fypos = ScreenPos.y - fheight / 2;
        }
        else if (widget.pivot == UIWidget.Pivot.Right)
        {
            fxpos = ScreenPos.x - fwidth;
            fypos = ScreenPos.y - fheight / 2;
        }
        else if (widget.pivot == UIWidget.Pivot.BottomLeft)
        {
            fxpos = ScreenPos.x;
            fypos = ScreenPos.y;
        }
        else if (widget.pivot == UIWidget.Pivot.Bottom)
        {
            fxpos = ScreenPos.x - fwidth / 2;
            fypos = ScreenPos.y;
        }
        else if (widget.pivot == UIWidget.Pivot.BottomRight)
        {
            fxpos = ScreenPos.x - fwidth;
            fypos = ScreenPos.y;
        }
        Rect rect = new Rect(fxpos, fypos, fwidth, fheight);
        // This method has no yield of its own, so the rect is computed as soon as it is called.
        // The capture itself only runs once the returned enumerator is started as a coroutine.
        return CutScreen(rect, callback);
    }


    /// <summary>
    /// 两个物体间连线
    /// </summary>
    /// <param name="beginTrans">大的tran</param>
    /// <param name="endTrans">小的tran</param>
    /// <param name="line"></param>
    public static void showline(Transform beginTrans, Transform endTrans, UISprite line)
    {
        float angle = 0f;
        float lineDis = 0f;

        float x1 = beginTrans.localPosition.x;
        float y1 = beginTrans.localPosition.y;
        float x2 = endTrans.localPosition.x;
        float y2 = endTrans.localPosition.y;

        // Same space conversion as in AutoLineDis, for when beginTrans is nested under endTrans.
        if (beginTrans.parent == endTrans)
        {
            GameObject tmpobj = NGUITools.AddChild(endTrans.parent.gameObject);
            tmpobj.transform.position = beginTrans.position;
            x1 = tmpobj.transform.localPosition.x;
            y1 = tmpobj.transform.localPosition.y;
            GameObject.DestroyImmediate(tmpobj);
        }

        float dx = x2 - x1;
        float dy = y2 - y1;

        // The branches compute the direction from begin to end as an angle offset by 90 degrees.
        // The final rotation, angle - 90, is that direction measured from +x. Example: dx 3 and dy
        // 3 give 135 here and a 45-degree rotation. dx > 0 with dy 0 gives a rotation of 0.
        if (dx == 0)
        {
            lineDis = Math.Abs(dy);

            if (dy < 0)
            {
                angle = 0;
            }
            else
            {
                angle = 179.9f;
            }
        }
        else if (dx > 0)
        {
            if (dy == 0)
            {
                lineDis = dx;
                angle = 90f;
            }
            else if (dy < 0)
            {
                angle = 180f * (float)Math.Atan(dx / -dy) / 3.1415925f;
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
            else if (dy > 0)
            {
                angle = 180f * (float)Math.Atan(dy / dx) / 3.1415925f + 90f;
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
        }
        else if (dx < 0)
        {
            if (dy == 0)
            {
                lineDis = -dx;
                angle = -90f;
            }
            else if (dy < 0)
            {
                angle = -180f * (float)Math.Atan(-dx / -dy) / 3.1415925f;
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
            else if (dy > 0)
            {
                angle = -180f * (float)Math.Atan(dy / -dx) / 3.1415925f - 90f;
                lineDis = (float)Math.Pow((dx * dx + -dy * -dy), 0.5);
            }
        }

        // The sprite is reset to its parent's origin, rotated about z toward the end point and
        // stretched to the truncated length.
        line.transform.localPosition = Vector3.zero;
        line.transform.localRotation = Quaternion.Euler(0, 0, angle - 90);
        line.width = (int)lineDis;

    }

    /// <summary>
    /// 格式化配置的奖励
    /// </summary>
    public static Dictionary<string, AwardData> FormatCfgAward(List<string[]> str)
    {

        // Parses each row and merges them by the id at index 1. Rows with the same id add their
        // mCount together, so two rows for one id with counts 5 and 3 become one entry with 8. A
        // null id logs an error and returns null, dropping everything gathered so far.
        Dictionary<string, AwardData> dictreturn = new Dictionary<string, AwardData>();
        for (int i = 0; i < str.Count; i++)
        {
            AwardData awarddata = FormatCfgAward(str[i]);
            if (str[i][1] != null)
            {
                if (!dictreturn.ContainsKey(str[i][1]))
                    dictreturn.Add(str[i][1], awarddata);
                else
                    dictreturn[str[i][1]].mCount += awarddata.mCount;
            }
            else
            {
                Log.error(Lang.get("award_id_not"));
                return null;
            }
        }
        return dictreturn;
    }

    public static AwardData FormatCfgAward(string[] award)
    {
        AwardData returnaward = null;
        // Rows are laid out as [type, id, count, extra]. The type goes through int.Parse, which
        // has no blank or "_" handling and throws on non-numeric text. A type with no branch below
        // returns null.
        string awardtype = award[0];
        string mark = award[1];
        int count = StrToInt(award[2]);
        if (int.Parse(awardtype) == (int)Def.AwardType.prop)
        {
            returnaward = new AwardData(mark, count, AwardType.prop);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.card)
        {
            // Card rows take their level from index 3 when present and default to 0 otherwise.
            int level = award.Length > 3 ? ClassStaticEx.ToInt(award[3]) : 0;
            returnaward = new AwardData(mark, level, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.zawu)
        {
            // This branch reads indexes 2 and 3 directly, so these rows need at least four
            // entries.
            returnaward = new AwardData(mark,ClassStaticEx.ToInt(award[2]),ClassStaticEx.ToInt(award[3]),AwardType.force_card);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.ScoreCoin)
        {
            // Currency and resource rewards use only the count; the id at index 1 is ignored for
            // them.
            returnaward = new AwardData(Def.GoodsResType.ScoreCoin, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.BuyCoin)
        {
            returnaward = new AwardData(Def.GoodsResType.BuyCoin, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.money)
        {
            returnaward = new AwardData(Def.GoodsResType.money, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.rmb)
        {
            returnaward = new AwardData(Def.GoodsResType.rmb, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.starSoul)
        {
            returnaward = new AwardData(Def.GoodsResType.starSoul, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.exp)
        {
            returnaward = new AwardData(Def.GoodsResType.exp, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.vipExp)
        {
            returnaward = new AwardData(Def.GoodsResType.vipExp, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.arena)
        {
            returnaward = new AwardData(Def.GoodsResType.coinArena, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.athena)
        {
            returnaward = new AwardData(Def.GoodsResType.coinAthena, count);
        }
        else if (int.Parse(awardtype) == (int)Def.AwardType.socialCoin)
        {
            returnaward = new AwardData(Def.GoodsResType.coinSociaty, count);
        }
        return returnaward;
    }

    //扩展 修改double 转换方式
    public static double StrToDouble(string str)
    {
        // Uses the same null-or-blank and "_"-to-"-" rules as StrToFloat and StrToLong.
        return str == null || str.Trim() == "" ? 0 : double.Parse(str.Replace("_", "-"));
    }
    // 格式化玩家DB数据的道具掉落
    public static AwardData FormatCfgAward(int[] award)
    {
        AwardData returnaward = null;
        // Uses the same [type, id, count, extra] layout as the string[] overload, with values
        // already numeric. The id is turned back into a string, and a type without a branch
        // returns null.
        int awardtype = award[0];
        string mark = award[1].ToString();
        int count = award[2];
        if (awardtype == (int)Def.AwardType.prop)
        {
            returnaward = new AwardData(mark, count, AwardType.prop);
        }
        else if (awardtype == (int)Def.AwardType.card)
        {
            // As in the string version, level is optional and defaults to 0 when the array has
            // only three entries.
            int level = award.Length > 3 ? award[3] : 0;
            returnaward = new AwardData(mark, level, count);
        }
        else if (awardtype == (int)Def.AwardType.zawu)
        {
            returnaward = new AwardData(mark,award[2],award[3],AwardType.force_card);
        }
        else if (awardtype == (int)Def.AwardType.money)
        {
            returnaward = new AwardData(Def.GoodsResType.money, count);
        }
        else if (awardtype == (int)Def.AwardType.rmb)
        {
            returnaward = new AwardData(Def.GoodsResType.rmb, count);
        }
        else if (awardtype == (int)Def.AwardType.starSoul)
        {
            returnaward = new AwardData(Def.GoodsResType.starSoul, count);
        }
        else if (awardtype == (int)Def.AwardType.exp)
        {
            returnaward = new AwardData(Def.GoodsResType.exp, count);
        }
        else if (awardtype == (int)Def.AwardType.arena)
        {
            returnaward = new AwardData(Def.GoodsResType.coinArena, count);
        }
        else if (awardtype == (int)Def.AwardType.athena)
        {
            returnaward = new AwardData(Def.GoodsResType.coinAthena, count);
        }
        else if (awardtype == (int)Def.AwardType.socialCoin)
        {
            returnaward = new AwardData(Def.GoodsResType.coinSociaty, count);
        }
        else if (awardtype == (int)Def.AwardType.ScoreCoin)
        {
            returnaward = new AwardData(Def.GoodsResType.ScoreCoin, count);
        }
        else if (awardtype == (int)Def.AwardType.BuyCoin)
        {
            returnaward = new AwardData(Def.GoodsResType.BuyCoin, count);
        }
       
        return returnaward;
    }
}
