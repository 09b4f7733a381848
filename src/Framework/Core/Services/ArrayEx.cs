using System;
using System.Collections.Generic;

/// <summary>Small helpers on arrays: copy, compare, sort, swap, and config award tables to AwardData.</summary>
public static class ArrayEx
{
	/// <summary>A new array holding the same elements.</summary>
	public static T[] ShallowClone<T>(this T[] array)
	{
		return array == null ? null : (T[])array.Clone();
	}

	public static T[,] ShallowClone<T>(this T[,] array)
	{
		return array == null ? null : (T[,])array.Clone();
	}

	/// <summary>True when both have the same length and equal elements in the same order.</summary>
	public static bool IsSame<T>(this T[] array, T[] other)
	{
		if (array == other) return true;
		if (array == null || other == null || array.Length != other.Length) return false;
		var cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < array.Length; i++)
			if (!cmp.Equals(array[i], other[i])) return false;
		return true;
	}

	/// <summary>
	/// Sorts in place by compare, keeping the order of equal elements (insertion sort, for the
	/// short lists of the screens; a compare that is not consistent does not throw).
	/// </summary>
	public static void sort<T>(this T[] array, Comparison<T> compare)
	{
		for (int i = 1; i < array.Length; i++)
		{
			T item = array[i];
			int j = i - 1;
			while (j >= 0 && compare(array[j], item) > 0)
			{
				array[j + 1] = array[j];
				j--;
			}
			array[j + 1] = item;
		}
	}

	public static void swap<T>(this T[] array, int i, int j)
	{
		T t = array[i];
		array[i] = array[j];
		array[j] = t;
	}

	/// <summary>A config award table as AwardData, one per row (ItemUtils.ConvertToList).</summary>
	public static List<AwardData> ConvertToList(this string[][] awards)
	{
		return ItemUtils.ConvertToList(awards);
	}
}
