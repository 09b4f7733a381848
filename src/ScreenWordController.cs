/*
 * Opens ScreenWordView with its show arguments. When no view exists yet, pre-show defers to the
 * base class and onShow calls Open after the base show. An existing view is reopened directly in
 * onPreShow.
 */
using System;

public class ScreenWordController : BaseController
{
    public ScreenWordController()
        : base(typeof(ScreenWordView), eEventName.ScreenWordShow, eEventName.ScreenWordClose)
    {
    }

    protected override void onPreShow(params System.Object[] args)
    {
        if (this.view == null)
        {
            base.onPreShow(args);
            return;
        }

        GetView<ScreenWordView>().Open();
    }

    protected override void onShow(params System.Object[] args)
    {
        base.onShow(args);
        GetView<ScreenWordView>().Open();
    }
}
