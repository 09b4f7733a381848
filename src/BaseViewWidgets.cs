/*
 * A child widget view of a parent BaseView that opens and hides with the base tweens and removes
 * itself from the parent's WidgetsList when destroyed.
 */
using System.Collections.Generic;
public class BaseViewWidgets : BaseView
{
    public BaseView ParentView;
    public BaseView RootView;
    protected UnityEngine.Transform mTransform { get { return CacheTransf; } }

    protected override void Awake()
    {
        base.Awake();
    }

    public virtual void Init()
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);
        tweenShow();
    }

    /// <summary>
    /// The object stays active until the close tween's callback runs, so the tween plays before
    /// deactivation.
    /// </summary>
    public void Hide()
    {
        tweenClose(new CallBack(() =>
        {
            gameObject.SetActive(false);
        }));
    }

    protected override void OnDestroy()
    {
        if (ParentView != null && ParentView.WidgetsList != null) ParentView.WidgetsList.Remove(this);
        base.OnDestroy();
    }
}
