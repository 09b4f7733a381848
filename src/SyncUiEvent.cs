/*
 * Wraps UI event arguments together with an AsyncCombiner and travels as the first element of an
 * args array. GetArgs and Get unwrap such an array and pass plain arrays through unchanged.
 */
using UnityEngine;
public class SyncUiEvent
{
    public readonly object[] Args;

    public readonly AsyncCombiner Combiner;

    public SyncUiEvent(params object[] args)
    {
        Args = args;
        Combiner = new AsyncCombiner();
    }

    /// <summary>
    /// Sharing an existing combiner lets a forwarded event join the same asynchronous group, as
    /// PopAndShow does.
    /// </summary>
    public SyncUiEvent(AsyncCombiner combiner, params object[] args)
    {
        Args = args;
        Combiner = combiner;
    }

    public void TryFinish()
    {
        Combiner.RefreshAsyncHandles();
    }

    public static object[] GetArgs(object[] args)
    {
        if (args != null && args.Length != 0 && args[0] is SyncUiEvent)
        {
            return ((SyncUiEvent)args[0]).Args;
        }
        return args;
    }

    public static SyncUiEvent Get(object[] args)
    {
        if (args != null && args.Length != 0 && args[0] is SyncUiEvent)
        {
            return (SyncUiEvent)args[0];
        }
        return null;
    }
}
