
/// <summary>
/// 跨服战-系统表
/// LineID : 115
/// </summary>
public class TeamServerWarCfg : GameConfigData
{
    /// <summary>
    /// 主键类型
    /// Line:116
    /// </summary>
    public string id;
    /// <summary>
    /// 当个值
    /// Line:117
    /// </summary>
    public int valueInt;
    /// <summary>
    /// 数组
    /// Line:118
    /// </summary>
    public int[] valueIntArr;
}
