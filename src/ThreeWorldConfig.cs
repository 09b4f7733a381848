
/// <summary>
/// 三界战-系统表
/// LineID : 116
/// </summary>
public class ThreeWorldConfig : GameConfigData
{
    /// <summary>
    /// 主键类型
    /// Line:117
    /// </summary>
    public string id;
    /// <summary>
    /// 当个值
    /// Line:119
    /// </summary>
    public string val;
    /// <summary>
    /// 帮助描述
    /// Line:120
    /// </summary>
    public string desc;
}
