/*
 * Static explanation panel whose only behaviour is closing when its full-screen Mask button is
 * clicked.
 */
using UnityEngine;

/// <summary>
/// 比武说明页面
/// </summary>
public class ArcheryExplainView : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 关闭按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Mask")]
    public FUIButton UI_ClosrBtn;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();

        UI_ClosrBtn.OnClickCallback = delegate(GameObject go) { Close(); };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion
}
