
/// <summary>
/// 超级狂欢配置
/// LineID : 104
/// </summary>
public class SuperCarnivalConfig : GameConfigData
{
    /// <summary>
    /// 开启法老宝藏时间点
    /// Line:105
    /// </summary>
    public string id;
    /// <summary>
    /// 内页背景
    /// Line:106
    /// </summary>
    public string bgPath;
    /// <summary>
    /// 角色图片路径
    /// Line:107
    /// </summary>
    public string rolePath;
    /// <summary>
    /// 标题图片路径
    /// Line:108
    /// </summary>
    public string titlePath;
    /// <summary>
    /// 按钮状态描述
    /// Line:109
    /// </summary>
    public string tips;
    /// <summary>
    /// 主活动名称
    /// Line:110
    /// </summary>
    public string mainName;
    /// <summary>
    /// 主活动icon
    /// Line:111
    /// </summary>
    public string mainIcon;
}
