using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class FUtils
{
	/// <summary>
	/// Unix time 0 as a DateTime: second counts from the server are added to it. It is UTC for
	/// every device, so all players see the same dates.
	/// </summary>
	public static readonly DateTime UnifyTimestampZero = new DateTime(1970, 1, 1, 0, 0, 0);

	/// <summary>The server's current time on the same clock.</summary>
	public static DateTime UnifyNow
	{
		get { return STime.getNowDateTime(); }
	}

	/// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
	public static string GetMD5(string text)
	{
		using (MD5 md5 = MD5.Create())
			return toHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")));
	}

	public static string GetMD5(Stream stream)
	{
		using (MD5 md5 = MD5.Create())
			return toHex(md5.ComputeHash(stream));
	}

	static string toHex(byte[] hash)
	{
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash) sb.Append(b.ToString("x2"));
		return sb.ToString();
	}

	public static T EnumParse<T>(string name)
	{
		return (T)Enum.Parse(typeof(T), name);
	}

	/// <summary>
	/// Sums two property texts, e.g. "1.5%" + "2%" = "3.5%" and "30" + "" = "30". The sum keeps
	/// the "%" of a; roundResult rounds it to 2 decimals.
	/// </summary>
	public static string PropAdd(string a, string b, bool roundResult = true)
	{
		bool percent = a.EndsWith("%");
		double sum = a.Replace("%", "").ToDouble() + (b ?? "").Replace("%", "").ToDouble();
		if (roundResult) sum = Math.Round(sum, 2);
		return sum.ToString() + (percent ? "%" : "");
	}

	/// <summary>
	/// A plain number is returned as it is; "n%" is n * percentage of baseV and "n%%" is
	/// n * percentage of nowV, rounded. For example "5%%" with nowV 200 gives 10.
	/// </summary>
	public static double PropFormat(string v, double nowV, double baseV, double percentage = 0.01d)
	{
		if (v.IndexOf('%') == -1) return v.ToDouble();
		if (v.IndexOf("%%") != -1) return Math.Round(v.Replace("%", "").ToDouble() * percentage * nowV);
		return Math.Round(v.Replace("%", "").ToDouble() * percentage * baseV);
	}
}

public static class TimeKit
{
	/// <summary>The date of a unix time in seconds, on the FUtils.UnifyTimestampZero clock.</summary>
	public static DateTime getDateTime(long unixSeconds)
	{
		return Utils.UnixTimeToDateTime(unixSeconds);
	}
}

public static class FGame
{
	/// <summary>This build reads configs from Assets/Resources instead of bundles (see MainGame.initConfig).</summary>
	public static bool isDebug = true;
}

public static class SysDefine
{
	public const int SECS_DAY = 24 * 60 * 60;
}
