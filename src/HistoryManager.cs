/*
 * Adds an empty main-history registration method to the partial HistoryManager class.
 */
using System;

public partial class HistoryManager
{
    /// <summary>
    /// Because the error flag is true, every call to this method is a compile error.
    /// </summary>
    [Obsolete("2016/2/29 暂时注释掉这个类,后面去掉, 改用BaseView.History", true)]
    public void RegisterMainHistory(int type, params object[] args)
    {
    }
}
