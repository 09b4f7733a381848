/*
 * Confirmation dialog showing a title and a message. Clicking the confirm button closes it and
 * then runs the callback stored by InitView, if one was stored.
 */
using UnityEngine;

/// <summary>
/// 比武错误提示页面
/// </summary>
public class ArcheryErrorView : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 确定按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/SureBtn")]
    public FUIButton UI_SureBtn;

    /// <summary>
    /// 内容的Label
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Desc")]
    public FUILabel UI_Desc;

    /// <summary>
    /// 标题类别的Label
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Title")]
    public FUILabel UI_Title;

    #endregion

    #region 私有变量

    /// <summary>
    /// 回调方法
    /// </summary>
    private CallBack m_CallBack;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        UI_SureBtn.OnClickCallback = delegate(GameObject go)
                                     {
                                         // The dialog is closed before the callback runs, so the
                                         // callback sees it already closed.
                                         Close();
                                         if (m_CallBack != null)
                                             m_CallBack();
                                     };
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    /// <param name="title">标题</param>
    /// <param name="content">内容</param>
    /// <param name="callBack">点击按钮后的回调方法</param>
    public void InitView(string title, string content, CallBack callBack)
    {
        // Passing null keeps any callback stored by an earlier call, so a reused instance still
        // runs its old callback.
        if (callBack != null)
            m_CallBack = callBack;

        UI_Desc.setText(content);
        UI_Title.setText(title);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    /// <param name="desc">描述</param>
    public void InitView(string desc)
    {
        // Sets only the message; the title and the stored callback keep their earlier values.
        UI_Desc.setText(desc);
    }

    #endregion
}
