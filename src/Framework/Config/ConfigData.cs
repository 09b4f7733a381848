using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Base of every config row. A row's public fields are filled by name from a tab-separated line,
/// each cell converted by the type named in the table's field-type row. Array levels are split by
/// ',' (innermost), '|' and ';' (outermost of three). Type names that are neither base types nor
/// an enum go to exConverFieldValue.
/// </summary>
public class ConfigData
{
	static readonly char[] ArraySeps = { ',', '|', ';' };

	// Position of the row in its file(s), so a table parsed row by row can be put back in order.
	internal long cfgIndex;

	/// <summary>One field by name, as text: row["needExp"].</summary>
	public string this[string key] { get { return Get(key); } }

	/// <summary>One field by name, as text; null when there is no such public field.</summary>
	public virtual string Get(string key)
	{
		FieldInfo f = GetType().GetField(key);
		if (f == null) return null;
		object o = f.GetValue(this);
		if (o == null) return null;
		Array arr = o as Array;
		if (arr != null && !(o is Array[]))
		{
			string[] s = new string[arr.Length];
			for (int i = 0; i < s.Length; i++) s[i] = Convert.ToString(arr.GetValue(i), CultureInfo.InvariantCulture);
			return string.Join(",", s);
		}
		return Convert.ToString(o, CultureInfo.InvariantCulture);
	}

	public virtual T Get<T>(string key)
	{
		string s = Get(key);
		Type t = typeof(T);
		if (t == typeof(string)) return (T)(object)s;
		if (string.IsNullOrEmpty(s)) return default(T);
		if (t.IsEnum) return (T)Enum.Parse(t, s, true);
		return (T)Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Converts a cell whose type name is not a base type; subclasses add their own types.</summary>
	protected virtual void exConverFieldValue(string fieldType, string v, out object o)
	{
		o = null;
	}

	/// <summary>
	/// Fills this row from the cells of one line. A cell that fails to convert is reported through
	/// the row class's ParseError (or the log) and the row is refused (false).
	/// </summary>
	internal bool parse(Config.ConfigHeadInfo head, string tableName, string content)
	{
		string[] data = content.Split('\t');
		int n = head.FieldTypes.Length;
		if (data.Length < n)
		{
			int old = data.Length;
			Array.Resize(ref data, n);
			for (int i = old; i < n; i++) data[i] = "";
		}
		FieldInfo[] fields = head.getFields();
		bool ok = true;
		for (int i = 0; i < n; i++)
		{
			FieldInfo f = fields[i];
			if (f == null) continue;
			try
			{
				string v = data[i].Trim();
				// A stage variant id ("5#2") fills a number id with its plain part; the row keeps its key.
				if (i == 0 && f.FieldType != typeof(string) && v.IndexOf('#') > 0) v = v.Substring(0, v.IndexOf('#'));
				f.SetValue(this, fit(converField(head.FieldTypes[i], v, f.FieldType), f.FieldType));
			}
			catch (Exception err)
			{
				if (err is TargetInvocationException && err.InnerException != null) err = err.InnerException;
				reportError(i, err, tableName + " " + data[0], head.FieldTypes, head.FieldNames, data);
				ok = false;
			}
		}
		foreach (FieldInfo f in head.getMissingFields())
			if (f.GetValue(this) == null) f.SetValue(this, emptyValue(f.FieldType));
		return ok;
	}

	object converField(string fieldType, string v, Type target)
	{
		string baseName = fieldType;
		int depth = 0;
		while (baseName.EndsWith("[]"))
		{
			baseName = baseName.Substring(0, baseName.Length - 2);
			depth++;
		}
		Type baseType = baseTypeOf(baseName);
		if (baseType != null) return converArray(baseType, v, depth);
		Type enumType = target;
		while (enumType.IsArray) enumType = enumType.GetElementType();
		if (enumType.IsEnum) return converArray(enumType, v, depth);
		object o;
		exConverFieldValue(fieldType, v, out o);
		if (o == null && target == typeof(string)) o = v;
		return o;
	}

	static Type baseTypeOf(string name)
	{
		switch (name.ToLowerInvariant())
		{
			case "int": return typeof(int);
			case "long": return typeof(long);
			case "float": return typeof(float);
			case "double": return typeof(double);
			case "bool": return typeof(bool);
			case "byte": return typeof(byte);
			case "string": return typeof(string);
		}
		return null;
	}

	static object converArray(Type baseType, string v, int depth)
	{
		if (depth == 0) return converValue(baseType, v);
		Type elem = baseType;
		for (int i = 1; i < depth; i++) elem = elem.MakeArrayType();
		if (v.Length == 0) return Array.CreateInstance(elem, 0);
		string[] parts = v.Split(ArraySeps[Math.Min(depth, ArraySeps.Length) - 1]);
		Array arr = Array.CreateInstance(elem, parts.Length);
		for (int i = 0; i < parts.Length; i++) arr.SetValue(converArray(baseType, parts[i].Trim(), depth - 1), i);
		return arr;
	}

	static object converValue(Type t, string v)
	{
		if (t == typeof(string)) return v;
		if (t.IsEnum) return v.Length == 0 ? Enum.ToObject(t, 0) : Enum.Parse(t, v, true);
		if (t == typeof(bool))
		{
			if (v.Length == 0 || v == "0" || string.Equals(v, "false", StringComparison.OrdinalIgnoreCase)) return false;
			if (v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase)) return true;
			throw new FormatException("not a bool: " + v);
		}
		if (v.Length == 0) return Activator.CreateInstance(t);
		return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
	}

	// A value of the base type named in the file is fitted to the field's own type (int into an enum or float).
	static object fit(object o, Type t)
	{
		if (o == null || t.IsInstanceOfType(o)) return o;
		if (t.IsEnum) return Enum.ToObject(t, o);
		// A JSON cell ({"HP":["10","20"]}) fills a dictionary field: each value converted to the field's value type.
		var json = o as Dictionary<string, object>;
		if (json != null && typeof(System.Collections.IDictionary).IsAssignableFrom(t))
		{
			var dic = (System.Collections.IDictionary)Activator.CreateInstance(t);
			Type vt = t.GetGenericArguments()[1];
			foreach (var kv in json)
				dic[kv.Key] = vt.IsArray ? converArray(vt.GetElementType(), string.Join(",", (List<object>)kv.Value), 1) : converValue(vt, Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			return dic;
		}
		if (t.IsPrimitive && o is IConvertible) return Convert.ChangeType(o, t, CultureInfo.InvariantCulture);
		return o;
	}

	// A field with no column in the file gets what an empty cell would give: "" or an empty array.
	internal static object emptyValue(Type t)
	{
		if (t == typeof(string)) return "";
		if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
		return null;
	}

	void reportError(int i, Exception err, string name, string[] fieldType, List<string> fieldName, string[] data)
	{
		MethodInfo m = GetType().GetMethod("ParseError", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
			new Type[] { typeof(int), typeof(Exception), typeof(string), typeof(string[]), typeof(List<string>), typeof(string[]), typeof(Type) }, null);
		if (m != null)
			m.Invoke(this, new object[] { i, err, name, fieldType, fieldName, data, GetType() });
		else
			Log.error(GetType().FullName + " Config Error ", err.Message, "\n", name, fieldName[i], fieldType[i], data[i]);
	}
}
