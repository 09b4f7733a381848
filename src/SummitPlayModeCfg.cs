
/// <summary>
/// 巅峰对决--玩法表
/// LineID : 115
/// </summary>
public class SummitPlayModeCfg : GameConfigData
{
    /// <summary>
    /// id
    /// Line:116
    /// </summary>
    public string id;
    /// <summary>
    /// 玩法名称
    /// Line:117
    /// </summary>
    public string Name;
    /// <summary>
    /// 规则描述
    /// Line:118
    /// </summary>
    public string Desc;
    /// <summary>
    /// 入场列表行高
    /// Line:119
    /// </summary>
    public int RowNum;
}
