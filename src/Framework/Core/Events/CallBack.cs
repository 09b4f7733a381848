using System.Collections.Generic;

public delegate void CallBack();
public delegate void CallBack<T>(T arg);
public delegate void CallBack<T1, T2>(T1 arg1, T2 arg2);
public delegate void CallBack<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

/// <summary>A callback that answers; e.g. a message box stays open when its callbackRt returns false.</summary>
public delegate bool CallbackBool<T1, T2>(T1 arg1, T2 arg2);

/// <summary>A parameterless handle, e.g. the "connection is open" call of ConnectManager.getInstance.</summary>
public delegate void CallBackHandle();

/// <summary>
/// Waits for a group of asynchronous jobs. Each job takes a handle and calls Finish when done.
/// The completion calls run once, when the last pending handle finishes, or at
/// RefreshAsyncHandles when nothing is pending (also when no handle was ever created).
/// Adding a completion call never runs it by itself; one added while the calls run is run with them.
/// </summary>
public class AsyncCombiner
{
	public class AsyncHandle
	{
		public readonly AsyncCombiner Combiner;
		bool mFinished;

		public AsyncHandle(AsyncCombiner combiner)
		{
			Combiner = combiner;
		}

		public void Finish()
		{
			if (mFinished) return;
			mFinished = true;
			Combiner.onHandleFinish();
		}
	}

	int mPending;
	List<CallBack> mCompletionCalls = new List<CallBack>();

	public AsyncHandle CreateAsyncHandle()
	{
		mPending++;
		return new AsyncHandle(this);
	}

	public void AddCompletionCall(CallBack call)
	{
		if (call != null) mCompletionCalls.Add(call);
	}

	public void RefreshAsyncHandles()
	{
		if (mPending == 0) runCompletionCalls();
	}

	void onHandleFinish()
	{
		mPending--;
		if (mPending == 0) runCompletionCalls();
	}

	void runCompletionCalls()
	{
		while (mPending == 0 && mCompletionCalls.Count != 0)
		{
			List<CallBack> calls = mCompletionCalls;
			mCompletionCalls = new List<CallBack>();
			foreach (CallBack call in calls) call();
		}
	}
}

/// <summary>A parameterless notification hook (GUEvent.onReload).</summary>
public delegate void EventCallBack();

/// <summary>Marks an object passed as the argument of a game event (e.g. ArcheryEventArgs).</summary>
public interface IGameEventArgs
{
}
