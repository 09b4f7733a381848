/*
 * Progress widget for a steward sweep: SetProgressBar writes min of max into the label and fills
 * the bar by min/max, so 3 of 12 gives a fill of 0.25.
 */
using UnityEngine;

public class StewardSweepView:BaseViewWidgets
{
    #region UI组件绑定

    [ViewComponentBind(AbsolutePath = "bg/kuang/green")]
    public UISprite green;

    [ViewComponentBind(AbsolutePath = "bg/kuang/Label")]
    public FUILabel label;

    #endregion

    protected override void Start()
    {
        base.Start();
    }

    public void SetProgressBar(int min,int max)
    {
        label.setText(Lang.get("SaintStewar_Tips_24", min, max));
        green.fillAmount =min/(float)max;
    }
}
