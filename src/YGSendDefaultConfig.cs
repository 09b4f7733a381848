
/// <summary>
/// 年关有礼发送配置
/// LineID : 153
/// </summary>
public class YGSendDefaultConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:154
    /// </summary>
    public string id;
    /// <summary>
    /// 发送条数上限
    /// Line:155
    /// </summary>
    public int count;
    /// <summary>
    /// 默认发送语
    /// Line:156
    /// </summary>
    public string defContent;
    /// <summary>
    /// 一键发送条数上限
    /// Line:157
    /// </summary>
    public int oneKeySendCount;
}
