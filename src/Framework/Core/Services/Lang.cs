using System;
using System.Collections.Generic;

/// <summary>
/// The texts of the current language, read by init from the LanguagePackage file: one
/// "key&lt;TAB&gt;text" per line; a backslash-n in the text stands for a line break. get formats
/// {0}, {1}, ... with its arguments and gives back the key itself for an unknown key.
/// </summary>
public static class Lang
{
	/// <summary>The game languages; the member name is the $LANG= suffix of the language assets.</summary>
	public enum EType
	{
		EN,
		zh,
		TW,
		jp,
		Korean,
		THAI,
		VN,
		ID,
		FR,
		ES,
		DT,
		GR,
		Russia,
		pt,
		Brazil,
		EnZh,
		NN,
		amnjl
	}

	static readonly Dictionary<string, string> mTexts = new Dictionary<string, string>();

	/// <summary>Adds the package's texts; a key given again takes the later text.</summary>
	public static void init(string text)
	{
		if (text == null) return;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			if (tab <= 0) continue;
			mTexts[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	public static string get(string key, params object[] args)
	{
		string text;
		if (key == null || !mTexts.TryGetValue(key, out text)) return key;
		if (args == null || args.Length == 0) return text;
		try
		{
			return string.Format(text, args);
		}
		catch (FormatException)
		{
			return text;
		}
	}
}

public static class LangExtension
{
	/// <summary>"key".Lang(args) is Lang.get("key", args).</summary>
	public static string Lang(this string key, params object[] args)
	{
		return global::Lang.get(key, args);
	}
}
