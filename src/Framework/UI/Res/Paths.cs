using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resource paths. Asset paths are relative to Resources (no extension) and are what Assets.load
/// and AssetsCachePool take. Raw data files read with WWW (getFinalPath(.., false),
/// GetMultiLangConfigPath) are file URLs under Assets/Resources, with the .txt extension.
/// </summary>
public class Paths
{
	public static Paths inst = new Paths();

	/// <summary>Names (without prefix) that have one asset per language, read from the MultiLang list.</summary>
	public static HashSet<string> MultiLangAssets = new HashSet<string>();
	/// <summary>"$LANG=" + language, built on first use; MainGame.Restart clears it.</summary>
	public static string LangFlagStrCache;
	/// <summary>Downloaded resources on external storage; none in this build.</summary>
	public static string GameResSDPath = null;

	public const string MULTI_LANG_CONFIG = "MultiLangConfig";
	public const string UI_ROOT = "UI/";
	public const string TEX_ROOT = "Texture/";
	public const string MODEL_ROOT = "Model/";
	public const string SCENE_ROOT = "Scene/";
	public const string CONFIG_ROOT = "Config/";

	public string UScriptUrl = "UScript";
	public string ResConfigUrl = "ResConfig";
	public string EffectRoot = "Effect/";

	public static string LangFlag {
		get {
			if (LangFlagStrCache == null) LangFlagStrCache = "$LANG=" + Main.inst.LangType;
			return LangFlagStrCache;
		}
	}

	/// <summary>
	/// prefix + name, with the language flag appended when the name is a per-language asset.
	/// isAssetPath false gives a file URL of the shipped text file, for WWW.
	/// </summary>
	public static string getFinalPath(string prefix, string name, bool isAssetPath = true) {
		string path = (prefix ?? "") + name;
		if (MultiLangAssets != null && (MultiLangAssets.Contains(name) || MultiLangAssets.Contains(path)))
			path += LangFlag;
		if (isAssetPath) return path;
		return "file://" + Application.dataPath + "/Resources/" + path + ".txt";
	}

	public static string GetMultiLangConfigPath() {
		return getFinalPath("InitRes/", MULTI_LANG_CONFIG, false);
	}

	/// <summary>A view prefab has its class's name.</summary>
	public static string getUIPath(string viewName) { return getFinalPath(UI_ROOT, viewName); }
	/// <summary>Sub-prefabs of views, "Folder/Name".</summary>
	public static string getOtherRes(string name) { return getFinalPath(UI_ROOT, name); }
	public static string getUIEffect(string name) { return getFinalPath(inst.EffectRoot + "UI/", name); }
	public static string getEffectPath(string name) { return getFinalPath(inst.EffectRoot, name); }
	public static string getTexPath(string name) { return getFinalPath(TEX_ROOT, name); }
	public static string getModelPath(string name) { return getFinalPath(MODEL_ROOT, name); }
	public static string getScenePath(string name) { return getFinalPath(SCENE_ROOT, name); }
	public static string getConfigPath(string prefix, string name) { return getFinalPath(prefix ?? CONFIG_ROOT, name); }
}

public static class PathsExtension
{
	/// <summary>"name".getTexPath() is Paths.getTexPath("name").</summary>
	public static string getTexPath(this string name)
	{
		return Paths.getTexPath(name);
	}
}
