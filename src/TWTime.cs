/*
 * Holds a week value and a flat list of open times read as start/end pairs; DateTimeIsOpen reports
 * whether a time falls inside any pair, both ends included.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 三界论剑开放时间
/// </summary>
public class TWTime
{
	public byte week;
	public List<DateTime> openTime;

	public TWTime ()
	{
		week = 0;
		openTime = new List<DateTime> ();
	}

	//判断该时间是否开启
	public bool DateTimeIsOpen (DateTime time)
	{
		if (openTime.Count > 0) {
			for (int i = 0; i < openTime.Count; i += 2) {
				if (openTime [i] <= time && time <= openTime [i + 1])
					return true;
			}
		}
		return false;
	}
}
