/*
 * Connects a named UI view to global show and close events. The three-argument constructor
 * subscribes handlers. onPreShow unwraps an optional SyncUiEvent and history handler, then asks
 * BaseView to load the view by name. onClose closes it either at once or when an AsyncCombiner
 * completes. The loaded view and the model made by SetModel are held for the getters and disposed
 * with the controller.
 */
using System;
using UnityEngine;


public class BaseController : IDisposable
{
    /// <summary>
    /// Get view name.
    /// </summary>
    /// <value>The view name.</value>
    public string viewName { get; protected set; }


    protected BaseModel model;
    protected BaseView view;

    /// <summary>
    /// Show view send event
    /// </summary>
    public Enum ShowEvent;

    /// <summary>
    /// Close view send event
    /// </summary>
    public Enum CloseEvent;

    /// <summary>
    /// 关闭界面的时候同时移除对应的模块
    /// </summary>
    public bool CloseViewRemoveModule = false;

    /// <summary>
    /// 关闭界面的时候同时调度到完整视图界面
    /// </summary>
    public bool CloseAndDispatchFullView = false;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseController"/> class.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public BaseController(Type viewType, Enum showEvent, Enum closeEvent)
    {
        // Only the exact BaseViewWidgets type throws here; subclasses of it pass this check.
        if (viewType == typeof(BaseViewWidgets))
        {
            throw new Exception(viewType.Name + " is widgets");
        }

        ShowEvent = showEvent;
        CloseEvent = closeEvent;

        // Each handler is added only while GlobalEvent.hasEvent is false, so a controller whose
        // event already has a listener adds no handler of its own.
        if (ShowEvent != null && !GlobalEvent.hasEvent(ShowEvent))
        {
            GlobalEvent.add(ShowEvent, onPreShow, false);
        }

        // The ViewVisible handler is static and shared by all controllers; it reaches the right
        // one through the controller passed in its arguments.
        if (!GlobalEvent.hasEvent(eEventName.ViewVisible))
        {
            GlobalEvent.add(eEventName.ViewVisible, OnViewVisible, false);
        }

        if (CloseEvent != null && !GlobalEvent.hasEvent(CloseEvent))
        {
            GlobalEvent.add(CloseEvent, onClose, false);
        }

        // The type's short Name is the key that BaseView.show and BaseView.close use.
        this.viewName = viewType.Name;
    }


    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="BaseController"/> class.
    /// </summary>
    /// <param name="viewType">View type</param>
    public BaseController(Type viewType)
    {
        // Registers no events, so the view is shown only by calling ShowView.
        this.viewName = viewType.Name;
    }

    public BaseController()
    {
    }

    protected virtual void onPreShow(params object[] args)
    {
        ViewHistory.HistoryHandler historyHandler = null;
        object[] receivedArgs = args;
        AsyncCombiner combiner = null;

        // For example, args [SyncUiEvent(c, [h, x])] give receivedArgs [h, x] and combiner c.
        if (args != null && args.Length > 0 && args[0] is SyncUiEvent)
        {
            receivedArgs = ((SyncUiEvent)args[0]).Args;
            combiner = ((SyncUiEvent)args[0]).Combiner;
        }

        if (receivedArgs != null && receivedArgs.Length > 0 && receivedArgs[0] is ViewHistory.HistoryHandler)
        {
            historyHandler = receivedArgs[0] as ViewHistory.HistoryHandler;
            // With a history handler, the args sent on become either empty or a bare SyncUiEvent
            // with the same combiner, so x in the example above is dropped; without one, args go
            // on unchanged, wrapper included.
            args = combiner != null ? new object[] { new SyncUiEvent(combiner, new object[0]) } : new object[0];
        }

        BaseView.show(this.viewName, delegate(BaseView loadedView) {
            // A null result leaves the previous view in place and skips onShow.
            if (loadedView == null)
                return;

            this.view = loadedView;

            this.view.HistoryHandler = historyHandler;

            this.view.ShowEvent = ShowEvent;
            this.view.CloseEvent = CloseEvent;
            this.onShow(args);
        }, args);
    }

    protected virtual void onShow(params object[] args)
    {

    }

    protected static void OnViewVisible(params object[] args)
    {
        BaseController con = args[0] as BaseController;

        if (con != null)
        {
            BaseView view = con.GetView();

            if (view != null)
            {
                // args[1] must be a bool, or this cast throws.
                view.OnViewVisible((bool)args[1]);
            }
        }
    }

    protected virtual void onClose(params object[] args)
    {
        SyncUiEvent.GetArgs(args);

        SyncUiEvent syncUiEvent = SyncUiEvent.Get(args);
        // Both branches do the same steps: clear the view reference, close it by name, and
        // optionally remove the module keyed by this controller's runtime type; with a SyncUiEvent
        // they wait until the combiner completes.
        if (syncUiEvent != null)
        {
            AsyncCombiner combiner = syncUiEvent.Combiner;
            
            combiner.AddCompletionCall(()=>
            {
                view = null;
                if (CloseAndDispatchFullView)
                {
                    BaseView.closeAndDispatchFullView(viewName);
                }
                else
                {
                    BaseView.close(viewName);
                }

                if (CloseViewRemoveModule)
                {
                    Facade.removeModule(this.GetType());
                }
            });

        }
        else
        {
            view = null;
            if (CloseAndDispatchFullView) BaseView.closeAndDispatchFullView(viewName); else BaseView.close(viewName);
            if (CloseViewRemoveModule) Facade.removeModule(this.GetType());
        }
    }

    protected virtual T getNet<T>() where T : GameNetBase, new()
    {
        return (T)GameNetBase.getNet(typeof(T));
    }

    public virtual void SetModel<T>() where T : new()
    {
        // If T is not a BaseModel, the as-cast yields null and model is left null.
        this.model = new T() as BaseModel;
    }

    public virtual T GetModel<T>() where T : BaseModel
    {
        return model as T;
    }

    public virtual BaseModel GetModel()
    {
        return this.model;
    }

    public virtual T GetView<T>() where T : BaseView
    {
        // A hard cast, so a wrong T throws, unlike GetModel<T>, which returns null.
        return (T)view;
    }

    public virtual BaseView GetView()
    {
        return this.view;
    }

    public virtual void ShowView(params object[] args)
    {
        this.onPreShow(args);
    }

    /// <summary>
    /// ViewVisible stays subscribed after disposal.
    /// </summary>
    public virtual void Dispose()
    {
        if (view != null)
            view.Dispose();

        if (model != null)
            model.Dispose();

        if (CloseEvent != null)
            GlobalEvent.remove(CloseEvent, onClose);

        if (ShowEvent != null)
            GlobalEvent.remove(ShowEvent, onPreShow);
    }
}
