using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Config tables. PushPreparseExcel keeps a table's raw rows (PreparseDic); a row is parsed into
/// its class on first read and moves to ParsedDic. File: UTF-8, tab separated, line 1 field names,
/// line 2 field types, then one row a line whose first cell is the id (a stage variant reads "1001#2").
/// </summary>
public static class Config
{
	/// <summary>Field rows of a table file and its first/last ids.</summary>
	public class ConfigHeadInfo
	{
		public string Name;
		public Type DataType;
		public List<string> FieldNames;
		public string[] FieldTypes;
		public string FirstId;
		public string LastId;

		Dictionary<string, int> columns;
		FieldInfo[] fields;
		List<FieldInfo> missing;

		internal int getColumn(string name)
		{
			if (columns == null)
			{
				columns = new Dictionary<string, int>();
				for (int i = 0; i < FieldNames.Count; i++)
					if (!columns.ContainsKey(FieldNames[i])) columns.Add(FieldNames[i], i);
			}
			int c;
			return columns.TryGetValue(name, out c) ? c : -1;
		}

		internal FieldInfo[] getFields()
		{
			if (fields == null)
			{
				fields = new FieldInfo[FieldTypes.Length];
				for (int i = 0; i < fields.Length && i < FieldNames.Count; i++)
				{
					FieldInfo f = DataType.GetField(FieldNames[i]);
					if (f != null && !f.IsStatic && !f.IsInitOnly) fields[i] = f;
				}
			}
			return fields;
		}

		internal List<FieldInfo> getMissingFields()
		{
			if (missing == null)
			{
				missing = new List<FieldInfo>();
				foreach (FieldInfo f in DataType.GetFields())
					if (!f.IsStatic && !f.IsInitOnly && !FieldNames.Contains(f.Name) && ConfigData.emptyValue(f.FieldType) != null)
						missing.Add(f);
			}
			return missing;
		}
	}

	/// <summary>One raw row, kept as its line until the row is read.</summary>
	public class PreparseInfo
	{
		public ConfigHeadInfo Head;
		internal long Index;
		internal int DiskLine = -1;
		string content;

		public string Content
		{
			get
			{
				if (content == null && DiskLine >= 0) reconvert(Head.Name);
				return content;
			}
			set { content = value; DiskLine = -1; }
		}

		internal void release(int line)
		{
			content = null;
			DiskLine = line;
		}

		/// <summary>The cell of the named column, "" when the row has no such column.</summary>
		public string GetContentValue(string col)
		{
			int c = Head.getColumn(col);
			if (c < 0) return "";
			string[] cells = Content.Split('\t');
			return c < cells.Length ? cells[c].Trim() : "";
		}
	}

	/// <summary>The game table reader as some callers name it (Config.GameConfig.get): logs a missing id.</summary>
	public static class GameConfig
	{
		public static T get<T>(string id) where T : ConfigData
		{
			if (string.IsNullOrEmpty(id)) return null;
			T data = Config.get<T>(id);
			if (data == null) Log.error(typeof(T).Name, "not find config from id ", id);
			return data;
		}
	}

	public static Dictionary<string, ConfigHeadInfo> CfgHeadInfo = new Dictionary<string, ConfigHeadInfo>();
	public static Dictionary<string, Dictionary<string, PreparseInfo>> PreparseDic = new Dictionary<string, Dictionary<string, PreparseInfo>>();
	public static Dictionary<string, Dictionary<string, ConfigData>> ParsedDic = new Dictionary<string, Dictionary<string, ConfigData>>();

	static string cachePath;
	static long rowCount;
	// Tables whose raw rows ReleasePreparseMemory has written to the disk cache.
	static HashSet<string> released = new HashSet<string>();

	public static void Clear()
	{
		CfgHeadInfo.Clear();
		PreparseDic.Clear();
		ParsedDic.Clear();
		released.Clear();
	}

	/// <summary>Sets the folder ReleasePreparseMemory writes raw rows to.</summary>
	public static void Init(string path)
	{
		cachePath = path;
	}

	/// <summary>
	/// Keeps the rows of one table file. A trailing '#' on the name only marks a file whose ids
	/// carry stage variants; the table is the name without it. A second file for the same table adds rows.
	/// </summary>
	public static void PushPreparseExcel(string name, string text, Type type)
	{
		if (name.EndsWith("#")) name = name.Substring(0, name.Length - 1);
		string[] lines = text.TrimStart('\uFEFF').Replace("\r", "").Split('\n');
		if (lines.Length < 2)
		{
			Log.error("Config " + name + ": no field rows");
			return;
		}
		ConfigHeadInfo head = new ConfigHeadInfo();
		head.Name = name;
		head.DataType = type;
		head.FieldNames = new List<string>(Array.ConvertAll(lines[0].Split('\t'), s => s.Trim()));
		head.FieldTypes = Array.ConvertAll(lines[1].Split('\t'), s => s.Trim());

		Dictionary<string, PreparseInfo> rows;
		if (!PreparseDic.TryGetValue(name, out rows))
		{
			rows = new Dictionary<string, PreparseInfo>();
			PreparseDic.Add(name, rows);
		}
		ConfigHeadInfo info;
		if (!CfgHeadInfo.TryGetValue(name, out info))
		{
			info = head;
			CfgHeadInfo.Add(name, head);
		}
		for (int i = 2; i < lines.Length; i++)
		{
			string line = lines[i];
			if (line.Trim().Length == 0) continue;
			int tab = line.IndexOf('\t');
			string id = (tab < 0 ? line : line.Substring(0, tab)).Trim();
			if (id.Length == 0) continue;
			rows[id] = new PreparseInfo { Head = head, Index = rowCount++, Content = line };
			if (string.IsNullOrEmpty(info.FirstId)) info.FirstId = id;
			info.LastId = id;
		}
	}

