using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Lenient conversions used all over the game, as extension methods ("12".ToInt()) and as static
/// calls (ClassStaticEx.ToInt(s)). Null, blank or unreadable text gives 0; '_' is read as a minus
/// sign, as in the config tables; a decimal read as an integer is truncated.
/// </summary>
public static class ClassStaticEx
{
	public static double ToDouble(this object value)
	{
		if (value == null) return 0;
		string s = value as string;
		if (s == null)
		{
			try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
			catch (Exception) { return 0; }
		}
		double d;
		return double.TryParse(s.Trim().Replace('_', '-'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
	}

	public static long ToLong(this object value)
	{
		string s = value as string;
		long l;
		if (s != null && long.TryParse(s.Trim().Replace('_', '-'), NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
		if (value is long) return (long)value;
		return (long)ToDouble(value);
	}

	public static int ToInt(this object value)
	{
		if (value is int) return (int)value;
		return (int)ToLong(value);
	}

	public static float ToFloat(this object value)
	{
		return (float)ToDouble(value);
	}

	public static byte ToByte(this object value)
	{
		return (byte)ToInt(value);
	}

	public static int toInt(this string value)
	{
		return ToInt(value);
	}

	public static float toFloat(this string value)
	{
		return ToFloat(value);
	}

	public static int StrToInt(this string value)
	{
		return ToInt(value);
	}

	public static long StrToLong(this string value)
	{
		return ToLong(value);
	}

	public static float StrToFloat(this string value)
	{
		return ToFloat(value);
	}

	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	/// <summary>Also true when the text equals emptyValue, e.g. "0" for "no skill".</summary>
	public static bool IsNullOrEmptyEx(this string value, string emptyValue)
	{
		return string.IsNullOrEmpty(value) || value == emptyValue;
	}

	public static bool IsListNotEmpty<T>(this List<T> list)
	{
		return list != null && list.Count > 0;
	}

	/// <summary>Casts, or converts between number types (e.g. a JSON long to int).</summary>
	public static TOut T<TOut>(this object value)
	{
		if (value is TOut) return (TOut)value;
		if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(TOut)))
			return (TOut)Convert.ChangeType(value, typeof(TOut), CultureInfo.InvariantCulture);
		return (TOut)value;
	}
}

public static class StringKit
{
	public static int toInt(object value)
	{
		return value.ToInt();
	}

	public static long toLong(object value)
	{
		return value.ToLong();
	}

	public static float toFloat(object value)
	{
		return value.ToFloat();
	}
}

public static class FMath
{
	public static double Round(double value, int digits)
	{
		return Math.Round(value, digits);
	}

	public static int Max(int a, int b) { return Math.Max(a, b); }
	public static long Max(long a, long b) { return Math.Max(a, b); }
	public static int Min(int a, int b) { return Math.Min(a, b); }
	public static long Min(long a, long b) { return Math.Min(a, b); }
	public static int Abs(int value) { return Math.Abs(value); }

	public static float Clamp(float value, float min, float max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	public static double Atan2(double y, double x)
	{
		return Math.Atan2(y, x);
	}

	/// <summary>-1 below min, 1 above max, 0 within [min, max].</summary>
	public static int IsRange(long value, long min, long max)
	{
		return value < min ? -1 : (value > max ? 1 : 0);
	}
}
