using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The game log. Each call writes its arguments, joined by spaces, to the console through Debug;
/// LogEnableType filters what is written. The last lines are also kept for the on-screen log that
/// MainGame.OnGUI draws with updateLogGUI. lHide lines go to the console only.
/// </summary>
public static class Log
{
	public enum eLogEnableType
	{
		Disable,
		OnlyError,
		All
	}

	const int GUI_LINES = 30;

	public static eLogEnableType LogEnableType = eLogEnableType.All;

	static readonly List<string> mLines = new List<string>();

	public static void l(params object[] args)
	{
		if (LogEnableType != eLogEnableType.All) return;
		string text = join(args);
		Debug.Log(text);
		keep(text);
	}

	public static void lHide(params object[] args)
	{
		if (LogEnableType != eLogEnableType.All) return;
		Debug.Log(join(args));
	}

	public static void warning(params object[] args)
	{
		if (LogEnableType != eLogEnableType.All) return;
		string text = join(args);
		Debug.LogWarning(text);
		keep("[W] " + text);
	}

	public static void error(params object[] args)
	{
		if (LogEnableType == eLogEnableType.Disable) return;
		string text = join(args);
		Debug.LogError(text);
		keep("[E] " + text);
	}

	public static void clear()
	{
		mLines.Clear();
	}

	public static void updateLogGUI()
	{
		foreach (string line in mLines) GUILayout.Label(line);
	}

	static void keep(string text)
	{
		mLines.Add(text);
		if (mLines.Count > GUI_LINES) mLines.RemoveAt(0);
	}

	static string join(object[] args)
	{
		if (args == null) return "null";
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < args.Length; i++)
		{
			if (i > 0) sb.Append(' ');
			sb.Append(args[i] == null ? "null" : args[i].ToString());
		}
		return sb.ToString();
	}
}
