
/// <summary>
/// 限时特惠规则表
/// LineID : 150
/// </summary>
public class TimeSpeciaRuleConfig : GameConfigData
{
    /// <summary>
    /// id
    /// Line:151
    /// </summary>
    public string id;
    /// <summary>
    /// 规则
    /// Line:152
    /// </summary>
    public string rules;
}
