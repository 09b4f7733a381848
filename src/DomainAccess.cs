using UnityEngine;
using System;

//The C# is not very smart about finding classes that are instantiated only by string, 
//so provide a method to force them to be included. As example was trying to load 
//DataModelSyntyOutfits which was fetched as a string, and so was getting stripped out. 

public class DomainAccess {

    /// <summary>
    /// Returns null when no loaded assembly resolves the name or construction throws, so callers
    /// must check for null.
    /// </summary>
    public static object getObject(string classStr) {
		Type type = DomainAccess.getType (classStr);
		if (null == type)
		return null;
		else

		return DomainAccess.loadObject (type);
	}

	private static Type getType(string classStr)
	{
		System.Reflection.Assembly[] assType = AppDomain.CurrentDomain.GetAssemblies();
		Type typ = null;
		foreach (var item in assType) {
			// Assembly.GetType needs the namespace-qualified name; the first assembly that
			// resolves it wins.
			typ = item.GetType (classStr);
			if (null != typ) {
				break;
			}
		}

		return typ;
	}

	 private static object loadObject(Type type)
	{
		try {
			// Needs a public parameterless constructor; any exception is logged and swallowed.
			object obj = Activator.CreateInstance (type);
			return obj;
		} catch (Exception e) {
			Log.l ("  " + e);
			return null;
		}
	}
}
