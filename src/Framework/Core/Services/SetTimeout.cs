using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed callbacks on unscaled (real) time, run by GlobalEvent.updateEvent once a frame.
/// add(sec, cb) calls cb once, sec seconds later; add(sec, cb, false, true) calls it every sec seconds
/// until it is removed (callers ask for repeats that way). autoRemove makes it a one-shot whatever
/// repeat says. The same callback may be added
/// more than once; each entry then runs. A flag groups entries for Clear(flag).
/// AddUpdate callbacks run every frame.
/// </summary>
public static class SetTimeout
{
	class Entry
	{
		public string flag;
		public float interval;
		public float next;
		public CallBack call;
		public bool once;
		public bool removed;
	}

	static readonly List<Entry> mEntries = new List<Entry>();
	static readonly List<CallBack> mUpdates = new List<CallBack>();

	public static void add(float sec, CallBack cb, bool autoRemove = false, bool repeat = false)
	{
		add(null, sec, cb, autoRemove, repeat);
	}

	public static void add(string flag, float sec, CallBack cb, bool autoRemove = false, bool repeat = false)
	{
		if (cb == null) return;
		mEntries.Add(new Entry
		{
			flag = flag,
			interval = sec,
			next = Time.realtimeSinceStartup + sec,
			call = cb,
			once = autoRemove || !repeat
		});
	}

	public static bool contains(CallBack cb)
	{
		foreach (Entry e in mEntries)
			if (!e.removed && e.call == cb) return true;
		return false;
	}

	/// <summary>Removes every entry of cb; invokeNow also calls cb once.</summary>
	public static void remove(CallBack cb, bool invokeNow = false)
	{
		bool found = false;
		foreach (Entry e in mEntries)
		{
			if (e.call != cb || e.removed) continue;
			e.removed = true;
			found = true;
		}
		mEntries.RemoveAll(e => e.removed);
		if (found && invokeNow) cb();
	}

	public static void Clear(string flag)
	{
		foreach (Entry e in mEntries)
			if (e.flag == flag) e.removed = true;
		mEntries.RemoveAll(e => e.removed);
	}

	public static void Clear()
	{
		foreach (Entry e in mEntries) e.removed = true;
		mEntries.Clear();
		mUpdates.Clear();
	}

	public static void AddUpdate(CallBack cb)
	{
		if (cb != null) mUpdates.Add(cb);
	}

	public static void RemoveUpdate(CallBack cb)
	{
		mUpdates.Remove(cb);
	}

	/// <summary>Runs the due entries and the per-frame callbacks (called from GlobalEvent.updateEvent).</summary>
	public static void update()
	{
		float now = Time.realtimeSinceStartup;
		foreach (Entry e in mEntries.ToArray())
		{
			if (e.removed || now < e.next) continue;
			if (e.once) e.removed = true;
			else
			{
				// Keeps the cadence; a timer that fell behind by a whole interval restarts from now.
				e.next += e.interval;
				if (e.next <= now) e.next = now + e.interval;
			}
			try
			{
				e.call();
			}
			catch (System.Exception err)
			{
				Log.error("SetTimeout", err);
			}
		}
		mEntries.RemoveAll(e => e.removed);
		foreach (CallBack cb in mUpdates.ToArray())
		{
			try
			{
				cb();
			}
			catch (System.Exception err)
			{
				Log.error("SetTimeout.update", err);
			}
		}
	}
}

/// <summary>Gives out YKTimers: a timer calls its handlers every interval while started.</summary>
public class TimerManager
{
	public static readonly TimerManager Instance = new TimerManager();

	public YKTimer getTimer(int intervalMs)
	{
		return new YKTimer(intervalMs);
	}
}

public class YKTimer
{
	readonly float mInterval;
	readonly List<TimerHandle> mHandles = new List<TimerHandle>();
	bool mRunning;

	public YKTimer(int intervalMs)
	{
		mInterval = intervalMs / 1000f;
	}

	public void addOnTimer(TimerHandle handle)
	{
		if (handle != null) mHandles.Add(handle);
	}

	public void start()
	{
		if (mRunning) return;
		mRunning = true;
		SetTimeout.add(mInterval, onTimer, false, true);
	}

	public void stop()
	{
		if (!mRunning) return;
		mRunning = false;
		SetTimeout.remove(onTimer);
	}

	void onTimer()
	{
		foreach (TimerHandle handle in mHandles.ToArray()) handle();
	}
}
