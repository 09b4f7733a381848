/*
 * Keeps a stack of shown UI events, each with an optional HistoryHandler, so earlier views can be
 * restored in reverse order. PopAndShow removes the top entry and either re-dispatches its event
 * through GlobalEvent or asks its handler to Recover. Events are compared by their ToString names,
 * so values of different enum types with the same name count as equal.
 */
using System.Collections.Generic;

public class ViewHistory
{
    /// <summary>
    /// UI界面展示历史，包括加载和已打开
    /// </summary>
    private Stack<HistoryInfo> mFullViewList;

    public int Count
    {
        get { return mFullViewList.Count; }
    }

    public ViewHistory()
    {
        mFullViewList = new Stack<HistoryInfo>();
    }

    public void Clear()
    {
        mFullViewList.Clear();
    }

    public void ClearExcludeMain()
    {
        var stack = new Stack<HistoryInfo>();

        // The check uses the static BaseView.History, while the search and the replacement apply
        // to this instance. Only the topmost MainUIShow entry is kept, and without one the stack
        // ends up empty.
        if (BaseView.History.Contains(eEventName.MainUIShow))
        {
            foreach (var info in mFullViewList)
            {
                if (info.Event.ToString().Equals(eEventName.MainUIShow.ToString()))
                {
                    stack.Push(info);
                    break;
                }
            }
        }

        mFullViewList = stack;
    }

    public void Push(System.Enum e, HistoryHandler historyHandler = null)
    {
        if (historyHandler != null) historyHandler.ShowEvent = e;
        mFullViewList.Push(new HistoryInfo()
        {
            Event = e,
            Handler = historyHandler,
        });
    }

    /// <summary>
    /// 弹出栈顶的界面显示历史
    /// </summary>
    public HistoryInfo Pop()
    {
        // Pop and Peek throw InvalidOperationException on an empty stack.
        return mFullViewList.Pop();
    }

    /// <summary>
    /// 查看但不弹出栈顶的界面显示历史
    /// </summary>
    public HistoryInfo Peek()
    {
        return mFullViewList.Peek();
    }

    /// <summary>
    /// 是否包含指定的界面
    /// </summary>
    public bool Contains(System.Enum e)
    {
        if (e == null) return false;
        foreach (var info in mFullViewList)
            if (info.Event.ToString() == e.ToString()) return true;
        return false;
    }

    /// <summary>
    /// 移除指定的界面
    /// </summary>
    public void Remove(System.Enum e)
    {
        if (e == null) return;

        // ToArray lists the top first, so walking it backwards pushes the bottom first and keeps
        // the order: bottom-to-top A, B, C with B removed becomes A, C.
        var infos = mFullViewList.ToArray();
        mFullViewList.Clear();
        for (int i = infos.Length - 1; i >= 0; i--)
        {
            if (infos[i].Event.ToString() != e.ToString())
                mFullViewList.Push(infos[i]);
        }
    }

    /// <summary>
    /// 弹出栈顶的界面显示历史
    /// </summary>
    public void PopAndShow(params object[] args)
    {
        if (Count <= 0) return;

        var info = Pop();
        if (info.Handler == null)
            GlobalEvent.dispatch(info.Event, args);
        else if (info.Handler.IsDispatchShowEvent)
        {
            // When the incoming args carry a SyncUiEvent, its combiner is reused around the
            // handler, so the restored view joins the caller's AsyncCombiner.
            var sargs = SyncUiEvent.Get(args);
            if (sargs != null)
            {
                GlobalEvent.dispatch(info.Event, new SyncUiEvent(sargs.Combiner, info.Handler));
            }
            else
                GlobalEvent.dispatch(info.Event, info.Handler);
        }
        else
            info.Handler.Recover(args);
    }

    /// <summary>
    /// 遍历每个界面历史
    /// </summary>
    public void Foreach(CallBack<HistoryInfo> call)
    {
        if (mFullViewList.Count <= 0) return;
        foreach (var info in mFullViewList)
        {
            call(info);
        }
    }

    public struct HistoryInfo
    {
        public System.Enum Event;
        public HistoryHandler Handler;
    }

    /// <summary>
    /// 为了在界面切换(在A进入以前的界面)时方便恢复界面显示，提供此接口。可通过HistoryBack的Contains接口
    /// 判断上层界面是否存在，然后回调此接口进行恢复
    /// 
    /// 正常用法：在界面打开之前做保存操作
    /// </summary>
    public abstract class HistoryHandler
    {
        public object[] Datas;
        public System.Enum ShowEvent;
        public BaseView View;
        public bool IsDispatchShowEvent;

        public abstract void Recover(params object[] args);

        /// <summary>
        /// Setting IsDispatchShowEvent makes PopAndShow dispatch the event with this handler as its
        /// argument instead of calling Recover.
        /// </summary>
        public virtual HistoryHandler Save(params object[] argsData)
        {
            Datas = argsData;
            IsDispatchShowEvent = true;
            return this;
        }
    }
}
