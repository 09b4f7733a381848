using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every event handler takes the dispatch arguments as they were passed.
/// </summary>
public delegate void GameEventHandler(params object[] args);

/// <summary>
/// An object with its own enum-keyed events. isUseOnce removes the handler before its first call;
/// isFirst puts it in front of the handlers already added for that event.
/// </summary>
public interface IGameEvent
{
	void AddEvent(Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false);
	void DispatchEvent(Enum type, params object[] args);
	void DispatchAsyncEvent(Enum type, params object[] args);
	bool HasEvent(Enum type);
	void RemoveEvent(Enum type, GameEventHandler handler);
	void RemoveEvent(Enum type);
	void RemoveEvent();
	bool IsDispose { get; }
}

/// <summary>
/// Events of one object. DispatchEvent calls the handlers at once; DispatchAsyncEvent queues the
/// event until the next UpdateEvent. A handler that throws is reported to EventHandlerError and
/// the remaining handlers still run.
/// </summary>
public class GameEvent : IGameEvent
{
	// The handlers of each event, in call order (GameUtils reads this table by reflection); mOnce marks the isUseOnce ones.
	protected Dictionary<Enum, List<GameEventHandler>> mEventDic = new Dictionary<Enum, List<GameEventHandler>>();
	readonly List<KeyValuePair<Enum, GameEventHandler>> mOnce = new List<KeyValuePair<Enum, GameEventHandler>>();
	List<KeyValuePair<Enum, object[]>> mAsyncEvents = new List<KeyValuePair<Enum, object[]>>();

	public bool IsDispose { get; protected set; }

	public void AddEvent(Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false)
	{
		if (IsDispose || handler == null) return;
		List<GameEventHandler> list;
		if (!mEventDic.TryGetValue(type, out list))
		{
			list = new List<GameEventHandler>();
			mEventDic.Add(type, list);
		}
		if (list.Contains(handler)) return; // a handler added again is still called once
		if (isUseOnce) mOnce.Add(new KeyValuePair<Enum, GameEventHandler>(type, handler));
		if (isFirst) list.Insert(0, handler);
		else list.Add(handler);
	}

	public void RemoveEvent(Enum type, GameEventHandler handler)
	{
		List<GameEventHandler> list;
		if (!mEventDic.TryGetValue(type, out list)) return;
		list.RemoveAll(h => h == handler);
		mOnce.RemoveAll(o => o.Key.Equals(type) && o.Value == handler);
	}

	public void RemoveEvent(Enum type)
	{
		mEventDic.Remove(type);
		mOnce.RemoveAll(o => o.Key.Equals(type));
	}

	public void RemoveEvent()
	{
		mEventDic.Clear();
		mOnce.Clear();
	}

	public bool HasEvent(Enum type)
	{
		List<GameEventHandler> list;
		return mEventDic.TryGetValue(type, out list) && list.Count > 0;
	}

	public bool HasEvent(Enum type, GameEventHandler handler)
	{
		List<GameEventHandler> list;
		return mEventDic.TryGetValue(type, out list) && list.Contains(handler);
	}

	public void DispatchEvent(Enum type, params object[] args)
	{
		List<GameEventHandler> list;
		if (IsDispose || !mEventDic.TryGetValue(type, out list)) return;
		foreach (GameEventHandler h in list.ToArray())
		{
			// A handler removed by an earlier handler of the same dispatch is skipped.
			if (!HasEvent(type, h)) continue;
			int once = mOnce.Count == 0 ? -1 : mOnce.FindIndex(o => o.Key.Equals(type) && o.Value == h);
			if (once >= 0)
			{
				mOnce.RemoveAt(once);
				mEventDic[type].Remove(h);
			}
			try
			{
				h(args);
			}
			catch (Exception e)
			{
				EventHandlerError(e);
			}
		}
	}

	public void DispatchAsyncEvent(Enum type, params object[] args)
	{
		if (IsDispose) return;
		mAsyncEvents.Add(new KeyValuePair<Enum, object[]>(type, args));
	}

