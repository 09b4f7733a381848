using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弓箭事件类型
/// </summary>
public enum eArcheryEventName
{
    /// <summary> 此处添加事件名 </summary>
    ArcheryViewShow,
    /// <summary>
    /// ArcheryViewShow and ArcheryViewClose are handed to BaseController by ArcheryController.
    /// </summary>
    ArcheryViewClose,

    ArcheryInitData,
    ArcheryRefreshView,
    ArcheryActivityEnd,
    ArcheryUpdateReward,


    ArcheryStageStart,
    ArcheryStageEnd,
    ArcheryOpenBox,
    ArcheryUpdateScore,
    ArcheryUpdateCombo,

    ArcheryUpdateBalloon,
    ArcheryFireArrow,
    ArcheryHitBalloon,

    ArcheryFireBuff,
    ArcheryShootBuff,

    ArcheryShowRate,
    ArcheryGetIntegral,
    ArcherSendRankingResp,
    ArcheryRankingView,
    ArcheryUpdateBuff,
    ArcheryShowBalloonGift,
    ArcheryShootBuffAni,
    ArcheryBuffInit,
    /// <summary>
    /// Payload is the new total duration as a float.
    /// </summary>
    ArcheryBuffChangeDuration,
    ArcheryBuffPause,
    /// <summary>
    /// Payload is an ArcheryObjType followed by the object being removed.
    /// </summary>
    DisposeArcheryObj,
    DisposeArcheryBuff,
    ArcheryLockBalloon,
    ArcheryBuffDef01,
    ArcheryBuffDef02,
    ArcheryBuffDef03,
    ArcheryChangeArrow,
    ArcheryShootDab,
    ArcheryAwardDab,
}
public class ArcheryEventArgs : IGameEventArgs
{
    public object[] args;

    /// <summary>
    /// 是否需要取消默认动作
    /// </summary>
    public bool IsCancelDefaultAction
    {
        get;
        set;
    }

    /// <summary>
    /// cancel defaults to false, leaving the default action in place.
    /// </summary>
    public static ArcheryEventArgs create(object[] arguments, bool cancel = false)
    {
        ArcheryEventArgs ae = new ArcheryEventArgs();
        ae.IsCancelDefaultAction = cancel;
        ae.args = arguments;
        return ae;
    }
}

/// <summary>
/// Event bus of one archery round. Handlers of an event run in ascending priority (a lower number
/// first, equal numbers in the order added), so a buff at 0 can change a shot or score before the
/// manager or view at 100 reads it. Handlers get the dispatch arguments as passed.
/// </summary>
public class ArcheryEvent
{
    class Listener
    {
        public GameEventHandler handler;
        public int priority;
    }

    readonly Dictionary<Enum, List<Listener>> mEvents = new Dictionary<Enum, List<Listener>>();
    bool mDisposed;

    public void AddEvent(Enum type, GameEventHandler handler, int priority = 0)
    {
        if (mDisposed || handler == null) return;
        List<Listener> list;
        if (!mEvents.TryGetValue(type, out list))
        {
            list = new List<Listener>();
            mEvents.Add(type, list);
        }
        int at = list.Count;
        while (at > 0 && list[at - 1].priority > priority) at--;
        list.Insert(at, new Listener { handler = handler, priority = priority });
    }

    public void RemoveEvent(Enum type, GameEventHandler handler)
    {
        List<Listener> list;
        if (!mEvents.TryGetValue(type, out list)) return;
        list.RemoveAll(l => l.handler == handler);
    }

    public void RemoveEvent(Enum type)
    {
        mEvents.Remove(type);
    }

    public void Dispatch(Enum type, params object[] args)
    {
        List<Listener> list;
        if (mDisposed || !mEvents.TryGetValue(type, out list)) return;
        // A copy, so handlers may add or remove handlers while the event runs.
        Listener[] current = list.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            try
            {
                current[i].handler(args);
            }
            catch (Exception e)
            {
                Log.error("ArcheryEvent " + type + ": " + e);
            }
        }
    }

    public void Dispose()
    {
        mDisposed = true;
        mEvents.Clear();
    }
}