	public static ConfigHeadInfo getHeadInfo<T>() where T : ConfigData
	{
		ConfigHeadInfo info;
		CfgHeadInfo.TryGetValue(typeof(T).Name, out info);
		return info;
	}

	public static bool contains(string name, string id)
	{
		if (id == null) return false;
		Dictionary<string, PreparseInfo> rows;
		Dictionary<string, ConfigData> parsed;
		return (PreparseDic.TryGetValue(name, out rows) && rows.ContainsKey(id))
			|| (ParsedDic.TryGetValue(name, out parsed) && parsed.ContainsKey(id));
	}

	public static bool contains<T>(string id) where T : ConfigData
	{
		return contains(typeof(T).Name, id);
	}

	public static int getCount(string name)
	{
		int n = 0;
		Dictionary<string, PreparseInfo> rows;
		Dictionary<string, ConfigData> parsed;
		if (PreparseDic.TryGetValue(name, out rows)) n += rows.Count;
		if (ParsedDic.TryGetValue(name, out parsed))
		{
			n += parsed.Count;
			if (rows != null)
				foreach (string id in rows.Keys) if (parsed.ContainsKey(id)) n--;
		}
		return n;
	}

	public static int getCount<T>() where T : ConfigData
	{
		return getCount(typeof(T).Name);
	}

	/// <summary>The row, parsed now if still raw; null when the table has no such id.</summary>
	public static ConfigData get(string name, string id)
	{
		if (id == null) return null;
		// A raw row is newer than a parsed one of the same id (stage switching rewrites raw rows).
		Dictionary<string, PreparseInfo> rows;
		if (PreparseDic.TryGetValue(name, out rows))
		{
			PreparseInfo info;
			if (rows.TryGetValue(id, out info))
				return parseRow(name, id, info);
		}
		Dictionary<string, ConfigData> parsed;
		ConfigData data;
		if (ParsedDic.TryGetValue(name, out parsed) && parsed.TryGetValue(id, out data)) return data;
		return null;
	}

	public static T get<T>(string id) where T : ConfigData
	{
		return get(typeof(T).Name, id) as T;
	}

	/// <summary>The whole table, every raw row parsed, in file order; empty for an unknown table.</summary>
	public static Dictionary<string, ConfigData> getConfig(string name)
	{
		Dictionary<string, PreparseInfo> rows;
		if (PreparseDic.TryGetValue(name, out rows))
		{
			string[] ids = new string[rows.Count];
			rows.Keys.CopyTo(ids, 0);
			foreach (string id in ids)
			{
				PreparseInfo info;
				if (rows.TryGetValue(id, out info)) parseRow(name, id, info);
			}
		}
		Dictionary<string, ConfigData> parsed;
		if (ParsedDic.TryGetValue(name, out parsed)) return parsed;
		return new Dictionary<string, ConfigData>();
	}

	public static Dictionary<string, ConfigData> getConfig<T>() where T : ConfigData
	{
		return getConfig(typeof(T).Name);
	}

	/// <summary>
	/// Walks a table. Raw rows are offered to preFilter first and only those it accepts are parsed
	/// and passed on with isPreparse true; rows parsed earlier go straight to onRow with false.
	/// </summary>
	public static void FindConfig<T>(Func<string, PreparseInfo, bool> preFilter, Action<string, T, bool> onRow) where T : ConfigData
	{
		string name = typeof(T).Name;
		Dictionary<string, ConfigData> parsed;
		if (ParsedDic.TryGetValue(name, out parsed))
		{
			List<KeyValuePair<string, ConfigData>> done = new List<KeyValuePair<string, ConfigData>>(parsed);
			Dictionary<string, PreparseInfo> raw;
			PreparseDic.TryGetValue(name, out raw);
			foreach (KeyValuePair<string, ConfigData> kv in done)
				if ((raw == null || !raw.ContainsKey(kv.Key)) && kv.Value is T) onRow(kv.Key, (T)kv.Value, false);
		}
		Dictionary<string, PreparseInfo> rows;
		if (!PreparseDic.TryGetValue(name, out rows)) return;
		List<KeyValuePair<string, PreparseInfo>> list = new List<KeyValuePair<string, PreparseInfo>>(rows);
		foreach (KeyValuePair<string, PreparseInfo> kv in list)
		{
			if (!rows.ContainsKey(kv.Key) || !preFilter(kv.Key, kv.Value)) continue;
			T data = parseRow(name, kv.Key, kv.Value) as T;
			if (data != null) onRow(kv.Key, data, true);
		}
	}

