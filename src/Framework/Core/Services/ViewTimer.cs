using UnityEngine;

/// <summary>
/// A one-second ticker owned by a view: OnTimer fires every second and IntervalTrigger every
/// Interval seconds. It stops by itself once Dispose is called or the view is destroyed; Target
/// is then null.
/// </summary>
public class ViewTimer : GameEvent
{
	public enum eEventName
	{
		OnTimer,
		IntervalTrigger
	}

	public MonoBehaviour Target { get; private set; }

	/// <summary>Seconds between IntervalTrigger events.</summary>
	public int Interval = 1;

	int mSeconds;

	public ViewTimer(MonoBehaviour target)
	{
		Target = target;
		SetTimeout.add(1f, onSecond, false, true);
	}

	void onSecond()
	{
		if (Target == null)
		{
			Dispose();
			return;
		}
		mSeconds++;
		DispatchEvent(eEventName.OnTimer, mSeconds);
		if (Interval > 0 && mSeconds % Interval == 0) DispatchEvent(eEventName.IntervalTrigger, mSeconds);
	}

	public override void Dispose()
	{
		SetTimeout.remove(onSecond);
		Target = null;
		base.Dispose();
	}
}
