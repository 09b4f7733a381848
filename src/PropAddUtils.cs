/*
 * Accumulates attribute bonuses into a name-to-double dictionary. Each bonus is a string array
 * {name, value} with an optional third "%" marker. The helpers split values into percent and fixed
 * parts, format bonus lists as colored text, and merge two dictionaries by summing per key.
 */
using System;
using System.Collections.Generic;

public class PropAddUtils
{
	public static void SetProp(Dictionary<string, double> propDic, string[][] props, bool isPercent, bool isFight)
	{
		if (props == null || props.Length == 0)
			return; 
		for (int i = 0; i < props.Length; i++)
		{
			string[] array = props[i];
			string text = array[0];
			// Existing keys are summed in place. New keys are added only when the parsed value is
			// positive, except for the {name, value, "%"} form, which is added whatever its value.
			if (propDic.ContainsKey(text))
			{
				if (isPercent)
				{
					propDic[text] += PropAddUtils.GetPercentProp(array);
					// The sum is rounded to 4 places and passed through float, so the stored value
					// has float precision.
					propDic[text] = (double)((float)Math.Round(propDic[text], 4));
				}
				else if (isFight)
				{
					propDic[text] += PropAddUtils.GetFixProp(array);
				}
				else if (array.Length >= 3 && array[2].Equals("%"))
				{
					// E.g. {"atk","15","%"} adds 0.15.
					float num = Utils.StrToFloat(array[1]) / 100f;
					propDic[text] += (double)num;
					propDic[text] = (double)((float)Math.Round(propDic[text], 6));
				}
				else
				{
					propDic[text] += PropAddUtils.GetFixProp(array);
				}
			}
			else if (isPercent)
			{
				double percentProp = PropAddUtils.GetPercentProp(array);
				if (percentProp > 0.0)
					propDic.Add(text, percentProp); 
			}
			else if (isFight)
			{
				double fixProp = PropAddUtils.GetFixProp(array);
				if (fixProp > 0.0)
					propDic.Add(text, fixProp); 
			}
			else if (array.Length >= 3 && array[2].Equals("%"))
			{
				float value = Utils.StrToFloat(array[1]) / 100f;
				propDic.Add(text, (double)value);
			}
			else
			{
				double fixProp2 = PropAddUtils.GetFixProp(array);
				if (fixProp2 > 0.0)
					propDic.Add(text, fixProp2); 
			}
		}
	}

	public static string GetPropStr(string[][] props, bool isPercent, string textColor)
	{
		string text = string.Empty;
		for (int i = 0; i < props.Length; i++)
		{
			if (!text.IsNullOrEmpty())
			{
				text += "\n";
			}
			// Each line is textColor, the localized name, a closing tag, then "+value" in color
			// 32B10A; lines are joined with newlines.
			text = string.Concat(new string[]
			{
				text,
				textColor,
				Lang.get(props[i][0], new object[0]),
				"[-][32B10A]+",
				props[i][1],
				"[-]"
			});
		}
		return text;
	}

	public static double GetPercentProp(string[] prop)
	{
		if (!prop[1].Contains("%"))
			return 0.0; 
		// E.g. "12.5%" splits to "12.5" and returns 0.125; a value without "%" returns 0.
		string[] array = prop[1].Split(new char[] { '%' });
		return Utils.StrToDouble(array[0]) / 100.0;
	}

	public static double GetPercentProp(string prop)
	{
		if (!prop.Contains("%"))
			return 0.0; 
		string[] array = prop.Split(new char[] { '%' });
		return Utils.StrToDouble(array[0]) / 100.0;
	}

	/// <summary>
	/// Returns 0 for percent values, so a mixed list can be summed into separate percent and fixed
	/// totals.
	/// </summary>
	public static double GetFixProp(string[] prop)
	{
		if (prop[1].Contains("%"))
			return 0.0; 
		return Utils.StrToDouble(prop[1]);
	}

	public static double GetProp(string[] prop)
	{
		double result = 0.0;
		if (prop[1].Contains("%"))
		{
			result = PropAddUtils.GetPercentProp(prop);
		}
		else
		{
			result = PropAddUtils.GetFixProp(prop);
		}
		return result;
	}

	/// <summary>
	/// Adds each target value to propDic and creates keys that are missing; target itself is left
	/// as it is.
	/// </summary>
	public static void MergeProp(ref Dictionary<string, double> propDic, Dictionary<string, double> target)
	{
		foreach (KeyValuePair<string, double> current in target)
		{
			if (propDic.ContainsKey(current.Key))
			{
				propDic[current.Key] += current.Value;
			}
			else
			{
				propDic.Add(current.Key, current.Value);
			}
		}
	}
}
