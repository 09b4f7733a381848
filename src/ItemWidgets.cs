using UnityEngine;

/// <summary>
/// Base for icon widgets that fill themselves from a CommonInfo and can fade.
/// </summary>
public abstract class ItemWidgets : BaseViewWidgets
{
    /// <summary>
    /// 加载Item
    /// </summary>
    /// <param name="info"></param>
    public abstract void Load(CommonInfo info);

    /// <summary>
    /// 设置物品透明度
    /// </summary>
    /// <param name="a"></param>
    public abstract void SetTransparency(float a);
}
