/*
 * Controller for the scene-loading screen: it binds the loading view and model, and on show closes
 * every other view except the loading view unless the first argument is
 * eSceneLoadingType.ExitScene. When the show arrives wrapped in a SyncUiEvent, that close-all
 * waits until the event's combiner completes. The static dispatch wraps arguments in a
 * SyncUiEvent, chains the model's pending callback onto its completion, fires the global event and
 * then tries to finish the event.
 */
using System;
using static Def;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingController : BaseController
{
    public SceneLoadingController() : base(typeof(SceneLoadingView), eEventName.SceneLoading, eEventName.SceneLoadingClose)
    {
        SetModel<SceneLoadingModel>();
    }

    protected override void onShow(params object[] args)
    {
        CallBack<object[]> _callBack = new CallBack<object[]>((object[] _args) =>
        {
            // The loading view is exempted by type name so the close-all never closes the screen
            // being shown.
            if (_args.Length >= 1 && _args[0] is eSceneLoadingType)
            {
                eSceneLoadingType type = (eSceneLoadingType)_args[0];
                if(type != eSceneLoadingType.ExitScene)
                    BaseView.closeAllView(new string[] { typeof(SceneLoadingView).Name });
            }
            else
            {
                BaseView.closeAllView(new string[] { typeof(SceneLoadingView).Name });
            }
        });
        
        object[] _showArgs = null;
        SyncUiEvent e = SyncUiEvent.Get(args);
        if (e != null)
        {
            _showArgs = e.Args;
            e.Combiner.AddCompletionCall(() =>
            {
                _callBack(_showArgs);
            });
        }
        else
        {
            _showArgs = SyncUiEvent.GetArgs(args);
            _callBack(_showArgs);
        }

        base.onShow(_showArgs);
    }

    protected override void onClose(params object[] args)
    {
        base.onClose(args);
    }

    public static void dispatch(Enum type, params object[] args)
    {
        SyncUiEvent e = new SyncUiEvent(args);
        if (SceneLoadingModel.inst.m_callBack != null)
        {
            e.Combiner.AddCompletionCall(SceneLoadingModel.inst.m_callBack);
            // Clearing after the callback has run means a stored callback fires for one dispatch
            // only.
            e.Combiner.AddCompletionCall(() =>
            {
                SceneLoadingModel.inst.m_callBack = null;
            });
        }
        GlobalEvent.inst.DispatchEvent(type, e);
        e.TryFinish();
    }
}
