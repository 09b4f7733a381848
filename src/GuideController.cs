using System;
using System.Collections.Generic;

/// <summary>
/// Drives the novice guide: GuideShow opens GuideView, and the first show registers the trigger
/// listeners of GuideEventManager through this controller, which keeps every subscription so that
/// removing the module (when the guide is over) unhooks them all.
/// </summary>
public class GuideController : BaseController
{
    struct Listener
    {
        public IGameEvent target;
        public Enum type;
        public GameEventHandler handler;
    }

    readonly List<Listener> mListeners = new List<Listener>();
    bool mEventsInited;

    public GuideController()
        : base(typeof(GuideView), eGuideEvent.GuideShow, null)
    {
        SetModel<GuideModel>();
    }

    protected override void onShow(params object[] args)
    {
        base.onShow(args);
        if (mEventsInited) return;
        mEventsInited = true;
        GuideEventManager.InitEvents(this);
    }

    /// <summary>Subscribes handler on target and remembers it for Dispose.</summary>
    public void AddEventListenerTarget(IGameEvent target, Enum type, GameEventHandler handler, bool isUseOnce = false)
    {
        if (target == null || handler == null) return;
        mListeners.Add(new Listener { target = target, type = type, handler = handler });
        target.AddEvent(type, handler, isUseOnce, false);
    }

    public bool CheckHasEvent(IGameEvent target, Enum type)
    {
        return target != null && target.HasEvent(type);
    }

    public override void Dispose()
    {
        for (int i = mListeners.Count - 1; i >= 0; i--)
        {
            Listener l = mListeners[i];
            if (l.target != null && !l.target.IsDispose) l.target.RemoveEvent(l.type, l.handler);
        }
        mListeners.Clear();
        base.Dispose();
    }
}
