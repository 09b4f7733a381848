/// <summary>
/// nids and fids are separate sid lists: owned heroes and rendered figures.
/// </summary>
public class RoleMicrocosmConfig : GameConfigData
{
    public string id;
    /// <summary>
    /// 图鉴名字方案B
    /// </summary>
    public string name;
    /// <summary>
    /// 图鉴描述
    /// </summary>
    public string desc;
    /// <summary>
    /// 拥有的英雄 需要显示阴影的 需要加特效的
    /// </summary>
    public string[] nids;
    /// <summary>
    /// 渲染的图鉴背景人偶sid
    /// </summary>
    public string[] fids;
}
