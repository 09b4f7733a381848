/*
 * Shows text tips. When no view exists yet, the base controller handles the show; later shows call
 * ShowTips on the existing view, stacking new tips in the same panel.
 */
using UnityEngine;

/// <summary>
/// 各种Tips显示控制器
/// 
/// </summary>
public class TextTipsController : BaseController
{
    public TextTipsController() : base(typeof(TextTipsView), eEventName.TextTipsShow, eEventName.TextTipsClose)
    {
    }

    protected override void onPreShow(params object[] args)
    {
        if (view == null)
        {
            base.onPreShow(args);
            return;
        }
        if (this.GetView<TextTipsView>())
            this.GetView<TextTipsView>().ShowTips(args);
    }
}