	// Parses one raw row into ParsedDic and drops it from PreparseDic; a refused row is dropped too.
	static ConfigData parseRow(string name, string id, PreparseInfo info)
	{
		Dictionary<string, PreparseInfo> rows;
		PreparseDic.TryGetValue(name, out rows);
		ConfigData data = null;
		try
		{
			data = (ConfigData)Activator.CreateInstance(info.Head.DataType);
			data.cfgIndex = info.Index;
			if (!data.parse(info.Head, name, info.Content)) data = null;
		}
		catch (Exception err)
		{
			Log.error("Config " + name + " " + id + ": ", err);
			data = null;
		}
		if (rows != null) rows.Remove(id);
		Dictionary<string, ConfigData> parsed;
		if (!ParsedDic.TryGetValue(name, out parsed))
		{
			parsed = new Dictionary<string, ConfigData>();
			ParsedDic.Add(name, parsed);
		}
		if (data != null) parsed[id] = data;
		if (rows != null && rows.Count == 0)
		{
			PreparseDic.Remove(name);
			ParsedDic[name] = inFileOrder(parsed);
		}
		return data;
	}

	static Dictionary<string, ConfigData> inFileOrder(Dictionary<string, ConfigData> parsed)
	{
		long last = long.MinValue;
		bool ordered = true;
		foreach (ConfigData d in parsed.Values)
		{
			if (d.cfgIndex < last) { ordered = false; break; }
			last = d.cfgIndex;
		}
		if (ordered) return parsed;
		List<KeyValuePair<string, ConfigData>> list = new List<KeyValuePair<string, ConfigData>>(parsed);
		list.Sort((a, b) => a.Value.cfgIndex.CompareTo(b.Value.cfgIndex));
		Dictionary<string, ConfigData> result = new Dictionary<string, ConfigData>();
		foreach (KeyValuePair<string, ConfigData> kv in list) result[kv.Key] = kv.Value;
		return result;
	}

	/// <summary>
	/// Writes the raw rows still unread to the cache folder given to Init and frees them (used while
	/// a battle runs). A row read meanwhile loads its table back.
	/// </summary>
	public static void ReleasePreparseMemory()
	{
		if (string.IsNullOrEmpty(cachePath)) return;
		try
		{
			Directory.CreateDirectory(cachePath);
			foreach (KeyValuePair<string, Dictionary<string, PreparseInfo>> table in PreparseDic)
			{
				if (released.Contains(table.Key) || table.Value.Count == 0) continue;
				List<PreparseInfo> infos = new List<PreparseInfo>(table.Value.Values);
				StringBuilder sb = new StringBuilder();
				foreach (PreparseInfo info in infos) sb.Append(info.Content).Append('\n');
				File.WriteAllText(cacheFile(table.Key), sb.ToString(), Encoding.UTF8);
				for (int i = 0; i < infos.Count; i++) infos[i].release(i);
				released.Add(table.Key);
			}
		}
		catch (Exception err)
		{
			Log.error("ReleasePreparseMemory", err);
		}
	}

	/// <summary>Reads back every table ReleasePreparseMemory wrote out.</summary>
	public static void ReconvertPreparseMemory()
	{
		foreach (string name in new List<string>(released)) reconvert(name);
	}

	static string cacheFile(string name)
	{
		return Path.Combine(cachePath, name + ".txt");
	}

	static void reconvert(string name)
	{
		if (!released.Remove(name)) return;
		Dictionary<string, PreparseInfo> rows;
		if (!PreparseDic.TryGetValue(name, out rows)) return;
		string[] lines = File.ReadAllText(cacheFile(name), Encoding.UTF8).Split('\n');
		foreach (PreparseInfo info in rows.Values)
			if (info.DiskLine >= 0 && info.DiskLine < lines.Length) info.Content = lines[info.DiskLine];
	}

	/// <summary>
	/// Reads "key=value" lines (ServerSwitchConfig, a LoginTestServersList entry). Keys and values are
	/// trimmed, blank lines and "//" lines skipped, a later key replaces an earlier one; lowerKey
	/// lower-cases the keys.
	/// </summary>
	public static Dictionary<string, string> parseFConfig(string text, bool lowerKey)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(text)) return dic;
		foreach (string raw in text.TrimStart('\uFEFF').Replace("\r", "").Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (lowerKey) key = key.ToLowerInvariant();
			dic[key] = line.Substring(eq + 1).Trim();
		}
		return dic;
	}
}
