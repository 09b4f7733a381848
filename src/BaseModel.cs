/*
 * Base for models whose Dispose resets static state by nulling, through reflection, the static
 * reference fields of the runtime type.
 */
using System;
using System.Reflection;

public class BaseModel : IDisposable
{
	public BaseModel()
	{
		
	}

	//Clear static fields
	public virtual void ClearStaticField()
	{
		FieldInfo[] fields = this.GetType().GetFields(
			BindingFlags.NonPublic | BindingFlags.Public |
			BindingFlags.Static);

		foreach (FieldInfo field in fields)
		{
			try
			{
				// Value-type, readonly and const fields are skipped; a failure is logged and the
				// loop goes on.
				if (!field.FieldType.IsValueType && !field.IsInitOnly && !field.IsLiteral)
				{
					field.SetValue(null, null);
				}
			}
			catch (Exception ex)
			{
				Log.error(field.FieldType.FullName, field.Name, "\n", ex);
			}
		}
	}



	public virtual void Dispose()
	{
		ClearStaticField();
	}
}