	/// <summary>
	/// Delivers the events queued before this call; events queued while delivering wait for the
	/// next call.
	/// </summary>
	public void UpdateEvent()
	{
		if (mAsyncEvents.Count == 0) return;
		List<KeyValuePair<Enum, object[]>> queue = mAsyncEvents;
		mAsyncEvents = new List<KeyValuePair<Enum, object[]>>();
		foreach (KeyValuePair<Enum, object[]> e in queue) DispatchEvent(e.Key, e.Value);
	}

	public virtual void Dispose()
	{
		RemoveEvent();
		mAsyncEvents.Clear();
		IsDispose = true;
	}

	protected virtual void EventHandlerError(Exception error)
	{
		Log.error("EventHandlerError " + GetType().Name, error);
	}
}

/// <summary>
/// The game-wide events. The static members work on inst. updateEvent is called once a frame by
/// MainGame.Update: it delivers the queued dispatchAsync events and then runs the SetTimeout timers.
/// </summary>
public class GlobalEvent : GameEvent
{
	public static readonly GlobalEvent inst = new GlobalEvent();

	public static void add(Enum type, GameEventHandler handler, bool isUseOnce = false)
	{
		inst.AddEvent(type, handler, isUseOnce);
	}

	public static void remove(Enum type, GameEventHandler handler)
	{
		inst.RemoveEvent(type, handler);
	}

	public static void remove(Enum type)
	{
		inst.RemoveEvent(type);
	}

	/// <summary>Removes every global event handler (used when going back to the login screen).</summary>
	public static void remove()
	{
		inst.RemoveEvent();
	}

	public static bool hasEvent(Enum type)
	{
		return inst.HasEvent(type);
	}

	public static void dispatch(Enum type, params object[] args)
	{
		inst.DispatchEvent(type, args);
	}

	public static void dispatchAsync(Enum type, params object[] args)
	{
		inst.DispatchAsyncEvent(type, args);
	}

	public static void updateEvent()
	{
		inst.UpdateEvent();
		SetTimeout.update();
	}
}

/// <summary>Typed form of GlobalEvent.dispatch: GlobalEvent&lt;string&gt;.dispatch(type, text).</summary>
public static class GlobalEvent<T>
{
	public static void dispatch(Enum type, T arg)
	{
		GlobalEvent.dispatch(type, arg);
	}
}

public static class GlobalEvent<T1, T2>
{
	public static void dispatch(Enum type, T1 arg1, T2 arg2)
	{
		GlobalEvent.dispatch(type, arg1, arg2);
	}
}

/// <summary>
/// A MonoBehaviour with its own events; the async ones are delivered in Update, so subclasses that
/// override Update call base.Update().
/// </summary>
public class GameEventUnity : MonoBehaviour, IGameEvent
{
	readonly GameEvent mEvent = new GameEvent();

	protected virtual void Awake() { }

	protected virtual void Start() { }

	protected virtual void Update()
	{
		mEvent.UpdateEvent();
	}

	public void AddEvent(Enum type, GameEventHandler handler, bool isUseOnce = false, bool isFirst = false)
	{
		mEvent.AddEvent(type, handler, isUseOnce, isFirst);
	}

	public void DispatchEvent(Enum type, params object[] args)
	{
		mEvent.DispatchEvent(type, args);
	}

	public void DispatchAsyncEvent(Enum type, params object[] args)
	{
		mEvent.DispatchAsyncEvent(type, args);
	}

	public bool HasEvent(Enum type)
	{
		return mEvent.HasEvent(type);
	}

	public void RemoveEvent(Enum type, GameEventHandler handler)
	{
		mEvent.RemoveEvent(type, handler);
	}

	public void RemoveEvent(Enum type)
	{
		mEvent.RemoveEvent(type);
	}

	public void RemoveEvent()
	{
		mEvent.RemoveEvent();
	}

	/// <summary>True once the object has been destroyed.</summary>
	public bool IsDispose { get { return this == null; } }
}
