
/// <summary>
/// 跨服战-玩法表
/// LineID : 119
/// </summary>
public class TeamServerWarPlayModeCfg : GameConfigData
{
    /// <summary>
    /// id
    /// Line:120
    /// </summary>
    public string id;
    /// <summary>
    /// 玩法名称
    /// Line:121
    /// </summary>
    public string name;
    /// <summary>
    /// 规则描述
    /// Line:122
    /// </summary>
    public string desc;
    /// <summary>
    /// 满足资格条件说明
    /// Line:123
    /// </summary>
    public string[] allowRoles;
    /// <summary>
    /// 报名背景图
    /// Line:124
    /// </summary>
    public string enrollBg;
}
