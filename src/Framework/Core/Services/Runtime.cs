using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Finds types by full name in every loaded assembly, including the ones loaded at run time
/// (BattleSystem), and creates objects by type name.
/// </summary>
public static class Runtime
{
	static readonly Dictionary<string, Type> mTypes = new Dictionary<string, Type>();

	/// <summary>Returns null for an unknown name unless throwOnError is set.</summary>
	public static Type GetType(string name, bool throwOnError = false)
	{
		Type type = null;
		if (!string.IsNullOrEmpty(name) && !mTypes.TryGetValue(name, out type))
		{
			type = Type.GetType(name);
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (type != null) break;
				type = assembly.GetType(name);
			}
			// Misses are not cached: the type may come with an assembly loaded later.
			if (type != null) mTypes[name] = type;
		}
		if (type == null && throwOnError) throw new TypeLoadException("Runtime.GetType: type not found: " + name);
		return type;
	}

	public static object Instance(string fullName)
	{
		return Activator.CreateInstance(GetType(fullName, true));
	}

	public static T Instance<T>(string fullName)
	{
		return (T)Instance(fullName);
	}
}
