
/// <summary>
/// 年关有礼公告图文混排配置表
/// LineID : 150
/// </summary>
public class YGRollingTipsFormatConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:151
    /// </summary>
    public string id;
    /// <summary>
    /// text格式
    /// Line:152
    /// </summary>
    public string format;
}
