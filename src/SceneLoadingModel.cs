/*
 * Holds state shared by the loading screen: a DelayClose flag and one pending callback, which
 * OnExcuteLoadingCallBack runs at most once and then clears.
 */
using UnityEngine;

public class SceneLoadingModel : BaseModel
{
    public static SceneLoadingModel inst { get { return Facade.getModuleModel<SceneLoadingController, SceneLoadingModel>(); } }
    public bool DelayClose = false;
    public CallBack m_callBack;
    /// <summary>
    /// 设置回调
    /// </summary>
    public void OnSetLoadingCallBack(CallBack callBack)
    {
        m_callBack = callBack;
    }

    /// <summary>
    /// 执行回调
    /// </summary>
    public void OnExcuteLoadingCallBack()
    {
        if (m_callBack != null)
        {
            m_callBack();
        }
        m_callBack = null;
    }
}
